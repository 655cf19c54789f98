using System;
using System.Data;
using System.Net.Mail;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ActiveDirectoryAccess;
using System.Security.AccessControl;
using System.Net.Http.Headers;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCDal;

namespace Midetec.eCLib
{
    /// <summary>
    /// Klasse Postsammelausgang zusammengefasst Posteintrag, und Postsammelausgänge (Posteintag -> PosteintragEingang, PosteintragAusgang ; PosteintragSammelausgang -> Postsammelausgaenge, Postsammelausgang)
    /// </summary>
    public class Postsammelausgang : eCDataLib, IDataLib
    {
        /// <summary>
        /// The static field is shared by every instance of this class, so one GetMetaDaten call
        /// replaces the metadata for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Get-only Tabelle mit den Dokumenten-Daten.
        /// </summary>
        public DataTable DTDokumente
        {
            get
            {
                return DsDaten.Tables["PostsammelausgangDokumente"];
            }
        }
        /// <summary>
        /// Gets die Vorlagen-bezeichnung
        /// </summary>
        public string VorlageName
        {
            get;
            private set;
        }

        /// <summary>
        /// Standard Methode zur Instanzierung
        /// </summary>
        private bool isMailMerge = false;
        public Postsammelausgang(bool isMailMerge = false)
        {
            this.isMailMerge = isMailMerge;
        }
        /// <summary>
        /// Methode zum holen der MetaDaten für eine Liste an Postsammelausgängen
        /// </summary>
        /// <example>
        /// <code>
        /// Postsammelausgang Postsammelausgang = new Postsammelausgang();
        /// Postsammelausgang.GetMetaDaten();
        /// </code>
        /// </example>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta;
            try
            {
                //Metadaten für Postsammelausgänge synchron holen
                dsMetaDaten.Tables.Add(GetHilfsDaten("MailPrioritaeten", StDeletedRow.Show));
                dsMetaDaten.Tables.Add(GetHilfsDaten("MailKategorien", StDeletedRow.Show));
                dsMetaDaten.Tables.Add(GetHilfsDaten("PostStatus", StDeletedRow.Show));
                dsMetaDaten.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true, StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zum aktualisieren der Postsammelausgang-Empfänger-Daten.
        /// </summary>
        /// <example>
        /// <code>
        /// Postsammelausgang Postsammelausgang = new Postsammelausgang();
        /// Postsammelausgang.GetDaten(new string[]{Guid.toString});
        /// //hier Veränderungen der Postsammelausgang-Empfänger-Daten z.B. im DsPostSammelausgang
        /// Postsammelausgang.ReloadSammelausgaengeDaten();
        /// </code>
        /// </example>
        public void ReloadSammelausgaengeDaten()
        {
            IDataAccessLayerBase.IDataAccessObject DaoPostsammelausgaenge = getDataAccessObject("Postsammelausgaenge");

            // The key comes from whichever layout is loaded, as chosen by GetPrimaryKey.
            DataTable dt = DaoPostsammelausgaenge.GetDaten(new string[] { GetPrimaryKey().ToString() });
            foreach (DataRow dr in dt.Rows)
            {
                string emailrow = Convert.ToString(dr["EmpfaengerEmail"]);
                bool isInvalid = false;
                // EmpfaengerEmail may hold several addresses separated by ';'. One invalid part
                // marks the whole row invalid. A trailing ';' yields an empty part, which
                // CompareEx.IsEmail judges like any other.
                foreach (string email in emailrow.Split(';'))
                {
                    if (!(CompareEx.IsEmail(email)))
                    {
                        isInvalid = true;
                        break;
                    }
                }
                dr["EmailInvalid"] = isInvalid;
            }
            DsDaten.Merge(dt);
        }

        /// <summary>
        /// Methode zum holen einer Liste von Postsammelausgängen.
        /// </summary>
        /// <param name="param">String Array mit den Parametern für die jeweilige Methode z.B. für normalen Postbucheingang GetPostbuchEingang()</param>
        /// <example>
        /// <code>
        /// Postsammelausgang Postsammelausgang = new Postsammelausgang();
        /// Postsammelausgang.GetDaten(new string[]{Guid.toString});
        /// </code>
        /// </example>
        public void GetDaten(string[] param)
        {
            try
            {
                // DsDaten is cleared before loading, and the tables are then added to it one by
                // one, so a failure part-way leaves it only partly filled.
                DsDaten.Relations.Clear();
                DsDaten.Tables.Clear();

                IDataAccessLayerBase.IDataAccessObject DaoPostsammelausgang = getDataAccessObject("Postsammelausgang");
                IDataAccessLayerBase.IDataAccessObject DaoPostsammelausgaenge = getDataAccessObject("Postsammelausgaenge");
                IDataAccessLayerBase.IDataAccessObject DaoOrganisation = getDataAccessObject("Organisation");

                //PostsammelausgangDokumenteDocument
                addDsTable("PostsammelausgangDokumente", param);

                //Add other data
                DsDaten.Tables.Add(DaoPostsammelausgang.GetDaten(param));

                DsDaten.Tables.Add(DaoPostsammelausgaenge.GetDaten(param));

                DsDaten.Tables.Add(DaoOrganisation.GetDaten());

                //bzw. htmlfähiges Memo
                if (DsDaten.Tables["Postsammelausgang"].Rows.Count > 0)
                {
                    // An empty MemoHtml falls back to the plain Memo text. AcceptChanges
                    // afterwards keeps this copy from counting as a user edit.
                    if (string.IsNullOrEmpty(DsDaten.Tables["Postsammelausgang"].Rows[0]["MemoHtml"].ToString()))
                    {
                        DsDaten.Tables["Postsammelausgang"].Rows[0]["MemoHtml"] = DsDaten.Tables["Postsammelausgang"].Rows[0]["Memo"];
                        DsDaten.Tables["Postsammelausgang"].Rows[0].AcceptChanges();
                    }
                }
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zum Überschreiben bzw. Anlegen eines Postsammelausgang.
        /// </summary>
        /// <example>
        /// <code>
        /// Postsammelausgang Postsammelausgang = new Postsammelausgang();
        /// Postsammelausgang.GetDaten(new string[]{Guid.toString});
        /// //hier Veränderungen der Posteintrag-Daten z.B. im PostsammelausgangRow
        /// Postsammelausgang.Update();
        /// </code>
        /// </example>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject DaoPostsammelausgang = getDataAccessObject("Postsammelausgang", true);
            try
            {
                BeginnTran();
                //Hilfsberechnungen vorbereiten
                if (DsDaten.Tables.Contains("Posteintrag"))
                {
                    Get_LfdNr DaoGetLfdNr = new Get_LfdNr();
                    // Each entry with an empty LfdNr gets its own number from the counter with the
                    // code 3038873, prefixed with "S". For example, a counter value of 42 gives
                    // "S42". Rows whose LfdNr is null do not match this filter.
                    foreach (DataRow currentDataRow in DsDaten.Tables["Posteintrag"].Select("LfdNr = ''"))
                    {
                        DataTable dtTemp = DaoGetLfdNr.GetDaten(new string[] { "3038873" });
                        currentDataRow["LfdNr"] = "S" + dtTemp.Rows[0][0].ToString();
                    }

                    //Speichern der Postsammelausgang-Daten
                    DataTable DtPosteintrag = DsDaten.Tables["Posteintrag"].Copy();
                    DtPosteintrag.Columns["Postdatum"].ColumnName = "Ausgangsdatum";
                    DtPosteintrag.Columns["FK_Person_Account"].ColumnName = "FK_Person_Absender";

                    DaoPostsammelausgang.Update(DtPosteintrag);

                }
                else
                    DaoPostsammelausgang.Update(DsDaten.Tables["Postsammelausgang"]);

                // MailMerge Daten werden anders gespeichert
                if (!isMailMerge)
                {
                    IDataAccessLayerBase.IDataAccessObject DaoPostsammelausgaenge = getDataAccessObject("Postsammelausgaenge", true);
                    DaoPostsammelausgaenge.Update(DsDaten.Tables["Postsammelausgaenge"]);
                }

                UpdateDokumente();
                CommitTran();

                if (DsDaten.Tables.Contains("Posteintrag"))
                    foreach (DataRow dr in DsDaten.Tables["Posteintrag"].Rows)
                        dr.AcceptChanges();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Methode zum Überschreiben bzw. Anlegen der verbundenen Postsammelausgang-Dokumenten-Daten.
        /// </summary>
        /// <example>
        /// <code>
        /// Postsammelausgang Postsammelausgang = new Postsammelausgang();
        /// Postsammelausgang.GetDaten(new string[]{Guid.toString});
        /// //hier Veränderungen der Postsammelausgang-Dokumenten-Daten z.B. im DsPostSammelausgang
        /// Postsammelausgang.Update();
        /// </code>
        /// </example>
        public void UpdateDokumente(bool updateChildItems = false)
        {
            IDataAccessLayerBase.IDataAccessObject DaoPostsammelausgangDocuments = getDataAccessObject("PostsammelausgangDokumente", true);
            DaoPostsammelausgangDocuments.Update(DsDaten.Tables["PostsammelausgangDokumente"]);
            if (updateChildItems)
            {
                // alle letzten Geschäftsgänge des Postsammelausgangs trage mit den aktuellen Dokumente ein (MailMerge)
                foreach (DataRow drGeschaeftsgang in DsDaten.Tables["Postsammelausgaenge"].Select("", "", DataViewRowState.CurrentRows))
                {
                    this.ExecuteProcedurNonQuery("eCert_PostsammelausgangMailMergeLinkDocuments", new IDataAccessLayerBase.ProzedurParameterCollection(
                    new IDataAccessLayerBase.ProzedurParameter("@FK_Postsammelausgang", drGeschaeftsgang["FK_Postsammelausgang"]),
                    new IDataAccessLayerBase.ProzedurParameter("@FK_Postausgang", drGeschaeftsgang["PK_Postausgang"]),
                    new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
                    ));
                    //neue Trigger in AutoSign reagieren auf Einträge in PostausgangRecipientDokumente. MailMerge-Trigger macht automatische Umbenennung nicht mehr
                    this.ExecuteProcedurNonQuery("eCert_PostausgangRecipientDokumente@Upd", new IDataAccessLayerBase.ProzedurParameterCollection(
                    new IDataAccessLayerBase.ProzedurParameter("@PK_Postausgang", drGeschaeftsgang["PK_Postausgang"]),
                    new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
                    ));
                }
            }
        }
        /// <summary>
        /// Die PK des PostSammelausgangs wird uniform geholt, die eCLib hat zwei Controller bzw. InternalClasses also PosteintragsAusgangsRow und entsprechende PostsammelausgangsRow
        /// </summary>
        /// <returns></returns>
        public Guid GetPrimaryKey()
        {
            // Both layouts read row 0, so the chosen table must hold at least one row, or an
            // exception is thrown.
            if (DsDaten.Tables.Contains("Posteintrag"))
            {
                return (Guid)DsDaten.Tables["Posteintrag"].Rows[0]["PK_Postsammelausgang"];
            }
            else
                return (Guid)DsDaten.Tables["Postsammelausgang"].Rows[0]["PK_Postsammelausgang"];
        }
        /// <summary>
        /// Der Externe Gebrauch der PosteintragsRows bzw. der PostsammelausgangsRow benötigt eine uniforme Version
        /// </summary>
        /// <returns></returns>
        public DataRow GetPostRow()
        {
            if (DsDaten.Tables.Contains("Posteintrag"))
            {
                return DsDaten.Tables["Posteintrag"].Rows[0];
            }
            else
                return DsDaten.Tables["Postsammelausgang"].Rows[0];
        }
        /// <summary>
        /// Parameter für den neuen MailMerge Wizard (WP 2.0).
        /// </summary>
        /// <param name="VorlagenGruppe">Nummer der Vorlagen-Gruppe.</param>
        public void GetDatenVorlageGruppeParameter(int VorlagenGruppe)
        {
            addDsTable("VorlagenGruppeParameter", new string[] { VorlagenGruppe.ToString() });
        }
        /// <summary>
        /// Gets für den neuen MailMerge Wizard (WP 2.0) die GET-only DataTable mit Parametern des MailMerges zu einer gewissen Gruppe.
        /// </summary>
        /// <returns>DataTable mit Parametern zu einer ausgewählten Gruppe.</returns>
        public DataTable DtVorlagenGruppeParameter
        {
            get
            {
                return DsDaten.Tables["VorlagenGruppeParameter"];
            }
        }

        /// <summary>
        /// Methode um eine neue PostSammelausgangsRow mit einem eintrag hinzufügen.
        /// </summary>
        /// <param name="pk_Postsammelausgang"></param>
        /// <param name="FK_Vorlagen"></param>
        /// <param name="spracheVorlage"></param>
        public void CreatePostsammelausgangRow(Guid pk_Postsammelausgang, Guid FK_Vorlagen, string spracheVorlage)
        {
            string HTMLheader = "";
            string HTMLtemplate = "";

            if (FK_Vorlagen != Guid.Empty)
            {
                IDataAccessLayerBase.IDataAccessObject DaoVorlagenTexte = getDataAccessObject("VorlagenTexte");
                DataTable dtVorlagenTexte = DaoVorlagenTexte.GetDaten(new string[] { FK_Vorlagen.ToString() });

                // Without a given language, the user's language is used. Single quotes are doubled
                // so the value stays a valid literal in the Select filter.
                if (string.IsNullOrEmpty(spracheVorlage))
                {
                    spracheVorlage = Sprache;
                }

                DataRow[] rows = dtVorlagenTexte.Select("SpracheLoc = '" + Convert.ToString(spracheVorlage).Replace("'", "''") + "'");
                // If no text exists for that language, the subject and body stay empty rather than
                // the method failing.
                if (rows.Length > 0)
                {
                    HTMLtemplate = Convert.ToString(rows[0]["Text"]);
                    HTMLheader = Convert.ToString(rows[0]["Header"]);
                }
            }

            DataRow drNewRow;

            // The new row is only added to the table. It is not written to the database until
            // Update is called.
            drNewRow = DsDaten.Tables["PostSammelausgang"].NewRow();
            drNewRow["PK_Postsammelausgang"] = pk_Postsammelausgang;
            drNewRow["ST_Prioritaet"] = 0;   //STPrioritaetNormal
            // An empty LfdNr marks the row for numbering on the next Update, provided it is saved
            // through the "Posteintrag" layout.
            drNewRow["LfdNr"] = "";
            drNewRow["ST_Art"] = 3068131;
            drNewRow["Ausgangsdatum"] = DateTime.Now;
            drNewRow["Betreff"] = HTMLheader;
            drNewRow["MemoHtml"] = HTMLtemplate;
            drNewRow["TimeStamp"] = DateTime.Now;
            drNewRow["AccessMode"] = (int)PostAccessMode.Owner;
            drNewRow["MailMerge"] = true;
            drNewRow["FK_Vorlage"] = FK_Vorlagen;   //Vorlage
            DsDaten.Tables["PostSammelausgang"].Rows.Add(drNewRow);
        }

        /// <summary>
        /// Methode um einen neuen Postausgang zu erstellen um die Mail weiterzuleiten
        /// </summary>
        /// <returns>Gibt den neu erstellten PostausgangEintrag zurück.</returns>
        public PostausgangEintrag CreateForwardMail()
        {
            // The forward is built as a separate new outgoing entry. Only the subject, with the
            // localised forward prefix, and both memo forms are copied from the current row.
            PostausgangEintrag postausgangeintrag = new PostausgangEintrag(false);
            postausgangeintrag.GetDaten(new string[] { Guid.Empty.ToString(), Midetec.eCLib.User.PK_Person });
            postausgangeintrag.Create(PosteintragTyp.Mail, Guid.NewGuid(), null);
            DataRow drFrom = GetPostRow();
            DataRow drTo = postausgangeintrag.GetPostRow();
            drTo["Betreff"] = LocObjectStore["Postbuch"].Get("TextWeiterleiten").Text + " " + drFrom["Betreff"];
            drTo["Memo"] = drFrom["Memo"];
            drTo["MemoHtml"] = drFrom["MemoHtml"];

            return postausgangeintrag;
        }
    }
}
