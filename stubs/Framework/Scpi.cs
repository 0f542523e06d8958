// Stand-in for the instrument framework: Scpi (the host program's SCPI engine, command tree and parameters that this plug-in calls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Scpi;
using Agilent.Cdf.Api.UI.UIAdapters;

namespace Agilent.CYVOTOR.Explorer.Utility
{
    /// <summary>Entry parameter of a softkey list line: an enum element edited in a session.</summary>
    public class EnumParameter
    {
        public EnumParameter(EnumDataElement element, SessionId session) { DataElement = element; Session = session; }
        public EnumDataElement DataElement { get; private set; }
        public SessionId Session { get; private set; }
    }
    /// <summary>Entry parameter of a softkey list line: a numeric element edited in a session.</summary>
    public class NumericParameter
    {
        public NumericParameter(DoubleDataElement element, SessionId session) { DataElement = element; Session = session; }
        public DoubleDataElement DataElement { get; private set; }
        public SessionId Session { get; private set; }
    }
    /// <summary>SCPI error/event numbers the SA publishes (standard SCPI codes).</summary>
    public enum ScpiStatusNumber
    {
        ExecutionError = -200,
        INIT_IGNORED = -213,
        InitIgnored = -213,
        MassStorageError = -250,
        MassMemoryStorageDeviceNotPresent = -251,
        MissingMedia = -252,
    }
}
namespace Agilent.Cdf.Api.UI
{
    /// <summary>Builds the TRACe[n]:DATA node: a list command and query that call the feature's delegates with the trace number.</summary>
    public static class TraceDataScpiHelper
    {
        /// <summary>
        /// Adds DATA under the anchor. cmdHandler is called as (int traceNumber, ListValue data),
        /// queryHandler as (int traceNumber) returning a ListValue.
        /// </summary>
        public static ListParameter AddSuffixedTraceDataNode(ScpiNode anchor, Delegate cmdHandler, Delegate queryHandler)
        {
            var listParm = new ListParameter(null, null);
            var cmd = new ScpiCommand(new ScpiParameter[] { listParm }, null);
            cmd.Handler = (ctx, values) => cmdHandler.DynamicInvoke(ctx.Suffix, (ListValue)values[0]);
            var query = new ScpiQuery(null, null, listParm);
            query.Handler = ctx => listParm.FormatList((ListValue)queryHandler.DynamicInvoke(ctx.Suffix));
            ScpiNode data = anchor.AddChild("DATA", cmd, query);
            if (data.NumericSuffix == null) data.NumericSuffix = anchor.NumericSuffix;
            return listParm;
        }
    }

    /// <summary>
    /// The SCPI channel: a tree of command/query nodes and the one entry point the host calls,
    /// Execute(line), which answers queries and reports errors as lines.
    /// </summary>
    public class ApplicationScpiEngine
    {
        public ApplicationScpiEngine(SessionId session)
        {
            Session = session;
            Root = new ScpiNode("", false);
            Current = this;
        }

        /// <summary>The engine created last; a feature's SCPI registers into it unless given another.</summary>
        public static ApplicationScpiEngine Current { get; private set; }

        /// <summary>Session passed to the command and query actions.</summary>
        public SessionId Session { get; private set; }

        public ScpiNode Root { get; private set; }

