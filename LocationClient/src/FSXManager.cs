/*
 * Drives the flight-simulator side of a location client. Each public request builds a
 * SilverlightMessage whose int value is a request code, addresses it to receiver id 1, stamps it
 * with the connection's id and writes the payload field by field into its data buffer. Replies
 * come back through ProcessMessage, which lets the base manager try first and then dispatches on
 * the reply code to a handler. That handler reads the payload in the same field order and hands
 * the result to the FSXWinLink. Every reply code handled here is one higher than the matching
 * request code, for example 1226 out for boats and 1227 back. Every sender dereferences
 * m_pConnection, so Connect must have run first.
 */
using FrameWork;
using System;
using System.Collections.Generic;
using System.Threading;

namespace LocationClient
{
	public class FSXManager : LocationClientManager
	{
		/// <summary>
		/// Last values read from a position reply with result code 1; each such reply overwrites
		/// all fourteen, while replies with another code leave them unchanged.
		/// </summary>
		private double lat;
		private double lon;
		private double alt;
		private double heading;
		private double bank;
		private double pitch;
		private double speed;
		private double altaboveground;
		/// <summary>
		/// The previous and next triples are stored from the reply but not passed on to the link.
		/// </summary>
		private double latprev;
		private double lonprev;
		private double altprev;
		private double latnext;
		private double lonnext;
		private double altnext;
		/// <summary>
		/// Sent with m_nVersion, after the device string, in RequestPlanes; set both before
		/// StartSession, which reads them on another thread.
		/// </summary>
		public LocationProgram m_eProgram;
		public int m_nVersion;

		/// <summary>
		/// The link given here becomes the base m_aWinLink, which GetFSXWinLink casts back to
		/// FSXWinLink.
		/// </summary>
		public FSXManager(FSXWinLink aWinLink) : base(aWinLink) {}


		/// <summary>
		/// Payload is plane, password, then x, y, w, h and flags as ints in that order; code 1106
		/// has no reply case in ProcessMessage.
		/// </summary>
		public void SendMouse(string strPlane, string strPassword, int x,
			int y, int w, int h, int nFlags)
		{
			SilverlightMessage msg = new SilverlightMessage(4000);
			msg.SetIntVal(1106);
			msg.SetIdReceiver(1);
			msg.SetIdSender(m_pConnection.m_nId);
			DataBuffer aBuf = msg.GetPDataBuf();
			// Rewind before writing so the fields are laid out from the start of the payload.
			aBuf.Rewind();
			aBuf.WriteString(strPlane);
			aBuf.WriteString(strPassword);
			aBuf.WriteInt(x);
			aBuf.WriteInt(y);
			aBuf.WriteInt(w);
			aBuf.WriteInt(h);
			aBuf.WriteInt(nFlags);
			m_pConnection.Send(msg);
		}
		/// <summary>
		/// Asks for the plane list, whose 551 reply HandleGetPlaneListReply reads; the payload is
		/// the base's device string, the program as an int, then the version. StartSession runs
		/// this on a worker thread.
		/// </summary>
		public void RequestPlanes()
		{
			SilverlightMessage msg = new SilverlightMessage(4000);
			msg.SetIntVal(550);
			msg.SetIdReceiver(1);
			msg.SetIdSender(m_pConnection.m_nId);
			DataBuffer aBuf = msg.GetPDataBuf();
			aBuf.Rewind();
			aBuf.WriteString(strDevice);
			aBuf.WriteInt((int)m_eProgram);
			aBuf.WriteInt(m_nVersion);
			m_pConnection.Send(msg);
		}

        /// <summary>
        /// Sends only while connected, otherwise does nothing; the payload is the plane name and an
        /// empty second string, and the 549 reply is read by HandleGetPlaneReply.
        /// </summary>
        public void GetPosition(string strPlane)
        {
            if (m_pConnection.IsConnected())
            {
                SilverlightMessage msg = new SilverlightMessage(4000);
                msg.SetIntVal(548);
                msg.SetIdReceiver(1);
                msg.SetIdSender(m_pConnection.m_nId);
                DataBuffer aBuf = msg.GetPDataBuf();
                aBuf.Rewind();
                aBuf.WriteString(strPlane);
                aBuf.WriteString("");
                m_pConnection.Send(msg);
            }
        }

