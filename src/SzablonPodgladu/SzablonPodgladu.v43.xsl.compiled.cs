/*
 * Provides JScript string helpers that prepare text for HTML output. PodzielStringi breaks any
 * word longer than a limit into space-separated chunks. It then passes the text to removeTags,
 * which escapes angle brackets, and to insertBreaks, which turns newlines into <br/> tags.
 * intToString groups the digits of a number in threes. Every Script1 method runs its late-bound
 * string calls through the engine returned by GetEngine. The two escaping regular expressions are
 * built on first use and kept in static fields of ImportScope, so all Script1 instances share
 * them.
 */
using Microsoft.JScript;
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Microsoft.JScript.Vsa;

[CompilerGlobalScopeAttribute()]
public class ImportScope : GlobalScope
{
    /// <summary>
    /// Matches "&lt;"; null until the first removeTags call builds it, then reused by every later
    /// call.
    /// </summary>
    internal static RegExpObject OpenTagPattern;
    /// <summary>
    /// Matches "&gt;"; null until the first removeTags call builds it, then reused by every later
    /// call.
    /// </summary>
    internal static RegExpObject CloseTagPattern;
    public ImportScope(GlobalScope outerScope) : 
            base(outerScope, outerScope.engine)
    {
    }

    /// <summary>
    /// Registers the listed .NET namespaces with this scope's engine so script code can use their
    /// types; it always returns null.
    /// </summary>
    public object ImportNamespaces()
    {
        Microsoft.JScript.Import.JScriptImport("System", engine);
        Microsoft.JScript.Import.JScriptImport("System.Collections", engine);
        Microsoft.JScript.Import.JScriptImport("System.Text", engine);
        Microsoft.JScript.Import.JScriptImport("System.Text.RegularExpressions", engine);
        Microsoft.JScript.Import.JScriptImport("System.Xml", engine);
        Microsoft.JScript.Import.JScriptImport("System.Xml.Xsl", engine);
        Microsoft.JScript.Import.JScriptImport("System.Xml.XPath", engine);
        Microsoft.JScript.Package.JScriptPackage("System", engine);
        return null;
    }
}
namespace System.Xml.Xsl.CompiledQuery
{
    [Serializable()]
    public class Script1 : INeedEngine
    {
        [NonSerialized()]
        private VsaEngine vsaREngine;

        private void InitGlobals()
        {
        }

