/*
 * Integration tests for the location client. An FSXFollowManager talks to a FakeServer over TCP,
 * while a RecordingLink takes the page's place and records each list, coordinate set or text it is
 * given. Connect checks the logon credentials and then sets DEFAULT_KEY on the server. LogOn also
 * sends id 7 with the new key 99 and returns the first request the client makes after it. Requests
 * and answers are SilverlightMessage frames with the code in the int value; in these tests each
 * answer code is its request code plus one. The last three tests use FSXWinLink without a server
 * to cover the isolated-storage settings and the text parsers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using FrameWork;
using LocationClient;
using Xunit;

namespace Tests
{
	public class LocationClientTests
	{
		/// <summary>
		/// The server scrambles its frames with this key until SendYourId hands out 99.
		/// </summary>
		const int DEFAULT_KEY = 1366997033;

		/// <summary>
		/// Does the page's part: records each thing that reaches the screen, with what it is.
		/// </summary>
		class RecordingLink : FSXFollowWinLink
		{
			/// <summary>
			/// A BlockingCollection lets the test wait for items raised on the client's receiving
			/// thread.
			/// </summary>
			public BlockingCollection<object> m_vecShown = new BlockingCollection<object>();

			public RecordingLink()
			{
				// The list event adds two items, planes then info, so each list answer takes two
				// Next calls.
				SetTheListEvent += delegate (List<string> vecPlanes, List<string> vecInfo) { m_vecShown.Add(vecPlanes); m_vecShown.Add(vecInfo); };
				// The map's latitude, longitude, altitude and heading are recorded as one array.
				SetTheMapEvent += delegate (float lat, float lon, float alt, float heading) { m_vecShown.Add(new float[] { lat, lon, alt, heading }); };
			}

			public override void ShowServerMessage(string strMsg) { m_vecShown.Add(strMsg); }
			/// <summary>
			/// Each traffic update adds its kind before the list, because all four updates pass a
			/// List&lt;Airplane&gt; and the tag is the only way to tell them apart.
			/// </summary>
			public override void UpdateAI(List<Airplane> vec) { m_vecShown.Add("AI"); m_vecShown.Add(vec); }
			public override void UpdateBoat(List<Airplane> vec) { m_vecShown.Add("BOAT"); m_vecShown.Add(vec); }
			public override void UpdateGround(List<Airplane> vec) { m_vecShown.Add("GROUND"); m_vecShown.Add(vec); }
			public override void UpdateChopter(List<Airplane> vec) { m_vecShown.Add("CHOPTER"); m_vecShown.Add(vec); }
			public override void UpdateWeather(string strMetar) { m_vecShown.Add(strMetar); }
			public override void UpdateAirport(List<Airport> vec) { m_vecShown.Add(vec); }
			public override void UpdateWaypoint(List<Waypoint> vec) { m_vecShown.Add(vec); }
			public override void UpdateNDB(List<NDB> vec) { m_vecShown.Add(vec); }
			public override void UpdateVOR(List<VOR> vec) { m_vecShown.Add(vec); }
			/// <summary>
			/// The plan goes through the link's own ParseFlightPlan, so the test sees points rather
			/// than text.
			/// </summary>
			public override void UpdateFlightplan(string strFlightPlan) { m_vecShown.Add(ParseFlightPlan(strFlightPlan)); }
		}

		static FSXFollowManager Connect(RecordingLink aLink, FakeServer aServer)
		{
			FSXFollowManager aManager = new FSXFollowManager(aLink);
			// SetManager links the page back to the manager, so calls such as UpdateMap and
			// SelectItem can send requests.
			aLink.SetManager(aManager);
			LogonData aLogonData = new LogonData();
			aLogonData.m_strUsername = "pilot";
			aLogonData.m_strPassword = "secret";
			// Connect returns before Accept runs; the listener has already started, so the
			// client's connection waits in its queue.
			Assert.True(aManager.Connect(aLogonData));
			aServer.Accept();
			DataBuffer aLogon = aServer.Receive(SocketsMessageType.eDoLogon).GetPDataBuf();
			Assert.Equal("pilot", aLogon.ReadString());
			Assert.Equal("secret", aLogon.ReadString());
			// Frames the server sends from here on are scrambled with DEFAULT_KEY.
			aServer.m_nKey = DEFAULT_KEY;
			return aManager;
		}

		/// <summary>
		/// Logs on as the server would let it, and gives the plane list request that follows.
		/// </summary>
		static CSocketsMessage LogOn(RecordingLink aLink, FakeServer aServer, out FSXFollowManager aManager)
		{
			aManager = Connect(aLink, aServer);
			// After getting its id, the client is expected to ask for the plane list straight
			// away.
			aServer.SendYourId(7, 99);
			return aServer.Receive();
		}

		static SilverlightMessage Answer(int nCode)
		{
			SilverlightMessage rMsg = new SilverlightMessage(4000);
			rMsg.SetIntVal(nCode);
			return rMsg;
		}

		[Fact]
		public void LogonAsksForPlanesAndTheListReachesThePage()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			{
				RecordingLink aLink = new RecordingLink();
				CSocketsMessage aRequest = LogOn(aLink, aServer, out FSXFollowManager aManager);
				// 550 is the plane-list request; its payload is "test", the follow program and 20.
				Assert.Equal(550, aRequest.GetIntVal());
				Assert.Equal(7, aRequest.GetIdSender());
				DataBuffer aIn = aRequest.GetPDataBuf();
				Assert.Equal("test", aIn.ReadString());
				Assert.Equal((int)LocationProgram.ProgramFollow, aIn.ReadInt());
				Assert.Equal(20, aIn.ReadInt());

				SilverlightMessage aList = Answer(551);
				// The list answer holds two counted string lists, planes first and then info.
				aList.GetPDataBuf().WriteInt(2);
				aList.GetPDataBuf().WriteString("D-EZRH");
				aList.GetPDataBuf().WriteString("N737SW");
				aList.GetPDataBuf().WriteInt(1);
				aList.GetPDataBuf().WriteString("Cessna");
				aServer.Send(aList);
				Assert.Equal(new List<string> { "D-EZRH", "N737SW" }, FakeServer.Next(aLink.m_vecShown));
				Assert.Equal(new List<string> { "Cessna" }, FakeServer.Next(aLink.m_vecShown));
			}
		}

		[Fact]
		public void WrongPasswordReachesTheServerMessage()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			{
				RecordingLink aLink = new RecordingLink();
				Connect(aLink, aServer);
				aServer.Send(new CSocketsMessage(SocketsMessageType.eINVALID_PASSWORD));
				Assert.Equal("Invalid password or username", FakeServer.Next(aLink.m_vecShown));
			}
		}

		[Fact]
		public void PositionOfTheSelectedPlaneReachesTheMap()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			{
				RecordingLink aLink = new RecordingLink();
				LogOn(aLink, aServer, out FSXFollowManager aManager);
				// UpdateMap before any plane is selected is expected to send nothing, since the
				// next frame the server reads is the request made after SelectItem.
				aLink.UpdateMap();
				aLink.SelectItem("D-EZRH");
				aLink.UpdateMap();
				CSocketsMessage aRequest = aServer.Receive();
				Assert.Equal(548, aRequest.GetIntVal());
				Assert.Equal("D-EZRH", aRequest.GetPDataBuf().ReadString());

				SilverlightMessage aUnknown = Answer(549);
				// An answer with count 0 is expected to reach nothing; only the second answer
				// moves the map.
				aUnknown.GetPDataBuf().WriteInt(0);
				aServer.Send(aUnknown);
				SilverlightMessage aPosition = Answer(549);
				aPosition.GetPDataBuf().WriteInt(1);
				aPosition.GetPDataBuf().WriteString("D-EZRH");
				aPosition.GetPDataBuf().WriteString("Cessna");
				// Of the fourteen doubles, the map is expected to get the first, second, third and
				// sixth as floats: latitude, longitude, altitude and heading.
				foreach (double r in new double[] { 47.5, 8.5, 3500, 2, 1, 265, 110, 1950, 0, 0, 0, 0, 0, 0 })
				{
					aPosition.GetPDataBuf().WriteDouble(r);
				}
				aServer.Send(aPosition);
				Assert.Equal(new float[] { 47.5f, 8.5f, 3500, 265 }, FakeServer.Next(aLink.m_vecShown));
			}
		}

		[Fact]
		public void ScreenshotNameBringsThePictureIntoTheImage()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			using (HttpListener aPictures = new HttpListener())
			{
				// Pictures are served over HTTP from the test's output folder; a missing file gets
				// a 404.
				aPictures.Prefixes.Add("http://www.simtracker.example:80/FSX/");
				aPictures.Start();
				Task.Run(delegate
				{
					while (true)
					{
						HttpListenerContext aContext = aPictures.GetContext();
						string strFile = Path.Combine(AppContext.BaseDirectory, Path.GetFileName(aContext.Request.Url.LocalPath));
						aContext.Response.StatusCode = File.Exists(strFile) ? 200 : 404;
						if (File.Exists(strFile)) aContext.Response.OutputStream.Write(File.ReadAllBytes(strFile));
						aContext.Response.Close();
					}
				});
				RecordingLink aLink = new RecordingLink();
				// The image control must be in place before the screenshot answer arrives, because
				// the client loads the picture into it.
				aLink.aImageControl = new Image();
				LogOn(aLink, aServer, out FSXFollowManager aManager);
				aLink.SelectItem("D-EZRH");
				aLink.RequestScreenShot();
				CSocketsMessage aRequest = aServer.Receive();
				Assert.Equal(552, aRequest.GetIntVal());
				Assert.Equal("D-EZRH", aRequest.GetPDataBuf().ReadString());
				SilverlightMessage aShot = Answer(553);
				// The answer only names the file. The client is expected to fetch it over HTTP and
				// set the image source, where BitmapImage reads just the picture's size.
				aShot.GetPDataBuf().WriteString("D-EZRH.jpg");
				aServer.Send(aShot);
				// Polls for about five seconds, since the download finishes off the test thread.
				for (int i = 0; i < 50 && aLink.aImageControl.Source == null; i++) Thread.Sleep(100);
				Assert.Equal(800, aLink.aImageControl.Source.PixelWidth);
				Assert.Equal(600, aLink.aImageControl.Source.PixelHeight);
			}
		}

		[Fact]
		public void EnvironmentStepsBringNavAidsAndFlightPlan()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			{
				RecordingLink aLink = new RecordingLink();
				LogOn(aLink, aServer, out FSXFollowManager aManager);
				aLink.SelectItem("D-EZRH");
				// The test reads three frames, 1238, 1240 and 1242, in that order; frames from the
				// other calls are not read.
				for (int i = 0; i < 10; i++) aLink.RequestEnvironment();
				foreach (int nCode in new[] { 1238, 1240, 1242 })
				{
					CSocketsMessage aRequest = aServer.Receive();
					Assert.Equal(nCode, aRequest.GetIntVal());
					Assert.Equal("D-EZRH", aRequest.GetPDataBuf().ReadString());
				}
				foreach (int nCode in new[] { 1239, 1241 })
				{
					SilverlightMessage aAnswer = Answer(nCode);
					// Each nav-aid answer is a count, then a name, latitude and longitude.
					aAnswer.GetPDataBuf().WriteInt(1);
					aAnswer.GetPDataBuf().WriteString("ZH " + nCode);
					aAnswer.GetPDataBuf().WriteDouble(47.47);
					aAnswer.GetPDataBuf().WriteDouble(8.53);
					aServer.Send(aAnswer);
				}
				SilverlightMessage aPlan = Answer(1243);
				// N47° 27' 53" is 47 + 27/60 + 53/3600 ≈ 47.464722, the latitude checked below.
				aPlan.GetPDataBuf().WriteString("<WorldPosition>N47° 27' 53.00\",E8° 32' 57.00\",+001416.00</WorldPosition>\n");
				aServer.Send(aPlan);

				// The NDB and VOR lists are expected before the plan's points, in the order of the
				// answers.
				NDB aNDB = Assert.Single((List<NDB>)FakeServer.Next(aLink.m_vecShown));
				Assert.Equal("ZH 1239", aNDB.m_strName);
				Assert.Equal(8.53, aNDB.m_rLon);
				Assert.Equal("ZH 1241", Assert.Single((List<VOR>)FakeServer.Next(aLink.m_vecShown)).m_strName);
				GeoCoordinates aPoint = Assert.Single((List<GeoCoordinates>)FakeServer.Next(aLink.m_vecShown));
				Assert.Equal(47.464722, aPoint.m_rLat, 5);
			}
		}

		[Fact]
		public void TrafficAirportAndWaypointAnswersReachTheirUpdates()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			{
				RecordingLink aLink = new RecordingLink();
				LogOn(aLink, aServer, out FSXFollowManager aManager);
				aManager.RequestAI("D-EZRH");
				aManager.RequestBoats("D-EZRH");
				aManager.RequestChopter("D-EZRH");
				aManager.RequestGround("D-EZRH");
				aManager.RequestAirport("D-EZRH");
				aManager.RequestWaypoint("D-EZRH");
				// Each request code is answered with code + 1, carrying one object at altitude
				// 9000 with heading 180.
				foreach (int nCode in new[] { 1224, 1226, 1228, 1230, 1234, 1236 })
				{
					Assert.Equal(nCode, aServer.Receive().GetIntVal());
					SilverlightMessage aAnswer = Answer(nCode + 1);
					aAnswer.GetPDataBuf().WriteInt(1);
					aAnswer.GetPDataBuf().WriteString("object " + nCode);
					foreach (double r in new double[] { 47, 8, 9000, 180 }) aAnswer.GetPDataBuf().WriteDouble(r);
					aServer.Send(aAnswer);
				}
				// The four traffic updates are expected in request order, each with its tag;
				// airports and waypoints follow without a tag.
				foreach (string strKind in new[] { "AI", "BOAT", "CHOPTER", "GROUND" })
				{
					Assert.Equal(strKind, FakeServer.Next(aLink.m_vecShown));
					Airplane aPlane = Assert.Single((List<Airplane>)FakeServer.Next(aLink.m_vecShown));
					Assert.Equal(9000, aPlane.m_rAlt);
					Assert.Equal(180, aPlane.m_rHeading);
				}
				Assert.Equal("object 1234", Assert.Single((List<Airport>)FakeServer.Next(aLink.m_vecShown)).m_strName);
				Assert.Equal("object 1236", Assert.Single((List<Waypoint>)FakeServer.Next(aLink.m_vecShown)).m_strName);

				aManager.RequestWeather("D-EZRH");
				Assert.Equal(1232, aServer.Receive().GetIntVal());
				SilverlightMessage aWeather = Answer(1233);
				aWeather.GetPDataBuf().WriteString("LSZH 180V240 CAVOK");
				// The weather answer is one string, expected to reach UpdateWeather unchanged.
				aServer.Send(aWeather);
				Assert.Equal("LSZH 180V240 CAVOK", FakeServer.Next(aLink.m_vecShown));
			}
		}

		[Fact]
		public void AreYouAliveIsAnsweredWithTheOwnId()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			{
				LogOn(new RecordingLink(), aServer, out FSXFollowManager aManager);
				// The alive query goes from 1 to 7, and the answer is expected to come from 7 back
				// to 1, using the id given at logon.
				aServer.Send(new CSocketsMessage(SocketsMessageType.eARE_YOU_ALIVE, 1, 7));
				CSocketsMessage aAnswer = aServer.Receive();
				Assert.Equal(SocketsMessageType.eTELL_IF_ALIVE, (SocketsMessageType)aAnswer.GetSType());
				Assert.Equal(7, aAnswer.GetIdSender());
				Assert.Equal(1, aAnswer.GetIdReceiver());
			}
		}

		[Fact]
		public void ServerMessageReachesTheAlert()
		{
			TextWriter aOut = Console.Out;
			StringWriter aCaptured = new StringWriter();
			// MessageBox.Show prints "caption: text" to the console, so Console.Out is captured;
			// it is synchronized because the message arrives on another thread.
			Console.SetOut(TextWriter.Synchronized(aCaptured));
			try
			{
				using (FakeServer aServer = new FakeServer("www.simtracker.example"))
				{
					LogOn(new RecordingLink(), aServer, out FSXFollowManager aManager);
					SilverlightMessage aMessage = Answer(1000);
					aMessage.GetPDataBuf().WriteString("Welcome");
					aMessage.GetPDataBuf().WriteString("The relay is up.");
					aServer.Send(aMessage);
					// Polls for about five seconds for the printed line before the server is
					// disposed.
					for (int i = 0; i < 50 && !aCaptured.ToString().Contains("Welcome: The relay is up."); i++) Thread.Sleep(100);
				}
			}
			finally
			{
				// The console is restored even if the logon asserts fail, so later tests print
				// normally.
				Console.SetOut(aOut);
			}
			Assert.Contains("Welcome: The relay is up.", aCaptured.ToString());
		}

		[Fact]
		public void PublishMouseAndViewReachTheServerWithTheirFields()
		{
			using (FakeServer aServer = new FakeServer("www.simtracker.example"))
			{
				RecordingLink aLink = new RecordingLink();
				LogOn(aLink, aServer, out FSXFollowManager aManager);
				// Publish is expected to send the plane, an empty string, then the description.
				aManager.Publish("D-EZRH", "over Zurich");
				DataBuffer aIn = aServer.Receive().GetPDataBuf();
				Assert.Equal("D-EZRH", aIn.ReadString());
				Assert.Equal("", aIn.ReadString());
				Assert.Equal("over Zurich", aIn.ReadString());

				aLink.SelectItem("D-EZRH");
				aLink.SetPassword("pw");
				// The 1106 frame is expected to carry the selected plane and the password set on
				// the link, then the five ints in order.
				aLink.SendMouse(1, 2, 3, 4, 5);
				CSocketsMessage aMouse = aServer.Receive();
				Assert.Equal(1106, aMouse.GetIntVal());
				aIn = aMouse.GetPDataBuf();
				Assert.Equal("D-EZRH", aIn.ReadString());
				Assert.Equal("pw", aIn.ReadString());
				Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new[] { aIn.ReadInt(), aIn.ReadInt(), aIn.ReadInt(), aIn.ReadInt(), aIn.ReadInt() });

				// The view frame carries the same two strings, followed by "VIEW_MODE" and 0.
				aLink.SendView();
				CSocketsMessage aView = aServer.Receive();
				Assert.Equal(7, aView.GetIdSender());
				aIn = aView.GetPDataBuf();
				Assert.Equal("D-EZRH", aIn.ReadString());
				Assert.Equal("pw", aIn.ReadString());
				Assert.Equal("VIEW_MODE", aIn.ReadString());
				Assert.Equal(0, aIn.ReadInt());
			}
		}

		[Fact]
		public void SettingsAreKeptAndCenterPlaneStartsOn()
		{
			// Removing the store first means defaults are read: center-plane on, satellite off and
			// an empty password.
			IsolatedStorageFile.GetUserStoreForApplication().Remove();
			FSXWinLink aLink = new FSXWinLink();
			aLink.ReadSettings();
			Assert.True(aLink.bCenterPlane);
			Assert.False(aLink.bSatellite);
			Assert.Equal("", aLink.ReadSettings("Password"));

			aLink.SetPassword("secret");
			aLink.bSatellite = true;
			aLink.bCenterPlane = false;
			aLink.sensitivity = 2.5;
			// Update is expected to save all four settings, so that a new link reads them back.
			aLink.Update();
			FSXWinLink aRead = new FSXWinLink();
			aRead.ReadSettings();
			Assert.Equal("secret", aRead.GetPassword());
			Assert.True(aRead.bSatellite);
			Assert.False(aRead.bCenterPlane);
			Assert.Equal(2.5, aRead.sensitivity);
		}

		[Fact]
		public void ParsersReadPositionsPlansAndWeather()
		{
			FSXWinLink aLink = new FSXWinLink();
			// South is negative: 33 + 56/60 + 24/3600, negated. North 47° 30' 36" gives 47 + 0.5 +
			// 0.01 = 47.51.
			Assert.Equal(-(33 + 56 / 60.0 + 24 / 3600.0), aLink.ParseGeo("S33° 56' 24.00\""), 9);
			Assert.Equal(47.51, aLink.ParseGeo("N47° 30' 36.00\""), 9);

			// Two points are expected: the first line and the indented third. The title line has
			// no position, and the last line, the only one without a newline after it, is expected
			// to be left out.
			List<GeoCoordinates> vecPoints = aLink.ParseFlightPlan(
				"<WorldPosition>N47° 30' 36.00\",W8° 0' 0.00\",+000500.00</WorldPosition>\r\n" +
				"<Title>no position</Title>\n" +
				"  <WorldPosition>S1° 0' 0.00\",E2° 0' 0.00\"</WorldPosition>\n" +
				"<WorldPosition>N9° 0' 0.00\",E9° 0' 0.00\"</WorldPosition>");
			Assert.Equal(2, vecPoints.Count);
			Assert.Equal(47.51, vecPoints[0].m_rLat, 9);
			// West gives a negative longitude.
			Assert.Equal(-8, vecPoints[0].m_rLon);
			Assert.Equal(-1, vecPoints[1].m_rLat);

			// The expected report joins each group's phrase with no separator between them, and
			// the question marks are part of the expected text.
			Assert.Equal("Corrected Report. Wind heading from 180 to 240Visibility runway 24 is 1200Light shower??In Vicinity: thunderstromCeiling and visibility OK. ??",
				aLink.ParseMetar("COR 180V240 R24/1200 -SHRA VCTS CAVOK 9999"));
			Assert.Equal("Ceiling and visibility OK. ??????", aLink.ParseMetar("CAVOK  RA RMK $"));
		}
	}
}