		/// <summary>
		/// Same layout and connection check as GetPosition; the 553 reply carries a path that
		/// HandleGetPlaneScreenShotReply passes to the link.
		/// </summary>
		public void RequestScreenShot(string strPlane)
		{
            if (m_pConnection.IsConnected())
            {
                SilverlightMessage msg = new SilverlightMessage(4000);
                msg.SetIntVal(552);
                msg.SetIdReceiver(1);
                msg.SetIdSender(m_pConnection.m_nId);
                DataBuffer aBuf = msg.GetPDataBuf();
                aBuf.Rewind();
                aBuf.WriteString(strPlane);
                aBuf.WriteString("");
                m_pConnection.Send(msg);
			}
		}

        /// <summary>
        /// Shared sender for the single-string requests below: the payload is only the plane name,
        /// and nothing is sent while disconnected. For example RequestVOR sends 1240 and
        /// ProcessMessage routes the 1241 reply to HandleGetVOR.
        /// </summary>
        public void SendRequest(string strPlane, int nMsg)
        {
            if (m_pConnection.IsConnected())
            {
                SilverlightMessage msg = new SilverlightMessage(4000);
                msg.SetIntVal(nMsg);
                msg.SetIdReceiver(1);
                msg.SetIdSender(m_pConnection.m_nId);
                DataBuffer aBuf = msg.GetPDataBuf();
                aBuf.Rewind();
                aBuf.WriteString(strPlane);
                m_pConnection.Send(msg);
            }
        }

        public void RequestBoats(string strPlane)
        {
			SendRequest(strPlane, 1226);
        }
		public void RequestGround(string strPlane)
		{
			SendRequest(strPlane, 1230);
		}
        public void RequestAI(string strPlane)
        {
			SendRequest(strPlane, 1224);
        }
		public void RequestVOR(string strPlane)
		{
			SendRequest(strPlane, 1240);
		}
		public void RequestNDB(string strPlane)
		{
			SendRequest(strPlane, 1238);
		}
		public void RequestAirport(string strPlane)
		{
			SendRequest(strPlane, 1234);
		}
		public void RequestWaypoint(string strPlane)
		{
			SendRequest(strPlane, 1236);
		}
		public void RequestChopter(string strPlane)
		{
			SendRequest(strPlane, 1228);
		}
		public void RequestWeather(string strPlane)
		{
			SendRequest(strPlane, 1232);
		}

		public void RequestFlightPlan(string strPlane)
		{
			SendRequest(strPlane, 1242);
		}


		/// <summary>
		/// Payload is plane, an empty string, then the text; the 581 reply goes to
		/// HandleFSXPublishReply.
		/// </summary>
		public void Publish(string strPlane, string strText)
		{
            if (m_pConnection.IsConnected())
            {
                SilverlightMessage msg = new SilverlightMessage(4000);
                msg.SetIntVal(580); // FSX_PUBLISH
                msg.SetIdReceiver(1);
                msg.SetIdSender(m_pConnection.m_nId);
                DataBuffer aBuf = msg.GetPDataBuf();
                aBuf.Rewind();
                aBuf.WriteString(strPlane);
                aBuf.WriteString("");
                aBuf.WriteString(strText);
                m_pConnection.Send(msg);
			}
		}
        /// <summary>
        /// Payload is plane, password, event name, then the context int; code 1108 has no reply
        /// case in ProcessMessage.
        /// </summary>
        public void SendEvent(string strPlane, string strPassword, string strEvent, int nContext)
        {
			SilverlightMessage msg = new SilverlightMessage(4000);
			msg.SetIntVal(1108);
			msg.SetIdReceiver(1);
			msg.SetIdSender(m_pConnection.m_nId);
			DataBuffer aBuf = msg.GetPDataBuf();
			aBuf.Rewind();
			aBuf.WriteString(strPlane);
			aBuf.WriteString(strPassword);
			aBuf.WriteString(strEvent);
			aBuf.WriteInt(nContext);
			m_pConnection.Send(msg);
        }
        
		/// <summary>
		/// Returns at once, because the plane-list request is built and sent on a separate thread,
		/// so the connection, m_eProgram and m_nVersion must already be set.
		/// </summary>
		public override void StartSession()
		{
			Thread thread = new Thread(new ThreadStart(RequestPlanes));
			thread.Start();
		}

