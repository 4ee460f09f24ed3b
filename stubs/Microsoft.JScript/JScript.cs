// Stand-in for the .NET Framework's Microsoft.JScript runtime, which no registry serves.
// It holds only the members that the compiled script calls, doing their JScript work on
// plain .NET values: strings, doubles, and an object[] for a JScript array.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript
{
    public enum JSToken { Equal, LessThan, GreaterThan, Divide, Multiply, Modulo }

    public interface INeedEngine
    {
        VsaEngine GetEngine();
        void SetEngine(VsaEngine engine);
    }

    public interface IActivationObject
    {
        object GetDefaultThisObject();
    }

    public class GlobalScope : IActivationObject
    {
        public VsaEngine engine;

        public GlobalScope(GlobalScope parent, VsaEngine engine)
        {
            this.engine = engine;
        }

        public object GetDefaultThisObject() => this;
    }

    // Members are bound late here, so imports and packages keep no table.
    public static class Import
    {
        public static void JScriptImport(string name, VsaEngine engine) { }
    }

    public static class Package
    {
        public static void JScriptPackage(string rootName, VsaEngine engine) { }
    }

    public class RegExpObject
    {
        internal readonly Regex regex;
        internal readonly bool global;

        internal RegExpObject(Regex regex, bool global)
        {
            this.regex = regex;
            this.global = global;
        }
    }

    public class RegExpConstructor
    {
        public RegExpObject Construct(string pattern, bool ignoreCase, bool global, bool multiline) =>
            new RegExpObject(new Regex(pattern, RegexOptions.ECMAScript
                | (ignoreCase ? RegexOptions.IgnoreCase : 0) | (multiline ? RegexOptions.Multiline : 0)), global);
    }

    public class LateBinding
    {
        private readonly string name;
        public object obj;

        public LateBinding(string name, object obj)
        {
            this.name = name;
            this.obj = obj;
        }

        public object GetNonMissingValue() => (name, obj) switch
        {
            ("length", string s) => (double)s.Length,
            ("length", object[] a) => (double)a.Length,
            _ => throw new MissingMemberException(name),
        };

        /// <summary>
        /// Only four members of a string receiver are handled here. Any other member, or any
        /// receiver that is not a string, throws MissingMemberException, whereas the JScript
        /// runtime resolves members on any object.
        /// </summary>
        public object Call(object[] args, bool construct, bool brackets, VsaEngine engine)
        {
            if (obj is string s)
                switch (name)
                {
                    case "split":
                        return s.Split(Convert.ToString(args[0], true)).ToArray<object>();
                    case "substring":
                        int start = Index(args[0], s), end = Index(args[1], s);
                        return s.Substring(Math.Min(start, end), Math.Abs(end - start));
                    case "charAt":
                        double i = Math.Truncate(Convert.ToNumber(args[0]));
                        return i >= 0 && i < s.Length ? s[(int)i].ToString() : "";
                    case "replace" when args[0] is RegExpObject r:
                        string text = Convert.ToString(args[1], true);
                        return r.global ? r.regex.Replace(s, text) : r.regex.Replace(s, text, 1);
                }
            throw new MissingMemberException(name);
        }

        private static int Index(object value, string s)
        {
            double i = Convert.ToNumber(value);
            return double.IsNaN(i) ? 0 : (int)Math.Clamp(i, 0, s.Length);
        }

        /// <summary>
        /// An index outside the object[] throws IndexOutOfRangeException here, where a JScript
        /// array read gives undefined.
        /// </summary>
        public static object CallValue(object thisob, object val, object[] args, bool construct, bool brackets, VsaEngine engine) =>
            ((object[])val)[(int)Convert.ToNumber(args[0])];

        /// <summary>
        /// Writing past the end of the object[] throws here, whereas assigning to a JScript array
        /// index beyond its length grows the array.
        /// </summary>
        public static void SetIndexedPropertyValueStatic(object obj, object[] args, object value) =>
            ((object[])obj)[(int)Convert.ToNumber(args[0])] = value;
    }

    public class Equality
    {
        public Equality(int operatorTok) { }

        public bool EvaluateEquality(object a, object b) =>
            a is string x && b is string y ? x == y : Convert.ToNumber(a) == Convert.ToNumber(b);
    }

    public class Relational
    {
        public Relational(int operatorTok) { }

        public double EvaluateRelational(object a, object b)
        {
            if (a is string x && b is string y)
                return string.CompareOrdinal(x, y);
            double m = Convert.ToNumber(a), n = Convert.ToNumber(b);
            return m < n ? -1 : m > n ? 1 : m == n ? 0 : double.NaN;
        }
    }

    public class NumericBinary
    {
        private readonly JSToken operatorTok;

        public NumericBinary(int operatorTok)
        {
            this.operatorTok = (JSToken)operatorTok;
        }

        public object EvaluateNumericBinary(object a, object b)
        {
            double x = Convert.ToNumber(a), y = Convert.ToNumber(b);
            return operatorTok switch
            {
                JSToken.Divide => x / y,
                JSToken.Multiply => x * y,
                JSToken.Modulo => x % y,
                _ => throw new NotSupportedException(operatorTok.ToString()),
            };
        }
    }

    public class Plus
    {
        public object EvaluatePlus(object a, object b) =>
            a is string || b is string ? Convert.ToString(a, true) + Convert.ToString(b, true) : Convert.ToNumber(a) + Convert.ToNumber(b);
    }

    public static class Convert
    {
        /// <summary>
        /// Gives the value back unchanged, null included, whereas the JScript runtime wraps
        /// primitives in objects.
        /// </summary>
        public static object ToObject(object value, VsaEngine engine) => value;

        public static double ToNumber(object value) => value switch
        {
            null => double.NaN,
            string s when s.Trim() == "" => 0,
            string s => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.NaN,
            _ => System.Convert.ToDouble(value, CultureInfo.InvariantCulture),
        };

        public static string ToString(object value, bool explicitOK) =>
            value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static class MathObject
    {
        public static double floor(double x) => Math.Floor(x);
    }

    public static class Try
    {
        /// <summary>
        /// Gives the .NET exception itself, not a JScript error value built from it.
        /// </summary>
        public static object JScriptExceptionValue(Exception e, VsaEngine engine) => e;
    }
}

namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        private GlobalScope globalScope;

        // The script's global scope is the class marked [CompilerGlobalScope] in its assembly.
        public static VsaEngine CreateEngineWithType(RuntimeTypeHandle type)
        {
            VsaEngine engine = new VsaEngine();
            Type scope = Type.GetTypeFromHandle(type).Assembly.GetTypes()
                .First(t => t.IsDefined(typeof(CompilerGlobalScopeAttribute), false));
            engine.globalScope = (GlobalScope)Activator.CreateInstance(scope, new GlobalScope(null, engine));
            scope.GetMethod("ImportNamespaces")?.Invoke(engine.globalScope, null);
            return engine;
        }

        public object ScriptObjectStackTop() => globalScope;

        public RegExpConstructor GetOriginalRegExpConstructor() => new RegExpConstructor();
    }
}
