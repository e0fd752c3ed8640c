// Stand-in for SQL Server: answers System.Data.SqlClient over TDS 7.4 (no TLS) on 127.0.0.1 and runs
// each query on an in-memory SQLite database loaded from the .sql files given after the port.
// Usage: SqlServer PORT FILE.sql...
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // SQL_Latin1_General_CP1_CI_AS
var database = new SqliteConnection("Data Source=:memory:");
database.Open();
foreach (string file in args.Skip(1))
{
    using var load = database.CreateCommand();
    load.CommandText = File.ReadAllText(file);
    load.ExecuteNonQuery();
}

var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    _ = Task.Run(() => Serve(client));
}

void Serve(TcpClient client)
{
    using (client)
    using (NetworkStream stream = client.GetStream())
    {
        try
        {
            while (true)
            {
                var (type, message) = ReadMessage(stream);
                // Any other packet type, such as an attention (cancel) request, ends the
                // connection through the uncaught exception, where SQL Server would answer it.
                byte[] reply = type switch
                {
                    0x12 => PreLogin(),
                    0x10 => Login(),
                    0x01 => Batch(message),
                    0x03 => Rpc(message),
                    _ => throw new NotSupportedException("TDS packet type 0x" + type.ToString("X2")),
                };
                WriteMessage(stream, reply);
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
    }
}

// A message is one or more packets; the last one has the end-of-message bit in its status.
(byte type, byte[] message) ReadMessage(Stream stream)
{
    var message = new MemoryStream();
    var header = new byte[8];
    do
    {
        stream.ReadExactly(header);
        var payload = new byte[(header[2] << 8 | header[3]) - 8];
        stream.ReadExactly(payload);
        message.Write(payload);
    } while ((header[1] & 0x01) == 0);
    return (header[0], message.ToArray());
}

// Replies are tabular results (0x04), split at the 4096-byte packet size.
void WriteMessage(Stream stream, byte[] reply)
{
    const int size = 4096 - 8;
    byte packet = 1;
    for (int offset = 0; offset == 0 || offset < reply.Length; offset += size)
    {
        int length = Math.Min(size, reply.Length - offset);
        bool last = offset + length >= reply.Length;
        stream.Write([0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packet++, 0]);
        stream.Write(reply, offset, length);
    }
}

// VERSION 15.0, ENCRYPTION 0x02: not supported, so the client logs in without TLS.
byte[] PreLogin() => [0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 0x02];

// The client's login record is never read, so any user name and password are accepted. SQL Server
// checks them and refuses a bad login.
byte[] Login()
{
    var reply = new BinaryWriter(new MemoryStream());
    Token(reply, 0xAD, w =>
    {
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(w, "SQL Server stand-in");
        w.Write(new byte[] { 15, 0, 0, 0 });
    });
    Token(reply, 0xE3, w => { w.Write((byte)4); BVarChar(w, "4096"); BVarChar(w, "4096"); });
    Token(reply, 0xE3, w => { w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0); });
    Done(reply, 0xFD, 0, 0);
    return ((MemoryStream)reply.BaseStream).ToArray();
}

// An SQL batch: ALL_HEADERS, then the text.
byte[] Batch(byte[] message)
{
    int headers = BitConverter.ToInt32(message, 0);
    return Run(Encoding.Unicode.GetString(message, headers, message.Length - headers), [], false);
}

// An RPC to sp_executesql: @stmt, @params, then the parameters themselves.
byte[] Rpc(byte[] message)
{
    // ALL_HEADERS, then 0xFFFF and the procedure's id (10, sp_executesql), then the option flags.
    int position = BitConverter.ToInt32(message, 0) + 6;
    var parameters = new List<(string name, object? value)>();
    while (position < message.Length)
    {
        int length = message[position++];
        string name = Encoding.Unicode.GetString(message, position, 2 * length);
        position += 2 * length + 1;
        byte type = message[position++];
        object? value;
        if (type == 0xE7)
        {
            length = BitConverter.ToUInt16(message, position + 7);
            position += 9;
            value = null;
            if (length != 0xFFFF)
            {
                value = Encoding.Unicode.GetString(message, position, length);
                position += length;
            }
        }
        else if (type == 0x6F)
        {
            length = message[position + 1];
            position += 2;
            value = null;
            if (length == 8)
            {
                var days = BitConverter.ToInt32(message, position);
                var ticks = BitConverter.ToUInt32(message, position + 4);
                value = new DateTime(1900, 1, 1).AddDays(days).AddTicks(ticks * 100000L / 3)
                    .ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            position += length;
        }
        else
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        parameters.Add((name, value));
    }
    return Run((string)parameters[0].value!, parameters.Skip(2).ToList(), true);
}

// Runs the query on SQLite with SQL Server's catalog.dbo. prefixes taken off; every column goes back as NVARCHAR.
byte[] Run(string sql, List<(string name, object? value)> parameters, bool rpc)
{
    var reply = new BinaryWriter(new MemoryStream());
    lock (database)
    {
        try
        {
            using var command = database.CreateCommand();
            // The text runs as SQLite SQL. T-SQL that SQLite does not understand comes back as an
            // error instead of running as it would on SQL Server.
            command.CommandText = Regex.Replace(sql, @"\[?\w+\]?\.\[?dbo\]?\.", "", RegexOptions.IgnoreCase);
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            using var reader = command.ExecuteReader();
            reply.Write((byte)0x81);
            reply.Write((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                reply.Write(0);
                reply.Write((ushort)1);
                reply.Write((byte)0xE7);
                reply.Write((ushort)8000);
                reply.Write(Collation);
                BVarChar(reply, reader.GetName(i));
            }
            long rows = 0;
            for (; reader.Read(); rows++)
            {
                reply.Write((byte)0xD1);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (reader.IsDBNull(i))
                    {
                        reply.Write((ushort)0xFFFF);
                        continue;
                    }
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture)!);
                    reply.Write((ushort)text.Length);
                    reply.Write(text);
                }
            }
            Done(reply, rpc ? (byte)0xFF : (byte)0xFD, 0x10, rows);
        }
        catch (SqliteException e)
        {
            // Every SQLite error goes back as number 50000, state 1, class 16 with SQLite's own
            // message, not the number and text SQL Server would give.
            Token(reply, 0xAA, w =>
            {
                w.Write(50000);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)e.Message.Length);
                w.Write(Encoding.Unicode.GetBytes(e.Message));
                BVarChar(w, "stand-in");
                BVarChar(w, "");
                w.Write(1);
            });
            Done(reply, rpc ? (byte)0xFF : (byte)0xFD, 0x02, 0);
        }
    }
    if (rpc)
    {
        reply.Write((byte)0x79);
        reply.Write(0);
        Done(reply, 0xFE, 0, 0);
    }
    return ((MemoryStream)reply.BaseStream).ToArray();
}

void Token(BinaryWriter reply, byte token, Action<BinaryWriter> write)
{
    var body = new MemoryStream();
    write(new BinaryWriter(body));
    reply.Write(token);
    reply.Write((ushort)body.Length);
    reply.Write(body.ToArray());
}

void Done(BinaryWriter reply, byte token, ushort status, long rows)
{
    reply.Write(token);
    reply.Write(status);
    reply.Write((ushort)0xC1);
    reply.Write(rows);
}

void BVarChar(BinaryWriter writer, string text)
{
    writer.Write((byte)text.Length);
    writer.Write(Encoding.Unicode.GetBytes(text));
}
