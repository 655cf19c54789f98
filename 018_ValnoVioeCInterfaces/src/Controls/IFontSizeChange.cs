/*
 * Contract for a control whose font size changes in steps. The two Can methods tell a caller
 * whether another step up or down is still possible.
 */
using System;
using System.Runtime.InteropServices;

namespace ValnoVio.eCInterfaces.Controls
{
    [ComVisible(false)]
    public interface IFontSizeChange
    {
        event EventHandler<FontSizeChangedEventArgs> FontSizeChagned;

        Boolean CanIncrease ();

        Boolean CanDecrease ();

        Int32 FontLevel
        {
            get;
        }

        Int32 FontStepInProzent
        {
            get;
        }

        Int32 FontProzent
        {
            get;
        }

        void IncreaseFont ();

        void DecreaseFont ();
    }

}
