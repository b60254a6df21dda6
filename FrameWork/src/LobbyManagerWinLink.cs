namespace FrameWork
{
	/// <summary>
	/// The screen side of the LobbyManager. The program that uses the library hands in its own
	/// link, which shows the alerts and dialogs.
	/// </summary>
	public abstract class LobbyManagerWinLink
	{
		public delegate bool MessageHandler(CSocketsMessage rMsg);
		public event MessageHandler OnPostMessage;

		public void PostMessage(CSocketsMessage rMsg)
		{
			if (OnPostMessage != null)
			{
				OnPostMessage(rMsg);
			}
		}

		public PlayerItem CreateLocalPlayerItem(AuthenticationData pAuthenticationData)
		{
			LocalPlayerItem pItem = new LocalPlayerItem();
			pItem.SetAuthenticationData(pAuthenticationData);
			return pItem;
		}

		public abstract void Alert(string strMsg);
		public abstract void Close(int nPopCount);
		public abstract void Close();
		public abstract void ShowStatistics(StatisticsData aData);
		public abstract void ShowUpgrades();
		public abstract void ChangeUserData(PlayerItem pPlayerItem, bool bNewAccount);
		public abstract void ChangePassword(string strOldPassword, AuthenticationData pAuthenticationData);
	}
}
