using System;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCDal;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Midetec.eCLib
{
    /// <summary>
    /// Klasse PosteintragEingang
    /// </summary>
    public class PosteintragEingang : Posteintrag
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
        /// Einstellung, ob die Kontaktperson beim Eingangspost bzw. Hauptdokument hinzugefügt werden soll.
        /// </summary>
        public bool InsertContactPerson { get; set; }

        /// <summary>
        /// Get-only Tabelle mit den Eingangspost-Daten.
        /// </summary>
        public DataTable DtPosteintragEingang
        {
            get { return DsDaten.Tables["PosteingangEintrag"]; }
        }

        /// <summary>
        /// Get-only Tabelle mit den Eingangspost-Empfänger-Daten.
        /// </summary>
        public DataTable DtPosteingangRecipient
        {
            get
            {
                return DsDaten.Tables["PosteingangRecipient"];
            }
        }

        /// <summary>
        /// Variable Document kommt von der eC Document Utility und  wird in diesem Fall ohne ecServices angewendet, 
        /// weil die über ecAktendoc bzw. OcrService vorgehen.
        /// </summary>
        private DocUtil.DocumentUtil document = null;
        /// <summary>
        /// Standard Methode zur Instanzierung
        /// </summary>
        public PosteintragEingang()
        {
        }
        /// <summary>
        /// Methode zum holen der MetaDaten für eine Liste an Poststammdaten
        /// </summary>
        /// <example>
        /// <code>
        /// PosteintragEingang PosteintragEingang = new PosteintragEingang();
        /// PosteintragEingang.GetMetaDaten();
        /// </code>
        /// </example>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta;
            try
            {
                IDataAccessLayerBase.IDataAccessObject DaoOrganisation = getDataAccessObject("Organisation");
                dsMetaDaten.Tables.Add(DaoOrganisation.GetDaten());

                dsMetaDaten.Tables.Add(GetHilfsDaten("MailPrioritaeten", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode zum holen einer Liste an Eingangspost.
        /// </summary>
        /// <param name="param">String Array mit den Parametern für die jeweilige Methode z.B. für normalen Postbucheingang GetPostbuchEingang()</param>
        /// <example>
        /// <code>
        /// PosteintragEingang PosteintragEingang = new PosteintragEingang();
        /// PosteintragEingang.GetDaten(new string[]{Guid.toString});
        /// </code>
        /// </example>
        public override void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject DaoPosteintragEingang = getDataAccessObject("PosteintragEingang");
                IDataAccessLayerBase.IDataAccessObject DaoPosteintragRecipient = getDataAccessObject("PosteingangRecipient");
                IDataAccessLayerBase.IDataAccessObject DaoPosteintragDocumente = getDataAccessObject("PosteintragEingangDocumente");
                IDataAccessLayerBase.IDataAccessObject DaoPosteintragZuKey = getDataAccessObject("PosteingangZuKey");

                ds.Tables.Add(DaoPosteintragEingang.GetDaten(param));
                // The related tables are loaded with param[0] only, so the first parameter must be
                // the entry key. An empty param array throws before anything reaches DsDaten.
                ds.Tables.Add(DaoPosteintragDocumente.GetDaten(new string[] { param[0] }));
                ds.Tables.Add(DaoPosteintragRecipient.GetDatenSuche(new string[] { param[0] }));
                ds.Tables.Add(DaoPosteintragZuKey.GetDaten(new string[] { param[0] }));

                if (ds.Tables["PosteingangEintrag"].Rows.Count > 0)
                {
                    // An empty MemoHtml falls back to the plain Memo text. AcceptChanges
                    // afterwards keeps this copy from counting as a user edit, so a later Update
                    // does not write it back.
                    if (string.IsNullOrEmpty(ds.Tables["PosteingangEintrag"].Rows[0]["MemoHtml"].ToString()))
                    {
                        ds.Tables["PosteingangEintrag"].Rows[0]["MemoHtml"] = ds.Tables["PosteingangEintrag"].Rows[0]["Memo"];
                        ds.Tables["PosteingangEintrag"].Rows[0].AcceptChanges();
                    }
                }
                // DsDaten is cleared and merged only after every query has succeeded, so a failing
                // load leaves the previous data in place.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                // The metadata is merged after the entry data, so lookup tables such as the
                // priorities travel in the same DataSet.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Methode zum Überschreiben bzw. Anlegen einer Posteingangs-Daten.
        /// </summary>
        /// <example>
        /// <code>
        /// PosteintragEingang PosteintragEingang = new PosteintragEingang();
        /// PosteintragEingang.GetDaten(new string[]{Guid.toString});
        /// //hier Veränderungen der Posteingangs-Daten z.B. im DsPostSammelausgang
        /// PosteintragEingang.Update();
        /// </code>
        /// </example>
        public override void Update()
        {
            //Datenbankzugriffe
            IDataAccessLayerBase.IDataAccessObject DaoEntry = getDataAccessObject("PosteintragEingang", true);
            IDataAccessLayerBase.IDataAccessObject DaoPosteingangRecipientDokumenteCleanAbsender = getDataAccessObject("PosteingangRecipientDokumenteCleanAbsender", true);
            IDataAccessLayerBase.IDataAccessObject DaoPosteingangRecipient = getDataAccessObject("PosteingangRecipient", true);
            IDataAccessLayerBase.IDataAccessObject DaoPosteingangRecipientDokumente = getDataAccessObject("PosteingangRecipientDokumente", true);
            IDataAccessLayerBase.IDataAccessObject DaoPosteintrageingangZuKey = getDataAccessObject("PosteingangZuKey", true);

            try
            {
                //Speichern der Eingangspost-Daten
                BeginnTran();
                Guid Pk_Posteingang = Guid.Empty, Fk_ContactAbsender = Guid.Empty;
                // There are two layouts. A "Posteintrag" table carries generic column names that
                // are renamed on a copy. Without it, "PosteingangEintrag" is saved as it stands.
                // Both branches read only row 0, so the table must hold at least one row.
                if (DsDaten.Tables.Contains("Posteintrag"))
                {
                    Pk_Posteingang = DsDaten.Tables["Posteintrag"].Rows[0].FieldI("PK_Posteingang", Guid.Empty);
                    Fk_ContactAbsender = DsDaten.Tables["Posteintrag"].Rows[0].FieldI("FK_Person_Absender2", Guid.Empty);

                    // The renaming is done on a copy so that DsDaten keeps the generic names
                    // Postdatum and FK_Person_Account for the callers that read them.
                    DataTable DtPosteintrag = DsDaten.Tables["Posteintrag"].Copy();
                    DtPosteintrag.Columns["Postdatum"].ColumnName = "Eingangsdatum";
                    DtPosteintrag.Columns["FK_Person_Account"].ColumnName = "FK_Person_Empfaenger";

                    DataTable DtPosteintragDokumente = DsDaten.Tables["PosteintragEingangDocumente"].Copy();
                    DtPosteintragDokumente.TableName = "PosteingangRecipientDokumenteCleanAbsender";

                    //1. Schritt: Bereinigung der Hauptdokumente
                    DtPosteintragDokumente.Columns.Add("FK_Person_Absender2", typeof(Guid));
                    DtPosteintragDokumente.AcceptChanges();

                    foreach (DataRow row in DtPosteintragDokumente.Rows)
                    {
                        row["FK_Person_Absender2"] = Fk_ContactAbsender;
                    }

                    DaoPosteingangRecipientDokumenteCleanAbsender.Update(DtPosteintragDokumente);

                    //2. Schritt: InsertContactPerson in Hintergrund weiterleiten
                    if (DtPosteintrag.Columns.Contains("InsertContactPerson"))
                    {
                        foreach (DataRow row in DtPosteintrag.Rows)
                            if (row.RowState == DataRowState.Added)
                                row["InsertContactPerson"] = InsertContactPerson;
                    }

                    //3. Schritt: Update der Eingangspost-Daten
                    DaoEntry.Update(DtPosteintrag);
                }
                else
                {
                    //Hilfsberechnungen vorbereiten
                    Pk_Posteingang = DsDaten.Tables["PosteingangEintrag"].Rows[0].FieldI("PK_Posteingang", Guid.Empty);
                    Fk_ContactAbsender = DsDaten.Tables["PosteingangEintrag"].Rows[0].FieldI("FK_Person_Absender2", Guid.Empty);

                    //1. Schritt: Bereinigung der Hauptdokumente
                    DataTable DtPosteintragDokumente = DsDaten.Tables["PosteintragEingangDocumente"].Copy();
                    DtPosteintragDokumente.TableName = "PosteingangRecipientDokumenteCleanAbsender";

                    DtPosteintragDokumente.Columns.Add("FK_Person_Absender2", typeof(Guid));
                    DtPosteintragDokumente.AcceptChanges();

                    foreach (DataRow row in DtPosteintragDokumente.Rows)
                    {
                        row["FK_Person_Absender2"] = Fk_ContactAbsender;
                    }

                    DaoPosteingangRecipientDokumenteCleanAbsender.Update(DtPosteintragDokumente);

                    //2. Schritt: InsertContactPerson in Hintergrund weiterleiten
                    if (DsDaten.Tables["PosteingangEintrag"].Columns.Contains("InsertContactPerson"))
                    {
                        foreach (DataRow row in DsDaten.Tables["PosteingangEintrag"].Rows)
                            if (row.RowState == DataRowState.Added)
                                row["InsertContactPerson"] = InsertContactPerson;
                    }

                    //3. Schritt: Update der Eingangspost-Daten
                    DaoEntry.Update(DsDaten.Tables["PosteingangEintrag"]);
                }

                //Speichern der Eingangspost-Empfänger-Daten
                DaoPosteingangRecipient.Update(DsDaten.Tables["PosteingangRecipient"]);
                DaoPosteintrageingangZuKey.Update(DsDaten.Tables["PosteingangZuKey"]);
                // A one-row table marked Modified is handed to the recipient-documents object to
                // drive its update for this entry key. An empty key skips the step.
                if (Pk_Posteingang != Guid.Empty)
                {
                    // LoadDataRow with true leaves the row Unchanged, so SetModified is needed for
                    // the data access object to process it.
                    DataTable dtTemp = new DataTable();
                    dtTemp.Columns.Add("PK_Posteingang", typeof(Guid));
                    dtTemp.LoadDataRow(new object[] { Pk_Posteingang }, true);
                    dtTemp.Rows[0].SetModified();
                    DaoPosteingangRecipientDokumente.Update(dtTemp);
                }

                //Speichern der Dokumenten-Daten
                UpdateDokumente();

                //fertig Speichern
                CommitTran();
            }
            catch (Exception ex)
            {
                // Every step above runs in one transaction. Any exception undoes all of them and
                // is rethrown to the caller.
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Methode zum Überschreiben bzw. Anlegen der verbundenen Eingangspost-Dokumenten-Daten.
        /// </summary>
        /// <example>
        /// <code>
        /// PosteintragEingang PosteintragEingang = new PosteintragEingang();
        /// PosteintragEingang.GetDaten(new string[]{Guid.toString});
        /// //hier Veränderungen der Posteinagang-Dokumenten-Daten z.B. im DsPostSammelausgang
        /// PosteintragEingang.Update();
        /// </code>
        /// </example>
        public void UpdateDokumente()
        {
            IDataAccessLayerBase.IDataAccessObject DaoPostSammelausgangDocumente = getDataAccessObject("PosteintragEingangDocumente", true);
            DaoPostSammelausgangDocumente.Update(DsDaten.Tables["PosteintragEingangDocumente"]);
        }

        /// <summary>
        /// nicht anwendbar
        /// </summary>
        /// <param name="DocumentPfad">Voller lokaler Pfad z.B D:\test\text.txt</param>
        public override void AddDocument(string DocumentPfad)
        {
        }
        /// <summary>
        /// Methode zum entfernen eines verbundenen Hauptdokument oder einer verbundenen Nutzlast über den Namen z.B. aus dem lokalen Link z.B. file:///D:/test/test3.txt
        /// </summary>
        /// <param name="GUIDfilename">GUIDfilename also der auf dem Server gespeicherte Name des Documents http://127.0.0.1/eCDocumente/0409d514-e64e-461d-87a6-e5c6ce6c3239.txt also 0409d514-e64e-461d-87a6-e5c6ce6c3239.txt</param>
        public override void RemoveDocument(string GUIDfilename)
        {
            // The document field is initialised to null and is set here on first use.
            if (document == null)
                document = new DocUtil.DocumentUtil(Midetec.eCLib.User.DatabaseMode);
            document.DeleteFile(GUIDfilename);
        }
        /// <summary>
        /// Methode zum entfernen eines verbundenen Hauptdokument oder einer verbundenen Nutzlast über den Primary Key (PK_) in der Tabelle
        /// </summary>
        /// <param name="PK">Name des Primary Keys der Tabelle</param>
        public override void RemoveDocument(Guid PK)
        {
        }
        /// <summary>
        /// nicht anwendbar
        /// </summary>
        /// <param name="PK"></param>
        public override void UpdateDocument(string PK)
        {
        }

        public override void RollebackDocuments()
        {
        }
        private void Update(string pathfilename, string GUIDfilename)
        {
            try
            {
                // A missing local file is reported as an exception without a message.
                if (document.checklocalfilepathExists(pathfilename))
                {
                    document.WriteFileUmbenennenVonPfad(pathfilename, GUIDfilename);
                }
                else
                {
                    throw new System.Exception();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public string GetLfdNr()
        {
            try
            {
                DataTable dtTemp = new DataTable();
                Get_LfdNr DaoGetLfdNr = new Get_LfdNr();

                // Every call fetches a new running number from the counter with the code 3038874
                // and returns the first cell as text.
                dtTemp = DaoGetLfdNr.GetDaten(new string[] { "3038874" });
                return dtTemp.Rows[0][0].ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        internal void ReloadRecipients()
        {
            // Nothing happens unless both tables exist and "Posteintrag" has a row to supply
            // PK_Posteingang.
            if (!DsDaten.Tables.Contains("PosteingangRecipient") || !DsDaten.Tables.Contains("Posteintrag") || DsDaten.Tables["Posteintrag"].Rows.Count == 0)
                return;
            DsDaten.Tables["PosteingangRecipient"].Clear();
            IDataAccessLayerBase.IDataAccessObject DaoPosteintragRecipient = getDataAccessObject("PosteingangRecipient");
            DsDaten.Tables["PosteingangRecipient"].Merge(DaoPosteintragRecipient.GetDatenSuche(new string[] { Convert.ToString(DsDaten.Tables["Posteintrag"].Rows[0]["PK_Posteingang"]) }));
        }

        /// <summary>
        /// Die enthaltenen Objekt-Gruppen der letztenGeschäftsgänge eines Postsammelausgangs bzw. Posteingangs
        /// </summary>
        public IEnumerable<Guid> GetRecipientsWithObjekt(PosteintragRecipientTyp? typ)
        {
            // A null type returns the objects of all recipients. Rows whose FK_Objekt is not a
            // GUID are skipped.
            foreach (DataRow row in DsDaten.Tables["PosteingangRecipient"].Rows)
            {
                if (typ == null || (byte)row["RecipientTyp"] == (byte)typ)
                    if (CompareEx.IsGuid(row["FK_Objekt"], GuidComparison.None))
                        yield return (Guid)row["FK_Objekt"];
            }
        }
    }
}