        /// <summary>
        /// Runs one line (commands separated by ';'). Returns one line per query answer and one
        /// line per error, "-113,\"Undefined header\"" style. Processing stops at the first error.
        /// </summary>
        public IList<string> Execute(string line)
        {
            var output = new List<string>();
            ScpiNode lastParent = null;
            bool first = true;
            foreach (string unitRaw in ScpiText.Split(line ?? "", ';'))
            {
                string unit = unitRaw.Trim();
                if (unit.Length == 0) { first = false; continue; }
                try
                {
                    lastParent = ExecuteUnit(unit, first ? null : lastParent, output);
                }
                catch (ScpiException ex)
                {
                    output.Add(ex.Code.ToString(CultureInfo.InvariantCulture) + ",\"" + ex.Message + "\"");
                    break;
                }
                catch (Exception ex)
                {
                    while (ex is System.Reflection.TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                    output.Add("-200,\"Execution error; " + ex.GetType().Name + ": " + ex.Message.Replace("\"", "'") + "\"");
                    break;
                }
                first = false;
            }
            return output;
        }

        private ScpiNode ExecuteUnit(string unit, ScpiNode relativeTo, List<string> output)
        {
            int ws = 0;
            while (ws < unit.Length && !char.IsWhiteSpace(unit[ws])) ws++;
            string header = unit.Substring(0, ws);
            string args = unit.Substring(ws).Trim();
            bool isQuery = header.EndsWith("?");
            if (isQuery) header = header.Substring(0, header.Length - 1);

            if (header.StartsWith("*") || header.Length == 0)
                throw new ScpiException(-113, "Undefined header");

            bool absolute = header.StartsWith(":");
            string[] tokens = header.TrimStart(':').Split(':');
            ScpiMatch match = null;
            if (!absolute && relativeTo != null)
                match = ScpiMatch.Find(relativeTo, tokens, isQuery);
            if (match == null)
                match = ScpiMatch.Find(Root, tokens, isQuery);
            if (match == null)
                throw new ScpiException(-113, "Undefined header");

            var ctx = new ScpiContext(Session, match.Suffix);
            match.ApplySuffixes();
            List<string> argList = args.Length == 0 ? new List<string>() : ScpiText.Split(args, ',');

            if (isQuery)
            {
                output.Add(match.Node.Query.Run(ctx, argList));
            }
            else
            {
                match.Node.Command.Run(ctx, argList);
            }
            return match.LastGiven.Parent;
        }
    }

    /// <summary>Numeric parameter bound to a double or integer element.</summary>
    public class DecimalNumericParameter : ScpiParameter
    {
        public DecimalNumericParameter(DataElement element) : base(element) { }
        public DataElement DataElement { get { return Element; } }
    }

    /// <summary>
    /// Base of the SA's SCPI tree (FeatureScpi). Registers nodes in the engine's tree; the
    /// engine is the one given to Engine, by default the engine created last.
    /// </summary>
    public class ExplorerFeatureScpi
    {
        public ExplorerFeatureScpi()
        {
            Engine = ApplicationScpiEngine.Current;
        }

        public ApplicationScpiEngine Engine { get; set; }

        /// <summary>Raised when the block data format changes (never here: only ASCII transfer).</summary>
        public event EventHandler FormatDataChanged;

        public virtual void AddFeatureScpiToEngine() { }
        public virtual void AddOneTimeFeatureScpiToChannel() { }

        /// <summary>
        /// Adds a node at path whose command sets the elements (one SCPI parameter each, in order)
        /// and runs commandOp, and whose query runs queryOp (if not Empty) and answers the
        /// elements' values. A null op means there is no command (or no query) at this node.
        /// </summary>
        public ScpiNode AddSimpleCommandQueryNode(string path, CommandUIAction commandOp, QueryUIAction queryOp, params DataElement[] elements)
        {
            var parms = new ScpiParameter[elements == null ? 0 : elements.Length];
            for (int i = 0; i < parms.Length; i++) parms[i] = ScpiParameter.For(elements[i]);
            ScpiCommand cmd = commandOp == null ? null : new ScpiCommand(parms, commandOp) { IsGroupOp = true };
            ScpiQuery query = queryOp == null ? null : new ScpiQuery(null, queryOp, parms);
            return Engine.Root.AddPath(path, cmd, query);
        }

        /// <summary>Adds a command without parameters that runs commandOp.</summary>
        public ScpiNode AddSimpleParameterlessCommand(string path, CommandUIAction commandOp)
        {
            return Engine.Root.AddPath(path, new ScpiCommand(new ScpiParameter[0], commandOp), null);
        }

