/*
 * Loads and edits the data for designing a merged guide sequence. The data is one root row, the
 * source guides linked to it, the merged detail nodes, and the measure rows attached to each
 * checklist. GetDaten must run first because it sets PK_LeitFadenReihung, which the import, group
 * and measure methods write into new rows as the sequence key. Detail and measure rows are added,
 * moved or flagged Del only in memory. Update then writes the tables inside one transaction and
 * rolls back and rethrows on failure. An instance list of checklist IDs records which measure rows
 * are already loaded, so later calls fetch only the new ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib.Leitfaden
{
    /// <summary>
    /// Die Klasse bildet den Datenkontakt für den Designer des Multileitfadens
    /// 
    /// </summary>
    public class LeitfadenMerge : eCDataLib, IDataLib
    {


        /// <summary>
        /// Names for the tables and data-access objects. The root row is loaded with
        /// _LeitfadenReihung as the first name and _LeitfadenMerge as the second; DtLeitfadenMerge
        /// looks it up under _LeitfadenMerge, and Update saves it through the _LeitfadenReihung
        /// access object.
        /// </summary>
        public const string _LeitfadenReihung = "LeitfadenReihung";
        public const string _LeitfadenMerge = "LeitfadenMerge";
        public const string _LeitfadenReihungZuLeitfaden = "LeitfadenReihungZuLeitfaden";
        public const string _LeitfadenMergeDetail = "LeitfadenMergeDetail";
        public const string _LeitfadenReihungZuAbwMassnahme = "LeitfadenReihungZuAbwMassnahme";
        
        /// <summary>
        /// Static, so every LeitfadenMerge instance in the process shares one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// IDs of checklists whose measure rows are already in the measure table.
        /// GetDaten_LeitfadenReihungZuAbwMassnahme adds to it and
        /// Clear_LeitfadenReihungZuAbwMassnahme empties it.
        /// </summary>
        private List<Guid> loadedChecklists = new List<Guid>();
        /// <summary>
        /// Erstellt ein neues Objekt der LeitfadenMerge-Klasse.
        /// </summary>
        public LeitfadenMerge()
        {

        }





        /// <summary>
        /// Gets or sets the _ds meta.
        /// </summary>
        /// <value>The _ds meta.</value>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }



        /// <summary>
        /// Lädt die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // The metadata set stays empty here; no lookup tables are added to it.
            DsMeta = new DataSet();

        }


        /// <summary>
        /// der Primarykey der LeitfadenReihung (Rootelement)
        /// </summary>
        /// <value>The PK_ leit fad reihung.</value>
        public Guid PK_LeitFadenReihung { get; private set; }


        /// <summary>
        /// LeitfadenMerge (Rootelemnt) Table
        /// </summary>
        /// <value>The dt leitfaden merge.</value>
        public DataTable DtLeitfadenMerge { get { return DsDaten.Tables[_LeitfadenMerge]; } }

        /// <summary>
        /// LeitfadenReihungZuLeitfaden (nur bei vorhanden seins des Leitfadens werden Daten benötigt
        /// false = diesen Quellleitfaden ignorieren keine Reihung setzen
        /// </summary>
        /// <value>The dt leitfaden reihung zu leitfaden.</value>
        public DataTable DtLeitfadenReihungZuLeitfaden { get { return DsDaten.Tables[_LeitfadenReihungZuLeitfaden]; } }

        /// <summary>
        /// LeitfadenMergeDetail -> LeitfadenMerge Table
        /// </summary>
        /// <value>The dt leitfaden merge detail.</value>
        public DataTable DtLeitfadenMergeDetail { get { return DsDaten.Tables[_LeitfadenMergeDetail]; } }

        /// <summary>
        /// Returns null until GetDaten_LeitfadenReihungZuAbwMassnahme has first added the table,
        /// which is why several methods check for null.
        /// </summary>
        public DataTable Dt_LeitfadenReihungZuAbwMassnahme { get { return DsDaten.Tables[_LeitfadenReihungZuAbwMassnahme]; } }




        #region IDataLib

        /// <summary>
        /// Gets the daten.
        /// nicht unterstützt
        /// </summary>
        /// <param name="param">The param.</param>
        void IDataLib.GetDaten(string[] param)
        {
            //keine Funktion
        }


        /// <summary>
        /// Lädt die Daten der LeitfadenReihung und LeitfadenReihungZuLeitfaden, erstendas Detail falls der LeitfadenReihung noch nicht angelegt ist (ausgabeDaten.PK_LeitFadenReihung = neuer Gui)
        /// </summary>
        /// <param name="fk_LeitFadenReihung">The fk_ leit fad reihung.</param>
        /// <param name="lfSprache">The lf sprache.</param>
        public DataRow GetDaten(Guid fk_LeitFadenReihung, ref string lfSprache)
        {
            // An empty key means the caller wants a new sequence. The new key is used both for the
            // load and as the primary key of the placeholder row.
            bool CreateNewLeitFadenReihung = false;

            if (fk_LeitFadenReihung == Guid.Empty)
            {
                fk_LeitFadenReihung = Guid.NewGuid();
                CreateNewLeitFadenReihung = true;
            }

            // Loads the root row with the key as its only parameter.
            DataTable dt = addDsTable(_LeitfadenReihung, _LeitfadenMerge, true, false, new string[] { fk_LeitFadenReihung.ToString() });

            if (CreateNewLeitFadenReihung)
            {
                DataRow row = dt.NewRow();
                row["PK_LeitfadenReihung"] = fk_LeitFadenReihung;
                row["MergedLeitfaden"] = true;
                // "---" is the same placeholder label that AddGruppe and addMassnahmeGruppe give
                // new rows.
                row["Bezeichnung"] = "---";
                dt.Rows.Add(row);
            }

            var dtLeitfadenReihungZuLeitfaden = GetDatenLeitfadenReihungZuLeitfaden(fk_LeitFadenReihung);
            var dtSprachen = GetLeitfadenSprachen(dtLeitfadenReihungZuLeitfaden);

            //die mitgelieferte Sprache gibt es im Datenbestand nicht, weitere Möglichkeit, die Detailseite ist in diesem Fall Brutto leer!!!
            if (string.IsNullOrWhiteSpace(lfSprache) || dtSprachen.Select(string.Format("Sprache = '{0}'", lfSprache)).Length == 0)
                lfSprache = null;

            // Runs after the language check so the detail query gets only a known language or
            // null.
            GetDatenLeitfadenMergeDetail(fk_LeitFadenReihung, lfSprache);

            mergeMetadatenToDsDaten();

            // Stored only after all loads succeed. Every later method writes this key into new
            // rows as FK_LeitfadenReihung.
            PK_LeitFadenReihung = fk_LeitFadenReihung;

            

            // The first root row; for a new sequence this is the placeholder if the load returned
            // no rows.
            return dt.Rows[0];
        }

        /// <summary>
        /// Gets the daten leitfaden reihung zu leitfaden.
        /// </summary>
        /// <param name="fk_LeitfadenReihung">The fk_ leitfaden reihung.</param>
        /// <returns></returns>
        public DataTable GetDatenLeitfadenReihungZuLeitfaden(Guid fk_LeitfadenReihung)
        {
            DataTable dt;
            dt = addDsTable(_LeitfadenReihungZuLeitfaden, new string[] { fk_LeitfadenReihung.ToString() });
            // Defaults mean rows added later, for example through bindings, start with
            // autoselectMergeFristen false and already point to this sequence.
            dt.Columns["autoselectMergeFristen"].DefaultValue = false;
            dt.Columns["FK_LeitFadenReihung"].DefaultValue = fk_LeitfadenReihung;
            RegisterAutoSetPK(dt);
            return dt;
        }

        /// <summary>
        /// Builds the language table for the guides linked to the sequence. It collects each
        /// distinct PK_Leitfaden from the link rows, passes them as one parameter, and makes sure a
        /// "---" row exists.
        /// </summary>
        public DataTable GetLeitfadenSprachen(DataTable dtLeitfadenReihungZuLeitfaden)
        {
            DataRow[] rows = dtLeitfadenReihungZuLeitfaden.Select();
            List<Guid> idList = new List<Guid>();

            for (int i = 0; i < rows.Length; i++)
            {
                // The cast needs a non-null Guid in every link row.
                Guid fkLf = (Guid)rows[i]["PK_Leitfaden"]; 

                // Duplicates are dropped so each guide key appears once in the parameter.
                if (!idList.Contains(fkLf))
                {
                    idList.Add(fkLf);
                }
            }

            // The distinct keys are concatenated into a single string parameter.
            DataTable dt = addDsTable("LeitfadenSprachen", "LeitfadenSprachen", true, true, new string[] { string.Join("", idList) });

            // The "---" row is inserted at position 0 only when the primary-key lookup does not
            // find it, so repeated calls do not add it twice.
            if (dt.Rows.Find("---") == null)
                InsertRowForNothingSelected(dt, 0);

            return dt;
        }



        /// <summary>
        /// Loads the merged detail nodes for the sequence and language; lfSprache may be null, as
        /// set in GetDaten.
        /// </summary>
        public DataTable GetDatenLeitfadenMergeDetail(Guid fk_LeitFadenReihung, string lfSprache)
        {
            DataTable dt;
            dt = addDsTable(_LeitfadenMergeDetail, new string[] { fk_LeitFadenReihung.ToString(), lfSprache });
            dt.Columns["FK_LeitFadenReihung"].DefaultValue = fk_LeitFadenReihung;
            // New detail rows default to no custom field set and to this sequence key.
            dt.Columns["HasCustomFieldSet"].DefaultValue = false;
            RegisterAutoSetPK(dt);
            return dt;
        }


  
        /// <summary>
        /// Empties both the tracking list and the table rows, so the next
        /// GetDaten_LeitfadenReihungZuAbwMassnahme call reloads every checklist passed to it.
        /// </summary>
        public void Clear_LeitfadenReihungZuAbwMassnahme()
        {
            loadedChecklists.Clear();
            if(Dt_LeitfadenReihungZuAbwMassnahme != null)
                Dt_LeitfadenReihungZuAbwMassnahme.Clear();
        }

        /// <summary>
        /// Assigns measure rows to one detail node. It loads rows only for checklists not loaded
        /// before and moves the rows of the given checklists onto this node. It renumbers their
        /// SaveIndex, then flags rows on this node whose checklist is no longer listed as Del and
        /// hands them back to that checklist's own detail node.
        /// </summary>
        public DataTable GetDaten_LeitfadenReihungZuAbwMassnahme(Guid fk_LeitfadenReihungDetail, List<Guid> id_ChecklistArr , List<Guid> id_LfArr, string lfSprache)
        {
            DataTable dt = Dt_LeitfadenReihungZuAbwMassnahme;


            // With no table yet, a load is always needed.
            bool neueChecklisteAdd = dt == null;

            List<Guid> notLoaded = new List<Guid>();

            // Collects the requested checklist IDs that are not yet in loadedChecklists.
            for (int i = 0; i < id_ChecklistArr.Count; i++)
            {
                if (!loadedChecklists.Contains(id_ChecklistArr[i]))
                    notLoaded.Add(id_ChecklistArr[i]);
            }

           
            
            // With a table already present, it loads again only if at least one checklist is new.
            if(!neueChecklisteAdd)
            {
                neueChecklisteAdd = notLoaded.Count > 0;
            }

            if (neueChecklisteAdd)
            {
                // Parameters are the sequence key, the detail key, the new checklist IDs joined
                // with "|", the guide IDs joined with "|", and the language. On the first call
                // notLoaded holds every requested ID that is not already tracked.
                dt = addDsTable(_LeitfadenReihungZuAbwMassnahme, 
                    _LeitfadenReihungZuAbwMassnahme, 
                    true, true,
                    new string[] { PK_LeitFadenReihung.ToString(), fk_LeitfadenReihungDetail.ToString(),
                    string.Join("|", notLoaded),
                    string.Join("|", id_LfArr),
                    lfSprache });
                // Recorded so later calls skip these checklists.
                loadedChecklists.AddRange(notLoaded);
                
                // Defaults are set for rows added later, for example by addMassnahmeGruppe.
                dt.Columns["FK_LeitfadenReihung"].DefaultValue = PK_LeitFadenReihung;
                dt.Columns["MergeFristen"].DefaultValue = false;
                dt.Columns["isGruppe"].DefaultValue = false;
            }


            // Rows of each listed checklist that sit under another detail node are moved here.
            // Their detail and predecessor become this node and any Del flag is cleared.
            for (int i = 0; i < id_ChecklistArr.Count; i++)
            {
                DataRow[] rows = dt.Select(string.Format("ID_Checkliste = '{0}' and FK_LeitfadenreihungDetail <> '{1}'",
                 id_ChecklistArr[i], fk_LeitfadenReihungDetail));

                for (int a = 0; a < rows.Length; a++)
                {
                    rows[a]["FK_LeitfadenreihungDetail"] = fk_LeitfadenReihungDetail;
                    rows[a]["FK_Vorgaenger"] = fk_LeitfadenReihungDetail;
                    rows[a]["Del"] = false;
                }
            }


            //SaveIndex - jeden Querverweis der gleichen Base neu Sortieren, ignoriert die alten SaveIndexe die nicht mehr genutzt werden
            List<int> usedIndex = new List<int>();

            // Gathers the SaveIndex values already on this node in ascending order; this includes
            // the rows just moved. The cast needs SaveIndex to be non-null.
            var rowsIndex = dt.Select(string.Format("FK_LeitfadenreihungDetail = '{0}' and ID_Checkliste is not null", fk_LeitfadenReihungDetail), "SaveIndex");

            for (int i = 0; i < rowsIndex.Length; i++)
            {
                usedIndex.Add((int)rowsIndex[i]["SaveIndex"]);
            }
            
            // Numbering starts at 1 and skips every collected value. For example, with used values
            // {1, 2} and two rows, the first gets 3 and the second gets 4.
            int newIndex = 0;

            for (int i = 0; i < id_ChecklistArr.Count; i++)
            {
                // Rows are numbered in the order of the checklist list, and within a checklist by
                // EintragIndex, then EintragIndexM.
                DataRow[] rows = dt.Select(string.Format("ID_Checkliste = '{0}' and FK_Vorgaenger = '{1}'",
                 id_ChecklistArr[i], fk_LeitfadenReihungDetail), "EintragIndex, EintragIndexM");

                foreach (DataRow dr in rows)
                {
                    //nur wenn der Index anzupassen ist
                    newIndex++;
                    while (usedIndex.Contains(newIndex))
                        newIndex++;
                    // The value is written only when it differs from the computed index.
                    if ((int)dr["SaveIndex"] != newIndex)
                        dr["SaveIndex"] = newIndex;
                }
            }



            // Rows on this node whose checklist is not in the list are flagged Del. If the merge
            // detail table has a node for that checklist, the first match becomes their detail and
            // predecessor.
            DataRow[] rows2 = dt.Select(string.Format("FK_LeitfadenreihungDetail = '{0}' and ID_Checkliste is not null", fk_LeitfadenReihungDetail));

            for (int a = 0; a < rows2.Length; a++)
            {
                Guid checkListe = (Guid)rows2[a]["ID_Checkliste"];
                if(!id_ChecklistArr.Contains(checkListe))
                {
                    rows2[a]["Del"] = true;
                    DataRow[] rows3 = DtLeitfadenMergeDetail.Select(string.Format("FK_Checkliste = '{0}'", checkListe));
                    if (rows3.Length > 0)
                    {
                        rows2[a]["FK_LeitfadenreihungDetail"] = rows3[0]["PK_LeitfadenreihungDetail"];
                        rows2[a]["FK_Vorgaenger"] = rows3[0]["PK_LeitfadenreihungDetail"];
                    }

                }
            }



            return dt;
        }



        #endregion

        /// <summary>
        /// Importleitfadens the row.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="fk_Vorgaenger"></param>
        /// <param name="art"></param>
        /// <param name="pk_LeitfadenReihungZuLeitfaden"></param>
        /// <returns></returns>
        /// 
        public DataRow ImportleitfadenRow(DataRow dr, Guid fk_Vorgaenger, LeitfadenKnotenType art, Guid pk_LeitfadenReihungZuLeitfaden)
        {
            // Adds one checklist as a detail node and returns the new row. It returns null without
            // adding anything when a node for that checklist already exists, so a checklist
            // appears at most once.
            DataRow newRow = null;
            Guid checkListe = (Guid)dr["ID_CheckListe"];
            DataTable dt = DtLeitfadenMergeDetail;

            if (dt.Select(string.Format("FK_Checkliste = '{0}'", checkListe)).Length == 0)
            {
                // Finds the link row of the source guide; it is asserted in debug builds, and the
                // code falls back to the source row when it is missing.
                DataRow rowRoot = DtLeitfadenReihungZuLeitfaden.Rows.Find(pk_LeitfadenReihungZuLeitfaden);
                Debug.Assert(rowRoot != null);


                newRow = dt.NewRow();
                newRow["PK_LeitfadenReihungDetail"] = Guid.NewGuid();
                newRow["FK_LeitfadenReihung"] = PK_LeitFadenReihung;
                newRow["FK_CheckListe"] = checkListe;
                newRow["FK_Vorgaenger"] = fk_Vorgaenger;
                // -1 marks the entry and save positions as not yet assigned.
                newRow["EintragIndex"] = -1;
                newRow["SaveIndex"] = -1;
                newRow["ID_Gruppierung"] = DBNull.Value;
                // Date only, with no time of day.
                newRow["TimeStamp"] = DateTime.Today;
                newRow["GruppeBezeichnung"] = DBNull.Value;
                newRow["SaveIndexDesc"] = DBNull.Value;
                newRow["Beschreibung"] = dr["Beschreibung"];
                newRow["FK_CheckListeText"] = dr["FK_CheckListeText"];


                string bezeichnung = dr["Bezeichnung"].ToString();



                if (rowRoot != null)
                {
                       // Prefixes the label with the guide name, for example guide "A" and
                       // checklist "Check 1" give "A: Check 1".
                       newRow["Bezeichnung"] = string.Format("{0}: {1}", rowRoot["Leitfaden"], dr["Bezeichnung"]);
                      newRow["ID_Leitfaden"] = rowRoot["ID_Leitfaden"];
                      newRow["FK_Leitfaden"] = rowRoot["PK_Leitfaden"];
                }
                else
                {
                      // Without a link row, the label and FK_Leitfaden come straight from the
                      // source row and ID_Leitfaden is left unset.
                      newRow["Bezeichnung"] = dr["Bezeichnung"].ToString();
                      newRow["FK_Leitfaden"] = dr["FK_Leitfaden"];
                }
                

                // The node type is stored as its integer value.
                newRow["Art"] = (int)art;


                newRow["HasCustomFieldSet"] = dr["HasCustomFieldSet"];
                newRow["Multiplier"] = dr["Multiplier"];

                dt.Rows.Add(newRow);
            }

            return newRow;
        }




        /// <summary>
        /// Adds the gruppe.
        /// </summary>
        /// <param name="fk_Vorgaenger">The fk_ vorgaenger.</param>
        /// <param name="art">Art.</param>
        /// <returns></returns>
        public DataRow AddGruppe(Guid fk_Vorgaenger, LeitfadenKnotenType art)
        {
            // Adds a group node under a detail node, or under the root when fk_Vorgaenger equals
            // the sequence key. It returns null and adds nothing when the predecessor is found in
            // neither table.
            DataTable dt = DtLeitfadenMergeDetail;


            DataRow drVorgaenger = dt.Rows.Find(fk_Vorgaenger);
            DataRow newRow = null;
            // The sequence key belongs to the root table, so the lookup is repeated there.
            if (fk_Vorgaenger == PK_LeitFadenReihung)
            {
                drVorgaenger = DtLeitfadenMerge.Rows.Find(fk_Vorgaenger);
            }

            if (drVorgaenger != null)
            {
                newRow = dt.NewRow();
                Guid guid;
                // The group's own new key is also its ID_Gruppierung. FK_CheckListe is null
                // because a group holds no checklist.
                newRow["PK_LeitfadenReihungDetail"] = guid = Guid.NewGuid();
                newRow["FK_LeitfadenReihung"] = PK_LeitFadenReihung;
                newRow["FK_CheckListe"] = DBNull.Value;
                newRow["FK_Vorgaenger"] = fk_Vorgaenger;
                newRow["EintragIndex"] = -1;
                newRow["SaveIndex"] = -1;
                newRow["ID_Gruppierung"] = guid;
                newRow["TimeStamp"] = DateTime.Today;
                newRow["GruppeBezeichnung"] = DBNull.Value;
                newRow["SaveIndexDesc"] = DBNull.Value;
                newRow["FK_CheckListeText"] = DBNull.Value;
                newRow["Bezeichnung"] = "---";

                newRow["Art"] = (int)art;
                newRow["FK_Leitfaden"] = DBNull.Value;
                DtLeitfadenMergeDetail.Rows.Add(newRow);
            }
            return newRow;
        }


        /// <summary>
        /// Switches a measure group between the two display states. It sets ImageIndex and
        /// MergeFristen to the same pair addMassnahmeGruppe uses and returns the image index.
        /// </summary>
        public int toggleMassnahmeGruppe(DataRow dr, bool mergeFristen)
        {
            int index = mergeFristen ? 6 : 9;
            dr["ImageIndex"] = index;
            dr["MergeFristen"] = mergeFristen;
             
            

            return index;
        }









        /// <summary>
        /// Adds the massnahme gruppe.
        /// </summary>
        /// <param name="fk_VorGaenger">The fk_ V or gaenger.</param>
        /// <param name="antwort">Antwort.</param>
        /// <param name="mergeFristen">if set to <c>true</c> [merge fristen].</param>
        /// <returns></returns>
        public DataRow addMassnahmeGruppe(Guid fk_VorGaenger, int antwort, bool mergeFristen)
        {

            // Adds a measure group row under a detail node; FK_Vorgaenger and
            // FK_LeitfadenReihungDetail both get that node's key. The measure table is used
            // without a null check, so GetDaten_LeitfadenReihungZuAbwMassnahme must have loaded it
            // first.
            DataRow dr;
            DataTable dtMassnahmen = Dt_LeitfadenReihungZuAbwMassnahme;

            dr = dtMassnahmen.NewRow();
            Guid newPK = Guid.NewGuid();
            dr["PK_LeitfadenReihungZuAbwMassnahme"] = newPK;
            dr["FK_Vorgaenger"] = fk_VorGaenger;
            dr["FK_LeitfadenReihung"] = PK_LeitFadenReihung;
            dr["FK_LeitfadenReihungDetail"] = fk_VorGaenger;
            dr["GruppeBezeichnung"] = "---";
            // SaveIndex starts at 0 and is not renumbered here.
            dr["SaveIndex"] = 0;
            dr["Bezeichnung"] = "---";
            dr["Ergebnis"] = "";
            dr["ImageIndex"] = mergeFristen ? 6 : 9;
            // The answer value is stored as FK_STKontrollErgebnis.
            dr["FK_STKontrollErgebnis"] = antwort;
            dr["isGruppe"] = true;
            dr["MergeFristen"] = mergeFristen;
            // Unlike detail rows, this timestamp keeps the time of day.
            dr["TimeStamp"] = DateTime.Now;
            dtMassnahmen.Rows.Add(dr);

            return dr;
        }



        /// <summary>
        /// Removes the massnahmen.
        /// </summary>
        /// <param name="ID_Checkliste">ID_Checkliste.</param>
        public void RemoveMassnahmen(Guid ID_Checkliste)
        {
            // Flags every not-yet-deleted measure row of one checklist as Del; the rows stay in
            // the table for Update. Does nothing when the measure table has not been loaded.
            DataTable dt = Dt_LeitfadenReihungZuAbwMassnahme;
            if (dt != null)
            {
          

                // "Del = 0" matches rows whose boolean Del is false.
                DataRow[] rows = dt.Select(string.Format("ID_Checkliste = '{0}' and Del = 0", ID_Checkliste));

                for (int i = 0; i < rows.Length; i++)
                {
                    rows[i]["Del"] = true;
                }
            }
        }

        /// <summary>
        /// Same soft delete as RemoveMassnahmen, keyed by detail node instead of checklist.
        /// </summary>
        public void RemoveAllMassnahmen(Guid fk_LeitfadenReihungDetail)
        {
            DataTable dt = Dt_LeitfadenReihungZuAbwMassnahme;
            if (dt != null)
            {


                DataRow[] rows = dt.Select(string.Format("FK_LeitfadenReihungDetail = '{0}' and Del = 0", fk_LeitfadenReihungDetail));

                for (int i = 0; i < rows.Length; i++)
                {
                    rows[i]["Del"] = true;
                }
            }
        }

        /// <summary>
        /// 
        /// LeitfadenReihung
        /// LeitfadenReihungZuLeitfaden
        /// LeitfadenReihungZuAbwMassnahme
        /// LeitfadenMergeDetail
        /// </summary>
        public void Update()
        {


            // Each table has its own access object, created before the transaction starts.
            IDataAccessLayerBase.IDataAccessObject daoLFReihung = getDataAccessObject(_LeitfadenReihung, true);
            IDataAccessLayerBase.IDataAccessObject daoLFReihungLF = getDataAccessObject(_LeitfadenReihungZuLeitfaden, true);
            IDataAccessLayerBase.IDataAccessObject daoLFReihungDet = getDataAccessObject(_LeitfadenMergeDetail, true);
            IDataAccessLayerBase.IDataAccessObject daoLFReihungMassn = getDataAccessObject(_LeitfadenReihungZuAbwMassnahme, true);

            try
            {
                // Writes in a fixed order: root, detail nodes, measures, then guide links.
                // Measures are skipped when never loaded, and any failure rolls back the
                // transaction and rethrows.
                BeginnTran();
                daoLFReihung.Update(DtLeitfadenMerge);
                daoLFReihungDet.Update(DtLeitfadenMergeDetail);
                if(Dt_LeitfadenReihungZuAbwMassnahme != null)
                    daoLFReihungMassn.Update(Dt_LeitfadenReihungZuAbwMassnahme);
                daoLFReihungLF.Update(DtLeitfadenReihungZuLeitfaden);
               
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


        /// <summary>
        /// Saves only the root row, in its own transaction.
        /// </summary>
        public void UpdateLeitfadenMerge()
        {


            IDataAccessLayerBase.IDataAccessObject daoLFReihung = getDataAccessObject(_LeitfadenReihung, true);
           
            try
            {
                BeginnTran();
                daoLFReihung.Update(DtLeitfadenMerge);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


    }
}
