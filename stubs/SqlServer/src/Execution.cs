// Stand-in for SQL Server's query processor: runs each statement of a batch on the session's
// SQLite database and writes its results; carries out in C# what SQLite has no statement for
// (USE, CREATE and DROP DATABASE, SET options, IDENTITY, BACKUP and RESTORE as file copies,
// DBCC, ALTER TABLE ... DEFAULT) and reports failures with SQL Server's error numbers and texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    internal sealed partial class Session
    {
        private static readonly string[] SystemDatabases = { "master", "tempdb", "model", "msdb" };

        private string ServerName => Environment.MachineName;

        /// <summary>
        /// Makes name the current database, opening its file (master's is made on first use).
        /// </summary>
        private void SwitchTo(string name)
        {
            if (this.db != null && name.Equals(this.database, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            this.db?.Dispose();
            this.db = null;
            this.database = name;
            this.db = this.OpenDatabase(name);
        }

        private SqliteDb OpenDatabase(string name)
        {
            string file = this.server.DatabaseFile(name);
            bool system = SystemDatabases.Contains(name, StringComparer.OrdinalIgnoreCase);
            if (!system && !File.Exists(file))
            {
                throw new SqlError(911, 16, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            }

            var opened = new SqliteDb(file, system);
            opened.Execute("CREATE TABLE IF NOT EXISTS __identity (name TEXT PRIMARY KEY COLLATE NOCASE, value INTEGER)");
            return opened;
        }

        /// <summary>
        /// Runs a batch statement by statement; the first error ends it.
        /// </summary>
        private void ExecuteBatch(string sql, Dictionary<string, object> args, TdsWriter w, byte done)
        {
            List<List<Token>> statements = SqlTranslator.Split(sql ?? string.Empty);
            for (int i = 0; i < statements.Count; i++)
            {
                List<Token> s = statements[i];
                try
                {
                    if (s[0].IsWord("IF"))
                    {
                        bool hasElse = i + 2 < statements.Count && statements[i + 2][0].IsWord("ELSE");
                        if (this.Condition(s.Skip(1).ToList(), args))
                        {
                            this.Execute(statements[i + 1], args, w, done);
                        }
                        else if (hasElse)
                        {
                            this.Execute(statements[i + 2].Skip(1).ToList(), args, w, done);
                        }

                        i += hasElse ? 2 : 1;
                        continue;
                    }

                    this.Execute(s, args, w, done);
                }
                catch (Exception ex)
                {
                    // Any exception ends the whole batch here, so later statements never run. SQL
                    // Server ends only the failing statement for statement-level errors, such as a
                    // key violation or a NULL in a NOT NULL column, and goes on with the next one.
                    SqlError error = ex as SqlError ?? (ex is SqliteException se ? this.Map(se, s) : new SqlError(50000, 16, ex.Message));
                    w.WriteError(error.Number, error.Severity, error.Message, this.ServerName);
                    w.WriteDone(done, TdsWriter.DoneError, 0, 0);

                    // SqlClient's own SET FMTONLY and NO_BROWSETABLE end with the batch.
                    this.fmtOnly = this.browse = false;
                    return;
                }
            }
        }

        private bool Condition(List<Token> condition, Dictionary<string, object> args)
        {
            var ctx = this.Context();
            string sql = "SELECT CASE WHEN " + SqlTranslator.Translate(condition, ctx) + " THEN 1 ELSE 0 END";
            this.RefreshCatalogIf(ctx);
            using (var st = this.db.Prepare(sql, args))
            {
                return st.Step() && Convert.ToInt64(st.Value(0)) == 1;
            }
        }

        private TranslationContext Context()
        {
            return new TranslationContext { LastIdentity = this.lastIdentity, Spid = this.Spid, Database = this.database, ServerProperty = this.ServerProperty };
        }

        private object ServerProperty(string name)
        {
            // SERVERPROPERTY gives fixed answers here for the names listed and null for any other
            // name, where SQL Server reports the instance's own values.
            switch (name.ToLowerInvariant())
            {
                case "productversion": return "15.0.2000.5";
                case "productlevel": return "RTM";
                case "edition": return "Developer Edition (64-bit)";
                case "engineedition": return 3;
                case "servername":
                case "machinename": return this.ServerName;
                case "collation": return "SQL_Latin1_General_CP1_CI_AS";
                case "instancedefaultdatapath":
                case "instancedefaultlogpath": return this.server.Folder + Path.DirectorySeparatorChar;
                case "isfulltextinstalled": return 0;
                default: return null;
            }
        }

        /// <summary>
        /// One statement: the ones SQLite has no statement for are carried out here, the rest
        /// translated and run.
        /// </summary>
        private void Execute(List<Token> s, Dictionary<string, object> args, TdsWriter w, byte done)
        {
            string second = s.Count > 1 ? s[1].Value.ToUpperInvariant() : string.Empty;
            switch (s[0].Value.ToUpperInvariant())
            {
                // Only FMTONLY, NO_BROWSETABLE and NOCOUNT change anything in this stub; every
                // other SET option is accepted and ignored, while SQL Server applies it to the
                // session. ON or OFF is read from the last token, so all options named in one SET
                // get the same setting.
                case "SET":
                    bool on = s[s.Count - 1].IsWord("ON");
                    foreach (Token option in s.Skip(1))
                    {
                        this.fmtOnly = option.IsWord("FMTONLY") ? on : this.fmtOnly;
                        this.browse = option.IsWord("NO_BROWSETABLE") ? on : this.browse;
                        this.noCount = option.IsWord("NOCOUNT") ? on : this.noCount;
                    }

                    return;
                case "USE":
                    string old = this.database;
                    string name = this.server.DatabaseNames().Find(n => n.Equals(s[1].Value, StringComparison.OrdinalIgnoreCase));
                    if (name == null)
                    {
                        throw new SqlError(911, 16, "Database '" + s[1].Value + "' does not exist. Make sure that the name is entered correctly.");
                    }

                    this.SwitchTo(name);
                    w.WriteEnvChange(1, name, old);
                    break;
                case "CREATE" when second == "DATABASE":
                    this.CreateDatabase(s[2].Value);
                    break;
                case "DROP" when second == "DATABASE":
                    this.DropDatabase(s[2].Value);
                    break;
                case "ALTER" when second == "DATABASE":
                    // Of the ALTER DATABASE options, only SINGLE_USER does anything here. It
                    // closes other sessions on that database at once, where SQL Server without a
                    // ROLLBACK clause waits for them to leave. All other options are ignored.
                    if (s.Any(x => x.IsWord("SINGLE_USER")))
                    {
                        this.server.ForEachSession(other => other != this && string.Equals(other.Database, s[2].Value, StringComparison.OrdinalIgnoreCase), other => other.Close());
                    }

                    break;
                case "CREATE" when second == "TABLE":
                    this.CreateTable(s);
                    break;
                case "CREATE" when second == "INDEX" || second == "UNIQUE" || second == "CLUSTERED" || second == "NONCLUSTERED":
                    this.db.Execute(SqlTranslator.CreateIndex(s));
                    break;
                case "DROP" when second == "TABLE":
                    this.DropTable(s);
                    break;
                case "DROP" when second == "INDEX":
                    this.DropIndex(s);
                    break;
                case "ALTER" when second == "TABLE":
                    this.AlterTable(s);
                    break;
                case "TRUNCATE":
                    string table = this.TableName(s[2].Value, 4701, "Cannot find the object \"{0}\" because it does not exist or you do not have permissions.");
                    this.db.Execute("DELETE FROM " + Quote(table));
                    this.db.Execute("UPDATE __identity SET value = 0 WHERE name = ?", table);
                    break;
                case "BACKUP":
                    this.Backup(s);
                    break;
                case "RESTORE":
                    this.Restore(s, args, w, done);
                    return;
                case "DBCC":
                    this.Dbcc(s);
                    break;
                case "EXEC":
                case "EXECUTE":
                    this.Exec(s, args, w, done);
                    return;
                default:
                    this.Run(s, args, w, done);
                    return;
            }

            w.WriteDone(done, 0, 0, 0);
        }

        /// <summary>
        /// Runs a translated statement: a query writes its result set, DML its row count (and an
        /// INSERT sets @@IDENTITY).
        /// </summary>
        private void Run(List<Token> s, Dictionary<string, object> args, TdsWriter w, byte done)
        {
            var ctx = this.Context();
            string sql = SqlTranslator.Translate(s, ctx);
            this.RefreshCatalogIf(ctx);
            bool query = s[0].IsWord("SELECT") || s[0].IsSymbol("(");
            if (this.fmtOnly && !query)
            {
                return;
            }

            using (var st = this.db.Prepare(sql, args))
            {
                if (st.ColumnCount > 0)
                {
                    this.WriteResult(st, w, done);
                    return;
                }

                st.Step();
                string verb = s[0].Value.ToUpperInvariant();
                ushort command = verb == "INSERT" ? TdsWriter.CmdInsert : verb == "UPDATE" ? TdsWriter.CmdUpdate : verb == "DELETE" ? TdsWriter.CmdDelete : (ushort)0;
                long count = command == 0 ? 0 : this.db.Changes;
                if (command == TdsWriter.CmdInsert)
                {
                    this.lastIdentity = this.InsertedIdentity(s, count);
                }

                w.WriteDone(done, command == 0 || this.noCount ? (ushort)0 : TdsWriter.DoneCount, command, count);
            }
        }

        /// <summary>
        /// The identity value of the row just inserted, when the table has an IDENTITY column;
        /// else null, as @@IDENTITY is after an insert into a table without one.
        /// </summary>
        private object InsertedIdentity(List<Token> s, long count)
        {
            int at = s[1].IsWord("INTO") ? 2 : 1;
            while (at + 2 < s.Count && s[at + 1].IsSymbol("."))
            {
                at += 2;
            }

            List<object[]> identity = this.db.Query("SELECT name FROM pragma_table_info(?) WHERE type LIKE '%IDENTITY%'", s[at].Value);
            if (count == 0 || identity.Count == 0)
            {
                return null;
            }

            return this.db.Query("SELECT " + Quote((string)identity[0][0]) + " FROM " + Quote(s[at].Value) + " WHERE rowid = ?", this.db.LastInsertRowId)[0][0];
        }

        /// <summary>
        /// COLMETADATA (with TABNAME and COLINFO in browse mode), the rows (none under FMTONLY),
        /// then DONE with the row count. Table columns take the type the table declares.
        /// </summary>
        private void WriteResult(SqliteDb.Statement st, TdsWriter w, byte done)
        {
            var rows = new List<object[]>();
            while (!this.fmtOnly && st.Step())
            {
                var row = new object[st.ColumnCount];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = st.Value(i);
                }

                rows.Add(row);
            }

            var tables = new List<string>();
            var columns = new List<ColumnInfo>();
            var facts = new Dictionary<string, Dictionary<string, object[]>>();
            for (int i = 0; i < st.ColumnCount; i++)
            {
                ColumnInfo c = ColumnInfo.FromDeclaredType(st.DeclaredType(i)) ?? ColumnInfo.FromValues(rows, i);
                c.Name = st.ColumnName(i);
                string table = st.TableName(i), origin = st.OriginName(i);
                if (table != null && !facts.ContainsKey(table))
                {
                    // The table's columns: NOT NULL, part of the key, computed.
                    bool catalog = table.StartsWith("sys.", StringComparison.Ordinal) || table.StartsWith("INFORMATION_SCHEMA.", StringComparison.Ordinal);
                    facts[table] = (catalog ? new List<object[]>() : this.db.Query("SELECT name, \"notnull\", pk, hidden FROM pragma_table_xinfo(?)", table))
                        .ToDictionary(r => (string)r[0], r => r, StringComparer.OrdinalIgnoreCase);
                }

                if (table != null && facts[table].TryGetValue(origin, out object[] f))
                {
                    if (!tables.Contains(table))
                    {
                        tables.Add(table);
                    }

                    c.TableNum = tables.IndexOf(table) + 1;
                    c.BaseColumn = origin;
                    c.Nullable = (long)f[1] == 0 && !c.Identity;
                    c.Key = (long)f[2] > 0;
                    c.Computed = (long)f[3] >= 2;
                }

                columns.Add(c);
            }

            w.WriteColumns(columns);
            if (this.browse)
            {
                w.WriteBrowseInfo(tables, columns);
            }

            foreach (object[] row in rows)
            {
                w.WriteRow(columns, row.Select((v, i) => columns[i].Convert(v)).ToArray());
            }

            w.WriteDone(done, this.noCount ? (ushort)0 : TdsWriter.DoneCount, TdsWriter.CmdSelect, rows.Count);
        }

        /// <summary>
        /// A query answered from values worked out here (RESTORE HEADERONLY and the like).
        /// </summary>
        private void WriteValues(TdsWriter w, byte done, string[] names, object[] values)
        {
            var args = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++)
            {
                args["@v" + i] = values[i];
            }

            string sql = "SELECT " + string.Join(", ", names.Select((n, i) => "@v" + i + " AS " + Quote(n)));
            using (var st = this.db.Prepare(sql, args))
            {
                this.WriteResult(st, w, done);
            }
        }

        private void CreateDatabase(string name)
        {
            if (this.server.DatabaseNames().Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                throw new SqlError(1801, 16, "Database '" + name + "' already exists. Choose a different database name.");
            }

            using (var created = new SqliteDb(this.server.DatabaseFile(name), true))
            {
                created.Execute("CREATE TABLE IF NOT EXISTS __identity (name TEXT PRIMARY KEY COLLATE NOCASE, value INTEGER)");
            }
        }

        private void DropDatabase(string name)
        {
            if (SystemDatabases.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                throw new SqlError(3708, 16, "Cannot drop the database '" + name + "' because it is a system database.");
            }

            if (!this.server.DatabaseNames().Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                throw new SqlError(3701, 11, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            }

            bool inUse = false;
            this.server.ForEachSession(other => string.Equals(other.Database, name, StringComparison.OrdinalIgnoreCase), other => inUse = true);
            if (inUse)
            {
                throw new SqlError(3702, 16, "Cannot drop database \"" + name + "\" because it is currently in use.");
            }

            File.Delete(this.server.DatabaseFile(name));
        }

        private void CreateTable(List<Token> s)
        {
            string sql = SqlTranslator.CreateTable(s, this.Context(), out string table, out string identity);
            this.db.Execute(sql);
            this.db.Execute("INSERT OR REPLACE INTO __identity (name, value) VALUES (?, 0)", table);
            if (identity != null)
            {
                // IDENTITY: a row inserted without the column takes the table's next number,
                // 1, 2, 3 and so on; numbers are not reused.
                string t = Quote(table), c = Quote(identity), n = "'" + table.Replace("'", "''") + "'";
                // Numbering here always starts at 1 and steps by 1, whatever seed and increment
                // the column declares. An explicit value is accepted without IDENTITY_INSERT,
                // which SQL Server would refuse, and a larger explicit value moves the counter up:
                // after 1, 2 and an explicit 10, the next generated value is 11.
                this.db.Execute("CREATE TRIGGER " + Quote("__identity_" + table) + " AFTER INSERT ON " + t + " FOR EACH ROW BEGIN "
                    + "UPDATE __identity SET value = CASE WHEN NEW." + c + " IS NULL THEN value + 1 ELSE max(value, NEW." + c + ") END WHERE name = " + n + "; "
                    + "UPDATE " + t + " SET " + c + " = (SELECT value FROM __identity WHERE name = " + n + ") WHERE rowid = NEW.rowid AND NEW." + c + " IS NULL; END");
            }

            this.RoundingTriggers(table, true);
        }

        /// <summary>
        /// DECIMAL(p,s) keeps s places: a value written with more is rounded, as SQL Server does
        /// (12.345 into DECIMAL(15,2) is kept as 12.35). Triggers do it after INSERT and UPDATE.
        /// </summary>
        private void RoundingTriggers(string table, bool create)
        {
            string t = Quote(table), name = "__round_" + table;
            this.db.Execute("DROP TRIGGER IF EXISTS " + Quote(name));
            this.db.Execute("DROP TRIGGER IF EXISTS " + Quote(name + "_update"));
            var columns = new List<string>();
            var sets = new List<string>();
            foreach (object[] c in this.db.Query("SELECT name, type FROM pragma_table_info(?)", table))
            {
                ColumnInfo info = ColumnInfo.FromDeclaredType((string)c[1]);
                if (info != null && info.Kind == SqlKind.Decimal)
                {
                    columns.Add(Quote((string)c[0]));
                    sets.Add(Quote((string)c[0]) + " = round(" + Quote((string)c[0]) + ", " + info.Scale + ")");
                }
            }

            if (create && columns.Count > 0)
            {
                string body = " FOR EACH ROW BEGIN UPDATE " + t + " SET " + string.Join(", ", sets) + " WHERE rowid = NEW.rowid; END";
                this.db.Execute("CREATE TRIGGER " + Quote(name) + " AFTER INSERT ON " + t + body);
                this.db.Execute("CREATE TRIGGER " + Quote(name + "_update") + " AFTER UPDATE OF " + string.Join(", ", columns) + " ON " + t + body);
            }
        }

        private void DropTable(List<Token> s)
        {
            bool ifExists = s.Count > 3 && s[2].IsWord("IF") && s[3].IsWord("EXISTS");
            foreach (List<Token> name in SqlTranslator.SplitCommas(s, ifExists ? 4 : 2, s.Count))
            {
                string table = this.TableName(name[name.Count - 1].Value, ifExists ? 0 : 3701, "Cannot drop the table '{0}', because it does not exist or you do not have permission.");
                if (table != null)
                {
                    this.db.Execute("DROP TABLE " + Quote(table));
                    this.db.Execute("DELETE FROM __identity WHERE name = ?", table);
                }
            }
        }

        /// <summary>DROP INDEX name ON table, or DROP INDEX table.name.</summary>
        private void DropIndex(List<Token> s)
        {
            int on = s.FindIndex(x => x.IsWord("ON"));
            string index = on > 0 ? s[on - 1].Value : s[s.Count - 1].Value;
            string table = on > 0 ? s[s.Count - 1].Value : s[2].Value;
            if (this.db.Query("SELECT 1 FROM sqlite_master WHERE type = 'index' AND name = ? COLLATE NOCASE AND tbl_name = ? COLLATE NOCASE", index, table).Count == 0)
            {
                bool key = this.Constraints(table).Any(c => c.Kind == "PK" && c.Name.Equals(index, StringComparison.OrdinalIgnoreCase));
                throw key
                    ? new SqlError(3723, 16, "An explicit DROP INDEX is not allowed on index '" + table + "." + index + "'. It is being used for PRIMARY KEY constraint enforcement.")
                    : new SqlError(3703, 11, "Cannot drop the index '" + table + "." + index + "', because it does not exist or you do not have permission.");
            }

            this.db.Execute("DROP INDEX " + Quote(index));
        }

        /// <summary>
        /// ALTER TABLE: ADD column, DROP COLUMN, ADD and DROP of DEFAULT constraints (written
        /// into the table's stored definition) and of PRIMARY KEY constraints (the table rebuilt
        /// with its rows).
        /// </summary>
        private void AlterTable(List<Token> s)
        {
            string table = this.TableName(s[2].Value, 4902, "Cannot find the object \"{0}\" because it does not exist or you do not have permissions.");
            bool add = s[3].IsWord("ADD"), drop = s[3].IsWord("DROP");
            if (add && s[4].IsWord("CONSTRAINT") && s[6].IsWord("DEFAULT"))
            {
                int forAt = s.FindLastIndex(x => x.IsWord("FOR"));
                string column = s[forAt + 1].Value;
                List<Token> value = s.GetRange(7, forAt - 7);
                this.EditTable(table, defs =>
                {
                    List<Token> def = defs.Find(d => d[0].Value.Equals(column, StringComparison.OrdinalIgnoreCase))
                        ?? throw new SqlError(1752, 16, "Column '" + column + "' in table '" + table + "' is invalid for creating a default constraint.");
                    if (def.Any(x => x.IsWord("DEFAULT")))
                    {
                        throw new SqlError(1781, 16, "Column already has a DEFAULT bound to it.");
                    }

                    int at = def.Count > 2 && def[2].IsSymbol("(") ? SqlTranslator.Close(def, 2) + 1 : 2;
                    while (at < def.Count && def[at].IsWord("IDENTITY", "MAX"))
                    {
                        at++;
                    }

                    def.InsertRange(at, SqlTranslator.Tokenize("CONSTRAINT " + new Token(TokenKind.Name, s[5].Value) + " DEFAULT (" + SqlTranslator.Translate(value, this.Context()) + ")"));
                });
            }
            else if (add && s[4].IsWord("CONSTRAINT") && s[6].IsWord("PRIMARY"))
            {
                if (this.Constraints(table).Any(c => c.Kind == "PK"))
                {
                    throw new SqlError(1779, 16, "Table '" + table + "' already has a primary key defined on it.");
                }

                int open = s.FindIndex(x => x.IsSymbol("("));
                IEnumerable<Token> columns = SqlTranslator.SplitCommas(s, open + 1, SqlTranslator.Close(s, open)).Select(SqlTranslator.KeyColumn).ToList();
                string key = "CONSTRAINT " + new Token(TokenKind.Name, s[5].Value) + " PRIMARY KEY (" + string.Join(", ", columns) + ")";
                this.EditTable(table, defs => defs.Add(SqlTranslator.Tokenize(key)), true);
            }
            else if (drop && s[4].IsWord("CONSTRAINT"))
            {
                string name = s[5].Value;
                var constraint = this.Constraints(table).Find(c => (c.Kind == "D" || c.Kind == "PK") && c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (constraint.Name == null)
                {
                    throw new SqlError(3728, 16, "'" + name + "' is not a constraint.");
                }

                if (constraint.Kind == "PK")
                {
                    this.EditTable(table, defs =>
                    {
                        // A table's key is a definition of its own; a column's is CONSTRAINT name
                        // PRIMARY KEY among the column's other constraints.
                        foreach (List<Token> def in defs.ToList())
                        {
                            int at = Enumerable.Range(0, Math.Max(0, def.Count - 1)).Where(i => def[i].IsWord("CONSTRAINT") && def[i + 1].Value.Equals(name, StringComparison.OrdinalIgnoreCase)).DefaultIfEmpty(-1).First();
                            if (at == 0)
                            {
                                defs.Remove(def);
                            }
                            else if (at > 0)
                            {
                                def.RemoveRange(at, 4);
                            }
                        }
                    }, true);
                    return;
                }

                this.EditTable(table, defs =>
                {
                    foreach (List<Token> def in defs)
                    {
                        int at = def.FindIndex(x => x.IsWord("CONSTRAINT"));
                        if (at > 0 && def[at + 1].Value.Equals(name, StringComparison.OrdinalIgnoreCase) && def[at + 2].IsWord("DEFAULT"))
                        {
                            def.RemoveRange(at, SqlTranslator.Close(def, at + 3) - at + 1);
                        }
                    }
                });
            }
            else if (drop && s[4].IsWord("COLUMN"))
            {
                string column = s[5].Value;
                if (this.db.Query("SELECT 1 FROM pragma_table_xinfo(?) WHERE name = ? COLLATE NOCASE", table, column).Count == 0)
                {
                    throw new SqlError(4924, 16, "ALTER TABLE DROP COLUMN failed because column '" + column + "' does not exist in table '" + table + "'.");
                }

                this.RoundingTriggers(table, false);
                this.db.Execute("ALTER TABLE " + Quote(table) + " DROP COLUMN " + Quote(column));
                this.RoundingTriggers(table, true);
            }
            else if (add)
            {
                this.db.Execute("ALTER TABLE " + Quote(table) + " ADD COLUMN " + SqlTranslator.ColumnDefinition(s.Skip(s[4].IsWord("COLUMN") ? 5 : 4).ToList(), table, this.Context(), out _));
                this.RoundingTriggers(table, true);
            }
            else
            {
                // ALTER TABLE ... ALTER COLUMN, which SQL Server carries out, lands here and fails
                // with 50000.
                throw new SqlError(50000, 16, "ALTER TABLE " + string.Join(" ", s.Skip(3).Take(2).Select(x => x.Value)) + " is not supported by the SQL Server stand-in.");
            }
        }

        /// <summary>
        /// Rewrites a table's stored CREATE TABLE (SQLite's documented way to change a default);
        /// with rebuild, a change SQLite can't make in place (a primary key added or dropped).
        /// </summary>
        private void EditTable(string table, Action<List<List<Token>>> edit, bool rebuild = false)
        {
            string sql = (string)this.db.Query("SELECT sql FROM sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE", table)[0][0];
            List<Token> t = SqlTranslator.Tokenize(sql);
            int open = t.FindIndex(x => x.IsSymbol("("));
            List<List<Token>> defs = SqlTranslator.SplitCommas(t, open + 1, SqlTranslator.Close(t, open));
            edit(defs);
            string definition = " (" + string.Join(", ", defs.Select(SqlTranslator.Join)) + ")";
            if (rebuild)
            {
                this.RebuildTable(table, definition);
                return;
            }

            string changed = "CREATE TABLE " + Quote(table) + definition;
            long version = (long)this.db.Query("PRAGMA schema_version")[0][0];
            this.db.Execute("PRAGMA writable_schema = ON");
            this.db.Execute("UPDATE sqlite_master SET sql = ? WHERE type = 'table' AND name = ? COLLATE NOCASE", changed, table);
            this.db.Execute("PRAGMA schema_version = " + (version + 1));
            this.db.Execute("PRAGMA writable_schema = OFF");
        }

        /// <summary>
        /// Gives a table a new definition: a new table of that definition takes the rows, the old
        /// one goes, and the new one takes its name, indexes and triggers. Nothing changes when a
        /// row breaks the new definition.
        /// </summary>
        private void RebuildTable(string table, string definition)
        {
            List<string> dependents = this.db.Query("SELECT sql FROM sqlite_master WHERE type IN ('index', 'trigger') AND tbl_name = ? COLLATE NOCASE AND sql IS NOT NULL", table).Select(r => (string)r[0]).ToList();
            string rebuilt = "__rebuild_" + table;
            this.db.Execute("SAVEPOINT rebuild");
            try
            {
                this.db.Execute("CREATE TABLE " + Quote(rebuilt) + definition);
                string columns = string.Join(", ", this.db.Query("SELECT name FROM pragma_table_xinfo(?) WHERE hidden = 0", table).Select(r => Quote((string)r[0])));
                this.db.Execute("INSERT INTO " + Quote(rebuilt) + " (" + columns + ") SELECT " + columns + " FROM " + Quote(table));
                this.db.Execute("DROP TABLE " + Quote(table));
                this.db.Execute("ALTER TABLE " + Quote(rebuilt) + " RENAME TO " + Quote(table));
                dependents.ForEach(dependent => this.db.Execute(dependent));
                this.db.Execute("RELEASE rebuild");
            }
            catch (Exception)
            {
                this.db.Execute("ROLLBACK TO rebuild");
                this.db.Execute("RELEASE rebuild");
                throw;
            }
        }

        /// <summary>
        /// The named constraints of a table, from its stored definition: PK (primary key),
        /// UQ (unique) and D (default, with its column and definition).
        /// </summary>
        private List<(string Kind, string Name, string Column, string Definition)> Constraints(string table)
        {
            var list = new List<(string, string, string, string)>();
            List<object[]> rows = this.db.Query("SELECT sql FROM sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE", table);
            if (rows.Count == 0)
            {
                return list;
            }

            List<Token> t = SqlTranslator.Tokenize((string)rows[0][0]);
            int open = t.FindIndex(x => x.IsSymbol("("));
            foreach (List<Token> def in SqlTranslator.SplitCommas(t, open + 1, SqlTranslator.Close(t, open)))
            {
                for (int i = 0; i + 2 < def.Count; i++)
                {
                    if (!def[i].IsWord("CONSTRAINT"))
                    {
                        continue;
                    }

                    string kind = def[i + 2].IsWord("PRIMARY") ? "PK" : def[i + 2].IsWord("UNIQUE") ? "UQ" : "D";
                    string definition = kind == "D" ? SqlTranslator.Join(def.GetRange(i + 3, SqlTranslator.Close(def, i + 3) - i - 2)) : null;
                    list.Add((kind, def[i + 1].Value, def[0].IsWord("CONSTRAINT") ? null : def[0].Value, definition));
                }
            }

            return list;
        }

        /// <summary>
        /// A table's name as stored; an error with number and text ({0} the name) when there is
        /// none (null when number is 0).
        /// </summary>
        private string TableName(string name, int number, string message)
        {
            List<object[]> rows = this.db.Query("SELECT name FROM sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE", name);
            if (rows.Count == 0 && number != 0)
            {
                throw new SqlError(number, number == 3701 ? 11 : 16, string.Format(CultureInfo.InvariantCulture, message, name));
            }

            return rows.Count == 0 ? null : (string)rows[0][0];
        }

        /// <summary>
        /// BACKUP DATABASE name TO DISK = 'file': a copy of the database's file.
        /// </summary>
        private void Backup(List<Token> s)
        {
            string name = s[2].Value;
            string file = LocalPath(s.First(x => x.Kind == TokenKind.String).Value);
            // An existing file is deleted and replaced here, while SQL Server by default (NOINIT)
            // appends the new backup set to it.
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            SqliteDb source = name.Equals(this.database, StringComparison.OrdinalIgnoreCase) ? this.db : this.OpenDatabase(name);
            try
            {
                source.Execute("VACUUM INTO ?", file);
            }
            finally
            {
                if (source != this.db)
                {
                    source.Dispose();
                }
            }
        }

        /// <summary>
        /// RESTORE HEADERONLY and FILELISTONLY describe a backup file (one backup set, one data
        /// file); RESTORE DATABASE name FROM DISK = 'file' copies it over the database.
        /// </summary>
        private void Restore(List<Token> s, Dictionary<string, object> args, TdsWriter w, byte done)
        {
            string file = LocalPath(s.First(x => x.Kind == TokenKind.String).Value);
            if (!File.Exists(file))
            {
                throw new SqlError(3201, 16, "Cannot open backup device '" + file + "'. Operating system error 2(The system cannot find the file specified.).");
            }

            string logical = Path.GetFileNameWithoutExtension(file);
            var info = new FileInfo(file);
            if (s[1].IsWord("HEADERONLY"))
            {
                // Only five of the many columns SQL Server returns for RESTORE HEADERONLY are
                // given, and the backup is always reported as one full database backup at position
                // 1.
                this.WriteValues(w, done, new[] { "BackupName", "BackupType", "Position", "DatabaseName", "BackupFinishDate" }, new object[] { logical, 1L, 1L, logical, SqlValues.FormatDateTime(info.LastWriteTime) });
                return;
            }

            if (s[1].IsWord("FILELISTONLY"))
            {
                // Only the data file is listed here, with the backup file's own length as its
                // size; SQL Server also lists the log file.
                this.WriteValues(w, done, new[] { "LogicalName", "PhysicalName", "Type", "FileGroupName", "Size", "UniqueId" }, new object[] { logical, file, "D", "PRIMARY", info.Length, FileGuid(file) });
                return;
            }

            string name = s[2].Value;
            if (!this.server.DatabaseNames().Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                this.CreateDatabase(name);
            }

            SqliteDb target = name.Equals(this.database, StringComparison.OrdinalIgnoreCase) ? this.db : this.OpenDatabase(name);
            try
            {
                target.CopyFrom(file);
            }
            finally
            {
                if (target != this.db)
                {
                    target.Dispose();
                }
            }

            w.WriteDone(done, 0, 0, 0);
        }

        /// <summary>DBCC SHRINKDATABASE (VACUUM) and DBREINDEX (REINDEX); others do nothing.</summary>
        private void Dbcc(List<Token> s)
        {
            string argument = s.Count > 3 ? s[3].Value : null;
            if (s[1].IsWord("DBREINDEX"))
            {
                string table = this.TableName(argument, 2501, "Cannot find a table or object with the name \"{0}\". Check the system catalog.");
                this.db.Execute("REINDEX " + Quote(table));
            }
            else if (s[1].IsWord("SHRINKDATABASE") && argument != null)
            {
                SqliteDb target = argument.Equals(this.database, StringComparison.OrdinalIgnoreCase) ? this.db : this.OpenDatabase(argument);
                target.Execute("VACUUM");
                if (target != this.db)
                {
                    target.Dispose();
                }
            }
        }

        /// <summary>
        /// EXEC sp_executesql N'statement', N'declarations', @name = value, ...
        /// </summary>
        private void Exec(List<Token> s, Dictionary<string, object> args, TdsWriter w, byte done)
        {
            // sp_executesql is the only procedure here; any other name, system procedures
            // included, fails with 2812, though SQL Server would run it.
            if (!s[1].Value.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                throw new SqlError(2812, 16, "Could not find stored procedure '" + s[1].Value + "'.");
            }

            List<List<Token>> parts = SqlTranslator.SplitCommas(s, 2, s.Count);
            var inner = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (List<Token> p in parts.Skip(2))
            {
                Token value = p[p.Count - 1];
                inner[p[0].Value] = value.Kind == TokenKind.Variable ? (args != null && args.TryGetValue(value.Value, out object v) ? v : null)
                    : value.Kind == TokenKind.String ? value.Value
                    : value.Kind == TokenKind.Number ? (object)decimal.Parse(value.Value, CultureInfo.InvariantCulture)
                    : null;
            }

            this.ExecuteBatch(parts[0][0].Value, inner, w, done);
        }

        /// <summary>
        /// A Windows path as the local file system has it (backslashes and drive letter go), as
        /// MONO_IOMAP does for the managed side.
        /// </summary>
        private static string LocalPath(string path)
        {
            if (Path.DirectorySeparatorChar == '/')
            {
                path = Regex.Replace(path.Replace('\\', '/'), "^[A-Za-z]:", string.Empty);
            }

            return path;
        }

        /// <summary>
        /// The GUID is an MD5 hash of the lowercased name, so the same name always gives the same
        /// GUID, even for a database dropped and created again. SQL Server assigns each file a new
        /// unique GUID.
        /// </summary>
        private static string FileGuid(string name)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant()))).ToString().ToUpperInvariant();
            }
        }

        private static string Quote(string name) => new Token(TokenKind.Name, name).ToString();

        /// <summary>
        /// A SQLite failure as SQL Server reports the same failure.
        /// </summary>
        private SqlError Map(SqliteException e, List<Token> s)
        {
            string m = e.Message;
            Match match;
            if (e.Code == 2067 || e.Code == 1555)
            {
                match = Regex.Match(m, "index '([^']+)'");
                if (match.Success)
                {
                    string table = Convert.ToString(this.db.Query("SELECT tbl_name FROM sqlite_master WHERE name = ?", match.Groups[1].Value).FirstOrDefault()?[0]);
                    // These messages leave out the duplicate key value that SQL Server appends to
                    // errors 2601 and 2627.
                    return new SqlError(2601, 14, "Cannot insert duplicate key row in object 'dbo." + table + "' with unique index '" + match.Groups[1].Value + "'.");
                }

                string keyTable = Regex.Match(m, @"failed: ([^.]+)\.").Groups[1].Value;
                string kind = e.Code == 1555 ? "PK" : "UQ";
                string constraint = this.Constraints(keyTable).FirstOrDefault(c => c.Kind == kind).Name ?? (kind + "__" + keyTable);
                return new SqlError(2627, 14, "Violation of " + (e.Code == 1555 ? "PRIMARY KEY" : "UNIQUE KEY") + " constraint '" + constraint + "'. Cannot insert duplicate key in object 'dbo." + keyTable + "'.");
            }

            if ((match = Regex.Match(m, @"NOT NULL constraint failed: ([^.]+)\.(.+)")).Success)
            {
                return new SqlError(515, 16, "Cannot insert the value NULL into column '" + match.Groups[2].Value + "', table '" + this.database + ".dbo." + match.Groups[1].Value + "'; column does not allow nulls. " + (s[0].IsWord("UPDATE") ? "UPDATE" : "INSERT") + " fails.");
            }

            if ((match = Regex.Match(m, "^no such table: (?:main\\.)?(.+)$")).Success)
            {
                return new SqlError(208, 16, "Invalid object name '" + match.Groups[1].Value + "'.");
            }

            if ((match = Regex.Match(m, "^no such column: (?:.+\\.)?(.+)$")).Success)
            {
                return new SqlError(207, 16, "Invalid column name '" + match.Groups[1].Value + "'.");
            }

            if ((match = Regex.Match(m, "^ambiguous column name: (?:.+\\.)?(.+)$")).Success)
            {
                return new SqlError(209, 16, "Ambiguous column name '" + match.Groups[1].Value + "'.");
            }

            if ((match = Regex.Match(m, "^near \"(.*)\": syntax error$")).Success || (match = Regex.Match(m, "^(incomplete input)$")).Success)
            {
                return new SqlError(102, 15, "Incorrect syntax near '" + match.Groups[1].Value + "'.");
            }

            if ((match = Regex.Match(m, "^table \"?([^\"]+)\"? already exists$")).Success)
            {
                return new SqlError(2714, 16, "There is already an object named '" + match.Groups[1].Value + "' in the database.");
            }

            if ((match = Regex.Match(m, "^index \"?([^\"]+)\"? already exists$")).Success)
            {
                return new SqlError(1913, 16, "The operation failed because an index or statistics with name '" + match.Groups[1].Value + "' already exists.");
            }

            if ((match = Regex.Match(m, "^no such function: (.+)$")).Success)
            {
                return new SqlError(195, 15, "'" + match.Groups[1].Value + "' is not a recognized built-in function name.");
            }

            // Any other SQLite failure is passed on with SQLite's own text as error 50000, a
            // number SQL Server keeps for user-raised messages.
            return new SqlError(e.Code == 137 ? 137 : 50000, e.Code == 137 ? 15 : 16, m);
        }
    }
}
