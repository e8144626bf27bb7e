// Stand-in for the ink runtime (Ink.Runtime, not served by NuGet here): a small interpreter of an ink-like text
// format, with the members of Story the game's scripts call. It reads ink source text, not compiled ink JSON.
//
// Accepted format, read line by line:
//   // comment             dropped, as is the rest of any line after "//"; blank lines are skipped
//   EXTERNAL f(a, b)       dropped (external functions are bound from C# with BindExternalFunction)
//   === knot_name ===      starts a knot (trailing '=' optional); ChoosePathString("knot_name") goes there.
//                          Content before the first knot is where a new or reset story starts.
//   Some text              a line of output: Continue() returns it with "\n"
//   Text # tag1 # tag2     tags at the end of a line belong to that line (currentTags after Continue)
//   # tag                  a line of tags only: they belong to the next line of output
//   {expr}                 inside text: replaced by the value of the expression
//   ~ f(1, "two", true)    calls a bound external function, dropping its result
//   -> knot                divert; "-> END" and "-> DONE" end the story. May also end a text line or a choice.
//   * [Choice text]        a choice, offered once; "+" instead of "*" makes it offered every time.
//   * Hello [there] world  offered as "Hello there", printed as "Hello world" once chosen ([..] part only shown)
//   * {expr} [Choice]      offered only when the expression is true
//                          The lines after a choice, up to the next choice, gather or knot, are its content.
//   - text                 a gather: where the flow goes on after a chosen choice's content ("-" alone is fine)
//   \[ \] \{ \} \# \\       as in ink, a backslash makes the next character plain text (a choice's "\[icon\]" markup)
// Expressions: integers, decimals, "strings", true, false, calls f(a, ...), (expr), not/! x,
//   a == b, a != b, a < b, a > b, a <= b, a >= b, a and/&& b, a or/|| b.
// Not accepted: VAR/CONST/temp variables, stitches, nested choices, glue, conditional/alternative text blocks.
// The story ends at "-> END"/"-> DONE", or when a knot runs out of content.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Ink
{
    public enum ErrorType { Author, Warning, Error }

    public delegate void ErrorHandler(string message, ErrorType type);
}

namespace Ink.Runtime
{
    public class StoryException : Exception
    {
        public StoryException(string message) : base(message) { }
    }

    public class Choice
    {
        public string text { get; set; }
        public int index { get; set; }
        internal int StatementIndex;

        // As in ink, a choice tests true when it is there.
        public static implicit operator bool(Choice choice) => !ReferenceEquals(choice, null);
    }

    public class Story
    {
        private delegate object ExternalFunction(object[] args);

        private enum Kind { Text, Tags, Call, Divert, Choice, Gather, End }

        private sealed class Statement
        {
            public Kind Kind;
            public string Text = "";
            public List<string> Tags = new List<string>();
            public string Divert;
            public bool Sticky;
            public string Condition;
            public string ShownText;
            public int BodyEnd;
            public int BlockEnd;
        }

        private readonly List<Statement> _statements = new List<Statement>();
        private readonly Dictionary<string, int> _knots = new Dictionary<string, int>();
        private readonly Dictionary<string, ExternalFunction> _externals = new Dictionary<string, ExternalFunction>();
        private readonly HashSet<int> _chosen = new HashSet<int>();
        private int _ip;
        private int _returnAt = -1;
        private int _resumeAt = -1;
        private bool _ended;
        private Statement _pendingOutput;

        public event ErrorHandler onError;

        public Story(string inkSource)
        {
            // Compiled ink JSON that has an "inkVersion" key is refused with a StoryException
            // here. The ink runtime's Story constructor takes only that compiled JSON.
            if ((inkSource ?? "").TrimStart().StartsWith("{") && inkSource.Contains("\"inkVersion\""))
                throw new StoryException("Compiled ink JSON is not supported by this interpreter: give it the ink source text");
            Parse(inkSource ?? "");
            ResetState();
        }

