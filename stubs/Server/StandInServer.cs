// Stands in for the relay server (www.simtracker.example:4502), its picture site
// (http://www.simtracker.example/FSX/) and the lobby server (www.lobby.example:4502), which can't
// be had. It answers from the data files in data/, with FrameWork's message classes for framing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FrameWork;

namespace StandIn
{
	public class StandInServer
	{
		const int LOBBY_DEFAULT_KEY = 109839178;
		const short FSX_TYPE = 4000;
		static string m_strData = Path.Combine(AppContext.BaseDirectory, "data");
		static Dictionary<string, string> m_mapRelayAccounts = ReadAccounts("relay_accounts.txt");
		static Dictionary<string, string> m_mapLobbyAccounts = ReadAccounts("lobby_accounts.txt");
		static int m_nNextId = 100;

		public static void Main(string[] args)
		{
			Listen("www.simtracker.example", ServeRelay);
			Listen("www.lobby.example", ServeLobby);
			HttpListener aHttp = new HttpListener();
			aHttp.Prefixes.Add("http://www.simtracker.example:80/FSX/");
			aHttp.Start();
			Console.WriteLine("stand-in server ready");
			while (true)
			{
				HttpListenerContext aContext = aHttp.GetContext();
				string strFile = Path.Combine(m_strData, "FSX", Path.GetFileName(aContext.Request.Url.LocalPath));
				if (File.Exists(strFile))
				{
					byte[] pData = File.ReadAllBytes(strFile);
					aContext.Response.OutputStream.Write(pData, 0, pData.Length);
				}
				else
				{
					aContext.Response.StatusCode = 404;
				}
				aContext.Response.Close();
			}
		}

		static void Listen(string strHost, Action<NetworkStream> aServe)
		{
			TcpListener aListener = new TcpListener(Dns.GetHostAddresses(strHost)[0], 4502);
			aListener.Start();
			new Thread(delegate ()
			{
				while (true)
				{
					TcpClient aClient = aListener.AcceptTcpClient();
					new Thread(delegate ()
					{
						try
						{
							using (aClient)
							{
								aServe(aClient.GetStream());
							}
						}
						catch (IOException)
						{
						}
					}).Start();
				}
			}).Start();
		}

		static Dictionary<string, string> ReadAccounts(string strFile)
		{
			return File.ReadAllLines(Path.Combine(m_strData, strFile)).Select(s => s.Split('|')).ToDictionary(a => a[0], a => a[1]);
		}

		static string[][] ReadRecords(string strFile)
		{
			return File.ReadAllLines(Path.Combine(m_strData, strFile)).Select(s => s.Split('|')).ToArray();
		}

		static CSocketsMessage Receive(NetworkStream aStream, int nKey)
		{
			CSocketsMessage rMsg = new CSocketsMessage();
			rMsg.Read(aStream, nKey);
			return rMsg;
		}

		static void Reply(NetworkStream aStream, int nKey, CSocketsMessage rMsg)
		{
			rMsg.Address(1, 0);
			rMsg.Write(aStream, nKey);
		}

		static CSocketsMessage Fsx(int nCode)
		{
			CSocketsMessage rMsg = new SilverlightMessage(FSX_TYPE);
			rMsg.SetIntVal(nCode);
			return rMsg;
		}

		/// <summary>
		/// Answers with a new id and key under the key in force, and gives the key it handed out.
		/// </summary>
		static int SendYourId(NetworkStream aStream, int nKey)
		{
			CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.eYOUR_ID);
			int nId = Interlocked.Increment(ref m_nNextId);
			int nNewKey = Random.Shared.Next(1, int.MaxValue);
			rMsg.GetPDataBuf().WriteInt(nId);
			rMsg.GetPDataBuf().WriteInt(nNewKey);
			rMsg.GetPDataBuf().WriteInt(60);
			Reply(aStream, nKey, rMsg);
			return nNewKey;
		}

