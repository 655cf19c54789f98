/*
 * Edits a phone note that can hold several entries, one per caller, on top of a
 * TelefonnotizEingang object that does the loading and saving. GetDaten takes over the inner
 * object's data and adds an AlleAnrufer column. GetAnruferDaten adds the caller names that
 * CreateTelefonnotizEintrag needs to fill in a caller. Update copies the call details of the first
 * entry to the other entries and then saves through the inner object, and CreateForwardMail turns
 * the note into an outgoing mail with its documents and links.
 */
using System;
using System.Data;
using System.IO;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCDal;


namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Telefonnotizeintrag.
	/// </summary>
	public class Telefonnotizeintrag : eCDataLib, IDataLib
	{
		#region internal Objekte
		private TelefonnotizEingang objTelefonnotizEingang = new TelefonnotizEingang();
        private Get_LfdNr objGet_LfdNr = new Get_LfdNr();
		#endregion internal Objekte
		#region private
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		/// <summary>
		/// Collects caller names across CreateTelefonnotizEintrag calls on this instance; GetDaten
		/// does not reset it.
		/// </summary>
		private string AlleAnrufer = "";
		#endregion private

		public Telefonnotizeintrag()
		{
		}

		/// <summary>
		/// liefert die Bescheibung zu den Daten zurück
		/// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
                ds.Tables.Add(GetHilfsDaten("Anrufart", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("AlternativeAnrufart", true, StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("SystemFileKategorien", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true, StDeletedRow.Show));
		    }
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Liefert den Eingang
		/// </summary>
		/// <param name="param"></param>
		public void GetDaten(string[] param)
		{
			DataSet dsAllgemein = DsDaten;
			
			try
			{
				objTelefonnotizEingang.GetDaten(param);
				DsDaten = objTelefonnotizEingang.DsDaten;
                DsDaten.Tables["TelefonnotizEintrag"].Columns.Add("AlleAnrufer", typeof(string));
			}
			catch (Exception e)
			{
				throw e;
			}
		}

        public string GetLfdNr()
        {
            // Passes a fixed parameter and returns the first cell of the first row; an empty
            // result or a non-string value makes this throw.
            string[] param = new string[] { "3116714" };
            DataTable dt = new DataTable();

            try
            {
                dt = objGet_LfdNr.GetDaten(param);
                return (string)dt.Rows[0][0];
            }
            catch (Exception e)
            {
                throw e;
            }
        }
		
		/// <summary>
		/// Erzeugt einen Weiterleitungseintrag
		/// </summary>
		/// <returns></returns>
		public PostausgangEintrag CreateForwardMail()
		{
			PostausgangEintrag Post = new PostausgangEintrag(false);
			Post.GetDaten(new string[] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
			Post.Create(PosteintragTyp.Mail, Guid.NewGuid(), null, SubCategory.Default);
			DataRow telRow = this.DsDaten.Tables["TelefonnotizEintrag"].Rows[0];
			DataRow postRow = Post.GetPostRow();
			// The subject is the localized "TextWeiterleiten" text, a space and the note's
			// subject; the note's account person becomes the sender.
			postRow["Betreff"] = base.LocObjectStore["Postbuch"].Get("TextWeiterleiten").Text + " " + telRow["Betreff"];
			postRow["Memo"] = telRow["Memo"];
			postRow["MemoHtml"] = telRow["MemoHtml"];
			postRow["FK_Person_Absender"] = telRow["FK_Person_Account"];

            //Dokumente vorbereiten
            SourceSafer sf = new SourceSafer();
            // The note's key is the only non-null argument; each current document row found is
            // attached to the mail, and each current link row becomes a link of the mail.
            sf.GetDaten(null, null, null, null, null, null, null, null, null, telRow["PK_TelefonNotiz"].ToString());
            foreach (DataRow dr in sf.DsDaten.Tables["SOURCESAFERFILES"].Select("", "", DataViewRowState.CurrentRows))
                Post.AddDocument(dr, true);

			//Verknüpfungen hinzufügen
			foreach (DataRow r in this.DsDaten.Tables["TelefonnotizZuKey"].Select("", "", DataViewRowState.CurrentRows))
				Post.AddObjekt((Guid)postRow["PK_Postausgang"], new PostZuPerson.PosteintragObjekt((PostZuPerson.PosteintragObjektTyp)r["ObjektTyp"],(Guid)r["FK_Objekt"]));

			return Post;
		}
		
		public void AddObjekt(Guid PK_Telefonnotiz, PostZuPerson.PosteintragObjekt FK_Objekt)
		{
			if (FK_Objekt != null)
			{
				// A row is added only when the filter built from the note key and the string form
				// of FK_Objekt finds no existing row; a null FK_Objekt adds nothing.
				if (DsDaten.Tables["TelefonnotizZuKey"].Select(string.Format("FK_Telefonnotiz = '{0}' and FK_Objekt = '{1}'",
					PK_Telefonnotiz, FK_Objekt)).Length == 0)
				{
					DataRow row = DsDaten.Tables["TelefonnotizZuKey"].NewRow();
					row["PK_TelefonnotizZuKey"] = Guid.NewGuid();
					row["FK_Objekt"] = FK_Objekt.FK_Objekt;
					row["FK_Telefonnotiz"] = PK_Telefonnotiz;
					row["ObjektTyp"] = (short)FK_Objekt.ObjektTyp;
					DsDaten.Tables["TelefonnotizZuKey"].Rows.Add(row);
				}
			}
		}
		public void GetAnruferDaten(Guid[] FK_Personen)
		{
			IDataAccessObject doAnruferDaten = getDataAccessObject("TelefonnotizEintragAnrufer");
			doAnruferDaten.Sprache = Sprache;
			doAnruferDaten.User =User;
            // The keys are joined with "|", e.g. two keys give "k1|k2", and passed second with
            // null first; the result is added to DsDaten as a table of its own.
            DsDaten.Tables.Add(doAnruferDaten.GetDaten(new string[] { null, string.Join<Guid>("|", FK_Personen) }));
		}
		
		
		public DataSet EingangDaten
		{
			get
			{
				return objTelefonnotizEingang.DsDaten;
			}

			set
			{
				objTelefonnotizEingang.DsDaten = value;
				// Assigning the value to both objects lets Update, which saves through the inner
				// object, write what this object edited.
				this.DsDaten = value;
			}
		}
		
		public void Update()
		{
			try
			{
				BeginnTran();

				// The first entry is the source of the shared call details; in every other entry
				// the listed columns are overwritten, so all entries agree on call type, subject,
				// text, category and times.
				DataRow Eintrag = DsDaten.Tables["TelefonnotizEintrag"].Rows[0];

				string[] notifyPrevious =
				{
					"ST_Anrufart",
					"ST_AlternativeAnrufart",
					"Betreff",
					"Memo",
					"MemoHtml",
					"FK_KorrespondenzKategorie",
					"Anrufbegin",
					"Anrufende",
					"Anrufdauer",
					"AnrufdauerMinuten",
				};
				foreach (DataRow row in DsDaten.Tables["TelefonnotizEintrag"].Rows)
					if (row != Eintrag)
						foreach (string column in notifyPrevious)
							row[column] = Eintrag[column];

				// The inner Update begins and commits its own transaction inside this one.
				objTelefonnotizEingang.Update();

				CommitTran();
			}
			catch (Exception e)
			{
				RollBackTran();
				throw e;
			}
		}

        public DataRow CreateTelefonnotizEintrag(Guid PK_Telefonnotiz, string FK_Person, TelefonNotizArt anrufart, AlternvativeMode mode)
        {
            DataRow dr;
            dr = DsDaten.Tables["TelefonnotizEintrag"].NewRow();
            dr["PK_Telefonnotiz"] = PK_Telefonnotiz;
            dr["LfdNr"] = GetLfdNr();
            // Seconds are dropped, e.g. 14:37:52 becomes 14:37:00; the end time equals the start
            // time and both durations start at 0.
            dr["Anrufbegin"] = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
            dr["Anrufende"] = dr["Anrufbegin"];
            dr["AnrufdauerMinuten"] = 0;
            dr["Anrufdauer"] = 0;
            dr["Memo"] = "";
            dr["Betreff"] = "";
            dr["ST_Anrufart"] = (int) anrufart;
            dr["ST_AlternativeAnrufart"] = 0;
            dr["AccessMode"] = PostAccessMode.Owner;
            if (mode == AlternvativeMode.alternative)
            {
                dr["IsAlternative"] = true;
            }

            // A caller is filled in only when the key is not null and the caller table has rows;
            // Rows.Find needs that table's primary key and returns null for an unknown key, which
            // makes the Name access throw. Names accumulate, e.g. "A" and then "A, B".
            if (!(FK_Person == null) && DsDaten.Tables["TelefonnotizEintragAnrufer"].Rows.Count > 0)
            {
                dr["FK_Person_Anrufer"] = FK_Person;
                string name = DsDaten.Tables["TelefonnotizEintragAnrufer"].Rows.Find(FK_Person)["Name"].ToString();
                dr["Anrufer"] = name;
                this.AlleAnrufer = this.AlleAnrufer + (AlleAnrufer.Length > 0 ? ", " : "") + name;
            }
            dr["Mitarbeiter"] = Midetec.eCLib.User.FullName;
            dr["FK_Person_Mitarbeiter"] = Midetec.eCLib.User.PK_Person;
            dr["FK_KorrespondenzKategorie"] = 0;
            DsDaten.Tables["TelefonnotizEintrag"].Rows.Add(dr);
            // The accumulated names are always written to the first entry, so it carries every
            // caller named so far.
            DsDaten.Tables["TelefonnotizEintrag"].Rows[0]["AlleAnrufer"] = AlleAnrufer;
            return dr;
        }

        public void setKorrespondenzKategorie(int KorrKat, string FK_Person)
        {
            // Only the first entry for the given caller gets the category; if no entry matches,
            // nothing changes.
            DataRow[] rows = DsDaten.Tables["TelefonnotizEintrag"].Select("FK_Person_Anrufer = '" + FK_Person + "'");
            if (!(rows == null || rows.Length == 0)) rows[0]["FK_KorrespondenzKategorie"] = KorrKat;
        }
    }
}
