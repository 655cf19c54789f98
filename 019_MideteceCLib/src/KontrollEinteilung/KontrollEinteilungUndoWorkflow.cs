/*
 * Loads undo candidates for the user's Kontrollamt ids and saves the rows marked Selected inside
 * one transaction. GetDatenUndo must run first, with KZAList set, because Update reads the table
 * it adds to DsDaten.
 */
using System.Data;
using System.Data.Common;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using BusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.KontrollEinteilung
{
	/// <summary>
	/// Dient zum Undo eines Kontrollworkflows
	/// </summary>
	public class KontrollEinteilungUndoWorkflow : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so the meta DataSet is shared by every instance of this class.
		/// </summary>
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		/// <summary>
		/// Die Kontrollamt-Ids des angemeldeten Benutzers
		/// </summary>
		public string[] KZAList { get; set; }

		/// <summary>
		/// Konstruktor
		/// </summary>
		public KontrollEinteilungUndoWorkflow() { }

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
		}

		public void GetDatenUndo()
		{
			IDataAccessObject boKontrollSaison = this.getDataAccessObject("KontrollEinteilungUndoWorkflow");
			// All ids travel as one "|"-joined parameter, e.g. {"A","B"} becomes "A|B"; a null
			// KZAList makes string.Join throw.
			DsDaten.Tables.Add( boKontrollSaison.GetDaten(new string[] { string.Join("|", this.KZAList) }));

		}

		/// <summary>
		/// Speichern der Änderungen
		/// </summary>
		public void Update()
		{
			IDataAccessObject daStorno = this.getDataAccessObject("KontrollEinteilungUndoWorkflow", true);

			try
			{
				this.BeginnTran();
				DataTable hilTable = this.DsDaten.Tables["KontrollEinteilungUndoWorkflow"];
				DataRow[] currentRows = hilTable.Select(string.Format("Selected = true"));
				foreach (DataRow row in currentRows)
				{
					// Marking unchanged rows as modified makes the update treat them as changes;
					// rows already Added or Modified are left alone, since SetModified is only
					// allowed on Unchanged rows.
					if (row.RowState == DataRowState.Unchanged)
						row.SetModified();
				}

				daStorno.Update(currentRows);
				
				this.CommitTran();
			}
			catch
			{
				// Rolls back, then rethrows the original exception to the caller.
				this.RollBackTran();
				throw;
			}
		}

		public void GetDaten(string[] param)
		{
		}

	}
}
