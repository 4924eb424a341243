// Stand-in for Microsoft SQL Server, for the tests and the example only (not the project's code):
// speaks SQL Server's wire protocol (TDS 7.4) on 127.0.0.1 and hands each statement on to MariaDB
// through MySqlConnector, one MariaDB session per client connection.
// Usage: dotnet SqlServer.dll [port=1433] [mariadbPort=3306]
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using MySqlConnector;

static class Program
{
	public static int MariaPort = 3306;

	static void Main(string[] args)
	{
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
		if (args.Length > 1) MariaPort = int.Parse(args[1]);
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port} -> MariaDB 127.0.0.1:{MariaPort}");
		while (true)
		{
			var client = listener.AcceptTcpClient();
			new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
		}
	}
}

/// <summary>One client connection: TDS messages in, MariaDB statements out, TDS tokens back.</summary>
class Session
{
	// Chinese_PRC_CI_AS: varchar parameters then arrive in GBK
	static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
	static readonly DateTime SqlBase = new DateTime(1900, 1, 1);
	static int lastSpid = 50;

	enum K { Int, Dec, Flt, Bit, Dt, Guid, Str, Max, Bin, BinMax }
	record Col(K Kind, byte Prec, byte Scale);

	readonly TcpClient client;
	readonly Stream net;
	readonly int spid = Interlocked.Increment(ref lastSpid);
	int packetSize = 4096;
	MySqlConnection db;
	byte[] tran;
	long tranCount;
	MemoryStream o = new MemoryStream();
	long lastDone = -1, safe;

	public Session(TcpClient c) { client = c; net = new BufferedStream(c.GetStream()); }

	public void Run()
	{
		try
		{
			while (ReadMessage(out byte type, out byte status, out byte[] p))
			{
				if ((status & 0x08) != 0 && db != null) Reset();
				switch (type)
				{
					case 0x12: PreLogin(); break;
					case 0x10: if (!Login(p)) return; break;
					case 0x01: int h = BitConverter.ToInt32(p, 0); Exec(Encoding.Unicode.GetString(p, h, p.Length - h), null, false); break;
					case 0x03: Rpc(p); break;
					case 0x0E: Transaction(p); break;
					case 0x06: Done(0xFD, 0x20, 0, 0); Flush(); break;
				}
			}
		}
		catch (Exception e) { Console.WriteLine($"[{spid}] connection ends: {e.Message}"); }
		finally { db?.Dispose(); client.Dispose(); }
	}

	// ---- packets ----
	bool ReadMessage(out byte type, out byte status, out byte[] payload)
	{
		var ms = new MemoryStream();
		var h = new byte[8];
		type = status = 0;
		payload = null;
		for (bool first = true; ; first = false)
		{
			if (!Fill(h)) return false;
			if (first) { type = h[0]; status = h[1]; }
			var b = new byte[(h[2] << 8 | h[3]) - 8];
			if (!Fill(b)) return false;
			ms.Write(b);
			if ((h[1] & 1) != 0) break;
		}
		payload = ms.ToArray();
		return true;
	}

	bool Fill(byte[] b)
	{
		for (int n = 0, r; n < b.Length; n += r)
			if ((r = net.Read(b, n, b.Length - n)) <= 0) return false;
		return true;
	}

	/// <summary>Sends the reply built in o as type 4 packets of at most the negotiated size.</summary>
	void Flush()
	{
		var data = o.ToArray();
		o = new MemoryStream();
		lastDone = -1; safe = 0;
		int pos = 0, max = packetSize - 8;
		byte id = 1;
		do
		{
			int n = Math.Min(max, data.Length - pos), len = n + 8;
			net.Write(new byte[] { 4, (byte)(pos + n >= data.Length ? 1 : 0), (byte)(len >> 8), (byte)len, (byte)(spid >> 8), (byte)spid, id++, 0 });
			net.Write(data, pos, n);
			pos += n;
		} while (pos < data.Length);
		net.Flush();
	}

