// Stand-in for SQL Server: one client's TDS session, its batches and stored-procedure calls handed to MariaDB.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace SqlServerStub
{
	// A TDS data type: type byte, length (Max = the MAX/PLP form), precision and scale.
	sealed class TdsType
	{
		public readonly byte Type;
		public readonly int Len;
		public readonly byte Prec;
		public readonly byte Scale;

		public TdsType(byte type, int len, byte prec = 0, byte scale = 0)
		{
			Type = type;
			Len = len;
			Prec = prec;
			Scale = scale;
		}
	}

	// One client connection: TDS 7.4 without encryption, backed by one MariaDB connection.
	sealed class TdsSession
	{
		const byte IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D, DateTimeN = 0x6F;
		const byte Image = 0x22, Text = 0x23, NText = 0x63, BigVarBinary = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF;
		const int Max = 0xFFFF;
		const byte TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF;
		const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20, CmdSelect = 0xC1;

		// SQL_Latin1_General_CP1_CI_AS: what VARCHAR parameters are encoded with (code page 1252).
		static readonly byte[] s_collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		static readonly Encoding s_ansi = AnsiEncoding();
		static readonly DateTime s_base = new DateTime(1900, 1, 1);
		static readonly CultureInfo s_inv = CultureInfo.InvariantCulture;
		static int s_lastSpid = 50;

		readonly TcpClient m_client;
		readonly NetworkStream m_stream;
		readonly string m_mariaHost;
		readonly uint m_mariaPort;
		readonly int m_spid = Interlocked.Increment(ref s_lastSpid);
		readonly byte[] m_out = new byte[32768];
		int m_outPos = 8;
		int m_packetSize = 4096;
		byte m_packetId = 1;
		MySqlConnection m_db;

		sealed class Output
		{
			public int Ordinal;
			public string Name;
			public TdsType Type;
			public MySqlParameter Parameter;
		}

		public TdsSession(TcpClient client, string mariaHost, uint mariaPort)
		{
			m_client = client;
			m_client.NoDelay = true;
			m_stream = client.GetStream();
			m_mariaHost = mariaHost;
			m_mariaPort = mariaPort;
		}

		static Encoding AnsiEncoding()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			return Encoding.GetEncoding(1252);
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					byte type, status;
					byte[] msg = ReadMessage(out type, out status);
					if (type == 0x12)
						Prelogin();
					else if (type == 0x10)
					{
						if (!Login(msg))
							break;
						continue;
					}
					else if (type == 0x06)
						Done(TokDone, DoneAttn, 0, 0);
					else if (type == 0x01 || type == 0x03)
					{
						if ((status & 0x08) != 0)
						{
							// RESETCONNECTION: acknowledge it, nothing to reset here.
							W(0xE3); W16(3); W(18); W(0); W(0);
						}
						if (type == 0x01)
							Batch(msg);
						else
							Rpc(msg);
					}
					else
					{
						// Other requests, such as bulk loads or transaction-manager requests, get
						// error 50000 here; SQL Server serves them.
						Error(50000, "TDS packet type " + type + " is not supported by the SQL Server stand-in", 16);
						Done(TokDone, DoneError, 0, 0);
					}
					EndMessage();
				}
			}
			catch (IOException)
			{
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
			finally
			{
				m_db?.Dispose();
				m_client.Close();
			}
		}

		byte[] ReadMessage(out byte type, out byte status)
		{
			var header = new byte[8];
			var body = new MemoryStream();
			m_stream.ReadExactly(header, 0, 8);
			type = header[0];
			status = header[1];
			while (true)
			{
				var data = new byte[(header[2] << 8 | header[3]) - 8];
				m_stream.ReadExactly(data, 0, data.Length);
				body.Write(data, 0, data.Length);
				if ((header[1] & 0x01) != 0)
					return body.ToArray();
				m_stream.ReadExactly(header, 0, 8);
			}
		}

		void Prelogin()
		{
			// VERSION 16.0.2000, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT = 0, MARS = off.
			byte[] p = { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 16, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 };
			WBytes(p);
		}

		bool Login(byte[] m)
		{
			int packetSize = BitConverter.ToInt32(m, 8);
			string user = LoginString(m, 40), database = LoginString(m, 68);
			int passwordOffset = U16(m, 44);
			var password = new byte[U16(m, 46) * 2];
			for (int i = 0; i < password.Length; i++)
			{
				int b = m[passwordOffset + i] ^ 0xA5;
				password[i] = (byte)((b >> 4) | (b << 4));
			}
			var csb = new MySqlConnectionStringBuilder
			{
				Server = m_mariaHost,
				Port = m_mariaPort,
				UserID = user,
				Password = Encoding.Unicode.GetString(password),
				Database = database,
				Pooling = false,
				AllowUserVariables = true,
				GuidFormat = MySqlGuidFormat.None,
				ConvertZeroDateTime = true,
				DefaultCommandTimeout = 0,
			};
			try
			{
				m_db = new MySqlConnection(csb.ConnectionString);
				m_db.Open();
			}
			catch (Exception e)
			{
				Error(18456, "Login failed for user '" + user + "'. " + e.Message, 14);
				Done(TokDone, DoneError, 0, 0);
				EndMessage();
				return false;
			}

			EnvChange(1, database, "master");
			W(0xE3); W16(8); W(7); W(5); WBytes(s_collation); W(0);
			string program = "Microsoft SQL Server";
			W(0xAD); W16(10 + program.Length * 2); W(1);
			// The login acknowledgement always claims TDS 7.4, whatever version the client asked
			// for; SQL Server answers with the version both sides agree on.
			W(0x74); W(0); W(0); W(0x04);
			WB(program);
			W(16); W(0); W(0x07); W(0xD0);
			packetSize = packetSize == 0 ? 4096 : Math.Clamp(packetSize, 512, 32767);
			EnvChange(4, packetSize.ToString(s_inv), m_packetSize.ToString(s_inv));
			Done(TokDone, 0, 0, 0);
			EndMessage();
			m_packetSize = packetSize;
			return true;
		}

		static string LoginString(byte[] m, int at)
		{
			return Encoding.Unicode.GetString(m, U16(m, at), U16(m, at + 2) * 2);
		}

		void Batch(byte[] m)
		{
			int p = BitConverter.ToInt32(m, 0);
			try
			{
				// The batch text goes to MariaDB unchanged, so T-SQL that MariaDB does not accept
				// fails here, where SQL Server would run it.
				using (var cmd = new MySqlCommand(Encoding.Unicode.GetString(m, p, m.Length - p), m_db))
				using (MySqlDataReader r = cmd.ExecuteReader())
				{
					Results(r, TokDone);
					int affected = r.RecordsAffected;
					Done(TokDone, affected >= 0 ? DoneCount : 0, 0, affected);
				}
			}
			catch (Exception e) when (!(e is IOException))
			{
				Fail(e, TokDone);
			}
		}

		void Rpc(byte[] m)
		{
			try
			{
				int p = BitConverter.ToInt32(m, 0);
				int nameLength = U16(m, p);
				p += 2;
				if (nameLength == 0xFFFF)
					throw new NotSupportedException("System procedures called by id (sp_executesql and the like) are not supported by the SQL Server stand-in");
				string[] parts = Encoding.Unicode.GetString(m, p, nameLength * 2).Split('.');
				p += nameLength * 2 + 2;

				// Only the last part of the procedure name is used, so any database or schema
				// prefix is dropped; SQL Server resolves the full name.
				using (var cmd = new MySqlCommand(parts[parts.Length - 1].Trim('[', ']'), m_db))
				{
					cmd.CommandType = CommandType.StoredProcedure;
					var outputs = new List<Output>();
					for (int ordinal = 0; p < m.Length; ordinal++)
					{
						int length = m[p++];
						string name = Encoding.Unicode.GetString(m, p, length * 2);
						p += length * 2;
						bool byRef = (m[p++] & 0x01) != 0;
						TdsType type = ReadTypeInfo(m, ref p);
						var parameter = new MySqlParameter(name.TrimStart('@'), Decode(type, ReadRaw(m, ref p, type)));
						if (byRef)
						{
							parameter.Direction = ParameterDirection.InputOutput;
							outputs.Add(new Output { Ordinal = ordinal, Name = name, Type = ForOutput(type), Parameter = parameter });
						}
						cmd.Parameters.Add(parameter);
					}

					int affected;
					using (MySqlDataReader r = cmd.ExecuteReader())
					{
						Results(r, TokDoneInProc);
						affected = r.RecordsAffected;
					}
					var values = new object[outputs.Count];
					for (int i = 0; i < values.Length; i++)
						values[i] = Coerce(outputs[i].Type, outputs[i].Parameter.Value);
					// The return status is always 0; SQL Server sends the value the procedure
					// returned.
					W(0x79); W32(0);
					for (int i = 0; i < values.Length; i++)
					{
						Output o = outputs[i];
						W(0xAC); W16(o.Ordinal); WB(o.Name); W(0x01); W32(0); W16(0x0001);
						TypeInfo(o.Type);
						Value(o.Type, values[i]);
					}
					Done(TokDoneProc, affected >= 0 ? DoneCount : 0, 0, affected);
				}
			}
			catch (Exception e) when (!(e is IOException))
			{
				Fail(e, TokDoneProc);
			}
		}

		void Results(MySqlDataReader r, byte doneToken)
		{
			do
			{
				if (r.FieldCount == 0)
					continue;
				ReadOnlyCollection<DbColumn> schema = r.GetColumnSchema();
				var types = new TdsType[r.FieldCount];
				W(0x81); W16(types.Length);
				for (int i = 0; i < types.Length; i++)
				{
					types[i] = ColumnType(schema[i], r.GetFieldType(i));
					// Every column is flagged nullable, whatever MariaDB reports; SQL Server sends
					// each column's real nullability.
					W32(0); W16(0x0001);
					TypeInfo(types[i]);
					string name = r.GetName(i);
					WB(name.Length > 128 ? name.Substring(0, 128) : name);
				}
				var values = new object[types.Length];
				long rows = 0;
				while (r.Read())
				{
					r.GetValues(values);
					W(0xD1);
					for (int i = 0; i < types.Length; i++)
						Value(types[i], values[i] is DBNull ? null : values[i]);
					rows++;
				}
				Done(doneToken, DoneMore | DoneCount, CmdSelect, rows);
			}
			while (r.NextResult());
		}

		void Fail(Exception e, byte doneToken)
		{
			var me = e as MySqlException;
			// MariaDB error numbers are passed on unchanged, although they differ from SQL
			// Server's numbers for the same failures.
			Error(me != null && me.Number != 0 ? me.Number : 50000, e.Message, 16);
			Done(doneToken, DoneError, 0, 0);
		}

		// MariaDB column → TDS type of the result set.
		static TdsType ColumnType(DbColumn c, Type t)
		{
			int size = c.ColumnSize ?? -1;
			if (t == typeof(string))
				return new TdsType(NVarChar, size > 0 && size <= 4000 ? size * 2 : Max);
			if (t == typeof(bool) || (t == typeof(ulong) && size == 1))
				return new TdsType(BitN, 1);
			if (t == typeof(byte))
				return new TdsType(IntN, 1);
			if (t == typeof(sbyte) || t == typeof(short))
				return new TdsType(IntN, 2);
			if (t == typeof(ushort) || t == typeof(int))
				return new TdsType(IntN, 4);
			if (t == typeof(uint) || t == typeof(long) || t == typeof(ulong))
				return new TdsType(IntN, 8);
			if (t == typeof(float))
				return new TdsType(FltN, 4);
			if (t == typeof(double))
				return new TdsType(FltN, 8);
			if (t == typeof(decimal))
			{
				int prec = Math.Clamp(c.NumericPrecision ?? 38, 1, 38);
				return new TdsType(DecimalN, 17, (byte)prec, (byte)Math.Min(Math.Min(c.NumericScale ?? 0, prec), 28));
			}
			if (t == typeof(DateTime))
				return new TdsType(DateTimeN, 8);
			if (t == typeof(byte[]))
				return new TdsType(BigVarBinary, Max);
			return new TdsType(NVarChar, Max);
		}

		// Declared parameter type → type of its RETURNVALUE.
		static TdsType ForOutput(TdsType t)
		{
			switch (t.Type)
			{
				case IntN: case BitN: case FltN: case DateTimeN: case DecimalN: case NumericN:
				case BigVarChar: case BigChar: case NVarChar: case NChar: case BigVarBinary: case BigBinary:
					return t;
				case Image:
					return new TdsType(BigVarBinary, Max);
				case Text:
					return new TdsType(BigVarChar, Max);
				default:
					return new TdsType(NVarChar, Max);
			}
		}

		// An output value from MariaDB → the CLR value that Value() writes for type t; character types are cut or padded as SQL Server does.
		static object Coerce(TdsType t, object v)
		{
			if (v == null || v is DBNull)
				return null;
			switch (t.Type)
			{
				case IntN: return Convert.ToInt64(v is byte[] b ? ToBool(b) : v, s_inv);
				case BitN: return v is byte[] bits ? ToBool(bits) : v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(v, s_inv);
				case FltN: return Convert.ToDouble(v, s_inv);
				case DateTimeN: return Convert.ToDateTime(v, s_inv);
				case DecimalN: case NumericN: return Convert.ToDecimal(v, s_inv);
				case BigVarBinary: case BigBinary: return v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, s_inv));
			}
			string text = v is byte[] raw ? Encoding.UTF8.GetString(raw) : v is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss.fff", s_inv) : Convert.ToString(v, s_inv);
			if (t.Len != Max)
			{
				int chars = t.Type == NVarChar || t.Type == NChar ? t.Len / 2 : t.Len;
				text = text.Length > chars ? text.Substring(0, chars) : t.Type == NChar || t.Type == BigChar ? text.PadRight(chars) : text;
			}
			return text;
		}

		static bool ToBool(byte[] b)
		{
			return Array.Exists(b, x => x != 0);
		}

		void TypeInfo(TdsType t)
		{
			W(t.Type);
			switch (t.Type)
			{
				case DecimalN: case NumericN:
					W(17); W(t.Prec); W(t.Scale);
					break;
				case BigVarChar: case BigChar: case NVarChar: case NChar:
					W16(t.Len); WBytes(s_collation);
					break;
				case BigVarBinary: case BigBinary:
					W16(t.Len);
					break;
				default:
					W((byte)t.Len);
					break;
			}
		}

		void Value(TdsType t, object v)
		{
			if (v == null && t.Type is IntN or BitN or FltN or DateTimeN or DecimalN or NumericN)
			{
				W(0);
				return;
			}
			switch (t.Type)
			{
				case IntN:
					long x = Convert.ToInt64(v, s_inv);
					W((byte)t.Len);
					for (int i = 0; i < t.Len; i++)
						W((byte)(x >> (8 * i)));
					break;
				case BitN:
					W(1); W((byte)(Convert.ToBoolean(v, s_inv) ? 1 : 0));
					break;
				case FltN:
					W((byte)t.Len);
					if (t.Len == 4)
						W32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v, s_inv)));
					else
						W64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, s_inv)));
					break;
				case DateTimeN:
					DateTime d = Convert.ToDateTime(v, s_inv);
					int days = (d.Date - s_base).Days;
					W((byte)t.Len);
					if (t.Len == 4)
					{
						W16(days); W16((int)d.TimeOfDay.TotalMinutes);
						break;
					}
					long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
					if (ticks >= 300L * 86400)
					{
						days++;
						ticks = 0;
					}
					W32(days); W32((int)ticks);
					break;
				case DecimalN: case NumericN:
					int[] bits = decimal.GetBits(Math.Round(Convert.ToDecimal(v, s_inv), Math.Min((int)t.Scale, 28)));
					var mantissa = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
					int scale = (bits[3] >> 16) & 0xFF;
					mantissa = scale <= t.Scale ? mantissa * BigInteger.Pow(10, t.Scale - scale) : mantissa / BigInteger.Pow(10, scale - t.Scale);
					byte[] magnitude = mantissa.ToByteArray();
					W(17); W((byte)(bits[3] < 0 ? 0 : 1));
					for (int i = 0; i < 16; i++)
						W(i < magnitude.Length ? magnitude[i] : (byte)0);
					break;
				default:
					byte[] b = v == null ? null : v as byte[] ?? (t.Type == NVarChar || t.Type == NChar ? Encoding.Unicode : s_ansi).GetBytes(Convert.ToString(v, s_inv));
					if (t.Len == Max)
					{
						W64(b == null ? -1 : b.Length);
						if (b == null)
							break;
						if (b.Length > 0)
						{
							W32(b.Length); WBytes(b);
						}
						W32(0);
					}
					else if (b == null)
						W16(0xFFFF);
					else
					{
						W16(b.Length); WBytes(b);
					}
					break;
			}
		}

		static TdsType ReadTypeInfo(byte[] m, ref int p)
		{
			byte type = m[p++];
			TdsType t;
			switch (type)
			{
				case IntN: case BitN: case FltN: case DateTimeN:
					return new TdsType(type, m[p++]);
				case DecimalN: case NumericN:
					t = new TdsType(type, m[p], m[p + 1], m[p + 2]);
					p += 3;
					return t;
				case BigVarBinary: case BigBinary:
					t = new TdsType(type, U16(m, p));
					p += 2;
					return t;
				case BigVarChar: case BigChar: case NVarChar: case NChar:
					t = new TdsType(type, U16(m, p));
					p += 7;
					return t;
				case Image:
					p += 4;
					return new TdsType(type, 0);
				case Text: case NText:
					p += 9;
					return new TdsType(type, 0);
				default:
					throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2") + " is not supported by the SQL Server stand-in");
			}
		}

		static byte[] ReadRaw(byte[] m, ref int p, TdsType t)
		{
			int n;
			switch (t.Type)
			{
				case Image: case Text: case NText:
					n = BitConverter.ToInt32(m, p);
					p += 4;
					break;
				case BigVarBinary: case BigBinary: case BigVarChar: case BigChar: case NVarChar: case NChar:
					if (t.Len == Max)
						return ReadPlp(m, ref p);
					n = U16(m, p);
					p += 2;
					if (n == 0xFFFF)
						n = -1;
					break;
				default:
					n = m[p++];
					if (n == 0)
						n = -1;
					break;
			}
			if (n < 0)
				return null;
			var b = new byte[n];
			Buffer.BlockCopy(m, p, b, 0, n);
			p += n;
			return b;
		}

		static byte[] ReadPlp(byte[] m, ref int p)
		{
			ulong total = BitConverter.ToUInt64(m, p);
			p += 8;
			if (total == ulong.MaxValue)
				return null;
			var data = new MemoryStream();
			for (int n; (n = BitConverter.ToInt32(m, p)) != 0; p += n)
			{
				p += 4;
				data.Write(m, p, n);
			}
			p += 4;
			return data.ToArray();
		}

		static object Decode(TdsType t, byte[] b)
		{
			if (b == null)
				return DBNull.Value;
			switch (t.Type)
			{
				case IntN:
					return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
				case BitN:
					return b[0] != 0;
				case FltN:
					return b.Length == 4 ? BitConverter.ToSingle(b, 0) : (object)BitConverter.ToDouble(b, 0);
				case DateTimeN:
					if (b.Length == 4)
						return s_base.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
					return s_base.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds((int)(BitConverter.ToUInt32(b, 4) / 0.3 + 0.5));
				case DecimalN: case NumericN:
					var d = new byte[17];
					Buffer.BlockCopy(b, 0, d, 0, Math.Min(b.Length, 17));
					return new decimal(BitConverter.ToInt32(d, 1), BitConverter.ToInt32(d, 5), BitConverter.ToInt32(d, 9), d[0] == 0, t.Scale);
				case NVarChar: case NChar: case NText:
					return Encoding.Unicode.GetString(b);
				case BigVarChar: case BigChar: case Text:
					return s_ansi.GetString(b);
				default:
					return b;
			}
		}

		void Error(int number, string message, byte severity)
		{
			if (message.Length > 2000)
				message = message.Substring(0, 2000);
			W(0xAA); W16(12 + message.Length * 2); W32(number); W(1); W(severity);
			W16(message.Length); WBytes(Encoding.Unicode.GetBytes(message));
			// No server or procedure name is sent, and the line is always 1; SQL Server fills
			// these in.
			W(0); W(0); W32(1);
		}

		void Done(byte token, int status, int command, long count)
		{
			W(token); W16(status); W16(command); W64(Math.Max(count, 0));
		}

		void EnvChange(byte type, string newValue, string oldValue)
		{
			W(0xE3); W16(3 + (newValue.Length + oldValue.Length) * 2); W(type); WB(newValue); WB(oldValue);
		}

		static int U16(byte[] b, int p)
		{
			return b[p] | b[p + 1] << 8;
		}

		void W(byte b)
		{
			if (m_outPos == m_packetSize)
				SendPacket(false);
			m_out[m_outPos++] = b;
		}

		void W16(int v)
		{
			W((byte)v); W((byte)(v >> 8));
		}

		void W32(int v)
		{
			W16(v); W16(v >> 16);
		}

		void W64(long v)
		{
			W32((int)v); W32((int)(v >> 32));
		}

		void WB(string s)
		{
			W((byte)s.Length); WBytes(Encoding.Unicode.GetBytes(s));
		}

		void WBytes(byte[] b)
		{
			for (int done = 0; done < b.Length; )
			{
				if (m_outPos == m_packetSize)
					SendPacket(false);
				int n = Math.Min(b.Length - done, m_packetSize - m_outPos);
				Buffer.BlockCopy(b, done, m_out, m_outPos, n);
				m_outPos += n;
				done += n;
			}
		}

		void SendPacket(bool last)
		{
			m_out[0] = 0x04;
			m_out[1] = (byte)(last ? 0x01 : 0x00);
			m_out[2] = (byte)(m_outPos >> 8);
			m_out[3] = (byte)m_outPos;
			m_out[4] = (byte)(m_spid >> 8);
			m_out[5] = (byte)m_spid;
			m_out[6] = m_packetId++;
			m_out[7] = 0;
			m_stream.Write(m_out, 0, m_outPos);
			m_outPos = 8;
		}

		void EndMessage()
		{
			SendPacket(true);
			m_packetId = 1;
		}
	}
}
