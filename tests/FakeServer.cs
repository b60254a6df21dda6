using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using FrameWork;
using Xunit;

// The servers of these tests listen on the client's fixed port, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Plays a server for one client: it listens where the host name points, on port 4502.
	/// </summary>
	public class FakeServer : IDisposable
	{
		public int m_nKey;
		private TcpListener m_aListener;
		private TcpClient m_aClient;

		public FakeServer(string strHost)
		{
			m_aListener = new TcpListener(Dns.GetHostAddresses(strHost)[0], 4502);
			m_aListener.Start();
		}

		public void Accept()
		{
			m_aClient = m_aListener.AcceptTcpClient();
			m_aClient.ReceiveTimeout = 5000;
		}

		public CSocketsMessage Receive()
		{
			CSocketsMessage rMsg = new CSocketsMessage();
			rMsg.Read(m_aClient.GetStream(), m_nKey);
			return rMsg;
		}

		/// <summary>
		/// Receives until a message of the given type comes.
		/// </summary>
		public CSocketsMessage Receive(SocketsMessageType eType)
		{
			CSocketsMessage rMsg = Receive();
			while ((SocketsMessageType)rMsg.GetSType() != eType)
			{
				rMsg = Receive();
			}
			return rMsg;
		}

		public void Send(CSocketsMessage rMsg)
		{
			rMsg.Write(m_aClient.GetStream(), m_nKey);
		}

		public void SendYourId(int nId, int nNewKey)
		{
			CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.eYOUR_ID, 1, 0);
			rMsg.GetPDataBuf().WriteInt(nId);
			rMsg.GetPDataBuf().WriteInt(nNewKey);
			rMsg.GetPDataBuf().WriteInt(60);
			Send(rMsg);
			m_nKey = nNewKey;
		}

		public void Dispose()
		{
			if (m_aClient != null)
			{
				m_aClient.Close();
			}
			m_aListener.Stop();
		}

		/// <summary>
		/// The next item that reached a recording screen link, or fails after five seconds.
		/// </summary>
		public static object Next(BlockingCollection<object> vecShown)
		{
			object o;
			Assert.True(vecShown.TryTake(out o, 5000), "nothing reached the screen");
			return o;
		}
	}
}
