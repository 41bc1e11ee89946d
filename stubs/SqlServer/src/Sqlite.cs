// Stand-in for SQL Server's storage engine: a thin binding to the SQLite library
// (libsqlite3.so.0, which Debian's mono-complete brings in) that keeps each database of the
// stand-in in one file, and the T-SQL functions the project's SQL calls, registered on every
// connection as SQLite functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace SqlServer
{
    /// <summary>
    /// A failed SQLite call. Code is SQLite's extended result code (2067 a unique index, 1555 a
    /// primary key, 1299 a NOT NULL column).
    /// </summary>
    internal class SqliteException : Exception
    {
        public int Code { get; }

        public SqliteException(int code, string message) : base(message)
        {
            this.Code = code;
        }
    }

    /// <summary>
    /// One open SQLite database. Each session thread opens its own.
    /// </summary>
    internal sealed class SqliteDb : IDisposable
    {
        private const string Lib = "libsqlite3.so.0";
        private const int SQLITE_ROW = 100;
        private const int SQLITE_DONE = 101;
        private const int SQLITE_UTF8 = 1;
        private const int SQLITE_DETERMINISTIC = 0x800;

        public IntPtr Handle;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeFunction(IntPtr context, int argc, IntPtr argv);

        [DllImport(Lib)] private static extern int sqlite3_open_v2(byte[] filename, out IntPtr db, int flags, IntPtr vfs);
        [DllImport(Lib)] private static extern int sqlite3_close_v2(IntPtr db);
        [DllImport(Lib)] private static extern int sqlite3_extended_result_codes(IntPtr db, int onoff);
        [DllImport(Lib)] private static extern int sqlite3_busy_timeout(IntPtr db, int ms);
        [DllImport(Lib)] private static extern IntPtr sqlite3_errmsg16(IntPtr db);
        [DllImport(Lib)] private static extern int sqlite3_extended_errcode(IntPtr db);
        [DllImport(Lib)] private static extern int sqlite3_changes(IntPtr db);
        [DllImport(Lib)] private static extern long sqlite3_last_insert_rowid(IntPtr db);
        [DllImport(Lib, CharSet = CharSet.Unicode)] private static extern int sqlite3_prepare16_v2(IntPtr db, string sql, int nBytes, out IntPtr stmt, IntPtr tail);
        [DllImport(Lib)] private static extern int sqlite3_finalize(IntPtr stmt);
        [DllImport(Lib)] private static extern int sqlite3_step(IntPtr stmt);
        [DllImport(Lib)] private static extern int sqlite3_column_count(IntPtr stmt);
        [DllImport(Lib)] private static extern IntPtr sqlite3_column_name16(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern IntPtr sqlite3_column_decltype16(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern IntPtr sqlite3_column_table_name16(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern IntPtr sqlite3_column_origin_name16(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern int sqlite3_column_type(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern long sqlite3_column_int64(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern double sqlite3_column_double(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern IntPtr sqlite3_column_text16(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern IntPtr sqlite3_column_blob(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern int sqlite3_column_bytes(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern int sqlite3_column_bytes16(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern int sqlite3_bind_parameter_count(IntPtr stmt);
        [DllImport(Lib)] private static extern IntPtr sqlite3_bind_parameter_name(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern int sqlite3_bind_null(IntPtr stmt, int i);
        [DllImport(Lib)] private static extern int sqlite3_bind_int64(IntPtr stmt, int i, long value);
        [DllImport(Lib)] private static extern int sqlite3_bind_double(IntPtr stmt, int i, double value);
        [DllImport(Lib, CharSet = CharSet.Unicode)] private static extern int sqlite3_bind_text16(IntPtr stmt, int i, string value, int nBytes, IntPtr destructor);
        [DllImport(Lib)] private static extern int sqlite3_bind_blob(IntPtr stmt, int i, byte[] value, int nBytes, IntPtr destructor);
        [DllImport(Lib)] private static extern int sqlite3_create_function_v2(IntPtr db, byte[] name, int nArg, int textRep, IntPtr app, NativeFunction func, IntPtr step, IntPtr final, IntPtr destroy);
        [DllImport(Lib)] private static extern int sqlite3_value_type(IntPtr value);
        [DllImport(Lib)] private static extern long sqlite3_value_int64(IntPtr value);
        [DllImport(Lib)] private static extern double sqlite3_value_double(IntPtr value);
        [DllImport(Lib)] private static extern IntPtr sqlite3_value_text16(IntPtr value);
        [DllImport(Lib)] private static extern int sqlite3_value_bytes16(IntPtr value);
        [DllImport(Lib)] private static extern void sqlite3_result_null(IntPtr context);
        [DllImport(Lib)] private static extern void sqlite3_result_int64(IntPtr context, long value);
        [DllImport(Lib)] private static extern void sqlite3_result_double(IntPtr context, double value);
        [DllImport(Lib, CharSet = CharSet.Unicode)] private static extern void sqlite3_result_text16(IntPtr context, string value, int nBytes, IntPtr destructor);
        [DllImport(Lib, CharSet = CharSet.Unicode)] private static extern void sqlite3_result_error16(IntPtr context, string message, int nBytes);
        [DllImport(Lib)] private static extern IntPtr sqlite3_backup_init(IntPtr dest, byte[] destName, IntPtr source, byte[] sourceName);
        [DllImport(Lib)] private static extern int sqlite3_backup_step(IntPtr backup, int pages);
        [DllImport(Lib)] private static extern int sqlite3_backup_finish(IntPtr backup);

        private static readonly IntPtr Transient = new IntPtr(-1);

        /// <summary>The T-SQL functions, by name and argument count (-1 any), kept alive here for SQLite.</summary>
        private static readonly List<(string Name, int Args, NativeFunction Function)> Functions = new List<(string, int, NativeFunction)>
        {
            ("getutcdate", 0, Wrap(a => SqlValues.FormatDateTime(DateTime.UtcNow))),
            ("sysutcdatetime", 0, Wrap(a => SqlValues.FormatDateTime(DateTime.UtcNow))),
            ("getdate", 0, Wrap(a => SqlValues.FormatDateTime(DateTime.Now))),
            ("dateadd", 3, Wrap(DateAdd)),
            ("datediff", 3, Wrap(DateDiff)),
            ("isnumeric", 1, Wrap(a => a[0] is long || a[0] is double || (a[0] is string s && double.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out _)) ? 1L : 0L)),
            ("charindex", 2, Wrap(a => CharIndex(a, 1))),
            ("charindex", 3, Wrap(a => CharIndex(a, Convert.ToInt64(a[2])))),
            ("len", 1, Wrap(a => a[0] == null ? null : (object)(long)SqlValues.ToText(a[0]).TrimEnd(' ').Length)),
            ("concat", -1, Wrap(a =>
            {
                // CONCAT is registered for any number of arguments, so a call with one argument or
                // none runs and returns the joined text. SQL Server instead raises an error when
                // CONCAT is given fewer than two arguments.
                var sb = new StringBuilder();
                foreach (object o in a)
                {
                    sb.Append(o == null ? string.Empty : SqlValues.ToText(o));
                }

                return sb.ToString();
            })),
        };

        /// <summary>
        /// Opens the database file, creating it when create is set.
        /// </summary>
        public SqliteDb(string path, bool create = false)
        {
            this.Check(sqlite3_open_v2(Encoding.UTF8.GetBytes(path + "\0"), out this.Handle, 0x02 | (create ? 0x04 : 0) | 0x10000, IntPtr.Zero));
            sqlite3_extended_result_codes(this.Handle, 1);
            sqlite3_busy_timeout(this.Handle, 30000);
            foreach (var f in Functions)
            {
                sqlite3_create_function_v2(this.Handle, Encoding.UTF8.GetBytes(f.Name + "\0"), f.Args, SQLITE_UTF8 | SQLITE_DETERMINISTIC, IntPtr.Zero, f.Function, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
        }

        public int Changes => sqlite3_changes(this.Handle);

        public long LastInsertRowId => sqlite3_last_insert_rowid(this.Handle);

        /// <summary>
        /// Prepares one statement. Its parameters take values by name (@p1) from args.
        /// </summary>
        public Statement Prepare(string sql, IDictionary<string, object> args = null)
        {
            this.Check(sqlite3_prepare16_v2(this.Handle, sql, -1, out IntPtr stmt, IntPtr.Zero));
            var statement = new Statement(this, stmt);
            int count = sqlite3_bind_parameter_count(stmt);
            for (int i = 1; i <= count; i++)
            {
                string name = Marshal.PtrToStringAnsi(sqlite3_bind_parameter_name(stmt, i));
                object value = null;
                if (name != null && (args == null || !args.TryGetValue(name, out value)))
                {
                    statement.Dispose();
                    throw new SqliteException(137, "Must declare the scalar variable \"" + name + "\".");
                }

                statement.Bind(i, value);
            }

            return statement;
        }

        /// <summary>
        /// Runs a statement with positional ? parameters and returns its rows.
        /// </summary>
        public List<object[]> Query(string sql, params object[] args)
        {
            var rows = new List<object[]>();
            this.Check(sqlite3_prepare16_v2(this.Handle, sql, -1, out IntPtr stmt, IntPtr.Zero));
            using (var statement = new Statement(this, stmt))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    statement.Bind(i + 1, args[i]);
                }

                while (statement.Step())
                {
                    var row = new object[statement.ColumnCount];
                    for (int c = 0; c < row.Length; c++)
                    {
                        row[c] = statement.Value(c);
                    }

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// Runs one or more statements that return nothing.
        /// </summary>
        public void Execute(string sql, params object[] args)
        {
            this.Query(sql, args);
        }

        /// <summary>
        /// Copies the whole of the database in sourceFile over this one (SQLite's online backup).
        /// </summary>
        public void CopyFrom(string sourceFile)
        {
            using (var source = new SqliteDb(sourceFile))
            {
                byte[] main = Encoding.UTF8.GetBytes("main\0");
                IntPtr backup = sqlite3_backup_init(this.Handle, main, source.Handle, main);
                if (backup == IntPtr.Zero)
                {
                    this.Check(sqlite3_extended_errcode(this.Handle));
                }

                int rc = sqlite3_backup_step(backup, -1);
                sqlite3_backup_finish(backup);
                if (rc != SQLITE_DONE)
                {
                    throw new SqliteException(rc, "The backup set could not be read.");
                }
            }
        }

        public void Dispose()
        {
            if (this.Handle != IntPtr.Zero)
            {
                sqlite3_close_v2(this.Handle);
                this.Handle = IntPtr.Zero;
            }
        }

        internal void Check(int rc)
        {
            if (rc != 0 && rc != SQLITE_ROW && rc != SQLITE_DONE)
            {
                string message = Marshal.PtrToStringUni(sqlite3_errmsg16(this.Handle));
                throw new SqliteException(sqlite3_extended_errcode(this.Handle), message);
            }
        }

        /// <summary>
        /// A prepared statement: its result columns and rows.
        /// </summary>
        internal sealed class Statement : IDisposable
        {
            private readonly SqliteDb db;
            private IntPtr stmt;

            public Statement(SqliteDb db, IntPtr stmt)
            {
                this.db = db;
                this.stmt = stmt;
                this.ColumnCount = sqlite3_column_count(stmt);
            }

            public int ColumnCount { get; }

            public string ColumnName(int i) => Marshal.PtrToStringUni(sqlite3_column_name16(this.stmt, i));

            public string DeclaredType(int i) => Marshal.PtrToStringUni(sqlite3_column_decltype16(this.stmt, i));

            public string TableName(int i) => Marshal.PtrToStringUni(sqlite3_column_table_name16(this.stmt, i));

            public string OriginName(int i) => Marshal.PtrToStringUni(sqlite3_column_origin_name16(this.stmt, i));

            public void Bind(int i, object value)
            {
                int rc;
                switch (value)
                {
                    case null:
                    case DBNull _:
                        rc = sqlite3_bind_null(this.stmt, i);
                        break;
                    case bool b:
                        rc = sqlite3_bind_int64(this.stmt, i, b ? 1 : 0);
                        break;
                    case byte[] bytes:
                        rc = sqlite3_bind_blob(this.stmt, i, bytes, bytes.Length, Transient);
                        break;
                    case string s:
                        rc = sqlite3_bind_text16(this.stmt, i, s, s.Length * 2, Transient);
                        break;
                    case DateTime d:
                        string text = SqlValues.FormatDateTime(d);
                        rc = sqlite3_bind_text16(this.stmt, i, text, text.Length * 2, Transient);
                        break;
                    case decimal _:
                    case double _:
                    case float _:
                        rc = sqlite3_bind_double(this.stmt, i, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                        break;
                    case Guid g:
                        string guid = g.ToString().ToUpperInvariant();
                        rc = sqlite3_bind_text16(this.stmt, i, guid, guid.Length * 2, Transient);
                        break;
                    default:
                        rc = sqlite3_bind_int64(this.stmt, i, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                        break;
                }

                this.db.Check(rc);
            }

            /// <summary>
            /// Moves to the next row: true while there is one.
            /// </summary>
            public bool Step()
            {
                int rc = sqlite3_step(this.stmt);
                this.db.Check(rc);
                return rc == SQLITE_ROW;
            }

            /// <summary>
            /// The column's value in the current row: long, double, string, byte[] or null.
            /// </summary>
            public object Value(int i)
            {
                switch (sqlite3_column_type(this.stmt, i))
                {
                    case 1:
                        return sqlite3_column_int64(this.stmt, i);
                    case 2:
                        return sqlite3_column_double(this.stmt, i);
                    case 3:
                        IntPtr text = sqlite3_column_text16(this.stmt, i);
                        return Marshal.PtrToStringUni(text, sqlite3_column_bytes16(this.stmt, i) / 2);
                    case 4:
                        IntPtr blob = sqlite3_column_blob(this.stmt, i);
                        var bytes = new byte[sqlite3_column_bytes(this.stmt, i)];
                        if (bytes.Length > 0)
                        {
                            Marshal.Copy(blob, bytes, 0, bytes.Length);
                        }

                        return bytes;
                    default:
                        return null;
                }
            }

            public void Dispose()
            {
                if (this.stmt != IntPtr.Zero)
                {
                    sqlite3_finalize(this.stmt);
                    this.stmt = IntPtr.Zero;
                }
            }
        }

        private static NativeFunction Wrap(Func<object[], object> function)
        {
            return (context, argc, argv) =>
            {
                try
                {
                    var args = new object[argc];
                    for (int i = 0; i < argc; i++)
                    {
                        IntPtr value = Marshal.ReadIntPtr(argv, i * IntPtr.Size);
                        switch (sqlite3_value_type(value))
                        {
                            case 1: args[i] = sqlite3_value_int64(value); break;
                            case 2: args[i] = sqlite3_value_double(value); break;
                            case 5: args[i] = null; break;
                            default: args[i] = Marshal.PtrToStringUni(sqlite3_value_text16(value), sqlite3_value_bytes16(value) / 2); break;
                        }
                    }

                    object result = function(args);
                    switch (result)
                    {
                        case null: sqlite3_result_null(context); break;
                        case long l: sqlite3_result_int64(context, l); break;
                        case double d: sqlite3_result_double(context, d); break;
                        default:
                            string s = result.ToString();
                            sqlite3_result_text16(context, s, s.Length * 2, Transient);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    sqlite3_result_error16(context, ex.Message, -1);
                }
            };
        }

        /// <summary>
        /// CHARINDEX(find, text[, start]): the 1-based place of find in text, 0 when absent;
        /// case-insensitive like SQL Server's default collation.
        /// </summary>
        private static object CharIndex(object[] a, long start)
        {
            if (a[0] == null || a[1] == null)
            {
                return null;
            }

            string text = SqlValues.ToText(a[1]);
            int from = (int)Math.Max(0, Math.Min(start - 1, text.Length));
            // Matching here always ignores case through an ordinal comparison. SQL Server follows
            // the collation of the input, so a case-sensitive collation would give different
            // results there.
            return (long)(text.IndexOf(SqlValues.ToText(a[0]), from, StringComparison.OrdinalIgnoreCase) + 1);
        }

        private static object DateAdd(object[] a)
        {
            if (a[1] == null || a[2] == null)
            {
                return null;
            }

            DateTime date = SqlValues.ParseDateTime(SqlValues.ToText(a[2]));
            double n = Math.Truncate(Convert.ToDouble(a[1], CultureInfo.InvariantCulture));
            switch (DatePart(a[0]))
            {
                case "year": return SqlValues.FormatDateTime(date.AddYears((int)n));
                case "quarter": return SqlValues.FormatDateTime(date.AddMonths((int)n * 3));
                case "month": return SqlValues.FormatDateTime(date.AddMonths((int)n));
                case "week": return SqlValues.FormatDateTime(date.AddDays(n * 7));
                case "hour": return SqlValues.FormatDateTime(date.AddHours(n));
                case "minute": return SqlValues.FormatDateTime(date.AddMinutes(n));
                case "second": return SqlValues.FormatDateTime(date.AddSeconds(n));
                case "millisecond": return SqlValues.FormatDateTime(date.AddMilliseconds(n));
                default: return SqlValues.FormatDateTime(date.AddDays(n));
            }
        }

        /// <summary>
        /// DATEDIFF(part, start, end): how many part boundaries lie between the two, as SQL
        /// Server counts them (a day is crossed at midnight, not after 24 hours).
        /// </summary>
        private static object DateDiff(object[] a)
        {
            if (a[1] == null || a[2] == null)
            {
                return null;
            }

            DateTime start = SqlValues.ParseDateTime(SqlValues.ToText(a[1]));
            DateTime end = SqlValues.ParseDateTime(SqlValues.ToText(a[2]));
            // The result is a long and is never range-checked. SQL Server's DATEDIFF returns int
            // and raises an overflow error once the count passes 2147483647. For example, a
            // millisecond difference over about 24.9 days fails in SQL Server but returns a value
            // here.
            switch (DatePart(a[0]))
            {
                case "year": return (long)(end.Year - start.Year);
                case "quarter": return (long)((end.Year * 4 + (end.Month - 1) / 3) - (start.Year * 4 + (start.Month - 1) / 3));
                case "month": return (long)((end.Year * 12 + end.Month) - (start.Year * 12 + start.Month));
                case "week": return (long)((end.Date.AddDays(-(int)end.DayOfWeek) - start.Date.AddDays(-(int)start.DayOfWeek)).TotalDays / 7);
                case "hour": return (end.Ticks / TimeSpan.TicksPerHour) - (start.Ticks / TimeSpan.TicksPerHour);
                case "minute": return (end.Ticks / TimeSpan.TicksPerMinute) - (start.Ticks / TimeSpan.TicksPerMinute);
                case "second": return (end.Ticks / TimeSpan.TicksPerSecond) - (start.Ticks / TimeSpan.TicksPerSecond);
                case "millisecond": return (end.Ticks / TimeSpan.TicksPerMillisecond) - (start.Ticks / TimeSpan.TicksPerMillisecond);
                default: return (long)(end.Date - start.Date).TotalDays;
            }
        }

        /// <summary>
        /// The date part named in DATEADD or DATEDIFF, abbreviations (d, dd, mi, ss, ...) spelt out.
        /// </summary>
        private static string DatePart(object part)
        {
            switch (SqlValues.ToText(part).ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "week": case "wk": case "ww": return "week";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                case "millisecond": case "ms": return "millisecond";
                // Every other name falls through to day, including names SQL Server rejects and
                // parts it does support, such as microsecond and nanosecond. SQL Server raises an
                // error for a date part it does not recognise, and it counts microsecond and
                // nanosecond in their own units rather than in days.
                default: return "day";
            }
        }
    }
}
