/*
 * Keeps one TCP connection to a server and exchanges CSocketsMessage frames over it. Create
 * connects, calls ConnectHdl on the caller's thread, and then starts a background thread. That
 * thread reads frames in a loop and passes each one to HandleMessage until the stream fails or is
 * closed. Frames are scrambled with m_nCodeKey, which starts at 0 until a your-id message sets it,
 * and both reads and sends use the current key. Every read and every successful send refreshes
 * m_nLastTickCount, which IsIdleForNSecs measures against.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace FrameWork
{
	public class NetAddress
	{
		public string m_strHost;
		public int m_nPort;

		public NetAddress(string strHost, int nPort)
		{
			m_strHost = strHost;
			m_nPort = nPort;
		}
	}

	public class ConnectArgs : EventArgs
	{
	}

	public delegate void ConnectEventHandler(object sender, ConnectArgs e);

	/// <summary>
	/// TCP client to m_netAddr. Once connected it calls ConnectHdl, and only after that returns
	/// does a background thread start reading, so what ConnectHdl sends and sets is in place before
	/// the first answer is read. The server is id 1.
	/// </summary>
	public class LogonClientConnection
	{
		public NetAddress m_netAddr;
		public int m_nId;
		protected TcpClient m_aClient;
		protected NetworkStream m_aStream;
		protected int m_nCodeKey;
		protected int m_nLastTickCount;
		private object m_aSendLock = new object();

		public bool Create()
		{
			try
			{
				m_aClient = new TcpClient();
				m_aClient.Connect(m_netAddr.m_strHost, m_netAddr.m_nPort);
			}
			catch (SocketException)
			{
				// On a failed connect the method returns false, and neither ConnectHdl nor the
				// read thread runs.
				return false;
			}
			m_aStream = m_aClient.GetStream();
			m_nLastTickCount = Environment.TickCount;
			ConnectHdl(this, new ConnectArgs());
			Thread aThread = new Thread(new ThreadStart(ReadMessages));
			aThread.IsBackground = true;
			aThread.Start();
			return true;
		}

		private void ReadMessages()
		{
			try
			{
				while (true)
				{
					// CreateNewSocketMessage is virtual, so a subclass can decide which message
					// class each frame is read into.
					CSocketsMessage rMsg = CreateNewSocketMessage();
					rMsg.Read(m_aStream, m_nCodeKey);
					m_nLastTickCount = Environment.TickCount;
					HandleMessage(rMsg);
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
			}
		}

		public void Send(CSocketsMessage rMsg)
		{
			lock (m_aSendLock)
			{
				try
				{
					// The lock keeps frames written from different threads from interleaving. IO
					// errors are swallowed, so the caller gets no sign that a send failed.
					rMsg.Write(m_aStream, m_nCodeKey);
					m_nLastTickCount = Environment.TickCount;
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException)
				{
				}
			}
		}

		public void SetCodeKey(int nCodeKey)
		{
			m_nCodeKey = nCodeKey;
		}

		public void LogOff()
		{
			Send(new CSocketsMessage(SocketsMessageType.eLOG_OFF, m_nId, 1));
		}

		public void Disconnect()
		{
			m_aClient.Close();
		}

		public bool IsConnected()
		{
			return m_aClient != null && m_aClient.Connected;
		}

		public bool IsIdleForNSecs(int nSecs)
		{
			// Works on int millisecond ticks. With the last activity at 10000 and now 16001, nSecs
			// 6 gives 6001 > 6000, so the result is true.
			return Environment.TickCount - m_nLastTickCount > nSecs * 1000;
		}

		public virtual void ConnectHdl(object sender, ConnectArgs e)
		{
			OnConnected(sender, e);
		}

		protected virtual void OnConnected(object sender, ConnectArgs e)
		{
		}

		public virtual void OnYourIdReceived()
		{
		}

		public virtual VersionCode GetPVersionCode()
		{
			return new VersionCode(0, 0, 0, 0, 0);
		}

		public virtual void IdReceived(YourIdData aYourId)
		{
		}

		public virtual void HandleYourIdMsg(CSocketsMessage rMsg)
		{
			YourIdData aYourId = new YourIdData(rMsg);
			m_nId = aYourId.m_nId;
			// Runs on the read thread before the next Read, so the very next frame is already
			// decoded with the new key.
			SetCodeKey(aYourId.m_nCryptKey);
			IdReceived(aYourId);
		}

		public virtual void HandleAreYouAliveMsg(CSocketsMessage rMsg)
		{
			// Answers the sender that asked, from this client's id.
			Send(new CSocketsMessage(SocketsMessageType.eTELL_IF_ALIVE, m_nId, rMsg.GetIdSender()));
		}

		public virtual void OnInvalidPassword()
		{
		}

		/// <summary>
		/// Answers your-id, are-you-alive and invalid password; returns false for all else.
		/// </summary>
		protected virtual bool HandleMessage(CSocketsMessage rMsg)
		{
			switch ((SocketsMessageType)rMsg.GetSType())
			{
				case SocketsMessageType.eYOUR_ID: HandleYourIdMsg(rMsg); return true;
				case SocketsMessageType.eARE_YOU_ALIVE: HandleAreYouAliveMsg(rMsg); return true;
				case SocketsMessageType.eINVALID_PASSWORD: OnInvalidPassword(); return true;
				default: return false;
			}
		}

		public virtual CSocketsMessage CreateNewSocketMessage()
		{
			return new CSocketsMessage();
		}
	}
}
