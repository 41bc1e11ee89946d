// Stand-in for SQL Server's T-SQL: turns the T-SQL that the project's SQL uses into SQLite's
// dialect. Only those forms: TOP, the date and string functions, CONVERT and CAST, '+' joining
// strings, 'true' and 'false' against BIT columns, bracketed and multi-part names, DELETE without
// FROM, UPDATE alias SET ... FROM ... JOIN, SELECT alias = expression, table hints, and the DDL
// (IDENTITY, NVARCHAR(MAX), DECIMAL(p,s), named PRIMARY KEY and DEFAULT constraints, indexes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServer
{
    internal enum TokenKind
    {
        Word,
        Name,
        String,
        Number,
        Variable,
        Symbol,
    }

    /// <summary>One token of T-SQL: a word, a quoted name, a string, a number, a variable or a symbol.</summary>
    internal sealed class Token
    {
        public TokenKind Kind;
        /// <summary>The name without quotes, the string's content, or the text itself.</summary>
        public string Value;

        public Token(TokenKind kind, string value)
        {
            this.Kind = kind;
            this.Value = value;
        }

        public bool IsWord(params string[] words) => this.Kind == TokenKind.Word && words.Any(w => w.Equals(this.Value, StringComparison.OrdinalIgnoreCase));

        public bool IsSymbol(string symbol) => this.Kind == TokenKind.Symbol && this.Value == symbol;

        public bool IsName => this.Kind == TokenKind.Word || this.Kind == TokenKind.Name;

        public override string ToString()
        {
            switch (this.Kind)
            {
                case TokenKind.Name: return "\"" + this.Value.Replace("\"", "\"\"") + "\"";
                case TokenKind.String: return "'" + this.Value.Replace("'", "''") + "'";
                default: return this.Value;
            }
        }
    }

    /// <summary>What a translation needs from the session, and what it found.</summary>
    internal sealed class TranslationContext
    {
        public object LastIdentity;
        public int Spid;
        public string Database;
        public Func<string, object> ServerProperty;
        /// <summary>Set when the statement reads the sys.* or INFORMATION_SCHEMA views.</summary>
        public bool UsesCatalog;
    }

    internal static class SqlTranslator
    {
        /// <summary>The views the stand-in keeps, as SQLite temp tables named "sys.X".</summary>
        public static readonly string[] CatalogViews = { "objects", "tables", "columns", "indexes", "index_columns", "default_constraints", "databases", "sysdatabases", "master_files", "fulltext_index_columns", "dm_exec_requests" };

        private static readonly string[] StatementStarts = { "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "ALTER", "SET", "USE", "EXEC", "EXECUTE", "BACKUP", "RESTORE", "DBCC", "TRUNCATE", "IF", "ELSE" };

        /// <summary>Words that end an expression in the operand scan of '+'.</summary>
        private static readonly string[] ExpressionEnds = { "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "ON", "AS", "WHEN", "THEN", "ELSE", "END", "CASE", "SET", "BY", "IN", "IS", "LIKE", "BETWEEN", "HAVING", "GROUP", "ORDER", "UNION", "JOIN", "INNER", "LEFT", "RIGHT", "OUTER", "VALUES", "INTO", "EXISTS", "ASC", "DESC", "TOP", "DISTINCT" };

        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '-' && At(sql, i + 1) == '-')
                {
                    while (i < sql.Length && sql[i] != '\n')
                    {
                        i++;
                    }
                }
                else if (c == '/' && At(sql, i + 1) == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    i++;
                    while (i < sql.Length && (sql[i] != close || At(sql, i + 1) == close))
                    {
                        if (sql[i] == close)
                        {
                            i++;
                        }

                        sb.Append(sql[i++]);
                    }

                    i++;
                    tokens.Add(new Token(TokenKind.Name, sb.ToString()));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && At(sql, i + 1) == '\''))
                {
                    i += c == '\'' ? 1 : 2;
                    var sb = new StringBuilder();
                    while (i < sql.Length && (sql[i] != '\'' || At(sql, i + 1) == '\''))
                    {
                        if (sql[i] == '\'')
                        {
                            i++;
                        }

                        sb.Append(sql[i++]);
                    }

                    i++;
                    tokens.Add(new Token(TokenKind.String, sb.ToString()));
                }
                else if ((c == 'X' || c == 'x') && At(sql, i + 1) == '\'')
                {
                    int end = sql.IndexOf('\'', i + 2);
                    tokens.Add(new Token(TokenKind.Number, sql.Substring(i, end + 1 - i)));
                    i = end + 1;
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(sql, i + 1))))
                {
                    int start = i;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.' || ((sql[i] == '+' || sql[i] == '-') && (sql[i - 1] == 'e' || sql[i - 1] == 'E') && !sql.Substring(start, i - start).StartsWith("0x", StringComparison.OrdinalIgnoreCase))))
                    {
                        i++;
                    }

                    tokens.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    int start = i;
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$'))
                    {
                        i++;
                    }

                    string word = sql.Substring(start, i - start);
                    tokens.Add(new Token(c == '@' ? TokenKind.Variable : TokenKind.Word, word));
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : null;
                    if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "||" || two == "!<" || two == "!>")
                    {
                        tokens.Add(new Token(TokenKind.Symbol, two));
                        i += 2;
                    }
                    else
                    {
                        tokens.Add(new Token(TokenKind.Symbol, c.ToString()));
                        i++;
                    }
                }
            }

            return tokens;
        }

        /// <summary>
        /// Splits a batch into statements: at ';', and where a statement's first word follows a
        /// complete statement (T-SQL needs no separator, e.g. "SELECT * FROM T SET FMTONLY OFF").
        /// </summary>
        public static List<List<Token>> Split(string sql)
        {
            var statements = new List<List<Token>>();
            var current = new List<Token>();
            int depth = 0, caseDepth = 0;
            foreach (Token t in Tokenize(sql))
            {
                if (t.IsSymbol("("))
                {
                    depth++;
                }
                else if (t.IsSymbol(")"))
                {
                    depth--;
                }
                else if (t.IsWord("CASE"))
                {
                    caseDepth++;
                }
                else if (t.IsWord("END") && caseDepth > 0)
                {
                    caseDepth--;
                }

                bool split = false;
                if (t.IsSymbol(";") && depth == 0)
                {
                    if (current.Count > 0)
                    {
                        statements.Add(current);
                    }

                    current = new List<Token>();
                    continue;
                }

                if (depth == 0 && caseDepth == 0 && current.Count > 0 && t.IsWord(StatementStarts) && !(current.Count == 1 && current[0].IsWord("ELSE")))
                {
                    Token first = current[0], previous = current[current.Count - 1];
                    split = true;
                    if (t.IsWord("SELECT"))
                    {
                        split = !previous.IsWord("UNION", "ALL", "EXCEPT", "INTERSECT") && !(first.IsWord("INSERT") && !current.Any(x => x.IsWord("SELECT", "VALUES")));
                    }
                    else if (t.IsWord("SET"))
                    {
                        split = !(first.IsWord("UPDATE") && !current.Skip(1).Any(x => x.IsWord("SET"))) && !first.IsWord("ALTER");
                    }
                    else if (t.IsWord("DROP", "DELETE", "UPDATE", "INSERT"))
                    {
                        split = !first.IsWord("ALTER");
                    }
                }

                if (split)
                {
                    statements.Add(current);
                    current = new List<Token>();
                }

                current.Add(t);
            }

            if (current.Count > 0)
            {
                statements.Add(current);
            }

            return statements;
        }

        public static string Join(IEnumerable<Token> tokens)
        {
            return string.Join(" ", tokens.Select(t => t.ToString()));
        }

        /// <summary>The index of the ')' that closes the '(' at open.</summary>
        public static int Close(List<Token> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].IsSymbol("("))
                {
                    depth++;
                }
                else if (t[i].IsSymbol(")") && --depth == 0)
                {
                    return i;
                }
            }

            return t.Count - 1;
        }

        /// <summary>The tokens between start and end split at top-level commas.</summary>
        public static List<List<Token>> SplitCommas(List<Token> t, int start, int end)
        {
            var parts = new List<List<Token>> { new List<Token>() };
            int depth = 0;
            for (int i = start; i < end; i++)
            {
                depth += t[i].IsSymbol("(") ? 1 : t[i].IsSymbol(")") ? -1 : 0;
                if (depth == 0 && t[i].IsSymbol(","))
                {
                    parts.Add(new List<Token>());
                }
                else
                {
                    parts[parts.Count - 1].Add(t[i]);
                }
            }

            return parts;
        }

        /// <summary>
        /// The last part of a multi-part name written as text ("master..sysdatabases", "dbo.T").
        /// </summary>
        public static string LastPart(string name)
        {
            string[] parts = name.Split('.');
            return parts[parts.Length - 1].Trim('[', ']', '"');
        }

        /// <summary>
        /// A DML or SELECT statement in SQLite's dialect.
        /// </summary>
        public static string Translate(List<Token> statement, TranslationContext ctx)
        {
            var t = new List<Token>(statement);
            Names(t, ctx);
            Values(t, ctx);
            Functions(t, ctx);
            Top(t);
            Concatenation(t);
            SelectAliases(t);
            if (t.Count > 1 && t[0].IsWord("DELETE") && !t[1].IsWord("FROM"))
            {
                t.Insert(1, new Token(TokenKind.Word, "FROM"));
            }

            if (t.Count > 0 && t[0].IsWord("UPDATE"))
            {
                Update(t);
            }

            return Join(t);
        }

        /// <summary>
        /// Multi-part names: sys.X and INFORMATION_SCHEMA.X become the stand-in's temp tables,
        /// db.schema.X and dbo.X become X; table hints WITH (NOLOCK) go.
        /// </summary>
        private static void Names(List<Token> t, TranslationContext ctx)
        {
            for (int i = 0; i < t.Count; i++)
            {
                // Table hints such as NOLOCK or HOLDLOCK are removed here with their parentheses,
                // so they have no effect in this stub, whereas SQL Server uses them to change the
                // locking and isolation of the table they follow.
                if (t[i].IsWord("WITH") && i + 2 < t.Count && t[i + 1].IsSymbol("(") && t[i + 2].IsWord("NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK"))
                {
                    t.RemoveRange(i, Close(t, i + 1) - i + 1);
                    i--;
                    continue;
                }

                if (!t[i].IsName || (i > 0 && t[i - 1].IsSymbol(".")))
                {
                    continue;
                }

                var parts = new List<string> { t[i].Value };
                int j = i + 1;
                while (j + 1 < t.Count && t[j].IsSymbol("."))
                {
                    if (t[j + 1].IsSymbol("."))
                    {
                        parts.Add(string.Empty);
                        j++;
                        continue;
                    }

                    if (!t[j + 1].IsName)
                    {
                        break;
                    }

                    parts.Add(t[j + 1].Value);
                    j += 2;
                }

                string schema = parts.Count >= 2 ? parts[parts.Count - 2] : null;
                string last = parts[parts.Count - 1];
                bool catalog = CatalogViews.Contains(last, StringComparer.OrdinalIgnoreCase);
                Token replacement = null;
                if (parts.Count >= 2 && schema.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase))
                {
                    replacement = new Token(TokenKind.Word, "temp.\"INFORMATION_SCHEMA." + last.ToUpperInvariant() + "\"");
                }
                else if ((parts.Count == 2 && schema.Equals("sys", StringComparison.OrdinalIgnoreCase)) || (parts.Count == 3 && catalog))
                {
                    replacement = new Token(TokenKind.Word, "temp.\"sys." + last.ToLowerInvariant() + "\"");
                }
                else if (parts.Count == 3 || (parts.Count == 2 && schema.Equals("dbo", StringComparison.OrdinalIgnoreCase)))
                {
                    replacement = new Token(TokenKind.Name, last);
                }

                if (replacement != null)
                {
                    ctx.UsesCatalog |= replacement.Value.StartsWith("temp.", StringComparison.Ordinal);
                    t.RemoveRange(i, j - i);
                    t.Insert(i, replacement);
                }
            }
        }

        /// <summary>
        /// 'true' and 'false' as 1 and 0 (BIT); @@IDENTITY, @@SPID and the like as their values.
        /// </summary>
        private static void Values(List<Token> t, TranslationContext ctx)
        {
            for (int i = 0; i < t.Count; i++)
            {
                Token x = t[i];
                if (x.Kind == TokenKind.String && (x.Value.Equals("true", StringComparison.OrdinalIgnoreCase) || x.Value.Equals("false", StringComparison.OrdinalIgnoreCase)))
                {
                    t[i] = new Token(TokenKind.Number, x.Value.Equals("true", StringComparison.OrdinalIgnoreCase) ? "1" : "0");
                }
                else if (x.Kind == TokenKind.Variable && x.Value.StartsWith("@@", StringComparison.Ordinal))
                {
                    switch (x.Value.ToUpperInvariant())
                    {
                        case "@@IDENTITY": t[i] = Literal(ctx.LastIdentity); break;
                        case "@@SPID": t[i] = Literal(ctx.Spid); break;
                        // @@TRANCOUNT is always 0 in this stub, even inside a transaction, unlike
                        // SQL Server, which gives the number of transactions open in the session.
                        case "@@TRANCOUNT": t[i] = Literal(0); break;
                        // @@VERSION is fixed text in this stub rather than the build and platform
                        // of the running server, as SQL Server reports.
                        case "@@VERSION": t[i] = Literal("Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (stand-in on SQLite)"); break;
                        case "@@SERVERNAME": t[i] = Literal(ctx.ServerProperty("ServerName")); break;
                    }
                }
            }
        }

        private static Token Literal(object value)
        {
            switch (value)
            {
                case null: return new Token(TokenKind.Word, "NULL");
                case string s: return new Token(TokenKind.String, s);
                default: return new Token(TokenKind.Number, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The T-SQL functions that SQLite lacks or spells otherwise.
        /// </summary>
        private static void Functions(List<Token> t, TranslationContext ctx)
        {
            for (int i = t.Count - 2; i >= 0; i--)
            {
                if (t[i].Kind != TokenKind.Word || !t[i + 1].IsSymbol("(") || (i > 0 && t[i - 1].IsSymbol(".")))
                {
                    continue;
                }

                int close = Close(t, i + 1);
                List<List<Token>> args = SplitCommas(t, i + 2, close);
                string name = t[i].Value.ToUpperInvariant();
                List<Token> replacement = null;
                switch (name)
                {
                    case "ISNULL":
                        t[i] = new Token(TokenKind.Word, "ifnull");
                        break;
                    case "DATEADD":
                    case "DATEDIFF":
                        if (args[0].Count == 1 && args[0][0].Kind == TokenKind.Word)
                        {
                            t[i + 2] = new Token(TokenKind.String, args[0][0].Value);
                        }

                        break;
                    case "SERVERPROPERTY":
                        replacement = new List<Token> { Literal(args[0].Count == 1 && args[0][0].Kind == TokenKind.String ? ctx.ServerProperty(args[0][0].Value) : null) };
                        break;
                    case "FULLTEXTSERVICEPROPERTY":
                        // FULLTEXTSERVICEPROPERTY gives 0 for any property name in this stub, and
                        // its argument is ignored, whereas SQL Server reports the value of the
                        // full-text property that is named.
                        replacement = new List<Token> { Literal(0) };
                        break;
                    case "DB_NAME":
                        // DB_NAME ignores any database id it is given and always yields the
                        // session's database, whereas SQL Server returns the name of the database
                        // with that id.
                        replacement = new List<Token> { Literal(ctx.Database) };
                        break;
                    // Only the last part of a quoted name is matched, so the schema and database
                    // in 'db.schema.T' are ignored, as is OBJECT_ID's second argument (the object
                    // type). SQL Server resolves the full qualified name and, when a type is
                    // given, returns NULL for an object of another type.
                    case "OBJECT_ID":
                    case "DB_ID":
                        List<Token> arg = args[0].Count == 1 && args[0][0].Kind == TokenKind.String ? new List<Token> { Literal(LastPart(args[0][0].Value)) } : args[0];
                        if (arg.Count == 0)
                        {
                            arg = new List<Token> { Literal(ctx.Database) };
                        }

                        string sql = name == "DB_ID" ? "( SELECT database_id FROM temp.\"sys.databases\" WHERE name = " : "( SELECT object_id FROM temp.\"sys.objects\" WHERE name = ";
                        replacement = Tokenize(sql);
                        replacement.AddRange(arg);
                        replacement.Add(new Token(TokenKind.Symbol, ")"));
                        ctx.UsesCatalog = true;
                        break;
                    case "CONVERT":
                        // Only the type and the expression are kept. A third CONVERT argument (the
                        // style) is dropped, so style codes for date or number formats have no
                        // effect, unlike SQL Server, which formats by the style.
                        replacement = new List<Token> { new Token(TokenKind.Word, "CAST"), new Token(TokenKind.Symbol, "(") };
                        replacement.AddRange(args[1]);
                        replacement.Add(new Token(TokenKind.Word, "AS"));
                        replacement.Add(new Token(TokenKind.Word, CastType(args[0])));
                        replacement.Add(new Token(TokenKind.Symbol, ")"));
                        break;
                    case "CAST":
                        int asAt = args[0].FindLastIndex(x => x.IsWord("AS"));
                        if (asAt > 0)
                        {
                            replacement = new List<Token> { t[i], t[i + 1] };
                            replacement.AddRange(args[0].Take(asAt + 1));
                            replacement.Add(new Token(TokenKind.Word, CastType(args[0].Skip(asAt + 1).ToList())));
                            replacement.Add(new Token(TokenKind.Symbol, ")"));
                        }

                        break;
                }

                if (replacement != null)
                {
                    t.RemoveRange(i, close - i + 1);
                    t.InsertRange(i, replacement);
                }
            }
        }

        /// <summary>The SQLite type a CAST or CONVERT to a T-SQL type gives.</summary>
        private static string CastType(List<Token> type)
        {
            // Only the type's first word counts, and its length or precision is ignored, so
            // CAST('abcdef' AS VARCHAR(3)) keeps all six characters, whereas SQL Server truncates
            // the result to three. A DECIMAL(p,s) becomes REAL without SQL Server's rounding to s
            // places.
            string name = type.Count > 0 ? type[0].Value.ToUpperInvariant() : string.Empty;
            if (name.Contains("CHAR") || name.Contains("TEXT") || name.StartsWith("DATE", StringComparison.Ordinal) || name == "UNIQUEIDENTIFIER")
            {
                return "TEXT";
            }

            if (name.Contains("INT") || name == "BIT")
            {
                return "INTEGER";
            }

            return name == "VARBINARY" ? "BLOB" : "REAL";
        }

        /// <summary>
        /// SELECT [DISTINCT] TOP n ... becomes SELECT [DISTINCT] ... LIMIT n.
        /// </summary>
        private static void Top(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsWord("TOP") || i == 0 || !t[i - 1].IsWord("SELECT", "DISTINCT", "ALL"))
                {
                    continue;
                }

                int end = t[i + 1].IsSymbol("(") ? Close(t, i + 1) : i + 1;
                List<Token> count = t.GetRange(i + 1, end - i);
                int remove = end - i + 1;
                // PERCENT is dropped, so TOP 10 PERCENT becomes LIMIT 10 and gives ten rows,
                // whereas SQL Server returns ten percent of the result's rows.
                if (end + 1 < t.Count && t[end + 1].IsWord("PERCENT"))
                {
                    remove++;
                }

                t.RemoveRange(i, remove);
                int depth = 0, at = i;
                for (; at < t.Count; at++)
                {
                    depth += t[at].IsSymbol("(") ? 1 : t[at].IsSymbol(")") ? -1 : 0;
                    if (depth < 0 || (depth == 0 && t[at].IsWord("UNION", "EXCEPT", "INTERSECT")))
                    {
                        break;
                    }
                }

                t.Insert(at, new Token(TokenKind.Word, "LIMIT"));
                t.InsertRange(at + 1, count);
            }
        }

        /// <summary>
        /// '+' joins strings in T-SQL: where a chain of '+' holds a string literal, CONVERT or
        /// CAST to a character type or CONCAT, its '+' become '||'.
        /// </summary>
        private static void Concatenation(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsSymbol("+"))
                {
                    continue;
                }

                int start = Bound(t, i, -1), end = Bound(t, i, 1);
                bool text = false;
                for (int j = start; j <= end && !text; j++)
                {
                    Token x = t[j];
                    text = x.Kind == TokenKind.String
                        || (x.IsWord("CAST") && j + 1 < t.Count && Join(t.GetRange(j, Close(t, j + 1) - j + 1)).Contains("AS TEXT"))
                        || x.IsWord("CONCAT");
                    if (x.IsSymbol("(") && !(j > 0 && t[j - 1].Kind == TokenKind.Word && !t[j - 1].IsWord(ExpressionEnds)))
                    {
                        j = Close(t, j);
                    }
                }

                if (text)
                {
                    for (int j = start; j <= end; j++)
                    {
                        if (t[j].IsSymbol("("))
                        {
                            j = Close(t, j);
                        }
                        else if (t[j].IsSymbol("+"))
                        {
                            t[j] = new Token(TokenKind.Symbol, "||");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first (direction -1) or last (1) token of the '+' chain around index.
        /// </summary>
        private static int Bound(List<Token> t, int index, int direction)
        {
            int depth = 0, i = index + direction, last = index;
            for (; i >= 0 && i < t.Count; i += direction)
            {
                Token x = t[i];
                if (x.IsSymbol(direction > 0 ? "(" : ")"))
                {
                    depth++;
                }
                else if (x.IsSymbol(direction > 0 ? ")" : "("))
                {
                    if (--depth < 0)
                    {
                        break;
                    }
                }
                else if (depth == 0 && (x.IsSymbol(",") || x.IsSymbol("=") || x.IsSymbol("<") || x.IsSymbol(">") || x.IsSymbol("<>") || x.IsSymbol("!=") || x.IsSymbol("<=") || x.IsSymbol(">=") || x.IsSymbol(";") || x.IsWord(ExpressionEnds)))
                {
                    break;
                }

                last = i;
            }

            return last;
        }

        /// <summary>
        /// SELECT alias = expression becomes SELECT expression AS alias; an expression without
        /// an alias gets AS "", as SQL Server leaves such a column without a name.
        /// </summary>
        private static void SelectAliases(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsWord("SELECT"))
                {
                    continue;
                }

                int depth = 0, itemStart = i + 1;
                while (itemStart < t.Count && t[itemStart].IsWord("DISTINCT", "ALL"))
                {
                    itemStart++;
                }

                for (int j = itemStart; j <= t.Count; j++)
                {
                    bool end = j == t.Count;
                    if (!end)
                    {
                        depth += t[j].IsSymbol("(") ? 1 : t[j].IsSymbol(")") ? -1 : 0;
                        end = depth < 0 || (depth == 0 && t[j].IsWord("FROM", "WHERE", "INTO", "GROUP", "ORDER", "UNION", "EXCEPT", "INTERSECT", "HAVING", "LIMIT"));
                    }

                    if (end || (depth == 0 && t[j].IsSymbol(",")))
                    {
                        List<Token> item = t.GetRange(itemStart, j - itemStart);
                        if (item.Count > 2 && (item[0].IsName || item[0].Kind == TokenKind.String) && item[1].IsSymbol("="))
                        {
                            t.RemoveRange(itemStart, 2);
                            j -= 2;
                            t.Insert(j, new Token(TokenKind.Word, "AS"));
                            t.Insert(j + 1, new Token(TokenKind.Name, item[0].Value));
                            j += 2;
                        }
                        else if (item.Count > 0 && (IsColumn(item) ? !item[item.Count - 1].IsSymbol("*") : !HasAlias(item)))
                        {
                            // A column keeps the name as the query spells it; an expression has none.
                            t.Insert(j, new Token(TokenKind.Word, "AS"));
                            t.Insert(j + 1, new Token(TokenKind.Name, IsColumn(item) ? item[item.Count - 1].Value : string.Empty));
                            j += 2;
                        }

                        itemStart = j + 1;
                        if (end)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>A select item that names a column (or *), so the column keeps its name.</summary>
        private static bool IsColumn(List<Token> item)
        {
            for (int k = 0; k < item.Count; k++)
            {
                bool ok = k % 2 == 0 ? item[k].IsName || item[k].IsSymbol("*") : item[k].IsSymbol(".");
                if (!ok)
                {
                    return false;
                }
            }

            return item.Count % 2 == 1;
        }

        private static bool HasAlias(List<Token> item)
        {
            Token last = item[item.Count - 1], before = item.Count > 1 ? item[item.Count - 2] : null;
            return before != null && (last.Kind == TokenKind.Name || last.Kind == TokenKind.String || (last.Kind == TokenKind.Word && !last.IsWord("END", "NULL")))
                && (before.IsWord("AS") || before.IsSymbol(")") || before.IsName || before.Kind == TokenKind.Number || before.Kind == TokenKind.String);
        }

        /// <summary>
        /// UPDATE target SET t.col = ... [FROM ... JOIN ...] [WHERE ...]: the SET columns lose
        /// their qualifier, and a target that the FROM names becomes a self-join on rowid.
        /// </summary>
        private static void Update(List<Token> t)
        {
            int set = t.FindIndex(x => x.IsWord("SET"));
            if (set < 0)
            {
                return;
            }

            int depth = 0, from = -1, where = -1;
            for (int i = set + 1; i < t.Count; i++)
            {
                depth += t[i].IsSymbol("(") ? 1 : t[i].IsSymbol(")") ? -1 : 0;
                if (depth == 0 && t[i].IsWord("FROM") && from < 0)
                {
                    from = i;
                }
                else if (depth == 0 && t[i].IsWord("WHERE") && where < 0)
                {
                    where = i;
                }

                bool assignmentStart = depth == 0 && (i == set + 1 || t[i - 1].IsSymbol(",")) && (from < 0 || i < from);
                if (assignmentStart && i + 3 < t.Count && t[i].IsName && t[i + 1].IsSymbol(".") && t[i + 2].IsName && t[i + 3].IsSymbol("="))
                {
                    t.RemoveRange(i, 2);
                }
            }

            if (from < 0 || set != 2)
            {
                return;
            }

            // The FROM's table references: the first, then one per JOIN (its ON condition with it).
            string target = t[1].Value;
            int stop = where < 0 ? t.Count : where;
            var segments = new List<int> { from + 1 };
            depth = 0;
            for (int i = from + 1; i < stop; i++)
            {
                depth += t[i].IsSymbol("(") ? 1 : t[i].IsSymbol(")") ? -1 : 0;
                if (depth == 0 && t[i].IsWord("INNER", "LEFT", "RIGHT", "FULL", "CROSS", "JOIN") && !t[i - 1].IsWord("INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER"))
                {
                    segments.Add(i);
                }
            }

            segments.Add(stop);
            for (int k = 0; k + 1 < segments.Count; k++)
            {
                int at = segments[k];
                while (t[at].IsWord("INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN"))
                {
                    at++;
                }

                int aliasAt = t[at + 1].IsWord("AS") ? at + 2 : at + 1;
                bool hasAlias = aliasAt < segments[k + 1] && t[aliasAt].IsName && !t[aliasAt].IsWord("ON");
                string alias = hasAlias ? t[aliasAt].Value : t[at].Value;
                if (!alias.Equals(target, StringComparison.OrdinalIgnoreCase) || (k > 0 && !t[segments[k]].IsWord("INNER", "JOIN")))
                {
                    continue;
                }

                // UPDATE table AS alias SET ... FROM the other tables WHERE (ON conditions) AND (...).
                string table = t[at].Value;
                int end = segments[k + 1];
                var condition = new List<Token>();
                int removeFrom = segments[k], removeTo = end;
                if (k == 0 && segments.Count > 2)
                {
                    int next = segments[1], on = t.FindIndex(next, x => x.IsWord("ON"));
                    if (on > 0 && on < segments[2])
                    {
                        condition = t.GetRange(on + 1, segments[2] - on - 1);
                        t.RemoveRange(on, segments[2] - on);
                    }

                    removeTo = next;
                    while (t[removeTo].IsWord("INNER", "JOIN"))
                    {
                        removeTo++;
                    }
                }
                else if (k > 0)
                {
                    int on = t.FindIndex(at, x => x.IsWord("ON"));
                    if (on > 0 && on < end)
                    {
                        condition = t.GetRange(on + 1, end - on - 1);
                    }
                }
                else
                {
                    removeFrom = from;
                }

                t.RemoveRange(removeFrom, removeTo - removeFrom);
                where = t.FindIndex(from, x => x.IsWord("WHERE"));
                if (condition.Count > 0)
                {
                    var moved = new List<Token> { new Token(TokenKind.Symbol, "(") };
                    moved.AddRange(condition);
                    moved.Add(new Token(TokenKind.Symbol, ")"));
                    moved.Add(new Token(TokenKind.Word, where < 0 ? "WHERE" : "AND"));
                    if (where < 0)
                    {
                        moved.Insert(0, new Token(TokenKind.Word, "WHERE"));
                        moved.RemoveAt(moved.Count - 1);
                        t.AddRange(moved);
                    }
                    else
                    {
                        t.InsertRange(where + 1, moved);
                    }
                }

                t[1] = new Token(TokenKind.Name, table);
                t.Insert(2, new Token(TokenKind.Word, "AS"));
                t.Insert(3, new Token(TokenKind.Name, alias));
                return;
            }
        }

        /// <summary>
        /// One column definition of CREATE TABLE or ALTER TABLE ADD, in the stand-in's form:
        /// "name" TYPE[ IDENTITY] [NOT NULL] [CONSTRAINT "DF_.." DEFAULT (...)] [COLLATE NOCASE];
        /// a computed column becomes a virtual generated one.
        /// </summary>
        public static string ColumnDefinition(List<Token> def, string table, TranslationContext ctx, out bool identity)
        {
            identity = false;
            string name = def[0].Value;
            var sb = new StringBuilder(new Token(TokenKind.Name, name).ToString());
            if (def.Count > 1 && def[1].IsWord("AS"))
            {
                List<Token> expression = def.Skip(2).ToList();
                sb.Append(expression[0].IsWord("DATEDIFF", "LEN", "CHARINDEX") ? " INT" : string.Empty);
                sb.Append(" GENERATED ALWAYS AS (").Append(Translate(expression, ctx)).Append(") VIRTUAL");
                return sb.ToString();
            }

            string type = def[1].Value.ToUpperInvariant();
            int i = 2;
            if (i < def.Count && def[i].IsSymbol("("))
            {
                int close = Close(def, i);
                string args = Join(def.GetRange(i + 1, close - i - 1)).Replace(" ", string.Empty);
                type += args.Equals("MAX", StringComparison.OrdinalIgnoreCase) ? " MAX" : "(" + args + ")";
                i = close + 1;
            }

            bool notNull = false;
            string constraintName = null, defaultValue = null, key = null;
            for (; i < def.Count; i++)
            {
                if (def[i].IsWord("NOT") && i + 1 < def.Count && def[i + 1].IsWord("NULL"))
                {
                    notNull = true;
                    i++;
                }
                else if (def[i].IsWord("IDENTITY"))
                {
                    identity = true;
                    // The seed and increment in IDENTITY(seed, increment) are skipped, so they
                    // have no effect on the values this stub produces, unlike SQL Server, which
                    // starts at the seed and steps by the increment.
                    if (i + 1 < def.Count && def[i + 1].IsSymbol("("))
                    {
                        i = Close(def, i + 1);
                    }
                }
                else if (def[i].IsWord("CONSTRAINT"))
                {
                    constraintName = def[++i].Value;
                }
                else if (def[i].IsWord("DEFAULT"))
                {
                    int end = i + 1;
                    if (def[end].IsSymbol("-") || def[end].IsSymbol("+"))
                    {
                        end++;
                    }

                    if (end + 1 < def.Count && def[end + 1].IsSymbol("("))
                    {
                        end = Close(def, end + 1);
                    }
                    else if (def[end].IsSymbol("("))
                    {
                        end = Close(def, end);
                    }

                    defaultValue = Translate(def.GetRange(i + 1, end - i), ctx);
                    i = end;
                    defaultValue = " CONSTRAINT " + new Token(TokenKind.Name, constraintName ?? "DF__" + table + "__" + name) + " DEFAULT (" + defaultValue + ")";
                    constraintName = null;
                }
                else if (def[i].IsWord("PRIMARY", "UNIQUE"))
                {
                    key = " CONSTRAINT " + new Token(TokenKind.Name, constraintName ?? (def[i].IsWord("PRIMARY") ? "PK__" : "UQ__") + table) + (def[i].IsWord("PRIMARY") ? " PRIMARY KEY" : " UNIQUE");
                    constraintName = null;
                }
            }

            sb.Append(' ').Append(type).Append(identity ? " IDENTITY" : string.Empty);
            sb.Append(notNull && !identity ? " NOT NULL" : string.Empty).Append(defaultValue).Append(key);
            if (type.Contains("CHAR") || type.Contains("TEXT"))
            {
                sb.Append(" COLLATE NOCASE");
            }

            return sb.ToString();
        }

        /// <summary>
        /// CREATE TABLE in SQLite's dialect. identityColumn is the IDENTITY column, if any.
        /// </summary>
        public static string CreateTable(List<Token> t, TranslationContext ctx, out string table, out string identityColumn)
        {
            int open = t.FindIndex(x => x.IsSymbol("("));
            table = t[open - 1].Value;
            identityColumn = null;
            var defs = new List<string>();
            foreach (List<Token> def in SplitCommas(t, open + 1, Close(t, open)))
            {
                if (def.Count == 0)
                {
                    continue;
                }

                int at = def[0].IsWord("CONSTRAINT") ? 2 : 0;
                // Table-level CHECK and FOREIGN KEY constraints are left out of the SQLite table,
                // so they are never enforced here, whereas SQL Server rejects rows that break
                // them.
                if (def[at].IsWord("CHECK", "FOREIGN"))
                {
                    continue;
                }

                if (def[at].IsWord("PRIMARY", "UNIQUE"))
                {
                    bool primary = def[at].IsWord("PRIMARY");
                    int columnsOpen = def.FindIndex(x => x.IsSymbol("("));
                    string columns = string.Join(", ", SplitCommas(def, columnsOpen + 1, Close(def, columnsOpen)).Select(c => new Token(TokenKind.Name, c[0].Value).ToString()));
                    string name = at == 2 ? def[1].Value : (primary ? "PK__" : "UQ__") + table;
                    defs.Add("CONSTRAINT " + new Token(TokenKind.Name, name) + (primary ? " PRIMARY KEY (" : " UNIQUE (") + columns + ")");
                    continue;
                }

                defs.Add(ColumnDefinition(def, table, ctx, out bool identity));
                if (identity)
                {
                    identityColumn = def[0].Value;
                }
            }

            return "CREATE TABLE " + new Token(TokenKind.Name, table) + " (" + string.Join(", ", defs) + ")";
        }

        /// <summary>
        /// CREATE [UNIQUE] INDEX in SQLite's dialect. A unique index compares NULLs as equal, as
        /// SQL Server's do: its columns are indexed as ifnull(column, X'00').
        /// </summary>
        public static string CreateIndex(List<Token> t)
        {
            bool unique = t[1].IsWord("UNIQUE");
            int on = t.FindIndex(x => x.IsWord("ON"));
            int open = t.FindIndex(on, x => x.IsSymbol("("));
            var columns = new List<string>();
            foreach (List<Token> c in SplitCommas(t, open + 1, Close(t, open)))
            {
                string column = KeyColumn(c).ToString();
                columns.Add((unique ? "ifnull(" + column + ", X'00') COLLATE NOCASE" : column) + (c.Count > 1 && c[1].IsWord("DESC") ? " DESC" : string.Empty));
            }

            return "CREATE " + (unique ? "UNIQUE " : string.Empty) + "INDEX " + new Token(TokenKind.Name, t[on - 1].Value) + " ON " + new Token(TokenKind.Name, t[open - 1].Value) + " (" + string.Join(", ", columns) + ")";
        }

        /// <summary>
        /// A column of an index's or key's list as a quoted name; anything but a name (a string
        /// literal, say) is refused as SQL Server does.
        /// </summary>
        public static Token KeyColumn(List<Token> c)
        {
            if (c.Count == 0 || (c[0].Kind != TokenKind.Word && c[0].Kind != TokenKind.Name))
            {
                throw new SqlError(102, 15, "Incorrect syntax near '" + (c.Count == 0 ? ")" : c[0].Value) + "'.");
            }

            return new Token(TokenKind.Name, c[0].Value);
        }

        /// <summary>
        /// The column names an index or key names, in order, from its SQL in the stand-in's form.
        /// </summary>
        public static List<string> IndexColumns(string sql)
        {
            List<Token> t = Tokenize(sql);
            int open = t.FindIndex(t.FindIndex(x => x.IsWord("ON")) + 1, x => x.IsSymbol("("));
            return t.Skip(open).Where(x => x.Kind == TokenKind.Name).Select(x => x.Value).ToList();
        }

        private static char At(string s, int i) => i < s.Length ? s[i] : '\0';
    }
}
