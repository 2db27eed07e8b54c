/*
 * Parses a small expression language into a tree of Literal nodes and evaluates that tree against
 * an XML element. The constructor runs the recursive parseLiteral once. It splits the text at its
 * weakest operator outside brackets, quotes and braces, or else recognises a single operand: a
 * bracket, {reference}, quoted string, SUM/COUNT/SUBSTR/IF/SPLIT call or number. Eval walks the
 * tree, and each node returns a boxed double, string or bool. References and the SUM and COUNT
 * paths are XPath resolved from the parent of the passed element. ToString on any node rebuilds
 * formula text from the tree.
 */
using System;
using System.Xml;
using System.Globalization;

namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Parses and solves an invoice formula.
    /// </summary>
    public class Formula
    {
        /// <summary>
        /// Parses an invoice formula.
        /// </summary>
        /// <param name="formula"></param>
        public Formula(string formula)
        {
            // Any parse failure, such as the FormatException thrown by the bracket, apostrophe or
            // brace search or by Double.Parse, is rethrown as a plain Exception whose message
            // holds the formula text and the original message.
            try
            {
                root = parseLiteral(formula);
            }
            catch (Exception exception)
            {
                throw new Exception("Unable to parse formula:\r\n" + formula + "\r\n\r\nParsing failed with following message:\r\n" + exception.Message);
            }
        }

        /// <summary>
        /// Root of the parsed tree; null when the formula text is empty or whitespace only.
        /// </summary>
        private Literal root;

        /// <summary>
        /// Takes the XmlElement object that represents the parent of the element the formula has been 
        /// defined, that is the parent of {_self} and calculates the result of the formula.
        /// e.g. 8,323.00
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public string Eval(XmlElement element)
        {
            // The passed element is what {_self} resolves to, and other references are looked up
            // from its parent; the boxed result is turned into text, so doubles use the current
            // culture's format and booleans become True or False.
            return root.Eval(element).ToString();
        }

        /// <summary>
        /// If a problem occures in Eval() this can be used for debugging reasons.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives empty text for a formula that parsed to nothing; otherwise the text is rebuilt
            // from the tree, so spacing and number formatting may differ from the input.
            if (root == null || root.ToString() == "" || root.ToString() == null)
                return string.Empty;
            return root.ToString();
        }

        /// <summary>
        /// Recursive descent: a top-level binary operator splits the text and each side is parsed
        /// again; only when there is none is the whole text treated as one operand. Whitespace is
        /// trimmed at every level, and empty text yields null.
        /// </summary>
        private static Literal parseLiteral(string formula)
        {
            formula = formula.Trim();

            if (formula.Length == 0)
                return null;

            // Example: in "10-3-2" this returns the index of the last '-', so the tree is (10-3)-2
            // = 5 and operators of equal strength group to the left.
            int pos = FindTopLevelOperator(formula);


            // With an operator found, its character picks the node type; a comparison node also
            // keeps its one-character operator. Without one, the text is a bracketed group, a
            // {reference}, a quoted string, or a function name in capitals followed directly by
            // '('. Each of these uses text only up to its matching close. Function arguments are
            // passed on as raw text. Anything else must be a number in invariant format, or
            // Double.Parse throws.
            if (pos != -1)
            {
                // + - * /
                if (formula[pos] == '+')
                    return new PlusOperator(parseLiteral(formula.Substring(0, pos)), parseLiteral(formula.Substring(pos + 1)));
                if (formula[pos] == '-')
                    return new MinusOperator(parseLiteral(formula.Substring(0, pos)), parseLiteral(formula.Substring(pos + 1)));
                if (formula[pos] == '*')
                    return new StarOperator(parseLiteral(formula.Substring(0, pos)), parseLiteral(formula.Substring(pos + 1)));
                if (formula[pos] == '/')
                    return new SlashOperator(parseLiteral(formula.Substring(0, pos)), parseLiteral(formula.Substring(pos + 1)));
                if (formula[pos] == '&')
                    return new ConcatOperator(parseLiteral(formula.Substring(0, pos)), parseLiteral(formula.Substring(pos + 1)));
                // comparison
                if (formula[pos] == '=' || formula[pos] == '<' || formula[pos] == '>')
                    return new ComparisonOperator(parseLiteral(formula.Substring(0, pos)), parseLiteral(formula.Substring(pos + 1)), formula[pos].ToString());
            }
            else
            {
                // bracket
                if (formula.StartsWith("("))
                    return new PrecedenceOperator(parseLiteral(formula.Substring(1, FindClosingBracket(formula, 0) - 1)));
                // reference
                if (formula.StartsWith("{"))
                    return new ReferenceLiteral(formula.Substring(1, formula.IndexOf('}') - 1));
                // string
                if (formula.StartsWith("'"))
                    return new StringLiteral(formula.Substring(1, FindClosingApostrophe(formula, 0) - 1));
                // sum
                if (formula.StartsWith("SUM("))
                    return new SumFunction(formula.Substring(4, FindClosingBracket(formula, 3) - 4));
                // count
                if (formula.StartsWith("COUNT("))
                    return new CountFunction(formula.Substring(6, FindClosingBracket(formula, 5) - 6));
                // substr
                if (formula.StartsWith("SUBSTR("))
                    return new SubstrFunction(formula.Substring(7, FindClosingBracket(formula, 6) - 7));
                // if
                if (formula.StartsWith("IF("))
                    return new IfFunction(formula.Substring(3, FindClosingBracket(formula, 2) - 3));
                // split
                if (formula.StartsWith("SPLIT("))
                    return new SplitFunction(formula.Substring(6, FindClosingBracket(formula, 5) - 6));
                // number
                return new NumberLiteral(Double.Parse(formula, NumberFormatInfo.InvariantInfo));
            }
            return null;
        }

        /// <summary>
        /// Scans left to right, jumping over bracketed groups, quoted strings and {references} so
        /// that operators inside them are ignored. The first '&amp;' is returned at once. Otherwise
        /// opPos ends on the last comparison if there is one, else the last '+' or '-', else the
        /// last '*' or '/'. Binding is therefore weakest to strongest: &amp;, comparisons, + and -,
        /// then * and /. Example: "1+2*3" splits at '+', giving 1+(2*3) = 7.
        /// </summary>
        private static int FindTopLevelOperator(string formula)
        {
            int pos = 0;
            int opPos = -1;

            while (pos < formula.Length)
            {
                // bracket
                if (formula[pos] == '(')
                    pos = FindClosingBracket(formula, pos);
                // string
                else if (formula[pos] == '\'')
                    pos = FindClosingApostrophe(formula, pos);
                // reference
                else if (formula[pos] == '{')
                {
                    // Braces are skipped as a whole because the XPath inside them, as in
                    // {items/item}, can contain '/' or '*' that must not count as operators.
                    pos = formula.IndexOf('}', pos);
                    if (pos == -1)
                        throw new FormatException("Missing closing brace!");
                }
                else
                {
                    // concat
                    if (formula[pos] == '&')
                        return pos;

                    // + -
                    if ((formula[pos] == '+' || formula[pos] == '-') && (opPos == -1 || "+-*/".IndexOf(formula[opPos]) != -1))
                        opPos = pos;
                    // * /
                    else if ((formula[pos] == '*' || formula[pos] == '/') && (opPos == -1 || formula[opPos] == '*' || formula[opPos] == '/'))
                        opPos = pos;
                    // comparison
                    else if (formula[pos] == '=' || formula[pos] == '<' || formula[pos] == '>')
                        opPos = pos;
                }
                // After a skip, pos sits on the closing ')', apostrophe or '}', so this step moves
                // past it.
                pos++;
            }
            // -1 means the text has no top-level operator.
            return opPos;
        }

        /// <summary>
        /// start must index an opening '('; depth starts at 1, and the scan stops when depth
        /// returns to 0, giving the index of the matching ')'. Apostrophes toggle a string flag so
        /// that brackets inside quotes don't count; an escaped '' toggles twice and leaves the flag
        /// unchanged. Example: in "SUM({a})" with start 3, the result is 7, so the argument is
        /// Substring(4, 3) = "{a}".
        /// </summary>
        private static int FindClosingBracket(string formula, int start)
        {
            int pos = start;
            int count = 1;

            bool inString = false;
            while (count > 0)
            {
                pos++;
                if (pos >= formula.Length)
                    throw new FormatException("Missing closing bracket!");
                if (formula[pos] == '\'')
                    inString = !inString;
                else if (!inString && formula[pos] == '(')
                    count++;
                else if (!inString && formula[pos] == ')')
                    count--;
            }

            return pos;
        }

        /// <summary>
        /// start must index the opening apostrophe. A doubled '' is an escaped apostrophe and is
        /// stepped over, and the first single one closes the string. Example: "'it''s'" returns 6,
        /// so the content is "it''s".
        /// </summary>
        private static int FindClosingApostrophe(string formula, int start)
        {
            int pos = start;

            bool present = true;
            while (present)
            {
                pos++;
                if (pos >= formula.Length)
                    throw new FormatException("Missing closing apostrophe!");
                if (formula[pos] != '\'') // check for next char
                    continue;
                else if (pos == formula.Length - 1 || formula[pos + 1] != '\'') // check for double apostrophe
                    present = false;
                else if (formula[pos + 1] == '\'') // skip double apostrophe
                    pos++;
            }
            return pos;
        }

        /// <summary>
        /// Index of the first ',' from start on that is not inside a quoted string, or -1.
        /// </summary>
        private static int IndexOfComma(string str, int start)
        {
            // Only quoted strings are skipped, not brackets, so callers handle commas inside
            // nested calls themselves.
            for (int pos = start; pos < str.Length; pos++)
            {
                if (str[pos] == '\'')
                    pos = FindClosingApostrophe(str, pos);
                else if (str[pos] == ',')
                    return pos;
            }
            return -1;
        }

        /// <summary>
        /// Exposes the parsed tree; null for an empty formula.
        /// </summary>
        public Literal Root
        {
            get
            {
                return root;
            }
        }

        /// <summary>
        /// Literals for formula parsing.
        /// </summary>
        public abstract class Literal
        {
            /// <summary>
            /// Returns a boxed double, string or bool computed for the given element.
            /// </summary>
            public abstract object Eval(XmlElement element);
        }

        /// <summary>
        /// String literal (not used, but supported).
        /// </summary>
        public class StringLiteral : Literal
        {
            private string str;

            public StringLiteral(string str)
            {
                // The parser hands over the text between the quotes still escaped, so doubled
                // apostrophes are collapsed here; ToString escapes them again so the output parses
                // back to the same value.
                this.str = str.Replace("''", "'");
            }

            /// <summary>
            /// Reads and writes the unescaped text.
            /// </summary>
            public string Value
            {
                get
                {
                    return str;
                }
                set
                {
                    str = value;
                }
            }

            public override object Eval(XmlElement element)
            {
                return str;
            }

            public override string ToString()
            {
                return "'" + str.Replace("'", "''") + "'";
            }
        }

        /// <summary>
        /// Number literal (not used, but supported).
        /// </summary>
        public class NumberLiteral : Literal
        {
            private double num;

            public NumberLiteral(double num)
            {
                this.num = num;
            }

            public double Value
            {
                get
                {
                    return num;
                }
                set
                {
                    num = value;
                }
            }

            public override object Eval(XmlElement element)
            {
                return num;
            }

            public override string ToString()
            {
                // Uses the current culture's number format.
                return num.ToString();
            }
        }

        /// <summary>
        /// Field reference literal.
        /// </summary>
        public class ReferenceLiteral : Literal
        {
            private string field;

            public ReferenceLiteral(string field)
            {
                this.field = field;
            }

            public string Value
            {
                get
                {
                    return field;
                }
                set
                {
                    field = value;
                }
            }

            /// <summary>
            /// "_self" means the passed element; any other field is an XPath evaluated from the
            /// element's parent, and only the first match is used. A missing node gives empty text,
            /// which makes arithmetic give 0.0 and makes "=" compare against "".
            /// </summary>
            public override object Eval(XmlElement element)
            {
                XmlElement el = null;

                if (field == "_self")
                    el = element;
                else
                    el = element.ParentNode.SelectSingleNode(field) as XmlElement;
                if (el == null)
                    return string.Empty;


                double res;
                // Spaces are removed, then the text is parsed with NumberStyles.Any and the
                // invariant culture, so "1 234.50" gives 1234.5 and "8,323.00" gives 8323; text
                // that doesn't parse is returned as a string.
                if (double.TryParse(el.InnerText.Replace(" ", string.Empty), System.Globalization.NumberStyles.Any, NumberFormatInfo.InvariantInfo, out res))
                    return res;

                return el.InnerText;
            }

            public override string ToString()
            {
                return "{" + field + "}";
            }
        }

        public class PlusOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;

            public PlusOperator(Literal lit1, Literal lit2)
            {
                this.lit1 = lit1;
                this.lit2 = lit2;
            }

            public override object Eval(XmlElement element)
            {
                object result1 = lit1.Eval(element);
                object result2 = lit2.Eval(element);

                // Adds only when both sides are doubles; any other pair, such as a text field or a
                // missing reference, gives 0.0 rather than an error. The minus, star and slash
                // nodes follow the same rule.
                if (result1 is double && result2 is double)
                    return (double)result1 + (double)result2;

                return 0.0;
            }

            public override string ToString()
            {
                return lit1.ToString() + "+" + lit2.ToString();
            }
        }

        public class MinusOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;

            public MinusOperator(Literal lit1, Literal lit2)
            {
                this.lit1 = lit1;
                this.lit2 = lit2;
            }

            public override object Eval(XmlElement element)
            {
                object result1 = lit1.Eval(element);
                object result2 = lit2.Eval(element);

                if (result1 is double && result2 is double)
                    return (double)result1 - (double)result2;

                return 0.0;
            }

            public override string ToString()
            {
                return lit1.ToString() + "-" + lit2.ToString();
            }
        }

        public class StarOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;

            public StarOperator(Literal lit1, Literal lit2)
            {
                this.lit1 = lit1;
                this.lit2 = lit2;
            }

            public override object Eval(XmlElement element)
            {
                object result1 = lit1.Eval(element);
                object result2 = lit2.Eval(element);

                if (result1 is double && result2 is double)
                    return (double)result1 * (double)result2;

                return 0.0;
            }

            public override string ToString()
            {
                return lit1.ToString() + "*" + lit2.ToString();
            }
        }

        public class SlashOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;

            public SlashOperator(Literal lit1, Literal lit2)
            {
                this.lit1 = lit1;
                this.lit2 = lit2;
            }

            public override object Eval(XmlElement element)
            {
                object result1 = lit1.Eval(element);
                object result2 = lit2.Eval(element);

                // Plain double division, so dividing by zero gives infinity or NaN instead of
                // throwing.
                if (result1 is double && result2 is double)
                    return (double)result1 / (double)result2;

                return 0.0;
            }

            public override string ToString()
            {
                return lit1.ToString() + "/" + lit2.ToString();
            }
        }

        public class ConcatOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;

            public ConcatOperator(Literal lit1, Literal lit2)
            {
                this.lit1 = lit1;
                this.lit2 = lit2;
            }

            public override object Eval(XmlElement element)
            {
                // Both sides become text, doubles in the current culture and booleans as True or
                // False; for example, {a}&'x' with a = 5 gives "5x".
                return lit1.Eval(element).ToString() + lit2.Eval(element).ToString();
            }

            public override string ToString()
            {
                return lit1.ToString() + "&" + lit2.ToString();
            }
        }

        public class ComparisonOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;
            private string oper;

            public ComparisonOperator(Literal lit1, Literal lit2, string oper)
            {
                this.lit1 = lit1;
                this.lit2 = lit2;
                this.oper = oper;
            }

            public override object Eval(XmlElement element)
            {
                object result1 = lit1.Eval(element);
                object result2 = lit2.Eval(element);

                // "=" compares the text forms, so the number 5 equals the string '5' and a true
                // comparison equals 'True'.
                if (oper == "=") // all types are supported
                {
                    if (result1.ToString() == result2.ToString())
                        return true;
                    else
                        return false;
                }
                else // < >
                {
                    // cast string to double and compare
                    double parsed;
                    // For < and >, a string side is turned into a double when the other side is a
                    // double and the string parses; this TryParse uses the current culture. Sides
                    // still of different types give false.
                    if (result1 is double && result2 is string && double.TryParse((string)result2, out parsed))
                        result2 = parsed;
                    if (result2 is double && result1 is string && double.TryParse((string)result1, out parsed))
                        result1 = parsed;

                    if (result1.GetType() != result2.GetType())
                        return false;

                    // Only doubles are ordered; two strings or two booleans fall through to false.
                    if (oper == "<" && result1 is double)
                    {
                        if ((double)result1 < (double)result2)
                            return true;
                        else
                            return false;
                    }
                    if (oper == ">" && result1 is double)
                    {
                        if ((double)result1 > (double)result2)
                            return true;
                        else
                            return false;
                    }
                }

                return false;
            }

            public override string ToString()
            {
                return lit1.ToString() + oper + lit2.ToString();
            }
        }

        public class PrecedenceOperator : Literal
        {
            private Literal lit;

            public PrecedenceOperator(Literal lit)
            {
                this.lit = lit;
            }

            public override object Eval(XmlElement element)
            {
                // The node only keeps the parentheses; evaluation passes straight through, and
                // ToString puts the brackets back.
                return lit.Eval(element);
            }

            public override string ToString()
            {
                return "(" + lit.ToString() + ")";
            }
        }

        public class SumFunction : Literal
        {
            private string str;

            public SumFunction(string str)
            {
                this.str = str;
            }

            public override object Eval(XmlElement element)
            {
                double sum = 0;
                // The argument still has its braces, as in "{item/price}"; trimming them leaves an
                // XPath run from the element's parent.
                foreach (XmlElement el in element.ParentNode.SelectNodes(str.Trim(new char[] { '{', '}' })))
                {
                    double result;
                    // Every match must parse by the same rules as a reference, or the whole
                    // evaluation throws with the element's name and text; no matches give 0.
                    if (double.TryParse(el.InnerText.Replace(" ", string.Empty), System.Globalization.NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result))
                        sum += result;
                    else
                        throw new Exception("error: SUM({" + el.Name + "}) must contain numbers (" + el.InnerText + ").");
                    
                }
                return sum;
            }

            public override string ToString()
            {
                return "SUM(" + str + ")";
            }
        }

        public class CountFunction : Literal
        {
            private string str;

            public CountFunction(string str)
            {
                this.str = str;
            }

            public override object Eval(XmlElement element)
            {
                double count = 0;
                foreach (XmlElement el in element.ParentNode.SelectNodes(str.Trim(new char[] { '{', '}' })))
                    count += 1;

                // The count is a double so that it can feed the arithmetic operators, which only
                // act on doubles.
                return count;
            }

            public override string ToString()
            {
                return "COUNT(" + str + ")";
            }
        }

        public class SubstrFunction : Literal
        {
            private Literal lit;
            private int start;
            private int length;

            public SubstrFunction(string str)
            {
                // The argument text is "value,start[,length]". While an '(' comes before the found
                // comma, the search restarts after that bracket's matching ')', so commas inside
                // nested calls such as IF(...) are skipped. The second comma is found the same way
                // from the first. Only the value is a formula; start and length must be plain
                // integers for int.Parse.
                int pos = IndexOfComma(str, 0);

                int pos2 = str.IndexOf('(');
                while (pos2 != -1 && pos2 < pos)
                {
                    int pos3 = FindClosingBracket(str, pos2);
                    pos = IndexOfComma(str, pos3);
                    pos2 = str.IndexOf('(', pos3);
                }

                int pos4 = IndexOfComma(str, pos + 1);

                pos2 = str.IndexOf('(', pos);
                while (pos2 != -1 && pos2 < pos4)
                {
                    int pos5 = FindClosingBracket(str, pos2);
                    pos4 = IndexOfComma(str, pos5);
                    pos2 = str.IndexOf('(', pos5);
                }

                lit = parseLiteral(str.Substring(0, pos));
                // With no second comma, length 0 stands for "to the end"; for "{code},2,3" the
                // value is {code}, the start is 2 and the length is 3.
                if (pos4 == -1) // without length (portion till end of string)
                {
                    start = int.Parse(str.Substring(pos + 1));
                    length = 0;
                }
                else // with length
                {
                    start = int.Parse(str.Substring(pos + 1, pos4 - pos - 1));
                    length = int.Parse(str.Substring(pos4 + 1));
                }
            }

            public override object Eval(XmlElement element)
            {
                string value = lit.Eval(element).ToString();
                // Example: for "ABCDEFG" with start 2 and length 3 the result is "CDE". A length
                // of 10 is clamped to give "CDEFG", and a start of 7 or more gives empty text.
                if (start >= value.Length)
                    return string.Empty;
                if (length > 0)
                    return value.Substring(start, Math.Min(length, value.Length - start));
                else
                    return value.Substring(start);
            }

            public override string ToString()
            {
                // The length is left out when it is 0, matching the two-argument form.
                return "SUBSTR(" + lit.ToString() + "," + start + (length > 0 ? "," + length : string.Empty) + ")";
            }
        }

        public class SplitFunction : Literal
        {
            private Literal lit;
            private Literal delimiters;
            private int index;

            public SplitFunction(string str)
            {
                // The argument text is "value,delimiters,index", split with the same bracket-aware
                // comma search. The value and delimiters are formulas; the index must be a plain
                // integer.
                int pos = IndexOfComma(str, 0);

                int pos2 = str.IndexOf('(');
                while (pos2 != -1 && pos2 < pos)
                {
                    int pos3 = FindClosingBracket(str, pos2);
                    pos = IndexOfComma(str, pos3);
                    pos2 = str.IndexOf('(', pos3);
                }

                int pos4 = IndexOfComma(str, pos + 1);

                pos2 = str.IndexOf('(', pos);
                while (pos2 != -1 && pos2 < pos4)
                {
                    int pos5 = FindClosingBracket(str, pos2);
                    pos4 = IndexOfComma(str, pos5);
                    pos2 = str.IndexOf('(', pos5);
                }

                lit = parseLiteral(str.Substring(0, pos));
                delimiters = parseLiteral(str.Substring(pos + 1, pos4 - pos - 1));
                index = int.Parse(str.Substring(pos4 + 1));
            }

            public override object Eval(XmlElement element)
            {
                string del = delimiters.Eval(element).ToString();
                // Each character of the evaluated delimiter text is a separator. Example:
                // SPLIT({code},'-',1) on "A-B-C" gives "B". An index past the last piece throws
                // IndexOutOfRangeException.
                return lit.Eval(element).ToString().Split(del.ToCharArray())[index];
            }

            public override string ToString()
            {
                return "SPLIT(" + lit.ToString() + "," + delimiters + "," + index + ")";
            }
        }

        public class IfFunction : Literal
        {
            private Literal lit1;
            private Literal lit2;
            private Literal lit3;

            public IfFunction(string str)
            {
                // (...,...,...)
                int pos = IndexOfComma(str, 0);

                int pos2 = str.IndexOf('(');
                while (pos2 != -1 && pos2 < pos)
                {
                    int pos3 = FindClosingBracket(str, pos2);
                    pos = IndexOfComma(str, pos3);
                    pos2 = str.IndexOf('(', pos3);
                }

                int pos4 = IndexOfComma(str, pos + 1);

                pos2 = str.IndexOf('(', pos);
                while (pos2 != -1 && pos2 < pos4)
                {
                    int pos5 = FindClosingBracket(str, pos2);
                    pos4 = IndexOfComma(str, pos5);
                    pos2 = str.IndexOf('(', pos5);
                }

                lit1 = parseLiteral(str.Substring(0, pos));
                lit2 = parseLiteral(str.Substring(pos + 1, pos4 - (pos + 1)));
                lit3 = parseLiteral(str.Substring(pos4 + 1));
            }

            public override object Eval(XmlElement element)
            {
                // The condition must evaluate to a boxed bool, such as a comparison, or the cast
                // throws. Only the chosen branch is evaluated, so an error in the other branch is
                // never raised.
                if ((bool)lit1.Eval(element))
                    return lit2.Eval(element);
                else
                    return lit3.Eval(element);
            }

            public override string ToString()
            {
                return "IF(" + lit1.ToString() + "," + lit2.ToString() + "," + lit3.ToString() + ")";
            }
        }
    }
}