        /// <summary>
        /// Splits every space-separated word longer than count characters into count-sized pieces,
        /// then escapes tags and converts newlines; on any exception it escapes and converts the
        /// original str instead.
        /// </summary>
        public virtual object PodzielStringi(object str, object count)
        {
            Equality tempBinOp_0 = new Equality((int)JSToken.Equal);
            LateBinding lateBinding_2 = new LateBinding("split", null);
            LateBinding lateBinding_4 = new LateBinding("length", null);
            Relational tempBinOp_1 = new Relational((int)JSToken.LessThan);
            LateBinding lateBinding_6 = new LateBinding("length", null);
            Relational tempBinOp_3 = new Relational((int)JSToken.GreaterThan);
            LateBinding lateBinding_8 = new LateBinding("length", null);
            NumericBinary numBinOp_2 = new NumericBinary((int)JSToken.Divide);
            LateBinding lateBinding_10 = new LateBinding("substring", null);
            NumericBinary numBinOp_3 = new NumericBinary((int)JSToken.Multiply);
            NumericBinary numBinOp_4 = new NumericBinary((int)JSToken.Multiply);
            Relational tempBinOp_5 = new Relational((int)JSToken.LessThan);
            try
            {
                // Loose JScript equality, so an empty input returns at once without splitting or
                // escaping.
                if (tempBinOp_0.EvaluateEquality(str, ""))
                    return "";
                else
                {
                    // Stays as the original str unless some word is split, so unchanged input
                    // reaches removeTags as it was passed in.
                    Object temp_0 = str;
                    lateBinding_2.obj = Microsoft.JScript.Convert.ToObject(str, ((INeedEngine)this).GetEngine());
                    Object wordTab = lateBinding_2.Call(new object[] { " " }, false, false, ((INeedEngine)this).GetEngine());
                    lateBinding_4.obj = Microsoft.JScript.Convert.ToObject(wordTab, ((INeedEngine)this).GetEngine());
                    Object wordCount = lateBinding_4.GetNonMissingValue();
                    bool addSpace = false;
                    {
                        double i = (double)0;
                        while (tempBinOp_1.EvaluateRelational((double)i, wordCount) < 0)
                        {
                            // Reads wordTab[i] and wraps it as an object so its length can be read
                            // late-bound.
                            lateBinding_6.obj = Microsoft.JScript.Convert.ToObject(LateBinding.CallValue(((IActivationObject)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).GetDefaultThisObject(), wordTab, new object[] { (double)i }, false, true, ((INeedEngine)this).GetEngine()), ((INeedEngine)this).GetEngine());
                            if (tempBinOp_3.EvaluateRelational(lateBinding_6.GetNonMissingValue(), count) > 0)
                            {
                                Object wordNew = "";
                                lateBinding_8.obj = Microsoft.JScript.Convert.ToObject(LateBinding.CallValue(((IActivationObject)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).GetDefaultThisObject(), wordTab, new object[] { (double)i }, false, true, ((INeedEngine)this).GetEngine()), ((INeedEngine)this).GetEngine());
                                // Index of the last chunk: a length of 8 with count 3 gives
                                // floor(8/3) = 2, so j runs 0, 1, 2.
                                double lastPiece = MathObject.floor(Microsoft.JScript.Convert.ToNumber(numBinOp_2.EvaluateNumericBinary(lateBinding_8.GetNonMissingValue(), count)));
                                {
                                    double j = (double)0;
                                    while (j < lastPiece + 1)
                                    {
                                        lateBinding_10.obj = Microsoft.JScript.Convert.ToObject(LateBinding.CallValue(((IActivationObject)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).GetDefaultThisObject(), wordTab, new object[] { (double)i }, false, true, ((INeedEngine)this).GetEngine()), ((INeedEngine)this).GetEngine());
                                        // Appends substring(j*count, (j+1)*count) plus a space;
                                        // for "abcdefgh" with count 3 this builds "abc def gh ".
                                        wordNew = ((Microsoft.JScript.Convert.ToString(wordNew, true) + Microsoft.JScript.Convert.ToString(lateBinding_10.Call(new object[] { numBinOp_3.EvaluateNumericBinary((double)j, count), numBinOp_4.EvaluateNumericBinary(j + 1, count) }, false, false, ((INeedEngine)this).GetEngine()), true)) + " ");
                                        j += 1;
                                    }
                                }
                                // Writes the chunked word back into wordTab[i] so the rebuild
                                // below picks it up.
                                LateBinding.SetIndexedPropertyValueStatic(wordTab, new Object[] { (double)i }, wordNew);
                                addSpace = true;
                            }
                            i += 1;
                        }
                    }
                    // Only rebuilds when at least one word was split. The rebuild puts a space
                    // before each word, so the result begins with a space, and a split word's
                    // trailing space adds a second one.
                    if (addSpace)
                    {
                        temp_0 = "";
                        {
                            double i = (double)0;
                            while (tempBinOp_5.EvaluateRelational((double)i, wordCount) < 0)
                            {
                                temp_0 = ((Microsoft.JScript.Convert.ToString(temp_0, true) + " ") + Microsoft.JScript.Convert.ToString(LateBinding.CallValue(((IActivationObject)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).GetDefaultThisObject(), wordTab, new object[] { (double)i }, false, true, ((INeedEngine)this).GetEngine()), true));
                                i += 1;
                            }
                        }
                    }
                    // Tags are escaped before breaks are inserted, so the <br/> markup added by
                    // insertBreaks is not itself turned into &lt;br/&gt;.
                    return insertBreaks(removeTags(temp_0));
                }
            }
            catch (Exception e)
            {
                Object exc = Microsoft.JScript.Try.JScriptExceptionValue(e, ((INeedEngine)this).GetEngine());
                return insertBreaks(removeTags(str));
            }
        }

        /// <summary>
        /// Replaces "&lt;" with "&amp;lt;" and "&gt;" with "&amp;gt;", and returns str unchanged if
        /// any step throws.
        /// </summary>
        public virtual object removeTags(object str)
        {
            LateBinding lateBinding_0 = new LateBinding("replace", null);
            ((INeedEngine)this).GetEngine();
            if (ImportScope.OpenTagPattern == null)
                ImportScope.OpenTagPattern = ((RegExpObject)(((INeedEngine)this).GetEngine().GetOriginalRegExpConstructor().Construct("<", true, true, false)));
            LateBinding lateBinding_1 = new LateBinding("replace", null);
            ((INeedEngine)this).GetEngine();
            if (ImportScope.CloseTagPattern == null)
                ImportScope.CloseTagPattern = ((RegExpObject)(((INeedEngine)this).GetEngine().GetOriginalRegExpConstructor().Construct(">", true, true, false)));
            Object temp_1;
            try
            {
                Object temp_0 = str;
                lateBinding_0.obj = Microsoft.JScript.Convert.ToObject(temp_0, ((INeedEngine)this).GetEngine());
                // The open-bracket replacement runs first, and its result feeds the close-bracket
                // replacement.
                temp_0 = lateBinding_0.Call(new object[] { ImportScope.OpenTagPattern, "&lt;" }, false, false, ((INeedEngine)this).GetEngine());
                lateBinding_1.obj = Microsoft.JScript.Convert.ToObject(temp_0, ((INeedEngine)this).GetEngine());
                temp_0 = lateBinding_1.Call(new object[] { ImportScope.CloseTagPattern, "&gt;" }, false, false, ((INeedEngine)this).GetEngine());
                temp_1 = temp_0;
            }
            catch (Exception e)
            {
                Object exc = Microsoft.JScript.Try.JScriptExceptionValue(e, ((INeedEngine)this).GetEngine());
                temp_1 = str;
            }
            return temp_1;
        }