		static void ServeRelay(NetworkStream aStream)
		{
			DataBuffer aLogon = Receive(aStream, 0).GetPDataBuf();
			string strUser = aLogon.ReadString();
			string strPassword = aLogon.ReadString();
			aLogon.ReadInt();
			aLogon.ReadShort(); aLogon.ReadInt(); aLogon.ReadInt(); aLogon.ReadInt(); aLogon.ReadShort(); aLogon.ReadInt();
			int nKey = aLogon.ReadInt();
			Console.WriteLine("relay: logon " + strUser);
			string strKnown;
			if (!m_mapRelayAccounts.TryGetValue(strUser, out strKnown) || strKnown != strPassword)
			{
				Reply(aStream, nKey, new CSocketsMessage(SocketsMessageType.eINVALID_PASSWORD));
				return;
			}
			nKey = SendYourId(aStream, nKey);
			Reply(aStream, nKey, new CSocketsMessage(SocketsMessageType.eARE_YOU_ALIVE));
			string[] vecMessage = File.ReadAllLines(Path.Combine(m_strData, "message.txt"));
			CSocketsMessage aServerMessage = Fsx(1000);
			aServerMessage.GetPDataBuf().WriteString(vecMessage[0]);
			aServerMessage.GetPDataBuf().WriteString(string.Join("\n", vecMessage.Skip(1)));
			Reply(aStream, nKey, aServerMessage);
			string[][] vecPlanes = ReadRecords("planes.txt");
			while (true)
			{
				CSocketsMessage rMsg = Receive(aStream, nKey);
				SocketsMessageType eType = (SocketsMessageType)rMsg.GetSType();
				if (eType == SocketsMessageType.eLOG_OFF)
				{
					Console.WriteLine("relay: log-off");
					return;
				}
				if (eType == SocketsMessageType.eTELL_IF_ALIVE)
				{
					Console.WriteLine("relay: alive answer from " + rMsg.GetIdSender());
					continue;
				}
				DataBuffer aIn = rMsg.GetPDataBuf();
				int nCode = rMsg.GetIntVal();
				string strPlane = aIn.ReadString();
				string[] aPlane = vecPlanes.FirstOrDefault(a => a[0] == strPlane);
				CSocketsMessage aAnswer = Fsx(nCode + 1);
				DataBuffer aOut = aAnswer.GetPDataBuf();
				switch (nCode)
				{
					case 550:
						aOut.WriteInt(vecPlanes.Length);
						foreach (string[] a in vecPlanes) aOut.WriteString(a[0]);
						aOut.WriteInt(vecPlanes.Length);
						foreach (string[] a in vecPlanes) aOut.WriteString(a[1]);
						break;
					case 548:
						aOut.WriteInt(aPlane == null ? 0 : 1);
						if (aPlane != null)
						{
							aOut.WriteString(aPlane[0]);
							aOut.WriteString(aPlane[1]);
							for (int i = 2; i < 16; i++) aOut.WriteDouble(double.Parse(aPlane[i]));
						}
						break;
					case 552:
						aOut.WriteString(aPlane == null ? "default.jpg" : aPlane[16]);
						break;
					case 1224: WriteObjects(aOut, "AI"); break;
					case 1226: WriteObjects(aOut, "BOAT"); break;
					case 1228: WriteObjects(aOut, "CHOPTER"); break;
					case 1230: WriteObjects(aOut, "GROUND"); break;
					case 1232: aOut.WriteString(File.ReadAllText(Path.Combine(m_strData, "weather.txt")).Trim()); break;
					case 1234: WriteObjects(aOut, "AIRPORT"); break;
					case 1236: WriteObjects(aOut, "WAYPOINT"); break;
					case 1238: WriteObjects(aOut, "NDB"); break;
					case 1240: WriteObjects(aOut, "VOR"); break;
					case 1242: aOut.WriteString(File.ReadAllText(Path.Combine(m_strData, "flightplan.pln"))); break;
					case 580:
						Console.WriteLine("relay: publish " + strPlane + " " + aIn.ReadString() + " " + aIn.ReadString());
						aOut.WriteInt(1);
						break;
					case 1106:
						Console.WriteLine("relay: mouse " + strPlane + " " + aIn.ReadString() + " " + aIn.ReadInt() + " " + aIn.ReadInt() + " " + aIn.ReadInt() + " " + aIn.ReadInt() + " " + aIn.ReadInt());
						continue;
					case 1108:
						Console.WriteLine("relay: event " + strPlane + " " + aIn.ReadString() + " " + aIn.ReadString() + " " + aIn.ReadInt());
						continue;
					default:
						Console.WriteLine("relay: unknown request " + nCode);
						continue;
				}
				Reply(aStream, nKey, aAnswer);
			}
		}