		/// <summary>
		/// The base handles code 1000 first, and only codes it leaves unhandled reach this switch;
		/// a code in neither list returns false.
		/// </summary>
		public override bool ProcessMessage(ref SilverlightMessage rMsg)
		{
			bool bhandled = false;
            
			bhandled = base.ProcessMessage(ref rMsg);
			if (!bhandled)
			{
                switch (rMsg.GetIntVal())
				{
                    case 549: // GetPlaneReply
						HandleGetPlaneReply(ref rMsg);
						bhandled = true;
                        break;
                    case 553: // GetPlaneScreenShotReply
						HandleGetPlaneScreenShotReply(ref rMsg);
						bhandled = true;
                        break;
                    case 551: // GetPlaneListReply
						HandleGetPlaneListReply(ref rMsg);
						bhandled = true;
                        break;
                    case 1225:
						HandleGetAI(ref rMsg);
						bhandled = true;
                        break;
                    case 1231:
						HandleGetGround(ref rMsg);
						bhandled = true;
                        break;
                    case 1227:
						HandleGetBoat(ref rMsg);
						bhandled = true;
                        break;
                    case 1229:
						HandleGetChopter(ref rMsg);
						bhandled = true;
                        break;
                    case 1233:
						HandleGetWeather(ref rMsg);
						bhandled = true;
                        break;
                    case 1235:
						HandleGetAirport(ref rMsg);
						bhandled = true;
                        break;
                    case 1237:
						HandleGetWaypoint(ref rMsg);
						bhandled = true;
                        break;
                    case 1241:
						HandleGetVOR(ref rMsg);
						bhandled = true;
                        break;
                    case 1239:
						HandleGetNDB(ref rMsg);
						bhandled = true;
                        break;
					case 581: // FSX_PUBLISH reply
						HandleFSXPublishReply(ref rMsg);
						bhandled = true;
						break;
					case 1243:
						HandleGetFlightplan(ref rMsg);
						bhandled = true;
						break;

					default:
						break;
				}
			}

			return bhandled;
		}

		/// <summary>
		/// Payload is an int count followed by that many records. Each ReadFromDataBuffer call
		/// reads from the shared buffer position, so records are consumed strictly in order. A
		/// count of zero or less gives an empty list, which is still passed to the link. The AI,
		/// boat and Chopter handlers below use the same layout.
		/// </summary>
		public void HandleGetGround(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<Airplane> pList = new List<Airplane>();
			for (int i = 0; i < nCount; ++i)
			{
				Airplane aPlane = new Airplane();
				aPlane.ReadFromDataBuffer(aBuf);
				pList.Add(aPlane);
			}
			GetFSXWinLink().UpdateGround(pList);
		}
		public void HandleGetAI(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<Airplane> pList = new List<Airplane>();
			for (int i = 0; i < nCount; ++i)
			{
				Airplane aPlane = new Airplane();
				aPlane.ReadFromDataBuffer(aBuf);
				pList.Add(aPlane);
			}
			GetFSXWinLink().UpdateAI(pList);
		}


		public void HandleGetBoat(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<Airplane> pList= new List<Airplane>();
			for (int i = 0; i < nCount; ++i)
			{
				Airplane aPlane = new Airplane();
				aPlane.ReadFromDataBuffer(aBuf);
				pList.Add(aPlane);
			}
			GetFSXWinLink().UpdateBoat(pList);
		}
		public void HandleGetChopter(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<Airplane> pList = new List<Airplane>();
			for (int i = 0; i < nCount; ++i)
			{
				Airplane aPlane = new Airplane();
				aPlane.ReadFromDataBuffer(aBuf);
				pList.Add(aPlane);
			}
			GetFSXWinLink().UpdateChopter(pList);
		}
		
		
		/// <summary>
		/// Same count-then-records layout with Airport records; the waypoint, VOR and NDB handlers
		/// below differ only in record type and link method.
		/// </summary>
		public void HandleGetAirport(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<Airport> pList = new List<Airport>();
			for (int i = 0; i < nCount; ++i)
			{
				Airport aAirport = new Airport();
				aAirport.ReadFromDataBuffer(aBuf);
				pList.Add(aAirport);
			}
			GetFSXWinLink().UpdateAirport(pList);
		}
		
		public void HandleGetWaypoint(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<Waypoint> pList= new List<Waypoint>();
			for (int i = 0; i < nCount; ++i)
			{
				Waypoint aWaypoint = new Waypoint();
				aWaypoint.ReadFromDataBuffer(aBuf);
				pList.Add(aWaypoint);
			}
			GetFSXWinLink().UpdateWaypoint(pList);
		}
		
		public void HandleGetVOR(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<VOR> pList= new List<VOR>();
			for (int i = 0; i < nCount; ++i)
			{
				VOR aVOR = new VOR();
				aVOR.ReadFromDataBuffer(aBuf);
				pList.Add(aVOR);
			}
			GetFSXWinLink().UpdateVOR(pList);
		}
		