        /// <summary>
        /// Joins the lines of str with "&lt;br/&gt;" in place of each "\n", returning str unchanged
        /// if any step throws.
        /// </summary>
        public virtual object insertBreaks(object str)
        {
            LateBinding lateBinding_0 = new LateBinding("split", null);
            LateBinding lateBinding_1 = new LateBinding("length", null);
            Relational tempBinOp_0 = new Relational((int)JSToken.LessThan);
            Object temp_1;
            try
            {
                lateBinding_0.obj = Microsoft.JScript.Convert.ToObject(str, ((INeedEngine)this).GetEngine());
                Object lines = lateBinding_0.Call(new object[] { "\n" }, false, false, ((INeedEngine)this).GetEngine());
                // Starts from the first line, so a string with no newline comes back as a single
                // line with no <br/>.
                Object temp_0 = LateBinding.CallValue(((IActivationObject)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).GetDefaultThisObject(), lines, new object[] { (double)0 }, false, true, ((INeedEngine)this).GetEngine());
                {
                    double i = (double)1;
                    while (true)
                    {
                        lateBinding_1.obj = Microsoft.JScript.Convert.ToObject(lines, ((INeedEngine)this).GetEngine());
                        // Re-reads lines.length on each pass and stops once i reaches it; for
                        // "a\nb" the loop runs once and yields "a<br/>b".
                        if (!(tempBinOp_0.EvaluateRelational(i, lateBinding_1.GetNonMissingValue()) < 0))
                            break;
                        temp_0 = ((Microsoft.JScript.Convert.ToString(temp_0, true) + "<br/>") + Microsoft.JScript.Convert.ToString(LateBinding.CallValue(((IActivationObject)((INeedEngine)this).GetEngine().ScriptObjectStackTop()).GetDefaultThisObject(), lines, new object[] { (double)i }, false, true, ((INeedEngine)this).GetEngine()), true));
                        i += 1;
                    }
                }
                temp_1 = temp_0;
            }
            catch (Exception e)
            {
                Object exc = Microsoft.JScript.Try.JScriptExceptionValue(e, ((INeedEngine)this).GetEngine());
                temp_1 = str;
            }
            return temp_1;
        }

        /// <summary>
        /// Inserts a space before each group of three digits counted from the right end of the
        /// number's string form; unlike the other helpers it has no exception handling.
        /// </summary>
        public virtual object intToString(object number)
        {
            LateBinding lateBinding_0 = new LateBinding("length", null);
            NumericBinary numBinOp_0 = new NumericBinary((int)JSToken.Modulo);
            Relational tempBinOp_0 = new Relational((int)JSToken.LessThan);
            Equality tempBinOp_1 = new Equality((int)JSToken.Equal);
            Plus tempBinOp_2 = new Plus();
            LateBinding lateBinding_1 = new LateBinding("charAt", null);
            Plus tempBinOp_3 = new Plus();
            Object stringNumber = ("" + Microsoft.JScript.Convert.ToString(number, true));
            Object temp_0 = "";
            lateBinding_0.obj = Microsoft.JScript.Convert.ToObject(stringNumber, ((INeedEngine)this).GetEngine());
            Object temp_1 = lateBinding_0.GetNonMissingValue();
            // Index of the first space: for "1234567" the length is 7 and 7 % 3 = 1, giving "1 234
            // 567".
            Object numAdd = numBinOp_0.EvaluateNumericBinary(temp_1, 3);
            {
                double i = (double)0;
                while (tempBinOp_0.EvaluateRelational((double)i, temp_1) < 0)
                {
                    // When the length is a multiple of three, numAdd starts at 0 and a space is
                    // placed before the first character, so "123456" becomes " 123 456".
                    if (tempBinOp_1.EvaluateEquality((double)i, numAdd))
                    {
                        temp_0 = (Microsoft.JScript.Convert.ToString(temp_0, true) + " ");
                        // Moves the next space three characters further on.
                        numAdd = tempBinOp_2.EvaluatePlus(numAdd, 3);
                    }
                    lateBinding_1.obj = Microsoft.JScript.Convert.ToObject(stringNumber, ((INeedEngine)this).GetEngine());
                    // JScript addition of the accumulated text and charAt(i) appends one character
                    // per pass.
                    temp_0 = tempBinOp_3.EvaluatePlus(temp_0, lateBinding_1.Call(new object[] { i }, false, false, ((INeedEngine)this).GetEngine()));
                    i += 1;
                }
            }
            return temp_0;
        }
        public Script1()
        {
            InitGlobals();
        }

        /// <summary>
        /// Creates an engine for Script1 on the first call unless SetEngine already supplied one,
        /// then returns the same engine on every later call.
        /// </summary>
        VsaEngine INeedEngine.GetEngine()
        {
            if (vsaREngine == null)
                vsaREngine = VsaEngine.CreateEngineWithType(typeof(Script1).TypeHandle);
            return vsaREngine;
        }

        /// <summary>
        /// Lets the host supply the engine; a null argument makes the next GetEngine call create a
        /// new one.
        /// </summary>
        void INeedEngine.SetEngine(VsaEngine engine)
        {
            this.vsaREngine = engine;
        }
    }
}
