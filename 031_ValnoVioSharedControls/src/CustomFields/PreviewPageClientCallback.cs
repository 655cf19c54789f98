/*
 * COM-visible so page script can call raiseFieldChanged, which is relayed as the FieldChanged
 * event.
 */
using System;
using System.Runtime.InteropServices;

namespace ValnoVio.Shared.Controls.CustomFields
{
  [ComVisible(true)]
  public class PreviewPageClientCallback
  {
    public event EventHandler FieldChanged;

    public void raiseFieldChanged()
    {
      this.FieldChanged(this, EventArgs.Empty);
    }
  }
}
