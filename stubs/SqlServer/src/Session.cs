// Stand-in for SQL Server's connection handling: one TDS session per client connection, read
// as SQL Server reads it (PRELOGIN without encryption, LOGIN7 with a SQL login, SQL batches, RPC
// sp_executesql with typed parameters, attention) and answered with TDS tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    /// <summary>An error as SQL Server reports it: its number, severity and text.</summary>
    internal sealed class SqlError : Exception
    {
        public SqlError(int number, int severity, string message) : base(message)
        {
            this.Number = number;
            this.Severity = (byte)severity;
        }

        public int Number { get; }

        public byte Severity { get; }
    }

    /// <summary>
    /// One client connection: its current database, its SET options and its @@IDENTITY.
    /// </summary>
    internal sealed partial class Session
    {
        private const int PacketSize = 4096;
        private readonly SqlServerStandIn server;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private SqliteDb db;
        private string database = "master";
        private string loginDatabase = "master";
        private object lastIdentity;
        private bool fmtOnly;
        private bool browse;
        private bool noCount;

        public Session(SqlServerStandIn server, TcpClient client, int spid)
        {
            this.server = server;
            this.client = client;
            this.stream = client.GetStream();
            this.Spid = spid;
        }

        public int Spid { get; }

        /// <summary>The session's current database; null once the client has gone.</summary>
        public string Database
        {
            get
            {
                try
                {
                    Socket socket = this.client.Client;
                    bool gone = socket == null || (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0);
                    return gone ? null : this.database;
                }
                catch (ObjectDisposedException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Serves the connection until the client closes it.
        /// </summary>
        public void Run()
        {
            try
            {
                while (this.Read(out byte type, out byte status, out byte[] payload))
                {
                    if ((status & 0x18) != 0)
                    {
                        // RESETCONNECTION: a pooled connection starts again in its login database.
                        this.SwitchTo(this.loginDatabase);
                        this.lastIdentity = null;
                        this.fmtOnly = this.browse = this.noCount = false;
                    }

                    if (type == 0x12)
                    {
                        this.Send(0x04, PreLoginResponse());
                        continue;
                    }

                    var w = new TdsWriter();
                    try
                    {
                        switch (type)
                        {
                            case 0x10:
                                this.Login(payload, w);
                                break;
                            case 0x01:
                                int headers = BitConverter.ToInt32(payload, 0);
                                this.ExecuteBatch(Encoding.Unicode.GetString(payload, headers, payload.Length - headers), null, w, TdsWriter.Done);
                                break;
                            case 0x03:
                                this.Rpc(payload, w);
                                break;
                            case 0x06:
                                // A request here has always finished before its attention packet
                                // is read, so the attention gets only a DONE with the attention
                                // flag. SQL Server first cancels whatever the session is still
                                // running.
                                w.WriteDone(TdsWriter.Done, TdsWriter.DoneAttention, 0, 0);
                                break;
                        }
                    }
                    catch (SqlError ex)
                    {
                        w.WriteError(ex.Number, ex.Severity, ex.Message, this.ServerName);
                        w.WriteDone(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
                    }

                    if (!w.HasDone)
                    {
                        w.WriteDone(TdsWriter.Done, 0, 0, 0);
                    }

                    this.Send(0x04, w.Finish());
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
            }
            finally
            {
                this.Close();
                this.db?.Dispose();
                this.server.Closed(this);
            }
        }

        /// <summary>
        /// Drops the connection (its thread then ends), as SQL Server does to the other sessions
        /// of a database set to SINGLE_USER WITH ROLLBACK IMMEDIATE.
        /// </summary>
        public void Close()
        {
            this.client.Close();
        }

        /// <summary>
        /// PRELOGIN's answer: version 15.0.2000, encryption not supported (so nothing is wrapped
        /// in TLS), no instance check, no MARS.
        /// </summary>
        private static byte[] PreLoginResponse()
        {
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                ms.WriteByte((byte)i);
                ms.WriteByte((byte)(offset >> 8));
                ms.WriteByte((byte)offset);
                ms.WriteByte(0);
                ms.WriteByte((byte)options[i].Length);
                offset += options[i].Length;
            }

            ms.WriteByte(0xFF);
            foreach (byte[] option in options)
            {
                ms.Write(option, 0, option.Length);
            }

            return ms.ToArray();
        }

        /// <summary>
        /// LOGIN7: any SQL login is accepted; the database asked for must exist.
        /// </summary>
        private void Login(byte[] p, TdsWriter w)
        {
            string Field(int at) => Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);
            int packetSize = BitConverter.ToInt32(p, 8);
            string user = Field(40);
            string requested = Field(68);
            string name = string.IsNullOrEmpty(requested) ? "master" : this.server.DatabaseNames().Find(n => n.Equals(requested, StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                w.WriteError(4060, 11, "Cannot open database \"" + requested + "\" requested by the login. The login failed.", this.ServerName);
                w.WriteError(18456, 14, "Login failed for user '" + user + "'.", this.ServerName);
                w.WriteDone(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
                return;
            }

            this.loginDatabase = name;
            this.SwitchTo(name);
            w.WriteEnvChange(1, name, "master");
            w.WriteCollationChange();
            w.WriteLoginAck();
            // Whatever size is announced here, Send always splits replies into packets of 4096
            // bytes, whereas SQL Server sends packets of the negotiated size.
            w.WriteEnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), PacketSize.ToString(CultureInfo.InvariantCulture));
            w.WriteDone(TdsWriter.Done, 0, 0, 0);
        }

        /// <summary>
        /// RPC requests, one or several (a SqlDataAdapter batch): sp_executesql runs its
        /// statement with the typed parameters that follow.
        /// </summary>
        private void Rpc(byte[] p, TdsWriter w)
        {
            var r = new BinaryReader(new MemoryStream(p), Encoding.Unicode);
            r.BaseStream.Position = r.ReadInt32();
            while (r.BaseStream.Position < p.Length)
            {
                ushort nameLength = r.ReadUInt16();
                // Only sp_executesql, by name or by procedure id 10, is run here. Any other name
                // or id, including SQL Server's other special procedures such as sp_prepare and
                // sp_execute, gets error 2812, whereas SQL Server runs those and any stored
                // procedure that exists.
                string procedure = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "(procedure id)") : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
                r.ReadUInt16();
                var values = new List<KeyValuePair<string, object>>();
                while (r.BaseStream.Position < p.Length && p[r.BaseStream.Position] != 0xFF)
                {
                    string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                    r.ReadByte();
                    values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
                }

                if (r.BaseStream.Position < p.Length)
                {
                    r.ReadByte();
                }

                if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && values.Count > 0)
                {
                    var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    // The parameter definition string (values[1]) is skipped and never checked
                    // against the values that follow. SQL Server raises an error for a parameter
                    // value whose name is not declared in that string.
                    for (int i = 2; i < values.Count; i++)
                    {
                        args[values[i].Key] = values[i].Value;
                    }

                    this.ExecuteBatch((string)values[0].Value, args, w, TdsWriter.DoneInProc);
                    // The return status is always 0 here, even after an error from the batch,
                    // while SQL Server reports the procedure's actual return value.
                    w.WriteReturnStatus(0);
                    w.WriteDone(TdsWriter.DoneProc, 0, 0, 0);
                }
                else
                {
                    w.WriteError(2812, 16, "Could not find stored procedure '" + procedure + "'.", this.ServerName);
                    w.WriteDone(TdsWriter.DoneProc, TdsWriter.DoneError, 0, 0);
                }
            }
        }

        /// <summary>
        /// One RPC parameter's TYPE_INFO and value, as a .NET value (null for NULL).
        /// </summary>
        private static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x30: return (long)r.ReadByte();
                case 0x34: return (long)r.ReadInt16();
                case 0x38: return (long)r.ReadInt32();
                case 0x7F: return r.ReadInt64();
                case 0x32: return r.ReadByte() != 0;
                case 0x3E: return r.ReadDouble();
                case 0x3B: return (double)r.ReadSingle();
                case 0x3D: return SqlValues.FromSqlDateTime(r.ReadInt32(), r.ReadInt32());
                case 0xE7:
                case 0xEF:
                case 0xA7:
                case 0xAF:
                case 0xA5:
                case 0xAD:
                    ushort max = r.ReadUInt16();
                    if (type != 0xA5 && type != 0xAD)
                    {
                        r.ReadBytes(5);
                    }

                    byte[] bytes = max == 0xFFFF ? ReadPlp(r) : ReadShortBytes(r);
                    if (bytes == null || type == 0xA5 || type == 0xAD)
                    {
                        return bytes;
                    }

                    // The collation bytes skipped above play no part: non-Unicode text is always
                    // decoded as code page 1252. SQL Server uses the code page of the collation
                    // the client sends.
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.GetEncoding(1252).GetString(bytes);
                case 0x63:
                case 0x23:
                case 0x22:
                    // NTEXT (a statement over 4000 characters comes as one), TEXT, IMAGE.
                    r.ReadInt32();
                    if (type != 0x22)
                    {
                        r.ReadBytes(5);
                    }

                    int size = r.ReadInt32();
                    byte[] data = size < 0 ? null : r.ReadBytes(size);
                    return data == null || type == 0x22 ? (object)data : type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data);
            }

            byte maxLength = type == 0x28 ? (byte)3 : r.ReadByte();
            byte precision = 0, scale = 0;
            if (type == 0x6A || type == 0x6C)
            {
                precision = r.ReadByte();
                scale = r.ReadByte();
            }

            byte length = r.ReadByte();
            if (length == 0)
            {
                return null;
            }

            switch (type)
            {
                case 0x26:
                    return length == 1 ? r.ReadByte() : length == 2 ? r.ReadInt16() : length == 4 ? r.ReadInt32() : r.ReadInt64();
                case 0x68:
                    return r.ReadByte() != 0;
                case 0x6D:
                    return length == 4 ? r.ReadSingle() : r.ReadDouble();
                case 0x6A:
                case 0x6C:
                    bool positive = r.ReadByte() == 1;
                    byte[] magnitude = new byte[16];
                    r.Read(magnitude, 0, length - 1);
                    return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, scale);
                case 0x6E:
                    return length == 4 ? r.ReadInt32() / 10000m : (((long)r.ReadInt32() << 32) | r.ReadUInt32()) / 10000m;
                case 0x6F:
                    return length == 4 ? new DateTime(1900, 1, 1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16()) : SqlValues.FromSqlDateTime(r.ReadInt32(), r.ReadInt32());
                case 0x24:
                    return new Guid(r.ReadBytes(16));
                case 0x28:
                    return new DateTime(1, 1, 1).AddDays(ReadUInt24(r));
                default:
                    throw new SqlError(8009, 16, "The incoming TDS RPC protocol stream is incorrect: parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
            }
        }

        private static int ReadUInt24(BinaryReader r)
        {
            return r.ReadByte() | (r.ReadByte() << 8) | (r.ReadByte() << 16);
        }

        private static byte[] ReadShortBytes(BinaryReader r)
        {
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? null : r.ReadBytes(length);
        }

        /// <summary>A PLP value (a MAX type): its chunks joined, null for NULL.</summary>
        private static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }

            var ms = new MemoryStream();
            for (int chunk = r.ReadInt32(); chunk > 0; chunk = r.ReadInt32())
            {
                ms.Write(r.ReadBytes(chunk), 0, chunk);
            }

            return ms.ToArray();
        }

        /// <summary>
        /// Reads one message (its packets joined). False when the client has gone.
        /// </summary>
        private bool Read(out byte type, out byte status, out byte[] payload)
        {
            var ms = new MemoryStream();
            var header = new byte[8];
            type = 0;
            status = 0;
            do
            {
                if (!this.ReadExactly(header))
                {
                    payload = null;
                    return false;
                }

                type = header[0];
                status |= header[1];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!this.ReadExactly(body))
                {
                    payload = null;
                    return false;
                }

                ms.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            payload = ms.ToArray();
            return true;
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = this.stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }

                read += n;
            }

            return true;
        }

        private void Send(byte type, byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + size >= data.Length;
                var packet = new byte[size + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[4] = (byte)(this.Spid >> 8);
                packet[5] = (byte)this.Spid;
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, size);
                this.stream.Write(packet, 0, packet.Length);
                offset += size;
            }
            while (offset < data.Length);
        }
    }
}
