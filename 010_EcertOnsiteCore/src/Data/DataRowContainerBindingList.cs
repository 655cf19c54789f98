using System;
using System.Linq;
using System.Data;
using System.ComponentModel;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data
{
	/// <summary>
	/// Items wrap rows of one DataTable, and removals and new items are carried into that table.
	/// </summary>
	public class DataRowContainerBindingList<T> : BindingList<T>, IDisposable where T : DataRowContainer
	{
		private DataTable m_table = null;

		public static DataRowContainerBindingList<T> CreateBindinglist(DataTable dt)
		{
			return new DataRowContainerBindingList<T>(dt) { AllowEdit = true, AllowNew = true, AllowRemove = true };
		}

		public DataRowContainerBindingList(DataTable table)
		{
			m_table = table;

			foreach (DataColumn col in table.Columns)
			{
				// Columns are made nullable so a new row can join the table before all its values
				// are set.
				col.AllowDBNull = true;
			}

			DataRow[] rows;

			if (table.Columns.Contains("__RowStatus"))
			{
				// Rows whose __RowStatus is 3 are left out of the list.
				rows = table.Select("__RowStatus <> 3", "", DataViewRowState.CurrentRows);
			}
			else
			{
				rows = table.Select("", "", DataViewRowState.CurrentRows);
			}
			for (int i = 0; i < rows.Length; i++)
			{
				// T must have a public constructor taking a DataRow.
				this.Add((T)Activator.CreateInstance(typeof(T), rows[i]));
			}
		}

		public override void CancelNew(int itemIndex)
		{
			base.CancelNew(itemIndex);
		}

		protected override void RemoveItem(int index)
		{
			this[index].Row.Delete();
			base.RemoveItem(index);
		}

		public override void EndNew(int itemIndex)
		{
			// A new row stays detached until EndNew, so a cancelled new item never reaches the
			// table.
			if (itemIndex >= 0 && this[itemIndex].Row.RowState == DataRowState.Detached)
			{
				m_table.Rows.Add(this[itemIndex].Row);
			}
			base.EndNew(itemIndex);
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
		}

		protected override object AddNewCore()
		{
			// NewRow gives a detached row with the table schema, which is added only in EndNew.
			T retVal = (T)Activator.CreateInstance(typeof(T), m_table.NewRow());
			this.InsertItem(this.Items.Count, retVal);
			return retVal;
		}

		public void Dispose()
		{
			m_table = null;
		}
	}
}
