// Does the phone's and its page's part for the location client, and no more: it logs on, follows
// one plane and prints what reaches the screen.
// Run: dotnet run -- <user> <password> [plane]
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using FrameWork;
using LocationClient;

namespace LocationExample
{
	/// <summary>
	/// Each override prints what the manager delivers. A server message also signals m_aAnswered.
	/// </summary>
	class ExampleWinLink : FSXFollowWinLink
	{
		/// <summary>
		/// Set by a server message or by the plane list, whichever comes first. Main waits on it
		/// for up to five seconds.
		/// </summary>
		public ManualResetEvent m_aAnswered = new ManualResetEvent(false);

		public override void ShowServerMessage(string strMsg)
		{
			Console.WriteLine("server message: " + strMsg);
			m_aAnswered.Set();
		}

		public override void UpdateNDB(List<NDB> vecObjects)
		{
			foreach (NDB a in vecObjects) Console.WriteLine("NDB " + a.m_strName + " at " + a.m_rLat + ", " + a.m_rLon);
		}

		public override void UpdateVOR(List<VOR> vecObjects)
		{
			foreach (VOR a in vecObjects) Console.WriteLine("VOR " + a.m_strName + " at " + a.m_rLat + ", " + a.m_rLon);
		}

		public override void UpdateFlightplan(string strFlightPlan)
		{
			// Prints each coordinate that ParseFlightPlan yields for the plan text.
			foreach (GeoCoordinates a in ParseFlightPlan(strFlightPlan)) Console.WriteLine("flight plan point " + a.m_rLat + ", " + a.m_rLon);
		}
	}

	class Program
	{
		static void Main(string[] args)
		{
			ExampleWinLink aWinLink = new ExampleWinLink();
			FSXFollowManager aManager = new FSXFollowManager(aWinLink);
			// The link and the manager are joined in both directions, and the image control is in
			// place before Connect.
			aWinLink.SetManager(aManager);
			aWinLink.aImageControl = new Image();
			aWinLink.SetTheListEvent += delegate (List<string> vecPlanes, List<string> vecInfo)
			{
				for (int i = 0; i < vecPlanes.Count; i++) Console.WriteLine("plane " + vecPlanes[i] + ": " + vecInfo[i]);
				// Selects the plane named on the command line if there is one, and otherwise the
				// first plane listed.
				aWinLink.SelectItem(args.Length > 2 ? args[2] : vecPlanes[0]);
				Console.WriteLine("selected " + aWinLink.GetSelectedItem());
				aWinLink.m_aAnswered.Set();
			};
			aWinLink.SetTheMapEvent += delegate (float lat, float lon, float alt, float heading)
			{
				Console.WriteLine("position " + lat + ", " + lon + ", altitude " + alt + ", heading " + heading);
			};
			LogonData aLogonData = new LogonData();
			aLogonData.m_strUsername = args[0];
			aLogonData.m_strPassword = args[1];
			if (!aManager.Connect(aLogonData))
			{
				Console.WriteLine("no connection to the relay");
				return;
			}
			aWinLink.m_aAnswered.WaitOne(5000);
			// Goes on only if a plane has been selected. Otherwise it disconnects at once.
			if (aWinLink.GetSelectedItem().Length > 0)
			{
				ShowPicture(aWinLink.aImageControl, null);
				for (int i = 0; i < 3; i++)
				{
					aWinLink.UpdateMap();
					Thread.Sleep(300);
				}
				// Keeps the picture currently shown, so that ShowPicture can tell when the
				// screenshot has replaced it.
				BitmapImage aShown = aWinLink.aImageControl.Source;
				aWinLink.RequestScreenShot();
				ShowPicture(aWinLink.aImageControl, aShown);
				for (int i = 0; i < 10; i++)
				{
					aWinLink.RequestEnvironment();
					Thread.Sleep(100);
				}
				Thread.Sleep(500);
			}
			aManager.Disconnect();
		}

		/// <summary>
		/// Waits up to three seconds for a picture other than aShown, and prints its size.
		/// </summary>
		static void ShowPicture(Image aImage, BitmapImage aShown)
		{
			// Polls every 100 ms, up to 30 times. The comparison is by reference, so the same
			// image object set again counts as unchanged.
			for (int i = 0; i < 30 && (aImage.Source == null || aImage.Source == aShown); i++) Thread.Sleep(100);
			if (aImage.Source != null && aImage.Source != aShown)
			{
				Console.WriteLine("picture shown: " + aImage.Source.PixelWidth + "x" + aImage.Source.PixelHeight);
			}
		}
	}
}
