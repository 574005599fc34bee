// Stand-in for WPF's System.Windows.Media.Imaging.BitmapSource, which does not exist on Linux.
// The library only holds, compares and copies the reference, so an empty class is enough.
namespace System.Windows.Media.Imaging
{
    public class BitmapSource
    {
    }
}
