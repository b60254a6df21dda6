/*
 * Integration tests that run a LobbyManager against a FakeServer over TCP and check both sides of
 * each exchange. What the client sends is read with FakeServer.Receive. What reaches the screen or
 * the chat is recorded in blocking collections and taken with FakeServer.Next, because the manager
 * delivers it on its own threads. Start creates the manager, which is expected to connect by
 * itself, then sets the server's key and accepts. LogOn adds the logon exchange and waits for the
 * id. After SendYourId the server uses the new key 5 for every later frame. Each test ends with
 * LogOut and disposes the server, which frees the fixed port for the next test.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using FrameWork;
using Xunit;

namespace Tests
{
	public class LobbyTests
	{
		/// <summary>
		/// The server scrambles and reads frames with this key until SendYourId hands out a new
		/// one, so it must match the key the manager uses for its first frames.
		/// </summary>
		const int LOBBY_KEY = 109839178;

		/// <summary>
		/// The program's link: records what it is asked to show and confirms both dialogs.
		/// </summary>
		class RecordingLink : LobbyManagerWinLink
		{
			/// <summary>
			/// Set by Start so that the dialog overrides can report their result back to the
			/// manager at once, as a closing dialog would.
			/// </summary>
			public LobbyManager m_pManager;
			/// <summary>
			/// Above 0, the password dialog sets "chosen" and reports success; at 0 it reports a
			/// cancel and leaves the password as it was.
			/// </summary>
			public int m_nPasswordDialogResult = 1;
			/// <summary>
			/// A BlockingCollection lets the test thread wait for items added on the manager's
			/// threads.
			/// </summary>
			public BlockingCollection<object> m_vecShown = new BlockingCollection<object>();

			public override void Alert(string strMsg) { m_vecShown.Add(strMsg); }
			public override void Close(int nPopCount) { m_vecShown.Add("close " + nPopCount); }
			public override void Close() { m_vecShown.Add("close"); }
			public override void ShowStatistics(StatisticsData aData) { m_vecShown.Add(aData); }
			public override void ShowUpgrades() { m_vecShown.Add("upgrades"); }

			public override void ChangeUserData(PlayerItem pPlayerItem, bool bNewAccount)
			{
				m_vecShown.Add("user data " + pPlayerItem.GetUserIdStr());
				// The account dialog closes at once with result 1, so the new-account flow
				// continues without waiting.
				m_pManager.OnChangeUserDataDiaClosed(1);
			}

			public override void ChangePassword(string strOldPassword, AuthenticationData pAuthenticationData)
			{
				if (m_nPasswordDialogResult > 0) pAuthenticationData.m_strPassword = "chosen";
				m_pManager.OnChangePasswordDiaClosed(m_nPasswordDialogResult);
			}
		}

		class ChatManager : LobbyManager
		{
			/// <summary>
			/// Chat lines go to their own collection so that tests can wait for them apart from the
			/// link's items.
			/// </summary>
			public BlockingCollection<object> m_vecChat = new BlockingCollection<object>();

			public ChatManager(LobbyManagerWinLink rWinLink, AuthenticationData pAuthenticationData) : base(rWinLink, pAuthenticationData)
			{
			}

			public override void LogIntoChat(string strs)
			{
				m_vecChat.Add(strs);
			}
		}

		static ChatManager Start(RecordingLink aLink, FakeServer aServer, string strUser)
		{
			// Creating the manager is expected to start the connection, which is why Accept comes
			// after it.
			ChatManager aManager = new ChatManager(aLink, new AuthenticationData(strUser, "pw", ""));
			aLink.m_pManager = aManager;
			aServer.m_nKey = LOBBY_KEY;
			aServer.Accept();
			return aManager;
		}

		static ChatManager LogOn(RecordingLink aLink, FakeServer aServer)
		{
			ChatManager aManager = Start(aLink, aServer, "member");
			// Receive with a type throws away anything else the client sends before the logon.
			aServer.Receive(SocketsMessageType.eDoLogon);
			aServer.SendYourId(42, 5);
			// Polls every 100 ms for about five seconds, since the id is handled on another
			// thread.
			for (int i = 0; i < 50 && !aManager.HasIdReceived(); i++) Thread.Sleep(100);
			Assert.Equal(42, aManager.GetNId());
			return aManager;
		}

		static CSocketsMessage Answer(SocketsMessageType eType, int nIntVal)
		{
			// Answers go from the server's id 1 to id 42, the id that LogOn assigns.
			CSocketsMessage rMsg = new CSocketsMessage(eType, 1, 42);
			rMsg.SetIntVal(nIntVal);
			return rMsg;
		}

		[Fact]
		public void NewAccountIsMadeAndLoggedOnThroughToTheId()
		{
			using (FakeServer aServer = new FakeServer("www.lobby.example"))
			{
				RecordingLink aLink = new RecordingLink();
				ChatManager aManager = Start(aLink, aServer, "newbie");
				DataBuffer aLogon = aServer.Receive(SocketsMessageType.eDoLogon).GetPDataBuf();
				Assert.Equal("newbie", aLogon.ReadString());
				Assert.Equal("pw", aLogon.ReadString());
				// The first logon of an unknown user is expected to come in guest mode.
				Assert.Equal(LogonData.LOGINMODE_GUEST, aLogon.ReadInt());

				// NEWACCOUNT with 1 is expected to open the account dialog. The account data sent
				// back holds "chosen", which only the password override sets, so the flow is
				// expected to pass through both dialogs.
				aServer.Send(Answer(SocketsMessageType.NEWACCOUNT, 1));
				Assert.Equal("user data newbie", FakeServer.Next(aLink.m_vecShown));
				DataBuffer aAccount = aServer.Receive(SocketsMessageType.NEWACCOUNT).GetPDataBuf();
				Assert.Equal("newbie", aAccount.ReadString());
				Assert.Equal("chosen", aAccount.ReadString());
				Assert.Equal(1, aAccount.ReadInt());

				// NEWACCOUNT with 4 is expected to mean the account exists: the manager alerts,
				// then logs on again in normal mode with the new password.
				aServer.Send(Answer(SocketsMessageType.NEWACCOUNT, 4));
				Assert.Equal("New account: newbie\nOK.\nLogging in....", FakeServer.Next(aLink.m_vecShown));
				aLogon = aServer.Receive(SocketsMessageType.eDoLogon).GetPDataBuf();
				Assert.Equal("newbie", aLogon.ReadString());
				Assert.Equal("chosen", aLogon.ReadString());
				Assert.Equal(LogonData.LOGINMODE_NORMAL, aLogon.ReadInt());

				aServer.SendYourId(42, 5);
				for (int i = 0; i < 50 && !aManager.HasIdReceived(); i++) Thread.Sleep(100);
				Assert.Equal(42, aManager.GetNId());

				// With the dialog cancelled, nothing is expected to be sent or shown. Assert.Empty
				// checks at once, so this relies on the cancel path running synchronously.
				aLink.m_nPasswordDialogResult = 0;
				aManager.ChangePassword();
				Assert.Empty(aLink.m_vecShown);
				aLink.m_nPasswordDialogResult = 1;
				aManager.ChangePassword();
				Assert.Equal("Password changed", FakeServer.Next(aLink.m_vecShown));
				aManager.LogOut();
			}
		}

		[Fact]
		public void WrongPasswordAlertsAndClosesTwo()
		{
			using (FakeServer aServer = new FakeServer("www.lobby.example"))
			{
				RecordingLink aLink = new RecordingLink();
				ChatManager aManager = Start(aLink, aServer, "member");
				aServer.Receive(SocketsMessageType.eDoLogon);
				// An invalid password is expected to alert, close two windows and send eLOG_OFF.
				aServer.Send(new CSocketsMessage(SocketsMessageType.eINVALID_PASSWORD));
				Assert.Equal("Invalid password or username", FakeServer.Next(aLink.m_vecShown));
				Assert.Equal("close 2", FakeServer.Next(aLink.m_vecShown));
				aServer.Receive(SocketsMessageType.eLOG_OFF);
				aManager.LogOut();
			}
		}

		[Fact]
		public void PingIsAnsweredOnce()
		{
			using (FakeServer aServer = new FakeServer("www.lobby.example"))
			{
				ChatManager aManager = LogOn(new RecordingLink(), aServer);
				// Once the id arrives, the manager's first chat line is expected to be its
				// connected message.
				Assert.Equal("LobbyManager::OnConnected", FakeServer.Next(aManager.m_vecChat));
				aManager.PingServer();
				CSocketsMessage aPing = aServer.Receive(SocketsMessageType.QUERY_SERVERALIVE);
				Assert.Equal(42, aPing.GetIdSender());
				Assert.Equal(1, aPing.GetIdReceiver());
				Assert.Equal("Testing Connection...", FakeServer.Next(aManager.m_vecChat));
				// Two alive answers come for one ping, and only the first is expected to print a
				// time; the 300 ms wait gives the second answer time to be ignored.
				aServer.Send(Answer(SocketsMessageType.SERVER_ISALIVE, 0));
				aServer.Send(Answer(SocketsMessageType.SERVER_ISALIVE, 0));
				Assert.StartsWith("Time= ", (string)FakeServer.Next(aManager.m_vecChat));
				Thread.Sleep(300);
				Assert.Empty(aManager.m_vecChat);

				LogonClientConnection pOld = aManager.GetLogonClientConnection();
				// Five unanswered pings followed by one run of the periodic handler are expected
				// to count as a lost connection: a reconnect is announced and the old connection
				// is closed.
				for (int i = 0; i < 5; i++) aManager.PingServer();
				aManager.PeriodicWorkHdl(null);
				Assert.Contains("CONNECTION LOST, reconnnecting...", aManager.m_vecChat);
				Assert.False(pOld.IsConnected());
				aManager.LogOut();
			}
		}

		[Fact]
		public void PurchaseListAndUnpaidPurchaseReachTheirHandlers()
		{
			using (FakeServer aServer = new FakeServer("www.lobby.example"))
			{
				RecordingLink aLink = new RecordingLink();
				ChatManager aManager = LogOn(aLink, aServer);
				// The handlers add to the link's collection, so the test waits for them like any
				// other screen item.
				aManager.m_hdlInAppPurchaseList += delegate (List<SubscriptionItem> vecIds) { aLink.m_vecShown.Add(vecIds); };
				aManager.m_hdlInAppPurchase += delegate (InAppPurchaseData aData) { aLink.m_vecShown.Add(aData); };

				aManager.RequestInAppPurchaseList();
				Assert.Equal(42, aServer.Receive(SocketsMessageType.REQUEST_INAPPPURCHASE_LIST).GetIdSender());
				CSocketsMessage aList = Answer(SocketsMessageType.INAPPPURCHASE_LIST_REPLY, 0);
				// The list reply is a count followed by that many ids.
				aList.GetPDataBuf().WriteInt(2);
				aList.GetPDataBuf().WriteString("premium_3_months");
				aList.GetPDataBuf().WriteString("premium_12_months");
				aServer.Send(aList);
				List<SubscriptionItem> vecItems = (List<SubscriptionItem>)FakeServer.Next(aLink.m_vecShown);
				Assert.Equal("premium_12_months", vecItems[1].strId);

				aManager.Subscribe("premium_3_months");
				DataBuffer aIn = aServer.Receive(SocketsMessageType.INAPPPURCHASE).GetPDataBuf();
				Assert.Equal("member", aIn.ReadString());
				Assert.Equal("premium_3_months", aIn.ReadString());
				CSocketsMessage aReply = Answer(SocketsMessageType.INAPPPURCHASE_REPLY, 0);
				// The purchase reply is read as a result, an id, an int, then six shorts for the
				// expiry, of which the third is the day.
				aReply.GetPDataBuf().WriteInt(0);
				aReply.GetPDataBuf().WriteString("premium_3_months");
				aReply.GetPDataBuf().WriteInt(0);
				foreach (short n in new short[] { 2026, 12, 31, 0, 0, 0 }) aReply.GetPDataBuf().WriteShort(n);
				aServer.Send(aReply);
				InAppPurchaseData aData = (InAppPurchaseData)FakeServer.Next(aLink.m_vecShown);
				Assert.Equal(0, aData.nResult);
				Assert.Equal("premium_3_months", aData.strId);
				Assert.Equal(31, aData.aExpiry.m_nDay);
				aManager.LogOut();
			}
		}

		[Fact]
		public void EachSerialAnswerAlertsItsText()
		{
			using (FakeServer aServer = new FakeServer("www.lobby.example"))
			{
				RecordingLink aLink = new RecordingLink();
				ChatManager aManager = LogOn(aLink, aServer);
				aManager.SendSerial("SERIAL-1", true);
				DataBuffer aIn = aServer.Receive(SocketsMessageType.SERIALIDDATA).GetPDataBuf();
				Assert.Equal("member", aIn.ReadString());
				Assert.True(aIn.ReadBool());
				Assert.Equal("SERIAL-1", aIn.ReadString());

				string[] vecTexts = { "The serial number is valid", "The serial number is invalid",
					"This serial number has reached its maximum number of accounts", "This serial number is disabled",
					"This serial number has expired", "The serial number is mistyped", "This serial number is for another version" };
				// Eight codes are sent for seven texts. Codes 0 to 6 are expected to alert in
				// order, and code 7 to show nothing, which the empty collection after the wait
				// confirms.
				for (int n = 0; n < 8; n++)
				{
					CSocketsMessage aAnswer = Answer(SocketsMessageType.SERIALIDANSWER, 0);
					aAnswer.GetPDataBuf().WriteInt(n);
					aServer.Send(aAnswer);
				}
				foreach (string strText in vecTexts)
				{
					Assert.Equal(strText, FakeServer.Next(aLink.m_vecShown));
				}
				Thread.Sleep(300);
				Assert.Empty(aLink.m_vecShown);
				aManager.LogOut();
			}
		}

		[Fact]
		public void LobbyMessagesReachTheLink()
		{
			using (FakeServer aServer = new FakeServer("www.lobby.example"))
			{
				RecordingLink aLink = new RecordingLink();
				ChatManager aManager = LogOn(aLink, aServer);
				CSocketsMessage aStatistics = Answer(SocketsMessageType.STATISTICSDATA, 0);
				// The statistics data starts with the number of players online.
				aStatistics.GetPDataBuf().WriteInt(12);
				aServer.Send(aStatistics);
				Assert.Equal(12, ((StatisticsData)FakeServer.Next(aLink.m_vecShown)).m_nPlayersOnline);
				aServer.Send(Answer(SocketsMessageType.ACCOUNTEXPIRES_SOON, 0));
				Assert.Equal("Your account expires soon", FakeServer.Next(aLink.m_vecShown));
				aServer.Send(Answer(SocketsMessageType.ACCESS_DENIED, 0));
				Assert.Equal("upgrades", FakeServer.Next(aLink.m_vecShown));
				// Four pings stay unanswered before FORCE_LOGOFF. After the forced logoff, the
				// periodic handler is expected not to report a lost connection.
				for (int i = 0; i < 4; i++) aManager.PingServer();
				aServer.Send(Answer(SocketsMessageType.FORCE_LOGOFF, 0));
				Assert.Equal("close 1", FakeServer.Next(aLink.m_vecShown));
				aServer.Receive(SocketsMessageType.eLOG_OFF);
				aManager.PeriodicWorkHdl(null);
				Assert.DoesNotContain("CONNECTION LOST, reconnnecting...", aManager.m_vecChat);
				aManager.LogOut();
			}
		}

		[Fact]
		public void NoIdWithinFifteenSecondsAlertsTimeout()
		{
			using (FakeServer aServer = new FakeServer("www.lobby.example"))
			{
				RecordingLink aLink = new RecordingLink();
				ChatManager aManager = Start(aLink, aServer, "member");
				aServer.Receive(SocketsMessageType.eDoLogon);
				object o;
				// Waits 20 seconds, longer than the fifteen the test name gives the manager. No id
				// is ever sent, so the timeout alert and a single close are expected.
				Assert.True(aLink.m_vecShown.TryTake(out o, 20000));
				Assert.Equal("The server does not answer", o);
				Assert.Equal("close 1", FakeServer.Next(aLink.m_vecShown));
				aManager.LogOut();
			}
		}
	}
}
