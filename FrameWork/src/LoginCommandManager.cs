/*
 * Command manager for the login frame; its constructor registers one LogoCommand.
 */
namespace FrameWork
{
	public class LoginCommandManager : CommandManager
	{
		public LoginCommandManager (LoginFrame aFrame) : base(aFrame)
		{
			AddCommand(new LogoCommand());
		}
	}
}
