/*
 * Holds the aircraft state, map options and password used by the views, persists these settings,
 * and turns server text into data. Pictures are downloaded asynchronously by name and shown in
 * aImageControl on that control's dispatcher, except while bInLoading is set. Flight plans are
 * split into lines, each WorldPosition value into two degree-minute-second parts, and each part
 * into signed decimal degrees. METAR strings are split on spaces, and each token is mapped to an
 * English phrase. The virtual Update methods are empty hooks that subclasses override to receive
 * server data.
 */
namespace LocationClient {
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using FrameWork;
using System.IO.IsolatedStorage;
using System.Net;

    public class FSXWinLink: LocationClientWinLink {

        public double              alt;       // Altitude.
        public double              lat;       // Latitude.
        public double              lon;       // Longitude.
        public double              heading;   // Heading.
        public double              altaboveground;

        /// <summary>
        /// Set by subclasses while a picture load is in progress; ShowReceivedPicture does nothing
        /// while it is true.
        /// </summary>
        protected bool             bInLoading;
        public bool                bSmartZoom;
        public bool                bSatellite;
        public bool                bMapTypeVisible;
        public bool                bAltitudeVisible;
        public bool                bShowNDBs;
        public bool                bShowVORs;
        public bool                bCenterPlane;
        public double              pitch;

        public Image               aImageControl;
        private string             strTest = "";
        protected bool             bAutoZoom = true;

        public FSXWinLink() {
        }
        public virtual void UpdatePosition(double lat, double lon, double alt, double altaboveground, double heading) {
        }

        public virtual void UpdatePositionEx(double bank, double pitch, double speed) {
        }

        /// <summary>
        /// Spaces in the name become %20 so it can be appended to the URL. The WebClient is passed
        /// as user state, and the result is handled in wc_OpenReadCompleted.
        /// </summary>
        public void ShowReceivedPicture(string strPicture) {
            if( !bInLoading ) {
                string str = strPicture.Replace(" ", "%20");
                string strFN = "http://www.simtracker.example/FSX/"+str;

                WebClient wc = new WebClient();
                wc.OpenReadCompleted += new OpenReadCompletedEventHandler(wc_OpenReadCompleted);
                wc.OpenReadAsync(new Uri(strFN), wc);
			}
        }
		/// <summary>
		/// Password last persisted by Update; it starts empty, so an empty password alone never
		/// causes a write.
		/// </summary>
		private string         strOldPassword = "";

        private void HandleWcDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e) {
            
        }
        /// <summary>
        /// Failed or cancelled downloads are ignored. The bitmap is built and assigned inside an
        /// action posted to the image control's dispatcher, so the control is touched on the thread
        /// that owns it. Exceptions thrown while posting are swallowed, but the action itself runs
        /// later, outside this try block.
        /// </summary>
        private void wc_OpenReadCompleted(Object sender, OpenReadCompletedEventArgs e) {
            if (e.Error == null && !e.Cancelled) {
                try {
                    System.Windows.Threading.Dispatcher dp = aImageControl.Dispatcher;
                    Action action = delegate {
                        BitmapImage logo = new BitmapImage();
                        logo.SetSource(e.Result);
                        aImageControl.Source = logo;
                    };
                    dp.BeginInvoke(action);
                } catch (System.Exception) { }
            }
        }

        public void SetAutoZoom(bool b) {
            bAutoZoom = b;
        }
        /// <summary>
        /// Sends a VIEW_MODE event with value 0 for the selected item, together with the stored
        /// password.
        /// </summary>
        public void SendView() {
            GetFSXManager().SendEvent(strSelectedItem, strPassword, "VIEW_MODE", 0 );
        }
        public virtual void SetPassword(string strPassword) {
            this.strPassword = strPassword;
        }
        public string GetPassword() {
            return strPassword;
	    }

        private FSXManager GetFSXManager() {
            return aLocationClientManager as FSXManager;
        }

		public string m_strLatestScreen = "";

        public string   strPassword = "";
        /// <summary>
        /// Starts at 1.0 and is replaced by the Sense setting only when that value is non-empty.
        /// </summary>
        public double   sensitivity = 1.0;


