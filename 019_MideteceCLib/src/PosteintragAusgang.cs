/*
 * Loads, edits and saves one outgoing post entry. GetDaten fetches the entry, recipient, document
 * and key tables, fills an empty MemoHtml from Memo, then rebuilds DsDaten from them plus the
 * metadata. Update saves the entry row, recipients, keys and documents in one transaction. After
 * the commit it sends the key of each added or modified entry row to a recipient-document update.
 */
using System;
using DocUtil;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.eCDal;
using System.Collections;

namespace Midetec.eCLib
{
/// <summary>
/// Summary description for Posteintrag.
/// </summary>
[ComponentAdviser("Midetec.eCLib.Properties.{hier die dll.ohne}" + 
"| Businesslayer.eCLibComAdapter.PosteintragAusgang")] 
public class PosteintragAusgang : Posteintrag
{
	protected override DataSet _DsMeta
	{
		get{return _dsMeta;}
		set{_dsMeta = value;}
	}

	/// <summary>
	/// Static, so one metadata set is shared by all instances of this class.
	/// </summary>
	private static DataSet _dsMeta;
	
	/// <summary>
	/// Specifies whether the contact persons of a Korrespondenz should be inserted
	/// and linked to the object into p_korrespondenz2Objekt.
	/// </summary>
	public bool InsertContactPerson { get; set; }

	/// <summary>
	/// Specifies whether the Cc contact persons of a Korrespondenz should be linked to the 
	/// object in p_KorrespToObject.
	/// </summary>
	public bool InsertCcContactPersons { get; set; }

	public DataTable DtPostausgangEintrag
	{
		get{return DsDaten.Tables["PostausgangEintrag"];}
	}

	public DataTable DtPostausgangRecipient
	{
		get{return DsDaten.Tables["PostausgangRecipient"];}
	}

	private DocumentUtil document = null;

	public PosteintragAusgang()
	{
	}

	public override void GetMetaDaten()
	{
		DsMeta = new DataSet();
		DataSet dsMeta = DsMeta;
		
		try
		{
			IDataAccessObject orgAccess = base.getDataAccessObject("Organisation");

			if(!dsMeta.Tables.Contains("Organisation"))
				dsMeta.Tables.Add(orgAccess.GetDaten());

			dsMeta.Tables.Add(GetHilfsDaten("MailPrioritaeten", StDeletedRow.Show));
		}
		catch(Exception ex)
		{
			throw ex;
		}
	}

	public string GetLfdNr()
	{
		try
		{
			DataTable temp = new DataTable();
			Get_LfdNr getLfdNr = new Get_LfdNr();
			// Same call as the incoming class but with its own fixed parameter; the first cell is
			// returned as a string.
			temp = getLfdNr.GetDaten(new string[] {"3038873"});

			return temp.Rows[0][0].ToString();
		}
		catch(Exception ex)
		{
			throw ex;
		}
	}

	/// <summary>
	/// Hier werden alle notwendigen Daten für die ausgewählte 
	/// Korrespondenzvorlage geholt
	/// </summary>
	public override void GetDaten(string[] param)
	{
		DataSet ds = new DataSet();
		try
		{
			IDataAccessObject postausgangEintrag = 
				base.getDataAccessObject("PosteintragAusgang");
			IDataAccessObject postausgangDokumente = 
				base.getDataAccessObject("PosteintragAusgangDocumente");
			IDataAccessObject postausgangRecipient = 
				base.getDataAccessObject("PostausgangRecipient");
			IDataAccessObject postausgangKey = 
				base.getDataAccessObject("PostausgangZuKey");
			ds.Tables.Add(postausgangEintrag.GetDaten(param));
			ds.Tables.Add(postausgangRecipient.GetDatenSuche(param));
			// The entry uses the full parameter array and recipients are searched with it;
			// documents and keys use only param[0].
			ds.Tables.Add(postausgangDokumente.GetDaten(new string[] {param[0]}));
			ds.Tables.Add(postausgangKey.GetDaten(new string[] {param[0]}));

			if (ds.Tables["PostausgangEintrag"].Rows.Count > 0 && string.IsNullOrEmpty(ds.Tables["PostausgangEintrag"].Rows[0]["MemoHtml"].ToString()))
			{
				ds.Tables["PostausgangEintrag"].Rows[0]["MemoHtml"] = ds.Tables["PostausgangEintrag"].Rows[0]["Memo"];
				// AcceptChanges keeps the Memo copy from counting as an edit that Update would
				// save.
				ds.Tables["PostausgangEintrag"].Rows[0].AcceptChanges();
			}

			DsDaten.Clear();

			// An old "Posteintrag" table is removed because Update chooses its save path by
			// whether that table exists.
			if (DsDaten.Tables.Contains("Posteintrag"))
				DsDaten.Tables.Remove("Posteintrag");

			DsDaten.Merge(ds);
			DsDaten.Merge(DsMetaDaten);
		}
		catch(Exception ex)
		{
			throw ex;
		}
	}
	