		public void HandleGetNDB(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<NDB> pList= new List<NDB>();
			for (int i = 0; i < nCount; ++i)
			{
				NDB aNDB = new NDB();
				aNDB.ReadFromDataBuffer(aBuf);
				pList.Add(aNDB);
			}
			GetFSXWinLink().UpdateNDB(pList);
		}

		/// <summary>
		/// Payload is one string handed to UpdateFlightplan as read; HandleGetWeather below reads
		/// the same one-string layout.
		/// </summary>
		public void HandleGetFlightplan(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			string xmlString = aBuf.ReadString();
			GetFSXWinLink().UpdateFlightplan(xmlString);
		}
		public void HandleGetWeather(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			string strMetar = aBuf.ReadString();
			GetFSXWinLink().UpdateWeather(strMetar);
		}
		/// <summary>
		/// Reads a result int and continues only on 1; any other value leaves the stored position
		/// untouched and the link is not called. Two strings read with a limit of 256 are skipped
		/// past, then fourteen doubles follow, whose order (bank and pitch before heading) must
		/// match the sender. The link gets lat, lon, alt, altaboveground and heading, then bank,
		/// pitch and speed in a second call.
		/// </summary>
		protected void HandleGetPlaneReply(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nret = aBuf.ReadInt();
			if (nret == 1)
			{
				string strMessage = "";
				aBuf.ReadString(ref strMessage, 256);
				string strMessage2 = "";
				aBuf.ReadString(ref strMessage2, 256);
				lat = aBuf.ReadDouble();
				lon = aBuf.ReadDouble();
				alt = aBuf.ReadDouble();
				bank = aBuf.ReadDouble();
				pitch = aBuf.ReadDouble();
				heading = aBuf.ReadDouble();
				speed = aBuf.ReadDouble();
				altaboveground = aBuf.ReadDouble();
				latprev = aBuf.ReadDouble();
				lonprev = aBuf.ReadDouble();
				altprev = aBuf.ReadDouble();
				latnext = aBuf.ReadDouble();
				lonnext = aBuf.ReadDouble();
				altnext = aBuf.ReadDouble();

				GetFSXWinLink().UpdatePosition(lat, lon,
					alt, altaboveground, heading);

				GetFSXWinLink().UpdatePositionEx(bank, pitch, speed);
			}
		}

		/// <summary>
		/// The payload is a single path string read with a limit of 256; the console lines only
		/// trace progress through the handler.
		/// </summary>
		protected void HandleGetPlaneScreenShotReply(ref SilverlightMessage rMsg)
		{
			System.Console.WriteLine("screenshot reply 1");

			System.Console.WriteLine("screenshot reply 2");

			{
				DataBuffer aBuf = rMsg.GetPDataBuf();
				aBuf.Rewind();
				string strPath = "";
				aBuf.ReadString(ref strPath, 256);
				System.Console.WriteLine("screenshot reply 3");
				GetFSXWinLink().ShowReceivedPicture(strPath);
				System.Console.WriteLine("screenshot reply 4");
			}
		}

		/// <summary>
		/// Payload holds two count-prefixed string lists, planes then info. The second count is
		/// read only after the first list has been consumed, and nothing ties the two counts
		/// together: counts 2 and 1 give two plane names and one info string.
		/// </summary>
		protected void HandleGetPlaneListReply(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int nCount = aBuf.ReadInt();
			List<string> pvecPlanes = new List<string>();
			for (int i = 0; i < nCount; ++i)
			{
				string strPlane = "";
				aBuf.ReadString(ref strPlane, 256);
				pvecPlanes.Add(strPlane);
			}
			nCount = aBuf.ReadInt();
			List<string> pvecInfo= new List<string>();
			for (int i = 0; i < nCount; ++i)
			{
				string strInfo = "";
				aBuf.ReadString(ref strInfo, 256);
				pvecInfo.Add(strInfo);
			}
			// GetFSXWinLink yields null when the stored link is not an FSXWinLink, and then the
			// lists are dropped.
			if (GetFSXWinLink() != null)
				GetFSXWinLink().SetList(pvecPlanes, pvecInfo);
		}

		protected void HandleFSXPublishReply(ref SilverlightMessage rMsg)
		{
			// for future use
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			int resultCode = aBuf.ReadInt();
		}

		/// <summary>
		/// The as cast returns null rather than throwing when m_aWinLink is another
		/// LocationClientWinLink type.
		/// </summary>
		private FSXWinLink GetFSXWinLink() { return m_aWinLink as FSXWinLink; }
	}
}
