/*
 * Runs the client side of a lobby server session. The constructor wires the window link's message
 * hook, creates the local player and connects. Once connected, it logs on and starts a 10-second
 * timer. Each tick pings the server when the link is idle and reconnects after more than three
 * unanswered pings. Incoming server messages are routed by type to handlers. Most handlers show
 * alerts through the window link or raise the in-app purchase events. The new-account and password
 * flows bounce between window-link dialogs and their close callbacks, with bInChange and
 * bInEditNewAccountDia telling the paths apart.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace FrameWork
{
    public class LobbyManager
    {
        public delegate void InAppPurchaseReplyReceived(InAppPurchaseData aData);
        /// <summary>
        /// Raised by HandleInAppPurchaseMsg with the parsed reply, only when a handler is attached.
        /// </summary>
        public event InAppPurchaseReplyReceived m_hdlInAppPurchase;

        public delegate void InAppPurchaseListReplyReceived(List<SubscriptionItem> vecIds);
        /// <summary>
        /// Raised by HandleInAppPurchaseListMsg with every item read from the reply.
        /// </summary>
        public event InAppPurchaseListReplyReceived m_hdlInAppPurchaseList;

        // ID/login
        protected AuthenticationData m_pAuthenticationData = new AuthenticationData("DemoUser",
                                                                                    "<PASSWORD>", "");

        /// <summary>
        /// Server endpoint passed to each new connection built in Connect.
        /// </summary>
        protected NetAddress m_rAddress = new NetAddress("www.lobby.example", 4502);
        /// <summary>
        /// True while the user edits their own data or password. In that case the dialog close
        /// callbacks take the edit path instead of the new-account path, and they reset the flag.
        /// </summary>
        public bool bInChange;

        // server info receivers/senders

        // send / receive Info
        protected int m_nPingTickCount; // for server alive
        /// <summary>
        /// The constructor assigns this from the window link and then again in CreateLocalPlayer.
        /// The base version of that method replaces it with a fresh LocalPlayerItem.
        /// </summary>
        protected PlayerItem m_pLocalPlayer;
        protected int m_nClientPingTickCount; // for sending client message
        /// <summary>
        /// Set by LogOut and HandleForcedLogOff. Once set, PeriodicWorkHdl does nothing, so the
        /// timer neither pings nor reconnects.
        /// </summary>
        protected bool bShutdown;
        /// <summary>
        /// Created in OnConnected. It is disposed and nulled before a reconnect, because the next
        /// OnConnected creates another one.
        /// </summary>
        protected System.Threading.Timer m_pIdTimer;
        protected int nLoginTickCount; // how long have we been connected to the server
        /// <summary>
        /// The gap between this and m_nConnectQueries is the number of unanswered pings. A gap
        /// above 3 forces a reconnect, which resets both to 0.
        /// </summary>
        protected int m_nConnectQueriesAnswered; // if user does not answer the connect queries, close app
        /// <summary>
        /// Incremented by PingServer for every server-alive query sent.
        /// </summary>
        protected int m_nConnectQueries;
        /// <summary>
        /// Replaced with a new object on each Connect call.
        /// </summary>
        protected LobbyClientConnection m_pConnection;
        protected bool m_bIdReceived;
        protected LobbyManagerWinLink m_pWinLink;
        /// <summary>
        /// Filled from the minutes-from-UTC value in the id reply.
        /// </summary>
        protected int m_nServerTimeUTC;
        // handle new account and change passwort
        protected bool bInEditNewAccountDia;
        /// <summary>
        /// Set together with bAccountIsExpired when the server reports an expired account.
        /// </summary>
        protected bool bRequestSubscriptions;
        protected bool bAccountIsExpired;
        protected bool m_bIsGuest;

        /// <summary>
        /// Order matters: the message hook is attached first, then the player is built, then
        /// Connect starts the connection. CreateLocalPlayer is virtual, so a subclass override runs
        /// here before that subclass's own constructor body.
        /// </summary>
        public LobbyManager(LobbyManagerWinLink rWinLink, AuthenticationData pAuthenticationData)
        {
            m_pWinLink = rWinLink;
            m_pWinLink.OnPostMessage += new LobbyManagerWinLink.MessageHandler(OnPostProcessMessage); // handle lobbymanager messages first
            m_pLocalPlayer = rWinLink.CreateLocalPlayerItem(pAuthenticationData);
            m_pAuthenticationData = pAuthenticationData;
            CreateLocalPlayer();
            Connect();
        }
        /// <summary>
        /// Uses the current connection, which Connect sets during construction.
        /// </summary>
        public void Send(CSocketsMessage rMsg)
        {
            m_pConnection.Send(rMsg);
        }
        /// <summary>
        /// Timer callback, run on a thread-pool thread every 10 s. Example: four pings sent with no
        /// reply give 4 - 0 &gt; 3, which triggers the reconnect branch.
        /// </summary>
        public virtual void PeriodicWorkHdl(System.Object sender)
        {
            if (!bShutdown)
            {
                CheckIdleStatus();
                if (m_pConnection.IsIdleForNSecs(30))
                {
                    PingServer();
                }
                if (m_nConnectQueries - m_nConnectQueriesAnswered > 3)
                {
                    LogIntoChat("CONNECTION LOST, reconnnecting...");
                    // Counters are zeroed so the new connection starts with no pending pings. The
                    // old timer is dropped because OnConnected will start a new one.
                    m_nConnectQueriesAnswered = m_nConnectQueries = 0;
                    if (m_pIdTimer != null)
                    {
                        m_pIdTimer.Dispose();
                        m_pIdTimer = null;
                    }
                    m_pConnection.Disconnect();
                    // Builds a fresh connection object rather than reusing the disconnected one.
                    Connect();
                }
            }
        }
        /// <summary>
        /// Stores the server-assigned id on the local player and marks the id as received. GetNId
        /// still reads the id from the connection.
        /// </summary>
        public virtual void IdReceived(YourIdData rYourIdData)
        {
            Console.WriteLine("Id=" + rYourIdData.m_nId.ToString());
            m_bIdReceived = true;
            m_nServerTimeUTC = rYourIdData.m_nMinutesFromUTC;
            m_pLocalPlayer.m_nId = rYourIdData.m_nId;
        }
        /// <summary>
        /// Attached in Connect. Each successful connection records the login time, sends logon and
        /// starts a new timer.
        /// </summary>
        public void OnConnected(object sender, ConnectArgs e)
        {
            LogIntoChat("LobbyManager::OnConnected");
            nLoginTickCount = System.Environment.TickCount;
            Logon();
            CreateLiveTimer();
        }
        /// <summary>
        /// Copies the credentials to the local player before sending them. Always reports true.
        /// </summary>
        public virtual bool Logon()
        {
            GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);
            m_pConnection.DoLogon(m_pAuthenticationData);
            return true;
        }
        public virtual void Connect()
        {
            // Every connection starts in guest login mode. OnNewAccountSuccess later switches the
            // mode to normal for the re-logon.
            m_pConnection = new LobbyClientConnection(m_pAuthenticationData, LogonData.LOGINMODE_GUEST, m_rAddress, 15);
            m_pConnection.SetLobbyManager(this);
            // The connect handler is attached before Create, so it is in place when the connection
            // starts.
            m_pConnection.OnLobbyConnect += new ConnectEventHandler(OnConnected);
            m_pConnection.SetCodeKey(109839178);
            m_pConnection.Create();
        }
        protected void CreateLiveTimer()
        {
            // First tick after 10 s, then every 10 s, with no state object.
            m_pIdTimer = new System.Threading.Timer(new System.Threading.TimerCallback(PeriodicWorkHdl), null,
                                                    TimeSpan.FromSeconds(10), TimeSpan.FromMilliseconds(10000));
        }
        /// <summary>
        /// Attached to the window link's post-message hook. It returns true for message types
        /// handled here and false otherwise. The types listed with false behave the same as the
        /// default case.
        /// </summary>
        public virtual bool OnPostProcessMessage(CSocketsMessage rMsg)
        {
            bool bProcessed = true;
            switch ((SocketsMessageType)rMsg.GetSType())
            {
                case SocketsMessageType.SERVER_ISALIVE: HandleServerIsAliveMsg(rMsg); break;
                case SocketsMessageType.NEWACCOUNT: HandleNewAccountMsg(rMsg); break;
                // A server-forced logoff uses a pop count of 1.
                case SocketsMessageType.FORCE_LOGOFF: HandleForcedLogOff(1); break;
                case SocketsMessageType.INAPPPURCHASE_REPLY: HandleInAppPurchaseMsg(rMsg); break;
                case SocketsMessageType.INAPPPURCHASE_LIST_REPLY: HandleInAppPurchaseListMsg(rMsg); break;
                case SocketsMessageType.RECONNECT_OK: HandleReconnectMsg(rMsg); break;
                case SocketsMessageType.REDIRECT: HandleRedirectMsg(rMsg); break;

                case SocketsMessageType.ACCOUNTEXPIRED: HandleAccountExpiredMsg(rMsg); break;
                case SocketsMessageType.ACCOUNTEXPIRES_SOON: HandleAccountExpiresSoonMsg(rMsg); break;
                case SocketsMessageType.REQUESTSERIALID: HandleRequestSerialIdMsg(rMsg); break;
                case SocketsMessageType.SERIALIDANSWER: HandleSerialIdAnswerMsg(rMsg); break;
                case SocketsMessageType.REQUESTSERIALCONVERSION_ANSWER: HandleRequestChessSerialFromA3Msg(rMsg); break;
                case SocketsMessageType.STATISTICSDATA: HandleShowServerStatistics(rMsg); break;
                case SocketsMessageType.ACCESS_DENIED: HandleAccessDenied(rMsg); break;

                case SocketsMessageType.PINGFAILED: bProcessed = false; break;
                case SocketsMessageType.SERIALIDDATA: bProcessed = false; break;

                case SocketsMessageType.QUERY_PLAYERONLINE: bProcessed = false; break;
                case SocketsMessageType.REQUEST_STATISTICS: bProcessed = false; break;
                case SocketsMessageType.REQUESTSERIALCONVERSION: bProcessed = false; break;
                case SocketsMessageType.REQUEST_INAPPPURCHASE_LIST: bProcessed = false; break;
                default: bProcessed = false; break;
            }
            return bProcessed;
        }
        /// <summary>
        /// Addressed to receiver 1, like every server request in this class. The reply comes back
        /// as INAPPPURCHASE_LIST_REPLY.
        /// </summary>
        public void RequestInAppPurchaseList()
        {
            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.REQUEST_INAPPPURCHASE_LIST);
            rMsg.SetIdReceiver(1);
            rMsg.SetIdSender(GetNId());
            Send(rMsg);
        }
        /// <summary>
        /// The payload is username then product id, and the reply arrives as INAPPPURCHASE_REPLY.
        /// </summary>
        public void Subscribe(string strId)
        {
            Console.WriteLine("Lobbymanager:Subscribe:" + strId);
            Console.WriteLine("user:" + m_pAuthenticationData.m_strUsername);
            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.INAPPPURCHASE);
            rMsg.SetIdReceiver(1);
            rMsg.SetIdSender(GetNId());
            DataBuffer pBuf = rMsg.GetPDataBuf();
            // Rewind before writing, so the payload starts at the beginning of the buffer.
            pBuf.Rewind();
            pBuf.WriteString(m_pAuthenticationData.m_strUsername);
            pBuf.WriteString(strId);
            Send(rMsg);
        }
        private void HandleInAppPurchaseMsg(CSocketsMessage rMsg)
        {
            Console.WriteLine("HandleInAppPurchaseMsg");
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            InAppPurchaseData aData = new InAppPurchaseData();

            // Fields are read in a fixed order: result, id of at most 256 characters, months,
            // expiry, premium expiry. The sender must write them in the same order.
            aData.nResult = pBuf.ReadInt();
            pBuf.ReadString(ref aData.strId, 256);
            aData.nMonths = pBuf.ReadInt();
            aData.aExpiry = pBuf.ReadCBDate();
            aData.aExpiryPremium = pBuf.ReadCBDate();
            if (m_hdlInAppPurchase != null)
            {
                m_hdlInAppPurchase(aData);
            }
        }
        private void HandleInAppPurchaseListMsg(CSocketsMessage rMsg)
        {
            Console.WriteLine("LobbyManager::HandleInAppPurchaseListmsg");
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            List<SubscriptionItem> list = new List<SubscriptionItem>();
            // The list is count-prefixed, and each item reads its own fields. A count of 0 or less
            // still delivers an empty list.
            int cnt = pBuf.ReadInt();
            for (int i = 0; i < cnt; i++)
            {
                SubscriptionItem item = new SubscriptionItem();
                item.ReadFromDataBuffer(pBuf);
                Console.WriteLine(item.strId);
                list.Add(item);
            }
            if (m_hdlInAppPurchaseList != null)
            {
                m_hdlInAppPurchaseList(list);
            }
        }
        /// <summary>
        /// Sends a client ping from this client's id to idClient and records the send time.
        /// </summary>
        public void PingClient(int idClient, int idSession)
        {
            CSocketsMessage pMsg = new CSocketsMessage(SocketsMessageType.CLIENTPING);
            pMsg.Address(GetNId(), idClient);
            m_pConnection.Send(pMsg);
            m_nClientPingTickCount = System.Environment.TickCount;
        }
        /// <summary>
        /// Returns 0 until a connection object exists.
        /// </summary>
        public int GetNId()
        {
            if (m_pConnection != null)
            {
                return m_pConnection.m_nId;
            }
            return 0;
        }
        private void HandleShowServerStatistics(CSocketsMessage rMsg)
        {
            StatisticsData rData = new StatisticsData();
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            rData.ReadFromDataBuffer(pBuf);
            m_pWinLink.ShowStatistics(rData);
        }
        public virtual void HandleReconnectMsg(CSocketsMessage rMsg)
        {
            LogIntoChat("Reconnect received");
        }
        private void HandleRedirectMsg(CSocketsMessage rMsg)
        {
        }
        /// <summary>
        /// The only logoff path here that passes a pop count of 2 to the window link's Close.
        /// </summary>
        public void OnInvalidPassword()
        {
            m_pWinLink.Alert(Language.Mess("M_Invalid_password"));
            HandleForcedLogOff(2);
        }
        public void OnAlreadyLoggedOn()
        {
            m_pWinLink.Alert(Language.Mess("m_you_are_Already_connected"));
            HandleForcedLogOff(1);
        }
        public void OnAccountLockout()
        {
            m_pWinLink.Alert(Language.Mess("m_too_many_wrong_passwords_account_locked"));
            HandleForcedLogOff(1);
        }
        public void OnGuidDisabled()
        {
            m_pWinLink.Alert(Language.Mess("m_Guid_disabled"));
            HandleForcedLogOff(1);
        }
        public void OnReceiveIdTimeout()
        {
            m_pWinLink.Alert(Language.Mess("m_server_Timeout"));
            HandleForcedLogOff(1);
        }
        /// <summary>
        /// Hands every message to the window link and always reports it as handled.
        /// </summary>
        public virtual bool OnProcessMessage(CSocketsMessage rMsg)
        {
            // offer to lobby window 2, might be relevant there
            // submit to lobbies/games
            m_pWinLink.PostMessage(rMsg);
            return true;
        }
        /// <summary>
        /// bShutdown is set first, so later timer ticks stop pinging and reconnecting. The window
        /// is closed only when a connection exists, but the chat line is always logged.
        /// </summary>
        protected void HandleForcedLogOff(int nPopCount)
        {
            // As in LogOut, the timer stops pinging and does not reconnect.
            bShutdown = true;
            if (m_pConnection != null)
            {
                m_pConnection.LogOff();
                m_pWinLink.Close(nPopCount);
            }
            LogIntoChat(Language.Mess("M_SERVER_FORCED_LOGOFF"));
        }
        private void HandleAccessDenied(CSocketsMessage rMsg)
        {
            m_pWinLink.ShowUpgrades();
        }
        private void HandleAccountExpiredMsg(CSocketsMessage rMsg)
        {
            bAccountIsExpired = true;
            System.Console.WriteLine("M_ACCOUNT_IS_EXPIRED");
            bRequestSubscriptions = true;
        }
        private void HandleAccountExpiresSoonMsg(CSocketsMessage rMsg)
        {
            m_pWinLink.Alert(Language.Mess("M_account_expires_soon"));
        }
        private void HandleRequestChessSerialFromA3Msg(CSocketsMessage rMsg)
        {
            // server request
        }
        private void HandleRequestSerialIdMsg(CSocketsMessage rMsg)
        {
            // server request
        }
        /// <summary>
        /// The payload is username, the OK flag, then the serial. The server answers with
        /// SERIALIDANSWER.
        /// </summary>
        public void SendSerial(string strSerial, bool bPressedOk)
        {
            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.SERIALIDDATA);
            rMsg.SetIdReceiver(1);
            rMsg.SetIdSender(GetNId());
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            pBuf.WriteString(m_pAuthenticationData.m_strUsername);
            pBuf.WriteBool(bPressedOk);
            pBuf.WriteString(strSerial);
            Send(rMsg);
        }
        private void HandleSerialIdAnswerMsg(CSocketsMessage rMsg)
        {
            DataBuffer pBuf = rMsg.GetPDataBuf();
            pBuf.Rewind();
            // Codes 0 to 6 each show one alert. Code 7 and any other value are silent.
            int nRes = pBuf.ReadInt();
            switch (nRes)
            {
                case 0: m_pWinLink.Alert(Language.Mess("M_SERIALNUMBER_VALID")); break;
                case 1: m_pWinLink.Alert(Language.Mess("M_SERIALNUMBER_INVALID")); break;
                case 2: m_pWinLink.Alert(Language.Mess("M_SERIALNUMBER_MAXACCOUNTSLIMIT")); break;
                case 3: m_pWinLink.Alert(Language.Mess("M_SERIALNUMBER_DISABLED")); break;
                case 4: m_pWinLink.Alert(Language.Mess("M_SERIALNUMBER_EXPIRED")); break;
                case 5: m_pWinLink.Alert(Language.Mess("M_SERIALNUMBER_CHECKSUMWRONG")); break;
                case 6: m_pWinLink.Alert(Language.Mess("M_SERIALNUMBER_VERSIONMISMATCH")); break;
                case 7: break;
                default: break;
            }
        }
        private void HandleServerIsAliveMsg(CSocketsMessage rMsg)
        {
            // A positive value means a ping is pending. Example: sent at tick 1000 and answered at
            // tick 1250 gives 250 * 0.001 = 0.25 sec.
            if (m_nPingTickCount > 0)
            {
                string str = ((System.Environment.TickCount - m_nPingTickCount) * 0.001).ToString() + " sec";
                LogIntoChat("Time= " + str);
            }
            // Marking the ping done stops a later duplicate reply from logging a time, but that
            // reply still counts as an answer.
            m_nPingTickCount = -1; // finished
            m_nConnectQueriesAnswered++;
        }
        public void PingServer()
        {
            // Built with sender GetNId() and receiver 1. The counter and timestamp feed the
            // reconnect check and the reply timing.
            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.QUERY_SERVERALIVE, GetNId(), 1);
            m_pConnection.Send(rMsg);
            LogIntoChat("Testing Connection...");
            m_nConnectQueries++;
            m_nPingTickCount = System.Environment.TickCount;
        }
        public LocalPlayerItem GetLocalPlayerItem()
        {
            // The "as" cast yields null if the player is not a LocalPlayerItem. Logon and
            // OnChangePasswordDiaClosed call through this result.
            return m_pLocalPlayer as LocalPlayerItem;
        }
        /// <summary>
        /// Empty hook for subclasses. Status lines from pings, reconnects and logoffs go here.
        /// </summary>
        public virtual void LogIntoChat(string strs)
        {
        }
        public virtual void LogIntoChat(string strs, string str2)
        {
        }


        public virtual void CreateLocalPlayer()
        {
            m_pLocalPlayer = new LocalPlayerItem();
        }
        public LobbyManagerWinLink GetLobbyManagerWinLink()
        {
            return m_pWinLink;
        }
        public LogonClientConnection GetLogonClientConnection()
        {
            return m_pConnection;
        }
        public virtual bool CanLogOut()
        {
            return true;
        }
        /// <summary>
        /// Sets bShutdown first, so the timer stops reconnecting after the logoff.
        /// </summary>
        public void LogOut()
        {
            bShutdown = true;
            m_pConnection.LogOff();
        }
        public void Disconnect()
        {
            m_pConnection.Disconnect();
        }
        public bool IsConnected()
        {
            return m_pConnection.IsConnected();
        }
        private void HandleNewAccountMsg(CSocketsMessage rMsg)
        {
            // Stops the connection's id timer before the server's answer code is acted on.
            m_pConnection.StopIdTimer();
            Console.WriteLine("HandleNewaccount: " + rMsg.GetIntVal());
            // Code 1 opens the account dialog, 2 means too many accounts, 3 means the name exists,
            // 4 success, 5 failure, 6 a reserved name. Any other code shows the text carried in
            // the message, or a fallback when that text is empty.
            switch (rMsg.GetIntVal())
            {
                default:
                    string str = "";
                    rMsg.GetPDataBuf().ReadString(ref str, 255);
                    if (str.Length > 0)
                    {
                        OnNewAccountGenericMessage(str);
                    }
                    else
                    {
                        OnNewAccountGenericMessage("Could not create this user");
                    }
                    break;
                case 2: OnGuidLimitExceeded(); break;
                case 1: EditNewAccountData(); break;
                case 3: OnUserExists(); break;
                case 6: OnUserReservedName(); break;
                case 4: OnNewAccountSuccess(); break;
                case 5: OnNewAccountFailure(); break;
            }
        }
        /// <summary>
        /// Copies the login name into the player and opens the user-data dialog in new-account mode
        /// (true).
        /// </summary>
        private void EditNewAccountData()
        {
            if (!bInEditNewAccountDia)
            {
                bInEditNewAccountDia = true;
                m_pLocalPlayer.SetUserId(m_pAuthenticationData.m_strUsername);
                m_pWinLink.ChangeUserData(m_pLocalPlayer, true);
            }
        }
        /// <summary>
        /// Opens the same dialog in edit mode. bInChange routes its close callback to the edit
        /// path.
        /// </summary>
        public void ChangeUserData()
        {
            bInChange = true;
            m_pWinLink.ChangeUserData(m_pLocalPlayer, false);

        }
        public virtual void SendPlayerData()
        {
        }
        /// <summary>
        /// On the edit path, OK sends the player data. On the new-account path, OK takes the chosen
        /// name and opens the password dialog with an empty old password, and Cancel closes the
        /// window and logs off.
        /// </summary>
        public virtual void OnChangeUserDataDiaClosed(Int32 nResult)
        {
            
            bInEditNewAccountDia = false;
            if (bInChange)
            {
                bInChange = false;
                if (nResult > 0)
                {
                    SendPlayerData();
                }
            }
            else
            {
                if (nResult > 0)
                {
                    m_pAuthenticationData.m_strUsername = m_pLocalPlayer.GetUserIdStr();
                    
                    ChangeAuthenticationData("");
                }
                else
                {
                    m_pWinLink.Close();
                    m_pConnection.LogOff();
                }
            }
        }
        /// <summary>
        /// Passes the current password as the old one, and flags the close callback to take the
        /// edit path.
        /// </summary>
        public void ChangePassword()
        {
            bInChange = true;
            ChangeAuthenticationData(m_pAuthenticationData.m_strPassword);
        }
        public void ChangeAuthenticationData(string rStrOldPW)
        {
            m_pWinLink.ChangePassword(rStrOldPW, m_pAuthenticationData);
        }
        /// <summary>
        /// On the new-account path, OK sets rank 1 and sends a NEWACCOUNT message from id 0 to 1.
        /// HandleNewAccountMsg then handles the server's answer, which may reopen the dialog and
        /// repeat the loop.
        /// </summary>
        public virtual void OnChangePasswordDiaClosed(Int32 nResult)
        {
            if (bInChange)
            {
                bInChange = false;
                if (nResult > 0)
                {
                    GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);
                    m_pWinLink.Alert("Password changed");
                }
            }
            else
            {
                if (nResult > 0)
                {
                    GetLocalPlayerItem().SetAuthenticationData(m_pAuthenticationData);
                    CBPlayerData pPlayerData = m_pLocalPlayer.m_aData;
                    pPlayerData.m_aRank.m_nRank = 1;
                    CSocketsMessage pMsg = pPlayerData.GetSocketsMessage(SocketsMessageType.NEWACCOUNT);
                    pMsg.Address(0, 1);
                    Send(pMsg); // request conditails
                }
                else
                {
                    m_pWinLink.Close();
                    m_pConnection.LogOff();
                }
            }
        }
        // end handling new account
        private void OnUserExists()
        {
            // Alerts, then reopens the account dialog so the user can choose another name.
            m_pWinLink.Alert(m_pAuthenticationData.m_strUsername + "\n" + Language.Mess("M_EXISTS_ALREADY"));
            EditNewAccountData();
        }
        private void OnUserReservedName()
        {
            m_pWinLink.Alert(m_pAuthenticationData.m_strUsername + "\n" + Language.Mess("M_IS_RESERVED_NAME"));
            EditNewAccountData();
        }
        private void OnNewAccountSuccess()
        {
            m_pWinLink.Alert(Language.Mess("M_NEW_ACCOUNT") + ": " + m_pAuthenticationData.m_strUsername +
                             "\nOK.\n" + Language.Mess("M_LOGIN") + "....");
            // Switches to normal login mode and logs on again over the same connection with the
            // new account.
            m_pAuthenticationData.m_nMode = LogonData.LOGINMODE_NORMAL;
            m_pConnection.DoLogon(m_pAuthenticationData);
        }
        private void OnNewAccountFailure()
        {
            m_pWinLink.Alert("Server problem. Could not create new account");
            // Ends the flow by closing the window, without reopening the dialog.
            m_pWinLink.Close();
        }
        private void OnNewAccountGenericMessage(string rStr)
        {
            m_pWinLink.Alert(rStr);
            EditNewAccountData();
        }
        private void OnGuidLimitExceeded()
        {
            m_pWinLink.Alert(Language.Mess("M_MAXIMUM_NUMBER_OF_ACCOUNTS_REACHED"));
            m_pWinLink.Close();
        }
        public virtual bool IsGuest()
        {
            return m_bIsGuest;
        }
        public bool HasIdReceived()
        {
            return m_bIdReceived;
        }
        /// <summary>
        /// Empty hook called first on every timer tick.
        /// </summary>
        public virtual void CheckIdleStatus()
        {
        }
    }
}