	public override void Update()
	{
		IDataAccessObject postausgangEintrag = base.getDataAccessObject("PosteintragAusgang", true);
		IDataAccessObject postausgangRecipient = base.getDataAccessObject("PostausgangRecipient", true);
		IDataAccessObject postausgangRecipientDok = 
			base.getDataAccessObject("PostausgangRecipientDokumente", true);
		IDataAccessObject postausgangKey = 
			base.getDataAccessObject("PostausgangZuKey", true);

		
		try
		{
			BeginnTran();

			DataRow[] rows = new DataRow[0];
			
			if (this.DsDaten.Tables.Contains("Posteintrag"))
			{
				// The added and modified rows are captured before saving; after the commit their
				// keys drive the recipient-document update.
				rows = DsDaten.Tables["Posteintrag"].Select(
					"", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

				// The copy is saved with Postdatum renamed to Ausgangsdatum and FK_Person_Account
				// renamed to FK_Person_Absender; the original table keeps its columns.
				DataTable clone = 
					DsDaten.Tables["Posteintrag"].Copy();

				clone.Columns["Postdatum"].ColumnName = "Ausgangsdatum";
				clone.Columns["FK_Person_Account"].ColumnName = "FK_Person_Absender";

				postausgangEintrag.Update(clone);
			}
			else
			{
				rows = DsDaten.Tables["PostausgangEintrag"].Select(
					"", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

				postausgangEintrag.Update(DsDaten.Tables["PostausgangEintrag"]);
			}
			// The contact-person flags are stamped only on Added recipient rows, and only when the
			// column exists.
			if (DsDaten.Tables["PostausgangRecipient"].Columns.Contains("InsertCcContactPersons"))
			{
				foreach (DataRow ndr in DsDaten.Tables["PostausgangRecipient"].Rows)
					if (ndr.RowState == DataRowState.Added) ndr["InsertCcContactPersons"] = InsertCcContactPersons;
			}
			if (DsDaten.Tables["PostausgangRecipient"].Columns.Contains("InsertContactPerson"))
			{
				foreach (DataRow ndr in DsDaten.Tables["PostausgangRecipient"].Rows)
					if (ndr.RowState == DataRowState.Added) ndr["InsertContactPerson"] = InsertContactPerson;
			}
			postausgangRecipient.Update(DsDaten.Tables["PostausgangRecipient"]);
			postausgangKey.Update(DsDaten.Tables["PostausgangZuKey"]);
			UpdateDokumente();

			CommitTran();

			// This runs after the commit, outside the transaction. Each key is loaded as an
			// unchanged row and then marked Modified, so the access object treats it as an update;
			// nothing is sent when no rows changed.
			var clone2 = new DataTable();
			clone2.Columns.Add("PK_Postausgang", typeof(Guid));

			foreach (DataRow row in rows)
			{
				var row2 = clone2.LoadDataRow(new object[] {row["PK_Postausgang"]}, true);
				row2.SetModified();
			}

			if (clone2.Rows.Count > 0)
				postausgangRecipientDok.Update(clone2);
		}
		catch(Exception ex)
		{
			RollBackTran();
			throw ex;
		}
	}

	public void UpdateDokumente()
	{
		IDataAccessObject postausgangDok = 
			base.getDataAccessObject("PosteintragAusgangDocumente", true);
		postausgangDok.Update(DsDaten.Tables["PosteintragAusgangDocumente"]);
	}

	public override void AddDocument(string DocumentPfad)
	{
	}


	public override void RemoveDocument(string GUIDfilename)
	{
		// The document helper is created on first use with the user's DatabaseMode.
		if (document == null)
			document = new DocumentUtil(Midetec.eCLib.User.DatabaseMode);
		document.DeleteFile(GUIDfilename);
	}

	public override void RemoveDocument(Guid PK)
	{
	}


	public override void UpdateDocument(string PK)
	{
	}

	public override void RollebackDocuments()
	{
		// Replaces the document helper with a new instance.
		this.document = new DocumentUtil(Midetec.eCLib.User.DatabaseMode);
	}


	private void Update(string pathfilename, string GUIDfilename)
	{
		try
		{
			// The file is renamed from the local path only if that path exists; otherwise a plain
			// Exception is thrown.
			if(document.checklocalfilepathExists(pathfilename))
			{
				document.WriteFileUmbenennenVonPfad(pathfilename, GUIDfilename);
			}
			else
			{
				throw new Exception();
			}
		}
		catch(Exception ex)
		{
			throw ex;
		}
	}

	internal void ReloadRecipients()
	{
		// Does nothing unless both tables exist and "Posteintrag" has a row; that row's
		// PK_Postausgang drives the reload.
		if (!DsDaten.Tables.Contains("PostausgangRecipient") || !DsDaten.Tables.Contains("Posteintrag") || DsDaten.Tables["Posteintrag"].Rows.Count == 0)
			return;

		DsDaten.Tables["PostausgangRecipient"].Clear();

		IDataAccessObject postausgangRecipient = base.getDataAccessObject("PostausgangRecipient");
		DsDaten.Tables["PostausgangRecipient"].Merge(postausgangRecipient.GetDatenSuche(new string[] { Convert.ToString(DsDaten.Tables["Posteintrag"].Rows[0]["PK_Postausgang"]) }));
	}

	public System.Collections.Generic.IEnumerable<Guid> GetRecipientsWithObjekt(PosteintragRecipientTyp? typ)
	{
			foreach (DataRow row in DsDaten.Tables["PostausgangRecipient"].Rows)
		{
			// A null typ matches every recipient type; rows whose FK_Objekt fails the IsGuid check
			// are skipped.
			if ((typ == null || (byte)row["RecipientTyp"] == (byte)typ) && CompareEx.IsGuid(row["FK_Objekt"], GuidComparison.NotEquals))
				yield return (Guid)row["FK_Objekt"];
		}
	}

}
}
