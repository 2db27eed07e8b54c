/*
 * Command-line example that loads a print job and a definition given as its two arguments, then
 * prints which element of the job each defined field resolves to. Definition keys are split at the
 * colon. A "field" key is resolved over the whole document with an empty area, and any other key
 * is treated as a struct whose own fields are resolved within the struct's area. Each found
 * element is marked processed and assigned to the field before its type, page, position and any
 * text are printed.
 */
using System;
using System.Drawing;
using XMLPrinter.DOM.Definition;
using XMLPrinter.DOM.Document;
using XMLPrinter.DOM.Resolver;

namespace XMLPrinter.DOM.Example
{
    /// <summary>
    /// Loads a print job and a definition, then finds the element of each field.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Exit code 1 when the argument count is wrong; 0 once every key has been handled.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono XMLPrinter.DOM.Example.exe PRINTJOB.xml DEFINITION.xml");
                return 1;
            }
            Document.Document doc = new Document.Document();
            doc.Load(args[0]);
            Definition.Definition def = new Definition.Definition();
            def.Load(args[1]);

            foreach (string key in def.Keys)
            {
                string[] splitted = key.Split(':');
                // Only the prefix is checked, so a key with any prefix other than field goes to
                // the struct branch.
                if (splitted[0] == "field")
                    Print(doc, def.GetField(splitted[1]), Rectangle.Empty);
                else
                {
                    FieldStruct fs = def.GetStruct(splitted[1]);
                    // Only the struct's own FieldKeys are printed; its nested structs are not
                    // visited here.
                    foreach (string id in fs.FieldKeys)
                        Print(doc, fs.GetField(id), fs.Area);
                }
            }
            return 0;
        }

        static void Print(Document.Document doc, Field f, Rectangle area)
        {
            Element e = Resolver.Resolver.GetElementOnField(doc, f, area);
            // A field without a matching element is reported and nothing is marked.
            if (e == null)
            {
                Console.WriteLine(f.ID + ": not found");
                return;
            }
            e.IsProcessed = true;
            e.IsAssignedTo = f.ID;
            TextElement text = e as TextElement;
            Console.WriteLine(f.ID + ": " + e.Type + " on page " + e.Page + " at " + e.Left + "," + e.Top +
                (text == null ? string.Empty : " \"" + text.Content + "\""));
        }
    }
}
