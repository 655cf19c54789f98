/*
 * Wraps one incoming post entry, whose tables are held by a PosteintragEingang object. GetDaten
 * loads them into DsDaten, the Add and Create methods edit the rows, and Update saves them in one
 * transaction. GetPostRow picks the current entry row, and GetPostType, GetPrimaryKey and every
 * Add method build on it. Create adds a new entry row with defaults and a running number from
 * Get_LfdNr, then adds the current user as a To recipient. The reply, reply-all and forward
 * builders each start an empty PostausgangEintrag and copy the subject with a localized prefix,
 * the memo and the linked objects into it. They add senders, recipients or documents depending on
 * the builder.
 */
using System;
using DocUtil;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core;
using System.Collections;
using Midetec.eCDal;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassung für EditPosteingangEintrag.
	/// </summary>
	[ComponentAdviser("Midetec.eCLib.Properties.{hier die dll.ohne}| " + 
		"Businesslayer.eClibComAdapter.PosteingangEintrag")] 
	public class PosteingangEintrag : eCDataLib, IDataLib
	{
		/// <summary>
		/// Localized prefixes read once in the constructor: textAW goes in front of reply subjects
		/// and textWG in front of forward subjects.
		/// </summary>
		private string textAW;
		private string textWG;

		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}

		/// <summary>
		/// Static, so one metadata set is shared by every instance of this class rather than kept
		/// per object.
		/// </summary>
		private static DataSet _dsMeta;

		/// <summary>
		/// Holds the loaded entry, recipient, document and key tables; RecipientTable,
		/// DocumentTable, KeyTable and GetPostRow all read from it.
		/// </summary>
		PosteintragEingang objPosteintragEingang = new PosteintragEingang();
		Get_LfdNr objGet_LfdNr = new Get_LfdNr();

		/// <summary>
		/// Specifies whether the contact persons of a Korrespondenz should be inserted
		/// and linked to the object into p_korrespondenz2Objekt.
		/// </summary>
		public bool InsertContactPerson = false;
		
		public PosteingangEintrag()
		{
			textAW = LocObjectStore["Postbuch"].Get("TextAntwort").Text;
			textWG = LocObjectStore["Postbuch"].Get("TextWeiterleiten").Text;
		}

		public override void GetMetaDaten()
		{
			// Builds the lookup tables; only KorrespondenzKategorie uses the overload with the
			// extra true flag.
			DsMeta = new DataSet();
			DataSet dsMeta = DsMeta;
			
			try
			{
				dsMeta.Tables.Add(GetHilfsDaten("MailPrioritaeten", StDeletedRow.Show));
				dsMeta.Tables.Add(GetHilfsDaten("MailKategorien", StDeletedRow.Show));
				dsMeta.Tables.Add(GetHilfsDaten("SystemFileKategorien", StDeletedRow.Show));
				dsMeta.Tables.Add(GetHilfsDaten("Poststatus", StDeletedRow.Show));
				dsMeta.Tables.Add(GetHilfsDaten("PostEinAus", StDeletedRow.Show));
				
				dsMeta.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true, StDeletedRow.Show));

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
		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			try
			{
				// The loader's DataSet becomes DsDaten; lookup tables are merged in only when
				// GetMetaDaten has already filled DsMeta.
				objPosteintragEingang.GetDaten(param);
				DsDaten = objPosteintragEingang.DsDaten;
				
				if (DsMeta != null)
					DsDaten.Merge(DsMeta);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public string GetLfdNr(string[] param)
		{
			// An empty parameter array falls back to the same fixed parameter that Create passes.
			if (param.Length == 0)
				param = new string[] {"3038874"};

			DataTable temp = new DataTable();

			try
			{
				temp = objGet_LfdNr.GetDaten(param);

				// Returns the first cell of the first row; an empty result makes Rows[0] throw,
				// and the exception is rethrown.
				return (string)temp.Rows[0][0];
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			try
			{
				BeginnTran();
				
				// The flag is copied onto the loader before its Update so the current setting
				// applies to this save.
				objPosteintragEingang.InsertContactPerson = 
					this.InsertContactPerson;
				
				objPosteintragEingang.Update();

				CommitTran();
			}
			catch(Exception ex)
			{
				// On failure the database transaction and the loader's document changes are both
				// rolled back before rethrowing.
				RollBackTran();
				objPosteintragEingang.RollebackDocuments();
				throw ex;
			}
		}

		/// <summary>
		/// Updates only the document and recipient tables
		/// </summary>
		public void UpdateDokumente(bool updateRecipientDenorm = false)
		{
			// Runs outside any transaction; the stored procedure call is made only when asked,
			// with the current post row's key and the user.
			objPosteintragEingang.UpdateDokumente();

			if (updateRecipientDenorm)
			{
				DataRow row = this.GetPostRow();

				this.ExecuteProcedurNonQuery("eCert_PosteingangRecipientDokumente@Upd",
					new ProzedurParameterCollection(new ProzedurParameter[]
					{
						new ProzedurParameter("@PK_Posteingang", row["PK_Posteingang"]),
						new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
					}));
			}
		}

		public void AddObjekt(Guid PK_Posteingang, PostZuPerson.PosteintragObjekt FK_Objekt)
		{
			// A null object is ignored, and an existing row with the same entry and object pair
			// prevents a duplicate link.
			if (FK_Objekt != null)
			{
				if (DsDaten.Tables["PosteingangZuKey"].Select(
					String.Format("FK_Posteingang = '{0}' and FK_Objekt = '{1}'", PK_Posteingang, FK_Objekt)
					).Length == 0)
				{
					DataRow ndrKey = DsDaten.Tables["PosteingangZuKey"].NewRow();
					ndrKey["PK_PosteingangZuKey"] = Guid.NewGuid();
					ndrKey["FK_Objekt"] = FK_Objekt.FK_Objekt;
					ndrKey["FK_Posteingang"] = PK_Posteingang;
					ndrKey["ObjektTyp"] = (short)FK_Objekt.ObjektTyp;
					DsDaten.Tables["PosteingangZuKey"].Rows.Add(ndrKey);
				}
			}
		}

		public void Create(PosteintragTyp typ, Guid PK_Posteingang, Guid FK_Person_Absender)
		{
			// DsDaten must already contain the PosteingangEintrag table, so GetDaten has to run
			// before Create.
			DataRow ndr = DsDaten.Tables["PosteingangEintrag"].NewRow();

			ndr["PK_Posteingang"] = PK_Posteingang;
			ndr["ST_Art"] = (int)typ;
			ndr["ST_Prioritaet"] = 50662;
			ndr["ST_PostStatus"] = 0;
			// Each Create fetches a fresh running number.
			ndr["LfdNr"] = GetLfdNr(new string[]{"3038874"});
			ndr["Eingangsdatum"] = DateTime.Now;
			ndr["FK_KorrespondenzKategorie"] = 0;
			ndr["AccessMode"] = PostAccessMode.Owner;

			// With Guid.Empty no person is loaded; only FK_Person_Absender2 is set to the empty
			// Guid and no name or address is filled.
			if (FK_Person_Absender != Guid.Empty)
			{
				Person person = new Person();
				person.GetDaten(new string[] { FK_Person_Absender.ToString() });
				person.getDatenPersonStandards(FK_Person_Absender, null, false);

				// By default the sender goes into the Absender2 columns; the NewItemsUseFirma
				// setting switches all three to the Absender columns.
				string namefld = "Absender2";
				string addressfld = "Absender2Address";
				string pkfld = "FK_Person_Absender2";

				bool isUseFirma = LoadEinstellung("Correspondence.Inbox.NewItemsUseFirma", false);

				if (isUseFirma)
				{
					namefld = "Absender";
					addressfld = "AbsenderAddress";
					pkfld = "FK_Person_Absender";
				}

				ndr[pkfld] = FK_Person_Absender;

				// A setting value of 1 selects VName; any other value selects Name.
				if (LoadEinstellung("Correspondence.ShowFirstnameLastname", 0) == 1)
					ndr[namefld] = person.DsDaten.Tables["Person"].Rows[0]["VName"].ToString();
				else
					ndr[namefld] = person.DsDaten.Tables["Person"].Rows[0]["Name"].ToString();

				if (person.DsDaten.Tables["PersonStandards"].Rows.Count > 0) // if no email-Address exists, nothing is filled in
					ndr[addressfld] = person.DsDaten.Tables["PersonStandards"].Rows[0]["EMail"].ToString();
			}
			else
				ndr["FK_Person_Absender2"] = FK_Person_Absender;

			// The row is added before the default recipient because AddRecipient takes
			// FK_Posteingang from GetPrimaryKey, which needs a post row.
			DsDaten.Tables["PosteingangEintrag"].Rows.Add(ndr);

			// the current user is recipient by default
			AddRecipient(new Guid(Midetec.eCLib.User.PK_Person), Midetec.eCLib.User.FullName, Midetec.eCLib.User.EMail, PosteintragRecipientTyp.To, 
				PosteintragRecipientObjekt.Person);
		}

		public DataRow GetPostRow()
		{
			// A "Posteintrag" row takes precedence over "PosteingangEintrag"; null is returned
			// when neither table has rows.
			if (objPosteintragEingang.DsDaten.Tables.Contains("Posteintrag") && objPosteintragEingang.DsDaten.Tables["Posteintrag"].Rows.Count > 0)
			{
				return objPosteintragEingang.DsDaten.Tables["Posteintrag"].Rows[0];
			}
			else if (objPosteintragEingang.DsDaten.Tables.Contains("PosteingangEintrag") && objPosteintragEingang.DsDaten.Tables["PosteingangEintrag"].Rows.Count > 0)
			{
				return objPosteintragEingang.DsDaten.Tables["PosteingangEintrag"].Rows[0];
			}
			else
			{
				return null;
			}
		}

		public PosteintragTyp GetPostType()
		{
			DataRow row = GetPostRow();
	
			if (row != null)
			{
				int postType;
			
				// A DBNull or non-numeric ST_Art parses to 0, and 0 falls back to Mail; for
				// example "" gives Mail.
				int.TryParse(row["ST_Art"].ToString(), out postType);

				if (postType != 0)
				{
					return (PosteintragTyp)postType;
				}
				else
				{
					// default
					return PosteintragTyp.Mail;
				}
			}
			else
			{
				// default
				return PosteintragTyp.Mail;
			}
		}

		public Guid GetPrimaryKey()
		{
			var row = GetPostRow();

			// A deleted row's current values cannot be read, so its key is taken from the Original
			// version.
			if (row.RowState == DataRowState.Deleted)
				return (Guid)row["PK_Posteingang", DataRowVersion.Original];
			else
				return (Guid)row["PK_Posteingang"];
		}

		public DataTable RecipientTable
		{
			get
			{
				return this.objPosteintragEingang.DsDaten.Tables["PosteingangRecipient"];
			}
		}

		public DataTable DocumentTable
		{
			get
			{
				return this.objPosteintragEingang.DsDaten.Tables["PosteintragEingangDocumente"];
			}
		}

		public DataTable KeyTable
		{
			get
			{
				return this.objPosteintragEingang.DsDaten.Tables["PosteingangZuKey"];
			}
		}

		public PostausgangEintrag CreateReplyMail()
		{
			// An empty outgoing entry is loaded with Guid.Empty and the user's key, then Create
			// adds a row with a new key that the copied values go into.
			var postOut = new PostausgangEintrag(false);

			postOut.GetDaten(new[] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
			postOut.Create(PosteintragTyp.Mail, Guid.NewGuid(), null);

			var postIn = this.GetPostRow();
			var newRow = postOut.GetPostRow();

			// For example, a prefix "AW" and subject "Termin" give "AW Termin".
			newRow["Betreff"] = this.textAW + " " + postIn["Betreff"];
			newRow["Memo"] = postIn["Memo"];
			newRow["MemoHtml"] = postIn["MemoHtml"];

			// Each sender key is added as a To recipient only if it passes CompareEx.IsGuid with
			// NotEquals, so an entry can yield zero, one or two senders.
			if (CompareEx.IsGuid(postIn["FK_Person_Absender"], GuidComparison.NotEquals))
				postOut.AddRecipient(((Guid)postIn["FK_Person_Absender"]), postIn["AbsenderNummer"].ToString(),
					postIn["Absender"].ToString(), postIn["AbsenderAddress"].ToString(), PosteintragRecipientTyp.To,
					PosteintragRecipientObjekt.Person);

			if (CompareEx.IsGuid(postIn["FK_Person_Absender2"], GuidComparison.NotEquals))
				postOut.AddRecipient(((Guid)postIn["FK_Person_Absender2"]), postIn["Absender2Nummer"].ToString(),
					postIn["Absender2"].ToString(), postIn["Absender2Address"].ToString(), PosteintragRecipientTyp.To,
					PosteintragRecipientObjekt.Person);

			// CurrentRows skips deleted links; each remaining object is linked to the new entry's
			// PK_Postausgang.
			foreach (DataRow row in this.KeyTable.Select("", "", DataViewRowState.CurrentRows))
			{
				postOut.AddObjekt((Guid)newRow["PK_Postausgang"], new PostZuPerson.PosteintragObjekt(
					(PostZuPerson.PosteintragObjektTyp)row["ObjektTyp"], (Guid)row["FK_Objekt"]));
			}

			return postOut;
		}

		public PostausgangEintrag CreateReplyAllMail()
		{
			var postOut = new PostausgangEintrag(false);

			postOut.GetDaten(new[] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
			postOut.Create(PosteintragTyp.Mail, Guid.NewGuid(), null);

			var postIn = this.GetPostRow();
			var newRow = postOut.GetPostRow();

			newRow["Betreff"] = this.textAW + " " + postIn["Betreff"];
			newRow["Memo"] = postIn["Memo"];
			newRow["MemoHtml"] = postIn["MemoHtml"];

			if (CompareEx.IsGuid(postIn["FK_Person_Absender"], GuidComparison.NotEquals))
				postOut.AddRecipient(((Guid)postIn["FK_Person_Absender"]), postIn["AbsenderNummer"].ToString(),
					postIn["Absender"].ToString(), postIn["AbsenderAddress"].ToString(), PosteintragRecipientTyp.To,
					PosteintragRecipientObjekt.Person);

			if (CompareEx.IsGuid(postIn["FK_Person_Absender2"], GuidComparison.NotEquals))
				postOut.AddRecipient(((Guid)postIn["FK_Person_Absender2"]), postIn["Absender2Nummer"].ToString(),
					postIn["Absender2"].ToString(), postIn["Absender2Address"].ToString(), PosteintragRecipientTyp.To,
					PosteintragRecipientObjekt.Person);
			
			// Every current recipient except Bcc is carried over as Cc, after the senders have
			// been added as To.
			foreach (DataRow row in this.RecipientTable.Select("", "", DataViewRowState.CurrentRows))
			{
				var typ = (PosteintragRecipientTyp)row["RecipientTyp"];

				if (typ == PosteintragRecipientTyp.Bcc)
					continue;

				postOut.AddRecipient(row, PosteintragRecipientTyp.Cc);
			}

			foreach (DataRow row in this.KeyTable.Select("", "", DataViewRowState.CurrentRows))
			{
				postOut.AddObjekt((Guid)newRow["PK_Postausgang"], new PostZuPerson.PosteintragObjekt(
					(PostZuPerson.PosteintragObjektTyp)row["ObjektTyp"], (Guid)row["FK_Objekt"]));
			}

			return postOut;
		}

		public PostausgangEintrag CreateForwardMail()
		{
			var postOut = new PostausgangEintrag(false);
	
			postOut.GetDaten(new[] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
			postOut.Create(PosteintragTyp.Mail, Guid.NewGuid(), null);

			var pk = postOut.GetPrimaryKey();
			var postIn = this.GetPostRow();
			var newRow = postOut.GetPostRow();

			newRow["Betreff"] = this.textWG + " " + postIn["Betreff"];
			newRow["Memo"] = postIn["Memo"];
			newRow["MemoHtml"] = postIn["MemoHtml"];

			// Forwarding copies the current documents and object links but adds no recipients.
			foreach (DataRow row in this.DocumentTable.Select("", "", DataViewRowState.CurrentRows))
			{
				postOut.AddDocument(row, true);
			}

			foreach (DataRow row in this.KeyTable.Select("", "", DataViewRowState.CurrentRows))
			{
				postOut.AddObjekt((Guid)newRow["PK_Postausgang"], new PostZuPerson.PosteintragObjekt(
					(PostZuPerson.PosteintragObjektTyp)row["ObjektTyp"], (Guid)row["FK_Objekt"]));
			}

			return postOut;
		}

		/// <summary>
		/// FK_Posteingang comes from GetPrimaryKey, so a post row must exist before documents are
		/// added.
		/// </summary>
		public DataRow AddDocument(Guid FK_Document, string name, string contentType)
		{
			var row = this.DocumentTable.NewRow();

			row["PK_PosteingangDocument"] = Guid.NewGuid();
			row["FK_Posteingang"] = this.GetPrimaryKey();
			row["FK_Document"] = FK_Document;
			row["Filename"] = name;
			row["ContentType"] = contentType;

			this.DocumentTable.Rows.Add(row);

			return row;
		}

		public DataRow AddDocument(DataRow rowSource)
		{
			var row = this.DocumentTable.NewRow();

			row["PK_PosteingangDocument"] = Guid.NewGuid();
			row["FK_Posteingang"] = this.GetPrimaryKey();
			row["FK_Objekt"] = rowSource["FK_Objekt"];
			row["FK_Document"] = rowSource["FK_Document"];
			row["FK_DocumentHistory"] = rowSource["FK_DocumentHistory"];

			this.DocumentTable.Rows.Add(row);

			return row;
		}
		
		/// <summary>
		/// Keeps the source row's own recipient type.
		/// </summary>
		public DataRow AddRecipient(DataRow rowSource)
		{
			return this.AddRecipient(rowSource, (PosteintragRecipientTyp)rowSource["RecipientTyp"]);
		}

		/// <summary>
		/// A lazy iterator over DsDaten's recipient table: a null typ matches every type, and rows
		/// whose FK_Objekt fails the IsGuid check are skipped.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Guid> GetRecipientsWithObjekt(PosteintragRecipientTyp? typ)
		{
			foreach (DataRow row in DsDaten.Tables["PosteingangRecipient"].Rows)
			{
				if ((typ == null || (byte)row["RecipientTyp"] == (byte)typ) && CompareEx.IsGuid(row["FK_Objekt"], GuidComparison.NotEquals))
					yield return (Guid)row["FK_Objekt"];
			}
		}

		/// <summary>
		/// Copies the object, address, name and Optional flag from the source row; only the
		/// recipient type is overridden.
		/// </summary>
		public DataRow AddRecipient(DataRow rowSource, PosteintragRecipientTyp recipientType)
		{
			var row = this.RecipientTable.NewRow();

			row["PK_PosteingangRecipient"] = Guid.NewGuid();
			row["FK_Posteingang"] = this.GetPrimaryKey();
			row["FK_Objekt"] = rowSource["FK_Objekt"];
			row["RecipientTyp"] = recipientType;
			row["ObjektTyp"] = rowSource["ObjektTyp"];
			row["Address"] = rowSource["Address"];
			row["Bezeichnung"] = rowSource["Bezeichnung"];
			row["Optional"] = rowSource["Optional"];

			this.RecipientTable.Rows.Add(row);

			return row;
		}

		public DataRow AddRecipient(Guid FK_Objekt, 
			string name, string address,
			PosteintragRecipientTyp recipientType, 
			PosteintragRecipientObjekt objectType)
		{
			var row = this.RecipientTable.NewRow();

			row["PK_PosteingangRecipient"] = Guid.NewGuid();
			row["FK_Posteingang"] = this.GetPrimaryKey();
			row["FK_Objekt"] = FK_Objekt;
			row["RecipientTyp"] = recipientType;
			row["ObjektTyp"] = objectType;
			row["Address"] = address;
			row["Bezeichnung"] = name;
			// Recipients added directly are never optional.
			row["Optional"] = false;

			this.RecipientTable.Rows.Add(row);

			return row;
		}

		public void ReloadRecipients()
		{
			// Delegates to the loader, which refreshes its recipient table.
			this.objPosteintragEingang.ReloadRecipients();
		}
	}
}