		/// <summary>
		/// Count, then each record of that kind: name, latitude, longitude (and altitude, heading).
		/// </summary>
		static void WriteObjects(DataBuffer aOut, string strKind)
		{
			string[][] vecObjects = ReadRecords("navdata.txt").Where(a => a[0] == strKind).ToArray();
			aOut.WriteInt(vecObjects.Length);
			foreach (string[] a in vecObjects)
			{
				aOut.WriteString(a[1]);
				for (int i = 2; i < a.Length; i++) aOut.WriteDouble(double.Parse(a[i]));
			}
		}

		static void ServeLobby(NetworkStream aStream)
		{
			int nKey = LOBBY_DEFAULT_KEY;
			while (true)
			{
				CSocketsMessage rMsg = Receive(aStream, nKey);
				DataBuffer aIn = rMsg.GetPDataBuf();
				CSocketsMessage aAnswer = null;
				switch ((SocketsMessageType)rMsg.GetSType())
				{
					case SocketsMessageType.eDoLogon:
					{
						string strUser = aIn.ReadString();
						string strPassword = aIn.ReadString();
						int nMode = aIn.ReadInt();
						string strKnown;
						Console.WriteLine("lobby: logon " + strUser);
						if (!m_mapLobbyAccounts.TryGetValue(strUser, out strKnown) && nMode == LogonData.LOGINMODE_GUEST)
						{
							aAnswer = new CSocketsMessage(SocketsMessageType.NEWACCOUNT);
							aAnswer.SetIntVal(1);
						}
						else if (strKnown != strPassword)
						{
							aAnswer = new CSocketsMessage(SocketsMessageType.eINVALID_PASSWORD);
						}
						else
						{
							nKey = SendYourId(aStream, nKey);
						}
						break;
					}
					case SocketsMessageType.NEWACCOUNT:
					{
						string strUser = aIn.ReadString();
						aAnswer = new CSocketsMessage(SocketsMessageType.NEWACCOUNT);
						lock (m_mapLobbyAccounts)
						{
							aAnswer.SetIntVal(m_mapLobbyAccounts.TryAdd(strUser, aIn.ReadString()) ? 4 : 3);
						}
						Console.WriteLine("lobby: new account " + strUser + " -> " + aAnswer.GetIntVal());
						break;
					}
					case SocketsMessageType.QUERY_SERVERALIVE:
						aAnswer = new CSocketsMessage(SocketsMessageType.SERVER_ISALIVE);
						break;
					case SocketsMessageType.REQUEST_INAPPPURCHASE_LIST:
					{
						string[] vecIds = File.ReadAllLines(Path.Combine(m_strData, "subscriptions.txt"));
						aAnswer = new CSocketsMessage(SocketsMessageType.INAPPPURCHASE_LIST_REPLY);
						aAnswer.GetPDataBuf().WriteInt(vecIds.Length);
						foreach (string strId in vecIds) aAnswer.GetPDataBuf().WriteString(strId);
						break;
					}
					case SocketsMessageType.INAPPPURCHASE:
					{
						// Stands in for billing: never grants, every purchase is answered unpaid.
						string strUser = aIn.ReadString();
						string strId = aIn.ReadString();
						Console.WriteLine("lobby: purchase " + strId + " by " + strUser + " -> unpaid");
						aAnswer = new CSocketsMessage(SocketsMessageType.INAPPPURCHASE_REPLY);
						DataBuffer aOut = aAnswer.GetPDataBuf();
						aOut.WriteInt(0);
						aOut.WriteString(strId);
						aOut.WriteInt(0);
						for (int i = 0; i < 6; i++) aOut.WriteShort(0);
						break;
					}
					case SocketsMessageType.SERIALIDDATA:
						// Stands in for a licence server: every serial is refused as invalid.
						Console.WriteLine("lobby: serial from " + aIn.ReadString() + " -> invalid");
						aAnswer = new CSocketsMessage(SocketsMessageType.SERIALIDANSWER);
						aAnswer.GetPDataBuf().WriteInt(1);
						break;
					case SocketsMessageType.CLIENTPING:
						Console.WriteLine("lobby: client ping from " + rMsg.GetIdSender() + " to " + rMsg.GetIdReceiver());
						break;
					case SocketsMessageType.eLOG_OFF:
						Console.WriteLine("lobby: log-off");
						return;
				}
				if (aAnswer != null)
				{
					Reply(aStream, nKey, aAnswer);
				}
			}
		}
	}
}
