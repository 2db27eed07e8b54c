/*
 * Evaluates formulas against a small item with qty 3 and price 2.5. The cases cover arithmetic,
 * functions, string joining, left-to-right grouping, commas inside quoted arguments and
 * culture-independent decimals.
 */
using System.Globalization;
using System.Threading;
using System.Xml;
using Xunit;
using XMLPrinter.DOM.Definition;

namespace XMLPrinter.DOM.Tests
{
    public class FormulaTests
    {
        static string Eval(string formula)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<item><qty>3</qty><price>2.5</price></item>");
            // The qty element, the first child of item, is passed as the context.
            return new Formula(formula).Eval((XmlElement)doc.DocumentElement.FirstChild);
        }

        [Fact]
        public void EvaluatesInvoiceFormulaOnItem()
        {
            Assert.Equal("7.5", Eval("{qty}*{price}"));
            Assert.Equal("8.5", Eval("1+{qty}*{price}"));
            Assert.Equal("many", Eval("IF({qty}>2,'many','few')"));
            // {*} takes all values: 3 + 2.5 = 5.5, and their count is 2.
            Assert.Equal("5.5", Eval("SUM({*})"));
            Assert.Equal("2", Eval("COUNT({*})"));
            // Start indices are zero-based: position 2 with length 3 gives voi, and SPLIT index 1
            // gives the second part.
            Assert.Equal("voi", Eval("SUBSTR('invoice',2,3)"));
            Assert.Equal("b", Eval("SPLIT('a-b-c','-',1)"));
            Assert.Equal("Qty: 3", Eval("'Qty: '&{qty}"));
        }

        [Fact]
        public void ChainsOfOneLevelGroupFromTheLeft()
        {
            // Grouping from the right would give 11, 4 and 2 instead of 5, 1 and 8.
            Assert.Equal("5", Eval("10-2-3"));
            Assert.Equal("1", Eval("8/4/2"));
            Assert.Equal("8", Eval("8/2*2"));
            Assert.Equal("5.5", Eval("{qty}*{price}-1-1"));
        }

        [Fact]
        public void CommasInStringArgumentsDoNotSplitArguments()
        {
            Assert.Equal("b", Eval("SPLIT('a,b,c',',',1)"));
            Assert.Equal("many, more", Eval("IF({qty}>2,'many, more','few')"));
            Assert.Equal("b,c", Eval("SUBSTR('a,b,c',2)"));
        }

        [Fact]
        public void DecimalLiteralsAreReadAlikeInEveryCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // de-DE uses a decimal comma, yet 0.5 and the price 2.5 read as in the invariant
                // culture: 2.5 - 0.5 = 2.
                Assert.Equal("2", Eval("{price}-0.5"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
