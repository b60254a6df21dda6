/*
 * Drives the lobby logon over a LogonClientConnection. DoLogon sends an eDoLogon message from id 0
 * to the server and starts a one-shot timer, which calls LobbyManager.OnReceiveIdTimeout after
 * m_nIdTimeoutSecs unless something stops it first. An id, an invalid password, already-logged-on,
 * a lockout or a disabled guid each stop the timer before being passed to the LobbyManager. Any
 * other message the base class does not handle goes to OnProcessMessage, and its result is
 * returned. SetLobbyManager must come before DoLogon and before any incoming message, because
 * every path calls through m_pLobbyManager.
 */
using System;
using System.Threading;

namespace FrameWork
{
	/// <summary>
	/// Connection to the lobby: raises OnLobbyConnect once connected, sends the logon, waits the
	/// given seconds for the id, and hands the LobbyManager its answers.
	/// </summary>
	public class LobbyClientConnection : LogonClientConnection
	{
		public event ConnectEventHandler OnLobbyConnect;

		protected LobbyManager m_pLobbyManager;
		protected int m_nIdTimeoutSecs;
		protected Timer m_pIdTimer;

		public LobbyClientConnection(AuthenticationData pAuthenticationData, int nLoginMode, NetAddress aNetAddress, int nIdTimeoutSecs)
		{
			// Writes the login mode into the caller's AuthenticationData, so a later DoLogon with
			// that object sends this mode.
			pAuthenticationData.m_nMode = nLoginMode;
			m_netAddr = aNetAddress;
			m_nIdTimeoutSecs = nIdTimeoutSecs;
		}

		public void SetLobbyManager(LobbyManager pLobbyManager)
		{
			m_pLobbyManager = pLobbyManager;
		}

		protected override void OnConnected(object sender, ConnectArgs e)
		{
			if (OnLobbyConnect != null)
			{
				OnLobbyConnect(sender, e);
			}
		}

		public void DoLogon(AuthenticationData pAuthenticationData)
		{
			LogonData aLogonData = new LogonData();
			aLogonData.m_strUsername = pAuthenticationData.m_strUsername;
			aLogonData.m_strPassword = pAuthenticationData.m_strPassword;
			aLogonData.m_nMode = pAuthenticationData.m_nMode;
			aLogonData.m_aVersionCode = GetPVersionCode();
			aLogonData.FillCheckSum();
			CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.eDoLogon, 0, 1);
			aLogonData.GetSocketsMessage(rMsg);
			// Stopping the old timer first means a repeated DoLogon replaces the timer instead of
			// leaving a second one running.
			StopIdTimer();
			m_pIdTimer = new Timer(delegate { m_pLobbyManager.OnReceiveIdTimeout(); }, null,
			                       TimeSpan.FromSeconds(m_nIdTimeoutSecs), Timeout.InfiniteTimeSpan);
			Send(rMsg);
		}

		public void StopIdTimer()
		{
			if (m_pIdTimer != null)
			{
				m_pIdTimer.Dispose();
				m_pIdTimer = null;
			}
		}

		public override void IdReceived(YourIdData aYourId)
		{
			StopIdTimer();
			m_pLobbyManager.IdReceived(aYourId);
		}

		public override void OnInvalidPassword()
		{
			StopIdTimer();
			m_pLobbyManager.OnInvalidPassword();
		}

		protected override bool HandleMessage(CSocketsMessage rMsg)
		{
			if (base.HandleMessage(rMsg))
			{
				return true;
			}
			switch ((SocketsMessageType)rMsg.GetSType())
			{
				case SocketsMessageType.eALREADY_LOGGED_ON: StopIdTimer(); m_pLobbyManager.OnAlreadyLoggedOn(); return true;
				case SocketsMessageType.eACCOUNT_LOCKOUT: StopIdTimer(); m_pLobbyManager.OnAccountLockout(); return true;
				case SocketsMessageType.eGUID_DISABLED: StopIdTimer(); m_pLobbyManager.OnGuidDisabled(); return true;
				default: return m_pLobbyManager.OnProcessMessage(rMsg);
			}
		}
	}
}
