using System.Collections.Generic;

namespace Midetec.eCLib.Reminder
{
  /// <summary>
  /// Equals and the hash both use the parameter name only, so hashed lookups treat two
  /// equal-named parameters as the same.
  /// </summary>
  public class ParameterComparer : IEqualityComparer<ParameterInfo>
  {
    public bool Equals(ParameterInfo x, ParameterInfo y)
    {
      return x.ParameterName == y.ParameterName;
    }

    public int GetHashCode(ParameterInfo obj)
    {
      return obj.ParameterName == null ? 0 : obj.ParameterName.GetHashCode();
    }
  }
}
