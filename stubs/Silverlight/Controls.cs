// Stand-in for Silverlight's Image, BitmapImage and Dispatcher: Silverlight does not run here.
// Nothing is drawn; a bitmap only learns its size, and the dispatcher runs each action at once.
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using StbImageSharp;

namespace System.Windows.Controls
{
	public class Image
	{
		public BitmapImage Source { get; set; }

		public Dispatcher Dispatcher { get; } = new Dispatcher();
	}
}

namespace System.Windows.Media.Imaging
{
	public class BitmapImage
	{
		public int PixelWidth { get; private set; }

		public int PixelHeight { get; private set; }

		public void SetSource(Stream streamSource)
		{
			MemoryStream memory = new MemoryStream();
			streamSource.CopyTo(memory);
			memory.Position = 0;
			ImageInfo? info = ImageInfo.FromStream(memory);
			PixelWidth = info.HasValue ? info.Value.Width : 0;
			PixelHeight = info.HasValue ? info.Value.Height : 0;
		}
	}
}

namespace System.Windows.Threading
{
	public class Dispatcher
	{
		public void BeginInvoke(Action action)
		{
			action();
		}
	}
}

// Namespaces that the client imports without using a type of them.
namespace System.Windows.Documents
{
	internal class NamespaceOnly
	{
	}
}

namespace System.Windows.Ink
{
	internal class NamespaceOnly
	{
	}
}

namespace System.Windows.Media.Animation
{
	internal class NamespaceOnly
	{
	}
}
