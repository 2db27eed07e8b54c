/*
 * Builds the sample print job and definition that the resolver tests use. Each XML string is
 * written to a fresh temporary folder and loaded through the Document or Definition Load method,
 * with Write returning the path to load.
 */
using System.IO;

namespace XMLPrinter.DOM.Tests
{
    /// <summary>
    /// Writes the print job and definition the tests read into a new folder.
    /// </summary>
    static class TestFiles
    {
        /// <summary>
        /// The first page holds two texts, a path with a line, a curve and a clip, and a clipped
        /// image. The second page repeats the Invoice text at another left edge.
        /// </summary>
        public const string PrintJob = @"<printjob dpi='300'>
  <page>
    <text left='100' top='50' width='200' height='20' font-face='mono.ttf' font-size='10.5' font-style='bold' color='#FF0000FF'>Invoice</text>
    <text left='300' top='80' width='50' height='20' font-face='DejaVu Serif' font-size='9' font-style='italic underline'>12.00</text>
    <path width='1.5'>
      <line><point x='10' y='300'/><point x='110' y='300'/></line>
      <curve><point x='110' y='300'/><point x='120' y='320'/><point x='130' y='320'/><point x='140' y='350'/></curve>
      <clip><line><point x='0' y='0'/><point x='5' y='5'/></line></clip>
    </path>
    <image left='400' top='40' width='80' height='60' src='logo.png'>
      <clip><line><point x='400' y='40'/><point x='480' y='100'/></line></clip>
    </image>
  </page>
  <page>
    <text left='150' top='50' width='150' height='20' font-face='mono.ttf' font-size='10.5' font-style='bold'>Invoice</text>
  </page>
</printjob>";

        /// <summary>
        /// Fields number, total, line and logo sit at top level. Struct items holds qty, price and
        /// an empty sub struct, and total and price are placed relative to another field.
        /// </summary>
        public const string Definition = @"<definition>
  <field id='number' type='text' left='300' top='50' align='right|top' elemsize='200;20' font-face='DejaVu Sans Mono' font-size='10.5' font-style='bold'/>
  <field id='total' type='text' relative='number' left='0' top='30' page='0' align='left|top' elemsize='0;0'/>
  <field id='line' type='path' left='10' top='300' align='left|top' elemsize='0;0' difs='100;0'/>
  <field id='logo' type='image' left='400' top='40' align='left|top' elemsize='0;0'/>
  <struct id='items' first='qty' left='0' top='60' width='600' height='340'>
    <field id='qty' type='text' left='300' top='0' align='left|none' elemsize='0;0'/>
    <field id='price' type='text' relative='qty' left='50' top='0' align='left|none' elemsize='0;0'/>
    <struct id='sub' first='' left='0' top='0' width='0' height='0'/>
  </struct>
</definition>";

        public static string Write(string name, string content)
        {
            // A random folder per call keeps File.Copy, which is called without overwrite, from
            // failing on an existing mono.ttf.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The print job names the face mono.ttf, so the system DejaVu Sans Mono font is copied
            // beside it. The copy throws if that font is not installed.
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSansMono.ttf", Path.Combine(dir, "mono.ttf"));
            File.WriteAllText(Path.Combine(dir, name), content);
            return Path.Combine(dir, name);
        }

        public static Document.Document LoadPrintJob()
        {
            Document.Document doc = new Document.Document();
            doc.Load(Write("printjob.xml", PrintJob));
            return doc;
        }

        /// <summary>
        /// Callers may pass other definition XML, which defaults to the Definition constant.
        /// </summary>
        public static Definition.Definition LoadDefinition(string xml = Definition)
        {
            Definition.Definition def = new Definition.Definition();
            def.Load(Write("definition.xml", xml));
            return def;
        }
    }
}