        /// <summary>Finds or creates the nodes of path except its last keyword, and returns the node of the keyword before the last.</summary>
        public ScpiNode FindOrCreateAnchor(string path)
        {
            return Engine.Root.AddAnchor(path);
        }

        /// <summary>Applies the current block data format to the list parameters; this engine has
        /// only ASCII transfer, which they always use, so there is nothing to change.</summary>
        public void ModifyListParameters(IEnumerable<ListParameter> listParameters)
        {
        }
    }

    /// <summary>A comma-separated list of numbers bound to a list element.</summary>
    public class ListParameter : ScpiParameter
    {
        private readonly ListDataElement m_list;

        public ListParameter(ListDataElement element, ScpiNumericParameter itemParameter) : base(element)
        {
            m_list = element;
            ItemParameter = itemParameter;
        }

        public ListDataElement DataElement { get { return m_list; } }
        public ScpiNumericParameter ItemParameter { get; private set; }
        /// <summary>When set, an empty list answers NAN rather than nothing.</summary>
        public bool EmptyListResponseEnabled { get; set; }

        internal override bool TakesRest { get { return true; } }

        internal ListValue ParseList(IList<string> items)
        {
            var values = new double[items.Count];
            for (int i = 0; i < items.Count; i++)
                values[i] = ItemParameter != null
                    ? Convert.ToDouble(ItemParameter.Parse(items[i].Trim()), CultureInfo.InvariantCulture)
                    : ScpiText.ParseNumber(items[i]);
            return new ListValue(values);
        }

        internal string FormatList(ListValue list)
        {
            Array a = list == null ? new double[0] : list.ToArray();
            if (a.Length == 0) return EmptyListResponseEnabled ? "NAN" : "";
            var sb = new StringBuilder();
            foreach (object v in a)
            {
                if (sb.Length > 0) sb.Append(',');
                sb.Append(ScpiText.FormatNumber(Convert.ToDouble(v, CultureInfo.InvariantCulture)));
            }
            return sb.ToString();
        }

        internal override object Parse(string text) { return ParseList(ScpiText.Split(text, ',')); }

        internal override string Format()
        {
            return FormatList(Element == null ? null : Element.ObjectValue as ListValue);
        }
    }

    /// <summary>A list of numbers (trace data, measurement data).</summary>
    public class ListValue
    {
        private readonly double[] m_values;

        public ListValue(double value) { m_values = new[] { value }; }
        public ListValue(double[] values) { m_values = values ?? new double[0]; }

        public Array ToArray() { return (double[])m_values.Clone(); }
    }

    /// <summary>A quoted string parameter bound to a string element.</summary>
    public class StringParameter : ScpiParameter
    {
        private readonly StringDataElement m_string;

        public StringParameter(StringDataElement element) : base(element) { m_string = element; }
        public StringParameter(StringDataElement element, SessionId session) : this(element) { Session = session; }

        public StringDataElement DataElement { get { return m_string; } }
        public SessionId Session { get; private set; }
    }
}
namespace Agilent.Cdf.Api.UI.Scpi
{
    /// <summary>The set part of a node: parameters and the action run after they are parsed.</summary>
    public class ScpiCommand
    {
        public ScpiCommand(ScpiParameter[] parameters, CommandUIAction action)
        {
            Parameters = parameters ?? new ScpiParameter[0];
            Action = action;
        }

        internal ScpiParameter[] Parameters { get; private set; }
        internal CommandUIAction Action { get; private set; }
        /// <summary>Set for AddSimpleCommandQueryNode nodes: the action is a group op that takes the values itself.</summary>
        internal bool IsGroupOp { get; set; }
        /// <summary>Used instead of Action by helper-built nodes.</summary>
        internal Action<ScpiContext, object[]> Handler { get; set; }

        internal void Run(ScpiContext ctx, List<string> args)
        {
            object[] values = ScpiParameter.ParseAll(Parameters, args, IsGroupOp);
            if (Handler != null) { Handler(ctx, values); return; }
            ScpiOps.RunCommand(Action, IsGroupOp, ctx.Session, Parameters, values);
        }
    }

