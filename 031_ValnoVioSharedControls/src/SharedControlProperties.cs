/*
 * Holds a process-wide flag that shows the preview control's debug toolbar when set before
 * creation.
 */
using ValnoVio.Shared.CustomFields;

namespace ValnoVio.Shared.Controls
{
  public class SharedControlProperties
  {
    public static bool IsDebugModeAllowed { get; set; }
  }
}