        public void ReadSettings() {
            strPassword = ReadSettings("Password");
            string strSense = ReadSettings("Sense");
            sensitivity = 1.0;
            if( strSense != null )
                if( strSense.Length>0 )
                    sensitivity = Convert.ToDouble( strSense );

			// A flag is true only for the exact text "True", which is what bool.ToString writes;
			// any other text, including an empty value, gives false.
			string strFlag = ReadSettings("SmartZoom");
			bSmartZoom = strFlag.Equals("True");
			strFlag = ReadSettings("Satellite");
			bSatellite = strFlag.Equals("True");
			strFlag = ReadSettings("MapTypeVisible");
			bMapTypeVisible = strFlag.Equals("True");
			strFlag = ReadSettings("AltitudeVisible");
			bAltitudeVisible = strFlag.Equals("True");
			strFlag = ReadSettings("ShowNDBs");
			bShowNDBs = strFlag.Equals("True");
			strFlag = ReadSettings("ShowVORs");
			bShowVORs = strFlag.Equals("True");

			strFlag = ReadSettings("CenterPlane");
			bCenterPlane = strFlag.Equals("True");
			// CenterPlane is the one flag that defaults to true when nothing has been stored.
			if (strFlag.Length == 0) {
				bCenterPlane = true;
			}

        }
        /// <summary>
        /// Writes every field that ReadSettings loads, under the same keys, so a write followed by
        /// a read restores them.
        /// </summary>
        public void WriteSettings() {
            WriteSettings("Password", strPassword);
            WriteSettings("Sense", sensitivity.ToString());
			WriteSettings("SmartZoom", bSmartZoom.ToString());
			WriteSettings("Satellite", bSatellite.ToString());
			WriteSettings("MapTypeVisible", bMapTypeVisible.ToString());
			WriteSettings("AltitudeVisible", bAltitudeVisible.ToString());
			WriteSettings("ShowNDBs", bShowNDBs.ToString());
			WriteSettings("ShowVORs", bShowVORs.ToString());
			WriteSettings("CenterPlane", bCenterPlane.ToString());
		}
		/// <summary>
		/// Persists all settings, but only when the password has changed since the last call;
		/// changes to other fields alone are not written here.
		/// </summary>
		public void Update() {
            if( !strPassword.Equals(strOldPassword) ) {
                strOldPassword = strPassword;
			    WriteSettings();
            }
		}
        public virtual void UpdateGround( System.Collections.Generic.List<Airplane> vecObjects) {
        }
        public virtual void UpdateAI( System.Collections.Generic.List<Airplane> vecObjects) {
        }
        public virtual void UpdateBoat( System.Collections.Generic.List<Airplane> vecObjects) {
        }
        public virtual void UpdateChopter( System.Collections.Generic.List<Airplane> vecObjects) {
        }
        public virtual void UpdateAirport( System.Collections.Generic.List<Airport> vecObjects) {
        }
        public virtual void UpdateWaypoint( System.Collections.Generic.List<Waypoint> vecObjects) {
        }
        public virtual void UpdateNDB( System.Collections.Generic.List<NDB> vecObjects) {
        }
        public virtual void UpdateVOR( System.Collections.Generic.List<VOR> vecObjects) {
        }
        public virtual void UpdateWeather(string strMetar) {
        }        
        public virtual void UpdateFlightplan(string strFlightPlan) {
        }        
        /// <summary>
        /// Appends characters to the current line until a CR or LF is reached, then passes the
        /// finished line to ParseLine and keeps only the lines it accepts. A CRLF pair yields an
        /// extra empty line, which ParseLine rejects. Text after the last line break is never
        /// parsed.
        /// </summary>
        public System.Collections.Generic.List<GeoCoordinates> ParseFlightPlan(string strPlan) {
            System.Collections.Generic.List<GeoCoordinates> vecPoints = new System.Collections.Generic.List<GeoCoordinates>();
            string strLine = "";
            for(int i=0;i<strPlan.Length;i++) {
                if( strPlan[i] == '\n' || strPlan[i] == '\r' ) {
                    GeoCoordinates aGeo = new GeoCoordinates();
                    if( ParseLine( strLine, ref aGeo ) ) {
                        vecPoints.Add( aGeo );
                    }
                    strLine = "";
                } else {
                    strLine += strPlan[i];
                }
            }
            return vecPoints;            
        }
        /// <summary>
        /// Looks for a WorldPosition element, with i11 just past the 15-character opening tag. The
        /// value is split at its first comma and both sides are converted by ParseGeo. Returns
        /// false and leaves aGeo unchanged when either tag is missing, the closing tag comes first,
        /// or there is no comma.
        /// </summary>
        public bool ParseLine(string strLine, ref GeoCoordinates aGeo ) {
            bool b = false;
            int i1 = strLine.IndexOf("<WorldPosition>");
            int i2 = strLine.IndexOf("</WorldPosition>");
            if( i1>=0&&i2>i1 ) {
                int i11 = i1 + 15;
                int i12 = i2 - i11;
                string strValue = strLine.Substring(i11, i12+1 );
                int i = strValue.IndexOf(",");
                if( i!=-1) {
                    string strPart1 = strValue.Substring( 0, i );
                    string strPart2 = strValue.Substring( i+1 );
                    double gl1 = ParseGeo(strPart1);
                    double gl2 = ParseGeo(strPart2);
                    aGeo = new GeoCoordinates( gl1, gl2 );
                    b = true;
                }
                // Printed for every matched element, whether or not a comma was found.
                System.Console.WriteLine( strValue );
            }

            return b;
        }
        /// <summary>
        /// Reads a hemisphere letter, degree digits, skips two characters, minute digits, skips two
        /// more, then seconds with an optional decimal point. For example "N47° 26' 24.5"" gives 47
        /// + 26/60 + 24.5/3600 ≈ 47.4401, and an S or W prefix negates the result. A non-digit
        /// character such as the closing quote must follow the seconds, or the index runs past the
        /// end of the string.
        /// </summary>
        public double ParseGeo(string strPart) {
            char c1 = strPart[0];
            int i = 1;
            string str = "";
            while( strPart[i]>='0'&&strPart[i]<='9') {
                str += strPart[i];
                i++;
            }
            i += 2;// °
            string str2 = "";
            while( strPart[i]>='0'&&strPart[i]<='9') {
                str2 += strPart[i];
                i++;
            }
            i += 2;// '
            string str3 = "";
            while( (strPart[i]>='0'&&strPart[i]<='9')||strPart[i]=='.') {
                str3 += strPart[i];
                i++;
            }
            i++;// "
            double d = System.Convert.ToDouble(str);
            double d2 = System.Convert.ToDouble(str2);
            double d3 = System.Convert.ToDouble(str3);
            double dGeo = d + d2 / 60.0 + d3 / 3600.0;
            if( c1 == 'S' || c1 == 'W' ) 
                dGeo *= -1;
            return dGeo;
        }
		/// <summary>
		/// Concatenates the phrase for each token in order; tokens that GetMetarText does not
		/// recognise add "??".
		/// </summary>
		public string ParseMetar(string strMetar) {
			System.Collections.Generic.List<string> vec = DecomposeMetar(strMetar);
			string s = "";
			for(int i=0;i<vec.Count;i++) {
				s += GetMetarText( vec[i] );
			}
			return s;
		}
        /// <summary>
        /// Maps a two-letter descriptor to a word; any other pair yields "??".
        /// </summary>
        public string ParseTwoLetter(string strText) {
			if( strText.Equals("MI") ) return "shallow";
			if( strText.Equals("PR") ) return "partial";
			if( strText.Equals("DC") ) return "patches";
			if( strText.Equals("DR") ) return "low drifting";
			if( strText.Equals("BL") ) return "blowing";
			if( strText.Equals("SH") ) return "shower";
			if( strText.Equals("TS") ) return "thunderstrom";
			if( strText.Equals("FZ") ) return "freezing";
			return "??";

        }
        /// <summary>
        /// Tests the patterns in order and returns at the first match, so a token like "R24/1200"
        /// never reaches the intensity checks.
        /// </summary>
        public string GetMetarText(string strText) {
			if( strText.Equals("COR") ) return "Corrected Report. ";
			if( strText.Equals("CAVOK") ) return "Ceiling and visibility OK. ";
            // Variable wind: seven characters with V at index 3, so "180V240" becomes "Wind
            // heading from 180 to 240".
            if( strText.Length == 7 && strText[3] == 'V' ) {
                return "Wind heading from "+strText.Substring(0,3)+" to "+strText.Substring(4,3);
            }
            // A runway visual range token looks like "R24/1200".
            if( strText.Length > 3 && strText[0] == 'R' && strText[3] == '/') {
                // "R24/1200" yields "Visibility runway 24 is 1200".
                return "Visibility runway "+strText.Substring(1,2)+" is "+strText.Substring(4);
            }
            // Tokens are never empty because DecomposeMetar skips empty ones, so Substring(0,1)
            // always has a character. The rest of the token is read as two-letter pairs: "-SH" has
            // (3-1)/2 = 1 pair and gives "Light shower", and an odd trailing character is dropped.
            if( strText.Substring(0,1).Equals("-") ) {
                string s = "Light ";
                for(int i=0;i<(strText.Length-1)/2;i++)
                    s += ParseTwoLetter( strText.Substring(1+i*2, 2 ) );
                return s;
            }
            if( strText.Substring(0,1).Equals("+") ) {
                string s = "Severe ";
                for(int i=0;i<(strText.Length-1)/2;i++)
                    s += ParseTwoLetter( strText.Substring(1+i*2, 2 ) );
                return s;
            }
			// The length check keeps Substring(0,2) from throwing on one-character tokens; "VCSH"
			// has (4-2)/2 = 1 pair and gives "In Vicinity: shower".
			if( strText.Length > 1 && strText.Substring(0,2).Equals( "VC" ) ) {
                string s = "In Vicinity: ";
                for(int i=0;i<(strText.Length-2)/2;i++)
                    s += ParseTwoLetter( strText.Substring(2+i*2, 2 ) );
                return s;
            }

            return "??";
        }
        public System.Collections.Generic.List<string> DecomposeMetar(string strMetar) {
            // The extra space makes sure the last token is added; consecutive spaces add no empty
            // token.
            strMetar = strMetar + " ";
            // Splits only on the space character; tabs and line breaks stay inside tokens.
            System.Collections.Generic.List<string> vec = new System.Collections.Generic.List<string>();
            string s = "";
            for(int i=0;i<strMetar.Length;i++) {
                if( strMetar[i]==' ') {
                    if( s.Length > 0 )
                        vec.Add( s );
                    s = "";
                } else {
                    s += strMetar[i];
                }
            }
            return vec;
        }
        public void SetPlate(string imagePath) {

        }
		public void ShowPlate(string strPicture) {			
		}

		private void HandleDownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e) {
		}
		
		private void HandleDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e) {
			
		}
        private string         strPlate = "";
    }
}
