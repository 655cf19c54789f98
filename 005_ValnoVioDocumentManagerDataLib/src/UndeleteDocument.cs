/*
 * Restores or permanently removes a document through the DocumentManagerDeleted table. Each public
 * operation reloads the document's row into DsDaten and changes it there, then Update writes the
 * table back inside a transaction.
 */
using System;
using ValnoVio.DocumentManagerBase;
using System.Data;
using IDataAccessLayerBase;

namespace ValnoVio.DocumentManager.DataLib
{
	public class UndeleteDocument : DocumentManagerBaseDataLib, IDocumentManagerDataLib
	{
		/// <summary>
		/// Static: all UndeleteDocument instances share this metadata dataset.
		/// </summary>
		static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}


		public Result Undelete(Document document)
		{
			GetDaten(new string[] { Convert.ToString(document.PK) });
			DataTable unDeletedTable = this.DsDaten.Tables["DocumentManagerDeleted"];
			if (unDeletedTable.Rows.Count == 1)
			{
				// Setting Del to 0 clears the deletion flag; any other row count gives
				// DocumentNotFound.
				unDeletedTable.Rows[0]["Del"] = 0;
				Update();
				return new Result();
			}
			return new Result(ValnoVio.DocumentManagerBase.TransferArtErrors.DocumentNotFound);
		}

		public Result Delete(Document document)
		{
			GetDaten(new string[] { Convert.ToString(document.PK) });
			DataTable unDeletedTable = this.DsDaten.Tables["DocumentManagerDeleted"];
			// With no single match nothing is marked, yet Update still runs and a plain Result is
			// returned.
			if (unDeletedTable.Rows.Count == 1)
				unDeletedTable.Rows[0].Delete();
			Update();
			return new Result();
		}

		#region IDocumentManagerDataLib Members

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet dsMeta = this.DsMeta;

			try
			{
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet daten = new DataSet();

			IDataAccessObject dao = getDataAccessObject("DocumentManagerDeleted", true);
			daten.Tables.Add(dao.GetDaten(param));
			this.DsDaten.Clear();
			this.DsDaten.Merge(daten);
			this.DsDaten.Merge(this.DsMetaDaten);
		}

		public void Update()
		{
			IDataAccessObject dao = getDataAccessObject("DocumentManagerDeleted", true);
			try
			{
				BeginnTran();
				dao.Update(this.DsDaten.Tables["DocumentManagerDeleted"]);
				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

		#endregion
	}
}
