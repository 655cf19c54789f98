using System.Collections.Generic;

namespace Midetec.eCLib.Reminder
{
  /// <summary>
  /// Equals compares names only, but the hash is the instance hash, so hashed lookups treat two
  /// equal-named parameters as different.
  /// </summary>
  public class ParameterComparer : IEqualityComparer<ParameterInfo>
  {
    public bool Equals(ParameterInfo x, ParameterInfo y)
    {
      return x.ParameterName == y.ParameterName;
    }

    public int GetHashCode(ParameterInfo obj)
    {
      return obj.GetHashCode();
    }
  }
}
