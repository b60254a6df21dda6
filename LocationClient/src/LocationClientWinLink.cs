/*
 * UI-facing link that managers report to. It keeps the selected item, the user's altitude and
 * heading and the time of the last region change. Plane lists go to subscribers of
 * SetTheListEvent, and alerts appear in a message box. String settings are stored as files in the
 * application's isolated storage. Its virtual methods let a subclass such as FSXWinLink take over
 * the display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using FrameWork;
namespace LocationClient
{
	public class LocationClientWinLink
	{
		public delegate void SetTheListHandler(List<string> vecPlanes, List<string> vecInfo);
		public event SetTheListHandler SetTheListEvent;

		protected LocationClientManager aLocationClientManager;
		protected string strSelectedItem = "";
		protected int nLastChange;
		private string strInfoOpp;
		protected double rUserAltitude;
		protected double rUserHeading;

		public LocationClientWinLink()
		{
		}

		public virtual void SelectAirport(string strItem)
		{
		}

		public void SetManager(LocationClientManager aManager)
		{
			aLocationClientManager = aManager;
		}

		public LocationClientManager GetChatManager()
		{
			return aLocationClientManager;
		}

		public virtual void ShowServerMessage(string strMsg)
		{

		}

		/// <summary>
		/// Raises the event only when at least one handler is subscribed; with none, the lists are
		/// dropped.
		/// </summary>
		public void SetList(List<string> vecPlanes, List<string> vecInfo)
		{
			if (SetTheListEvent != null)
			{
				SetTheListEvent(vecPlanes, vecInfo);
			}
		}

		public virtual void SelectItem(string strItem)
		{
			strSelectedItem = strItem;
		}

		/// <summary>
		/// Environment.TickCount counts milliseconds since system start and wraps past int range,
		/// so the stamp in nLastChange is only meaningful relative to another TickCount.
		/// </summary>
		public virtual void SetRegionChanged()
		{
			nLastChange = Environment.TickCount;
		}

		public virtual void SetUserAltitude(double altitude)
		{
			rUserAltitude = altitude;
		}

		public virtual void SetUserHeading(double heading)
		{
			rUserHeading = heading;
		}

		public void InfoReceived(double lat, double lon, double alt,
			double heading, string strInfo, string strNation, string strType)
		{

		}

		/// <summary>
		/// MessageBox.Show takes the text first and the caption second, so the parameter order is
		/// swapped here.
		/// </summary>
		public void Alert(string title, string message)
		{
			MessageBox.Show(message, title, MessageBoxButton.OK);
		}
		public string GetSelectedItem()
		{
			return strSelectedItem;
		}

		public double GetUserHeading()
		{
			return rUserHeading;
		}

		/// <summary>
		/// Each setting is a file of the application's isolated storage; one never written reads
		/// as "".
		/// </summary>
		public string ReadSettings(string strItem)
		{
			using (IsolatedStorageFile aStore = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (!aStore.FileExists(strItem))
				{
					return "";
				}
				using (StreamReader aReader = new StreamReader(aStore.OpenFile(strItem, FileMode.Open)))
				{
					return aReader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, so each write replaces the whole value
		/// ReadSettings later returns; strItem is used directly as the file name.
		/// </summary>
		public void WriteSettings(string strItem, string strValue)
		{
			using (IsolatedStorageFile aStore = IsolatedStorageFile.GetUserStoreForApplication())
			using (StreamWriter aWriter = new StreamWriter(aStore.OpenFile(strItem, FileMode.Create)))
			{
				aWriter.Write(strValue);
			}
		}
	}
}