	// ---- token writing ----
	void U8(int v) => o.WriteByte((byte)v);
	void U16(int v) => o.Write(BitConverter.GetBytes((ushort)v));
	void I32(int v) => o.Write(BitConverter.GetBytes(v));
	void I64(long v) => o.Write(BitConverter.GetBytes(v));
	void Raw(byte[] b) => o.Write(b);
	void BVar(string s) { U8(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

	void Env(int type, string nv, string ov) { U8(0xE3); U16(3 + 2 * (nv.Length + ov.Length)); U8(type); BVar(nv); BVar(ov); }
	void EnvBin(int type, byte[] nv, byte[] ov) { U8(0xE3); U16(3 + nv.Length + ov.Length); U8(type); U8(nv.Length); Raw(nv); U8(ov.Length); Raw(ov); }

	void Done(int token, int status, int cmd, long rows)
	{
		lastDone = o.Position + 1;
		U8(token); U16(status); U16(cmd); I64(rows);
		safe = o.Position;
	}

	void Error(int number, string msg)
	{
		const string server = "SqlServerStandIn";
		U8(0xAA); U16(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + 4);
		I32(number); U8(1); U8(16);
		U16(msg.Length); Raw(Encoding.Unicode.GetBytes(msg));
		BVar(server); BVar(""); I32(1);
	}

	// ---- PRELOGIN / LOGIN7 ----
	void PreLogin()
	{
		// VERSION 10.50.1600, ENCRYPTION not supported, INSTOPT, THREADID, MARS off
		var opts = new[] { new byte[] { 10, 50, 6, 64, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, BitConverter.GetBytes(spid), new byte[] { 0 } };
		int off = opts.Length * 5 + 1;
		for (int i = 0; i < opts.Length; i++)
		{
			U8(i); U8(off >> 8); U8(off); U8(0); U8(opts[i].Length);
			off += opts[i].Length;
		}
		U8(0xFF);
		foreach (var b in opts) Raw(b);
		Flush();
	}

	bool Login(byte[] p)
	{
		string Str(int at) => Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);
		var pw = p.AsSpan(BitConverter.ToUInt16(p, 44), BitConverter.ToUInt16(p, 46) * 2).ToArray();
		for (int i = 0; i < pw.Length; i++) { int b = pw[i] ^ 0xA5; pw[i] = (byte)((b << 4) | (b >> 4)); }
		string user = Str(40), catalog = Str(68);
		try
		{
			// The login's user name, password and database are handed on to MariaDB, which decides
			// whether the login succeeds, whereas SQL Server checks them itself.
			db = new MySqlConnection(new MySqlConnectionStringBuilder
			{
				Server = "127.0.0.1", Port = (uint)Program.MariaPort, UserID = user, Password = Encoding.Unicode.GetString(pw),
				Database = catalog, AllowUserVariables = true, Pooling = false, ConvertZeroDateTime = true, DefaultCommandTimeout = 0,
			}.ConnectionString);
			db.Open();
			Sql("SET NAMES utf8mb4; SET sql_mode='MSSQL'");
		}
		catch (Exception e)
		{
			Console.WriteLine($"[{spid}] login failed: {e.Message}");
			Error(18456, $"Login failed for user '{user}'. {e.Message}");
			Done(0xFD, 0x02, 0, 0);
			Flush();
			return false;
		}
		int size = BitConverter.ToInt32(p, 8);
		Env(1, catalog, "master");
		EnvBin(7, Collation, Array.Empty<byte>());
		Env(2, "us_english", "");
		const string prog = "Microsoft SQL Server";
		U8(0xAD); U16(1 + 4 + 1 + prog.Length * 2 + 4);
		// LOGINACK always claims TDS 7.4 and version 10.50.1600, whatever version the client asked
		// for; SQL Server answers with a version the client supports.
		U8(1); Raw(new byte[] { 0x74, 0, 0, 4 }); BVar(prog); Raw(new byte[] { 10, 50, 6, 64 });
		if (size >= 512 && size <= 32767) packetSize = size;
		Env(4, packetSize.ToString(), "4096");
		Done(0xFD, 0, 0, 0);
		Flush();
		return true;
	}

	void Sql(string sql)
	{
		using var cmd = new MySqlCommand(sql, db);
		cmd.ExecuteNonQuery();
	}

	/// <summary>A pooled connection taken again: the session starts anew (open transaction rolled back).</summary>
	void Reset()
	{
		Console.WriteLine($"[{spid}] reset (pooled connection taken again)");
		Sql("ROLLBACK");
		tran = null;
	}

	// ---- transaction manager requests ----
	void Transaction(byte[] p)
	{
		int at = BitConverter.ToInt32(p, 0), req = BitConverter.ToUInt16(p, at);
		try
		{
			var none = Array.Empty<byte>();
			// Only begin (5), commit (7) and rollback (8) do anything here. Other requests, such
			// as savepoints, get a bare DONE, and transaction names, isolation levels and the
			// begin-new-after-commit flag are ignored, whereas SQL Server carries them out.
			switch (req)
			{
				case 5:
					Sql("START TRANSACTION");
					tran = BitConverter.GetBytes((long)spid << 32 | ++tranCount);
					EnvBin(8, tran, none);
					break;
				case 7:
				case 8:
					Sql(req == 7 ? "COMMIT" : "ROLLBACK");
					EnvBin(req == 7 ? 9 : 10, none, tran ?? new byte[8]);
					tran = null;
					break;
			}
			Done(0xFD, 0, 0, 0);
		}
		catch (Exception e)
		{
			Error(e is MySqlException m ? m.Number : 50000, e.Message);
			Done(0xFD, 0x02, 0, 0);
		}
		Flush();
	}

	// ---- RPC: sp_executesql, or a stored procedure with named parameters ----
	void Rpc(byte[] p)
	{
		var r = new Reader(p) { P = BitConverter.ToInt32(p, 0) };
		int nameLen = r.U16();
		string proc = nameLen == 0xFFFF ? "#" + r.U16() : r.Str(nameLen);
		r.U16();
		var ps = new List<(string Name, object Value)>();
		try
		{
			while (r.P < p.Length && p[r.P] != 0x80 && p[r.P] != 0xFF) ps.Add(Param(r));
		}
		catch (Exception e)
		{
			Error(50000, e.Message);
			Done(0xFE, 0x02, 0, 0);
			Flush();
			return;
		}
		if (proc == "#10" || proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
			Exec((string)ps[0].Value, ps.Skip(2).ToList(), true);
		else
			Exec(proc, ps, true, CommandType.StoredProcedure);
	}

	static (string, object) Param(Reader r)
	{
		string name = r.Str(r.U8());
		r.U8(); // status flags
		int type = r.U8(), len;
		switch (type)
		{
			case 0x30: return (name, r.U8());
			case 0x32: return (name, r.U8() != 0);
			case 0x34: return (name, (short)r.U16());
			case 0x38: return (name, r.I32());
			case 0x7F: return (name, r.I64());
			case 0x3B: return (name, BitConverter.ToSingle(r.Take(4)));
			case 0x3E: return (name, BitConverter.ToDouble(r.Take(8)));
			case 0x3D: return (name, Value(0x6F, r.Take(8), 0));
			case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
				r.U8(); len = r.U8();
				return (name, len == 0 ? null : Value(type, r.Take(len), 0));
			case 0x6A: case 0x6C:
				r.U8(); r.U8(); int scale = r.U8(); len = r.U8();
				return (name, len == 0 ? null : Value(type, r.Take(len), scale));
			case 0x28:
				len = r.U8();
				return (name, len == 0 ? null : Value(type, r.Take(len), 0));
			case 0x29: case 0x2A: case 0x2B:
				int sc = r.U8(); len = r.U8();
				return (name, len == 0 ? null : Value(type, r.Take(len), sc));
			case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
				int max = r.U16();
				if (type != 0xA5 && type != 0xAD) r.Take(5);
				byte[] data;
				if (max == 0xFFFF) data = r.Plp();
				else { len = r.U16(); data = len == 0xFFFF ? null : r.Take(len); }
				return (name, data == null ? null : Value(type, data, 0));
			case 0x23: case 0x63: case 0x22:
				r.I32();
				if (type != 0x22) r.Take(5);
				len = r.I32();
				return (name, len == -1 ? null : Value(type, r.Take(len), 0));
		}
		throw new NotSupportedException($"parameter {name}: TDS type 0x{type:X2}");
	}

	static object Value(int type, byte[] b, int scale)
	{
		switch (type)
		{
			case 0x26: return b.Length switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => (object)BitConverter.ToInt64(b) };
			case 0x68: return b[0] != 0;
			case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
			case 0x6E: return (b.Length == 4 ? BitConverter.ToInt32(b) : (long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
			case 0x6F:
				if (b.Length == 4) return SqlBase.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
				// 1/300 s rounded to milliseconds as SqlDateTime does
				return SqlBase.AddDays(BitConverter.ToInt32(b)).AddMilliseconds((long)(BitConverter.ToUInt32(b, 4) / 0.3 + 0.5));
			case 0x24: return new Guid(b);
			case 0x6A: case 0x6C:
				return new decimal(BitConverter.ToInt32(b, 1), BitConverter.ToInt32(b, 5), BitConverter.ToInt32(b, 9), b[0] == 0, (byte)scale);
			case 0x28: return DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16);
			case 0x29: case 0x2A: case 0x2B:
				int tl = type == 0x29 ? b.Length : b.Length - (type == 0x2A ? 3 : 5);
				long t = 0;
				for (int i = tl - 1; i >= 0; i--) t = t << 8 | b[i];
				var time = TimeSpan.FromTicks(t * (long)Math.Pow(10, 7 - scale));
				if (type == 0x29) return time;
				return DateTime.MinValue.AddDays(b[tl] | b[tl + 1] << 8 | b[tl + 2] << 16) + time;
			// The collation sent with each varchar parameter was skipped while reading, so these
			// values always decode as code page 936; SQL Server decodes by the collation sent.
			case 0xA7: case 0xAF: case 0x23: return Encoding.GetEncoding(936).GetString(b);
			case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(b);
			default: return b;
		}
	}

	// ---- executing on MariaDB ----
	void Exec(string text, List<(string Name, object Value)> ps, bool rpc, CommandType type = CommandType.Text)
	{
		int doneToken = rpc ? 0xFF : 0xFD;
		string sql = type == CommandType.Text ? Rewrite.Sql(text) : Rewrite.Name(text);
		Console.WriteLine($"[{spid}] {(type == CommandType.Text ? "" : "CALL ")}{(sql.Length > 2000 ? sql[..2000] + "..." : sql)}");
		try
		{
			using var cmd = new MySqlCommand(sql, db) { CommandType = type };
			foreach (var (name, value) in ps ?? new())
				cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
			using var rd = cmd.ExecuteReader();
			long counted = 0;
			bool rows = false;
			do
			{
				long affected = Math.Max(rd.RecordsAffected, 0);
				if (affected > counted) { Done(doneToken, 0x11, 0xC3, affected - counted); counted = affected; }
				if (rd.FieldCount == 0) continue;
				rows = true;
				var cols = Columns(rd);
				long n = 0;
				while (rd.Read())
				{
					U8(0xD1);
					for (int i = 0; i < cols.Length; i++) Write(cols[i], rd.IsDBNull(i) ? null : rd.GetValue(i));
					safe = o.Position;
					n++;
				}
				Done(doneToken, 0x11, 0xC1, n);
			} while (rd.NextResult());
			rd.Close();
			long total = Math.Max(rd.RecordsAffected, 0);
			if (total > counted || !rows) Done(doneToken, 0x11, 0xC3, total - counted);
			// The return status is always 0 and no output parameter values are sent back, unlike
			// SQL Server, which returns the procedure's own status and its output parameters.
			if (rpc) { U8(0x79); I32(0); Done(0xFE, 0, 0, 0); }
			else ClearMore();
		}
		catch (Exception e)
		{
			Console.WriteLine($"[{spid}] error: {e.Message}");
			o.SetLength(safe);
			Error(e is MySqlException m ? m.Number : 50000, e.Message);
			Done(rpc ? 0xFE : 0xFD, 0x02, 0, 0);
		}
		Flush();
	}

	void ClearMore()
	{
		o.Position = lastDone;
		int st = o.ReadByte() & ~1;
		o.Position = lastDone;
		U8(st);
		o.Position = o.Length;
	}

	/// <summary>COLMETADATA with the types SQL Server would send for these MariaDB columns.</summary>
	Col[] Columns(MySqlDataReader rd)
	{
		var schema = rd.GetColumnSchema();
		var cols = new Col[schema.Count];
		U8(0x81); U16(cols.Length);
		for (int i = 0; i < cols.Length; i++)
		{
			var c = (MySqlDbColumn)schema[i];
			var t = c.DataType;
			int size = c.ColumnSize ?? 0;
			K k = c.ProviderType == MySqlDbType.Bit || t == typeof(bool) ? K.Bit
				: t == typeof(Guid) ? K.Guid
				: t == typeof(decimal) ? K.Dec
				: t == typeof(double) || t == typeof(float) ? K.Flt
				: t == typeof(DateTime) || t == typeof(DateOnly) ? K.Dt
				: t == typeof(byte[]) ? (size > 0 && size <= 8000 ? K.Bin : K.BinMax)
				: t.IsPrimitive ? K.Int
				: size > 0 && size <= 4000 ? K.Str : K.Max;
			byte prec = (byte)Math.Clamp(c.NumericPrecision ?? 38, 1, 38), scale = (byte)Math.Min(c.NumericScale ?? 0, prec);
			cols[i] = new Col(k, prec, scale);
			I32(0); U16(1);
			switch (k)
			{
				// All integer columns, bigint included, are declared as 4-byte int, and Write
				// keeps only the low 32 bits of wider values. SQL Server sends each column with
				// its own type and size, which here differs in the same way for the fixed 17-byte
				// decimal, the 8-byte float, datetime for dates, and nvarchar(4000) or
				// nvarchar(max) for strings.
				case K.Int: U8(0x26); U8(4); break;
				case K.Dec: U8(0x6A); U8(17); U8(prec); U8(scale); break;
				case K.Flt: U8(0x6D); U8(8); break;
				case K.Bit: U8(0x68); U8(1); break;
				case K.Dt: U8(0x6F); U8(8); break;
				case K.Guid: U8(0x24); U8(16); break;
				case K.Str: U8(0xE7); U16(8000); Raw(Collation); break;
				case K.Max: U8(0xE7); U16(0xFFFF); Raw(Collation); break;
				case K.Bin: U8(0xA5); U16(8000); break;
				case K.BinMax: U8(0xA5); U16(0xFFFF); break;
			}
			string name = c.ColumnName.Length > 128 ? c.ColumnName[..128] : c.ColumnName;
			BVar(name);
		}
		return cols;
	}

	void Write(Col c, object v)
	{
		if (v == null)
		{
			if (c.Kind == K.Str || c.Kind == K.Bin) U16(0xFFFF);
			else if (c.Kind == K.Max || c.Kind == K.BinMax) I64(-1);
			else U8(0);
			return;
		}
		switch (c.Kind)
		{
			case K.Int: U8(4); I32(unchecked((int)Convert.ToInt64(v))); break;
			case K.Flt: U8(8); Raw(BitConverter.GetBytes(Convert.ToDouble(v))); break;
			case K.Bit: U8(1); U8(Convert.ToBoolean(v) ? 1 : 0); break;
			case K.Guid: U8(16); Raw(((Guid)v).ToByteArray()); break;
			case K.Dt:
				var d = v is DateOnly dd ? dd.ToDateTime(TimeOnly.MinValue) : (DateTime)v;
				int days = (d.Date - SqlBase).Days, time = (int)(d.TimeOfDay.Ticks / (double)TimeSpan.TicksPerMillisecond * 0.3 + 0.5);
				if (time > 25919999) { time = 0; days++; }
				U8(8); I32(days); I32(time);
				break;
			case K.Dec:
				var m = Math.Round(Convert.ToDecimal(v), Math.Min((int)c.Scale, 28));
				var bits = decimal.GetBits(m);
				var big = ((BigInteger)(uint)bits[2] << 64 | (BigInteger)(uint)bits[1] << 32 | (uint)bits[0]) * BigInteger.Pow(10, c.Scale - ((bits[3] >> 16) & 0xFF));
				var mag = new byte[16];
				big.ToByteArray(true).AsSpan(0, Math.Min(16, big.GetByteCount(true))).CopyTo(mag);
				U8(17); U8(m < 0 ? 0 : 1); Raw(mag);
				break;
			default:
				byte[] b = v as byte[] ?? Encoding.Unicode.GetBytes(v switch
				{
					string s => s,
					DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss.fff"),
					_ => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture),
				});
				if (c.Kind == K.Str || c.Kind == K.Bin) { U16(b.Length); Raw(b); break; }
				I64(b.Length);
				if (b.Length > 0) { I32(b.Length); Raw(b); }
				I32(0);
				break;
		}
	}
}

/// <summary>Reads a request's payload (little-endian).</summary>
class Reader
{
	readonly byte[] b;
	public int P;
	public Reader(byte[] data) { b = data; }
	public byte U8() => b[P++];
	public int U16() { P += 2; return BitConverter.ToUInt16(b, P - 2); }
	public int I32() { P += 4; return BitConverter.ToInt32(b, P - 4); }
	public long I64() { P += 8; return BitConverter.ToInt64(b, P - 8); }
	public byte[] Take(int n) { P += n; return b.AsSpan(P - n, n).ToArray(); }
	public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

	/// <summary>A PLP value (max types) in chunks; null for PLP NULL.</summary>
	public byte[] Plp()
	{
		if (I64() == -1) return null;
		var ms = new MemoryStream();
		for (int n; (n = I32()) > 0;) ms.Write(Take(n));
		return ms.ToArray();
	}
}
