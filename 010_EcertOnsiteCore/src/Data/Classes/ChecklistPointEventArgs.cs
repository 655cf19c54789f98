/*
 * Carries a single ChecklistPoint to event handlers; the point is set once in the constructor and
 * is read-only afterwards.
 */
using System;

namespace Ecert.Onsite.Core.Data.Classes
{
	public class ChecklistPointEventArgs : EventArgs
	{
		#region Members
		private ChecklistPoint				m_point					= null;
		#endregion
		#region Accessors
		public ChecklistPointEventArgs(ChecklistPoint point)
		{
			m_point					= point;
		}
		#endregion
		#region Properties

		public ChecklistPoint Point
		{
			get
			{	return m_point;		}
		}
        #endregion
    }
}
