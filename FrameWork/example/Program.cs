// Uses the library as a program would: it logs on to the lobby (making the account when it is
// new), asks for the subscription list, subscribes, sends a serial, pings and logs out.
// Run: dotnet run -- <user> [password]
using System;
using System.Collections.Generic;
using System.Threading;
using FrameWork;

namespace LobbyExample
{
	/// <summary>
	/// Overrides only LogIntoChat, so chat text the lobby passes in is printed to the console.
	/// </summary>
	class ExampleLobbyManager : LobbyManager
	{
		public ExampleLobbyManager(LobbyManagerWinLink rWinLink, AuthenticationData pAuthenticationData) : base(rWinLink, pAuthenticationData)
		{
		}

		public override void LogIntoChat(string strs)
		{
			Console.WriteLine("chat: " + strs);
		}
	}

	/// <summary>
	/// Prints what the lobby shows, and confirms its dialogs later on, as a user would.
	/// </summary>
	class ExampleWinLink : LobbyManagerWinLink
	{
		/// <summary>
		/// Main sets this after construction, and the queued dialog answers call through it.
		/// </summary>
		public LobbyManager m_pLobbyManager;
		/// <summary>
		/// Main sets this event only after assigning m_pLobbyManager, so a dialog answer queued
		/// before that point waits instead of calling through null.
		/// </summary>
		public ManualResetEvent m_aReady = new ManualResetEvent(false);
		/// <summary>
		/// Alert and both purchase handlers signal this event, so any alert also counts as an
		/// answer. Main resets it before each request and then waits up to three seconds.
		/// </summary>
		public ManualResetEvent m_aAnswered = new ManualResetEvent(false);
		/// <summary>
		/// Close sets this flag, which ends Main's logon wait early.
		/// </summary>
		public bool m_bClosed;

		public override void Alert(string strMsg)
		{
			Console.WriteLine("alert: " + strMsg);
			m_aAnswered.Set();
		}

		public override void Close(int nPopCount)
		{
			Console.WriteLine("close " + nPopCount);
			m_bClosed = true;
		}

		public override void Close()
		{
			Close(1);
		}

		public override void ShowStatistics(StatisticsData aData)
		{
			Console.WriteLine("statistics: " + aData.m_nPlayersOnline + " players online");
		}

		public override void ShowUpgrades()
		{
			Console.WriteLine("upgrades offered");
		}

		public override void ChangeUserData(PlayerItem pPlayerItem, bool bNewAccount)
		{
			Console.WriteLine("account dialog for " + pPlayerItem.GetUserIdStr() + ": confirmed");
			// Confirms the dialog with 1 from a pool thread rather than inside this callback. The
			// call waits on m_aReady first.
			ThreadPool.QueueUserWorkItem(delegate { m_aReady.WaitOne(); m_pLobbyManager.OnChangeUserDataDiaClosed(1); });
		}

		public override void ChangePassword(string strOldPassword, AuthenticationData pAuthenticationData)
		{
			// Writes a password derived from the user name into the AuthenticationData that was
			// passed in: user "ann" gets "password-of-ann".
			pAuthenticationData.m_strPassword = "password-of-" + pAuthenticationData.m_strUsername;
			Console.WriteLine("password dialog: password set");
			ThreadPool.QueueUserWorkItem(delegate { m_aReady.WaitOne(); m_pLobbyManager.OnChangePasswordDiaClosed(1); });
		}
	}

	class Program
	{
		static void Main(string[] args)
		{
			ExampleWinLink aWinLink = new ExampleWinLink();
			// The password is empty when only the user is given on the command line.
			LobbyManager aLobbyManager = new ExampleLobbyManager(aWinLink, new AuthenticationData(args[0], args.Length > 1 ? args[1] : "", ""));
			aWinLink.m_pLobbyManager = aLobbyManager;
			aWinLink.m_aReady.Set();
			// Polls every 100 ms at most 100 times, so about ten seconds, and stops early once an
			// id has arrived or the link has been closed.
			for (int i = 0; i < 100 && !aLobbyManager.HasIdReceived() && !aWinLink.m_bClosed; i++) Thread.Sleep(100);
			if (!aLobbyManager.HasIdReceived())
			{
				return;
			}
			List<SubscriptionItem> vecItems = null;
			aLobbyManager.m_hdlInAppPurchaseList += delegate (List<SubscriptionItem> vecIds)
			{
				foreach (SubscriptionItem aItem in vecIds) Console.WriteLine("subscription: " + aItem.strId);
				vecItems = vecIds;
				aWinLink.m_aAnswered.Set();
			};
			aLobbyManager.m_hdlInAppPurchase += delegate (InAppPurchaseData aData)
			{
				Console.WriteLine("purchase of " + aData.strId + ": " + (aData.nResult == 0 ? "unpaid" : "paid") + ", " + aData.nMonths + " months");
				aWinLink.m_aAnswered.Set();
			};
			// The event is reset before each request so that an earlier signal is not taken as
			// this request's answer. WaitOne's result is not checked, so Main goes on after a
			// timeout.
			aWinLink.m_aAnswered.Reset();
			aLobbyManager.RequestInAppPurchaseList();
			aWinLink.m_aAnswered.WaitOne(3000);
			aWinLink.m_aAnswered.Reset();
			// Uses the first id from the list that the list handler stored.
			aLobbyManager.Subscribe(vecItems[0].strId);
			aWinLink.m_aAnswered.WaitOne(3000);
			aWinLink.m_aAnswered.Reset();
			aLobbyManager.SendSerial("SERIAL-1234-5678", true);
			aWinLink.m_aAnswered.WaitOne(3000);
			// The sleeps give answers that arrive on the reading thread time to print before
			// logging out and before Main returns.
			aLobbyManager.PingServer();
			Thread.Sleep(500);
			aLobbyManager.LogOut();
			Console.WriteLine("logged out");
			Thread.Sleep(200);
		}
	}
}
