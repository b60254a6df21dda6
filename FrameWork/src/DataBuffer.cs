using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FrameWork
{
	/// <summary>
	/// Growable little-endian byte buffer with one position for reads and writes. A string is its
	/// UTF-8 byte count and bytes; a sized section is its byte count and bytes.
	/// </summary>
	public class DataBuffer
	{
		protected MemoryStream m_aStream;
		protected BinaryReader m_aReader;
		protected BinaryWriter m_aWriter;
		protected Stack<long> m_stkSectionEnds = new Stack<long>();

		public DataBuffer() : this(new byte[0])
		{
		}

		public DataBuffer(byte[] pData)
		{
			m_aStream = new MemoryStream();
			m_aStream.Write(pData, 0, pData.Length);
			m_aStream.Position = 0;
			m_aReader = new BinaryReader(m_aStream);
			m_aWriter = new BinaryWriter(m_aStream);
		}

		public byte[] ToArray()
		{
			return m_aStream.ToArray();
		}

		public void Rewind()
		{
			m_aStream.Position = 0;
		}

		public int ReadInt()
		{
			return m_aReader.ReadInt32();
		}

		public short ReadShort()
		{
			return m_aReader.ReadInt16();
		}

		public byte ReadByte()
		{
			return m_aReader.ReadByte();
		}

		public bool ReadBool()
		{
			return m_aReader.ReadBoolean();
		}

		public double ReadDouble()
		{
			return m_aReader.ReadDouble();
		}

		public string ReadString()
		{
			int nLen = ReadInt();
			return Encoding.UTF8.GetString(m_aReader.ReadBytes(nLen));
		}

		/// <summary>
		/// Reads the whole string and keeps at most nMax characters of it.
		/// </summary>
		public void ReadString(ref string rStr, long nMax)
		{
			rStr = ReadString();
			if (rStr.Length > nMax)
			{
				rStr = rStr.Substring(0, (int)nMax);
			}
		}

		public CBDate ReadCBDate()
		{
			CBDate aDate = new CBDate();
			aDate.m_nYear = ReadShort();
			aDate.m_nMonth = ReadShort();
			aDate.m_nDay = ReadShort();
			return aDate;
		}

		public void BeginSizedRead()
		{
			int nSize = ReadInt();
			m_stkSectionEnds.Push(m_aStream.Position + nSize);
		}

		public void EndSizedRead()
		{
			m_aStream.Position = m_stkSectionEnds.Pop();
		}

		public void WriteInt(int n)
		{
			m_aWriter.Write(n);
		}

		public void WriteShort(short n)
		{
			m_aWriter.Write(n);
		}

		public void WriteBool(bool b)
		{
			m_aWriter.Write(b);
		}

		public void WriteDouble(double r)
		{
			m_aWriter.Write(r);
		}

		public void WriteString(string str)
		{
			byte[] pBytes = Encoding.UTF8.GetBytes(str);
			WriteInt(pBytes.Length);
			m_aWriter.Write(pBytes);
		}
	}
}
