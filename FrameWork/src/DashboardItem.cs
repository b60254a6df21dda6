/*
 * Plain data record for a dashboard entry: caption, image and click handler.
 */
using System;

namespace FrameWork
{
	public class DashboardItem
	{
		
		public string strCaption;
		public string strImage;
		public EventHandler anEvent;

		public DashboardItem()
		{
		}
	}
}
