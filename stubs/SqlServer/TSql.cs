// Stands in for Microsoft SQL Server: a TDS 7.4 front over PostgreSQL for running the project here.
// This file: the rewriting of the T-SQL that SqlClient and EF Core send into PostgreSQL statements.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

enum StmtKind { Query, Skip, Begin, Commit, Rollback, Save, RollbackTo }

/// <summary>One statement of a batch, rewritten for PostgreSQL.</summary>
sealed class Stmt
{
    public StmtKind Kind;
    public string Sql = "";
    public string Savepoint = "";
    public bool IsCall;
    public int CurCmd;
    /// <summary>For EF's MERGE insert: the output column where the rows' _Position goes.</summary>
    public int PositionColumn = -1;
    public List<int> Positions = [];
    /// <summary>Lower-cased identifier → its spelling in the T-SQL text, to give result columns their case back.</summary>
    public Dictionary<string, string> Names = [];
}

static class TSql
{
    enum K { Word, QId, Str, Num, Op }

    sealed class Tok(K kind, string text, string? raw = null)
    {
        public K Kind = kind;
        public string Text = text;
        public string Raw = raw ?? text;
        public override string ToString() => Text;
    }

    static readonly HashSet<string> StatementWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "WITH", "VALUES", "MERGE", "DECLARE", "IF", "WHILE", "PRINT", "CREATE",
        "DROP", "ALTER", "TRUNCATE", "GRANT", "RETURN", "USE", "TABLE", "EXPLAIN", "SHOW", "LOCK", "ANALYZE", "VACUUM",
        "CALL", "DO", "SET", "BEGIN", "COMMIT", "ROLLBACK", "SAVE", "EXEC", "EXECUTE", "RAISERROR", "THROW",
    };

    public static List<Stmt> Translate(string sql)
    {
        var result = new List<Stmt>();
        var toks = Tokenize(sql);
        int start = 0, depth = 0;
        for (var i = 0; i <= toks.Count; i++)
        {
            if (i < toks.Count)
            {
                if (toks[i].Text == "(") depth++;
                else if (toks[i].Text == ")") depth--;
                // Statements split only at top-level semicolons, so two statements with no
                // semicolon between them go to PostgreSQL as one, although SQL Server accepts them
                // without a separator.
                if (toks[i].Text != ";" || depth != 0) continue;
            }
            if (i > start) result.Add(Classify(toks.GetRange(start, i - start)));
            start = i + 1;
        }
        return result;
    }

    /// <summary>A stored-procedure RPC: the call of the PostgreSQL function of that name, arguments by name.</summary>
    public static Stmt ProcCall(string procName, IEnumerable<(string Name, string Placeholder)> args)
    {
        var name = ProcName(Tokenize(procName), 0, out _);
        var list = args.Select(a => a.Name.Length > 0 ? $"{Quote(a.Name.TrimStart('@'))} => {a.Placeholder}" : a.Placeholder);
        return new Stmt { IsCall = true, Sql = $"SELECT * FROM {name}({string.Join(", ", list)})" };
    }

    static Stmt Classify(List<Tok> t)
    {
        var names = NameMap(t);
        var first = t[0];
        Stmt Tx(StmtKind kind, string savepoint = "") => new() { Kind = kind, Savepoint = savepoint, Names = names };
        string? NameAfter(int i)
        {
            while (i < t.Count && (Is(t[i], "TRAN") || Is(t[i], "TRANSACTION") || Is(t[i], "WORK"))) i++;
            return i < t.Count ? QuoteName(t[i]) : null;
        }

        // SET options other than SET @variable are dropped without effect, while SQL Server
        // applies them to the session.
        if (Is(first, "SET") && !(t.Count > 1 && t[1].Text.StartsWith('@'))) return Tx(StmtKind.Skip);
        if (Is(first, "BEGIN") && t.Count > 1 && (Is(t[1], "TRAN") || Is(t[1], "TRANSACTION"))) return Tx(StmtKind.Begin);
        if (Is(first, "COMMIT")) return Tx(StmtKind.Commit);
        if (Is(first, "ROLLBACK"))
            return NameAfter(1) is { } sp ? Tx(StmtKind.RollbackTo, sp) : Tx(StmtKind.Rollback);
        if (Is(first, "SAVE")) return Tx(StmtKind.Save, NameAfter(1) ?? "\"savepoint\"");
        if (Is(first, "EXEC") || Is(first, "EXECUTE")) return Call(t, 1, names);
        // A leading name that is no statement keyword becomes a procedure call in any statement of
        // the batch, whereas SQL Server allows that form only for a batch's first statement.
        if (first.Kind == K.QId || first.Kind == K.Word && !first.Text.StartsWith('@') && !StatementWords.Contains(first.Text))
            return Call(t, 0, names);

        var stmt = new Stmt { Names = names };
        if (Is(first, "MERGE")) t = Merge(t, stmt);
        Rewrite(t);
        stmt.Sql = Emit(t);
        stmt.CurCmd = first.Text.ToUpperInvariant() switch
        {
            "INSERT" or "MERGE" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, "SELECT" or "WITH" => 0xC1, _ => 0,
        };
        return stmt;
    }

    /// <summary>EXEC dbo.proc @A = x, @B = y → SELECT * FROM dbo.proc(a => x, b => y); OUTPUT arguments are left out.</summary>
    static Stmt Call(List<Tok> t, int i, Dictionary<string, string> names)
    {
        // The variable before = is skipped and never receives the procedure's return status,
        // unlike in SQL Server.
        if (i + 1 < t.Count && t[i].Text.StartsWith('@') && t[i + 1].Text == "=") i += 2; // EXEC @ret = proc
        var name = ProcName(t, i, out i);
        var args = new List<string>();
        foreach (var arg in SplitTop(t, i, t.Count))
        {
            if (arg.Count == 0 || Is(arg[^1], "OUTPUT") || Is(arg[^1], "OUT") || Is(arg[^1], "DEFAULT")) continue;
            if (arg.Count > 2 && arg[0].Text.StartsWith('@') && arg[1].Text == "=")
            {
                var value = arg.GetRange(2, arg.Count - 2);
                Rewrite(value);
                args.Add($"{Quote(arg[0].Text[1..])} => {Emit(value)}");
            }
            else { Rewrite(arg); args.Add(Emit(arg)); }
        }
        return new Stmt { IsCall = true, Names = names, Sql = $"SELECT * FROM {name}({string.Join(", ", args)})" };
    }

    static string ProcName(List<Tok> t, int i, out int next)
    {
        var parts = new List<string>();
        while (i < t.Count && t[i].Kind is K.Word or K.QId)
        {
            parts.Add(QuoteName(t[i++]));
            if (i < t.Count && t[i].Text == ".") i++; else break;
        }
        next = i;
        // A three-part name keeps only schema and name, so the database part is ignored, unlike
        // SQL Server, which calls into that database.
        return string.Join(".", parts.Skip(Math.Max(0, parts.Count - 2))); // a database prefix is dropped
    }

    /// <summary>
    /// EF's multi-row insert, MERGE t USING (VALUES (...), ...) AS i (cols, _Position) ON 1=0 WHEN NOT MATCHED THEN
    /// INSERT (cols) VALUES (i.cols) OUTPUT INSERTED.x, i._Position, becomes INSERT INTO t (cols) SELECT ... ORDER BY
    /// i._Position RETURNING x; the _Position values are put back into the result in that order.
    /// </summary>
    static List<Tok> Merge(List<Tok> t, Stmt stmt)
    {
        int i = Is(t[1], "INTO") ? 2 : 1;
        var use = Find(t, i, "USING");
        var target = t.GetRange(i, use - i);
        int g1 = use + 1, g1c = Close(t, g1);
        var source = t.GetRange(g1 + 1, g1c - g1 - 1);
        var k = g1c + 1;
        if (Is(t[k], "AS")) k++;
        var alias = t[k++];
        var srcCols = t.GetRange(k, Close(t, k) - k + 1);
        var ins = Find(t, k, "INSERT");
        int g3 = ins + 1, g3c = Close(t, g3);
        var insCols = t.GetRange(g3, g3c - g3 + 1);
        var g4 = Find(t, g3c + 1, "VALUES") + 1;
        var g4c = Close(t, g4);
        var exprs = t.GetRange(g4 + 1, g4c - g4 - 1);
        var output = Find(t, g4c + 1, "OUTPUT");

        for (var v = 1; v < source.Count; v++)
            if (source[v].Text == "(")
            {
                var c = Close(source, v);
                var last = SplitTop(source, v + 1, c)[^1];
                stmt.Positions.Add(last.Count == 1 && int.TryParse(last[0].Text, out var p) ? p : stmt.Positions.Count);
                v = c;
            }
        stmt.Positions.Sort();

        var r = new List<Tok> { W("INSERT"), W("INTO") };
        r.AddRange(target); r.AddRange(insCols); r.Add(W("SELECT")); r.AddRange(exprs);
        r.Add(W("FROM")); r.Add(new Tok(K.Op, "(")); r.AddRange(source); r.Add(new Tok(K.Op, ")"));
        r.Add(W("AS")); r.Add(alias); r.AddRange(srcCols);
        r.Add(W("ORDER")); r.Add(W("BY")); r.Add(alias); r.Add(new Tok(K.Op, ".")); r.Add(W("_position"));
        if (output >= 0)
        {
            var items = SplitTop(t, output + 1, t.Count);
            var kept = new List<List<Tok>>();
            for (var n = 0; n < items.Count; n++)
            {
                var it = items[n];
                if (it.Count == 3 && it[0].Raw.Equals(alias.Raw, StringComparison.OrdinalIgnoreCase) && it[2].Raw.Equals("_Position", StringComparison.OrdinalIgnoreCase))
                    stmt.PositionColumn = n;
                else kept.Add(it);
            }
            r.Add(W("RETURNING"));
            for (var n = 0; n < kept.Count; n++)
            {
                if (n > 0) r.Add(new Tok(K.Op, ","));
                r.AddRange(kept[n]);
            }
            StripInsertedPrefix(r);
        }
        return r;
    }

    /// <summary>The expression-level rewrites, applied to a statement's tokens in place.</summary>
    static void Rewrite(List<Tok> t)
    {
        if (t.Count == 0) return;

        // INSERT/UPDATE/DELETE ... OUTPUT INSERTED.x ... → ... RETURNING x
        if (Is(t[0], "INSERT") || Is(t[0], "UPDATE") || Is(t[0], "DELETE"))
        {
            var o = Find(t, 0, "OUTPUT");
            if (o >= 0)
            {
                var end = o + 1;
                for (var depth = 0; end < t.Count; end++)
                {
                    if (t[end].Text == "(") depth++;
                    else if (t[end].Text == ")") depth--;
                    else if (depth == 0 && t[end].Kind == K.Word && t[end].Text.ToUpperInvariant() is "VALUES" or "SELECT" or "WHERE" or "FROM" or "DEFAULT" or "INTO") break;
                }
                if (end >= t.Count || !Is(t[end], "INTO"))
                {
                    var items = t.GetRange(o + 1, end - o - 1);
                    t.RemoveRange(o, end - o);
                    t.Add(W("RETURNING"));
                    t.AddRange(items);
                    StripInsertedPrefix(t);
                }
            }
        }

        for (var i = 0; i < t.Count; i++)
        {
            var paren = i + 1 < t.Count && t[i + 1].Text == "(";

            // SELECT [DISTINCT] TOP(n) ... → SELECT ... LIMIT n, at the end of that SELECT
            if (Is(t[i], "TOP") && i > 0 && (Is(t[i - 1], "SELECT") || Is(t[i - 1], "DISTINCT") || Is(t[i - 1], "ALL")))
            {
                var end = paren ? Close(t, i + 1) : i + 1;
                var count = t.GetRange(i + 1, end - i);
                t.RemoveRange(i, end - i + 1);
                var j = i;
                for (var depth = 0; j < t.Count; j++)
                {
                    if (t[j].Text == "(") depth++;
                    else if (t[j].Text == ")") { if (depth-- == 0) break; }
                    else if (depth == 0 && (t[j].Text == ";" || Is(t[j], "UNION") || Is(t[j], "EXCEPT") || Is(t[j], "INTERSECT"))) break;
                }
                t.Insert(j, W("LIMIT"));
                t.InsertRange(j + 1, count);
                i--;
                continue;
            }

            // CONVERT(type, expr[, style]) → CAST(expr AS type)
            if (Is(t[i], "CONVERT") && paren)
            {
                // The style argument of CONVERT is dropped, so date and number formatting styles
                // that SQL Server applies have no effect here.
                var close = Close(t, i + 1);
                var args = SplitTop(t, i + 2, close);
                var cast = new List<Tok> { W("CAST"), new(K.Op, "(") };
                cast.AddRange(args[1]); cast.Add(W("AS")); cast.AddRange(args[0]); cast.Add(new Tok(K.Op, ")"));
                t.RemoveRange(i, close - i + 1);
                t.InsertRange(i, cast);
            }

            // CAST(x AS T-SQL type) → CAST(x AS PostgreSQL type)
            if (Is(t[i], "CAST") && i + 1 < t.Count && t[i + 1].Text == "(")
            {
                var close = Close(t, i + 1);
                var at = -1;
                for (int j = i + 2, depth = 0; j < close; j++)
                {
                    if (t[j].Text == "(") depth++;
                    else if (t[j].Text == ")") depth--;
                    else if (depth == 0 && Is(t[j], "AS")) at = j;
                }
                if (at > 0)
                {
                    var type = string.Concat(t.GetRange(at + 1, close - at - 1).Select(x => x.Raw)).ToLowerInvariant();
                    t.RemoveRange(at + 1, close - at - 1);
                    t.Insert(at + 1, W(MapType(type)));
                }
            }
            else if (Is(t[i], "ISNULL") && paren) t[i] = W("COALESCE");
        }
    }

    static string MapType(string type)
    {
        // Only bit is renamed, and every other T-SQL type name reaches PostgreSQL unchanged, so
        // types PostgreSQL does not know fail there instead of being converted as SQL Server
        // would.
        var m = Regex.Match(type, @"^([a-z0-9_]+)(?:\((.*)\))?$");
        if (!m.Success) return type;
        return m.Groups[1].Value switch
        {
            "bit" => "boolean",
            _ => type,
        };
    }

    static void StripInsertedPrefix(List<Tok> t)
    {
        for (var i = 0; i + 1 < t.Count; i++)
            if ((Is(t[i], "INSERTED") || Is(t[i], "DELETED")) && t[i + 1].Text == ".") t.RemoveRange(i, 2);
    }

    static Dictionary<string, string> NameMap(List<Tok> t)
    {
        var map = new Dictionary<string, string>();
        for (var i = 0; i < t.Count; i++)
        {
            if (t[i].Kind is not (K.Word or K.QId) || t[i].Raw.StartsWith('@')) continue;
            var key = t[i].Raw.ToLowerInvariant();
            if (i > 0 && Is(t[i - 1], "AS")) map[key] = t[i].Raw; // an alias's spelling wins
            else map.TryAdd(key, t[i].Raw);
        }
        return map;
    }

    static bool Is(Tok t, string word) => t.Kind == K.Word && t.Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    static Tok W(string text) => new(K.Word, text);
    /// <summary>
    /// Bracketed, double-quoted and bare identifiers are all lower-cased, so [Name] and [name]
    /// refer to one object, as under a case-insensitive SQL Server collation but not a
    /// case-sensitive one.
    /// </summary>
    static string Quote(string name) => "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
    static string QuoteName(Tok t) => t.Kind == K.QId ? t.Text : Quote(t.Text);

    /// <summary>The first top-level occurrence of a word at or after start, or -1.</summary>
    static int Find(List<Tok> t, int start, string word)
    {
        for (int i = start, depth = 0; i < t.Count; i++)
        {
            if (t[i].Text == "(") depth++;
            else if (t[i].Text == ")") depth--;
            else if (depth == 0 && Is(t[i], word)) return i;
        }
        return -1;
    }

    static int Close(List<Tok> t, int open)
    {
        for (int i = open, depth = 0; i < t.Count; i++)
        {
            if (t[i].Text == "(") depth++;
            else if (t[i].Text == ")" && --depth == 0) return i;
        }
        throw new FormatException("unbalanced parentheses in the SQL text");
    }

    /// <summary>The comma-separated parts of t[start..end) at parenthesis depth 0.</summary>
    static List<List<Tok>> SplitTop(List<Tok> t, int start, int end)
    {
        var parts = new List<List<Tok>> { new() };
        for (int i = start, depth = 0; i < end; i++)
        {
            if (t[i].Text == "(") depth++;
            else if (t[i].Text == ")") depth--;
            if (depth == 0 && t[i].Text == ",") parts.Add([]);
            else parts[^1].Add(t[i]);
        }
        return parts;
    }

    static List<Tok> Tokenize(string s)
    {
        var t = new List<Tok>();
        var i = 0;
        while (i < s.Length)
        {
            var c = s[i];
            var next = i + 1 < s.Length ? s[i + 1] : '\0';
            var start = i;
            if (char.IsWhiteSpace(c)) i++;
            else if (c == '-' && next == '-') { while (i < s.Length && s[i] != '\n') i++; }
            else if (c == '/' && next == '*') { i = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = i < 0 ? s.Length : i + 2; }
            else if (c == '\'' || (c is 'N' or 'n') && next == '\'')
            {
                if (c != '\'') start = ++i; // N'...' is just '...'
                for (i++; i < s.Length; i++)
                    if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') i++; else break; }
                i++;
                t.Add(new Tok(K.Str, s[start..Math.Min(i, s.Length)]));
            }
            else if (c is '[' or '"')
            {
                var endChar = c == '[' ? ']' : '"';
                var name = new StringBuilder();
                for (i++; i < s.Length; i++)
                {
                    if (s[i] == endChar) { if (i + 1 < s.Length && s[i + 1] == endChar) i++; else break; }
                    name.Append(s[i]);
                }
                i++;
                t.Add(new Tok(K.QId, Quote(name.ToString()), name.ToString()));
            }
            else if (char.IsDigit(c) || c == '.' && char.IsDigit(next))
            {
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < s.Length && s[i] is 'e' or 'E')
                {
                    i++;
                    if (i < s.Length && s[i] is '+' or '-') i++;
                    while (i < s.Length && char.IsDigit(s[i])) i++;
                }
                t.Add(new Tok(K.Num, s[start..i]));
            }
            else if (char.IsLetter(c) || c is '_' or '@' or '#')
            {
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '@' or '#' or '$')) i++;
                t.Add(new Tok(K.Word, s[start..i]));
            }
            else
            {
                var two = s.Substring(i, Math.Min(2, s.Length - i));
                i += two is "<>" or "!=" or "<=" or ">=" or "::" or "||" ? 2 : 1;
                t.Add(new Tok(K.Op, s[start..i] switch { "^" => "#", var op => op })); // ^ is XOR
            }
        }
        return t;
    }

    static string Emit(List<Tok> t)
    {
        var sb = new StringBuilder();
        for (var i = 0; i < t.Count; i++)
        {
            var s = t[i].Text;
            if (i > 0)
            {
                var p = t[i - 1];
                var tight = s is "." or "," or ")" || p.Text is "." or "(" || s == "(" && p.Kind is K.Word or K.QId;
                if (!tight) sb.Append(' ');
            }
            sb.Append(s);
        }
        return sb.ToString();
    }
}
