/*
 * Releases a document's checkout by loading its DocumentManager row and deciding from the stored
 * CheckedOut status and owner whether release is allowed. If it is, the row is cleared and written
 * back. GetDaten must run first, because RevokeCheckOut reads DsDaten and Update writes that same
 * table inside a transaction.
 */
using System;
using ValnoVio.DocumentManagerBase;
using System.Data;
using IDataAccessLayerBase;

namespace ValnoVio.DocumentManager.DataLib
{
	public class RevokeCheckout : DocumentManagerBaseDataLib, IDocumentManagerDataLib
	{
		/// <summary>
		/// Static, so every RevokeCheckout instance shares one metadata dataset through the _DsMeta
		/// override.
		/// </summary>
		static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}


		DataTable documentManagerDataTable = null;

		public Result RevokeCheckOut(Document document)
		{
			GetDaten(new string[] { Convert.ToString(document.PK) });
			this.documentManagerDataTable = this.DsDaten.Tables["DocumentManager"];
			// Exactly one row counts as found; zero or several rows give FileNotFound.
			if (this.documentManagerDataTable.Rows.Count == 1)
			{
				DataRow drDocumentManger = this.documentManagerDataTable.Rows[0];
				// Enum.Parse accepts the stored name or number as text; text that is neither a
				// name nor a number throws.
				DocumentStatus checkOutStatus = (DocumentStatus)Enum.Parse(typeof(DocumentStatus), Convert.ToString(drDocumentManger["CheckedOut"]));

				Guid? fk_checkedOutPerson = drDocumentManger["FK_PersonCheckedOutUser"] != DBNull.Value ?
					(Guid?)drDocumentManger["FK_PersonCheckedOutUser"] : null;
				string checkedOutComputerName = drDocumentManger["CheckedOutUserComputername"] as string;

				bool revokeAllowed;
				// Example: status CheckedOutInRevokeState, row owner G on computer A, document
				// owner G on computer B: the computer names differ, so the call returns
				// FileIsAlreadyCheckedOut and nothing is saved.
				switch (checkOutStatus)
				{
					case DocumentStatus.NotCheckedOut:
					case DocumentStatus.CheckedOutInRevokeCheckedOutState:
						revokeAllowed = true;
						break;

					case DocumentStatus.CheckedOutInRevokeState:
						revokeAllowed = (document.CheckedOutInformation_.FK_CheckedOutUser == fk_checkedOutPerson)
							&& (document.CheckedOutInformation_.CheckedOutComputerName == checkedOutComputerName);
						break;

					default:
						revokeAllowed = false;
						break;
				}

				if (!revokeAllowed)
					return new Result(ValnoVio.DocumentManagerBase.TransferArtErrors.FileIsAlreadyCheckedOut);

				drDocumentManger["FK_PersonCheckedOutUser"] = DBNull.Value;
				drDocumentManger["CheckedOutUserComputername"] = DBNull.Value;
				drDocumentManger["CheckedOut"] = DocumentStatus.NotCheckedOut;
				Update();
				return new Result();
			}
			return new Result(ValnoVio.DocumentManagerBase.TransferArtErrors.FileNotFound);
		}

		public Result RevokeRevokeCheckout(Document document)
		{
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
			this.documentManagerDataTable = null;
			DataSet daten = new DataSet();

			IDataAccessObject dao = getDataAccessObject("DocumentManager", true);
			daten.Tables.Add(dao.GetDaten(param));
			// Clear keeps the table schema and drops old rows, then the fresh rows and the
			// metadata are merged in.
			this.DsDaten.Clear();
			this.DsDaten.Merge(daten);
			this.DsDaten.Merge(this.DsMetaDaten);
		}

		public void Update()
		{
			IDataAccessObject dao = getDataAccessObject("DocumentManager", true);
			try
			{
				// A failed update rolls back the transaction and rethrows to the caller.
				BeginnTran();
				dao.Update(this.DsDaten.Tables["DocumentManager"]);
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
