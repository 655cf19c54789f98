// Stand-in for UIAutomationClient's AutomationElement (Mono has no UI Automation): the element of a
// native window, known by its handle.
namespace System.Windows.Automation
{
    public sealed class AutomationElement
    {
        private AutomationElement(IntPtr hwnd)
        {
            this.NativeWindowHandle = hwnd.ToInt32();
        }

        public int NativeWindowHandle { get; private set; }

        public static AutomationElement FromHandle(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
                throw new ArgumentException("hwnd cannot be IntPtr.Zero", "hwnd");
            return new AutomationElement(hwnd);
        }
    }
}
