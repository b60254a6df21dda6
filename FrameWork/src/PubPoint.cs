/*
 * Stores publishing-point settings and moves them to and from a DataBuffer in two layouts.
 * PubPointData's private pair handles server, point name, duration, flags, numeric limits,
 * reserved fields, time unit, title, description and author. CBPubPointData's public pair uses a
 * shorter layout that ends with author and time unit. In each class the read order mirrors the
 * write order field for field. The duration field also feeds two string formatters.
 */
namespace FrameWork
{
	public class PubPointData
	{
		//
		//	Common Properties
		//

		public int m_nDurationMinutes;
		protected short m_nFlags;
		protected int m_nLanguage;

		//
		//	Additional Properties
		//
		
		protected int m_nKibitzCosts;
		protected short m_nBandwidthCaps;
		protected int m_nMinimumRank;

		protected int m_nMaxPlayers;
		protected int m_nReserved;

		protected int m_nTimeUnit;

		//
		// Additional Video Properties
		//

		protected int m_nVideoImageSharpness;

		/// <summary>
		/// These video fields, like m_nVideoImageSharpness above and the device strings below, are
		/// written by neither serializer.
		/// </summary>
		protected bool m_bPreview;
		protected int m_nMaxFrameRate;
		protected int m_nKeyFrameDistance;
		protected int m_nVideoWidth;
		protected int m_nVideoHeight;

		protected int m_nAccessed;

		// Serializer
		private void WriteToDataBuffer(DataBuffer rBuf)
		{
			rBuf.WriteString(m_strServer);
			rBuf.WriteString(m_strPubPoint);
			rBuf.WriteInt(m_nDurationMinutes);
			rBuf.WriteShort(m_nFlags);
			rBuf.WriteInt(m_nLanguage);
			rBuf.WriteInt(m_nKibitzCosts); 
			rBuf.WriteShort(m_nBandwidthCaps);
			rBuf.WriteInt(m_nMinimumRank); 
			rBuf.WriteInt(m_nMaxPlayers);
			rBuf.WriteInt(m_nReserved);
			rBuf.WriteString(m_strReserved); 
			rBuf.WriteInt(m_nTimeUnit); 
			rBuf.WriteString(m_strTitle);
			rBuf.WriteString(m_strDescription); 
			rBuf.WriteString(m_strAuthor); 
		}

		// Deserializer
		private bool ReadFromDataBuffer(DataBuffer rBuf)
		{
			// The second argument caps the length read for each string, and these caps differ from
			// the ones in CBPubPointData.
			rBuf.ReadString(ref m_strServer, 255);
			rBuf.ReadString(ref m_strPubPoint, 1024);
			m_nDurationMinutes = rBuf.ReadInt();
			m_nFlags = rBuf.ReadShort();
			m_nLanguage = rBuf.ReadInt();
			m_nKibitzCosts = rBuf.ReadInt(); 
			m_nBandwidthCaps =  rBuf.ReadShort();
			m_nMinimumRank = rBuf.ReadInt(); 
			m_nMaxPlayers = rBuf.ReadInt();
			m_nReserved = rBuf.ReadInt();
			rBuf.ReadString(ref m_strReserved, 1024); 
			m_nTimeUnit = rBuf.ReadInt(); 
			rBuf.ReadString(ref m_strTitle, 1024);
			rBuf.ReadString(ref m_strDescription, 1024); 
			rBuf.ReadString(ref m_strAuthor, 80); 

			return true;
		}

		public string m_strServer = "";
		public string m_strPubPoint = "";
		protected string m_strReserved = "";
		public string m_strTitle = "";
		protected string m_strDescription = "";
		public string m_strAuthor = "";
		protected string m_strAudioDevice = "";
		protected string m_strVideoDevice = "";

		// return duration as string
		public string GetDurationStr()
		{
			return m_nDurationMinutes.ToString();
		}

		public string GetTimeDurationStr()
		{
			// A zero or negative duration yields an empty string.
			if (m_nDurationMinutes > 0)
			{
				string strH,strM,strS;
				// The value is split by 3600 and 60, so 3725 gives "1:2:05"; only the last part is
				// zero-padded.
				int nH = m_nDurationMinutes / 3600;
				strH = nH.ToString();
				int nM = (m_nDurationMinutes % 3600) / 60;
				strM = nM.ToString();
				int nS = m_nDurationMinutes % 60;
				strS = nS.ToString();
				while (strS.Length < 2) strS = "0" + strS;
				
				return strH + ":" + strM + ":" + strS;
			}
			else
			{
				return "";
			}
		}

	}
	
	public class CBPubPointData : PubPointData
	{
		public void WriteToDataBuffer(DataBuffer rBuf)
		{
			rBuf.WriteString(m_strServer);
			rBuf.WriteString(m_strPubPoint);
			rBuf.WriteInt(m_nDurationMinutes);
			rBuf.WriteShort(m_nFlags);
			rBuf.WriteInt(m_nLanguage);
			rBuf.WriteInt(m_nKibitzCosts); 
			rBuf.WriteShort(m_nBandwidthCaps);
			rBuf.WriteInt(m_nMinimumRank); 
			rBuf.WriteInt(m_nMaxPlayers);
			rBuf.WriteInt(m_nReserved);
			// Here author follows the reserved int directly, and title, description and the
			// reserved string are left out, so the two layouts are not interchangeable.
			rBuf.WriteString(m_strAuthor); 
			rBuf.WriteInt(m_nTimeUnit); 
		}

		public bool ReadFromDataBuffer(DataBuffer rBuf)
		{
			rBuf.ReadString(ref m_strServer, 200);
			rBuf.ReadString(ref m_strPubPoint, 100);
			m_nDurationMinutes = rBuf.ReadInt();
			m_nFlags = rBuf.ReadShort();
			m_nLanguage = rBuf.ReadInt();
			m_nKibitzCosts = rBuf.ReadInt(); 
			m_nBandwidthCaps =  rBuf.ReadShort();
			m_nMinimumRank = rBuf.ReadInt(); 
			m_nMaxPlayers = rBuf.ReadInt();
			m_nReserved = rBuf.ReadInt();
			rBuf.ReadString(ref m_strAuthor, 100); 
			m_nTimeUnit = rBuf.ReadInt(); 
			
			return true;
		}
	}
}
