// SQL Server stand-in, not SQL Server: runs the T-SQL that the stand-in receives on one in-memory
// SQLite database, after the few rewrites that the library's SQL, SqlCommandBuilder's statements
// and db/schema.sql need, and encodes the results as TDS tokens typed as the schema declares them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqlEngine
    {
        public static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Multiline;
        private const byte Done = 0xFD, DoneInProc = 0xFF, DoneProc = 0xFE, CurCmdSelect = 0xC1;

        /// <summary>
        /// One in-memory SQLite database serves every session and is lost when the process ends.
        /// The database named at login is not looked at, unlike SQL Server's separate, lasting
        /// databases.
        /// </summary>
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private readonly Dictionary<string, string> procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // Declared T-SQL type of every column in the schema, by column name.
        private readonly Dictionary<string, string> columnTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public SqlEngine(string schema)
        {
            db.Open();
            // Types are kept by column name alone and the first declaration wins, so same-named
            // columns in different tables share one type. SQL Server types each table's column
            // separately.
            foreach (Match column in Regex.Matches(schema, @"^\s*(\w+)\s+(nvarchar\(\d+\)|int|datetime|decimal\(\d+,\d+\)|bit|uniqueidentifier)(?!\w)", Options))
                columnTypes.TryAdd(column.Groups[1].Value, column.Groups[2].Value.ToLowerInvariant());

            foreach (string batch in Regex.Split(schema, @"^\s*GO\s*$", Options))
            {
                Match procedure = Regex.Match(batch, @"\bCREATE\s+PROCEDURE\s+(\w+)(.*?)\bAS\b(.*)$", Options | RegexOptions.Singleline);
                if (procedure.Success)
                {
                    // The parameter list in group 2 is dropped; only the body text is kept.
                    procedures[procedure.Groups[1].Value] = procedure.Groups[3].Value;
                }
                else if (batch.Trim().Length > 0)
                {
                    using (SqliteCommand command = new SqliteCommand(Rewrite(batch), db))
                        command.ExecuteNonQuery();
                }
            }
        }

        public string Procedure(string name)
        {
            return procedures[name];
        }

        public static string DateText(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
        }

        // T-SQL forms that SQLite reads otherwise.
        private static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\bdbo\.", "", Options);
            sql = Regex.Replace(sql, @"\bDELETE\s+(?!FROM\b)", "DELETE FROM ", Options);
            // last_insert_rowid() gives the last insert on the shared SQLite connection, not the
            // current scope's identity as scope_identity() does.
            sql = Regex.Replace(sql, @"\s*\bSELECT\s+id\s*=\s*scope_identity\(\)", "; SELECT last_insert_rowid() AS id", Options);
            sql = Regex.Replace(sql, @"('[^']*')\s*\+\s*(?=@)|(@\w+)\s*\+\s*(?=')", "$1$2 || ");
            return Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", Options);
        }

        // Runs one request and returns its reply tokens: result sets, row count, DONE.
        public byte[] Run(string sql, List<KeyValuePair<string, object>> parameters, bool rpc)
        {
            // With FMTONLY the statement still runs and only its rows are skipped, whereas SQL
            // Server returns column metadata without running the statement.
            bool formatOnly = Regex.IsMatch(sql, @"\bSET\s+FMTONLY\s+ON\b", Options);
            bool browse = Regex.IsMatch(sql, @"\bSET\s+NO_BROWSETABLE\s+ON\b", Options);
            bool identity = Regex.IsMatch(sql, @"\bscope_identity\(\)", Options);
            sql = Rewrite(Regex.Replace(sql, @"\bSET\s+(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)\s*;?", "", Options));

            TokenWriter reply = new TokenWriter();
            byte done = rpc ? DoneInProc : Done;
            ushort status = 0;
            int affected = -1;
            lock (db)
            {
                try
                {
                    using (SqliteCommand command = new SqliteCommand(sql, db))
                    {
                        foreach (KeyValuePair<string, object> parameter in parameters)
                            command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                    WriteResultSet(reader, reply, done, formatOnly, browse, identity);
                            }
                            while (reader.NextResult());
                            affected = reader.RecordsAffected;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Every failure is reported as error 50000, severity 16, with SQLite's
                    // message, instead of SQL Server's own error number.
                    reply.Error(50000, 1, 16, e.Message);
                    status = TokenWriter.DoneError;
                }
            }

            if (affected >= 0 && status == 0)
            {
                if (rpc)
                    reply.Done(DoneInProc, TokenWriter.DoneMore | TokenWriter.DoneCount, 0, affected);
                else
                    status = TokenWriter.DoneCount;
            }
            if (rpc)
            {
                reply.Write((byte)0x79);
                // The RETURNSTATUS token always carries 0, not a procedure's RETURN value.
                reply.Write(0);
            }
            reply.Done(rpc ? DoneProc : Done, status, 0, status == TokenWriter.DoneCount ? affected : 0);
            return reply.ToArray();
        }

        private void WriteResultSet(SqliteDataReader reader, TokenWriter reply, byte done, bool formatOnly, bool browse, bool identity)
        {
            DataTable baseColumns = browse ? reader.GetSchemaTable() : null;
            List<object[]> rows = new List<object[]>();
            while (!formatOnly && reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }

            // The whole set is encoded before it is added, so a failure leaves no half-written set.
            TokenWriter set = new TokenWriter();
            string[] types = new string[reader.FieldCount];
            set.Write((byte)0x81);
            set.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = ColumnType(reader.GetName(i), identity);
                set.Write(0);
                set.Write((ushort)0x09);
                set.TypeInfo(types[i]);
                set.BVarChar(reader.GetName(i));
            }
            if (browse)
                set.BrowseInfo(baseColumns);
            foreach (object[] row in rows)
            {
                set.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++)
                    set.Value(types[i], row[i]);
            }
            set.Done(done, TokenWriter.DoneMore | TokenWriter.DoneCount, CurCmdSelect, rows.Count);
            reply.Write(set.ToArray());
        }

        // The schema's type for a column of that name; scope_identity() gives decimal(38,0).
        private string ColumnType(string name, bool identity)
        {
            // A result column absent from the schema, such as an alias or COUNT(*), throws
            // KeyNotFoundException, which Run turns into an error reply. SQL Server types such
            // columns itself.
            return identity && name == "id" ? "decimal(38,0)" : columnTypes[name];
        }
    }

    // Builds a TDS token stream (little-endian).
    public class TokenWriter : BinaryWriter
    {
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public TokenWriter() : base(new MemoryStream(), Encoding.Unicode)
        { }

        public byte[] ToArray()
        {
            return ((MemoryStream)BaseStream).ToArray();
        }

        public void BVarChar(string text)
        {
            Write((byte)text.Length);
            Write(Encoding.Unicode.GetBytes(text));
        }

        public void UsVarChar(string text)
        {
            Write((ushort)text.Length);
            Write(Encoding.Unicode.GetBytes(text));
        }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            Write(token);
            Write(status);
            Write(curCmd);
            Write(count);
        }

        public void Error(int number, byte state, byte severity, string message)
        {
            string server = "stand-in";
            Write((byte)0xAA);
            Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            Write(number);
            Write(state);
            Write(severity);
            UsVarChar(message);
            BVarChar(server);
            BVarChar("");
            Write(1);
        }

        // TYPE_INFO of the nullable form of a schema type.
        public void TypeInfo(string type)
        {
            Match size = Regex.Match(type, @"\((\d+)(?:,(\d+))?\)");
            switch (Regex.Replace(type, @"\(.*", ""))
            {
                case "int": Write(new byte[] { 0x26, 4 }); break;
                case "bit": Write(new byte[] { 0x68, 1 }); break;
                case "datetime": Write(new byte[] { 0x6F, 8 }); break;
                case "uniqueidentifier": Write(new byte[] { 0x24, 16 }); break;
                case "decimal": Write(new byte[] { 0x6A, 17, byte.Parse(size.Groups[1].Value), byte.Parse(size.Groups[2].Value) }); break;
                default:
                    Write((byte)0xE7);
                    Write((ushort)(int.Parse(size.Groups[1].Value) * 2));
                    Write(Collation);
                    break;
            }
        }

        // One value as stored by SQLite, in the column's TDS form; DBNull as that form's NULL.
        public void Value(string type, object value)
        {
            string kind = Regex.Replace(type, @"\(.*", "");
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (value is DBNull)
            {
                if (kind == "nvarchar")
                    Write((ushort)0xFFFF);
                else
                    Write((byte)0);
                return;
            }

            switch (kind)
            {
                case "int":
                    Write((byte)4);
                    Write(Convert.ToInt32(value, invariant));
                    break;
                case "bit":
                    Write((byte)1);
                    Write((byte)(Convert.ToInt64(value, invariant) != 0 ? 1 : 0));
                    break;
                case "datetime":
                    DateTime time = DateTime.Parse((string)value, invariant);
                    Write((byte)8);
                    Write((time.Date - SqlEngine.Epoch).Days);
                    Write((uint)Math.Round(time.TimeOfDay.Ticks * 3 / 100000.0));
                    break;
                case "uniqueidentifier":
                    Write((byte)16);
                    Write(Guid.Parse((string)value).ToByteArray());
                    break;
                case "decimal":
                    int scale = int.Parse(Regex.Match(type, @",(\d+)").Groups[1].Value);
                    decimal number = Math.Round(Convert.ToDecimal(value, invariant), scale);
                    int[] bits = decimal.GetBits(decimal.Truncate(number * (decimal)Math.Pow(10, scale)));
                    Write((byte)17);
                    Write((byte)(number < 0 ? 0 : 1));
                    Write(bits[0]);
                    Write(bits[1]);
                    Write(bits[2]);
                    Write(0);
                    break;
                default:
                    string text = Convert.ToString(value, invariant);
                    Write((ushort)(text.Length * 2));
                    // SQLite does not enforce nvarchar lengths, so text longer than the declared
                    // size is stored and returned here, where SQL Server refuses it on insert.
                    Write(Encoding.Unicode.GetBytes(text));
                    break;
            }
        }

        // TABNAME and COLINFO, from which SqlCommandBuilder learns the base table and its key.
        public void BrowseInfo(DataTable columns)
        {
            List<string> tables = new List<string>();
            TokenWriter names = new TokenWriter(), info = new TokenWriter();
            foreach (DataRow column in columns.Rows)
            {
                string table = column["BaseTableName"] as string;
                if (table != null && !tables.Contains(table))
                {
                    tables.Add(table);
                    names.Write((byte)1);
                    names.UsVarChar(table);
                }

                info.Write((byte)((int)column["ColumnOrdinal"] + 1));
                info.Write((byte)(tables.IndexOf(table) + 1));
                info.Write((byte)(column["IsKey"] as bool? == true ? 0x08 : 0));
            }

            foreach (TokenWriter token in new[] { names, info })
            {
                byte[] body = token.ToArray();
                Write((byte)(token == names ? 0xA4 : 0xA5));
                Write((ushort)body.Length);
                Write(body);
            }
        }
    }
}
