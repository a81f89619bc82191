// Stand-in for the DG data-access library: the rewrite step that lets the T-SQL written in RemoteTech
// run on MariaDB (sql_mode=MSSQL). Rules go by construct, never by statement text; string literals
// are never touched.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DG.DB
{
    internal static class TSql
    {
        enum K { Space, Comment, Str, Ident, Word, Num, Punct, Group, Raw }

        sealed class Node
        {
            public K Kind;
            public string Text;               // token text; for Group the text is "(" ... ")"
            public List<Node> Inner;          // Group: the nodes between the parentheses
            public bool IsString;             // Raw: a string-valued expression
            public bool HadTop;               // Group: a SELECT TOP n moved to LIMIT
            public Node(K kind, string text) { Kind = kind; Text = text; }
            public bool Is(string word) => (Kind == K.Word) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
            public bool IsPunct(string p) => Kind == K.Punct && Text == p;
            public string Name => Kind == K.Ident && Text.Length > 1 && (Text[0] == '[' || Text[0] == '`' || Text[0] == '"') ? Text.Substring(1, Text.Length - 2) : Text;
            public bool Significant => Kind != K.Space && Kind != K.Comment;
        }

        static Node Raw(string text, bool isString = false) => new Node(K.Raw, text) { IsString = isString };

        // Words that end an operand run of the '+' rule and that cannot be a table alias.
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "ON", "AS", "THEN", "ELSE", "WHEN", "CASE", "END", "SET",
            "BY", "IN", "LIKE", "IS", "JOIN", "INNER", "LEFT", "RIGHT", "OUTER", "CROSS", "FULL", "UNION", "ALL",
            "HAVING", "GROUP", "ORDER", "VALUES", "INTO", "DISTINCT", "TOP", "BETWEEN", "EXISTS", "ASC", "DESC",
            "SEPARATOR", "INSERT", "UPDATE", "DELETE", "WITH", "LIMIT", "EXCEPT", "INTERSECT", "DECLARE", "EXEC", "EXECUTE"
        };

        // MariaDB reserves these words, T-SQL does not: in T-SQL text they can only be names (e.g. an alias "mod").
        static readonly HashSet<string> MariaDbOnlyReserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "MOD", "DIV", "XOR", "CALL", "RLIKE", "REGEXP", "LIMIT" };

        static readonly HashSet<string> StatementStart = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "INSERT", "UPDATE", "DELETE", "DECLARE", "EXEC", "EXECUTE", "WITH", "SELECT" };

        /// <summary>T-SQL batch in, MariaDB statements (joined by ';') out. procParameters gives a procedure's parameter names in order.</summary>
        public static string ToMariaDB(string sql, Func<string, IList<string>> procParameters)
        {
            if (string.IsNullOrWhiteSpace(sql)) return sql;
            List<Node> tokens = Tokenize(sql);
            tokens = RewriteNames(tokens);
            List<Node> tree = Nest(tokens, 0, out _);
            List<List<Node>> statements = Split(tree);
            FoldVariableBatches(statements);
            var output = new List<string>();
            foreach (List<Node> statement in statements)
            {
                List<Node> st = statement;
                if (First(st)?.Is("WITH") == true) st = CommonTableExpression(st);
                else if (First(st)?.Is("UPDATE") == true) st = UpdateFrom(st);
                else if (First(st)?.Is("EXEC") == true || First(st)?.Is("EXECUTE") == true) st = Exec(st, procParameters);
                RewriteLevel(st);
                string text = Render(st).Trim();
                if (text.Length > 0) output.Add(text);
            }
            return string.Join(";\n", output);
        }

        #region tokens
        static List<Node> Tokenize(string s)
        {
            var list = new List<Node>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                K kind;
                if (char.IsWhiteSpace(c)) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; kind = K.Space; }
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { while (i < s.Length && s[i] != '\n') i++; kind = K.Comment; }
                else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? s.Length : e + 2; kind = K.Comment; }
                else if (c == '\'')
                {
                    i++;
                    while (i < s.Length) { if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') i += 2; else { i++; break; } } else i++; }
                    kind = K.Str;
                }
                else if (c == '[' || c == '"' || c == '`')
                {
                    char close = c == '[' ? ']' : c;
                    int e = s.IndexOf(close, i + 1);
                    i = e < 0 ? s.Length : e + 1;
                    kind = K.Ident;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1]) && (list.Count == 0 || list[list.Count - 1].Kind != K.Word && list[list.Count - 1].Kind != K.Ident)))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E') && i + 1 < s.Length && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                    { i += 2; while (i < s.Length && char.IsDigit(s[i])) i++; }
                    kind = K.Num;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#' || c == '$')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    kind = K.Word;
                }
                else
                {
                    i++;
                    if (i < s.Length && ((c == '<' && (s[i] == '>' || s[i] == '=')) || (c == '>' && s[i] == '=') || (c == '!' && s[i] == '='))) i++;
                    kind = K.Punct;
                }
                list.Add(new Node(kind, s.Substring(start, i - start)));
            }
            return list;
        }

        static int NextSig(List<Node> l, int i) { for (i++; i < l.Count; i++) if (l[i].Significant) return i; return -1; }
        static int PrevSig(List<Node> l, int i) { for (i--; i >= 0; i--) if (l[i].Significant) return i; return -1; }
        static Node First(List<Node> l) => l.FirstOrDefault(n => n.Significant);

        static List<Node> Nest(List<Node> tokens, int start, out int end)
        {
            var list = new List<Node>();
            for (int i = start; i < tokens.Count; i++)
            {
                Node t = tokens[i];
                if (t.IsPunct("("))
                {
                    var g = new Node(K.Group, null) { Inner = Nest(tokens, i + 1, out int close) };
                    list.Add(g);
                    i = close;
                }
                else if (t.IsPunct(")") && start > 0) { end = i; return list; }
                else list.Add(t);
            }
            end = tokens.Count;
            return list;
        }

        static string Render(IEnumerable<Node> nodes)
        {
            var sb = new StringBuilder();
            foreach (Node n in nodes)
                if (n.Kind == K.Group) sb.Append('(').Append(Render(n.Inner)).Append(')');
                else sb.Append(n.Text);
            return sb.ToString();
        }
        #endregion

        #region names: X..Y, dbo, system objects, MariaDB-only reserved words
        static List<Node> RewriteNames(List<Node> t)
        {
            var o = new List<Node>();
            for (int i = 0; i < t.Count; i++)
            {
                Node n = t[i];
                bool nextIsDot = i + 1 < t.Count && t[i + 1].IsPunct(".");
                // Db..Table -> Db.Table
                if (n.IsPunct(".") && o.Count > 0 && o[o.Count - 1].IsPunct(".")) continue;
                // [dbo]. / dbo. / .dbo. -> the schema is dropped
                if ((n.Kind == K.Word || n.Kind == K.Ident) && nextIsDot && string.Equals(n.Name, "dbo", StringComparison.OrdinalIgnoreCase)) { i++; continue; }
                // master.dbo.sysdatabases -> the databases of this server
                if (n.Kind == K.Word && string.Equals(n.Text, "sysdatabases", StringComparison.OrdinalIgnoreCase))
                {
                    if (o.Count >= 2 && o[o.Count - 1].IsPunct(".") && string.Equals(o[o.Count - 2].Name, "master", StringComparison.OrdinalIgnoreCase)) o.RemoveRange(o.Count - 2, 2);
                    o.Add(Raw("(SELECT s.SCHEMA_NAME AS name, 0 AS dbid, (SELECT MIN(t.CREATE_TIME) FROM information_schema.TABLES t WHERE t.TABLE_SCHEMA = s.SCHEMA_NAME) AS crdate, 0 AS cmptlevel, '' AS filename FROM information_schema.SCHEMATA s)"));
                    if (!HasAlias(t, i)) o.Add(Raw(" sysdatabases"));
                    continue;
                }
                // SysColumns (ID = table name, Name, Length) -> information_schema.COLUMNS of this database
                if (n.Kind == K.Word && string.Equals(n.Text, "SysColumns", StringComparison.OrdinalIgnoreCase) && !nextIsDot)
                {
                    o.Add(Raw("(SELECT c.TABLE_NAME AS ID, c.COLUMN_NAME AS Name, CAST(c.CHARACTER_MAXIMUM_LENGTH AS SIGNED) AS Length FROM information_schema.COLUMNS c WHERE c.TABLE_SCHEMA = DATABASE())"));
                    if (!HasAlias(t, i)) o.Add(Raw(" SysColumns"));
                    continue;
                }
                if (n.Kind == K.Word && MariaDbOnlyReserved.Contains(n.Text)) { o.Add(new Node(K.Ident, "`" + n.Text + "`")); continue; }
                o.Add(n);
            }
            return o;
        }

        static bool HasAlias(List<Node> l, int i)
        {
            int j = NextSig(l, i);
            if (j < 0) return false;
            return l[j].Kind == K.Ident || (l[j].Kind == K.Word && (l[j].Is("AS") || !Keywords.Contains(l[j].Text)));
        }
        #endregion

        #region statements
        // Splits a batch into statements: at ';' and before a statement keyword at the top level.
        static List<List<Node>> Split(List<Node> tree)
        {
            var result = new List<List<Node>>();
            var cur = new List<Node>();
            string kind = null;
            bool source = false;      // INSERT: its VALUES/SELECT part began; WITH: its main statement began
            for (int i = 0; i < tree.Count; i++)
            {
                Node n = tree[i];
                if (n.IsPunct(";")) { result.Add(cur); cur = new List<Node>(); kind = null; continue; }
                if (n.Kind == K.Word && StatementStart.Contains(n.Text) && kind != null)
                {
                    int p = PrevSig(cur, cur.Count);
                    Node prev = p < 0 ? null : cur[p];
                    bool continues = false;
                    if (n.Is("SELECT"))
                        continues = prev != null && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT"))
                                    || ((kind == "INSERT" || kind == "WITH") && !source);
                    else if (kind == "WITH" && !source && !n.Is("WITH")) continues = true;
                    if (continues)
                    {
                        if (kind == "WITH") { kind = n.Text.ToUpperInvariant(); source = kind != "INSERT"; }
                        else source = true;
                        cur.Add(n);
                        continue;
                    }
                    result.Add(cur); cur = new List<Node>(); kind = null;
                }
                if (n.Significant && kind == null && n.Kind == K.Word) { kind = n.Text.ToUpperInvariant(); if (kind == "EXECUTE") kind = "EXEC"; source = false; }
                if (kind == "INSERT" && n.Is("VALUES")) source = true;
                cur.Add(n);
            }
            result.Add(cur);
            return result.Where(s => s.Any(n => n.Significant)).ToList();
        }

        // DECLARE @v ... / SELECT @v = COALESCE(@v,'') + E FROM ... / SELECT @v  ->  SELECT GROUP_CONCAT(E SEPARATOR '') FROM ...
        static void FoldVariableBatches(List<List<Node>> statements)
        {
            for (int i = 0; i + 2 < statements.Count; i++)
            {
                List<Node> decl = statements[i], assign = statements[i + 1], read = statements[i + 2];
                if (!First(decl).Is("DECLARE")) continue;
                Node v = decl[NextSig(decl, decl.IndexOf(First(decl)))];
                var readSig = read.Where(n => n.Significant).ToList();
                if (readSig.Count != 2 || !readSig[0].Is("SELECT") || !readSig[1].Is(v.Text)) continue;
                int s = assign.IndexOf(First(assign));
                int a = NextSig(assign, s), eq = a < 0 ? -1 : NextSig(assign, a);
                if (!assign[s].Is("SELECT") || a < 0 || !assign[a].Is(v.Text) || eq < 0 || !assign[eq].IsPunct("=")) continue;
                int from = assign.FindIndex(eq, n => n.Is("FROM"));
                if (from < 0) from = assign.Count;
                List<Node> expr = assign.GetRange(eq + 1, from - eq - 1);
                // the first operand accumulates the variable: drop it and its '+'
                int plus = expr.FindIndex(n => n.IsPunct("+"));
                if (plus < 0 || !expr.Take(plus).Any(n => n.Is(v.Text) || (n.Kind == K.Group && Render(n.Inner).IndexOf(v.Text, StringComparison.OrdinalIgnoreCase) >= 0))) continue;
                var inner = expr.Skip(plus + 1).ToList();
                inner.Add(Raw(" SEPARATOR ''"));
                var folded = new List<Node> { new Node(K.Word, "SELECT"), new Node(K.Space, " "), new Node(K.Word, "GROUP_CONCAT"), new Node(K.Group, null) { Inner = inner }, new Node(K.Space, " ") };
                folded.AddRange(assign.Skip(from));
                statements[i] = folded;
                statements.RemoveRange(i + 1, 2);
            }
        }

        // ;WITH x AS (...) INSERT INTO t (...) SELECT ... -> INSERT INTO t (...) WITH RECURSIVE x AS (...) SELECT ...
        static List<Node> CommonTableExpression(List<Node> st)
        {
            int w = st.IndexOf(First(st));
            int main = -1;
            var names = new List<string>();
            for (int i = NextSig(st, w); i >= 0; i = NextSig(st, i))
            {
                Node n = st[i];
                if (n.Kind == K.Word && (n.Is("SELECT") || n.Is("INSERT") || n.Is("UPDATE") || n.Is("DELETE"))) { main = i; break; }
                int nx = NextSig(st, i);
                if ((n.Kind == K.Ident || (n.Kind == K.Word && !Keywords.Contains(n.Text))) && nx >= 0 && (st[nx].Is("AS") || st[nx].Kind == K.Group)) names.Add(n.Name);
            }
            if (main < 0) return st;
            List<Node> defs = st.GetRange(w + 1, main - w - 1);
            bool recursive = names.Any(name => defs.Any(d => d.Kind == K.Group && ContainsWord(d.Inner, name)));
            var head = new List<Node> { Raw(recursive ? "WITH RECURSIVE" : "WITH") };
            head.AddRange(defs);
            var rest = st.Skip(main).ToList();
            if (!rest[0].Is("INSERT")) { head.AddRange(rest); return head; }
            int sel = rest.FindIndex(n => n.Is("SELECT"));
            if (sel < 0) return st;
            var o = rest.Take(sel).ToList();
            o.Add(new Node(K.Space, " "));
            o.AddRange(head);
            o.AddRange(rest.Skip(sel));
            return o;
        }

        static bool ContainsWord(List<Node> l, string word) =>
            l.Any(n => ((n.Kind == K.Word || n.Kind == K.Ident) && string.Equals(n.Name, word, StringComparison.OrdinalIgnoreCase)) || (n.Kind == K.Group && ContainsWord(n.Inner, word)));

        // UPDATE x SET ... FROM t x JOIN ... WHERE ... -> UPDATE t x JOIN ... SET ... WHERE ...
        static List<Node> UpdateFrom(List<Node> st)
        {
            int set = st.FindIndex(n => n.Is("SET"));
            int from = set < 0 ? -1 : st.FindIndex(set, n => n.Is("FROM"));
            if (from < 0) return st;
            int where = st.FindIndex(from, n => n.Is("WHERE"));
            if (where < 0) where = st.Count;
            List<Node> source = st.GetRange(from + 1, where - from - 1);
            // T-SQL's SET columns belong to the target: qualify them with its name in the FROM clause
            int u = st.IndexOf(First(st));
            string target = st[NextSig(st, u)].Name, alias = target;
            for (int i = 0; i < source.Count; i++)
            {
                if (!string.Equals(source[i].Name, target, StringComparison.OrdinalIgnoreCase) || (source[i].Kind != K.Word && source[i].Kind != K.Ident)) continue;
                int a = NextSig(source, i);
                if (a >= 0 && source[a].Is("AS")) a = NextSig(source, a);
                if (a >= 0 && (source[a].Kind == K.Ident || (source[a].Kind == K.Word && !Keywords.Contains(source[a].Text)))) alias = source[a].Text;
                break;
            }
            List<Node> assignments = st.GetRange(set, from - set);
            for (int i = 1; i < assignments.Count; i++)
            {
                int p = PrevSig(assignments, i);
                bool itemStart = p == 0 || (p > 0 && assignments[p].IsPunct(","));
                int eq = NextSig(assignments, i);
                if (itemStart && assignments[i].Significant && (assignments[i].Kind == K.Word || assignments[i].Kind == K.Ident) && eq > 0 && assignments[eq].IsPunct("="))
                    assignments[i] = new Node(assignments[i].Kind, alias + "." + assignments[i].Text);
            }
            var o = new List<Node> { new Node(K.Word, "UPDATE"), new Node(K.Space, " ") };
            o.AddRange(source);
            o.Add(new Node(K.Space, " "));
            o.AddRange(assignments);
            o.Add(new Node(K.Space, " "));
            o.AddRange(st.Skip(where));
            return o;
        }

        // EXEC proc @a = 1, @b = 2 / EXEC proc 1, 2 -> CALL proc(1, 2)
        static List<Node> Exec(List<Node> st, Func<string, IList<string>> procParameters)
        {
            int e = st.IndexOf(First(st));
            int p = NextSig(st, e);
            if (p < 0) return st;
            string proc = st[p].Name;
            var args = SplitArgs(st.Skip(p + 1).ToList());
            var named = new Dictionary<string, List<Node>>(StringComparer.OrdinalIgnoreCase);
            var positional = new List<List<Node>>();
            foreach (List<Node> arg in args)
            {
                var sig = arg.Where(n => n.Significant).ToList();
                if (sig.Count == 0) continue;
                if (sig.Count > 2 && sig[0].Kind == K.Word && sig[0].Text.StartsWith("@") && sig[1].IsPunct("="))
                    named[sig[0].Text.Substring(1)] = arg.Skip(arg.IndexOf(sig[1]) + 1).ToList();
                else positional.Add(arg);
            }
            if (named.Count > 0)
            {
                IList<string> order = procParameters(proc) ?? named.Keys.ToList();
                foreach (string name in order) positional.Add(named.TryGetValue(name, out List<Node> v) ? v : new List<Node> { Raw("NULL") });
            }
            var o = new List<Node> { Raw("CALL " + proc) };
            var g = new List<Node>();
            for (int i = 0; i < positional.Count; i++)
            {
                if (i > 0) g.Add(Raw(", "));
                g.AddRange(positional[i]);
            }
            o.Add(new Node(K.Group, null) { Inner = g });
            return o;
        }
        #endregion

        #region expressions
        static List<List<Node>> SplitArgs(List<Node> l)
        {
            var args = new List<List<Node>> { new List<Node>() };
            foreach (Node n in l)
                if (n.IsPunct(",")) args.Add(new List<Node>());
                else args[args.Count - 1].Add(n);
            return args;
        }

        static string Arg(List<Node> arg) => Render(arg).Trim();

        // Rewrites one nesting level (a statement or the inside of parentheses), innermost first.
        static bool RewriteLevel(List<Node> l)
        {
            foreach (Node n in l) if (n.Kind == K.Group) n.HadTop = RewriteLevel(n.Inner);
            Functions(l);
            for (int pass = 0; pass < 100 && SelectItemAliases(l); pass++) { }
            bool top = Top(l);
            Concatenation(l);
            // TOP inside IN (...): MariaDB has no LIMIT in IN subqueries, so the subquery is wrapped in a derived table
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].Kind != K.Group || !l[i].HadTop) continue;
                int p = PrevSig(l, i);
                if (p >= 0 && (l[p].Is("IN") || l[p].Is("ANY") || l[p].Is("ALL") || l[p].Is("SOME")))
                {
                    l[i].Inner.Insert(0, Raw("SELECT * FROM ("));
                    l[i].Inner.Add(Raw(") rt_top"));
                }
            }
            return top;
        }

        static void Functions(List<Node> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                Node n = l[i];
                if (n.Kind != K.Word && n.Kind != K.Ident) continue;
                int g = NextSig(l, i);
                if (g < 0 || l[g].Kind != K.Group) continue;
                List<List<Node>> args = SplitArgs(l[g].Inner);
                Node r = Function(n.Name.ToUpperInvariant(), args, l, g);
                if (r == null) continue;
                l[i] = r;
                l.RemoveRange(i + 1, g - i);
            }
        }

        static Node Function(string name, List<List<Node>> a, List<Node> l, int g)
        {
            switch (name)
            {
                case "GETDATE": return Raw("NOW()");
                case "GETUTCDATE": return Raw("UTC_TIMESTAMP()");
                case "ISNULL": return a.Count == 2 ? Raw("IFNULL(" + Arg(a[0]) + ", " + Arg(a[1]) + ")") : null;
                case "SERVERPROPERTY": return Raw(Arg(a[0]).Trim('\'').Equals("ServerName", StringComparison.OrdinalIgnoreCase) ? "@@hostname" : "NULL");
                case "OBJECT_NAME": return Raw(Arg(a[0]));
                case "STR": return Raw("LPAD(CAST(ROUND(" + Arg(a[0]) + ", 0) AS SIGNED), " + (a.Count > 1 ? Arg(a[1]) : "10") + ", ' ')", true);
                case "DATEADD":
                    if (a.Count != 3) return null;
                    string unit = Unit(Arg(a[0]));
                    string n = "(" + Arg(a[1]) + ")";
                    if (unit == "DAYOFYEAR" || unit == "WEEKDAY") unit = "DAY";
                    if (unit == "MILLISECOND") { unit = "MICROSECOND"; n += " * 1000"; }
                    return Raw("DATE_ADD(CAST(" + Arg(a[2]) + " AS DATETIME(3)), INTERVAL " + n + " " + unit + ")");
                case "DATEDIFF": return a.Count == 3 ? Raw(DateDiff(Unit(Arg(a[0])), Arg(a[1]), Arg(a[2]))) : null;
                case "DATEPART": return a.Count == 2 ? Raw(DatePart(Unit(Arg(a[0])), Arg(a[1]))) : null;
                case "CONVERT":
                    if (a.Count < 2) return null;
                    string type = CastType(Arg(a[0]), out bool isString);
                    return Raw("CAST(" + Arg(a[1]) + " AS " + type + ")", isString);
                case "CAST":
                    List<Node> inner = l[g].Inner;
                    int asAt = -1;
                    for (int i = 0; i < inner.Count; i++) if (inner[i].Is("AS")) asAt = i;
                    if (asAt < 0) return null;
                    string t = CastType(Render(inner.Skip(asAt + 1)).Trim(), out bool str);
                    return Raw("CAST(" + Render(inner.Take(asAt)).Trim() + " AS " + t + ")", str);
                case "FNRT_GETTECHBINS":
                    if (a.Count != 2) return null;
                    return Raw("(SELECT DISTINCT BinID FROM fnRT_GetTechBins WHERE TechnicianID = " + Arg(a[0]) + " AND (CallID IS NULL OR CallID = " + Arg(a[1]) + "))"
                               + (HasAlias(l, g) ? "" : " fnRT_GetTechBins"));
            }
            return null;
        }

        static string Unit(string u)
        {
            switch (u.Trim().ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "YEAR";
                case "qq": case "q": case "quarter": return "QUARTER";
                case "mm": case "m": case "month": return "MONTH";
                case "dy": case "y": case "dayofyear": return "DAYOFYEAR";
                case "dd": case "d": case "day": return "DAY";
                case "wk": case "ww": case "week": return "WEEK";
                case "dw": case "w": case "weekday": return "WEEKDAY";
                case "hh": case "hour": return "HOUR";
                case "mi": case "n": case "minute": return "MINUTE";
                case "ss": case "s": case "second": return "SECOND";
                case "ms": case "millisecond": return "MILLISECOND";
            }
            throw new NotSupportedException("Date part " + u);
        }

        // T-SQL DATEDIFF counts the unit boundaries crossed between a and b.
        static string DateDiff(string unit, string a, string b)
        {
            switch (unit)
            {
                case "YEAR": return "(YEAR(" + b + ") - YEAR(" + a + "))";
                case "QUARTER": return "((YEAR(" + b + ") * 4 + QUARTER(" + b + ")) - (YEAR(" + a + ") * 4 + QUARTER(" + a + ")))";
                case "MONTH": return "((YEAR(" + b + ") * 12 + MONTH(" + b + ")) - (YEAR(" + a + ") * 12 + MONTH(" + a + ")))";
                case "DAY": case "DAYOFYEAR": case "WEEKDAY": return "DATEDIFF(" + b + ", " + a + ")";
                case "WEEK": return "FLOOR((TO_DAYS(" + b + ") - DAYOFWEEK(" + b + ") - TO_DAYS(" + a + ") + DAYOFWEEK(" + a + ")) / 7)";
                case "HOUR": return "TIMESTAMPDIFF(HOUR, DATE_FORMAT(" + a + ", '%Y-%m-%d %H:00:00'), DATE_FORMAT(" + b + ", '%Y-%m-%d %H:00:00'))";
                case "MINUTE": return "TIMESTAMPDIFF(MINUTE, DATE_FORMAT(" + a + ", '%Y-%m-%d %H:%i:00'), DATE_FORMAT(" + b + ", '%Y-%m-%d %H:%i:00'))";
                case "SECOND": return "TIMESTAMPDIFF(SECOND, DATE_FORMAT(" + a + ", '%Y-%m-%d %H:%i:%s'), DATE_FORMAT(" + b + ", '%Y-%m-%d %H:%i:%s'))";
                default: return "TIMESTAMPDIFF(MICROSECOND, " + a + ", " + b + ") DIV 1000";
            }
        }

        static string DatePart(string unit, string d)
        {
            switch (unit)
            {
                case "WEEK": return "(WEEK(" + d + ", 0) + (DAYOFWEEK(MAKEDATE(YEAR(" + d + "), 1)) <> 1))";
                case "WEEKDAY": return "DAYOFWEEK(" + d + ")";
                case "MILLISECOND": return "FLOOR(MICROSECOND(" + d + ") / 1000)";
                default: return unit + "(" + d + ")";
            }
        }

        static string CastType(string tsqlType, out bool isString)
        {
            string t = tsqlType.Trim().Trim('[', ']');
            string baseType = new string(t.TakeWhile(char.IsLetter).ToArray()).ToUpperInvariant();
            string size = t.Substring(baseType.Length).Trim();
            isString = false;
            switch (baseType)
            {
                case "INT": case "INTEGER": case "SMALLINT": case "TINYINT": case "BIGINT": case "BIT": return "SIGNED";
                case "VARCHAR": case "NVARCHAR": case "CHAR": case "NCHAR": case "TEXT": case "NTEXT":
                    isString = true;
                    // T-SQL's default length in CAST/CONVERT is 30 characters
                    if (size.Length == 0) return "CHAR(30)";
                    return size.IndexOf("MAX", StringComparison.OrdinalIgnoreCase) >= 0 ? "CHAR" : "CHAR" + size;
                case "DATETIME": case "SMALLDATETIME": case "DATETIME2": return "DATETIME(3)";
                case "DATE": return "DATE";
                case "TIME": return "TIME";
                case "FLOAT": case "REAL": return "DOUBLE";
                case "MONEY": case "SMALLMONEY": return "DECIMAL(19,4)";
                case "DECIMAL": case "NUMERIC": return "DECIMAL" + size;
                case "UNIQUEIDENTIFIER": isString = true; return "CHAR(36)";
            }
            return t;
        }

        // SELECT Name = expr -> SELECT expr AS Name
        static bool SelectItemAliases(List<Node> l)
        {
            int s = l.IndexOf(First(l) ?? new Node(K.Space, ""));
            if (s < 0 || !l[s].Is("SELECT")) return false;
            int from = l.FindIndex(s, n => n.Is("FROM"));
            if (from < 0) from = l.Count;
            int itemStart = s + 1;
            for (int i = s + 1; i <= from; i++)
            {
                if (i < from && !l[i].IsPunct(",")) continue;
                int a = NextSig(l, itemStart - 1);
                while (a >= 0 && a < i && (l[a].Is("DISTINCT") || l[a].Is("ALL") || l[a].Is("TOP"))) a = NextSig(l, l[a].Is("TOP") ? NextSig(l, a) : a);
                int eq = a < 0 ? -1 : NextSig(l, a);
                if (a >= 0 && eq > 0 && eq < i && l[eq].IsPunct("=") && (l[a].Kind == K.Ident || (l[a].Kind == K.Word && !l[a].Text.StartsWith("@") && !Keywords.Contains(l[a].Text))))
                {
                    Node alias = l[a];
                    var expr = l.GetRange(eq + 1, i - eq - 1);
                    l.RemoveRange(a, i - a);
                    l.InsertRange(a, expr);
                    l.Insert(a + expr.Count, Raw(" AS " + alias.Text + " "));
                    return true;    // positions moved: the next item is handled by another pass
                }
                itemStart = i + 1;
            }
            return false;
        }

        // SELECT [DISTINCT] TOP n ... -> SELECT [DISTINCT] ... LIMIT n
        static bool Top(List<Node> l)
        {
            int s = l.IndexOf(First(l) ?? new Node(K.Space, ""));
            if (s < 0) return false;
            if (l[s].Is("INSERT")) s = l.FindIndex(n => n.Is("SELECT"));
            if (s < 0 || !l[s].Is("SELECT")) return false;
            int t = NextSig(l, s);
            if (t > 0 && (l[t].Is("DISTINCT") || l[t].Is("ALL"))) t = NextSig(l, t);
            if (t < 0 || !l[t].Is("TOP")) return false;
            int n = NextSig(l, t);
            string count = l[n].Kind == K.Group ? Render(l[n].Inner) : l[n].Text;
            l.RemoveRange(t, n - t + 1);
            int last = l.Count;
            while (last > 0 && !l[last - 1].Significant) last--;
            l.Insert(last, Raw(" LIMIT " + count));
            return true;
        }

        // '+' in a run of operands that holds a string literal is string concatenation: '||' (PIPES_AS_CONCAT)
        static void Concatenation(List<Node> l)
        {
            int start = 0;
            for (int i = 0; i <= l.Count; i++)
            {
                bool boundary = i == l.Count || IsBoundary(l[i]);
                if (!boundary) continue;
                bool hasString = false, hasPlus = false;
                for (int j = start; j < i; j++)
                {
                    if (l[j].Kind == K.Str || (l[j].Kind == K.Raw && l[j].IsString)) hasString = true;
                    if (l[j].IsPunct("+")) hasPlus = true;
                }
                if (hasString && hasPlus)
                    for (int j = start; j < i; j++) if (l[j].IsPunct("+")) l[j] = new Node(K.Punct, "||");
                start = i + 1;
            }
        }

        static bool IsBoundary(Node n) =>
            (n.Kind == K.Punct && (n.Text == "," || n.Text == "=" || n.Text == "<" || n.Text == ">" || n.Text == "<>" || n.Text == "<=" || n.Text == ">=" || n.Text == "!="))
            || (n.Kind == K.Word && Keywords.Contains(n.Text));
        #endregion
    }
}
