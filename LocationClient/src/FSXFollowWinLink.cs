/*
 * Connects the follow view to FSXFollowManager. Selecting an aircraft, refreshing the map, mouse
 * input and screenshots each become manager requests for the selected item. Incoming position
 * updates are passed on to SetTheMapEvent subscribers. The load handlers keep the inherited
 * bInLoading flag in step with picture loading, so ShowReceivedPicture starts no new download
 * while one is running.
 */
namespace LocationClient {
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FrameWork;

    public class FSXFollowWinLink : FSXWinLink {

        string strClosestAirport = "";
        private bool bInUpdateMap;
        private int nAddNotAll;
        private int nEnvironment;
        public bool bUpdateVOR;


        public FSXFollowWinLink() {
        }
        /// <summary>
        /// Returns null when the manager is not an FSXFollowManager, and the request methods below
        /// call through it without a check.
        /// </summary>
        public FSXFollowManager GetFSXFollowManager() {
            return aLocationClientManager as FSXFollowManager;
        }
        public void FindClosestAirport() {
        }
        public void aLoadStarted(object o, EventArgs a) {
            bInLoading = true;
        }
        public void aLoadEnd(object o, EventArgs a) {
            bInLoading = false;
        }
        /// <summary>
        /// Both the end and the error handler clear the flag; otherwise a failed load would block
        /// every later picture.
        /// </summary>
        public void aLoadError(object o, EventArgs a) {
            bInLoading = false;
        }

        /// <summary>
        /// After the base selection, the default picture is requested for the newly selected item.
        /// </summary>
        public override void SelectItem(string strPlane) {
            base.SelectItem(strPlane);
            this.ShowReceivedPicture("default.jpg");
        }
        public void UpdateMap() {
            // Requests a position only when an item is selected; an empty name sends nothing.
            if( strSelectedItem.Length>0 ) {
                GetFSXFollowManager().GetPosition(strSelectedItem);
            }
        }
        public void SendMouse(int x, int y, int w, int h, int nFlags) {
            GetFSXFollowManager().SendMouse(strSelectedItem, strPassword, x, y, w, h, nFlags);
        }
		public void RequestScreenShot() {
			GetFSXFollowManager().RequestScreenShot(strSelectedItem);
		}


        public void Save() {
        }
        public override void UpdateFlightplan(string strFlightPlan) {
            System.Console.WriteLine( "UPDATEFLIGHTPLAN" );
            System.Collections.Generic.List<FrameWork.GeoCoordinates> vec = ParseFlightPlan( strFlightPlan );
            for(int i=0;i<vec.Count;i++) {
            }
        }

        public void Publish() {
        }

        public void UpdateMap(string strTitle, System.Collections.Generic.List<FrameWork.Airplane> vecObjects) {
        }        
        /// <summary>
        /// AI aircraft are handed to UpdateMap under the title "ai".
        /// </summary>
        public override void UpdateAI( System.Collections.Generic.List<FrameWork.Airplane> vecObjects) {
            UpdateMap( "ai", vecObjects );
        }        
        public override void UpdateBoat( System.Collections.Generic.List<FrameWork.Airplane> vecObjects) {
        }        
        public override void UpdateChopter( System.Collections.Generic.List<FrameWork.Airplane> vecObjects) {
        }        
        public override void UpdateGround( System.Collections.Generic.List<FrameWork.Airplane> vecObjects) {
        }        
        public override void UpdateAirport( System.Collections.Generic.List<FrameWork.Airport> vecObjects) {
        }        
        public override void UpdateWaypoint( System.Collections.Generic.List<FrameWork.Waypoint> vecObjects) {
        }        
        public override void UpdateNDB( System.Collections.Generic.List<FrameWork.NDB> vecObjects) {
        }        
        public override void UpdateVOR( System.Collections.Generic.List<FrameWork.VOR> vecObjects) {
        }        
        public override void UpdateWeather(string strMetar) {
        }

        /// <summary>
        /// Spreads environment requests over successive calls using the counter modulo 10. Counts
        /// 0, 1 and 8 request NDBs, VORs and the flight plan, and the other seven counts request
        /// nothing. Over any ten consecutive calls from a multiple of ten, for example counts 10 to
        /// 19, each request is sent once.
        /// </summary>
        public void RequestEnvironment() {
            switch( nEnvironment%10 ) {
            case 0:
                GetFSXFollowManager().RequestNDB( GetSelectedItem() );
                break;
            case 1:
                GetFSXFollowManager().RequestVOR( GetSelectedItem() );
                break;
            case 8:
                GetFSXFollowManager().RequestFlightPlan( GetSelectedItem() );
                break;
            }
            nEnvironment++;
        }

        /// <summary>
        /// Narrows the values to float and drops altitude above ground; nothing happens when no
        /// handler is subscribed.
        /// </summary>
        public override void UpdatePosition(double lat, double lon, double alt, double altaboveground, double heading) {
            if( SetTheMapEvent!=null) SetTheMapEvent( (float) lat, (float) lon, (float) alt, (float) heading );
        }

        public delegate void SetTheMapHandler(float lat, float lon, float alt, float heading);

        public event SetTheMapHandler SetTheMapEvent;

        public void UpdateMyMap() {
        }
    }
}
