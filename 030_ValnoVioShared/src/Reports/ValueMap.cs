/*
 * Holds a named, typed list of source-to-target value pairs; any item can be flagged as the
 * default.
 */
using System;
using System.Collections.Generic;

namespace ValnoVio.Shared.Reports
{
  public class ValueMap
  {
    public Type Type { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Created empty and get-only, so entries are added rather than the list being replaced.
    /// </summary>
    public List<ValueMapItem> Items { get; } = new List<ValueMapItem>();
  }
  public class ValueMapItem
  {
    public bool IsDefault { get; set; }
    public string Source { get; set; }
    public string Target { get; set; }
  }
}
