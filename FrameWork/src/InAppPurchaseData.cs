/*
 * Plain data record for an in-app purchase result, with its id, months and expiry dates.
 */
namespace FrameWork
{
	public class InAppPurchaseData
	{
		public int nResult;
		public string strId;
		public int nMonths;
		public CBDate aExpiry;
		public CBDate aExpiryPremium;
	}
}