        public List<Choice> currentChoices { get; } = new List<Choice>();
        public List<string> currentTags { get; private set; } = new List<string>();
        public bool canContinue => _pendingOutput != null || !_ended && currentChoices.Count == 0;

        public void ResetState()
        {
            _chosen.Clear();
            currentChoices.Clear();
            currentTags = new List<string>();
            _pendingOutput = null;
            _ended = false;
            Goto(0);
        }

        /// <summary>
        /// This stub ignores resetCallstack and arguments and finds only a bare knot name. The ink
        /// runtime resets the callstack only when asked to, passes the arguments to the knot, and
        /// also takes "knot.stitch" paths.
        /// </summary>
        public void ChoosePathString(string path, bool resetCallstack = true, params object[] arguments)
        {
            if (!_knots.TryGetValue(path, out int target)) throw new StoryException($"Failed to find content at path '{path}'");
            currentChoices.Clear();
            _pendingOutput = null;
            _ended = false;
            Goto(target);
        }

        public void ChooseChoiceIndex(int choiceIdx)
        {
            if (choiceIdx < 0 || choiceIdx >= currentChoices.Count) throw new StoryException("choice out of range");
            int at = currentChoices[choiceIdx].StatementIndex;
            Statement choice = _statements[at];
            if (!choice.Sticky) _chosen.Add(at);
            currentChoices.Clear();
            if (choice.Text.Length > 0) _pendingOutput = choice;
            _returnAt = choice.BodyEnd;
            _resumeAt = choice.BlockEnd;
            if (choice.Divert != null) Divert(choice.Divert);
            else Settle(at + 1);
        }

        // Runs to the next line of output and returns it.
        public string Continue()
        {
            if (!canContinue) throw new StoryException("Can't continue - should check canContinue before calling Continue");
            var tags = new List<string>();
            string line = null;
            if (_pendingOutput != null)
            {
                line = Substitute(_pendingOutput.Text);
                tags.AddRange(_pendingOutput.Tags);
                _pendingOutput = null;
            }
            while (line == null && !_ended && currentChoices.Count == 0)
            {
                Statement s = _statements[_ip];
                switch (s.Kind)
                {
                    case Kind.Tags:
                        tags.AddRange(s.Tags);
                        Settle(_ip + 1);
                        break;
                    case Kind.Call:
                        Evaluate(s.Text);
                        Settle(_ip + 1);
                        break;
                    default:
                        line = Substitute(s.Text);
                        tags.AddRange(s.Tags);
                        if (s.Divert != null) Divert(s.Divert);
                        else Settle(_ip + 1);
                        break;
                }
            }
            currentTags = tags;
            return line == null ? "" : line + "\n";
        }

        /// <summary>
        /// Every overload here ignores lookaheadSafe. In the ink runtime it decides whether the
        /// story may call the function while it looks ahead past the current line.
        /// </summary>
        public void BindExternalFunction(string funcName, Action act, bool lookaheadSafe = false) =>
            Bind(funcName, 0, a => { act(); return null; });
        public void BindExternalFunction<T>(string funcName, Action<T> act, bool lookaheadSafe = false) =>
            Bind(funcName, 1, a => { act(Coerce<T>(a[0])); return null; });
        public void BindExternalFunction<T1, T2>(string funcName, Action<T1, T2> act, bool lookaheadSafe = false) =>
            Bind(funcName, 2, a => { act(Coerce<T1>(a[0]), Coerce<T2>(a[1])); return null; });
        public void BindExternalFunction<T1, T2, T3>(string funcName, Action<T1, T2, T3> act, bool lookaheadSafe = false) =>
            Bind(funcName, 3, a => { act(Coerce<T1>(a[0]), Coerce<T2>(a[1]), Coerce<T3>(a[2])); return null; });
        public void BindExternalFunction<T1, T2, T3, T4>(string funcName, Action<T1, T2, T3, T4> act, bool lookaheadSafe = false) =>
            Bind(funcName, 4, a => { act(Coerce<T1>(a[0]), Coerce<T2>(a[1]), Coerce<T3>(a[2]), Coerce<T4>(a[3])); return null; });

