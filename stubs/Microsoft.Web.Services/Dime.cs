// Stand-in for Web Services Enhancements (WSE), which no registry serves: DIME attachments
// and their encoding on the wire (draft-nielsen-dime-02), both ways.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Microsoft.Web.Services.Dime
{
	/// <summary>
	/// The DIME TYPE_T values.
	/// </summary>
	public enum TypeFormatEnum
	{
		Unchanged = 0,
		MediaType = 1,
		AbsoluteUri = 2,
		Unknown = 3,
		None = 4
	}

	public class DimeAttachment
	{
		private string m_id;
		private string m_type;
		private TypeFormatEnum m_typeFormat = TypeFormatEnum.MediaType;
		private Stream m_stream;

		public DimeAttachment() {}

		/// <summary>
		/// WSE's DimeAttachment also has constructors without an id and ones taking a file path
		/// instead of a Stream; this stub offers only this one and the empty constructor.
		/// </summary>
		public DimeAttachment(string id, string type, TypeFormatEnum typeFormat, Stream stream)
		{
			m_id = id;
			m_type = type;
			m_typeFormat = typeFormat;
			m_stream = stream;
		}

		public string Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public string Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public TypeFormatEnum TypeFormat
		{
			get { return m_typeFormat; }
			set { m_typeFormat = value; }
		}

		public Stream Stream
		{
			get { return m_stream; }
			set { m_stream = value; }
		}
	}

	public class DimeAttachmentCollection : CollectionBase
	{
		public void Add(DimeAttachment attachment)
		{
			List.Add(attachment);
		}

		public DimeAttachment this[int index]
		{
			get { return (DimeAttachment)List[index]; }
		}
	}

	/// <summary>
	/// A DIME message: the SOAP envelope in the first record, then one record per attachment.
	/// </summary>
	internal sealed class DimeMessage
	{
		public const string ContentType = "application/dime";
		private const string SoapEnvelopeType = "http://schemas.xmlsoap.org/soap/envelope/";

		private DimeMessage() {}

		public static bool IsDime(string contentType)
		{
			return contentType != null && contentType.ToLower().StartsWith(ContentType);
		}

		public static void Write(Stream output, byte[] envelope, DimeAttachmentCollection attachments)
		{
			int last = attachments.Count;
			WriteRecord(output, true, last == 0, TypeFormatEnum.AbsoluteUri, SoapEnvelopeType, "uuid:" + Guid.NewGuid().ToString(), envelope);
			for (int i = 0; i < attachments.Count; i++)
			{
				DimeAttachment att = attachments[i];
				string id = (att.Id == null || att.Id.Length == 0) ? "uuid:" + Guid.NewGuid().ToString() : att.Id;
				WriteRecord(output, false, i == last - 1, att.TypeFormat, att.Type, id, ReadAll(att.Stream));
			}
		}

		/// <summary>
		/// Returns the first record's payload, the envelope; the other records become attachments.
		/// </summary>
		public static byte[] Read(Stream input, DimeAttachmentCollection attachments)
		{
			byte[] envelope = null;
			bool end = false;
			while (!end)
			{
				byte[] header = ReadExactly(input, 12);
				if ((header[0] >> 3) != 1)
					throw new IOException("Not a DIME version 1 record.");
				end = (header[0] & 0x02) != 0;
				bool chunked = (header[0] & 0x01) != 0;
				TypeFormatEnum typeFormat = (TypeFormatEnum)(header[1] >> 4);
				int optionsLength = (header[2] << 8) | header[3];
				int idLength = (header[4] << 8) | header[5];
				int typeLength = (header[6] << 8) | header[7];
				int dataLength = (header[8] << 24) | (header[9] << 16) | (header[10] << 8) | header[11];

				ReadExactly(input, Padded(optionsLength));
				string id = Encoding.ASCII.GetString(ReadExactly(input, Padded(idLength)), 0, idLength);
				string type = Encoding.ASCII.GetString(ReadExactly(input, Padded(typeLength)), 0, typeLength);
				MemoryStream data = new MemoryStream();
				data.Write(ReadExactly(input, Padded(dataLength)), 0, dataLength);

				// Chunks that follow carry the rest of this payload, with no type or id of their own.
				while (chunked)
				{
					byte[] chunkHeader = ReadExactly(input, 12);
					end = (chunkHeader[0] & 0x02) != 0;
					chunked = (chunkHeader[0] & 0x01) != 0;
					int skip = Padded((chunkHeader[2] << 8) | chunkHeader[3]) + Padded((chunkHeader[4] << 8) | chunkHeader[5]) + Padded((chunkHeader[6] << 8) | chunkHeader[7]);
					int chunkLength = (chunkHeader[8] << 24) | (chunkHeader[9] << 16) | (chunkHeader[10] << 8) | chunkHeader[11];
					ReadExactly(input, skip);
					data.Write(ReadExactly(input, Padded(chunkLength)), 0, chunkLength);
				}

				if (envelope == null)
					envelope = data.ToArray();
				else
				{
					data.Position = 0;
					attachments.Add(new DimeAttachment(id, type, typeFormat, data));
				}
			}
			return envelope;
		}

		private static void WriteRecord(Stream output, bool first, bool last, TypeFormatEnum typeFormat, string type, string id, byte[] data)
		{
			byte[] idBytes = Encoding.ASCII.GetBytes(id == null ? string.Empty : id);
			byte[] typeBytes = Encoding.ASCII.GetBytes(type == null ? string.Empty : type);
			byte[] header = new byte[12];
			header[0] = (byte)(0x08 | (first ? 0x04 : 0) | (last ? 0x02 : 0));
			header[1] = (byte)((int)typeFormat << 4);
			header[4] = (byte)(idBytes.Length >> 8);
			header[5] = (byte)idBytes.Length;
			header[6] = (byte)(typeBytes.Length >> 8);
			header[7] = (byte)typeBytes.Length;
			header[8] = (byte)(data.Length >> 24);
			header[9] = (byte)(data.Length >> 16);
			header[10] = (byte)(data.Length >> 8);
			header[11] = (byte)data.Length;
			output.Write(header, 0, header.Length);
			WritePadded(output, idBytes);
			WritePadded(output, typeBytes);
			WritePadded(output, data);
		}

		private static void WritePadded(Stream output, byte[] bytes)
		{
			output.Write(bytes, 0, bytes.Length);
			output.Write(new byte[4], 0, Padded(bytes.Length) - bytes.Length);
		}

		private static int Padded(int length)
		{
			return (length + 3) & ~3;
		}

		private static byte[] ReadExactly(Stream input, int count)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = input.Read(buffer, read, count - read);
				if (n <= 0)
					throw new IOException("The DIME message ends too early.");
				read += n;
			}
			return buffer;
		}

		internal static byte[] ReadAll(Stream stream)
		{
			if (stream == null)
				return new byte[0];
			if (stream.CanSeek)
				stream.Position = 0;
			MemoryStream ms = new MemoryStream();
			byte[] buffer = new byte[8192];
			int n;
			while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
				ms.Write(buffer, 0, n);
			if (stream.CanSeek)
				stream.Position = 0;
			return ms.ToArray();
		}
	}
}
