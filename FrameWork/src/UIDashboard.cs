/*
 * Abstract dashboard control: subclasses supply items through SetItems, and item clicks are raised
 * to subscribers through an event whose add and remove accessors take no lock.
 */
using System;
using System.Collections.Generic;

namespace FrameWork
{
	public abstract class UIDashboard : UIControl
	{
		
		public delegate void ItemClickHandler(DashboardItem rItem);
		private ItemClickHandler m_hItemClicked;

		public void OnThisItemClicked(DashboardItem rItem)
		{
			// Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
			// between the check and the call.
			ItemClickHandler hItemClicked = m_hItemClicked;
			if (hItemClicked != null)
			{
				hItemClicked(rItem);
			}
		}
		
		public event ItemClickHandler OnItemClicked
		{
			add 
			{
				ItemClickHandler rCurrent = m_hItemClicked;
				ItemClickHandler rPrevious;
				do 
				{
					rPrevious = rCurrent;
					ItemClickHandler rNext = (ItemClickHandler)Delegate.Combine(rPrevious, value);
					// The combined delegate is swapped in only if no other thread changed the
					// field in the meantime; otherwise the loop retries with the newer value.
					rCurrent = System.Threading.Interlocked.CompareExchange<ItemClickHandler>(ref m_hItemClicked, rNext, rPrevious);
				}
				while ((object)rCurrent != (object)rPrevious);
			}
			remove
			{
				ItemClickHandler rCurrent = m_hItemClicked;
				ItemClickHandler rPrevious;
				do
				{
					rPrevious = rCurrent;
					ItemClickHandler rNext = (ItemClickHandler)Delegate.Remove(rPrevious, value);
					rCurrent = System.Threading.Interlocked.CompareExchange<ItemClickHandler>(ref m_hItemClicked, rNext, rPrevious);
				}
				while ((object)rCurrent != (object)rPrevious);
			}
		}

		public abstract void SetItems(List<DashboardItem> vecItems);
	}
	
}
