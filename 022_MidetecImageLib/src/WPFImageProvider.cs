/*
 * Turns images from WinImageProvider into WPF ImageSource objects. Each image is copied out of a
 * GDI bitmap handle, and the handle is deleted once the copy is built, whether or not the copy
 * succeeds.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Midetec.ImageLib
{
    public class WPFImageProvider
    {
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);

        public static ImageSource GetImage(string key, int widthAndHeight)
        {
            return GetImage(key, new System.Windows.Size(widthAndHeight, widthAndHeight));
        }

        public static ImageSource GetImage(string key, System.Windows.Size size)
        {
            // The WPF size is truncated to whole pixels, so a request for 16.7 by 16.7 asks for
            // 16x16. If the lookup gives null, null is returned.
            using (var bitmap = (Bitmap)(WinImageProvider.GetImage(key, new System.Drawing.Size((int)size.Width, (int)size.Height))))
            {
                if (bitmap == null)
                {
                    return null;
                }

                IntPtr hBitmap = bitmap.GetHbitmap();

                //Use try finally to ensure unmanaged resources are always released
                try
                {
                    // The BitmapSource holds its own copy of the pixels. That is why the handle
                    // can be deleted in the finally block while the returned image stays usable.
                    return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                }

                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }

    }
}
