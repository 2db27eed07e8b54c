/*
 * Exercises the definition model against a sample file and small inline XML. It covers loading and
 * validation, id allocation, renaming with relative links, removal, reordering, save round trips,
 * alignment-driven moves and the type converters a property grid uses. Each test loads its own
 * definition, so edits in one don't reach another. The Context class gives converters the edited
 * object and property the way a property grid would.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;
using XMLPrinter.DOM.Definition;

namespace XMLPrinter.DOM.Tests
{
    public class DefinitionTests
    {
        /// <summary>
        /// Every attribute an image field needs except id, so inline definitions stay short.
        /// </summary>
        const string Image = "type='image' left='0' top='0' align='left|top' elemsize='0;0'";

        [Fact]
        public void LoadReadsFieldsAndNestedStructs()
        {
            Definition.Definition def = TestFiles.LoadDefinition();

            // Keys carry a field: or struct: prefix, and here the top-level fields come before the
            // struct.
            Assert.Equal(new[] { "field:number", "field:total", "field:line", "field:logo", "struct:items" }, def.Keys);
            TextField number = (TextField)def.GetField("number");
            Assert.Equal(new Vector(300, 50), number.Position);
            Assert.Equal(AlignType.Right, number.Align.Horizontal);
            Assert.Equal(200, number.Align.ElementWidth);
            // Text attributes load as face, size 10.5 and Bold.
            Assert.Equal("DejaVu Sans Mono", number.Family);
            Assert.Equal(10.5, number.FontSize);
            Assert.Equal(FontStyleEx.Bold, number.Style);
            // number has no page restriction (-1), while total is limited to page 0.
            Assert.Equal(-1, number.Page);
            Field total = def.GetField("total");
            Assert.True(total.IsRelative);
            Assert.Equal("number", total.RelativeID);
            Assert.Equal(0, total.Page);
            // The path field's points are read as differences, here one step of 100 along X.
            Assert.Equal(new[] { new Vector(100, 0) }, ((PathField)def.GetField("line")).Difs);
            Assert.Equal(FieldType.Image, def.GetField("logo").Type);

            FieldStruct items = def.GetStruct("items");
            // A struct keeps fields and nested structs in separate key lists, and its area is read
            // as a rectangle.
            Assert.Equal(new[] { "qty", "price" }, items.FieldKeys);
            Assert.Equal(new[] { "sub" }, items.StructKeys);
            Assert.Equal("qty", items.FirstFieldId);
            Assert.Equal(new Rectangle(0, 60, 600, 340), items.Area);
            // qty is matched horizontally only.
            Assert.Equal(AlignType.None, items.GetField("qty").Align.Vertical);
        }

        [Fact]
        public void LoadRejectsDuplicateIdsAndUnknownTypes()
        {
            // Both a repeated id and an unknown type throw FormatException.
            Assert.Throws<FormatException>(() => TestFiles.LoadDefinition("<definition><field id='a' " + Image + "/><field id='a' " + Image + "/></definition>"));
            Assert.Throws<FormatException>(() => TestFiles.LoadDefinition("<definition><field id='a' type='barcode' left='0' top='0' align='left|top' elemsize='0;0'/></definition>"));
        }

        [Fact]
        public void AddedFieldsAndStructsGetFreeIds()
        {
            Definition.Definition def = new Definition.Definition();
            List<string> added = new List<string>();
            def.FieldAdded += (s, e) => added.Add(e.id);

            def.AddField(FieldType.Text);
            def.AddField(FieldType.Path);
            def.AddStruct();

            // New ids start at newfield and take a number from 2 when that id is taken; structs
            // start at newstruct.
            Assert.Equal(new[] { "newfield", "newfield2" }, added);
            Assert.Equal(new[] { "field:newfield", "field:newfield2", "struct:newstruct" }, def.Keys);
            // The requested FieldType decides which subclass is created.
            Assert.IsType<PathField>(def.GetField("newfield2"));

            FieldStruct items = def.GetStruct("newstruct");
            items.AddStruct("newstructfield");
            items.AddField(FieldType.Text);
            // Renaming a struct's field succeeds and leaves its nested struct in place.
            items.GetField(items.FieldKeys[0]).ID = "extra";
            Assert.True(items.IsStruct("newstructfield"));
        }

        [Fact]
        public void RenameCarriesRelativeLinksAlongAndRejectsTakenIds()
        {
            Definition.Definition def = TestFiles.LoadDefinition();
            IdEventArgs changed = null;
            def.FieldChanged += (s, e) => changed = e;

            def.GetField("number").ID = "invoiceno";

            // The event carries the old and new id, the field that was relative to number now
            // points at invoiceno, and the key keeps its place at index 0.
            Assert.Equal(new[] { "number", "invoiceno" }, new[] { changed.id, changed.newId });
            Assert.Equal("invoiceno", def.GetField("invoiceno").ID);
            Assert.Equal("invoiceno", def.GetField("total").RelativeID);
            Assert.Equal("field:invoiceno", def.Keys[0]);
            // Throws<Exception> requires exactly Exception; a taken id is refused and the field
            // keeps its old id.
            Assert.Throws<Exception>(() => def.GetField("line").ID = "logo");
            Assert.Equal("line", def.GetField("line").ID);
        }

        [Fact]
        public void RemoveFieldRefusesWhileAnotherIsRelativeToItUnlessForced()
        {
            Definition.Definition def = TestFiles.LoadDefinition();

            // total is relative to number, so an unforced removal returns false and keeps the
            // field.
            Assert.False(def.RemoveField("number", false));
            Assert.Contains("field:number", def.Keys);

            Assert.True(def.RemoveField("number", true));
            Assert.DoesNotContain("field:number", def.Keys);
            // Forced removal drops the link, leaving total absolute.
            Assert.False(def.GetField("total").IsRelative);
        }

        [Fact]
        public void MoveFieldChangesOrderOfKeys()
        {
            Definition.Definition def = TestFiles.LoadDefinition();
            IdPosEventArgs moved = null;
            def.FieldMoved += (s, e) => moved = e;

            def.MoveField("logo", false);

            // false moves one place toward the front: logo goes from index 3 to 2, which
            // FieldMoved reports.
            Assert.Equal(new[] { "field:number", "field:total", "field:logo", "field:line", "struct:items" }, def.Keys);
            Assert.Equal(2, moved.index);
        }

        [Fact]
        public void MovesRaiseOneEventAndKeepEntriesThatCannotMove()
        {
            Definition.Definition def = TestFiles.LoadDefinition();
            FieldStruct items = def.GetStruct("items");
            int moved = 0;
            items.FieldMoved += (s, e) => moved++;
            items.StructMoved += (s, e) => moved++;

            // true moves toward the end; sub is last in items, so the call throws and the struct
            // stays.
            Assert.Throws<ArgumentOutOfRangeException>(() => items.MoveStruct("sub", true));
            Assert.True(items.IsStruct("sub"));
            items.MoveField("price", false);
            items.MoveStruct("sub", false);
            // Each successful move raises exactly one event, and the failed one raised none.
            Assert.Equal(2, moved);

            // number is first and items is last in the definition, so both moves throw and the key
            // order is untouched.
            Assert.Throws<ArgumentOutOfRangeException>(() => def.MoveField("number", false));
            Assert.Throws<ArgumentOutOfRangeException>(() => def.MoveStruct("items", true));
            Assert.Equal(new[] { "field:number", "field:total", "field:line", "field:logo", "struct:items" }, def.Keys);
        }

        [Fact]
        public void SavedDefinitionLoadsBackTheSame()
        {
            Definition.Definition def = TestFiles.LoadDefinition();
            // A fractional coordinate checks that numbers are written and read with the same
            // format.
            def.GetField("logo").Position = new Vector(10.5, 20);
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();

            def.SaveToFile(first);
            Definition.Definition back = new Definition.Definition();
            back.Load(first);
            back.SaveToFile(second);

            // Saving the reloaded definition gives identical text, so nothing is lost or
            // reordered.
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
            Assert.Equal(def.Keys, back.Keys);
            TextField number = (TextField)back.GetField("number");
            Assert.Equal(new object[] { AlignType.Right, AlignType.Top, 200, 20 },
                new object[] { number.Align.Horizontal, number.Align.Vertical, number.Align.ElementWidth, number.Align.ElementHeight });
            Assert.Equal(new object[] { "DejaVu Sans Mono", 10.5, FontStyleEx.Bold }, new object[] { number.Family, number.FontSize, number.Style });
            Assert.Equal(new object[] { "number", 0 }, new object[] { back.GetField("total").RelativeID, back.GetField("total").Page });
            Assert.Equal(new Vector(10.5, 20), back.GetField("logo").Position);
            Assert.Equal(new[] { new Vector(100, 0) }, ((PathField)back.GetField("line")).Difs);
            FieldStruct items = back.GetStruct("items");
            Assert.Equal(new[] { "qty", "price" }, items.FieldKeys);
            Assert.Equal(new[] { "sub" }, items.StructKeys);
            Assert.Equal(new Rectangle(0, 60, 600, 340), items.Area);
            Assert.Equal(AlignType.None, items.GetField("qty").Align.Vertical);
        }

        [Fact]
        public void RightAlignedFieldMovesWhenItsElementWidthChanges()
        {
            Definition.Definition def = TestFiles.LoadDefinition();
            object sender = null;
            def.Changed += (s, e) => sender = s;
            Field number = def.GetField("number"), logo = def.GetField("logo");

            // number is right-aligned with element width 200 at x 300; width 150 shifts its
            // position by -50 to 250 and raises Changed with the field as sender.
            number.Align.ElementWidth = 150;
            logo.Align.ElementWidth = 150;

            Assert.Equal(new Vector(250, 50), number.Position);
            Assert.Same(number, sender);
            // logo's position stays at (400, 40) after the same change.
            Assert.Equal(new Vector(400, 40), logo.Position);
        }

        [Fact]
        public void PropertiesAreEditedThroughTheirConverters()
        {
            Definition.Definition def = TestFiles.LoadDefinition();
            Field number = def.GetField("number");
            PropertyDescriptor position = TypeDescriptor.GetProperties(number)["Position"];

            // The Position converter parses "10; 20" into a vector.
            position.SetValue(number, position.Converter.ConvertFrom("10; 20"));

            Assert.Equal(new Vector(10, 20), number.Position);
            // RelativeID offers an empty entry plus line and logo, leaving out number itself and
            // total.
            Assert.Equal(new[] { "", "line", "logo" }, Values(number, "RelativeID"));
            Assert.Contains("DejaVu Sans", Values(number, "Family"));
            // FirstFieldId of items offers only qty.
            Assert.Equal(new[] { "qty" }, Values(def.GetStruct("items"), "FirstFieldId"));
        }

        static string[] Values(object instance, string property)
        {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(instance)[property];
            // Standard values are requested with a context naming the instance and property, as a
            // property grid supplies them.
            return prop.Converter.GetStandardValues(new Context(instance, prop)).Cast<string>().ToArray();
        }

        /// <summary>
        /// What a property grid hands a converter: the edited object and its property.
        /// </summary>
        class Context : ITypeDescriptorContext
        {
            public Context(object instance, PropertyDescriptor prop)
            {
                Instance = instance;
                PropertyDescriptor = prop;
            }

            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            /// <summary>
            /// No container and no services; OnComponentChanging returns true, so edits go ahead.
            /// </summary>
            public IContainer Container { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) { return null; }
        }
    }
}