    /// <summary>A node of the command tree: one keyword (mixed case short/long form, '|' alternatives, optional).</summary>
    public class ScpiNode
    {
        private readonly List<ScpiNode> m_children = new List<ScpiNode>();
        private readonly string[] m_forms;

        internal ScpiNode(string keyword, bool optional)
        {
            Keyword = keyword;
            Optional = optional;
            m_forms = keyword.Split('|');
            CustomerVisible = true;
        }

        internal string Keyword { get; private set; }
        internal bool Optional { get; private set; }
        internal ScpiNode Parent { get; private set; }
        internal IList<ScpiNode> Children { get { return m_children; } }
        public ScpiCommand Command { get; set; }
        public ScpiQuery Query { get; set; }
        /// <summary>Hidden nodes still work; they are only left out of command lists.</summary>
        public bool CustomerVisible { get; set; }
        /// <summary>When set, the keyword takes a numeric suffix (default 1) that is written to this element.</summary>
        public NumericSuffixDataElement NumericSuffix { get; set; }

        /// <summary>Adds (or completes) the child keyword with the given command and query.</summary>
        public ScpiNode AddChild(string name, ScpiCommand command, ScpiQuery query)
        {
            ScpiNode child = GetOrAddChild(name, false);
            if (command != null) child.Command = command;
            if (query != null) child.Query = query;
            return child;
        }

        internal ScpiNode GetOrAddChild(string keyword, bool optional)
        {
            foreach (ScpiNode c in m_children)
                if (c.Keyword == keyword && c.Optional == optional) return c;
            var node = new ScpiNode(keyword, optional) { Parent = this };
            m_children.Add(node);
            return node;
        }

        internal ScpiNode AddPath(string path, ScpiCommand command, ScpiQuery query)
        {
            ScpiNode node = this;
            foreach (KeyValuePair<string, bool> seg in ParsePath(path)) node = node.GetOrAddChild(seg.Key, seg.Value);
            if (command != null) node.Command = command;
            if (query != null) node.Query = query;
            return node;
        }

        internal ScpiNode AddAnchor(string path)
        {
            List<KeyValuePair<string, bool>> segs = ParsePath(path);
            ScpiNode node = this;
            for (int i = 0; i < segs.Count - 1; i++) node = node.GetOrAddChild(segs[i].Key, segs[i].Value);
            return node;
        }

        /// <summary>Splits "[:SENSe]:POWer:[RF]:GAIN[:STATe]" into (keyword, optional) pairs.</summary>
        internal static List<KeyValuePair<string, bool>> ParsePath(string path)
        {
            var segs = new List<KeyValuePair<string, bool>>();
            var cur = new StringBuilder();
            for (int i = 0; i < path.Length; i++)
            {
                char ch = path[i];
                if (ch == '[')
                {
                    if (cur.Length > 0) { segs.Add(new KeyValuePair<string, bool>(cur.ToString(), false)); cur.Clear(); }
                    int end = path.IndexOf(']', i);
                    segs.Add(new KeyValuePair<string, bool>(path.Substring(i + 1, end - i - 1).Trim(':'), true));
                    i = end;
                }
                else if (ch == ':')
                {
                    if (cur.Length > 0) { segs.Add(new KeyValuePair<string, bool>(cur.ToString(), false)); cur.Clear(); }
                }
                else cur.Append(ch);
            }
            if (cur.Length > 0) segs.Add(new KeyValuePair<string, bool>(cur.ToString(), false));
            return segs;
        }

        /// <summary>Matches one header keyword (upper/lower case, short or long form, numeric suffix if allowed).</summary>
        internal bool Matches(string token, out int suffix)
        {
            suffix = -1;
            string word = token;
            if (NumericSuffix != null)
            {
                int d = word.Length;
                while (d > 0 && char.IsDigit(word[d - 1])) d--;
                if (d < word.Length && d > 0)
                {
                    suffix = int.Parse(word.Substring(d), CultureInfo.InvariantCulture);
                    word = word.Substring(0, d);
                }
            }
            foreach (string form in m_forms)
                if (ScpiText.KeywordMatches(form, word)) return true;
            return false;
        }
    }

