/*
 * Undoes a checkout in two steps on the document's DocumentManager row. UndoeCheckOut only checks
 * whether the stored status permits the undo and changes nothing. PostFileNotDeletedUndoeCheckOut
 * repeats that check, then clears the checkout owner, computer and status and saves them. Both
 * call GetDaten first, which refills the shared DsDaten and the cached table field, and Update
 * writes that table back in a transaction.
 */
using System;
using ValnoVio.DocumentManagerBase;
using System.Data;
using IDataAccessLayerBase;

namespace ValnoVio.DocumentManager.DataLib
{
	public class UndoCheckout : DocumentManagerBaseDataLib, IDocumentManagerDataLib
	{
		static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}


		/// <summary>
		/// Points at the DocumentManager table of the latest load; GetDaten resets it to null and
		/// the callers set it again.
		/// </summary>
		DataTable documentManagerDataTable = null;

		public Result UndoeCheckOut(Document document)
		{
			GetDaten(new string[] { Convert.ToString(document.PK) });
			this.documentManagerDataTable = this.DsDaten.Tables["DocumentManager"];
			if (this.documentManagerDataTable.Rows.Count == 1)
			{
				DataRow drDocumentManger = this.documentManagerDataTable.Rows[0];
				DocumentStatus checkOutStatus = (DocumentStatus)Enum.Parse(typeof(DocumentStatus), Convert.ToString(drDocumentManger["CheckedOut"]));

				Guid? fk_checkedOutPerson = drDocumentManger["FK_PersonCheckedOutUser"] != DBNull.Value ?
					(Guid?)drDocumentManger["FK_PersonCheckedOutUser"] : null;
				string checkedOutComputerName = drDocumentManger["CheckedOutUserComputername"] as string;

				// Unlike RevokeCheckout, CheckedOutInRevokeState passes here without comparing
				// owner or computer; any other status is refused as FileIsAlreadyCheckedOut.
				switch (checkOutStatus)
				{
					case DocumentStatus.NotCheckedOut:
					case DocumentStatus.CheckedOutInRevokeCheckedOutState:
					case DocumentStatus.CheckedOutInRevokeState:
						return new Result();

					default:
						return new Result(ValnoVio.DocumentManagerBase.TransferArtErrors.FileIsAlreadyCheckedOut);

				}

			}
			// Reached when the load returned zero or several rows.
			return new Result(ValnoVio.DocumentManagerBase.TransferArtErrors.FileNotFound);
		}

		public Result PostFileNotDeletedUndoeCheckOut(Document document)
		{
			GetDaten(new string[] { Convert.ToString(document.PK) });
			this.documentManagerDataTable = this.DsDaten.Tables["DocumentManager"];
			if (this.documentManagerDataTable.Rows.Count == 1)
			{
				DataRow drDocumentManger = this.documentManagerDataTable.Rows[0];
				DocumentStatus checkOutStatus = (DocumentStatus)Enum.Parse(typeof(DocumentStatus), Convert.ToString(drDocumentManger["CheckedOut"]));

				Guid? fk_checkedOutPerson = drDocumentManger["FK_PersonCheckedOutUser"] != DBNull.Value ?
					(Guid?)drDocumentManger["FK_PersonCheckedOutUser"] : null;
				string checkedOutComputerName = drDocumentManger["CheckedOutUserComputername"] as string;

				// Same status rule as UndoeCheckOut, but allowed cases fall through to the write
				// below.
				switch (checkOutStatus)
				{
					case DocumentStatus.NotCheckedOut:
					case DocumentStatus.CheckedOutInRevokeCheckedOutState:
					case DocumentStatus.CheckedOutInRevokeState:
						break;


					default:
						return new Result(ValnoVio.DocumentManagerBase.TransferArtErrors.FileIsAlreadyCheckedOut);
				}


				// Example: a row in CheckedOutInRevokeState owned by G on computer A ends with
				// both fields DBNull and status NotCheckedOut after Update.
				drDocumentManger["FK_PersonCheckedOutUser"] = DBNull.Value;
				drDocumentManger["CheckedOutUserComputername"] = DBNull.Value;
				drDocumentManger["CheckedOut"] = DocumentStatus.NotCheckedOut;
				Update();
				return new Result();
			}
			return new Result(ValnoVio.DocumentManagerBase.TransferArtErrors.FileNotFound);
		}

		public Result RevokeUndoCheckout(Document document)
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
			// Clear empties the old rows before the fresh row and the metadata are merged, so rows
			// from an earlier document do not remain.
			this.DsDaten.Clear();
			this.DsDaten.Merge(daten);
			this.DsDaten.Merge(this.DsMetaDaten);
		}

		public void Update()
		{
			IDataAccessObject dao = getDataAccessObject("DocumentManager", true);
			try
			{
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
