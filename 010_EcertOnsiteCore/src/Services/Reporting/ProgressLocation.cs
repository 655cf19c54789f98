namespace Ecert.Onsite.Core.Services.Reporting
{
    /// <summary>
    /// Fortschritt-Position für Reporting.
    /// </summary>
    public enum ProgressLocation
  {
      /// <summary>
      /// Unten rechts.
      /// </summary>
      RightBottom
  }
}