    /// <summary>Numeric parameter (used by the SA for its own query answers and list items).</summary>
    public class ScpiNumericParameter : DecimalNumericParameter
    {
        public ScpiNumericParameter(DataElement element) : base(element) { }
    }

    /// <summary>
    /// One SCPI parameter bound to a data element. Parses text by the element's value type:
    /// numbers with unit suffixes, ON/OFF/1/0, enum mnemonics by [ScpiName], quoted strings.
    /// </summary>
    public class ScpiParameter
    {
        public ScpiParameter(DataElement element) { Element = element; }

        /// <summary>The bound element (null when the parameter was made without one).</summary>
        public DataElement Element { get; private set; }

        internal virtual bool TakesRest { get { return false; } }

        internal static ScpiParameter For(DataElement element)
        {
            Type t = element == null ? typeof(object) : element.ValueType;
            if (t == typeof(string)) return new StringParameter(element as StringDataElement);
            if (t == typeof(double) || t == typeof(float) || t == typeof(int) || t == typeof(long) || t == typeof(decimal))
                return new ScpiNumericParameter(element);
            return new ScpiParameter(element);
        }

        /// <summary>Parses args for the parameters; missing -> -109 (trailing ones may be left out if
        /// allowFewer), extra -> -108, bad -> -224.</summary>
        internal static object[] ParseAll(ScpiParameter[] parms, List<string> args, bool allowFewer)
        {
            if (parms.Length == 0)
            {
                if (args.Count > 0) throw new ScpiException(-108, "Parameter not allowed");
                return new object[0];
            }
            if (args.Count == 0) throw new ScpiException(-109, "Missing parameter");
            if (parms[parms.Length - 1].TakesRest && args.Count > parms.Length)
            {
                var rest = args.GetRange(parms.Length - 1, args.Count - parms.Length + 1);
                args = args.GetRange(0, parms.Length - 1);
                args.Add(string.Join(",", rest));
            }
            if (args.Count > parms.Length) throw new ScpiException(-108, "Parameter not allowed");
            if (!allowFewer && args.Count < parms.Length) throw new ScpiException(-109, "Missing parameter");
            var values = new object[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                if (args[i].Trim().Length == 0) throw new ScpiException(-109, "Missing parameter");
                try { values[i] = parms[i].Parse(args[i].Trim()); }
                catch (FormatException) { throw new ScpiException(-224, "Illegal parameter value"); }
                catch (InvalidCastException) { throw new ScpiException(-224, "Illegal parameter value"); }
                catch (OverflowException) { throw new ScpiException(-224, "Illegal parameter value"); }
                catch (ArgumentException) { throw new ScpiException(-224, "Illegal parameter value"); }
            }
            return values;
        }

        /// <summary>Converts SCPI text to a value of the element's type; FormatException on bad text.</summary>
        internal virtual object Parse(string text)
        {
            Type t = Element == null ? typeof(string) : Element.ValueType;
            if (t == typeof(string)) return ScpiText.Unquote(text);
            if (t == typeof(bool))
            {
                string u = text.ToUpperInvariant();
                if (u == "ON") return true;
                if (u == "OFF") return false;
                return ScpiText.ParseNumber(text) != 0.0;
            }
            if (t.IsEnum)
            {
                try { return ScpiText.ParseEnum(t, text); }
                catch (FormatException) { return Element.ParseText(text); }
            }
            if (t == typeof(ListValue))
                return new ListParameter(null, null).ParseList(ScpiText.Split(text, ','));
            double v;
            try { v = ScpiText.ParseNumber(text); }
            catch (FormatException)
            {
                if (Element == null) throw;
                return Element.ParseText(text);   // MIN, MAX, UP, DOWN
            }
            if (t == typeof(int) || t == typeof(long))
                return Convert.ChangeType(Math.Round(v), t, CultureInfo.InvariantCulture);
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        /// <summary>The element's current value as a SCPI answer.</summary>
        internal virtual string Format()
        {
            if (Element == null) return "";
            object v = Element.ObjectValue;
            if (v == null) return "";
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is Enum) return ScpiText.FormatEnum((Enum)v);
            if (v is string) return "\"" + ((string)v).Replace("\"", "\"\"") + "\"";
            if (v is ListValue) return new ListParameter(null, null).FormatList((ListValue)v);
            return Element.FormatValue();
        }
    }

