/*
 * Loads, edits and saves the entries of one Leitfaden at three levels: checklist points, their
 * deviations (Abweichung) and the measures (Massnahme) under those. Each level has its own DataSet
 * holding the entry table, its text rows and its link tables. GetMetaDaten builds a lookup set of
 * combo tables that all CheckListe instances share. For each level a loader fills the set through
 * data access objects. An Add method appends a row, saves it in a transaction through the level's
 * Update method, reloads it by its new key and, when a CheckListeTree is attached, adds a node for
 * it. One CheckListeText helper serves all three levels, so its table is renamed CheckListeText1
 * or CheckListeText2 before it is merged into the deviation or measure set.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Instance members hold one editing session: the three working sets, the shared text helper,
    /// the optional tree and the text language. Only the lookup set behind _DsMeta is static.
    /// </summary>
    public class CheckListe : eCDataLib, IDataLib
    {
        /// <summary>
        /// Kinds of entries handled here. AddCheckPunkt compares its art string with the number of
        /// CheckPunkt written as text, so art must be passed as a number such as "2".
        /// GetChecklisteTextLoc picks the target set from this value.
        /// </summary>
        public enum CheckPunktArt { 
            Leitfaden = 0, 
            Kategorie = 1, 
            CheckPunkt = 2,
            Abweichung = 3,
            Massnahme = 4 
        }

        /// <summary>
        /// Working set for checklist points: the table named by _CheckListe, its CheckListeText
        /// table and every link table that Update writes back. GetDatenCheckListe clears and
        /// refills it, and the Add, Change and custom field methods edit it in place.
        /// </summary>
        private DataSet _dsCheckListe = new DataSet();
        /// <summary>
        /// <seealso cref="DataSet">DataSet</seealso>
        /// </summary>
        public DataSet DsCheckListe
        {
            get { return _dsCheckListe; }
        }

        /// <summary>
        /// Working set for deviations: the CheckListeZuAbweichung table, its text under the name
        /// CheckListeText1 and the text-language table. GetDatenCheckListeZuAbweichung fills it and
        /// UpdateCheckListeZuAbweichung writes it.
        /// </summary>
        private DataSet _dsCheckListeZuAbweichung = new DataSet();
        public DataSet DsCheckListeZuAbweichung
        {
            get { return _dsCheckListeZuAbweichung; }
        }
        
        /// <summary>
        /// Working set for measures: CheckListeZuAbweichungMassnahme, its text as CheckListeText2,
        /// the text-language table, and the conformation method and country link tables.
        /// UpdateCheckListeZuAbweichungMassnahme writes all of them except the text-language table.
        /// </summary>
        private DataSet _dsCheckListeZuAbweichungMassnahme = new DataSet();
        /// <summary>
        /// <seealso cref="DataSet">DataSet</seealso>
        /// </summary>
        public DataSet DsCheckListeZuAbweichungMassnahme
        {
            get { return _dsCheckListeZuAbweichungMassnahme; }
        }

        /// <summary>
        /// One text helper for all three levels. Each caller here reads its DsDaten straight after
        /// a GetDaten or NeuerCheckListenText call and merges it into the set of the current level.
        /// </summary>
        private CheckListeText objCheckListeText = new CheckListeText();
        /// <summary>
        /// Optional tree data. While it is null, Update skips the tree lookup and the three ZuTree
        /// methods return without adding a node.
        /// </summary>
        private CheckListeTree objCheckListeTree = null;
        /// <summary>
        /// Language handed to the text helper when texts are loaded or created. It is separate from
        /// the inherited Sprache that is set on the data access objects.
        /// </summary>
        private string _Sprache = "";

        /// <summary>
        /// Name of the checklist table. It is used both to find that table in DsCheckListe and to
        /// fetch its data access object.
        /// </summary>
        public const string _CheckListe = "CheckListe";
        /// <summary>
        /// Leitfaden key. GetMetaDaten adds hilKriterienArtLf only while this is non-empty. It is
        /// set by the key-taking constructor and by GetKriterienArt.
        /// </summary>
        private string Pk_Leitfaden = "";

        /// <summary>
        /// Static, so every CheckListe instance in the process reads the same lookup set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return CheckListe._dsMeta; }
            set { CheckListe._dsMeta = value; }
        }

        /// <summary>
        /// Leitfaden languages as merged by GetLeitfadenSprachen under the name Sprache.
        /// </summary>
        public DataTable DtLeitfadenSprache
        {
            get
            {
                return this.DsMetaDaten.Tables["Sprache"];
            }
        }

        public CheckListeTree CheckListeTree
        {
            get { return this.objCheckListeTree; }
            set { this.objCheckListeTree = value; }
        }

        /// <summary>
        /// Session text language. The loaders and the Add methods pass it to the text helper.
        /// </summary>
        public string SpracheLeitfaden
        {
            get { return this._Sprache; }
            set { this._Sprache = value; }
        }

        /// <summary>
        /// Loads nothing. Pk_Leitfaden stays empty, so a later GetMetaDaten call leaves out
        /// hilKriterienArtLf.
        /// </summary>
        public CheckListe() { }

        /// <summary>
        /// Lesen der HilfsDaten und Spracheinstellungen
        /// </summary>
        public CheckListe(string fk_Leitfaden)
        {
            // Set before GetMetaDaten so that the Leitfaden-specific hilKriterienArtLf table
            // becomes part of the lookup set.
            Pk_Leitfaden = fk_Leitfaden;
            GetMetaDaten();
            // Runs after the lookup set exists, because GetLeitfadenSprachen merges into
            // DsMetaDaten. A key string that is not a GUID makes the Guid constructor throw
            // FormatException here.
            GetLeitfadenSprachen(new Guid(fk_Leitfaden));
        }

        /// <summary>
        /// <seealso cref="DataSet">DataSet</seealso><seealso cref="IDataAccessLayerBase.IDataAccessObject">IDataAccessLayerBase.IDataAccessObject</seealso> / <seealso cref="DataTable">DataTable</seealso><seealso cref="DataLib.GetHilfsDaten">DataLib.GetHilfsDaten</seealso><seealso cref="DataLib.GetHilfsDatenLeer">DataLib.GetHilfsDatenLeer</seealso>
        /// </summary>
        public override void GetMetaDaten()
        {
            // The set is built from scratch on every call, so language tables merged earlier by
            // GetLeitfadenSprachen are not in it. The key-taking constructor therefore calls
            // GetLeitfadenSprachen after this method.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            // Calls LocObjectStore.AddClone for CheckListeText with the names CheckListeText1 and
            // CheckListeText2. These are the names under which the deviation and measure sets hold
            // their text tables.
            LocObjectStore.AddClone("CheckListeText", "CheckListeText1");
            LocObjectStore.AddClone("CheckListeText", "CheckListeText2");
            ds.Tables.Add(GetMeldung("Meldung"));
            ds.Tables.Add(GetHilfsDaten("Kriterienart", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("KonZertPrioritaeten", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenText("ZeitEinheit"));
            // After InsertRowForNothingSelected, the first column of the first row is set to "L".
            // The table is then accepted, so that edit does not show as a pending change.
            InsertRowForNothingSelected(ds.Tables["hilZeitEinheit"]);
            ds.Tables["hilZeitEinheit"].Rows[0][0] = "L";
            ds.Tables["hilZeitEinheit"].AcceptChanges();
            ds.Tables.Add(GetHilfsDatenLeer("ChecklistenBerechungsart", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("Datentyp", StDeletedRow.Show));
            IDataAccessLayerBase.IDataAccessObject daoCF = getDataAccessObject("CustomFieldSetSearch");
            // The table comes back with its own name and is renamed CustomFieldSet. It then gets a
            // nothing-selected row before it is added.
            DataTable dt = daoCF.GetDaten((string)null, "3144005");
            dt.TableName = "CustomFieldSet";
            InsertRowForNothingSelected(dt);
            ds.Tables.Add(dt);
            IDataAccessLayerBase.IDataAccessObject daoHilED = getDataAccessObject("KontrollErgebnisZuAbweichung");
            daoHilED.Sprache = this.Sprache;
            daoHilED.User = this.User; 
            // Loaded with LeerGuid as key. GetDatenCheckListeZuAbweichung later replaces these
            // rows with the results of a real checklist.
            DataTable dtHED = daoHilED.GetDaten(LeerGuid);
            dtHED.TableName = "hilKontrollErgebnisZuAbweichung";
            ds.Tables.Add(dtHED);

            //hilSanktionsstufenModell-Begin
            IDataAccessLayerBase.IDataAccessObject daoSanktionsstufenModell = getDataAccessObject("SanktionsstufenModell");
            DataTable dtSanktionsstufenModell = daoSanktionsstufenModell.GetDaten();
            dtSanktionsstufenModell.TableName = "hilSanktionsstufenModell";
            InsertRowForNothingSelected(dtSanktionsstufenModell);
            ds.Tables.Add(dtSanktionsstufenModell);

            // A separate copy under another name, so two controls can bind to the same models
            // without sharing one table and its view.
            DataTable dtSanktionsStufenModellMeasure = dtSanktionsstufenModell.Copy();
            dtSanktionsStufenModellMeasure.TableName = "hilSanktionsStufenModellMeasure";
            ds.Tables.Add(dtSanktionsStufenModellMeasure);
            //hilSanktionsstufenModell-End

            //hilSanktionsStufe-Begin
            IDataAccessLayerBase.IDataAccessObject daoSanktionsStufe = getDataAccessObject("SanktionsStufe");
            DataTable dtSanktionsStufe = daoSanktionsStufe.GetDaten();
            dtSanktionsStufe.TableName = "hilSanktionsStufe";
            InsertRowForNothingSelected(dtSanktionsStufe);
            ds.Tables.Add(dtSanktionsStufe);

            // Separate copy of the sanction levels. FilterSanktionsStufen sets a row filter on
            // this copy in DsMetaDaten and on hilSanktionsStufe in DsDaten.
            DataTable dtSanktionsStufeWiederholung = dtSanktionsStufe.Copy();
            dtSanktionsStufeWiederholung.TableName = "hilSanktionsStufeWiederholung";
            ds.Tables.Add(dtSanktionsStufeWiederholung);
            //hilSanktionsStufe-End
            IDataAccessLayerBase.IDataAccessObject daoKontrollArtenModell = getDataAccessObject("KontrollArtenModell");
            ds.Tables.Add(daoKontrollArtenModell.GetDaten(new string[]{"0"}, "hilKontrollArtenModell"));

            IDataAccessLayerBase.IDataAccessObject daoHilV = getDataAccessObject("LeitfadenVerantwortlichkeiten");
            daoHilV.Sprache = this.Sprache;
            daoHilV.User = this.User;
            // Read once and copied twice. The three tables hilVerantwortlichkeitenArt,
            // hilVerantwortlichkeitenArt1 and hilVerantwortlichkeitenArt2 are added together
            // further down, after the optional Kriterienart table.
            DataTable dtHilV = daoHilV.GetDaten(Sprache);
            dtHilV.TableName = "hilVerantwortlichkeitenArt";
           
            DataTable dtHilV1 = dtHilV.Copy();
            dtHilV1.TableName = "hilVerantwortlichkeitenArt1";
            DataTable dtHilV2 = dtHilV.Copy();
            dtHilV2.TableName = "hilVerantwortlichkeitenArt2";
            IDataAccessLayerBase.IDataAccessObject daoArtikelSuche = getDataAccessObject("ArtikelSuche");
            ds.Tables.Add(daoArtikelSuche.GetDatenSuche(new string[] { true.ToString() }));

            // Only loaded when a Leitfaden key is known. GetKriterienArt clears this table, so it
            // needs it to exist.
            if (Pk_Leitfaden != "")
            {
                IDataAccessLayerBase.IDataAccessObject daoKrArtLf = getDataAccessObject("KriterienartLF");
                DataTable dtKrArtLf = daoKrArtLf.GetDaten(Pk_Leitfaden);
                dtKrArtLf.TableName = "hilKriterienArtLf";
                ds.Tables.Add(dtKrArtLf);
            }

            ds.Tables.Add(dtHilV);
            ds.Tables.Add(dtHilV1);
            ds.Tables.Add(dtHilV2);
            ds.Tables.Add(GetReportCmb("Kontrolle"));
            DataTable dtHilFBZeitpunkt = getDataAccessObject("FristBezugZeitpunktCmb").GetDaten();
            dtHilFBZeitpunkt.TableName = "hilFristBezugZeitpunktCmb";
            InsertRowForNothingSelected(dtHilFBZeitpunkt, 0);
            ds.Tables.Add(dtHilFBZeitpunkt);

            IDataAccessLayerBase.IDataAccessObject daoWaehrung = getDataAccessObject("Waehrung");
            ds.Tables.Add(daoWaehrung.GetDaten(new string[] { "0", "1" }, "hilWaehrung"));
            // The ISO name column is exposed in the lookup set as BezeichnungISO instead of
            // Bezeichnung_ISO.
            ds.Tables["hilWaehrung"].Columns["Bezeichnung_ISO"].ColumnName = "BezeichnungISO";

            IDataAccessLayerBase.IDataAccessObject daoErgebnis = getDataAccessObject("STKontrollErgebnis");
            DataTable dtHilE = daoErgebnis.GetDaten(new string[] { "" });
            dtHilE.TableName = "hilErgebnis";
            // Placeholder row with key -1, text "---" and every flag 0. It is inserted at index 0,
            // so the result list starts with an empty choice.
            DataRow leerRow = dtHilE.NewRow();
            leerRow[0] = -1;
            leerRow["Ergebnis"] = "---";
            leerRow["OffenFlag"] = 0;
            leerRow["JaFlag"] = 0;
            leerRow["NeinFlag"] = 0;
            leerRow["nichtRelevantFlag"] = 0;
            leerRow["nichtKontrolliertFlag"] = 0;
            leerRow["FristenManagement"] = 0;
            // Code is made nullable because the placeholder leaves it unset. Without this,
            // inserting the row would fail on a non-null Code column.
            dtHilE.Columns["Code"].AllowDBNull = true;
            dtHilE.Rows.InsertAt(leerRow, 0);
            
            ds.Tables.Add(dtHilE);

            ds.Tables.Add(GetHilfsDaten("ChecklisteKategorie", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ChecklisteKategorieTyp", StDeletedRow.Show));

            DsMetaDaten = DsMeta;
        }

        /// <summary>
        /// The result list from GetMetaDaten, including the -1 placeholder row at the top.
        /// </summary>
        public DataTable HilAlleErgebnisse
        {
            get { return DsMetaDaten.Tables["hilErgebnis"]; }
        }
        

        /// <summary>
        /// Appends a blank responsibility row with a null key and empty text. PK_Verantwortlichkeit
        /// is made nullable first; otherwise adding a row with DBNull there throws
        /// NoNullAllowedException.
        /// </summary>
        private void AddLeerRow(DataTable dt)
        {
            dt.Columns["PK_Verantwortlichkeit"].AllowDBNull = true;
            DataRow drToAdd = dt.NewRow();
            drToAdd["PK_Verantwortlichkeit"] = System.DBNull.Value;
            drToAdd["Bezeichnung"] = "";
            dt.Rows.Add(drToAdd);
        }

        /// <summary>
        /// Textdaten einer Checkliste
        /// param[0]: PK_CheckListeText
        /// <seealso cref="DataSet">DataSet</seealso><seealso cref="IDataAccessLayerBase.IDataAccessObject">IDataAccessLayerBase.IDataAccessObject</seealso>/<seealso cref="DataTable">DataTable</seealso>
        /// </summary>
        public void GetDaten(string[] param)
        {
            // param[0] is the text key. The result is stored under the name CheckListeText, and
            // DsDaten is accepted so the loaded rows are not pending changes.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("CheckListeText");
            dao.Sprache = Sprache;
            dao.User = this.User;
            DataTable dtText = dao.GetDaten(param[0]);
            dtText.TableName = "CheckListeText";
            addDsTable(dtText);
            DsDaten.AcceptChanges();
        }

        /// <summary>
        /// Update der Checklisten- u. Textdaten
        /// <seealso cref="DataSet">DataSet</seealso><seealso cref="IDataAccessLayerBase.IDataAccessObject">IDataAccessLayerBase.IDataAccessObject</seealso>/<seealso cref="DataTable">DataTable</seealso>
        /// </summary>
        public void Update()
        {  
            // Update expects DsCheckListe to hold exactly one loaded checklist in Rows[0]. When a
            // CheckListeTree is attached, that tree is looked up before anything is saved.
            DataTable dtCheckListe = DsCheckListe.Tables[_CheckListe];
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_CheckListe, true);
            IDataAccessLayerBase.IDataAccessObject daoText = getDataAccessObject("CheckListeText", true);
            IDataAccessLayerBase.IDataAccessObject daoKontrollErg = getDataAccessObject("CheckListeZuKontrollErgebnis", true);
            IDataAccessLayerBase.IDataAccessObject daoBenchmark = getDataAccessObject("CheckListeBenchmark", true);
            IDataAccessLayerBase.IDataAccessObject daoKontrollArt = getDataAccessObject("CheckListeZuKontrollArt", true);
            IDataAccessLayerBase.IDataAccessObject daoGruppen = getDataAccessObject("CheckListeZuGruppe", true);
            IDataAccessLayerBase.IDataAccessObject daoModusSichtbarkeit = getDataAccessObject("CheckListeZuModusSichtbarkeit", true);
            IDataAccessLayerBase.IDataAccessObject daoLaenderZuCL = getDataAccessObject("CheckListeZuLaender", true);
            IDataAccessLayerBase.IDataAccessObject daoProdukte = getDataAccessObject("ChecklisteZuProdukte", true);
            IDataAccessLayerBase.IDataAccessObject daoKontrollAlter = getDataAccessObject("CheckListeZuKontrollAlter", true);
            IDataAccessLayerBase.IDataAccessObject daoUberpruefungsMethode = getDataAccessObject("CheckListeZuUeberpruefungsMethode", true);
            IDataAccessLayerBase.IDataAccessObject daoChecklisteAbhaengigVon = getDataAccessObject("ChecklisteAbhaengigVon", true);
            IDataAccessLayerBase.IDataAccessObject daoKDL = getDataAccessObject("CheckListeZuKDL", true);
            IDataAccessLayerBase.IDataAccessObject daoScopeOrder = getDataAccessObject("ChecklisteZuScopeOrder", true);
            IDataAccessLayerBase.IDataAccessObject daoChecklistenkategorie = getDataAccessObject("ChecklisteZuChecklistenkategorie", true);
            IDataAccessLayerBase.IDataAccessObject daoCCluster = getDataAccessObject("ChecklisteCluster", true);
            
            try
            {
                BeginnTran();
                Guid pk_CheckListe = Guid.Empty;
                // Reading the current value of a deleted row throws
                // DeletedRowInaccessibleException. For a deleted row, the key is therefore taken
                // from the Original version.
                if (dtCheckListe.Rows[0].RowState != DataRowState.Deleted)
                    pk_CheckListe = (Guid)dtCheckListe.Rows[0]["PK_Checkliste"];
                else
                    pk_CheckListe = (Guid)dtCheckListe.Rows[0]["PK_Checkliste", DataRowVersion.Original];
                // Rows.Find needs a primary key on the ChecklisteTree table. When the checklist
                // has a node, its ProductEnableSettings value is copied to the node before the
                // save, again from the Original version for a deleted row.
                DataRow foundRow = objCheckListeTree == null ? null : objCheckListeTree.DsDaten.Tables["ChecklisteTree"].Rows.Find(pk_CheckListe);
                if (foundRow != null)
                    if (dtCheckListe.Rows[0].RowState != DataRowState.Deleted)
                        foundRow["ProductEnableSettings"] = dtCheckListe.Rows[0]["ProductEnableSettings"];
                    else
                        foundRow["ProductEnableSettings"] = dtCheckListe.Rows[0]["ProductEnableSettings", DataRowVersion.Original];
                // Texts are written first, then the checklist row, then each link table, all in
                // one transaction. An exception from any writer rolls back every write and is
                // rethrown.
                daoText.Update(DsCheckListe.Tables["CheckListeText"]);
                dao.Update(dtCheckListe);
                daoKontrollErg.Update(DsCheckListe.Tables["CheckListeZuKontrollErgebnis"]);
                daoBenchmark.Update(DsCheckListe.Tables["CheckListeBenchmark"]);
                DataTable dtKontrollArt = DsCheckListe.Tables["CheckListeZuKontrollArt"];
                // Runs when the setting HauptKontrollePflicht is any string other than "0". Rows
                // picked by the filter with JaNein 0 or no TimeStamp get JaNein = true. A matching
                // row that has JaNein 1 and a TimeStamp is left alone.
                if (EinstellungenProModul.SysEinstellungen["HauptKontrollePflicht"] != "0")
                {
                    DataRow[] drCheckListeZuKonArt = dtKontrollArt.Select("PK_KontrollArten = '00000000-0000-0000-0000-000000000000' and (JaNein = 0 or TimeStamp is null)");
                    for (int i = 0; i < drCheckListeZuKonArt.Length; i++)
                    {
                        drCheckListeZuKonArt[i].BeginEdit();
                        drCheckListeZuKonArt[i]["JaNein"] = true;
                        drCheckListeZuKonArt[i].EndEdit();
                    }
                }
                daoKontrollArt.Update(dtKontrollArt);
                daoGruppen.Update(DsCheckListe.Tables["CheckListeZuGruppe"]);
                daoLaenderZuCL.Update(DsCheckListe.Tables["CheckListeZuLaender"]);
                daoProdukte.Update(DsCheckListe.Tables["ChecklisteZuProdukte"]);
                daoKontrollAlter.Update(DsCheckListe.Tables["CheckListeZuKontrollAlter"]);
                daoUberpruefungsMethode.Update(DsCheckListe.Tables["CheckListeZuUeberpruefungsMethode"]);
                daoChecklisteAbhaengigVon.Update(DsCheckListe.Tables["ChecklisteAbhaengigVon"]);
                daoModusSichtbarkeit.Update(DsCheckListe.Tables["CheckListeZuModusSichtbarkeit"]);
                daoKDL.Update(DsCheckListe.Tables["CheckListeZuKDL"]);
                daoScopeOrder.Update(DsCheckListe.Tables["ChecklisteZuScopeOrder"]);
                daoChecklistenkategorie.Update(DsCheckListe.Tables["ChecklisteZuChecklistenkategorie"]);
                daoCCluster.Update(DsCheckListe.Tables["ChecklisteCluster"]);
                // AcceptChanges only runs after a successful commit. On failure the catch leaves
                // every pending change in DsCheckListe, so the same data can be saved again.
                CommitTran();
                DsCheckListe.AcceptChanges();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            // AcceptChanges has removed a deleted checklist row from the table, so this lookup by
            // FK_Leitfaden only runs while the checklist still exists.
            if (dtCheckListe.Rows.Count > 0)
            {
                IDataAccessLayerBase.IDataAccessObject daoChecklisteAbhaengigVonCheckKategorien
                    = getDataAccessObject("ChecklisteAbhaengigVonCheckKategorien");
                DataTable dtChecklisteAbhaengigVonCheckKategorien
                    = daoChecklisteAbhaengigVonCheckKategorien.GetDaten(dtCheckListe.Rows[0]["FK_Leitfaden"].ToString());
            }

        }
        /// <summary>
        /// LeitfadenSprache lesen
        /// param[0]: PK_Leitfaden
        /// </summary>
        public void GetLeitfadenSprachen(Guid PK_Leitfaden)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LeitfadenSprache");
            // Sprache, Sprache1 and Sprache2 are only cleared when the lookup tables exist already. The new
            // rows are then merged in by table name.
            if (DsMetaDaten.Tables.Contains("Sprache"))
            {
                DsMetaDaten.Tables["Sprache"].Clear();
                DsMetaDaten.Tables["Sprache1"].Clear();
                DsMetaDaten.Tables["Sprache2"].Clear();
            }
            // The key is passed as text together with "0". Each Copy is renamed and merged on its
            // own, which leaves three tables with the same rows: Sprache, Sprache1 and Sprache2.
            DataTable dtText = dao.GetDaten(new string[] { PK_Leitfaden.ToString(), "0" });
            dtText.TableName = "Sprache";
            DsMetaDaten.Merge(dtText);
            dtText = dtText.Copy();
            dtText.TableName = "Sprache1";
            DsMetaDaten.Merge(dtText);
            dtText = dtText.Copy();
            dtText.TableName = "Sprache2";
            DsMetaDaten.Merge(dtText);
        }

        /// <summary>
        /// Lesen einer Definierten Checkliste
        /// param[0] =PK_Checkliste
        /// </summary>
        public void GetDatenCheckListe(string[] param, string WorkLanguage)
        {   
            
            // param[0] is the checklist key and param[1] the text key. Clear drops all rows but
            // keeps the tables and columns, and Relations.Clear removes the relations between
            // them.
            DsCheckListe.Clear();
            DsCheckListe.Relations.Clear();
            IDataAccessLayerBase.IDataAccessObject daoKontrollErg
                = getDataAccessObject("CheckListeZuKontrollErgebnis");
            daoKontrollErg.Sprache = this.Sprache;
            daoKontrollErg.User = this.User;
            IDataAccessLayerBase.IDataAccessObject daoKontrollErgZug 
                = getDataAccessObject("CheckListeZuKontrollErgebnisZugeordnet");
            daoKontrollErgZug.Sprache = this.Sprache;
            daoKontrollErgZug.User = this.User;
            IDataAccessLayerBase.IDataAccessObject daoBenchmark 
                = getDataAccessObject("CheckListeBenchmark");
            daoBenchmark.Sprache = this.Sprache;
            daoBenchmark.User = this.User;
            IDataAccessLayerBase.IDataAccessObject daoCLZuKontrollArt = getDataAccessObject("CheckListeZuKontrollArt");
            IDataAccessLayerBase.IDataAccessObject daoCLZuGruppe = getDataAccessObject("CheckListeZuGruppe");
            IDataAccessLayerBase.IDataAccessObject daoModusSichtbarkeit = getDataAccessObject("CheckListeZuModusSichtbarkeit");
            IDataAccessLayerBase.IDataAccessObject daoCLZuLaender = getDataAccessObject("CheckListeZuLaender");
            IDataAccessLayerBase.IDataAccessObject daoProdukt = getDataAccessObject("ChecklisteZuProdukte");
            IDataAccessLayerBase.IDataAccessObject daoCLZuKontrollAlter = getDataAccessObject("CheckListeZuKontrollAlter");
            IDataAccessLayerBase.IDataAccessObject daoUberpruefungsMethode = getDataAccessObject("CheckListeZuUeberpruefungsMethode");
            IDataAccessLayerBase.IDataAccessObject daoKDL = getDataAccessObject("CheckListeZuKDL");
            IDataAccessLayerBase.IDataAccessObject daoScopeOrder = getDataAccessObject("ChecklisteZuScopeOrder");
            IDataAccessLayerBase.IDataAccessObject daoChecklistenkategorie = getDataAccessObject("ChecklisteZuChecklistenkategorie");
            IDataAccessLayerBase.IDataAccessObject daoCCluster = getDataAccessObject("ChecklisteCluster");
            // _data carries only the checklist key. The reader for assigned results and the
            // benchmark reader get the whole param array, text key included.
            string[] _data = new string[] { param[0] };
            // An empty first key becomes Guid.Empty, which GetDatenChecklisteAbhaengigVon passes
            // on as null. Any other value must parse as a GUID.
            Guid fkChecklsite = string.IsNullOrEmpty(param[0]) ? Guid.Empty : new Guid(param[0]);

            DataTable dtCheckListe = getDataAccessObject(_CheckListe).GetDaten(_data);
            DsCheckListe.Merge(dtCheckListe);
            dtCheckListe.Columns["BetragsCheckpunkt"].DefaultValue = 0;
            dtCheckListe.Columns["UebMethodePflicht"].DefaultValue = false;
            dtCheckListe.Columns["StandardPunkte"].DefaultValue = true;
            dtCheckListe.Columns["AbhaengigVonOverride"].DefaultValue = false;
            dtCheckListe.Columns["ApplyPreaudit"].DefaultValue = true;
            dtCheckListe.Columns["CustomFieldWithResults"].DefaultValue = false;
            dtCheckListe.Columns["Multiplier"].DefaultValue = false;
            Guid fk_checkListeAbhaengigVon = Guid.Empty;
            // The master checklist key is read only when a checklist row exists and the column is
            // not DBNull. Otherwise Guid.Empty is kept and passed on.
            if (dtCheckListe.Rows.Count > 0 && dtCheckListe.Rows[0]["FK_Checkliste_AbhaengigVon"] != DBNull.Value)
                fk_checkListeAbhaengigVon = dtCheckListe.Rows[0].Field<Guid>("FK_Checkliste_AbhaengigVon");
           
            // The text helper loads param[1] in the session language _Sprache. The result reader
            // below uses WorkLanguage instead.
            objCheckListeText.GetDaten(param[1], _Sprache);
            DsCheckListe.Merge(objCheckListeText.DsDaten);

            DsCheckListe.Merge(daoKontrollErg.GetDaten(param[0], WorkLanguage));
            DsCheckListe.Merge(daoKontrollErgZug.GetDaten(param));
            DsCheckListe.Merge(daoBenchmark.GetDaten(param));
            DsCheckListe.Merge(daoCLZuKontrollArt.GetDaten(_data));
            DsCheckListe.Merge(daoCLZuGruppe.GetDaten(_data));
            DsCheckListe.Merge(daoModusSichtbarkeit.GetDaten(_data));
            DsCheckListe.Merge(daoCLZuLaender.GetDaten(_data));
            DataTable dtCLZuProdukte = daoProdukt.GetDaten(_data);
            DsCheckListe.Merge(dtCLZuProdukte);
            // New product link rows take param[0] as FK_Checkliste by default, so callers adding
            // such rows need not set it.
            DsCheckListe.Tables[dtCLZuProdukte.TableName].Columns["FK_Checkliste"].DefaultValue = param[0];
            DsCheckListe.Merge(daoCLZuKontrollAlter.GetDaten(_data));
            DsCheckListe.Merge(daoUberpruefungsMethode.GetDaten(_data));
            DsCheckListe.Merge(daoKDL.GetDaten(_data));
            DsCheckListe.Merge(daoScopeOrder.GetDaten(_data));
            // Fills ChecklisteAbhaengigVon in DsCheckListe and merges the master checklist's
            // results as CheckListeZuKontrollErgebnis_AbhaengigVon.
            GetDatenChecklisteAbhaengigVon(DsCheckListe, fkChecklsite, fk_checkListeAbhaengigVon);
            DsCheckListe.Merge(daoChecklistenkategorie.GetDaten(_data));
            DsCheckListe.Merge(daoCCluster.GetDaten(_data));
            // This also accepts the FK_ChecklisteMaster rewrites and the placeholder row made by
            // GetDatenChecklisteAbhaengigVon. Right after a load, none of them count as pending
            // changes.
            DsCheckListe.AcceptChanges();
        }

        /// <summary>
        /// Returns the ChecklisteAbhaengigVon table that now lives in ds, filled for the given
        /// checklist and master.
        /// </summary>
        public DataTable GetDatenChecklisteAbhaengigVon(DataSet ds, Guid fk_Checklsite, Guid fk_Checkliste_AbhaengigVon)
        {
            IDataAccessLayerBase.IDataAccessObject daoCLAbhaengigVon = getDataAccessObject("ChecklisteAbhaengigVon");
            // An empty key is passed to the reader as null, not as the text of Guid.Empty.
            DataTable dtCL = daoCLAbhaengigVon.GetDaten(
                fk_Checklsite == Guid.Empty ? null : fk_Checklsite.ToString(), 
                fk_Checkliste_AbhaengigVon == Guid.Empty ? null : fk_Checkliste_AbhaengigVon.ToString());

            DataTable dtCheckListe = ds.Tables["ChecklisteAbhaengigVon"];
            // An existing table is reused: its rows are cleared, the new rows merged in, and the
            // fetched table disposed, so code holding that table sees the new rows. On the first
            // call the fetched table itself is added and RegisterAutoSetPK is run for it.
            if (dtCheckListe != null)
            {
                dtCheckListe.Clear();
                dtCheckListe.Merge(dtCL);
                dtCL.Dispose();
                dtCL = dtCheckListe;
            }
            else
            {
                ds.Tables.Add(dtCL);
                RegisterAutoSetPK(dtCL);
            }

            // New rows default to the current and the master checklist keys.
            dtCL.Columns["FK_Checkliste"].DefaultValue = fk_Checklsite;
            dtCL.Columns["FK_ChecklisteMaster"].DefaultValue = fk_Checkliste_AbhaengigVon;

            //ändert augenscheinlich abhängige Kontrollergebnisse, so dass sie auf die richtige MasterCheckliste verweisen
            for (int i = 0; i < dtCL.Rows.Count; i++)
            {
                // Every row is pointed at the given master, and each row needs a Guid in
                // FK_ChecklisteMaster for the cast. Example: a row loaded with master A, while B
                // is passed, gets B. With Guid.Empty passed, every row gets Guid.Empty.
                if ((Guid)dtCL.Rows[i]["FK_ChecklisteMaster"] != fk_Checkliste_AbhaengigVon)
                    dtCL.Rows[i]["FK_ChecklisteMaster"] = fk_Checkliste_AbhaengigVon;
            }

            // Only when both keys are set, and only if no such row exists yet, a row is added with
            // FK_StKontrollErgebnis -1, text "---", JaNein true and AktiviertFrage false. Repeated
            // loads therefore add it once.
            if (fk_Checklsite != Guid.Empty && fk_Checkliste_AbhaengigVon != Guid.Empty)
            {
                DataRow[] dr = dtCL.Select("FK_StKontrollErgebnis = -1");
                if (dr.Length == 0)
                {
                    DataRow drNew = dtCL.NewRow();
                    drNew["JaNein"] = true;
                    drNew["FK_StKontrollErgebnis"] = -1;
                    drNew["KontrollErgebnis"] = "---";
                    drNew["AktiviertFrage"] = false;
                    dtCL.Rows.Add(drNew);
                }

            }
            //Werden die Masterkontrollergebnisse gelesen ..............
            IDataAccessLayerBase.IDataAccessObject daoKontrollErg
                = getDataAccessObject("CheckListeZuKontrollErgebnis");
            daoKontrollErg.Sprache = this.Sprache;
            daoKontrollErg.User = this.User;
            // The master's results are read in User.Sprache, not this.Sprache. They are merged
            // into DsCheckListe even when another DataSet was passed as ds.
            DataTable dtCLZKE = daoKontrollErg.GetDaten(fk_Checkliste_AbhaengigVon.ToString(), Midetec.eCLib.User.Sprache);
            dtCLZKE.TableName = "CheckListeZuKontrollErgebnis_AbhaengigVon";
            DsCheckListe.Merge(dtCLZKE);
            //...............
            return dtCL;
        }
        /// <summary>
        /// Lesen der Hinweistexte und KontrollErgebnisseZuCheckliste
        /// param[0] = PK_Checkliste
        /// </summary>
        public void GetDatenCheckListeHinweisTexte(string FK_Checkliste, string WorkLanguage)
        {
            // Does nothing when either argument is null or empty. Otherwise the results are
            // fetched into a local set first, so a failing read leaves the current rows untouched.
            if (FK_Checkliste != null && FK_Checkliste != string.Empty
                && WorkLanguage != null && WorkLanguage != string.Empty)
            {
                DataSet dsLoc = new DataSet();
                IDataAccessLayerBase.IDataAccessObject daoKontrollErg
                    = getDataAccessObject("CheckListeZuKontrollErgebnis");
                daoKontrollErg.Sprache = this.Sprache;
                daoKontrollErg.User = this.User;
                dsLoc.Tables.Add(daoKontrollErg.GetDaten(FK_Checkliste, WorkLanguage));

                // The old result rows are dropped before the merge, so rows missing from the new
                // read do not stay behind.
                if (DsCheckListe.Tables.Contains("CheckListeZuKontrollErgebnis"))
                    DsCheckListe.Tables["CheckListeZuKontrollErgebnis"].Clear();

                DsCheckListe.Merge(dsLoc);
                // Accepts all of DsCheckListe, so other edits not yet saved stop counting as
                // changes as well.
                DsCheckListe.AcceptChanges();
            }
        }

        public void RemoveChecklisteKontrollErgebnis(bool neutraleAbweichungBelassen)
        {
            // Turns JaNein off on every result row of DsCheckListe. With
            // neutraleAbweichungBelassen, rows whose FK_KontrollErgebnis is -2 keep their value.
            // That column is read as int, so it must not be DBNull. The edits stay pending until
            // Update.
            foreach (DataRow dr in DsCheckListe.Tables["CheckListeZuKontrollErgebnis"].Rows)
            {
                if (neutraleAbweichungBelassen)
                    if (dr.Field<int>("FK_KontrollErgebnis") == -2)
                        continue;
                if ((Boolean)dr["JaNein"]) dr["JaNein"] = false;
            }
        }

        public void SetErgebnisseCustomField(bool enableErgebnis)
        {
            // Rows with FK_KontrollErgebnis -2 are switched on, and other switched-on rows off.
            // Then any row with NeinFlag or JaFlag takes enableErgebnis, which overrides the first
            // step. Example: a JaFlag row with JaNein true ends with enableErgebnis, and a -2 row
            // without flags ends true.
            foreach (DataRow dr in DsCheckListe.Tables["CheckListeZuKontrollErgebnis"].Rows)
            {
                if (dr.Field<int>("FK_KontrollErgebnis") == -2)
                    dr.SetFieldI("JaNein", true, true);
                else if ((Boolean)dr["JaNein"])
                    dr.SetFieldI("JaNein", false, true);

                // The flags are converted from their text form, so they must read as True or
                // False. DBNull gives an empty string, and Convert.ToBoolean throws
                // FormatException on it.
                if (Convert.ToBoolean(dr["NeinFlag"].ToString())
                    || Convert.ToBoolean(dr["JaFlag"].ToString()))
                {
                    dr.SetFieldI("JaNein", enableErgebnis, true);
                }
            }
        }

        public void AddCheckPunkt(string pk_CheckListeText, string art, string fk_Leitfaden, string fk_Vorgaenger
            , string eintragIndex, string fk_kriterienart)
        {
            // A count difference of zero or less means that DsCheckListe holds no schema of its own yet. The empty
            // key loads the empty tables once.
            if (DsCheckListe.Tables.Count  - DsMetaDaten.Tables.Count  <= 0)
            {
                GetDatenCheckListe(new string[] { LeerGuid, LeerGuid }, Sprache);
            }
            else //liegen bereits daten vor ... sollte aber nie vorkommen, nur sicherheitshalber
            {
                DsCheckListe.Clear();
            }
            DataTable dt = DsCheckListe.Tables[_CheckListe];
            // LeerGuid as text key creates a new text of kind art in _Sprache and uses its key.
            // Any other key loads that existing text.
            if (pk_CheckListeText == LeerGuid)
            { 
                pk_CheckListeText = objCheckListeText.NeuerCheckListenText(art, _Sprache);
            }
            else
            {   
                objCheckListeText.GetDaten(pk_CheckListeText, _Sprache);
            }

            // The text row is merged before the checklist row is added, so Update writes text and
            // checklist in one transaction.
            DsCheckListe.Merge(objCheckListeText.DsDaten.Tables[0]);
            // The same new key becomes both PK_CheckListe and ID_CheckListe.
            string Pk_CheckPunkt = System.Guid.NewGuid().ToString();
            DataRow drNew = dt.NewRow();
            drNew["PK_CheckListe"] = new Guid(Pk_CheckPunkt);
            drNew["ID_CheckListe"] = new Guid(Pk_CheckPunkt);
            drNew["FK_Leitfaden"] = new Guid(fk_Leitfaden);
            drNew["FK_User"] = new Guid(User);
            drNew["FK_Vorgaenger"] = new Guid(fk_Vorgaenger);
            drNew["FK_CheckListeText"] = new Guid(pk_CheckListeText);
            // Several of these start values match the column defaults that GetDatenCheckListe
            // sets, for example BetragsCheckpunkt 0, StandardPunkte true and ApplyPreaudit true.
            // The Alle columns start at 1.
            drNew["EingabePflicht"] = 0;
            drNew["EintragIndex"] = eintragIndex;
            
            drNew["GruppeRelevant"] = 0;
            drNew["AlleLaender"] = 1;
            drNew["AlleProdukte"] = 1;
            drNew["AlleKontrollAlter"] = 1;
            drNew["AlleTiere"] = 1;
            drNew["AlleKulturen"] = 1;
            drNew["isAbhaengig"] = false;
            drNew["hasAbhaengige"] = false;
            drNew["StandardPunkte"] = true;
            drNew["AbhaengigVonCheckpunkt"] = string.Empty;
            drNew["ScopeSelectionEnabled"] = false;
            drNew["UseProducts"] = true;
            drNew["UseProductsInspectionOrder"] = false;
            drNew["ApplyPreAudit"] = true;
            drNew["CustomFieldWithResults"] = false;
            drNew["AbhaengigVonOverride"] = false;
            drNew["UebMethodePflicht"] = false;
            drNew["BetragsCheckpunkt"] = 0;
            drNew["Multiplier"] = false;

            //--Hindernisplanung/Finanzplanung
            if (fk_kriterienart != "" && art == Convert.ToString((int)CheckPunktArt.CheckPunkt))
                drNew["FK_Kriterienart"] = fk_kriterienart;
            //--

            dt.Rows.Add(drNew);
            // Update reads Rows[0] of the checklist table, which is the new row when that table
            // was empty before it was added. After the save, GetDatenCheckListe reloads the set by
            // the new point and text keys.
            Update();
            GetDatenCheckListe(new string[] { Pk_CheckPunkt, pk_CheckListeText }, Sprache);

            // Table lookup in a DataSet falls back to a case-insensitive match when only one table
            // fits, so "ChecklisteText" finds the CheckListeText table.
            string bezeichnung = DsCheckListe.Tables["ChecklisteText"].Rows[0]["Bezeichnung"].ToString();
            AddCheckPunktZuTree(fk_Leitfaden, art, bezeichnung);

            // After the reload, result rows with NeinFlag or JaFlag get JaNein = true. These edits
            // stay pending in DsCheckListe until the next Update.
            foreach (DataRow dr in DsCheckListe.Tables["CheckListeZuKontrollErgebnis"].Rows)
            {
                if (Convert.ToBoolean(dr["NeinFlag"].ToString())
                    || Convert.ToBoolean(dr["JaFlag"].ToString()))
                {
                    dr["JaNein"] = true;
                }
            }
        }

        public void AddCheckPunktUebernahme(string pk_CheckListe, string fk_Leitfaden, string fk_Vorgaenger, string eintragIndex)
        { 
            //--wird im Leitfaden benutzt, wenn ein ChecklistenPunkt aus einen anderen LF übernommen wird
            Guid Pk_CheckPunkt = Midetec.Core.GuidEx.NewCombGuid();

            // An empty predecessor, or one equal to Guid.Empty as text, is replaced by the
            // Leitfaden key.
            if (string.IsNullOrEmpty(fk_Vorgaenger) || fk_Vorgaenger == Guid.Empty.ToString())
                fk_Vorgaenger = fk_Leitfaden;

            DataTable dt = DsCheckListe.Tables[_CheckListe];
            DataRow drNew = dt.NewRow();
            drNew["PK_CheckListe"] = Pk_CheckPunkt;  
            drNew["ID_CheckListe"] = Pk_CheckPunkt;  
            drNew["FK_Leitfaden"] = new Guid(fk_Leitfaden);
            drNew["FK_User"] = new Guid(User);
            drNew["FK_Vorgaenger"] = new Guid(fk_Vorgaenger);
            // The text key comes from the first column of the first loaded text row. With no text
            // rows, a new comb GUID is used, and the set holds no text row for it.
            if (DsCheckListe.Tables["CheckListeText"].Rows.Count == 0)
                drNew["FK_CheckListeText"] = Midetec.Core.GuidEx.NewCombGuid();
            else
                drNew["FK_CheckListeText"] = new Guid(DsCheckListe.Tables["CheckListeText"].Rows[0][0].ToString());
            drNew["EintragIndex"] = eintragIndex;
            drNew["EingabePflicht"] = 0;
            drNew["FK_CheckListeVorlage"] = new Guid(pk_CheckListe);
            drNew["GruppeRelevant"] = 0;
            dt.Rows.Add(drNew);
            // Update uses Rows[0] of the checklist table for the key and tree lookup, and writes
            // the text and link tables as they are loaded now.
            Update();
        }

        private void AddCheckPunktZuTree(string fk_Leitfaden, string art, string bezeichnung)
        {
            if (objCheckListeTree == null)
                return;
            DataTable dt = objCheckListeTree.DtChecklisteTree;
            DataRow drNew = dt.NewRow();
            // The node is built from the last row of the checklist table. After the reload in
            // AddCheckPunkt, that is the new point.
            DataRow dr = DsCheckListe.Tables[_CheckListe].Rows[DsCheckListe.Tables[_CheckListe].Rows.Count - 1];
            drNew["PK_CheckListe"] = new Guid(dr["PK_CheckListe"].ToString());
            drNew["FK_Leitfaden"] = new Guid(dr["FK_Leitfaden"].ToString());
            drNew["FK_Vorgaenger"] = new Guid(dr["FK_Vorgaenger"].ToString());
            drNew["FK_CheckListeText"] = new Guid(dr["FK_CheckListeText"].ToString());
            drNew["Bezeichnung"] = bezeichnung;
            drNew["Art"] = art;
            drNew["EintragIndex"] = dr["EintragIndex"].ToString();
            drNew["IsTranslation"] = false;
            dt.Rows.Add(drNew);
            // Accepting the tree set keeps the new node from showing as a pending insert.
            objCheckListeTree.DsDaten.AcceptChanges();
        }


        public void ChangeCheckListe(string pk_checkliste, string pk_CheckListeText)
        {
            // Unlike the Add methods, the text is loaded without passing _Sprache.
            objCheckListeText.GetDaten(pk_CheckListeText);
            DsCheckListe.Merge(objCheckListeText.DsDaten.Tables[0]);
            // Tables[0] is the first table in DsCheckListe, the checklist table after
            // GetDatenCheckListe. Its first row is pointed at the new text, then saved and
            // reloaded with that text.
            DsCheckListe.Tables[0].Rows[0]["FK_CheckListeText"] = new Guid(pk_CheckListeText);
            Update();
            GetDatenCheckListe(new string[] { pk_checkliste, pk_CheckListeText }, Sprache);
        }


        #region CheckListeZuKriterienart
        /// <summary>
        /// Lesen der Kriterienzuord. mittels PK_Leitfaden
        /// </summary>
        public void GetKriterienArt(string pk_leitfaden)
        {
            // Stores the key for later GetMetaDaten calls and replaces the rows of
            // hilKriterienArtLf. That table must already exist in DsMetaDaten, and GetMetaDaten
            // only creates it when a Leitfaden key was set.
            Pk_Leitfaden = pk_leitfaden;
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Kriterienart");
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            DataTable dtKriterienartLf = dao.GetDaten(Pk_Leitfaden);
            dtKriterienartLf.TableName = "hilKriterienArtLf";
            DsMetaDaten.Tables["hilKriterienArtLf"].Clear();
            DsMetaDaten.Merge(dtKriterienartLf);
        }


        #endregion Kriterienart

        /// <summary>
        /// Benchmark-Checkliste von CheckListe verzeigern
        /// </summary>
        public void AddCheckListeBenchmark(string fk_Checkliste, string fk_CheckListeZugeordnet, string codeGes, string bezeichnung, string leitfaden)
        {
            // An empty target key adds nothing. Otherwise the row is only added to DsCheckListe
            // and is written by the next Update through the CheckListeBenchmark writer.
            if (fk_CheckListeZugeordnet == "")
                return;
            DataTable dtBenchGartn = DsCheckListe.Tables["ChecklisteBenchmark"];
            DataRow dr = dtBenchGartn.NewRow();
            dr["PK_CheckListeBenchmark"] = Guid.NewGuid();
            dr["FK_CheckListe"] = new Guid(fk_Checkliste);
            dr["FK_CheckListeZugeordnet"] = new Guid(fk_CheckListeZugeordnet);
            dr["CodeGes"] = codeGes;
            dr["Bezeichnung"] = bezeichnung;
            dr["Leitfaden"] = leitfaden;
            dr["FK_User"] = new Guid(User);
            dtBenchGartn.Rows.Add(dr);
        }

        //---fehlende CheckListeZuAbweichung
        public void DeleteAbweichungen(Tuple<Guid, Guid>[] PK_CheckListeZuAbweichung)
        {
            // The first pair replaces the deviation set and each later pair is merged into it.
            // Example: three pairs mean one clear-and-load followed by two merges. The loaded rows
            // are then all marked deleted and saved in one transaction.
            bool first = true;
            foreach (Tuple<Guid, Guid> fields in PK_CheckListeZuAbweichung)
            {
                GetDatenCheckListeZuAbweichung(new string[] { fields.Item1.ToString(), fields.Item2.ToString() }, !first);
                first = false;
            }
            // With an empty array nothing is loaded, so the loop works on whatever the deviation
            // table already holds.
            foreach (DataRow dr in _dsCheckListeZuAbweichung.Tables["CheckListeZuAbweichung"].Rows)
            {
                dr.Delete();
            }
            UpdateCheckListeZuAbweichung();
        }

        /// <summary>
        /// param[0] is the deviation key and param[1] the text key. With merge false the set is
        /// cleared first. With true, the new rows are added to those already loaded.
        /// </summary>
        public void GetDatenCheckListeZuAbweichung(string[] param, bool merge = false)
        {
            DataSet dsTemp = new DataSet();
           try
            {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("CheckListeZuAbweichung");
            dsTemp.Tables.Add(dao.GetDaten(param[0]));

            objCheckListeText.GetDaten(param[1], _Sprache);
            // The helper's text table is renamed CheckListeText1, so the merge fills the table
            // that UpdateCheckListeZuAbweichung writes.
            objCheckListeText.DsDaten.Tables["CheckListeText"].TableName = "CheckListeText1";
            dsTemp.Merge(objCheckListeText.DsDaten.Tables["CheckListeText1"]);
            IDataAccessLayerBase.IDataAccessObject daoText = getDataAccessObject("ChecklisteTextSprache");
            daoText.Sprache = this.Sprache;
            daoText.User = this.User;
            dsTemp.Tables.Add(daoText.GetDaten(param[1]));
            IDataAccessLayerBase.IDataAccessObject daoHilED 
                = getDataAccessObject("KontrollErgebnisZuAbweichung");
            daoHilED.Sprache = this.Sprache;
            daoHilED.User = this.User;
            // The set is only cleared once all three reads have succeeded, so a failing read
            // leaves the earlier rows in place.
            if (!merge)
                _dsCheckListeZuAbweichung.Clear();
            _dsCheckListeZuAbweichung.Merge(dsTemp);

            // When a deviation was found, the result lookup in DsMetaDaten is replaced with the
            // results of its checklist. Otherwise the lookup keeps its earlier rows.
            if (dsTemp.Tables[0].Rows.Count > 0)
            {
                DataTable dtHilED = daoHilED.GetDaten(dsTemp.Tables[0].Rows[0]["FK_Checkliste"].ToString());
                dtHilED.TableName = "hilKontrollErgebnisZuAbweichung";
                DsMetaDaten.Tables["hilKontrollErgebnisZuAbweichung"].Clear();
                DsMetaDaten.Merge(dtHilED);
            }

            
            // Accepting marks the loaded rows as unchanged, so only later edits are written.
            _dsCheckListeZuAbweichung.AcceptChanges();
            }
            catch
            {
                throw;
            }
        }

        public void UpdateCheckListeZuAbweichung()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("CheckListeZuAbweichung", true);
                IDataAccessLayerBase.IDataAccessObject daoText = getDataAccessObject("CheckListeText", true);
                // Texts first, then deviations, in one transaction. Any failure rolls back both
                // and is rethrown. This method does not call AcceptChanges, so after success the
                // rows still count as changed until a reload.
                BeginnTran();
                daoText.Update(DsCheckListeZuAbweichung.Tables["CheckListeText1"]);
                dao.Update(DsCheckListeZuAbweichung.Tables["CheckListeZuAbweichung"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void AddAbweichung(string pk_CheckListeText, string art, string fk_CheckListe, string eintragIndex,
            string fk_leitfaden)
        {
            string fk_kontrollErgebnis = "";
            int imgIndex = 0;
            IDataAccessLayerBase.IDataAccessObject daoKontrollerg
                = getDataAccessObject("KontrollErgebnisZuAbweichung");
            daoKontrollerg.Sprache = this.Sprache;
            daoKontrollerg.User = this.User;
            // The default result is the first row with NeinFlag set, else the first row. Example:
            // rows A (no NeinFlag, ImageIndex 2) and B (NeinFlag, ImageIndex 5) give B and 5;
            // without B you get A and 2. With no rows, the key stays empty and the image index
            // stays 0.
            DataTable dt = daoKontrollerg.GetDaten(fk_CheckListe);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (Convert.ToBoolean(dr["NeinFlag"]))
                    {
                        fk_kontrollErgebnis = dr["PK_CheckListeZuKontrollErgebnis"].ToString();
                        imgIndex = Convert.ToInt16(dr["ImageIndex"].ToString());
                        break;
                    }
                }
                if (fk_kontrollErgebnis == "")
                {
                    imgIndex = Convert.ToInt16(dt.Rows[0]["ImageIndex"].ToString());
                    fk_kontrollErgebnis = dt.Rows[0]["PK_CheckListeZuKontrollErgebnis"].ToString();
                }
            }
            // Same check as in AddCheckPunkt. Example: 0 tables here against 20 lookup tables
            // gives -20, so the schema is loaded with LeerGuid as deviation key and the checklist
            // key as text key.
            if (DsCheckListeZuAbweichung.Tables.Count - DsMetaDaten.Tables.Count <= 0)
            {
                GetDatenCheckListeZuAbweichung(new string[] { LeerGuid, fk_CheckListe }, false);
            }
            else //liegen bereits daten vor ... sollte aber nie vorkommen, nur sicherheitshalber
            {
                DsCheckListeZuAbweichung.Clear();
            }

            DataTable dtCLAbw = DsCheckListeZuAbweichung.Tables["CheckListeZuAbweichung"];
            if (pk_CheckListeText == LeerGuid)
            {
                pk_CheckListeText = objCheckListeText.NeuerCheckListenText(art, _Sprache);
            }
            else
            {

                objCheckListeText.GetDaten(pk_CheckListeText, _Sprache);
            }

            // Clear drops the loaded rows without marking them deleted, so the save below writes
            // only the new deviation and its text.
            if (DsCheckListeZuAbweichung.Tables.Count > 0) DsCheckListeZuAbweichung.Tables[0].Clear();

            DsCheckListeZuAbweichung.Merge(objCheckListeText.DsDaten.Tables[0]);
            // Find needs a primary key on the text table and the key must be present.
            // ID_CheckListeText of that row becomes the ID of the new deviation.
            DataRow dr2 = objCheckListeText.DsDaten.Tables[0].Rows.Find(pk_CheckListeText);
            string pk_checkListeZuAbweichung = System.Guid.NewGuid().ToString();

            DataRow drNew = dtCLAbw.NewRow();
            drNew["PK_CheckListeZuAbweichung"] = new Guid(pk_checkListeZuAbweichung);
            drNew["ID_CheckListeZuAbweichung"] = dr2["ID_CheckListeText"];
            drNew["FK_CheckListe"] = new Guid(fk_CheckListe);
            drNew["FK_CheckListeText"] = new Guid(pk_CheckListeText);
            // When no result was found, FK_KontrollErgebnis is stored as DBNull.
            if (fk_kontrollErgebnis == "")
                drNew["FK_KontrollErgebnis"] = System.DBNull.Value;
            else
                drNew["FK_KontrollErgebnis"] = new Guid(fk_kontrollErgebnis);

            drNew["EintragIndex"] = eintragIndex;
            drNew["EingabePflicht"] = 0;
            drNew["FK_User"] = new Guid(User);
            dtCLAbw.Rows.Add(drNew);
            UpdateCheckListeZuAbweichung();
            // Reloads by the new key. Tables[1] is then the CheckListeText1 table, whose first row
            // gives the node label.
            GetDatenCheckListeZuAbweichung(new string[] { pk_checkListeZuAbweichung, pk_CheckListeText }, false);
            string bezeichnung = DsCheckListeZuAbweichung.Tables[1].Rows[0]["Bezeichnung"].ToString();
            AddAbweichungZuTree(fk_CheckListe, art, bezeichnung, imgIndex);
        }

        /// <summary>
        /// Appends a node to the tree set's second table for the last deviation row. The node's
        /// predecessor is the deviation's checklist, and Image takes the given image index.
        /// </summary>
        private void AddAbweichungZuTree(string fk_Leitfaden, string art, string bezeichnung, int imageIndex)
        {
            if (objCheckListeTree == null)
                return;
            DataTable dt = objCheckListeTree.DsDaten.Tables[1];
            DataRow drNew = dt.NewRow();
            DataRow dr = DsCheckListeZuAbweichung.Tables["CheckListeZuAbweichung"].Rows[DsCheckListeZuAbweichung.Tables["CheckListeZuAbweichung"].Rows.Count - 1];
            drNew["PK_CheckListe"] = new Guid(dr["PK_CheckListeZuAbweichung"].ToString());
            drNew["FK_Leitfaden"] = new Guid(fk_Leitfaden);
            drNew["FK_Vorgaenger"] = new Guid(dr["FK_CheckListe"].ToString());
            drNew["FK_CheckListeText"] = new Guid(dr["FK_CheckListeText"].ToString());
            drNew["Bezeichnung"] = bezeichnung;
            drNew["Art"] = art;
            drNew["EintragIndex"] = dr["EintragIndex"].ToString();
            drNew["Image"] = imageIndex;
            dt.Rows.Add(drNew);
            objCheckListeTree.DsDaten.AcceptChanges();
        }

        public void ChangeCheckAbweichung(string pk_CheckListeZuAbweichung, string pk_CheckListeText)
        {
            // The text is loaded without _Sprache, its row is merged, and the first row of the
            // first table is pointed at it. The result is then saved and reloaded.
            objCheckListeText.GetDaten(pk_CheckListeText);
            DsCheckListeZuAbweichung.Merge(objCheckListeText.DsDaten.Tables[0]);
            DsCheckListeZuAbweichung.Tables[0].Rows[0]["FK_CheckListeText"] = new Guid(pk_CheckListeText);
            UpdateCheckListeZuAbweichung();
            GetDatenCheckListeZuAbweichung(new string[] { pk_CheckListeZuAbweichung, pk_CheckListeText }, false);
        }

        public void GetDatenCheckListeZuAbweichungMassnahme(string[] param)
        {

            // dsTemp is disposed at the end. Merge copies its rows into the member set, so they
            // live on there.
            using (DataSet dsTemp = new DataSet())
            {
                IDataAccessLayerBase.IDataAccessObject dao 
                    = getDataAccessObject("CheckListeZuAbweichungMassnahme");
                // The measure reader gets the whole param array. The conformation method and
                // country readers get only param[0].
                dsTemp.Tables.Add(dao.GetDaten(param));

                objCheckListeText.GetDaten(param[1], _Sprache);
                objCheckListeText.DsDaten.Tables["CheckListeText"].TableName = "CheckListeText2";
                dsTemp.Merge(objCheckListeText.DsDaten.Tables["CheckListeText2"]);
                IDataAccessLayerBase.IDataAccessObject daoText = getDataAccessObject("ChecklisteTextSprache");
                daoText.Sprache = this.Sprache;
                daoText.User = this.User;
                dsTemp.Tables.Add(daoText.GetDaten(param[1]));

                if (dsTemp.Tables["CheckListeZuAbweichungMassnahme"].Rows.Count > 0)
                {
                    // The sanction level lists are filtered to the model of the first loaded
                    // measure. With no measure, the previous filter stays.
                    FilterSanktionsStufen(Convert.ToString(dsTemp.Tables["CheckListeZuAbweichungMassnahme"].Rows[0]["FK_SanktionsStufenModell"]));
                }

                IDataAccessLayerBase.IDataAccessObject daoConformationMethod
                    = getDataAccessObject("CheckListeZuAbweichungZuMassnahmeZuConformationMethod");

                dsTemp.Merge(daoConformationMethod.GetDaten(param[0]));

                // The member set is only cleared after every read above has succeeded, so a
                // failing read leaves the previous data in place.
                _dsCheckListeZuAbweichungMassnahme.Clear();
                _dsCheckListeZuAbweichungMassnahme.Relations.Clear();
                _dsCheckListeZuAbweichungMassnahme.Merge(dsTemp);

                IDataAccessLayerBase.IDataAccessObject daoMassnahmeZuLaender = getDataAccessObject("CheckListeZuAbweichungZuMassnahmeZuLaender");
                _dsCheckListeZuAbweichungMassnahme.Merge(daoMassnahmeZuLaender.GetDaten(param[0]));

                _dsCheckListeZuAbweichungMassnahme.AcceptChanges();
            }     
        }

        public void UpdateCheckListeZuAbweichungMassnahme()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("CheckListeZuAbweichungMassnahme", true);
                IDataAccessLayerBase.IDataAccessObject daoText = getDataAccessObject("CheckListeText", true);
                IDataAccessLayerBase.IDataAccessObject daoConformationMethod
                    = getDataAccessObject("CheckListeZuAbweichungZuMassnahmeZuConformationMethod", true);
                IDataAccessLayerBase.IDataAccessObject daoMassnahmeZuLaender
                    = getDataAccessObject("CheckListeZuAbweichungZuMassnahmeZuLaender", true); 
                
                // Order: text, measure, conformation methods, countries, all in one transaction. A
                // failure rolls back all four and is rethrown, and the set keeps its pending
                // changes.
                BeginnTran();
                daoText.Update(DsCheckListeZuAbweichungMassnahme.Tables["CheckListeText2"]);
                dao.Update(DsCheckListeZuAbweichungMassnahme.Tables["CheckListeZuAbweichungMassnahme"]);
                daoConformationMethod.Update(DsCheckListeZuAbweichungMassnahme.Tables["CheckListeZuAbweichungZuMassnahmeZuConformationMethod"]);
                daoMassnahmeZuLaender.Update(DsCheckListeZuAbweichungMassnahme.Tables["CheckListeZuAbweichungZuMassnahmeZuLaender"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void AddMassnahme(string pk_CheckListeText, string art, string fk_CheckListeZuAbweichung,
            string eintragIndex, string fk_leitfaden, Guid fk_SanktionsStufenModellLF)
        {
            // Same table-count check as in AddCheckPunkt and AddAbweichung. Here the schema is
            // loaded with LeerGuid for both the measure key and the text key.
            if (DsCheckListeZuAbweichungMassnahme.Tables.Count - DsMetaDaten.Tables.Count <= 0)
            {
                GetDatenCheckListeZuAbweichungMassnahme(new string[] { LeerGuid, LeerGuid });
            }
            else //liegen bereits daten vor ... sollte aber nie vorkommen, nur sicherheitshalber
            {
                DsCheckListeZuAbweichungMassnahme.Clear();
            }
            DataTable dt = DsCheckListeZuAbweichungMassnahme.Tables["CheckListeZuAbweichungMassnahme"];
            if (pk_CheckListeText == LeerGuid)
            {
                pk_CheckListeText = objCheckListeText.NeuerCheckListenText(art, _Sprache);
            }
            else
            {
                objCheckListeText.GetDaten(pk_CheckListeText, _Sprache);
            }
            DsCheckListeZuAbweichungMassnahme.Merge(objCheckListeText.DsDaten.Tables[0]);
            // Find needs the text key to be present in the helper's table. Its ID_CheckListeText
            // becomes the ID of the new measure.
            DataRow dr2 = objCheckListeText.DsDaten.Tables[0].Rows.Find(pk_CheckListeText);
            string pk_CheckListeZuAbweichungMassnahme = System.Guid.NewGuid().ToString();

            DataRow drNew = dt.NewRow();
            drNew["PK_CheckListeZuAbweichungMassnahme"] = new Guid(pk_CheckListeZuAbweichungMassnahme);
            drNew["ID_CheckListeZuAbweichungZuMassnahme"] = dr2["ID_CheckListeText"];
            drNew["FK_CheckListeZuAbweichung"] = new Guid(fk_CheckListeZuAbweichung);
            drNew["FK_CheckListeText"] = new Guid(pk_CheckListeText);
            drNew["EintragIndex"] = eintragIndex;
            drNew["InfoZertifizierer"] = 0;
            drNew["InfoKontrollor"] = 0;
            drNew["EingabePflicht"] = 0;
            drNew["Mahnung"] = 0;
            // The measure takes the sanction model passed in for the Leitfaden. The timestamp is
            // the local time of the call, and AlleLaender starts true.
            drNew["FK_SanktionsStufenModell"] = fk_SanktionsStufenModellLF;
            drNew["TimeStamp"] = DateTime.Now;
            drNew["AlleLaender"] = true;

            dt.Rows.Add(drNew);
            UpdateCheckListeZuAbweichungMassnahme();
            // Reloads by the new key. Tables[1] is then the CheckListeText2 table, whose first row
            // gives the node label.
            GetDatenCheckListeZuAbweichungMassnahme(new string[] { pk_CheckListeZuAbweichungMassnahme, pk_CheckListeText });
            string bezeichnung = DsCheckListeZuAbweichungMassnahme.Tables[1].Rows[0]["Bezeichnung"].ToString();
            AddMassnahmeZuTree(fk_leitfaden, art, bezeichnung);
        }

        /// <summary>
        /// Appends a node for the last measure row to the tree set's second table, with the
        /// measure's deviation as predecessor. No image is set.
        /// </summary>
        private void AddMassnahmeZuTree(string fk_Leitfaden, string art, string bezeichnung)
        {
            if (objCheckListeTree == null)
                return;
            DataTable dt = objCheckListeTree.DsDaten.Tables[1];
            DataRow drNew = dt.NewRow();
            DataRow dr = DsCheckListeZuAbweichungMassnahme.Tables["CheckListeZuAbweichungMassnahme"].Rows[DsCheckListeZuAbweichungMassnahme.Tables["CheckListeZuAbweichungMassnahme"].Rows.Count - 1];
            drNew["PK_CheckListe"] = new Guid(dr["PK_CheckListeZuAbweichungMassnahme"].ToString());
            drNew["FK_Leitfaden"] = new Guid(fk_Leitfaden);
            drNew["FK_Vorgaenger"] = new Guid(dr["FK_CheckListeZuAbweichung"].ToString());
            drNew["FK_CheckListeText"] = new Guid(dr["FK_CheckListeText"].ToString());
            drNew["Bezeichnung"] = bezeichnung;
            drNew["Art"] = art;
            drNew["EintragIndex"] = dr["EintragIndex"].ToString();
            dt.Rows.Add(drNew);
            objCheckListeTree.DsDaten.AcceptChanges();
        }

        public void ChangeCheckMassnahme(string pk_CheckListeZuAbweichungMassnahme, string pk_CheckListeText)
        {
            // Same steps as ChangeCheckAbweichung, applied to the measure set.
            objCheckListeText.GetDaten(pk_CheckListeText);
            DsCheckListeZuAbweichungMassnahme.Merge(objCheckListeText.DsDaten.Tables[0]);
            DsCheckListeZuAbweichungMassnahme.Tables[0].Rows[0]["FK_CheckListeText"] = new Guid(pk_CheckListeText);
            UpdateCheckListeZuAbweichungMassnahme();
            GetDatenCheckListeZuAbweichungMassnahme(new string[] { pk_CheckListeZuAbweichungMassnahme, pk_CheckListeText });
        }

        public void GetChecklisteTextLoc(string[] param, CheckPunktArt art)
        {
            // Loads localized text through GetDatenLoc and replaces the text rows of the set that
            // matches art. Leitfaden has no case, so nothing is merged for it.
            objCheckListeText.GetDatenLoc(param);
            switch (art)
            {
                case CheckPunktArt.Kategorie:
                case CheckPunktArt.CheckPunkt:
                    DsCheckListe.Tables["CheckListeText"].Clear();
                    DsCheckListe.Merge(objCheckListeText.DsDaten.Tables["CheckListeText"]);
                    break;
                 case CheckPunktArt.Abweichung:
                    // Renaming before the merge sends the rows into CheckListeText1. For Massnahme
                    // the same is done with CheckListeText2. The target table must already exist,
                    // because it is cleared first.
                    objCheckListeText.DsDaten.Tables["CheckListeText"].TableName = "CheckListeText1";
                    DsCheckListeZuAbweichung.Tables["CheckListeText1"].Clear();
                    DsCheckListeZuAbweichung.Merge(objCheckListeText.DsDaten.Tables["CheckListeText1"]);
                    break;
                case CheckPunktArt.Massnahme:
                    objCheckListeText.DsDaten.Tables["CheckListeText"].TableName = "CheckListeText2";
                    DsCheckListeZuAbweichungMassnahme.Tables["CheckListeText2"].Clear();
                    DsCheckListeZuAbweichungMassnahme.Merge(objCheckListeText.DsDaten.Tables["CheckListeText2"]);
                    break;
            }
        }


        /// <summary>
        /// Gibt die GuId des CustomFieldSet zurück, aktuell in DsCheckListe vorhanden
        /// Wird für das CustomFieldSet Edit bzw. View gebraucht um besser darauf zurückgreifen zu können (vor dem Speichern)
        /// </summary>
        /// <param name="PK_Checkliste"></param>
        /// <returns>GuId des CFS</returns>
        public Guid GetCustomFieldSet(Guid PK_Checkliste)
        {
            DataTable dt = DsCheckListe.Tables[_CheckListe];
            // Find needs PK_Checkliste to be in the loaded checklist table. If it is not there,
            // Find returns null and IsNull then throws.
            DataRow dr = dt.Rows.Find(PK_Checkliste);
            if (dr.IsNull("FK_CustomFieldSet"))
                return Guid.Empty;
            else
                return (Guid)dr["FK_CustomFieldSet"];

        }

        public void DeleteCustomFieldSet(Guid PK_Checkliste)
        {
            DataTable dt = DsCheckListe.Tables[_CheckListe];
            DataRow dr = dt.Rows.Find(PK_Checkliste);
            // Stores Guid.Empty instead of DBNull, which GetCustomFieldSet reads back as
            // Guid.Empty through its else branch. The change stays pending until Update.
            dr["FK_CustomFieldSet"] = Guid.Empty;
            dr["CustomFieldSetName"] = string.Empty;

        }

        /// <summary>
        /// Aktualisiert das CustomFieldSet des Leitfadens für die DsCheckliste.
        /// Ist bis zum Speichern vorhanden
        /// </summary>
        /// <param name="PK_Checkliste"></param>
        /// <param name="PK_CustomFieldSet"></param>
        /// <param name="name"></param>
        public void UpdateCustomFieldSet(Guid PK_Checkliste, Guid PK_CustomFieldSet, string name)
        {
            DataTable dt = DsCheckListe.Tables[_CheckListe];
            DataRow dr = dt.Rows.Find(PK_Checkliste);
            // Keeps the choice in DsCheckListe only. Update writes it with the checklist row.
            dr["FK_CustomFieldSet"] = PK_CustomFieldSet;
            dr["CustomFieldSetName"] = name;
        }

        public void RefreshSanctionLevels(string sprache)
        {
            IDataAccessLayerBase.IDataAccessObject ss = getDataAccessObject("SanktionsStufe");
            ss.Sprache = sprache;
            ss.SpracheUI = sprache;
            // Reads the sanction levels in the given language for both Sprache and SpracheUI.
            // StufeLocOrig is then copied onto the rows of hilSanktionsStufe in DsDaten with the
            // same key, and each key read must exist there.
            DataTable dt = ss.GetDaten();
            foreach (DataRow dr in dt.Rows)
            {
                DataRow sl = DsDaten.Tables["hilSanktionsStufe"].Rows.Find(dr["PK_SanktionsStufe"]);
                sl["StufeLocOrig"] = dr["StufeLocOrig"];
            }
        }

        public void ChecklisteAbhaengigVonDelKategorien(Guid pk_Cl)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ChecklisteAbhaengigVonDelKategorien");
            // Passes the checklist key as text to the ChecklisteAbhaengigVonDelKategorien reader.
            DataTable dt = dao.GetDaten(pk_Cl.ToString());
        }


        public void RefreshProduktCheckPoints(Guid FK_KonzertSammelauftrag )
        {
            // Runs the stored procedure with the order key and the current user's person key, in
            // the user's language.
            base.ExecuteProcedurNonQuery("eCert_ChecklisteRefreshProduktCheckPoints@Upd", ""
                , new IDataAccessLayerBase.ProzedurParameter[] { 
                    new IDataAccessLayerBase.ProzedurParameter("@FK_KonzertSammelauftrag", FK_KonzertSammelauftrag), 
                    new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person ), }
                , Midetec.eCLib.User.Sprache);
        }

        /// <summary>
        /// Filtert die SanktionsStufen Tabellen so dass nur Stufen des angegebenen Modells oder ohne Modell angezeigt werden
        /// </summary>
        /// <param name="FK_SanktionsStufenModell"></param>
        public void FilterSanktionsStufen(string FK_SanktionsStufenModell )
        {                        
            // Example: model M gives "FK_SanktionsStufenModell = 'M' or FK_SanktionsStufenModell =
            // '<Guid.Empty as text>'". Only the DefaultView is filtered, so every row stays in
            // both tables.
            string rowfilter = string.Format("FK_SanktionsStufenModell = '{0}' or FK_SanktionsStufenModell = '{1}'"
                            , FK_SanktionsStufenModell, Guid.Empty);
            DsDaten.Tables["hilSanktionsStufe"].DefaultView.RowFilter = rowfilter;
            DsMetaDaten.Tables["hilSanktionsStufeWiederholung"].DefaultView.RowFilter = rowfilter;
        }
    }
}
