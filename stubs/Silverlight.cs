// Stand-in for the Silverlight runtime, which cannot be had here: only the members that
// jSLCore calls. BitmapImage reads the bytes it is given and decodes nothing.
using System.IO;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }
}

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : System.Windows.Media.ImageSource
    {
        public void SetSource(Stream streamSource)
        {
            // The stream is read to its end before returning, so the caller may close it.
            streamSource.CopyTo(Stream.Null);
        }
    }
}