    /// <summary>The query part of a node: optional input parameters, the action, the answered parameters.</summary>
    public class ScpiQuery
    {
        public ScpiQuery(ScpiParameter[] inputs, QueryUIAction action, params ScpiParameter[] outputs)
        {
            Inputs = inputs ?? new ScpiParameter[0];
            Action = action;
            Outputs = outputs ?? new ScpiParameter[0];
        }

        internal ScpiParameter[] Inputs { get; private set; }
        internal QueryUIAction Action { get; private set; }
        internal ScpiParameter[] Outputs { get; private set; }
        /// <summary>Used instead of Action by helper-built nodes.</summary>
        internal Func<ScpiContext, string> Handler { get; set; }

        internal string Run(ScpiContext ctx, List<string> args)
        {
            object[] values = Inputs.Length == 0 && args.Count == 0 ? new object[0] : ScpiParameter.ParseAll(Inputs, args, false);
            if (Handler != null) return Handler(ctx);
            ScpiOps.SetElements(Inputs, values);
            ScpiOps.RunQuery(Action, ctx.Session);
            var parts = new List<string>();
            foreach (ScpiParameter p in Outputs) parts.Add(p.Format());
            return string.Join(",", parts);
        }
    }

    internal sealed class ScpiContext
    {
        public ScpiContext(SessionId session, int suffix) { Session = session; Suffix = suffix; }
        public SessionId Session { get; private set; }
        /// <summary>Numeric suffix given in the header (1 when none).</summary>
        public int Suffix { get; private set; }
    }

    internal sealed class ScpiException : Exception
    {
        public ScpiException(int code, string message) : base(message) { Code = code; }
        public int Code { get; private set; }
    }

    /// <summary>Result of matching header keywords against the tree.</summary>
    internal sealed class ScpiMatch
    {
        public ScpiNode Node;
        /// <summary>Node of the last keyword given in the header (compound commands continue from its parent).</summary>
        public ScpiNode LastGiven;
        public readonly List<KeyValuePair<ScpiNode, int>> Suffixes = new List<KeyValuePair<ScpiNode, int>>();

        public int Suffix
        {
            get
            {
                int s = 1;
                foreach (var kv in Suffixes) if (kv.Value > 0) s = kv.Value;
                return s;
            }
        }

        /// <summary>Writes each suffix element: the suffix given at one of its nodes, else 1.</summary>
        public void ApplySuffixes()
        {
            var values = new Dictionary<DataElement, int>();
            foreach (var kv in Suffixes)
            {
                DataElement target = kv.Key.NumericSuffix;
                if (target == null) continue;
                if (kv.Value > 0) values[target] = kv.Value;
                else if (!values.ContainsKey(target)) values[target] = 1;
            }
            foreach (var kv in values) ScpiOps.SetValue(kv.Key, kv.Value);
        }

        public static ScpiMatch Find(ScpiNode start, string[] tokens, bool query)
        {
            var m = new ScpiMatch();
            return Walk(start, tokens, 0, query, m) ? m : null;
        }

