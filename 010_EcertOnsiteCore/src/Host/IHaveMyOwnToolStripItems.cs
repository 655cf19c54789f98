/*
 * Lets an implementer expose its own set of ToolStripItems.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ecert.Onsite.Core.Host
{
    public interface IHaveMyOwnToolStripItems
  {
      IEnumerable<ToolStripItem> FormToolStripItems
      {
          get;
      }
  }
}
