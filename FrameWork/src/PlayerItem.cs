/*
 * Holds player records and small wire records. A PlayerItem holds an id and a CBPlayerData, which
 * LocalPlayerItem fills from AuthenticationData and which can build a message of any given type.
 * StatisticsData and SubscriptionItem each read a single field from a DataBuffer at its current
 * position.
 */
namespace FrameWork
{
	public class PlayerItem
	{
		public int m_nId;
		public CBPlayerData m_aData = new CBPlayerData();

		public void SetUserId(string strUserId)
		{
			m_aData.m_strUserId = strUserId;
		}

		public string GetUserIdStr()
		{
			return m_aData.m_strUserId;
		}
	}

	public class LocalPlayerItem : PlayerItem
	{
		/// <summary>
		/// Copies the user name as the user id, together with the password.
		/// </summary>
		public void SetAuthenticationData(AuthenticationData pAuthenticationData)
		{
			m_aData.m_strUserId = pAuthenticationData.m_strUsername;
			m_aData.m_strPassword = pAuthenticationData.m_strPassword;
		}
	}

	public class CBRank
	{
		public int m_nRank;
	}

	public class CBPlayerData
	{
		public string m_strUserId = "";
		public string m_strPassword = "";
		public CBRank m_aRank = new CBRank();

		/// <summary>
		/// User id, password, then rank.
		/// </summary>
		public CSocketsMessage GetSocketsMessage(SocketsMessageType eType)
		{
			// Builds a fresh message, so the fields start at the beginning of its buffer.
			CSocketsMessage rMsg = new CSocketsMessage(eType);
			DataBuffer pBuf = rMsg.GetPDataBuf();
			pBuf.WriteString(m_strUserId);
			pBuf.WriteString(m_strPassword);
			pBuf.WriteInt(m_aRank.m_nRank);
			return rMsg;
		}
	}

	public class StatisticsData
	{
		public int m_nPlayersOnline;

		public void ReadFromDataBuffer(DataBuffer rBuf)
		{
			m_nPlayersOnline = rBuf.ReadInt();
		}
	}

	public class SubscriptionItem
	{
		public string strId = "";

		public void ReadFromDataBuffer(DataBuffer rBuf)
		{
			strId = rBuf.ReadString();
		}
	}

	public class CBDate
	{
		public short m_nYear;
		public short m_nMonth;
		public short m_nDay;
	}
}