        private static bool Walk(ScpiNode node, string[] tokens, int index, bool query, ScpiMatch m)
        {
            if (index == tokens.Length)
            {
                if (query ? node.Query != null : node.Command != null) { m.Node = node; return true; }
                foreach (ScpiNode c in node.Children)
                    if (c.Optional && Walk(c, tokens, index, query, m)) return true;
                return false;
            }
            foreach (ScpiNode c in node.Children)
            {
                int suffix;
                if (c.Matches(tokens[index], out suffix))
                {
                    int mark = m.Suffixes.Count;
                    if (c.NumericSuffix != null) m.Suffixes.Add(new KeyValuePair<ScpiNode, int>(c, suffix));
                    if (Walk(c, tokens, index + 1, query, m))
                    {
                        if (index == tokens.Length - 1) m.LastGiven = c;
                        return true;
                    }
                    m.Suffixes.RemoveRange(mark, m.Suffixes.Count - mark);
                }
            }
            foreach (ScpiNode c in node.Children)
                if (c.Optional && Walk(c, tokens, index, query, m)) return true;
            return false;
        }
    }

    /// <summary>Runs the UI actions of the DataElements area for the engine.</summary>
    internal static class ScpiOps
    {
        /// <summary>
        /// Group ops get the values and apply them only if the coupling accepts; other actions
        /// run after the parameter elements are set. A refused change gives -221, an exception -200.
        /// </summary>
        public static void RunCommand(CommandUIAction action, bool groupOp, SessionId session, ScpiParameter[] parms, object[] values)
        {
            var group = action as GroupCommandUIAction;
            if (groupOp && group != null && group.Group != null && values.Length > 0)
            {
                var elements = new DataElement[values.Length];
                for (int i = 0; i < values.Length; i++) elements[i] = parms[i].Element;
                if (!group.Execute(session, elements, values.Length == 1 ? values[0] : values))
                    throw new ScpiException(-221, "Settings conflict");
                return;
            }
            SetElements(parms, values);
            if (action != null && !action.Execute(session))
                throw new ScpiException(-221, "Settings conflict");
        }

        public static void RunQuery(QueryUIAction action, SessionId session)
        {
            if (action != null && !action.IsEmpty) action.Execute(session);
        }

        public static void SetElements(ScpiParameter[] parms, object[] values)
        {
            for (int i = 0; i < values.Length && i < parms.Length; i++)
                if (parms[i].Element != null) parms[i].Element.ObjectValue = values[i];
        }

