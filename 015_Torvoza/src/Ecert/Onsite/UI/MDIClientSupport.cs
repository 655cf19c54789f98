using System;
using System.Windows.Forms;
using UtilityLibrary.Win32;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Helpers for the MDI client area of an MDI container form.
    /// </summary>
    public static class MDIClientSupport
    {
        /// <summary>
        /// Shows or hides the sunken 3D border (bevel) of the form's MDI client area. Returns false
        /// when the form has no MDI client, or when the platform has no user32 to change the native
        /// window style (the border then stays as it is).
        /// </summary>
        public static bool SetBevel(Form form, bool show)
        {
            foreach (Control control in form.Controls)
            {
                MdiClient client = control as MdiClient;
                if (client == null)
                    continue;
                try
                {
                    int style = WindowsAPI.GetWindowLong(client.Handle, WindowsAPI.GWL_EXSTYLE);
                    int newStyle = show ? style | WindowsAPI.WS_EX_CLIENTEDGE : style & ~WindowsAPI.WS_EX_CLIENTEDGE;
                    if (newStyle == style)
                        return true;
                    WindowsAPI.SetWindowLong(client.Handle, WindowsAPI.GWL_EXSTYLE, newStyle);
                    // The frame is recalculated so the changed border shows at once.
                    WindowsAPI.SetWindowPos(client.Handle, IntPtr.Zero, 0, 0, 0, 0,
                        SetWindowPosFlags.NOACTIVATE | SetWindowPosFlags.NOMOVE | SetWindowPosFlags.NOSIZE |
                        SetWindowPosFlags.NOZORDER | SetWindowPosFlags.NOOWNERZORDER | SetWindowPosFlags.FRAMECHANGED);
                    return true;
                }
                catch (DllNotFoundException)
                {
                    return false;
                }
                catch (EntryPointNotFoundException)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
