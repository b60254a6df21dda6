/*
 * Base for location-client managers. It owns one LocationClientConnection at a time, plus the
 * window link that displays results. Connect replaces any earlier connection and registers this
 * manager on the new one. ProcessMessage dispatches on a message's int value, and subclasses
 * extend it after calling this version.
 */
using FrameWork;
using System;
namespace LocationClient
{
	public class LocationClientManager 
	{
		protected LocationClientConnection m_pConnection;
		protected LocationClientWinLink m_aWinLink;
		/// <summary>
		/// The constructor overwrites this initial value with "test" through SetDeviceId.
		/// </summary>
		protected string strDevice = "WindowsPhoneDevice";

		public LocationClientManager(LocationClientWinLink aWinLink)
		{
			SetDeviceId("test");
			m_aWinLink = aWinLink;
		}

		public virtual void StartSession()
		{
		}

		/// <summary>
		/// Returns the result of Create on the new connection; the old one is disconnected even if
		/// the new one then fails to create.
		/// </summary>
		public bool Connect(LogonData pLogonData)
		{
			// Each call makes a new connection object and closes the previous one.
			if (m_pConnection != null)
			{
				m_pConnection.Disconnect();
			}
			m_pConnection = new LocationClientConnection(pLogonData);
			m_pConnection.SetLocationClientManager(this);

			bool bret = m_pConnection.Create();

			return bret;
		}

		public void OnInvalidPassword()
		{
			m_aWinLink.ShowServerMessage("Invalid password or username");

		}
		public void PeriodicWorker()
		{
			if (m_pConnection != null)
			{
			}
		}

		public void HandleInvalidPassword(ref SilverlightMessage rMsg)
		{
			m_aWinLink.ShowServerMessage("Invalid Password");
		}

		/// <summary>
		/// Only code 1000 is handled here, shown as an alert; other codes return false so a
		/// subclass can take them.
		/// </summary>
		public virtual bool ProcessMessage(ref SilverlightMessage rMsg)
		{
			bool bhandled = false;
			System.Console.WriteLine("intval = " + rMsg.GetIntVal() );
            switch (rMsg.GetIntVal())
			{
			case 1000:
				HandleShowServerMessage(ref rMsg);
				bhandled = true;
				break;
			default:
				break;
			}

			return bhandled;
		}

		/// <summary>
		/// Title is read before message, each with a limit of 256; Alert shows the title as the
		/// caption.
		/// </summary>
		private void HandleShowServerMessage(ref SilverlightMessage rMsg)
		{
			DataBuffer aBuf = rMsg.GetPDataBuf();
			aBuf.Rewind();
			string strTitle = "";
			aBuf.ReadString(ref strTitle, 256u);
			string strMessage = "";
			aBuf.ReadString(ref strMessage, 256u);
			m_aWinLink.Alert(strTitle, strMessage);
		}

        public void SetDeviceId(string strid)
        {
            strDevice = strid;
        }
		/// <summary>
		/// Needs a connection made by Connect, since m_pConnection is used directly.
		/// </summary>
		public void Logoff()
		{
			m_pConnection.LogOff();
		}

		public void Disconnect()
		{
			if (m_pConnection != null)
			{
				m_pConnection.LogOff();
				System.Threading.Thread.Sleep(100);
				m_pConnection.Disconnect();
			}
		}

		/// <summary>
		/// False before the first Connect as well as once the connection reports it is no longer
		/// connected.
		/// </summary>
		public bool IsConnected()
		{
			return (m_pConnection != null && m_pConnection.IsConnected());
		}
	}
}
