// SQL Server stand-in, not SQL Server: a small TDS 7.4 server on loopback that lets Mono's
// System.Data.SqlClient log in and hands the SQL it sends to SQLite (SqlEngine.cs). It knows only
// what the DataAccess library, SqlCommandBuilder and db/schema.sql use; see the README.
// Usage: SqlServer <port> <user> <password> <schema.sql>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            SqlEngine engine = new SqlEngine(File.ReadAllText(args[3]));
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);

            while (true)
            {
                Session session = new Session(listener.AcceptTcpClient(), engine, args[1], args[2]);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }

    // One client connection: TDS packets in, token streams out.
    public class Session
    {
        private const byte Prelogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03;
        private const int ProcIdExecuteSql = 10;

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly SqlEngine engine;
        private readonly string user, password;

        public Session(TcpClient client, SqlEngine engine, string user, string password)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.engine = engine;
            this.user = user;
            this.password = password;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    // Only these four packet types are acted on. Any other, such as an attention
                    // (cancel) packet, is read and ignored, whereas SQL Server stops the running
                    // request and answers the attention.
                    if (type == Prelogin)
                        Send(PreloginReply());
                    else if (type == Login7 && !LogIn(message))
                        break;
                    else if (type == SqlBatch)
                        Send(engine.Run(Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), new List<KeyValuePair<string, object>>(), false));
                    else if (type == Rpc)
                        Send(RunRpc(message));
                }
            }
            catch (IOException)
            {
                // the client went away
            }
            finally
            {
                client.Close();
            }
        }

        // Reads packets until the one marked end of message; null when the client has closed.
        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                    return null;
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
                type = header[0];
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        // Sends a reply as tabular result packets of at most 4096 bytes.
        private void Send(byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(4088, data.Length - offset);
                bool last = offset + size == data.Length;
                // The SPID field in bytes 4 and 5 is always 0 here; SQL Server puts the session's
                // ID there.
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, packetId++, 0 });
                stream.Write(data, offset, size);
                offset += size;
            }
            while (offset < data.Length);
        }

        // VERSION, then ENCRYPTION = not supported, so the client stays in plain TDS.
        private static byte[] PreloginReply()
        {
            return new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02 };
        }

        private bool LogIn(byte[] login)
        {
            byte[] secret = new byte[BitConverter.ToUInt16(login, 46) * 2];
            Array.Copy(login, BitConverter.ToUInt16(login, 44), secret, 0, secret.Length);
            for (int i = 0; i < secret.Length; i++)
            {
                int b = secret[i] ^ 0xA5;
                secret[i] = (byte)((b >> 4) | (b << 4));
            }

            string loginUser = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 40), BitConverter.ToUInt16(login, 42) * 2);
            TokenWriter reply = new TokenWriter();
            // Any login whose user and password equal the command-line pair is accepted, with none
            // of the database or permission checks that SQL Server makes.
            if (loginUser != user || Encoding.Unicode.GetString(secret) != password)
            {
                reply.Error(18456, 1, 14, "Login failed for user '" + loginUser + "'.");
                reply.Done(0xFD, TokenWriter.DoneError, 0, 0);
                Send(reply.ToArray());
                return false;
            }

            reply.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05, 0x09, 0x04, 0xD0, 0x00, 0x34, 0x00 });
            string program = "stand-in";
            reply.Write((byte)0xAD);
            reply.Write((ushort)(10 + program.Length * 2));
            reply.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
            reply.BVarChar(program);
            reply.Write(new byte[] { 16, 0, 0, 0 });
            reply.Done(0xFD, 0, 0, 0);
            Send(reply.ToArray());
            return true;
        }

        private static int HeadersLength(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        // sp_executesql (statement, declarations, values) or a schema procedure called by name.
        private byte[] RunRpc(byte[] message)
        {
            int pos = HeadersLength(message);
            ushort nameLength = BitConverter.ToUInt16(message, pos);
            pos += 2;
            string procedure = "sp_executesql";
            if (nameLength == 0xFFFF)
            {
                // Only sp_executesql is accepted by procedure ID. SQL Server also accepts other
                // IDs, such as sp_prepexec, which throw NotSupportedException here.
                if (BitConverter.ToUInt16(message, pos) != ProcIdExecuteSql)
                    throw new NotSupportedException("procedure id " + BitConverter.ToUInt16(message, pos));
                pos += 2;
            }
            else
            {
                procedure = Encoding.Unicode.GetString(message, pos, nameLength * 2);
                pos += nameLength * 2;
            }
            pos += 2;

            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (pos < message.Length)
            {
                string name = Encoding.Unicode.GetString(message, pos + 1, message[pos] * 2);
                pos += 1 + message[pos] * 2 + 1;
                parameters.Add(new KeyValuePair<string, object>(name, ReadValue(message, ref pos)));
            }

            // A named procedure runs its body text from the schema with the parameters bound by
            // name, rather than a compiled procedure as in SQL Server.
            if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                return engine.Run(engine.Procedure(procedure), parameters, true);

            string statement = (string)parameters[0].Value;
            parameters.RemoveRange(0, Math.Min(2, parameters.Count));
            return engine.Run(statement, parameters, true);
        }

        // One RPC parameter value (TYPE_INFO then data), as the value SQLite stores:
        // bits as 0 or 1, datetime as sortable text, guid as text, decimal as double.
        private static object ReadValue(byte[] m, ref int pos)
        {
            byte type = m[pos++];
            if (type == 0xE7)
            {
                pos += 7;
                ushort length = BitConverter.ToUInt16(m, pos);
                pos += 2;
                if (length == 0xFFFF)
                    return DBNull.Value;
                pos += length;
                return Encoding.Unicode.GetString(m, pos - length, length);
            }

            int scale = 0;
            pos++;
            if (type == 0x6C)
            {
                scale = m[pos + 1];
                pos += 2;
            }
            int size = m[pos++];
            int at = pos;
            pos += size;
            if (size == 0)
                return DBNull.Value;

            switch (type)
            {
                case 0x26:
                    return BitConverter.ToInt32(m, at);
                case 0x68:
                    return m[at] != 0 ? 1L : 0L;
                case 0x6F:
                    DateTime time = SqlEngine.Epoch.AddDays(BitConverter.ToInt32(m, at)).AddTicks(BitConverter.ToUInt32(m, at + 4) * 100000L / 3);
                    return SqlEngine.DateText(time);
                case 0x24:
                    return new Guid(new ReadOnlySpan<byte>(m, at, 16)).ToString();
                case 0x6C:
                    byte[] magnitude = new byte[16];
                    Array.Copy(m, at + 1, magnitude, 0, size - 1);
                    decimal value = new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), m[at] == 0, (byte)scale);
                    return (double)value;
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }
    }
}
