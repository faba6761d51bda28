// Stand-in for Yarn Spinner 2 (Yarn.Unity.YarnProject): instead of a compiled program, a plain line
// reader over the Yarn text the game ships (Data/Dialogue.yarn): nodes, lines with #line:id tags,
// -> options with indented blocks, <<set>>, <<declare>>, <<if>>/<<elseif>>/<<else>>/<<endif>>,
// <<jump>>, <<wait>>, <<stop>> and other commands; {expressions} inside lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Yarn.Unity
{
    public class YarnProject : ScriptableObject
    {
        internal readonly Dictionary<string, List<YarnStatement>> nodes = new Dictionary<string, List<YarnStatement>>();
        internal readonly Dictionary<string, string> baseStrings = new Dictionary<string, string>();
        internal readonly List<KeyValuePair<string, string>> declarations = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Yarn Spinner's YarnProject is an asset that holds a program compiled in the editor. This
        /// stub builds one at run time from the Data/Dialogue.yarn text beside the program, and if
        /// that file is absent the project stays empty after a warning.
        /// </summary>
        internal static YarnProject LoadDefault()
        {
            var project = CreateInstance<YarnProject>();
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "Dialogue.yarn");
            if (File.Exists(path))
            {
                project.Parse(File.ReadAllText(path));
            }
            else
            {
                Debug.LogWarning("Yarn Spinner: no dialogue at " + path);
            }
            return project;
        }

        internal void Parse(string text)
        {
            var lines = text.Replace("\r\n", "\n").Split('\n');
            int i = 0;
            while (i < lines.Length)
            {
                // Header lines up to ---; only title matters.
                string title = null;
                for (; i < lines.Length && lines[i].Trim() != "---"; i++)
                {
                    string header = lines[i].Trim();
                    if (header.StartsWith("title:", StringComparison.Ordinal))
                    {
                        title = header.Substring(6).Trim();
                    }
                    else if (header.StartsWith("<<declare", StringComparison.Ordinal))
                    {
                        ParseCommand(header, null);
                    }
                }
                i++;
                var body = new List<(int indent, string text)>();
                for (; i < lines.Length && lines[i].Trim() != "==="; i++)
                {
                    string line = lines[i];
                    string trimmed = line.Trim();
                    if (trimmed.Length == 0 || trimmed.StartsWith("//", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    int indent = 0;
                    foreach (char c in line)
                    {
                        if (c == ' ')
                        {
                            indent++;
                        }
                        else if (c == '\t')
                        {
                            indent += 4;
                        }
                        else
                        {
                            break;
                        }
                    }
                    body.Add((indent, trimmed));
                }
                i++;
                // The real compiler reports duplicate node titles and nodes that have no title.
                // This reader instead lets a later node overwrite an earlier one with the same
                // title, and it silently drops a node that has no title: header.
                if (title != null)
                {
                    int pos = 0;
                    nodes[title] = ParseBlock(body, ref pos, 0, title);
                }
            }
        }

        List<YarnStatement> ParseBlock(List<(int indent, string text)> body, ref int pos, int minIndent, string node)
        {
            var block = new List<YarnStatement>();
            while (pos < body.Count && body[pos].indent >= minIndent)
            {
                string text = body[pos].text;
                if (text.StartsWith("->", StringComparison.Ordinal))
                {
                    int optionIndent = body[pos].indent;
                    var statement = new YarnStatement { Op = YarnOp.Options, Options = new List<YarnOption>() };
                    while (pos < body.Count && body[pos].indent == optionIndent && body[pos].text.StartsWith("->", StringComparison.Ordinal))
                    {
                        string optionText = body[pos].text.Substring(2).Trim();
                        var option = new YarnOption();
                        int cond = optionText.IndexOf("<<if", StringComparison.Ordinal);
                        if (cond >= 0)
                        {
                            int close = optionText.IndexOf(">>", cond, StringComparison.Ordinal);
                            if (close > cond)
                            {
                                option.Condition = optionText.Substring(cond + 4, close - cond - 4).Trim();
                                optionText = optionText.Remove(cond, close + 2 - cond);
                            }
                        }
                        option.Line = ParseLine(optionText, node);
                        pos++;
                        option.Body = ParseBlock(body, ref pos, optionIndent + 1, node);
                        statement.Options.Add(option);
                    }
                    block.Add(statement);
                }
                else if (IsIfStart(text))
                {
                    block.Add(ParseIf(body, ref pos, node));
                }
                else if (text.StartsWith("<<", StringComparison.Ordinal))
                {
                    var statement = ParseCommand(text, node);
                    if (statement != null)
                    {
                        block.Add(statement);
                    }
                    pos++;
                }
                else
                {
                    block.Add(ParseLine(text, node));
                    pos++;
                }
            }
            return block;
        }

        // <<if c>> ... <<elseif c>> ... <<else>> ... <<endif>>; the branches are read at any indentation.
        YarnStatement ParseIf(List<(int indent, string text)> body, ref int pos, string node)
        {
            var statement = new YarnStatement { Op = YarnOp.If, Branches = new List<KeyValuePair<string, List<YarnStatement>>>() };
            string condition = Inner(body[pos].text).Substring(2).Trim();
            pos++;
            while (true)
            {
                int end = NextIfPart(body, pos);
                var range = body.GetRange(pos, end - pos);
                int start = 0;
                statement.Branches.Add(new KeyValuePair<string, List<YarnStatement>>(condition, ParseBlock(range, ref start, 0, node)));
                pos = end;
                if (pos >= body.Count)
                {
                    break;
                }
                string part = Inner(body[pos].text);
                pos++;
                if (part == "endif")
                {
                    break;
                }
                condition = part.StartsWith("elseif", StringComparison.Ordinal) ? part.Substring(6).Trim() : "true";
            }
            return statement;
        }

        static bool IsIfStart(string text)
        {
            return text.StartsWith("<<", StringComparison.Ordinal) && (Inner(text) == "if" || Inner(text).StartsWith("if ", StringComparison.Ordinal) || Inner(text).StartsWith("if(", StringComparison.Ordinal));
        }

        static bool IsIfPart(string text)
        {
            if (!text.StartsWith("<<", StringComparison.Ordinal))
            {
                return false;
            }
            string inner = Inner(text);
            return inner == "else" || inner == "endif" || inner.StartsWith("elseif ", StringComparison.Ordinal);
        }

        // The index of the else/elseif/endif that closes the if block open at pos.
        static int NextIfPart(List<(int indent, string text)> body, int pos)
        {
            int depth = 0;
            for (int i = pos; i < body.Count; i++)
            {
                string text = body[i].text;
                if (IsIfStart(text))
                {
                    depth++;
                }
                else if (IsIfPart(text))
                {
                    if (depth == 0)
                    {
                        return i;
                    }
                    if (Inner(text) == "endif")
                    {
                        depth--;
                    }
                }
            }
            return body.Count;
        }

        static string Inner(string text)
        {
            int end = text.LastIndexOf(">>", StringComparison.Ordinal);
            return (end > 2 ? text.Substring(2, end - 2) : text.Substring(2)).Trim();
        }

        YarnStatement ParseCommand(string text, string node)
        {
            string inner = Inner(text);
            string[] words = inner.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string name = words.Length > 0 ? words[0] : "";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (name)
            {
                case "set":
                case "declare":
                {
                    int split = rest.IndexOf(" to ", StringComparison.Ordinal);
                    int length = 4;
                    if (split < 0)
                    {
                        split = rest.IndexOf('=');
                        length = 1;
                    }
                    if (split < 0)
                    {
                        Debug.LogWarning("Yarn Spinner: cannot read " + text);
                        return null;
                    }
                    string variable = rest.Substring(0, split).Trim();
                    string value = rest.Substring(split + length).Trim();
                    // Yarn Spinner's compiler gives each variable a type and checks every use
                    // against it. This stub cuts off the type after "as" and keeps only the
                    // variable and value text.
                    int asType = value.IndexOf(" as ", StringComparison.Ordinal);
                    if (asType >= 0)
                    {
                        value = value.Substring(0, asType).Trim();
                    }
                    if (name == "declare")
                    {
                        declarations.Add(new KeyValuePair<string, string>(variable, value));
                        return null;
                    }
                    return new YarnStatement { Op = YarnOp.Set, Text = variable, Value = value };
                }
                case "jump":
                    return new YarnStatement { Op = YarnOp.Jump, Text = rest };
                case "wait":
                    return new YarnStatement { Op = YarnOp.Wait, Value = rest };
                case "stop":
                    return new YarnStatement { Op = YarnOp.Stop };
                default:
                    return new YarnStatement { Op = YarnOp.Command, Text = inner };
            }
        }

        // "Name: text {$expr} #line:id #tag" -> a line whose text is kept in the string table by id.
        YarnStatement ParseLine(string text, string node)
        {
            string id = null;
            int hash = FindUnescaped(text, '#');
            if (hash >= 0)
            {
                foreach (var tag in text.Substring(hash).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (tag.StartsWith("#line:", StringComparison.Ordinal))
                    {
                        id = "line:" + tag.Substring(6);
                    }
                }
                text = text.Substring(0, hash).TrimEnd();
            }
            var substitutions = new List<string>();
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    builder.Append(text[++i]);
                }
                else if (c == '{')
                {
                    int close = text.IndexOf('}', i);
                    if (close < 0)
                    {
                        builder.Append(c);
                        continue;
                    }
                    builder.Append('{').Append(substitutions.Count).Append('}');
                    substitutions.Add(text.Substring(i + 1, close - i - 1).Trim());
                    i = close;
                }
                else
                {
                    builder.Append(c);
                }
            }
            if (id == null)
            {
                id = "line:" + node + "-" + baseStrings.Count;
            }
            baseStrings[id] = builder.ToString();
            return new YarnStatement { Op = YarnOp.Line, Text = id, Substitutions = substitutions.ToArray() };
        }

        static int FindUnescaped(string text, char target)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\')
                {
                    i++;
                }
                else if (text[i] == target)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    internal enum YarnOp
    {
        Line,
        Options,
        If,
        Command,
        Set,
        Jump,
        Wait,
        Stop
    }

    internal sealed class YarnStatement
    {
        public YarnOp Op;
        public string Text;
        public string Value;
        public string[] Substitutions;
        public List<YarnOption> Options;
        public List<KeyValuePair<string, List<YarnStatement>>> Branches;
    }

    internal sealed class YarnOption
    {
        public YarnStatement Line;
        public string Condition;
        public List<YarnStatement> Body;
    }

    // Expressions of <<set>>, <<if>>, option conditions and {} in lines: numbers, "strings",
    // true/false, $variables, not/!, * / %, + -, comparisons (== != < > <= >= is eq neq lt gt lte gte), and/or.
    internal sealed class YarnExpression
    {
        readonly List<string> tokens = new List<string>();
        readonly IVariableStorage storage;
        int pos;

        YarnExpression(string text, IVariableStorage storage)
        {
            this.storage = storage;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '"')
                {
                    int close = text.IndexOf('"', i + 1);
                    close = close < 0 ? text.Length - 1 : close;
                    tokens.Add(text.Substring(i, close - i + 1));
                    i = close + 1;
                }
                else if (char.IsLetterOrDigit(c) || c == '$' || c == '_' || c == '.')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '$' || text[i] == '_' || text[i] == '.'))
                    {
                        i++;
                    }
                    tokens.Add(text.Substring(start, i - start));
                }
                else if (i + 1 < text.Length && text.Substring(i, 2) is "==" or "!=" or "<=" or ">=" or "&&" or "||")
                {
                    tokens.Add(text.Substring(i, 2));
                    i += 2;
                }
                else
                {
                    tokens.Add(c.ToString());
                    i++;
                }
            }
        }

        public static object Evaluate(string text, IVariableStorage storage)
        {
            var expression = new YarnExpression(text ?? "", storage);
            return expression.tokens.Count == 0 ? null : expression.Or();
        }

        public static bool IsTrue(object value)
        {
            switch (value)
            {
                case bool b:
                    return b;
                case float f:
                    return f != 0;
                case string s:
                    return s.Length > 0;
                default:
                    return false;
            }
        }

        public static string Format(object value)
        {
            return value is float f ? f.ToString(CultureInfo.InvariantCulture) : value is bool b ? (b ? "True" : "False") : value?.ToString() ?? "";
        }

        string Peek => pos < tokens.Count ? tokens[pos] : null;

        bool Accept(params string[] options)
        {
            if (Peek != null && options.Contains(Peek))
            {
                pos++;
                return true;
            }
            return false;
        }

        object Or()
        {
            object left = And();
            // Yarn Spinner also has the xor and ^ operators, but this parser reads neither. Such
            // an expression stops at that token, and Evaluate returns the value read before it.
            while (Accept("or", "||"))
            {
                object right = And();
                left = IsTrue(left) || IsTrue(right);
            }
            return left;
        }

        object And()
        {
            object left = Compare();
            while (Accept("and", "&&"))
            {
                object right = Compare();
                left = IsTrue(left) && IsTrue(right);
            }
            return left;
        }

        object Compare()
        {
            // Yarn Spinner's compiler rejects comparisons between values of different types, but
            // this stub compares anything. Equality uses object.Equals, so the number 1 and the
            // string "1" are unequal. Ordering converts both sides with Number, where null or a
            // non-numeric string counts as 0, so "abc" < 1 is true.
            object left = Add();
            string op = Peek;
            if (!Accept("==", "!=", "<", ">", "<=", ">=", "is", "eq", "neq", "lt", "gt", "lte", "gte", "="))
            {
                return left;
            }
            object right = Add();
            switch (op)
            {
                case "==":
                case "=":
                case "is":
                case "eq":
                    return Equals(left, right);
                case "!=":
                case "neq":
                    return !Equals(left, right);
                case "<":
                case "lt":
                    return Number(left) < Number(right);
                case ">":
                case "gt":
                    return Number(left) > Number(right);
                case "<=":
                case "lte":
                    return Number(left) <= Number(right);
                default:
                    return Number(left) >= Number(right);
            }
        }

        object Add()
        {
            object left = Multiply();
            while (Peek == "+" || Peek == "-")
            {
                string op = tokens[pos++];
                object right = Multiply();
                // Yarn Spinner allows + only between two numbers or two strings. Here, if either
                // side is a string, both sides are formatted and joined, so "a" + 1 gives "a1".
                if (op == "+" && (left is string || right is string))
                {
                    left = Format(left) + Format(right);
                }
                else
                {
                    left = op == "+" ? Number(left) + Number(right) : Number(left) - Number(right);
                }
            }
            return left;
        }

        object Multiply()
        {
            object left = Unary();
            while (Peek == "*" || Peek == "/" || Peek == "%")
            {
                string op = tokens[pos++];
                float right = Number(Unary());
                left = op == "*" ? Number(left) * right : op == "/" ? Number(left) / right : Number(left) % right;
            }
            return left;
        }

        object Unary()
        {
            if (Accept("not", "!"))
            {
                return !IsTrue(Unary());
            }
            if (Accept("-"))
            {
                return -Number(Unary());
            }
            return Primary();
        }

        object Primary()
        {
            string token = Peek;
            pos++;
            if (token == null)
            {
                return null;
            }
            if (token == "(")
            {
                object inner = Or();
                Accept(")");
                return inner;
            }
            if (token.StartsWith("\"", StringComparison.Ordinal))
            {
                return token.Trim('"');
            }
            if (token == "true" || token == "false")
            {
                return token == "true";
            }
            if (token.StartsWith("$", StringComparison.Ordinal))
            {
                if (storage != null && storage.TryGetValue(token, out object value))
                {
                    return value;
                }
                Debug.LogWarning("Yarn Spinner: variable " + token + " has no value");
                return null;
            }
            if (float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
            {
                return number;
            }
            // Yarn Spinner calls functions such as visited() at this point, but this stub has no
            // function calls. A bare word like visited comes back as its own text, and the
            // parenthesised part after it is left unread at this level.
            return token;
        }

        static float Number(object value)
        {
            switch (value)
            {
                case float f:
                    return f;
                case bool b:
                    return b ? 1 : 0;
                case string s when float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float parsed):
                    return parsed;
                default:
                    return 0;
            }
        }
    }
}
