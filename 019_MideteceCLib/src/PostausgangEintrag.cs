/*
 * Builds and edits one outgoing post entry with its recipients, documents and linked objects, on
 * top of a PosteintragAusgang helper that loads and saves the data. GetDaten loads the helper and
 * takes over its DsDaten. Create then fills or reuses the post row, and AddRecipient, AddDocument
 * and AddObjekt hang rows off the key that GetPrimaryKey reads from the first post row, so a post
 * row must exist before they run. The reply and forward methods build a second instance the same
 * way and copy subject, body, people and keys into it, while Update and UpdateDokumente save
 * through the helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.eCDal;
using Midetec.Core;

namespace Midetec.eCLib
{
	/// <summary>
	/// PostausgangEintrag
	/// </summary>
	public class PostausgangEintrag : eCDataLib, IDataLib
	{
		#region Statics

        /// <summary>
        /// Static, so all instances of this class share one meta set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

		#endregion

		#region Private

		/// <summary>
		/// Text dem Betreff voranstellen für AW oder WG
		/// </summary>
		private string textAW;
		/// <summary>
		/// Prefix for forwarded subjects; both prefixes are read from the localized Postbuch texts
		/// in the constructor.
		/// </summary>
		private string textWG;

		/// <summary>
		/// Does the loading and saving; the table properties below read its DsDaten directly.
		/// </summary>
		private PosteintragAusgang objPosteintragAusgang = new PosteintragAusgang();
		/// <summary>
		/// Query object that GetLfdNr uses to fetch the next running number.
		/// </summary>
		private Get_LfdNr objGet_LfdNr = new Get_LfdNr();

		#endregion Private

		#region Public

		/// <summary>
		/// True, wenn es sich um eine Mail per Mailmerge handelt
		/// </summary>
		public bool IsMailMerge { get; private set; }

		/// <summary>
		/// Both flags are copied to the helper at the start of Update, so changes made after a save
		/// only take effect on the next Update call.
		/// </summary>
		public bool InsertContactPerson = false;
		public bool InsertCcContatcPersons = false;
		
		public PostausgangEintrag(bool isMailmerge = false)
		{
			IsMailMerge = isMailmerge;
			// LocObjectStore must hold a Postbuch entry with both keys whenever an instance is
			// created.
			textAW = LocObjectStore["Postbuch"].Get("TextAntwort").Text;
			textWG = LocObjectStore["Postbuch"].Get("TextWeiterleiten").Text;
		}

		public override void GetMetaDaten()
		{
			// Six lookup tables are added just as GetHilfsDaten returns them, without placeholder
			// rows or renaming.
			DsMeta = new DataSet();
			try
			{
				//----- MailPrioritaeten -------------------------------------
				_DsMeta.Tables.Add(GetHilfsDaten("MailPrioritaeten"));
				//----- MailKategorien ---------------------------------------
				_DsMeta.Tables.Add(GetHilfsDaten("MailKategorien"));
				//----- SystemFileKategorien ---------------------------------
				_DsMeta.Tables.Add(GetHilfsDaten("SystemFileKategorien"));
				//----- Poststatus -------------------------------------------
				_DsMeta.Tables.Add(GetHilfsDaten("Poststatus"));
				//----- PostEinAus -------------------------------------------
				_DsMeta.Tables.Add(GetHilfsDaten("PostEinAus"));
				//----- KorrespondenzKategorie -------------------------------
				_DsMeta.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Fragt die Details ab
		/// </summary>
		public void GetDaten(string[] param)
		{
			try
			{
				objPosteintragAusgang.GetDaten(param);
				// DsDaten is taken from the helper after it has loaded; the meta set is merged in
				// only when one exists.
				DsDaten = objPosteintragAusgang.DsDaten;
				if (DsMeta != null) DsDaten.Merge(DsMeta);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		/// <summary>
		/// Sucht die nächste freie LfdNr
		/// </summary>
		public string GetLfdNr(string[] param)
		{
			// With no parameters a fixed default value is used.
			if (param.Length == 0) param = new string[] {"3038873"};
			DataTable dtbl = new DataTable();
			try
			{
				dtbl = objGet_LfdNr.GetDaten(param);
				// Returns the first cell of the first result row cast to string; an empty result
				// throws on Rows[0].
				return (string) dtbl.Rows[0][0];
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

        public void UpdateDokumente(bool updateRecipientDenorm = false)
        {
            // The helper saves the documents first; when the flag is true, the stored procedure
            // then runs with the key of the row GetPostRow returns and the current user, so a post
            // row must exist.
            objPosteintragAusgang.UpdateDokumente();

            if (updateRecipientDenorm)
            {
                var row = GetPostRow();

                ExecuteProcedurNonQuery(
                    "eCert_PostausgangRecipientDokumente@Upd",
                    new ProzedurParameterCollection(new[] {new ProzedurParameter("@PK_Postausgang", row["PK_Postausgang"]), new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)})
                    );
            }
        }

		public void Update()
		{
			try
			{
				objPosteintragAusgang.InsertContactPerson = InsertContactPerson;
                objPosteintragAusgang.InsertCcContactPersons = InsertCcContatcPersons;

				objPosteintragAusgang.Update();
			}
			catch (Exception ex)
			{
				// On failure both the transaction and the helper's document changes are rolled
				// back before the exception is rethrown.
				RollBackTran();
				objPosteintragAusgang.RollebackDocuments();
				throw ex;
			}
		}

		public void AddObjekt(Guid PK_Postausgang, PostZuPerson.PosteintragObjekt FK_Objekt)
		{
			// A null object is ignored.
			if (FK_Objekt != null)
			{
				// A link row is added only when this Select filter on FK_Postausgang and FK_Objekt
				// finds no row, so a repeat call with a matching filter adds nothing.
				if (DsDaten.Tables["PostausgangZuKey"].Select(String.Format("FK_Postausgang = '{0}' and FK_Objekt = '{1}'", PK_Postausgang, FK_Objekt)).Length == 0)
				{
					DataRow dtrRow = DsDaten.Tables["PostausgangZuKey"].NewRow();
					dtrRow["PK_PostausgangZuKey"] = Guid.NewGuid();
					dtrRow["FK_Objekt"] = FK_Objekt.FK_Objekt;
					dtrRow["FK_Postausgang"] = PK_Postausgang;
					// The object type is stored as Int16.
					dtrRow["ObjektTyp"] = (Int16) FK_Objekt.ObjektTyp;
					DsDaten.Tables["PostausgangZuKey"].Rows.Add(dtrRow);
				}
			}
		}

        /// <summary>
        /// Überladen ohne Vorschau- und Link-Kennzeichen
        /// </summary>
        /// <param name="typ"></param>
        /// <param name="PK_Postausgang"></param>
        /// <param name="FK_PersonEmpfaenger"></param>
        /// <param name="subCategory"></param>
        public void Create(PosteintragTyp typ, Guid PK_Postausgang, Guid[] FK_PersonEmpfaenger, SubCategory subCategory = SubCategory.Default)
        {
            // Same as the main overload with isDummyPreview and isLink both false.
            Create(typ, PK_Postausgang, FK_PersonEmpfaenger, false, false, subCategory);
        }

        public void Create(PosteintragTyp typ, Guid PK_Postausgang, Guid[] FK_PersonEmpfaenger, bool isDummyPreview, bool isLink = false, SubCategory subCategory = SubCategory.Default)
        {
            // Passes null as the collective post key, so FK_Postsammelausgang is left unset.
            Create(typ, null, PK_Postausgang, FK_PersonEmpfaenger, isDummyPreview, isLink, subCategory);
        }

        public DataRow Create(PosteintragTyp typ, Guid? PK_PostSammelausgang, Guid PK_Postausgang, Guid[] FK_PersonEmpfaenger, bool isDummyPreview, bool isLink = false, SubCategory subCategory = SubCategory.Default)
        {
            // Find needs a primary key on the table; an existing row with this key is updated in
            // place instead of a second row being added.
            DataRow dtrRow = DsDaten.Tables["PostausgangEintrag"].Rows.Find(PK_Postausgang);
            Boolean isNew = false;
            if (dtrRow == null)
            {
                dtrRow = DsDaten.Tables["PostausgangEintrag"].NewRow();
                isNew = true;
            }

            // Set only when a key is given, so a reused row keeps its earlier value.
            if (PK_PostSammelausgang != null)
                dtrRow["FK_Postsammelausgang"] = PK_PostSammelausgang.Value;
            dtrRow["PK_Postausgang"] = PK_Postausgang;
            dtrRow["ST_Art"] = (int)typ;
            dtrRow["ST_Prioritaet"] = 50662;
            dtrRow["ST_PostStatus"] = 0;
            // A dummy preview takes no running number and no sender fields, so building a preview
            // does not use up a number from GetLfdNr.
            if (!isDummyPreview)
                dtrRow["LfdNr"] = GetLfdNr(new string[] {"3038873"});
            dtrRow["Ausgangsdatum"] = DateTime.Now;
            dtrRow["LastSendDate"] = DBNull.Value;
            dtrRow["FK_KorrespondenzKategorie"] = 0;
            dtrRow["IsMailMerge"] = IsMailMerge;
            if (!isDummyPreview)
            {
                dtrRow["FK_Person_Absender2"] = Midetec.eCLib.User.PK_Person;
                dtrRow["Absender2"] = Midetec.eCLib.User.FullName;
                dtrRow["Absender2Address"] = Midetec.eCLib.User.EMail;
            }
            // Only a non-default sub category is written; otherwise the column keeps its current
            // or default value.
            if (subCategory != SubCategory.Default)
                dtrRow["SubCategory"] = subCategory;
            dtrRow["AccessMode"] = PostAccessMode.Owner;

            // The row must be in the table before recipients are added, since AddRecipient takes
            // its key from GetPrimaryKey, which reads the first row of the post table.
            if (isNew)
                DsDaten.Tables["PostausgangEintrag"].Rows.Add(dtrRow);

            // A null array adds no recipients.
            if (FK_PersonEmpfaenger != null)
            {
                // For mail merge the first array element becomes FK_Person_Empfaenger.
                if (IsMailMerge)
                    dtrRow["FK_Person_Empfaenger"] = FK_PersonEmpfaenger[0];
                foreach (Guid fk in FK_PersonEmpfaenger)
                {
                    // Empty keys are skipped; Debug.Fail only reports them in debug builds.
                    if (fk == Guid.Empty)
                    {
                        Debug.Fail("Person wurde als Guid Empty übergeben");
                        continue;
                    }
                    Person person = new Person();
                    person.GetDaten(new string[] {fk.ToString()});
                    person.getDatenPersonStandards(fk);
                    string mail = "";
                    // The address comes from the first standards row, or stays empty when the
                    // person has none.
                    if (person.DsDaten.Tables["PersonStandards"].Rows.Count > 0)
                        mail = person.DsDaten.Tables["PersonStandards"].Rows[0]["EMail"].ToString();
                    // Overwritten on each pass: with A, Guid.Empty and B the row keeps B's
                    // address, while FK_Person_Empfaenger is A.
                    if (IsMailMerge)
                        dtrRow["EmpfaengerEmail"] = mail;
                    // Each recipient is typed An, or Link when isLink is set.
                    var recipientTyp = PosteintragRecipientTyp.An;
                    if (isLink)
                        recipientTyp = PosteintragRecipientTyp.Link;

                    // add recipient - the following fields are needed for mail address resolving (e.g. personendaten, receiverdata)
                    if (LoadEinstellung("Correspondence.ShowFirstnameLastname", 0) == 1)
                    AddRecipient(fk, person.DsDaten.Tables["Person"].Rows[0]["Nr"].ToString(),
                        person.DsDaten.Tables["Person"].Rows[0]["VName"].ToString(), mail, recipientTyp, PosteintragRecipientObjekt.Person);
                    else
                    {
                        // Used when the ShowFirstnameLastname setting is not 1, its default 0
                        // included; the branch above takes the VName column instead of Name as the
                        // display name.
                        AddRecipient(fk, person.DsDaten.Tables["Person"].Rows[0]["Nr"].ToString(),
                            person.DsDaten.Tables["Person"].Rows[0]["Name"].ToString(), mail, recipientTyp, PosteintragRecipientObjekt.Person);
                    }
                }
            }
            return dtrRow;
        }

        public DataRow GetPostRow()
        {
            // The Posteintrag table wins over PostausgangEintrag when both have rows; only the
            // first row of either is returned, and null when neither has one.
            if (DsDaten.Tables.Contains("Posteintrag") && DsDaten.Tables["Posteintrag"].Rows.Count > 0)
            {
                return DsDaten.Tables["Posteintrag"].Rows[0];
            }
            else if (DsDaten.Tables.Contains("PostausgangEintrag") && DsDaten.Tables["PostausgangEintrag"].Rows.Count > 0)
            {
                return DsDaten.Tables["PostausgangEintrag"].Rows[0];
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
                int st_art;
                // Empty, non-numeric or zero ST_Art values all fall back to Mail; DBNull, for
                // example, gives an empty string, TryParse fails and st_art stays 0.
                Int32.TryParse(row["ST_Art"].ToString(), out st_art);
                if (st_art != 0)
                {
                    return (PosteintragTyp)st_art;
                }
            }
            return PosteintragTyp.Mail;
        }

        public Guid GetPrimaryKey()
        {
            DataRow row = GetPostRow();
            // Needs a post row; a deleted row's current values cannot be read, so its original key
            // is returned instead.
            if (row.RowState == DataRowState.Deleted)
                return (Guid)row["PK_Postausgang", DataRowVersion.Original];
            else
                return (Guid)row["PK_Postausgang"];
        }

        #region table properties

        public DataTable RecipientTable 
        {
            // Each table property looks up the helper's table by name and yields null when that
            // data set has no such table.
            get { return objPosteintragAusgang.DsDaten.Tables["PostausgangRecipient"]; }
        }

        public DataTable DocumentTable 
        {
            get { return objPosteintragAusgang.DsDaten.Tables["PosteintragAusgangDocumente"]; }
        }

        public DataTable KeyTable
        {
            get { return objPosteintragAusgang.DsDaten.Tables["PostausgangZuKey"]; }
        }

        #endregion table properties

        public PostausgangEintrag CreateReplyMail()
        {
            // The reply is built in its own instance, loaded with Guid.Empty and the current
            // user's key, then given a fresh key by Create without recipients.
            PostausgangEintrag PostausgangEintrag = new PostausgangEintrag();
            PostausgangEintrag.GetDaten(new [] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
            PostausgangEintrag.Create(PosteintragTyp.Mail, Guid.NewGuid(), null);
            var row = GetPostRow();
            DataRow newRow = PostausgangEintrag.GetPostRow();
            // The subject gets the reply prefix and a space in front; body text and HTML are
            // copied unchanged.
            newRow["Betreff"] = textAW + " " + row["Betreff"];
            newRow["Memo"] = row["Memo"];
            newRow["MemoHtml"] = row["MemoHtml"];
            // When the source table has an account column, it takes precedence; otherwise
            // FK_Person_Absender is copied only if it holds a Guid.
            if (row.Table.Columns.Contains("FK_Person_Account"))
                newRow["FK_Person_Absender"] = row["FK_Person_Account"];
            else
            if (row["FK_Person_Absender"].IsGuid())
                newRow["FK_Person_Absender"] = row["FK_Person_Absender"];
            // add old sender as new recipient
            if (row["FK_Person_Absender2"].IsGuid())
            PostausgangEintrag.AddRecipient((Guid)row["FK_Person_Absender2"], row["Absender2Nummer"].ToString(),
                row["Absender2"].ToString(), row["AbsenderAddress"].ToString(),
                PosteintragRecipientTyp.An, PosteintragRecipientObjekt.Person);
            // and update keys
            foreach (DataRow key in KeyTable.Select())
            {
                // Every link row of the source is copied onto the new key; AddObjekt skips pairs
                // its filter already finds.
                PostausgangEintrag.AddObjekt((Guid)newRow["PK_Postausgang"],
                new PostZuPerson.PosteintragObjekt((PostZuPerson.PosteintragObjektTyp)key["ObjektTyp"], (Guid)key["FK_Objekt"]));
            }

            return PostausgangEintrag;
        }

        public PostausgangEintrag CreateReplyAllMail()
        {
            PostausgangEintrag PostausgangEintrag = new PostausgangEintrag(false);
            PostausgangEintrag.GetDaten(new[] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
            PostausgangEintrag.Create(PosteintragTyp.Mail, Guid.NewGuid(), null);
            var row = GetPostRow();
            DataRow newRow = PostausgangEintrag.GetPostRow();
            newRow["Betreff"] = textAW + " " + row["Betreff"];
            newRow["Memo"] = row["Memo"];
            newRow["MemoHtml"] = row["MemoHtml"];
            if (row.Table.Columns.Contains("FK_Person_Account"))
                newRow["FK_Person_Absender"] = row["FK_Person_Account"];
            else
            if (row["FK_Person_Absender"].IsGuid())
                newRow["FK_Person_Absender"] = row["FK_Person_Absender"];

            // add old recipients as new recipients
            foreach (DataRow recipient in RecipientTable.Select())
            {
                // Each source recipient keeps its type, and Bcc recipients are left out of the
                // reply.
                var recipientType = (PosteintragRecipientTyp)recipient["RecipientTyp"];
                if (recipientType == PosteintragRecipientTyp.Bcc) // skip bcc
                {
                    continue;
                }
                PostausgangEintrag.AddRecipient(recipient, recipientType);
            }
            // and update keys
            foreach (DataRow key in KeyTable.Select())
            {
                PostausgangEintrag.AddObjekt((Guid)newRow["PK_Postausgang"],
                new PostZuPerson.PosteintragObjekt((PostZuPerson.PosteintragObjektTyp)key["ObjektTyp"], (Guid)key["FK_Objekt"]));
            }
            
            return PostausgangEintrag;
        }

        public PostausgangEintrag CreateForwardMail()
        {
            PostausgangEintrag PostausgangEintrag = new PostausgangEintrag(false);
            PostausgangEintrag.GetDaten(new[] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
            PostausgangEintrag.Create(PosteintragTyp.Mail, Guid.NewGuid(), null); 
            var key = PostausgangEintrag.GetPrimaryKey(); // primary key generated in create
            var row = GetPostRow();
            DataRow newRow = PostausgangEintrag.GetPostRow();
            newRow["Betreff"] = textWG + " " + row["Betreff"];
            newRow["Memo"] = row["Memo"];
            newRow["MemoHtml"] = row["MemoHtml"];
            // Documents are copied with the forward flag set; through AddDocument each copy also
            // writes a document group row to the database at once.
            foreach (DataRow documents in DocumentTable.Select())
            {
                PostausgangEintrag.AddDocument(documents, true);
            }
            // and update keys
            foreach (DataRow keys in KeyTable.Select())
            {
                PostausgangEintrag.AddObjekt((Guid)newRow["PK_Postausgang"],
                new PostZuPerson.PosteintragObjekt((PostZuPerson.PosteintragObjektTyp)keys["ObjektTyp"], (Guid)keys["FK_Objekt"]));
            }
            return PostausgangEintrag;
        }

        /// <summary>
        /// Builds a one-row table with its own schema and saves it straight away through the
        /// DocumentGruppe access object, outside any transaction started here; the post key fills
        /// both FK_ObjektKey and FK_Objekt, and the row is marked as a link that is not deleted.
        /// </summary>
        public void AddDocumentGruppe(Guid FK_Document, Guid FK_Posteintrag)
        {
            DataTable dtDocumentGruppe = new DataTable();
            dtDocumentGruppe.Columns.Add("PK_DocumentGruppe", typeof(Guid));
            dtDocumentGruppe.Columns.Add("FK_ObjektKey", typeof(Guid));
            dtDocumentGruppe.Columns.Add("FK_Objekt", typeof(Guid));
            dtDocumentGruppe.Columns.Add("FK_Document", typeof(Guid));
            dtDocumentGruppe.Columns.Add("Link", typeof(bool));
            dtDocumentGruppe.Columns.Add("Del", typeof(bool));
            dtDocumentGruppe.Columns.Add("Timestamp", typeof(DateTime));
            dtDocumentGruppe.Columns.Add("TimestampAnl", typeof(DateTime));

            DataRow row = dtDocumentGruppe.NewRow();
            row["PK_DocumentGruppe"] = Guid.NewGuid();
            row["FK_ObjektKey"] = FK_Posteintrag;
            row["FK_Objekt"] = FK_Posteintrag;
            row["FK_Document"] = FK_Document;
            row["TimeStampAnl"] = DateTime.Now;
            row["TimeStamp"] = DateTime.Now;
            row["Del"] = 0;
            row["Link"] = 1;
            dtDocumentGruppe.Rows.Add(row);

            IDataAccessObject dao = getDataAccessObject("DocumentGruppe");
            dao.Update(dtDocumentGruppe);
        }

        public DataRow AddDocument(Guid FK_Document, string name, string contentType)
        {
            // Adds the row only in memory under the current post key; unlike the other overload,
            // it writes no document group row.
            DataRow row = DocumentTable.NewRow();
            row["PK_PostausgangDocument"] = Guid.NewGuid();
            row["FK_Postausgang"] = GetPrimaryKey();
            row["FK_Document"] = FK_Document;
            row["Filename"] = name;
            row["ContentType"] = contentType;

            DocumentTable.Rows.Add(row); 
            return row;
        }

        public DataRow AddDocument(DataRow rowSource, bool forwardDocument)
        {
            DataRow row = DocumentTable.NewRow();
            row["PK_PostausgangDocument"] = Guid.NewGuid();
            row["FK_Postausgang"] = GetPrimaryKey();
            // The source may be a document row with PK_Document or a post document row with
            // FK_Document.
            if (rowSource.Table.Columns.Contains("PK_Document"))
                row["FK_Document"] = rowSource["PK_Document"];
            else
                row["FK_Document"] = rowSource["FK_Document"];
            row["Filename"] = rowSource["Filename"];
            row["ContentType"] = rowSource["ContentType"];
            // FK_DocumentHistory is copied only when the source has that column.
            if (rowSource.Table.Columns.Contains("FK_DocumentHistory"))
                row["FK_DocumentHistory"] = rowSource["FK_DocumentHistory"];
            // The ForwardDocument column is created on demand only for a forwarded copy; with
            // false and no column, nothing is stored.
            if (forwardDocument && !row.Table.Columns.Contains("ForwardDocument"))
            {
                row.Table.Columns.Add("ForwardDocument", typeof(bool));
                row["ForwardDocument"] = forwardDocument;
            }
            else if (row.Table.Columns.Contains("ForwardDocument"))
            {
                row["ForwardDocument"] = forwardDocument;
            }

            // The row joins the table before its document group row is saved with the key and
            // document just set.
            DocumentTable.Rows.Add(row);
            AddDocumentGruppe((Guid)row["FK_Document"], (Guid)row["FK_Postausgang"]);
            return row;
        }

        public DataRow AddRecipient(DataRow rowSource)
        {
            // Keeps the recipient type stored in the source row.
            return AddRecipient(rowSource, (PosteintragRecipientTyp)rowSource["RecipientTyp"]);
        }

        public DataRow AddRecipient(DataRow rowSource, PosteintragRecipientTyp recipientType)
        {
            DataRow row = RecipientTable.NewRow();
            row["PK_PostausgangRecipient"] = Guid.NewGuid();
            // The copied fields take the source values as they are; only the row key and the post
            // key are new.
            row["FK_Postausgang"] = GetPrimaryKey();
            row["FK_Objekt"] = rowSource["FK_Objekt"];
            row["RecipientTyp"] = recipientType;
            row["ObjektTyp"] = rowSource["ObjektTyp"]; ;
            row["Address"] = rowSource["Address"];
            row["Bezeichnung"] = rowSource["Bezeichnung"]; ;
            row["Optional"] = rowSource["Optional"];
            row["Nr1"] = rowSource["Nr1"];
            row["Nr2"] = rowSource["Nr2"];

            RecipientTable.Rows.Add(row);
            return row;
        }

        public DataRow AddRecipient(Guid FK_Objekt, string nr, string name, string address, PosteintragRecipientTyp recipientType, PosteintragRecipientObjekt objectType)
        {
            // Uses the key of the current post row.
            return AddRecipient(GetPrimaryKey(), FK_Objekt, nr, name, address, recipientType, objectType);
        }

        public DataRow AddRecipient(Guid FK_Postausgang, Guid FK_Objekt, string nr, string name, string address, PosteintragRecipientTyp recipientType, PosteintragRecipientObjekt objectType)
        {
            DataRow row = RecipientTable.NewRow();
            row["PK_PostausgangRecipient"] = Guid.NewGuid();
            row["FK_Postausgang"] = FK_Postausgang;
            row["FK_Objekt"] = FK_Objekt;
            row["RecipientTyp"] = recipientType;
            row["ObjektTyp"] = objectType;
            row["Address"] = address;
            // A null or empty name falls back to the address, so with no name and address x the
            // display name becomes x.
            if (String.IsNullOrEmpty(name))
                name = address;
            row["Bezeichnung"] = name; ;
            // New recipients are not optional, and nr is stored only as Nr1.
            row["Optional"] = false;
            row["Nr1"] = nr;

            RecipientTable.Rows.Add(row);
            return row;
        }

        public IEnumerable<Guid> GetRecipientsWithObjekt(PosteintragRecipientTyp? typ)
        {
            // Runs lazily, only when the result is enumerated; with typ null it returns every
            // row's FK_Objekt, otherwise only rows of that type whose FK_Objekt holds a Guid. It
            // reads DsDaten rather than RecipientTable.
            foreach (DataRow row in DsDaten.Tables["PostausgangRecipient"].Rows)
                if (!typ.HasValue || ((byte) row["RecipientTyp"] == (byte) typ.Value && row["FK_Objekt"].IsGuid()))
                    yield return (Guid) row["FK_Objekt"];
        }

        public void UpdateLastSendDate(Guid PK_Postausgang)
        {
            IDataAccessObject dao = getDataAccessObject("PostausgangSendDate", true);
            try
            {
                // The update runs in a transaction that is rolled back and rethrown on failure.
                BeginnTran();
                // A one-column table carries the key; LoadDataRow with true leaves the row
                // Unchanged, and SetModified marks it so the update treats it as changed instead
                // of skipping it.
                DataTable tmp = new DataTable();
                tmp.Columns.Add("PK_Postausgang", typeof(Guid));
                tmp.LoadDataRow(new object[] { PK_Postausgang }, true);
                tmp.Rows[0].SetModified();
                dao.Update(tmp);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void ReloadRecipients()
        {
            objPosteintragAusgang.ReloadRecipients();
        }
        #endregion
    }
}