        public void BindExternalFunction(string funcName, Func<object> func, bool lookaheadSafe = false) =>
            Bind(funcName, 0, a => func());
        public void BindExternalFunction<T>(string funcName, Func<T, object> func, bool lookaheadSafe = false) =>
            Bind(funcName, 1, a => func(Coerce<T>(a[0])));
        public void BindExternalFunction<T1, T2>(string funcName, Func<T1, T2, object> func, bool lookaheadSafe = false) =>
            Bind(funcName, 2, a => func(Coerce<T1>(a[0]), Coerce<T2>(a[1])));
        public void BindExternalFunction<T1, T2, T3>(string funcName, Func<T1, T2, T3, object> func, bool lookaheadSafe = false) =>
            Bind(funcName, 3, a => func(Coerce<T1>(a[0]), Coerce<T2>(a[1]), Coerce<T3>(a[2])));
        public void BindExternalFunction<T1, T2, T3, T4>(string funcName, Func<T1, T2, T3, T4, object> func, bool lookaheadSafe = false) =>
            Bind(funcName, 4, a => func(Coerce<T1>(a[0]), Coerce<T2>(a[1]), Coerce<T3>(a[2]), Coerce<T4>(a[3])));

        /// <summary>
        /// Binding a name a second time replaces the earlier function in this stub. The ink runtime
        /// throws when a name is already bound.
        /// </summary>
        private void Bind(string name, int arity, ExternalFunction f) =>
            _externals[name] = args =>
            {
                if (args.Length != arity) throw new StoryException($"External function '{name}' takes {arity} arguments, got {args.Length}");
                return f(args);
            };

        // Ink's coercions between its value types.
        private static T Coerce<T>(object value)
        {
            if (value is T t) return t;
            Type type = typeof(T);
            if (type == typeof(bool)) return (T)(object)Truthy(value);
            if (type == typeof(string)) return (T)(object)Show(value);
            if (value is bool b) value = b ? 1 : 0;
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private void Error(string message)
        {
            _ended = true;
            currentChoices.Clear();
            if (onError == null) throw new StoryException(message);
            onError(message, ErrorType.Error);
        }

        private void Goto(int index)
        {
            _returnAt = -1;
            _resumeAt = -1;
            Settle(index);
        }

        private void Divert(string target)
        {
            if (target == "END" || target == "DONE") { _ended = true; return; }
            if (_knots.TryGetValue(target, out int index)) Goto(index);
            else Error($"Divert target not found: '{target}'");
        }

        // Moves over what prints nothing and has no side effects (diverts, empty gathers, the end of a choice's
        // content), then offers the choices if it stands at a choice block.
        private void Settle(int index)
        {
            _ip = index;
            for (int guard = 0; !_ended && guard < 10000; guard++)
            {
                if (_ip == _returnAt) { _ip = _resumeAt; _returnAt = _resumeAt = -1; continue; }
                Statement s = _statements[_ip];
                switch (s.Kind)
                {
                    case Kind.End: _ended = true; return;
                    case Kind.Divert: Divert(s.Divert); return;
                    case Kind.Gather when s.Text.Length == 0:
                        if (s.Divert != null) { Divert(s.Divert); return; }
                        _ip++;
                        continue;
                    case Kind.Choice: OfferChoices(); return;
                    default: return;
                }
            }
        }

        private void OfferChoices()
        {
            currentChoices.Clear();
            int end = _statements[_ip].BlockEnd;
            for (int i = _ip; i < end; i++)
            {
                Statement s = _statements[i];
                if (s.Kind != Kind.Choice || !s.Sticky && _chosen.Contains(i)) continue;
                if (s.Condition != null && !Truthy(Evaluate(s.Condition))) continue;
                if (_ended) return;
                currentChoices.Add(new Choice { text = Substitute(s.ShownText), index = currentChoices.Count, StatementIndex = i });
            }
            if (currentChoices.Count == 0) _ended = true;
        }

        private string Substitute(string text)
        {
            if (text.IndexOf('{') < 0) return Unescape(text);
            var sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                if (text[i] != '{') { sb.Append(text[i++]); continue; }
                int close = MatchingBrace(text, i);
                if (close < 0) { sb.Append(text, i, text.Length - i); break; }
                sb.Append(Show(Evaluate(text.Substring(i + 1, close - i - 1))));
                i = close + 1;
            }
            return Unescape(sb.ToString());
        }

