/*
 * Text label control whose constructor only stores the given name in m_strName.
 */
namespace FrameWork
{	
	public class UITextLabel : UICustomControl
	{
		public UITextLabel(string strName) : base()
		{
			m_strName = strName;
		}
		
	}
}
