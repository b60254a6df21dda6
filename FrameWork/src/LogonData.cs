/*
 * Holds logon data and writes and reads its wire form. LogonData.GetSocketsMessage writes, from
 * the start of a message buffer, the user, password, mode, the VersionCode record and the
 * checksum. YourIdData reads the server's reply from the start of its buffer: id, code key and
 * minutes from UTC. AuthenticationData carries the name, password and mode from the caller to the
 * connection.
 */
namespace FrameWork
{
	public class VersionCode
	{
		public short m_nProduct;
		public int m_nMajor;
		public int m_nMinor;
		public int m_nBuild;
		public short m_nLanguage;
		protected int m_nCryptIndex;
		protected int m_nDefaultCryptKey;

		public VersionCode(short nProduct, int nMajor, int nMinor, int nBuild, short nLanguage)
		{
			m_nProduct = nProduct;
			m_nMajor = nMajor;
			m_nMinor = nMinor;
			m_nBuild = nBuild;
			m_nLanguage = nLanguage;
		}

		public void SetNCryptIndex(int n)
		{
			m_nCryptIndex = n;
		}

		public void SetNDefaultCryptKey(int n)
		{
			m_nDefaultCryptKey = n;
		}

		public int GetNDefaultCryptKey()
		{
			return m_nDefaultCryptKey;
		}

		/// <summary>
		/// The default key comes last, so a server can answer under it.
		/// </summary>
		public void WriteToDataBuffer(DataBuffer rBuf)
		{
			rBuf.WriteShort(m_nProduct);
			rBuf.WriteInt(m_nMajor);
			rBuf.WriteInt(m_nMinor);
			rBuf.WriteInt(m_nBuild);
			rBuf.WriteShort(m_nLanguage);
			rBuf.WriteInt(m_nCryptIndex);
			rBuf.WriteInt(m_nDefaultCryptKey);
		}
	}

	/// <summary>
	/// What the server hands out after a logon: id, code key, and its offset from UTC.
	/// </summary>
	public class YourIdData
	{
		public int m_nId;
		public int m_nCryptKey;
		public int m_nMinutesFromUTC;

		public YourIdData(CSocketsMessage rMsg)
		{
			DataBuffer pBuf = rMsg.GetPDataBuf();
			// Rewinding lets the same reply be decoded again even if its buffer has been read
			// before.
			pBuf.Rewind();
			m_nId = pBuf.ReadInt();
			m_nCryptKey = pBuf.ReadInt();
			m_nMinutesFromUTC = pBuf.ReadInt();
		}
	}

	public class AuthenticationData
	{
		public string m_strUsername;
		public string m_strPassword;
		public int m_nMode;

		public AuthenticationData(string strUsername, string strPassword, string strGuid)
		{
			m_strUsername = strUsername;
			m_strPassword = strPassword;
		}
	}

	/// <summary>
	/// The logon: user, password, mode, version code and checksum, in that order.
	/// </summary>
	public class LogonData
	{
		public static int LOGINMODE_NORMAL = 0;
		public static int LOGINMODE_GUEST = 1;

		public string m_strUsername = "";
		public string m_strPassword = "";
		public int m_nMode;
		public VersionCode m_aVersionCode = new VersionCode(0, 0, 0, 0, 0);
		public int m_nCheckSum;

		/// <summary>
		/// A rolling hash times 31 over the characters of the user name followed by the password,
		/// with int overflow wrapping. User "a" and password "b" give 97 and then 97*31+98 = 3105.
		/// Call it after setting both strings and before GetSocketsMessage, which sends m_nCheckSum
		/// as it stands.
		/// </summary>
		public void FillCheckSum()
		{
			m_nCheckSum = 0;
			foreach (char c in m_strUsername + m_strPassword)
			{
				m_nCheckSum = m_nCheckSum * 31 + c;
			}
		}

		public void GetSocketsMessage(CSocketsMessage rMsg)
		{
			DataBuffer pBuf = rMsg.GetPDataBuf();
			// Writing starts at offset 0 of the message's buffer.
			pBuf.Rewind();
			pBuf.WriteString(m_strUsername);
			pBuf.WriteString(m_strPassword);
			pBuf.WriteInt(m_nMode);
			m_aVersionCode.WriteToDataBuffer(pBuf);
			pBuf.WriteInt(m_nCheckSum);
		}
	}
}