        // An escaped character is kept as a private-use character until it is output.
        private const string Escapable = "[]{}#\\";

        private static string Escape(string line) =>
            Regex.Replace(line, @"\\(.)", m => Escapable.IndexOf(m.Groups[1].Value[0]) is int i && i >= 0 ? ((char)(0xE000 + i)).ToString() : m.Value);

        private static string Unescape(string text) =>
            Regex.Replace(text, "[\uE000-\uE005]", m => Escapable[m.Value[0] - 0xE000].ToString());

        private static int MatchingBrace(string text, int open)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = open; i < text.Length; i++)
            {
                if (text[i] == '"') quoted = !quoted;
                else if (!quoted && text[i] == '{') depth++;
                else if (!quoted && text[i] == '}' && --depth == 0) return i;
            }
            return -1;
        }

        private static bool Truthy(object v) =>
            v is bool b ? b : v is int i ? i != 0 : v is float f ? f != 0f : v is string s ? s.Length > 0 : v != null && !(v is double d && d == 0d);

        private static string Show(object v) =>
            v == null ? "" : v is bool b ? (b ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture);

        // ---- Expressions ----

        private object Evaluate(string expression)
        {
            var parser = new ExpressionParser(expression, this);
            try
            {
                object value = parser.ParseOr();
                if (!parser.AtEnd) throw new StoryException($"Unexpected '{parser.Rest}' in '{expression}'");
                return value;
            }
            catch (StoryException e)
            {
                Error(e.Message);
                return null;
            }
        }

        private object Call(string name, List<object> args)
        {
            if (!_externals.TryGetValue(name, out ExternalFunction f)) throw new StoryException($"Missing function binding for external '{name}'");
            return f(args.ToArray());
        }

        private sealed class ExpressionParser
        {
            private readonly string _s;
            private readonly Story _story;
            private int _i;

            public ExpressionParser(string s, Story story) { _s = s; _story = story; }

            public bool AtEnd { get { Skip(); return _i >= _s.Length; } }
            public string Rest => _s.Substring(_i);

            private void Skip() { while (_i < _s.Length && char.IsWhiteSpace(_s[_i])) _i++; }

            private bool Take(string token, bool word = false)
            {
                Skip();
                if (string.CompareOrdinal(_s, _i, token, 0, token.Length) != 0) return false;
                int after = _i + token.Length;
                if (word && after < _s.Length && (char.IsLetterOrDigit(_s[after]) || _s[after] == '_')) return false;
                _i = after;
                return true;
            }

            public object ParseOr()
            {
                object left = ParseAnd();
                while (Take("||") || Take("or", true)) { object right = ParseAnd(); left = Truthy(left) || Truthy(right); }
                return left;
            }

            private object ParseAnd()
            {
                object left = ParseComparison();
                while (Take("&&") || Take("and", true)) { object right = ParseComparison(); left = Truthy(left) && Truthy(right); }
                return left;
            }

            private object ParseComparison()
            {
                object left = ParseUnary();
                foreach (string op in new[] { "==", "!=", "<=", ">=", "<", ">" })
                    if (Take(op)) return Compare(left, op, ParseUnary());
                return left;
            }

            private static object Compare(object a, string op, object b)
            {
                if (a is string || b is string)
                {
                    bool eq = Show(a) == Show(b);
                    if (op == "==") return eq;
                    if (op == "!=") return !eq;
                    throw new StoryException($"Can't compare strings with '{op}'");
                }
                double x = Number(a), y = Number(b);
                switch (op)
                {
                    case "==": return x == y;
                    case "!=": return x != y;
                    case "<=": return x <= y;
                    case ">=": return x >= y;
                    case "<": return x < y;
                    default: return x > y;
                }
            }

            private static double Number(object v) =>
                v is bool b ? (b ? 1d : 0d) : v == null ? 0d : Convert.ToDouble(v, CultureInfo.InvariantCulture);

            private object ParseUnary()
            {
                if (Take("!") || Take("not", true)) return !Truthy(ParseUnary());
                if (Take("-")) { object v = ParsePrimary(); return v is int i ? -i : (object)(-(float)Number(v)); }
                return ParsePrimary();
            }

            private object ParsePrimary()
            {
                Skip();
                if (_i >= _s.Length) throw new StoryException($"Expression ended early in '{_s}'");
                char c = _s[_i];
                if (c == '(')
                {
                    _i++;
                    object v = ParseOr();
                    if (!Take(")")) throw new StoryException($"Missing ')' in '{_s}'");
                    return v;
                }
                if (c == '"')
                {
                    int close = _s.IndexOf('"', _i + 1);
                    if (close < 0) throw new StoryException($"Missing '\"' in '{_s}'");
                    string text = _s.Substring(_i + 1, close - _i - 1);
                    _i = close + 1;
                    return text;
                }
                int start = _i;
                if (char.IsDigit(c))
                {
                    while (_i < _s.Length && (char.IsDigit(_s[_i]) || _s[_i] == '.')) _i++;
                    string n = _s.Substring(start, _i - start);
                    return n.Contains('.') ? (object)float.Parse(n, CultureInfo.InvariantCulture) : int.Parse(n, CultureInfo.InvariantCulture);
                }
                while (_i < _s.Length && (char.IsLetterOrDigit(_s[_i]) || _s[_i] == '_')) _i++;
                string name = _s.Substring(start, _i - start);
                if (name.Length == 0) throw new StoryException($"Unexpected '{Rest}' in '{_s}'");
                if (name == "true") return true;
                if (name == "false") return false;
                if (!Take("(")) throw new StoryException($"Variables are not supported: '{name}'");
                var args = new List<object>();
                if (!Take(")"))
                {
                    do args.Add(ParseOr()); while (Take(","));
                    if (!Take(")")) throw new StoryException($"Missing ')' after the arguments of '{name}'");
                }
                return _story.Call(name, args);
            }
        }

        // ---- Parsing ----

        private static readonly Regex KnotHeader = new Regex(@"^={2,}\s*([A-Za-z_][\w]*)\s*=*$");
        private static readonly Regex DivertAtEnd = new Regex(@"->\s*([A-Za-z_][\w.]*)\s*$");

        private void Parse(string source)
        {
            string[] lines = source.Replace("\r\n", "\n").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = Escape(StripComment(lines[n])).Trim();
                if (line.Length == 0 || line.StartsWith("EXTERNAL ") || line.StartsWith("INCLUDE ")) continue;
                Match knot = KnotHeader.Match(line);
                if (knot.Success)
                {
                    Add(new Statement { Kind = Kind.End });
                    if (_knots.ContainsKey(knot.Groups[1].Value)) throw new StoryException($"Line {n + 1}: knot '{knot.Groups[1].Value}' is declared twice");
                    _knots[knot.Groups[1].Value] = _statements.Count;
                    continue;
                }
                if (line.StartsWith("VAR ") || line.StartsWith("CONST ") || line.StartsWith("~ temp ") || line.StartsWith("="))
                    throw new StoryException($"Line {n + 1}: not supported by this interpreter: '{line}'");
                if (line.StartsWith("~"))
                {
                    Add(new Statement { Kind = Kind.Call, Text = line.Substring(1).Trim() });
                    continue;
                }
                if (line.StartsWith("->"))
                {
                    Add(new Statement { Kind = Kind.Divert, Divert = line.Substring(2).Trim() });
                    continue;
                }
                var s = new Statement();
                if (line[0] == '*' || line[0] == '+')
                {
                    s.Kind = Kind.Choice;
                    s.Sticky = line[0] == '+';
                    line = line.TrimStart('*', '+', ' ', '\t');
                    if (line.StartsWith("{"))
                    {
                        int close = MatchingBrace(line, 0);
                        if (close < 0) throw new StoryException($"Line {n + 1}: missing '}}' in the choice's condition");
                        s.Condition = line.Substring(1, close - 1);
                        line = line.Substring(close + 1).Trim();
                    }
                }
                else if (line[0] == '-')
                {
                    s.Kind = Kind.Gather;
                    line = line.Substring(1).Trim();
                }
                else if (line[0] == '#') s.Kind = Kind.Tags;
                else s.Kind = Kind.Text;

                line = SplitTags(line, s.Tags);
                Match divert = DivertAtEnd.Match(line);
                if (divert.Success)
                {
                    s.Divert = divert.Groups[1].Value;
                    line = line.Substring(0, divert.Index).Trim();
                }
                if (s.Kind == Kind.Choice)
                {
                    int open = line.IndexOf('['), close = line.IndexOf(']');
                    if (open >= 0 && close > open)
                    {
                        s.ShownText = (line.Substring(0, open) + line.Substring(open + 1, close - open - 1)).Trim();
                        line = (line.Substring(0, open).TrimEnd() + " " + line.Substring(close + 1).TrimStart()).Trim();
                    }
                    else s.ShownText = line;
                }
                else if (s.Kind == Kind.Text && line.Length == 0)
                {
                    if (s.Divert == null) continue;
                    s.Kind = Kind.Divert;
                }
                s.Text = line;
                Add(s);
            }
            Add(new Statement { Kind = Kind.End });
            LinkChoices();
        }

        private void Add(Statement s) => _statements.Add(s);

        // Each choice's content runs to the next choice, gather or knot; its block ends at the first gather or knot.
        private void LinkChoices()
        {
            for (int i = 0; i < _statements.Count; i++)
            {
                if (_statements[i].Kind != Kind.Choice) continue;
                int bodyEnd = i + 1;
                while (_statements[bodyEnd].Kind != Kind.Choice && _statements[bodyEnd].Kind != Kind.Gather && _statements[bodyEnd].Kind != Kind.End) bodyEnd++;
                int blockEnd = bodyEnd;
                while (_statements[blockEnd].Kind != Kind.Gather && _statements[blockEnd].Kind != Kind.End) blockEnd++;
                _statements[i].BodyEnd = bodyEnd;
                _statements[i].BlockEnd = blockEnd;
            }
        }

        private static string StripComment(string line)
        {
            bool quoted = false;
            for (int i = 0; i + 1 < line.Length; i++)
            {
                if (line[i] == '"') quoted = !quoted;
                else if (!quoted && line[i] == '/' && line[i + 1] == '/') return line.Substring(0, i);
            }
            return line;
        }

        // Takes the "# tag" parts off the end of a line.
        private static string SplitTags(string line, List<string> tags)
        {
            int hash = -1, depth = 0;
            bool quoted = false;
            for (int i = 0; i < line.Length && hash < 0; i++)
            {
                char c = line[i];
                if (c == '"') quoted = !quoted;
                else if (!quoted && c == '{') depth++;
                else if (!quoted && c == '}') depth--;
                else if (!quoted && depth == 0 && c == '#') hash = i;
            }
            if (hash < 0) return line;
            string rest = line.Substring(hash + 1);
            string head = line.Substring(0, hash).Trim();
            string divert = "";
            Match m = DivertAtEnd.Match(rest);
            if (m.Success)
            {
                divert = " " + m.Value.Trim();
                rest = rest.Substring(0, m.Index);
            }
            tags.AddRange(rest.Split('#').Select(t => t.Trim()).Where(t => t.Length > 0));
            return head + divert;
        }
    }
}
