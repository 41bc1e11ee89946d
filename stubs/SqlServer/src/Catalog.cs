// Stand-in for SQL Server's catalog views (sys.objects, sys.tables, sys.columns, sys.indexes,
// sys.index_columns, sys.default_constraints, sys.databases, sysdatabases, sys.master_files,
// sys.fulltext_index_columns, sys.dm_exec_requests, INFORMATION_SCHEMA.TABLES): SQLite temp tables
// of the session, filled from SQLite's own catalog whenever a statement reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SqlServer
{
    internal sealed partial class Session
    {
        /// <summary>
        /// These tables carry only some of SQL Server's columns, and sys.columns has a type_name
        /// text column where SQL Server gives system_type_id and user_type_id.
        /// </summary>
        private static readonly string[] CatalogTables =
        {
            "\"sys.objects\" (object_id INT, name NVARCHAR(128) COLLATE NOCASE, type NVARCHAR(2), type_desc NVARCHAR(60), parent_object_id INT)",
            "\"sys.tables\" (object_id INT, name NVARCHAR(128) COLLATE NOCASE, schema_id INT, type NVARCHAR(2), type_desc NVARCHAR(60))",
            "\"sys.columns\" (object_id INT, name NVARCHAR(128) COLLATE NOCASE, column_id INT, type_name NVARCHAR(128), max_length SMALLINT, precision TINYINT, scale TINYINT, is_nullable BIT, is_identity BIT, is_computed BIT, default_object_id INT)",
            "\"sys.indexes\" (object_id INT, name NVARCHAR(128) COLLATE NOCASE, index_id INT, type TINYINT, type_desc NVARCHAR(60), is_unique BIT, is_primary_key BIT, is_unique_constraint BIT)",
            "\"sys.index_columns\" (object_id INT, index_id INT, index_column_id INT, column_id INT, key_ordinal INT, is_descending_key BIT, is_included_column BIT)",
            "\"sys.default_constraints\" (object_id INT, name NVARCHAR(128) COLLATE NOCASE, parent_object_id INT, parent_column_id INT, type NVARCHAR(2), definition NVARCHAR MAX)",
            "\"sys.databases\" (name NVARCHAR(128) COLLATE NOCASE, database_id INT, create_date DATETIME, state_desc NVARCHAR(60))",
            "\"sys.sysdatabases\" (name NVARCHAR(128) COLLATE NOCASE, dbid SMALLINT, crdate DATETIME, filename NVARCHAR(260))",
            "\"sys.master_files\" (database_id INT, file_id INT, file_guid NVARCHAR(36), type TINYINT, type_desc NVARCHAR(60), name NVARCHAR(128) COLLATE NOCASE, physical_name NVARCHAR(260), state_desc NVARCHAR(60), size INT)",
            "\"sys.fulltext_index_columns\" (object_id INT, column_id INT)",
            "\"sys.dm_exec_requests\" (session_id SMALLINT, status NVARCHAR(30), command NVARCHAR(32), database_id SMALLINT, percent_complete REAL)",
            "\"INFORMATION_SCHEMA.TABLES\" (TABLE_CATALOG NVARCHAR(128) COLLATE NOCASE, TABLE_SCHEMA NVARCHAR(128) COLLATE NOCASE, TABLE_NAME NVARCHAR(128) COLLATE NOCASE, TABLE_TYPE NVARCHAR(10))",
        };

        /// <summary>
        /// Fills the catalog views afresh when the statement about to run reads them.
        /// </summary>
        private void RefreshCatalogIf(TranslationContext ctx)
        {
            if (!ctx.UsesCatalog)
            {
                return;
            }

            this.db.Execute("BEGIN");
            try
            {
                this.FillCatalog();
            }
            finally
            {
                this.db.Execute("COMMIT");
            }
        }

        private void FillCatalog()
        {
            foreach (string table in CatalogTables)
            {
                this.db.Execute("CREATE TEMP TABLE IF NOT EXISTS " + table);
                this.db.Execute("DELETE FROM temp." + table.Substring(0, table.IndexOf(" (", StringComparison.Ordinal)));
            }

            void Add(string view, params object[] values) => this.db.Execute("INSERT INTO temp.\"" + view + "\" VALUES (" + string.Join(", ", values.Select(v => "?")) + ")", values);

            List<string> names = this.server.DatabaseNames();
            for (int i = 0; i < names.Count; i++)
            {
                string file = this.server.DatabaseFile(names[i]);
                bool exists = File.Exists(file);
                // A database whose file is missing gets a fixed creation time here instead of a
                // real one.
                DateTime created = exists ? File.GetCreationTime(file) : new DateTime(2003, 4, 8, 9, 13, 36);
                Add("sys.databases", names[i], i + 1, created, "ONLINE");
                Add("sys.sysdatabases", names[i], i + 1, created, file);
                // Each database lists only one ROWS file here; SQL Server also lists its log file.
                Add("sys.master_files", i + 1, 1, FileGuid(names[i]), 0, "ROWS", names[i], file, "ONLINE", exists ? new FileInfo(file).Length / 8192 : 0);
            }

            for (int i = 0; i < SqlTranslator.CatalogViews.Length; i++)
            {
                // Catalog views are listed in sys.objects here, whereas SQL Server keeps system
                // objects out of sys.objects and in sys.system_objects.
                Add("sys.objects", -(i + 1), SqlTranslator.CatalogViews[i], "V", "VIEW", 0);
            }

            foreach (object[] table in this.db.Query("SELECT rowid, name FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_%' ESCAPE '\\'"))
            {
                long id = (long)table[0];
                string name = (string)table[1];
                Add("sys.objects", id, name, "U", "USER_TABLE", 0);
                Add("sys.tables", id, name, 1, "U", "USER_TABLE");
                Add("INFORMATION_SCHEMA.TABLES", this.database, "dbo", name, "BASE TABLE");
                var constraints = this.Constraints(name);
                var columnIds = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
                foreach (object[] c in this.db.Query("SELECT cid, name, type, \"notnull\", hidden FROM pragma_table_xinfo(?)", name))
                {
                    long columnId = (long)c[0] + 1;
                    string column = (string)c[1];
                    columnIds[column] = columnId;
                    ColumnInfo info = ColumnInfo.FromDeclaredType((string)c[2]) ?? new ColumnInfo();
                    var dflt = constraints.FirstOrDefault(k => k.Kind == "D" && column.Equals(k.Column, StringComparison.OrdinalIgnoreCase));
                    long defaultId = dflt.Name == null ? 0 : (id * 1000) + columnId;
                    // Every kind not named gets 4 bytes, so DECIMAL columns show 4 where SQL
                    // Server gives 5, 9, 13 or 17 depending on precision.
                    int maxLength = info.Kind == SqlKind.NVarChar ? (info.Size < 0 ? -1 : info.Size * 2) : info.Kind == SqlKind.BigInt || info.Kind == SqlKind.Float || info.Kind == SqlKind.DateTime ? 8 : info.Kind == SqlKind.Bit ? 1 : 4;
                    Add("sys.columns", id, column, columnId, ((string)c[2]).Split(' ', '(')[0].ToLowerInvariant(), maxLength, info.Precision, info.Scale, (long)c[3] == 0 && !info.Identity, info.Identity, (long)c[4] >= 2, defaultId);
                    if (dflt.Name != null)
                    {
                        Add("sys.default_constraints", defaultId, dflt.Name, id, columnId, "D", dflt.Definition);
                        Add("sys.objects", defaultId, dflt.Name, "D", "DEFAULT_CONSTRAINT", id);
                    }
                }

                int nextIndexId = 2;
                foreach (object[] index in this.db.Query("SELECT name, \"unique\", origin FROM pragma_index_list(?) ORDER BY origin <> 'pk', name", name))
                {
                    string indexName = (string)index[0], origin = (string)index[2];
                    bool primary = origin == "pk", uniqueKey = origin == "u";
                    List<string> columns = origin == "c"
                        ? SqlTranslator.IndexColumns((string)this.db.Query("SELECT sql FROM sqlite_master WHERE type = 'index' AND name = ?", indexName)[0][0])
                        : this.db.Query("SELECT name FROM pragma_index_info(?) ORDER BY seqno", indexName).Select(r => (string)r[0]).ToList();
                    if (origin != "c")
                    {
                        indexName = constraints.FirstOrDefault(k => k.Kind == (primary ? "PK" : "UQ")).Name ?? (primary ? "PK__" : "UQ__") + name;
                        Add("sys.objects", (id * 1000) + 999 - nextIndexId, indexName, primary ? "PK" : "UQ", primary ? "PRIMARY_KEY_CONSTRAINT" : "UNIQUE_CONSTRAINT", id);
                    }

                    int indexId = primary ? 1 : nextIndexId++;
                    Add("sys.indexes", id, indexName, indexId, primary ? 1 : 2, primary ? "CLUSTERED" : "NONCLUSTERED", (long)index[1] == 1, primary, uniqueKey);
                    for (int k = 0; k < columns.Count; k++)
                    {
                        // Keys are always reported as ascending and never as included here,
                        // whatever the index declares.
                        Add("sys.index_columns", id, indexId, k + 1, columnIds.TryGetValue(columns[k], out long cid) ? cid : 0, k + 1, false, false);
                    }
                }
            }
        }
    }
}
