// Stand-in for SQL Server's wire format (TDS 7.4, as System.Data.SqlClient speaks it): the result
// columns and the tokens of a response (COLMETADATA, TABNAME, COLINFO, ROW, DONE, ERROR,
// ENVCHANGE, LOGINACK, RETURNSTATUS), and the conversion of values between SQLite's storage and
// SQL Server's types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServer
{
    /// <summary>The SQL Server types the stand-in returns.</summary>
    internal enum SqlKind
    {
        TinyInt,
        SmallInt,
        Int,
        BigInt,
        Bit,
        Decimal,
        Float,
        DateTime,
        NVarChar,
        VarBinary,
    }

    /// <summary>One result column: its type, and for a table's column the browse-mode facts.</summary>
    internal sealed class ColumnInfo
    {
        public string Name;
        public SqlKind Kind;
        /// <summary>Characters of an NVARCHAR or bytes of a VARBINARY; -1 for MAX.</summary>
        public int Size;
        public byte Precision;
        public byte Scale;
        public bool Nullable = true;
        public bool Identity;
        public bool Computed;
        public bool Key;
        /// <summary>1-based number of the column's table in TABNAME; 0 for an expression.</summary>
        public int TableNum;
        public string BaseColumn;

        /// <summary>A NOT NULL integer, BIT, FLOAT or DATETIME: sent as SQL Server's fixed-length type.</summary>
        public bool FixedLength => !this.Nullable && this.Kind != SqlKind.Decimal && this.Kind != SqlKind.NVarChar && this.Kind != SqlKind.VarBinary;

        /// <summary>
        /// The column type a declared type names ("BIGINT IDENTITY", "DECIMAL(15,2)",
        /// "NVARCHAR MAX"); null when it names none of them.
        /// </summary>
        public static ColumnInfo FromDeclaredType(string declared)
        {
            if (string.IsNullOrWhiteSpace(declared))
            {
                return null;
            }

            string upper = declared.ToUpperInvariant();
            var info = new ColumnInfo { Identity = upper.Contains("IDENTITY") };
            string name = upper.Split(' ', '(')[0];
            var args = new List<int>();
            int open = upper.IndexOf('(');
            if (open > 0)
            {
                foreach (string a in upper.Substring(open + 1).TrimEnd(')', ' ').Split(','))
                {
                    args.Add(int.TryParse(a.Trim(), out int n) ? n : -1);
                }
            }

            bool max = upper.Contains("MAX") || name == "NTEXT" || name == "TEXT" || name == "IMAGE";
            switch (name)
            {
                case "TINYINT": info.Kind = SqlKind.TinyInt; break;
                case "SMALLINT": info.Kind = SqlKind.SmallInt; break;
                case "INT": case "INTEGER": info.Kind = SqlKind.Int; break;
                case "BIGINT": info.Kind = SqlKind.BigInt; break;
                case "BIT": info.Kind = SqlKind.Bit; break;
                case "FLOAT": case "REAL": case "DOUBLE": info.Kind = SqlKind.Float; break;
                // All four date types come back as DATETIME, kept to 1/300 second. SQL Server
                // sends DATE, DATETIME2 and SMALLDATETIME as their own types, so DATE has no time
                // part and DATETIME2 keeps 100-nanosecond precision.
                case "DATETIME": case "DATETIME2": case "SMALLDATETIME": case "DATE": info.Kind = SqlKind.DateTime; break;
                // MONEY and SMALLMONEY are sent as DECIMAL(19,4) here. SQL Server sends them as
                // its money types, although SqlDataReader reads both as decimal.
                case "DECIMAL": case "NUMERIC": case "MONEY": case "SMALLMONEY":
                    info.Kind = SqlKind.Decimal;
                    info.Precision = (byte)(name.EndsWith("MONEY") ? 19 : args.Count > 0 ? args[0] : 18);
                    info.Scale = (byte)(name.EndsWith("MONEY") ? 4 : args.Count > 1 ? args[1] : 0);
                    break;
                // VARCHAR, CHAR and TEXT become Unicode NVARCHAR here, and UNIQUEIDENTIFIER
                // becomes a 36-character string. SQL Server keeps the non-Unicode types distinct
                // and sends UNIQUEIDENTIFIER as a GUID, which SqlDataReader reads as Guid.
                case "NVARCHAR": case "VARCHAR": case "NCHAR": case "CHAR": case "NTEXT": case "TEXT": case "SYSNAME": case "UNIQUEIDENTIFIER":
                    info.Kind = SqlKind.NVarChar;
                    info.Size = max ? -1 : name == "SYSNAME" ? 128 : name == "UNIQUEIDENTIFIER" ? 36 : args.Count > 0 ? Math.Min(args[0], 4000) : 1;
                    break;
                case "VARBINARY": case "BINARY": case "IMAGE":
                    info.Kind = SqlKind.VarBinary;
                    info.Size = max ? -1 : args.Count > 0 ? args[0] : 1;
                    break;
                default:
                    return null;
            }

            return info;
        }

        /// <summary>
        /// The type of an expression column, worked out from its values as SQLite holds them.
        /// </summary>
        public static ColumnInfo FromValues(IEnumerable<object[]> rows, int index)
        {
            // An expression column's type here comes only from the values in the result. A result
            // with no rows, or with only NULLs in that column, therefore gives INT. SQL Server
            // types an expression from the expression itself, whatever rows come back.
            bool anyText = false, anyReal = false, anyInteger = false, allDates = true, big = false;
            int longest = 1;
            foreach (object[] row in rows)
            {
                switch (row[index])
                {
                    case long l:
                        anyInteger = true;
                        big |= l < int.MinValue || l > int.MaxValue;
                        break;
                    case double _:
                        anyReal = true;
                        break;
                    case string s:
                        anyText = true;
                        allDates &= SqlValues.LooksLikeDateTime(s);
                        longest = Math.Max(longest, s.Length);
                        break;
                    case byte[] b:
                        return new ColumnInfo { Kind = SqlKind.VarBinary, Size = -1 };
                }
            }

            if (anyText)
            {
                return allDates && !anyInteger && !anyReal ? new ColumnInfo { Kind = SqlKind.DateTime } : new ColumnInfo { Kind = SqlKind.NVarChar, Size = longest > 4000 ? -1 : 4000 };
            }

            return new ColumnInfo { Kind = anyReal ? SqlKind.Float : big ? SqlKind.BigInt : SqlKind.Int };
        }

        /// <summary>
        /// The value SQLite holds (long, double, string, byte[] or null) as this column's .NET
        /// value, for a ROW token.
        /// </summary>
        public object Convert(object value)
        {
            if (value == null)
            {
                return null;
            }

            var inv = CultureInfo.InvariantCulture;
            switch (this.Kind)
            {
                case SqlKind.TinyInt:
                case SqlKind.SmallInt:
                case SqlKind.Int:
                case SqlKind.BigInt:
                    return value is string s ? (long)decimal.Parse(s, NumberStyles.Float, inv) : System.Convert.ToInt64(value, inv);
                case SqlKind.Bit:
                    return value is string b ? (b.Equals("true", StringComparison.OrdinalIgnoreCase) || (double.TryParse(b, NumberStyles.Float, inv, out double d) && d != 0)) : System.Convert.ToDouble(value, inv) != 0;
                case SqlKind.Decimal:
                    decimal m = value is string t ? decimal.Parse(t, NumberStyles.Float, inv) : System.Convert.ToDecimal(value, inv);
                    return Math.Round(m, this.Scale, MidpointRounding.AwayFromZero);
                case SqlKind.Float:
                    return System.Convert.ToDouble(value, inv);
                case SqlKind.DateTime:
                    return SqlValues.ParseDateTime(SqlValues.ToText(value));
                case SqlKind.VarBinary:
                    return value as byte[] ?? Encoding.Unicode.GetBytes(SqlValues.ToText(value));
                default:
                    return SqlValues.ToText(value);
            }
        }
    }

    /// <summary>Conversions between SQL Server's values and the text SQLite keeps them as.</summary>
    internal static class SqlValues
    {
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// A DATETIME as stored: rounded to SQL Server's 1/300 second first, so that a value read
        /// back and sent again compares equal.
        /// </summary>
        public static string FormatDateTime(DateTime value)
        {
            ToSqlDateTime(value, out int days, out int ticks);
            return FromSqlDateTime(days, ticks).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        public static DateTime ParseDateTime(string text)
        {
            if (DateTime.TryParseExact(text, new[] { DateTimeFormat, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
            {
                return d;
            }

            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        public static bool LooksLikeDateTime(string text)
        {
            return text.Length == DateTimeFormat.Length && DateTime.TryParseExact(text, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// SQL Server's DATETIME: days since 1900-01-01 and 1/300 seconds since midnight.
        /// </summary>
        public static void ToSqlDateTime(DateTime value, out int days, out int ticks)
        {
            days = (int)(value.Date - new DateTime(1900, 1, 1)).TotalDays;
            ticks = (int)Math.Round(value.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
            if (ticks >= 300 * 86400)
            {
                days++;
                ticks = 0;
            }
        }

        public static DateTime FromSqlDateTime(int days, int ticks)
        {
            return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * (double)TimeSpan.TicksPerSecond / 300));
        }

        /// <summary>
        /// A value as text, the way T-SQL turns numbers into strings.
        /// </summary>
        public static string ToText(object value)
        {
            switch (value)
            {
                case double d:
                    return d.ToString(CultureInfo.InvariantCulture);
                case byte[] b:
                    return Encoding.Unicode.GetString(b);
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Writes the tokens of one response. Every DONE is written with DONE_MORE; Finish clears
    /// it on the last one.
    /// </summary>
    internal sealed class TdsWriter
    {
        public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

        /// <summary>SQL_Latin1_General_CP1_CI_AS, SQL Server's default collation.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter w;
        private long lastDone = -1;

        public TdsWriter()
        {
            this.w = new BinaryWriter(this.stream, Encoding.Unicode);
        }

        /// <summary>True once a DONE token has been written.</summary>
        public bool HasDone => this.lastDone >= 0;

        public void WriteDone(byte token, ushort status, ushort command, long count)
        {
            this.w.Write(token);
            this.lastDone = this.stream.Position;
            this.w.Write((ushort)(status | DoneMore));
            this.w.Write(command);
            this.w.Write(count);
        }

        public void WriteError(int number, byte severity, string message, string server, bool info = false)
        {
            // Every ERROR or INFO token here has state 1, an empty procedure name and line number
            // 1, whatever the statement. SQL Server reports the actual state, procedure and line
            // of the message.
            byte[] body = Body(b =>
            {
                b.Write(number);
                b.Write((byte)1);
                b.Write(severity);
                UsVarChar(b, message);
                BVarChar(b, server);
                BVarChar(b, string.Empty);
                b.Write(1);
            });
            this.w.Write(info ? (byte)0xAB : (byte)0xAA);
            this.w.Write((ushort)body.Length);
            this.w.Write(body);
        }

        public void WriteEnvChange(byte type, string newValue, string oldValue)
        {
            byte[] body = Body(b =>
            {
                b.Write(type);
                BVarChar(b, newValue);
                BVarChar(b, oldValue);
            });
            this.w.Write((byte)0xE3);
            this.w.Write((ushort)body.Length);
            this.w.Write(body);
        }

        public void WriteCollationChange()
        {
            this.w.Write((byte)0xE3);
            this.w.Write((ushort)(1 + 1 + Collation.Length + 1));
            this.w.Write((byte)7);
            this.w.Write((byte)Collation.Length);
            this.w.Write(Collation);
            this.w.Write((byte)0);
        }

        public void WriteLoginAck()
        {
            // The login acknowledgment is the same bytes for every login. SQL Server answers with
            // the TDS version it agrees with the client.
            byte[] body = Body(b =>
            {
                b.Write((byte)1);
                b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar(b, "Microsoft SQL Server");
                b.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            });
            this.w.Write((byte)0xAD);
            this.w.Write((ushort)body.Length);
            this.w.Write(body);
        }

        public void WriteReturnStatus(int value)
        {
            this.w.Write((byte)0x79);
            this.w.Write(value);
        }

        public void WriteColumns(IList<ColumnInfo> columns)
        {
            this.w.Write((byte)0x81);
            this.w.Write((ushort)columns.Count);
            foreach (ColumnInfo c in columns)
            {
                this.w.Write(0u);
                // Updatability 2 ("unknown", as SQL Server reports a table's column) or 0 (read-only).
                int updatable = c.TableNum > 0 && !c.Identity && !c.Computed ? 2 : 0;
                this.w.Write((ushort)((c.Nullable ? 0x01 : 0) | (updatable << 2) | (c.Identity ? 0x10 : 0) | (c.Computed ? 0x20 : 0)));
                if (c.FixedLength)
                {
                    // A NOT NULL column of a fixed-size type is sent as that type, without lengths.
                    this.w.Write(c.Kind == SqlKind.Bit ? (byte)0x32 : c.Kind == SqlKind.Float ? (byte)0x3E : c.Kind == SqlKind.DateTime ? (byte)0x3D : c.Kind == SqlKind.TinyInt ? (byte)0x30 : c.Kind == SqlKind.SmallInt ? (byte)0x34 : c.Kind == SqlKind.Int ? (byte)0x38 : (byte)0x7F);
                    BVarChar(this.w, c.Name);
                    continue;
                }

                switch (c.Kind)
                {
                    case SqlKind.Bit:
                        this.w.Write((byte)0x68);
                        this.w.Write((byte)1);
                        break;
                    case SqlKind.Decimal:
                        this.w.Write((byte)0x6A);
                        this.w.Write(DecimalLength(c.Precision));
                        this.w.Write(c.Precision);
                        this.w.Write(c.Scale);
                        break;
                    case SqlKind.Float:
                        this.w.Write((byte)0x6D);
                        this.w.Write((byte)8);
                        break;
                    case SqlKind.DateTime:
                        this.w.Write((byte)0x6F);
                        this.w.Write((byte)8);
                        break;
                    case SqlKind.NVarChar:
                        this.w.Write((byte)0xE7);
                        this.w.Write((ushort)(c.Size < 0 ? 0xFFFF : c.Size * 2));
                        // Every NVARCHAR column carries this one collation, whatever collation it
                        // was declared with. SQL Server sends each column's own collation.
                        this.w.Write(Collation);
                        break;
                    case SqlKind.VarBinary:
                        this.w.Write((byte)0xA5);
                        this.w.Write((ushort)(c.Size < 0 ? 0xFFFF : c.Size));
                        break;
                    default:
                        this.w.Write((byte)0x26);
                        this.w.Write(IntLength(c.Kind));
                        break;
                }

                BVarChar(this.w, c.Name);
            }
        }

        /// <summary>
        /// Browse-mode metadata (SET NO_BROWSETABLE ON): the base tables, then for each column
        /// its table, whether it is part of the key, an expression, or renamed.
        /// </summary>
        public void WriteBrowseInfo(IList<string> tables, IList<ColumnInfo> columns)
        {
            byte[] names = Body(b =>
            {
                foreach (string t in tables)
                {
                    b.Write((byte)1);
                    b.Write((ushort)t.Length);
                    b.Write(Encoding.Unicode.GetBytes(t));
                }
            });
            this.w.Write((byte)0xA4);
            this.w.Write((ushort)names.Length);
            this.w.Write(names);
            byte[] info = Body(b =>
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    ColumnInfo c = columns[i];
                    bool renamed = c.TableNum > 0 && c.BaseColumn != null && c.BaseColumn != c.Name;
                    b.Write((byte)(i + 1));
                    b.Write((byte)c.TableNum);
                    b.Write((byte)((c.TableNum == 0 || c.Computed ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (renamed ? 0x20 : 0)));
                    if (renamed)
                    {
                        BVarChar(b, c.BaseColumn);
                    }
                }
            });
            this.w.Write((byte)0xA5);
            this.w.Write((ushort)info.Length);
            this.w.Write(info);
        }

        public void WriteRow(IList<ColumnInfo> columns, object[] values)
        {
            this.w.Write((byte)0xD1);
            for (int i = 0; i < columns.Count; i++)
            {
                ColumnInfo c = columns[i];
                object v = values[i] ?? (!c.FixedLength ? null : c.Kind == SqlKind.DateTime ? new DateTime(1900, 1, 1) : c.Convert(0L));
                switch (c.Kind)
                {
                    case SqlKind.Bit:
                        this.Length(c, v == null ? 0 : 1);
                        if (v != null)
                        {
                            this.w.Write((bool)v ? (byte)1 : (byte)0);
                        }

                        break;
                    case SqlKind.Decimal:
                        if (v == null)
                        {
                            this.w.Write((byte)0);
                            break;
                        }

                        decimal m = (decimal)v;
                        decimal scaled = decimal.Truncate(Math.Abs(m) * Pow10(c.Scale));
                        int[] bits = decimal.GetBits(scaled);
                        byte length = DecimalLength(c.Precision);
                        this.w.Write(length);
                        this.w.Write(m < 0 ? (byte)0 : (byte)1);
                        var magnitude = new byte[16];
                        Buffer.BlockCopy(bits, 0, magnitude, 0, 12);
                        this.w.Write(magnitude, 0, length - 1);
                        break;
                    case SqlKind.Float:
                        this.Length(c, v == null ? 0 : 8);
                        if (v != null)
                        {
                            this.w.Write((double)v);
                        }

                        break;
                    case SqlKind.DateTime:
                        this.Length(c, v == null ? 0 : 8);
                        if (v != null)
                        {
                            SqlValues.ToSqlDateTime((DateTime)v, out int days, out int ticks);
                            this.w.Write(days);
                            this.w.Write(ticks);
                        }

                        break;
                    case SqlKind.NVarChar:
                    case SqlKind.VarBinary:
                        byte[] bytes = v == null ? null : c.Kind == SqlKind.NVarChar ? Encoding.Unicode.GetBytes((string)v) : (byte[])v;
                        if (c.Size >= 0)
                        {
                            this.w.Write((ushort)(bytes == null ? 0xFFFF : bytes.Length));
                        }
                        else if (bytes == null)
                        {
                            this.w.Write(ulong.MaxValue);
                        }
                        else
                        {
                            this.w.Write((ulong)bytes.Length);
                            if (bytes.Length > 0)
                            {
                                this.w.Write(bytes.Length);
                            }
                        }

                        if (bytes != null)
                        {
                            this.w.Write(bytes);
                            if (c.Size < 0)
                            {
                                this.w.Write(0);
                            }
                        }

                        break;
                    default:
                        byte size = IntLength(c.Kind);
                        this.Length(c, v == null ? 0 : size);
                        if (v != null)
                        {
                            long l = (long)v;
                            switch (size)
                            {
                                case 1: this.w.Write((byte)l); break;
                                case 2: this.w.Write((short)l); break;
                                case 4: this.w.Write((int)l); break;
                                default: this.w.Write(l); break;
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// The tokens written, the last DONE marked final.
        /// </summary>
        public byte[] Finish()
        {
            byte[] bytes = this.stream.ToArray();
            if (this.lastDone >= 0)
            {
                bytes[this.lastDone] &= unchecked((byte)~DoneMore);
            }

            return bytes;
        }

        /// <summary>The length byte of a nullable fixed-size value; none for a NOT NULL column.</summary>
        private void Length(ColumnInfo c, int length)
        {
            if (!c.FixedLength)
            {
                this.w.Write((byte)length);
            }
        }

        private static byte IntLength(SqlKind kind)
        {
            return kind == SqlKind.TinyInt ? (byte)1 : kind == SqlKind.SmallInt ? (byte)2 : kind == SqlKind.Int ? (byte)4 : (byte)8;
        }

        private static byte DecimalLength(byte precision)
        {
            return precision <= 9 ? (byte)5 : precision <= 19 ? (byte)9 : precision <= 28 ? (byte)13 : (byte)17;
        }

        private static decimal Pow10(int n)
        {
            decimal p = 1;
            for (int i = 0; i < n; i++)
            {
                p *= 10;
            }

            return p;
        }

        private static byte[] Body(Action<BinaryWriter> write)
        {
            using (var ms = new MemoryStream())
            using (var b = new BinaryWriter(ms, Encoding.Unicode))
            {
                write(b);
                b.Flush();
                return ms.ToArray();
            }
        }

        private static void BVarChar(BinaryWriter b, string s)
        {
            s = s ?? string.Empty;
            b.Write((byte)s.Length);
            b.Write(Encoding.Unicode.GetBytes(s));
        }

        private static void UsVarChar(BinaryWriter b, string s)
        {
            b.Write((ushort)s.Length);
            b.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}
