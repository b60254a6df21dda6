/*
 * Client connection to the location server on port 4502. Once connected, it sends a logon carrying
 * its version code. It then stores the id and crypt key from the server's reply and starts the
 * manager's session. Alive checks are answered directly, and messages the base class does not
 * handle go to the manager. SetLocationClientManager must be called before any reply arrives,
 * because these handlers call the manager without a null check.
 */
namespace LocationClient {
using FrameWork;

    public class LocationClientConnection : LogonClientConnection {
        private LocationClientManager m_aLocationClientManager;
        public LogonData              m_pLogonData = new LogonData();

        public LocationClientConnection(LogonData pLogonData) {
            m_pLogonData = pLogonData;
            m_netAddr = new NetAddress("www.simtracker.example" , 4502);       
        }

        public override void OnYourIdReceived() {
        }

        protected override void OnConnected(object sender, ConnectArgs e) {
            Logon();
            base.OnConnected( sender, e );
        }

        /// <summary>
        /// Version code sent at logon; ConnectHdl also takes its default crypt key from here.
        /// </summary>
        public override VersionCode GetPVersionCode() {
            VersionCode code = new VersionCode( 1801, 0, 0, 1, 26 );
            code.SetNCryptIndex( 11 );
            code.SetNDefaultCryptKey( 1366997033 );
            return code;
        }

        public override void IdReceived(YourIdData aYourId) {
            m_aLocationClientManager.StartSession();
        }

        /// <summary>
        /// The id is stored before IdReceived runs, so the session starts with it, and the server's
        /// key replaces the default one.
        /// </summary>
        public override void HandleYourIdMsg(CSocketsMessage rMsg) {
            YourIdData aYourId = new YourIdData( rMsg );
            m_nId = aYourId.m_nId;
            base.SetCodeKey( aYourId.m_nCryptKey );
            this.IdReceived(aYourId);
        }

        /// <summary>
        /// The reply goes back to whoever asked and carries this client's id.
        /// </summary>
        public override void HandleAreYouAliveMsg(CSocketsMessage rMsg) {
            CSocketsMessage msgYourAlive = CreateNewSocketMessage();
            msgYourAlive.SetSType( SocketsMessageType.eTELL_IF_ALIVE );
            msgYourAlive.SetIdSender( m_nId);
            msgYourAlive.SetIdReceiver( rMsg.GetIdSender());
            Send(msgYourAlive);
        }

        public void SetLocationClientManager(LocationClientManager aLocationClientManager) {
            m_aLocationClientManager = aLocationClientManager;
        }

        /// <summary>
        /// The version code is placed in the logon data before FillCheckSum runs. The sender is 0
        /// because no id has been assigned yet; the your-id reply sets m_nId.
        /// </summary>
        protected void Logon() {
            m_pLogonData.m_aVersionCode = this.GetPVersionCode();
            m_pLogonData.FillCheckSum();
            CSocketsMessage aMsgOut = new SilverlightMessage( (short) SocketsMessageType.eDoLogon);
            m_pLogonData.GetSocketsMessage( aMsgOut );
            aMsgOut.SetIdReceiver( 1 );
            aMsgOut.SetIdSender( 0 );
            Send(aMsgOut);
        }

        public override void ConnectHdl(object sender, ConnectArgs e) {            
            Logon();
            VersionCode code = GetPVersionCode();
            base.SetCodeKey( code.GetNDefaultCryptKey() );
        }
        
        public override void OnInvalidPassword() {
            m_aLocationClientManager.OnInvalidPassword();
        }
        /// <summary>
        /// The manager sees only the messages the base class left unhandled.
        /// </summary>
        protected override bool HandleMessage(CSocketsMessage rMsg) {
            bool b = base.HandleMessage( rMsg );
            if( b == false ) {
                SilverlightMessage m = rMsg as SilverlightMessage;
                b = m_aLocationClientManager.ProcessMessage( ref m );
            }
            return b;
        }

        public override CSocketsMessage CreateNewSocketMessage() {
            return new SilverlightMessage();
        }
    }
}