        public static void SetValue(DataElement element, int value)
        {
            Type t = element.ValueType;
            element.ObjectValue = t.IsEnum ? Enum.ToObject(t, value) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>SCPI text helpers: splitting, keywords, numbers with units, enum mnemonics.</summary>
    internal static class ScpiText
    {
        /// <summary>Splits on sep outside double/single quotes and parentheses.</summary>
        public static List<string> Split(string text, char sep)
        {
            var parts = new List<string>();
            var cur = new StringBuilder();
            char quote = '\0';
            int depth = 0;
            foreach (char ch in text)
            {
                if (quote != '\0') { if (ch == quote) quote = '\0'; }
                else if (ch == '"' || ch == '\'') quote = ch;
                else if (ch == '(') depth++;
                else if (ch == ')') depth--;
                else if (ch == sep && depth == 0) { parts.Add(cur.ToString()); cur.Clear(); continue; }
                cur.Append(ch);
            }
            parts.Add(cur.ToString());
            return parts;
        }

        /// <summary>"FREQuency" matches FREQ and FREQUENCY in any case.</summary>
        public static bool KeywordMatches(string form, string word)
        {
            int n = 0;
            while (n < form.Length && !char.IsLower(form[n])) n++;
            string shortForm = form.Substring(0, n).ToUpperInvariant();
            string longForm = form.ToUpperInvariant();
            string w = word.ToUpperInvariant();
            return w == shortForm || w == longForm;
        }

        public static string ShortForm(string form)
        {
            int n = 0;
            while (n < form.Length && !char.IsLower(form[n])) n++;
            return form.Substring(0, n).ToUpperInvariant();
        }

        public static string Unquote(string text)
        {
            string t = text.Trim();
            if (t.Length >= 2 && (t[0] == '"' || t[0] == '\'') && t[t.Length - 1] == t[0])
                return t.Substring(1, t.Length - 2).Replace(new string(t[0], 2), new string(t[0], 1));
            return t;
        }

        private static readonly Dictionary<string, double> s_units = new Dictionary<string, double>
        {
            { "", 1 }, { "HZ", 1 }, { "KHZ", 1e3 }, { "MHZ", 1e6 }, { "MAHZ", 1e6 }, { "GHZ", 1e9 },
            { "S", 1 }, { "MS", 1e-3 }, { "US", 1e-6 }, { "NS", 1e-9 }, { "KS", 1e3 },
            { "DB", 1 }, { "DBM", 1 }, { "DBMV", 1 }, { "DBUV", 1 }, { "DBUA", 1 }, { "DBUW", 1 }, { "DBPW", 1 },
            { "V", 1 }, { "MV", 1e-3 }, { "UV", 1e-6 }, { "W", 1 }, { "MW", 1e-3 }, { "UW", 1e-6 },
            { "A", 1 }, { "MA", 1e-3 }, { "UA", 1e-6 }, { "PCT", 1 }, { "%", 1 }, { "DEG", 1 },
        };

        /// <summary>Number with an optional unit suffix (MHz, ms, dBm, ...), scaled to the base unit.</summary>
        public static double ParseNumber(string text)
        {
            string t = text.Trim();
            string u = t.ToUpperInvariant();
            if (u == "NAN") return double.NaN;
            if (u == "INF" || u == "+INF") return double.PositiveInfinity;
            if (u == "-INF" || u == "NINF") return double.NegativeInfinity;
            int i = 0;
            if (i < t.Length && (t[i] == '+' || t[i] == '-')) i++;
            while (i < t.Length && (char.IsDigit(t[i]) || t[i] == '.')) i++;
            if (i < t.Length && (t[i] == 'e' || t[i] == 'E'))
            {
                int j = i + 1;
                if (j < t.Length && (t[j] == '+' || t[j] == '-')) j++;
                if (j < t.Length && char.IsDigit(t[j]))
                {
                    while (j < t.Length && char.IsDigit(t[j])) j++;
                    i = j;
                }
            }
            double v;
            if (!double.TryParse(t.Substring(0, i), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                throw new FormatException("not a number: " + text);
            string unit = t.Substring(i).Trim().ToUpperInvariant();
            double scale;
            if (!s_units.TryGetValue(unit, out scale)) throw new FormatException("bad unit: " + text);
            return v * scale;
        }

        public static string FormatNumber(double v)
        {
            if (double.IsNaN(v)) return "NAN";
            return v.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string EnumScpiName(Type enumType, string memberName)
        {
            var f = enumType.GetField(memberName);
            if (f == null) return memberName;
            var attrs = (ScpiNameAttribute[])f.GetCustomAttributes(typeof(ScpiNameAttribute), false);
            return attrs.Length > 0 && !string.IsNullOrEmpty(attrs[0].Name) ? attrs[0].Name : memberName;
        }

        /// <summary>Enum member whose [ScpiName] (short or long form) or member name matches text.</summary>
        public static object ParseEnum(Type enumType, string text)
        {
            string word = Unquote(text);
            foreach (string name in Enum.GetNames(enumType))
            {
                string scpi = EnumScpiName(enumType, name);
                if (scpi != name && KeywordMatches(scpi, word)) return Enum.Parse(enumType, name);
            }
            foreach (string name in Enum.GetNames(enumType))
                if (string.Equals(name, word, StringComparison.OrdinalIgnoreCase)) return Enum.Parse(enumType, name);
            throw new FormatException("no such value: " + text);
        }

        /// <summary>Short form of the member's [ScpiName], as SCPI answers enum queries.</summary>
        public static string FormatEnum(Enum value)
        {
            string name = Enum.GetName(value.GetType(), value);
            if (name == null) return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            string scpi = EnumScpiName(value.GetType(), name);
            return scpi == name ? name.ToUpperInvariant() : ShortForm(scpi);
        }
    }
}
