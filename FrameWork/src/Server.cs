/*
 * Empty server class with only a default constructor.
 */
namespace FrameWork
{
	public class Server
	{
		public Server ()
		{
		}
	}
}
