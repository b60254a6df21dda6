// Stand-in for Silverlight's System.Windows.Application, StreamResourceInfo and MessageBox:
// Silverlight does not run here.
using System.IO;
using System.Reflection;
using System.Windows.Resources;

namespace System.Windows
{
	public class Application
	{
		/// <summary>
		/// Opens "Assembly;component/path" as the embedded resource named path in that assembly;
		/// null when the assembly holds no such resource.
		/// </summary>
		public static StreamResourceInfo GetResourceStream(Uri uriResource)
		{
			string[] parts = uriResource.OriginalString.Split(";component/");
			Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
			return stream == null ? null : new StreamResourceInfo(stream);
		}
	}

	public enum MessageBoxButton
	{
		OK,
		OKCancel,
	}

	public static class MessageBox
	{
		/// <summary>
		/// Prints the title and the message.
		/// </summary>
		public static void Show(string messageBoxText, string caption, MessageBoxButton button)
		{
			Console.WriteLine(caption + ": " + messageBoxText);
		}
	}
}

namespace System.Windows.Resources
{
	public class StreamResourceInfo
	{
		public StreamResourceInfo(Stream stream)
		{
			Stream = stream;
		}

		public Stream Stream { get; }
	}
}
