using System;
using System.IO;

namespace FrameWork
{
	/// <summary>
	/// Message types, sent as a short in each message header.
	/// </summary>
	public enum SocketsMessageType : short
	{
		eDoLogon = 1,
		eYOUR_ID = 2,
		eARE_YOU_ALIVE = 3,
		eTELL_IF_ALIVE = 4,
		eINVALID_PASSWORD = 5,
		eLOG_OFF = 6,
		eALREADY_LOGGED_ON = 7,
		eACCOUNT_LOCKOUT = 8,
		eGUID_DISABLED = 9,
		SERVER_ISALIVE = 20,
		QUERY_SERVERALIVE = 21,
		NEWACCOUNT = 22,
		FORCE_LOGOFF = 23,
		INAPPPURCHASE = 24,
		INAPPPURCHASE_REPLY = 25,
		REQUEST_INAPPPURCHASE_LIST = 26,
		INAPPPURCHASE_LIST_REPLY = 27,
		RECONNECT_OK = 28,
		REDIRECT = 29,
		ACCOUNTEXPIRED = 30,
		ACCOUNTEXPIRES_SOON = 31,
		REQUESTSERIALID = 32,
		SERIALIDDATA = 33,
		SERIALIDANSWER = 34,
		REQUESTSERIALCONVERSION = 35,
		REQUESTSERIALCONVERSION_ANSWER = 36,
		REQUEST_STATISTICS = 37,
		STATISTICSDATA = 38,
		ACCESS_DENIED = 39,
		PINGFAILED = 40,
		QUERY_PLAYERONLINE = 41,
		CLIENTPING = 42,
	}

	/// <summary>
	/// A plain header (type, sender id, receiver id, int value) and its data buffer. On the wire
	/// the payload length comes first, then the header, then the payload scrambled with the code
	/// key; key 0 leaves the payload as it is.
	/// </summary>
	public class CSocketsMessage
	{
		protected short m_nSType;
		protected int m_nIdSender;
		protected int m_nIdReceiver;
		protected int m_nIntVal;
		protected DataBuffer m_pDataBuf = new DataBuffer();

		public CSocketsMessage()
		{
		}

		public CSocketsMessage(SocketsMessageType eType)
		{
			SetSType(eType);
		}

		public CSocketsMessage(SocketsMessageType eType, int nIdSender, int nIdReceiver)
		{
			SetSType(eType);
			Address(nIdSender, nIdReceiver);
		}

		public short GetSType()
		{
			return m_nSType;
		}

		public void SetSType(SocketsMessageType eType)
		{
			m_nSType = (short)eType;
		}

		public void SetIdSender(int nId)
		{
			m_nIdSender = nId;
		}

		public void SetIdReceiver(int nId)
		{
			m_nIdReceiver = nId;
		}

		public int GetIdSender()
		{
			return m_nIdSender;
		}

		public int GetIdReceiver()
		{
			return m_nIdReceiver;
		}

		public int GetIntVal()
		{
			return m_nIntVal;
		}

		public void SetIntVal(int n)
		{
			m_nIntVal = n;
		}

		public DataBuffer GetPDataBuf()
		{
			return m_pDataBuf;
		}

		public void Address(int nIdSender, int nIdReceiver)
		{
			m_nIdSender = nIdSender;
			m_nIdReceiver = nIdReceiver;
		}

		public void Write(Stream aStream, int nCodeKey)
		{
			byte[] pData = Scramble(m_pDataBuf.ToArray(), nCodeKey);
			BinaryWriter aWriter = new BinaryWriter(aStream);
			aWriter.Write(pData.Length);
			aWriter.Write(m_nSType);
			aWriter.Write(m_nIdSender);
			aWriter.Write(m_nIdReceiver);
			aWriter.Write(m_nIntVal);
			aWriter.Write(pData);
			aWriter.Flush();
		}

		/// <summary>
		/// Fills this message from the stream; throws EndOfStreamException when the stream ends.
		/// </summary>
		public void Read(Stream aStream, int nCodeKey)
		{
			BinaryReader aReader = new BinaryReader(aStream);
			byte[] pData = new byte[aReader.ReadInt32()];
			m_nSType = aReader.ReadInt16();
			m_nIdSender = aReader.ReadInt32();
			m_nIdReceiver = aReader.ReadInt32();
			m_nIntVal = aReader.ReadInt32();
			aStream.ReadExactly(pData, 0, pData.Length);
			m_pDataBuf = new DataBuffer(Scramble(pData, nCodeKey));
		}

		private static byte[] Scramble(byte[] pData, int nCodeKey)
		{
			for (int i = 0; i < pData.Length; i++)
			{
				pData[i] ^= (byte)(nCodeKey >> ((i & 3) * 8));
			}
			return pData;
		}
	}

	public class SilverlightMessage : CSocketsMessage
	{
		public SilverlightMessage()
		{
		}

		public SilverlightMessage(short nType)
		{
			m_nSType = nType;
		}
	}
}
