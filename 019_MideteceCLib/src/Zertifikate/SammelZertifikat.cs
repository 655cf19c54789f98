/*
 * Prepares one shared certificate row for a season and a list of persons, then saves one
 * certificate per selected person. GetDaten loads the header row, the templates and the KDL rows
 * for the season, keeps only languages that have templates, and picks a starting language for
 * SetToSprache. SetToSprache chooses a template through SetToVorlage, which marks the matching KDL
 * rows and recomputes GueltigBis. LoadPersonen then fetches persons for that template and the
 * checked KDLs. All accessors read row 0 of DtSammelZertifikat, so GetDaten must run before any
 * other member.
 */
using Midetec.Core;
using Midetec.ProzedurAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace Midetec.eCLib.Zertifikate
{
    public class SammelZertifikat : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Read once in the constructor from the setting "Zertifikat.AutoKDLSelect" (default "0").
        /// When true, SetToVorlage pre-checks every KDL of the chosen template; when false, those
        /// KDLs only become visible and stay unchecked.
        /// </summary>
        public bool ZertifikatAutoKDLSelect {  get; private set; }

        /// <summary>
        /// These names serve both as keys into DsDaten.Tables and as the names passed to addDsTable
        /// and getDataAccessObject.
        /// </summary>
        public const string _SammelZertifikat = "SammelZertifikat";
        public const string _SammelZertifikatVorlagen = "SammelZertifikatVorlagen";
        public const string _SammelZertifikatZuKDL = "SammelZertifikatZuKDL";
        public const string _SammelZertifikatPersonen = "SammelZertifikatPersonen";

        /// <summary>
        /// Static, so every instance of this class shares one metadata set, and each GetMetaDaten
        /// call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        public SammelZertifikat()
        {
            ZertifikatAutoKDLSelect = LoadEinstellung("Zertifikat.AutoKDLSelect", "0") == "1";
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // The metadata set stays empty here; the language list for the combo is loaded into
            // DsDaten by GetDaten instead.
            DataSet ds = DsMeta = new DataSet();
        }

        #region Daten Accessoren
        /// <summary>
        /// Throws until GetDaten has loaded the SammelZertifikat table with at least one row; every
        /// accessor below goes through this row.
        /// </summary>
        public DataRow DrSammelZert { get { return DtSammelZertifikat.Rows[0]; } }
        public Guid FK_KonZertSaison { get { return DrSammelZert["FK_KonZertSaison"].GuidFromValue(); } }
        public string KonZertSaison { get { return DrSammelZert["KonZertSaison"].ToString(); } }
        public string Sprache { get { return DrSammelZert["Sprache"].ToString(); } }
        public Guid FK_DokumentVorlage { get { return DrSammelZert["FK_DokumentVorlage"].GuidFromValue(); } }

        public DataTable DtSammelZertifikat { get { return DsDaten.Tables[_SammelZertifikat]; } }
        public DataTable DtSammelZertifikatVorlagen { get { return DsDaten.Tables[_SammelZertifikatVorlagen]; } }
        public DataTable Dt_SammelZertifikatZuKDL { get { return DsDaten.Tables[_SammelZertifikatZuKDL]; } }
        public DataTable DtSammelZertifikatPersonen { get { return DsDaten.Tables[_SammelZertifikatPersonen]; } }
        #endregion

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
            
        }

        #region GetDaten
        public void GetDaten(List<Guid> pk_PersonArr)
        {
            addDsTable(GetHilfsDatenLeer("SupplierManagementStatus", StDeletedRow.Show));

            var dtSammelZert = addDsTable(_SammelZertifikat);
            // The assert only fires in debug builds. In a release build an empty result fails one
            // step later, when FK_KonZertSaison reads row 0.
            Debug.Assert(dtSammelZert.Rows.Count > 0);

            //Hole die SpracheN für den Combo aus der Datenbank, d.h. die Deutsche, die englische und die defaultSprache
            var dtSprache = addDsTable(GetSprache("Sprache"));

            //Die Vorlagen holen
            var dtVorlagen = addDsTable(_SammelZertifikatVorlagen, FK_KonZertSaison.ToString());

            //Hole eine Liste mit allen möglichen Sprachen der definierten Vorlagen
            List<string> sprVorl = new List<string>();
            // Collects distinct template languages, e.g. templates in DE, DE and EN give the list
            // DE, EN.
            var rowsV = dtVorlagen.Select();
            foreach (var row in rowsV)
            {
                string spr = row["Sprache"].ToString();
                if (!sprVorl.Contains(spr)) sprVorl.Add(spr);
            }

            //Lösche alle Sprachen aus dem Table, wo keine Vorlagen mit dieser Sprache existieren
            var rowsSpr = dtSprache.Select();
            foreach (var row in rowsSpr)
            {
                // The direct cast requires Sprache to be non-null in every language row; DBNull
                // would throw InvalidCastException.
                string spr = (string)row["Sprache"];
                if (!sprVorl.Contains(spr)) row.Delete();
            }
            // Removes the deleted rows physically. Without this, Rows.Count and Rows[0] further
            // down would still see them, and reading a deleted row throws.
            dtSprache.AcceptChanges();

            //liefert alle KDLs und zertifizierungen mit primärproduktart = konzertf.
            var dtKDL = addDsTable(_SammelZertifikatZuKDL, FK_KonZertSaison.ToString());
            // Hides KDL rows that do not belong to the current template. getKDLsArr and
            // SetGueltigBisDatum reuse this filter text, so they also ignore invalid rows.
            dtKDL.DefaultView.RowFilter = "Invalid = 0";

            //Initialwert der Combobox berechnen
            string spracheInit = null;
            // The row marked ProgDefault wins, otherwise the first remaining language, otherwise
            // null. For example, EN with ProgDefault 0 and DE with ProgDefault 1 gives DE. If no
            // template has any language, the value stays null and SetToSprache clears the template
            // filter.
            var rows = dtSprache.Select("ProgDefault = 1");
            if (rows.Length > 0)
                spracheInit = rows[0]["Sprache"].ToString();
            else if (dtSprache.Rows.Count > 0)
                spracheInit = dtSprache.Rows[0]["Sprache"].ToString();

            dtSammelZert.Rows[0]["Sprache"] = spracheInit;

            //diverse Filter initialisieren
            SetToSprache(spracheInit);

            // Runs last because the person query needs the template and checked KDLs that
            // SetToSprache has just set.
            LoadPersonen(pk_PersonArr);


        }
        #endregion

        #region SetTo
        /// <summary>
        /// An empty value or "---" removes the language filter. If no template is set, the first
        /// visible template is taken. If a template is set and a language is chosen, the template
        /// is kept only when it passes the new filter. With "---" and an existing template, neither
        /// the template nor the KDL rows change.
        /// </summary>
        public void SetToSprache(string sprache)
        {
            DataTable dtVor = DtSammelZertifikatVorlagen;
            if (!string.IsNullOrEmpty(sprache) && !"---".Equals(sprache))
                dtVor.DefaultView.RowFilter = string.Format("Sprache = '{0}'", sprache);
            else dtVor.DefaultView.RowFilter = string.Empty;

            DrSammelZert["Sprache"] = sprache;
            Guid guidVor = FK_DokumentVorlage;
            
            if(guidVor == Guid.Empty)
            {
                setToAnyDocument(dtVor);
            }
            else
            {
                if (!string.IsNullOrEmpty(sprache) && !"---".Equals(sprache))
                {
                    // Combines the current filter text with the key test, e.g. "Sprache = 'DE' and
                    // PK_Document = '…'". No match means the current template belongs to another
                    // language.
                    var rows = dtVor.Select(string.Format("{0} and PK_Document = '{1}'", dtVor.DefaultView.RowFilter, guidVor.ToString()));
                    if (rows.Length == 0)
                    {
                        setToAnyDocument(dtVor);
                    }

                }
            }
        
        }

        /// <summary>
        /// Takes the first template in the filtered view, or Guid.Empty when the view is empty.
        /// With Guid.Empty, SetToVorlage marks every KDL row invalid and unchecked.
        /// </summary>
        private void setToAnyDocument(DataTable dtVor)
        {
            Guid defGuid = Guid.Empty;
            if(dtVor.DefaultView.Count >0)
            {
                defGuid = dtVor.DefaultView[0]["PK_Document"].GuidFromValue();
            }
            SetToVorlage(defGuid);
            
        }

        public void SetToVorlage(Guid fk_DokumentVorlage)
        {
            DrSammelZert["FK_DokumentVorlage"] = fk_DokumentVorlage;


            DataTable dtZertifikatAlle = Dt_SammelZertifikatZuKDL;
            DataTable dtVor = DtSammelZertifikatVorlagen;

            List<Guid> fk_KDLs = new List<Guid>();

            if(fk_DokumentVorlage != Guid.Empty)
            {
                // Rows.Find requires a primary key on the template table, keyed by PK_Document.
                var row = dtVor.Rows.Find(fk_DokumentVorlage);
                if (row != null)
                {
                    // FK_KDLs is a pipe-joined list of Guids, e.g. "g1|g2" gives two keys. An
                    // empty or DBNull field splits into one empty part, and new Guid rejects that
                    // part with a FormatException.
                    string[] arr = row["FK_KDLs"].ToString().Split("|".ToCharArray());
                    for(int i = 0; i<arr.Length; i++)
                    {
                        fk_KDLs.Add(new Guid(arr[i]));
                    }
                }
            }

            //selektiert die zu der Vorlage gehörenden KDLs als aktiv (und invalid = false)
            //die, wo es garnicht zu der Vorlage passt als inaktiv (invalid = true)
            var dtCopy = Dt_SammelZertifikatZuKDL;
            // Bulk edit of every row. Rows outside the template become invalid and drop out of the
            // "Invalid = 0" view. AcceptChanges afterwards leaves no pending modifications in the
            // table.
            dtCopy.BeginLoadData();
            DataRow[] rows = dtCopy.Select();
            for (int i = 0; i < rows.Length; i++)
            {
                Guid pk_KDL = (Guid)rows[i]["PK_KonZertDienstleistung"];

                if (fk_KDLs.Contains(pk_KDL))
                {
                    rows[i]["Invalid"] = false;
                    rows[i]["JaNein"] = ZertifikatAutoKDLSelect;
                }
                else
                {
                    rows[i]["Invalid"] = true;
                    rows[i]["JaNein"] = false;
                }
            }
            dtCopy.AcceptChanges();
            dtCopy.EndLoadData();

            // The checked KDLs have just changed, so the validity end date is recomputed from
            // them.
            SetGueltigBisDatum();
        }

        /// <summary>
        /// Joins person keys and checked KDL keys with "|", e.g. persons A and B give "A|B"; an
        /// empty list is sent as null. Merge overwrites rows that match by primary key and keeps
        /// rows missing from the new result. For that reason the checked persons are saved first
        /// and restored afterwards, but only where the reloaded row still allows creation.
        /// </summary>
        private DataTable LoadPersonen(List<Guid> pk_PersonArr)
        {
            Guid fk_KonZertVorlage = FK_DokumentVorlage;
            Guid fk_KonZertSaison = FK_KonZertSaison;

            string pk_PersonStr = null;
            if (pk_PersonArr != null && pk_PersonArr.Count > 0)
            {
                pk_PersonStr = string.Join("|", pk_PersonArr.ToArray());
            }

            var arrKDL = getKDLsArr();
            string fk_KDLStr = null;
            if (arrKDL != null && arrKDL.Count > 0)
            {
                fk_KDLStr = string.Join("|", arrKDL.ToArray());
            }

            List<Guid> arrSelected = new List<Guid>();
            DataRow[] rows;
            DataTable dtDestPersonen = DtSammelZertifikatPersonen;
            if (dtDestPersonen != null)
            {
                // Captured before the merge, because the merge replaces JaNein with the freshly
                // loaded values.
                rows = dtDestPersonen.Select("JaNein = 1");
                for (int i = 0; i < rows.Length; i++)
                {
                    arrSelected.Add(rows[i].Field<Guid>("PK_Person"));
                }
            }
            DataTable dtLadePersonen = getDataAccessObject(_SammelZertifikatPersonen).GetDaten(pk_PersonStr, fk_KonZertSaison.ToString(), fk_KonZertVorlage.ToString(), fk_KDLStr);

            if (DtSammelZertifikatPersonen == null)
            {
                addDsTable(dtLadePersonen);
            }
            else
            {
                DtSammelZertifikatPersonen.Merge(dtLadePersonen, false);
            }

            DataTable dt = DtSammelZertifikatPersonen;
            //setze die zuvor angeklickten Rows nach dem reload auf Wert true
            for (int i = 0; i < arrSelected.Count; i++)
            {
                DataRow r = dt.Rows.Find(arrSelected[i]);
                if (r != null)
                {
                    if ((bool)r["AllowCreate"])
                    {
                        r["JaNein"] = true;
                    }
                }
            }

            foreach (DataRow r in dt.Rows)
            {
                // Child rows always end up unchecked and not creatable, even if they were selected
                // before the reload.
                if (r.Field<bool>("IsChild"))
                {
                    r["JaNein"] = false;
                    r["AllowCreate"] = false;
                }
            }

            // The restored checks are committed so that they do not count as pending changes.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Returns the checked KDL keys among rows that pass the current view filter, in table
        /// order.
        /// </summary>
        private List<Guid> getKDLsArr()
        {
            List<Guid> fk_KDLArr = new List<Guid>();
            DataTable dt_SammelZertifikatZuKDL = Dt_SammelZertifikatZuKDL;

            //schreibe die ausgewählten KDLs in einen Array
            DataRow[] rows = dt_SammelZertifikatZuKDL.Select(dt_SammelZertifikatZuKDL.DefaultView.RowFilter);
            for (int j = 0; j < rows.Length; j++)
            {
                if ((bool)rows[j]["JaNein"])
                {
                    fk_KDLArr.Add(rows[j].Field<Guid>("PK_KonZertDienstleistung"));
                }
            }

            return fk_KDLArr;
        }

        #endregion

        #region Aktionen


        /// <summary>
        /// Reloads every listed person through AddPersonen, so the statuses match the current
        /// template and KDLs, then reports whether at least one row may be created. This has the
        /// side effect of refreshing DtSammelZertifikatPersonen.
        /// </summary>
        public bool ValidatePersonen()
        {
            DataTable dtPersonen = AddPersonen(DtSammelZertifikatPersonen);

            //prüfe, ob das mindestens ein Eintrag mit gültigen Status besteht
            bool retVal = dtPersonen.Select("AllowCreate = 1").Length > 0;
            return retVal;
            
        }

        /// <summary>
        /// lädt eine oder mehrere Personen als Kind
        /// </summary>
        /// <param name="dtFilterErg"></param>
        /// <returns></returns>
        public DataTable AddPersonen(DataTable dtFilterErg)
        {
            //alle selektieren die in der List-Source stehen
            DataRow[] rows = dtFilterErg.Select();
            // Every row of the given table contributes its key. When ValidatePersonen passes the
            // person table itself, the whole list is reloaded.
            List<Guid> arrList = new List<Guid>();
            for (int i = 0; i < rows.Length; i++)
            {
                arrList.Add(rows[i].Field<Guid>("PK_Person"));
            }

            return LoadPersonen(arrList);

        }


        /// <summary>
        /// löscht die selektierten Personen (unabhängig vom selecte der andern Tabelle)
        /// </summary>
        /// <param name="pk_PersonArr"></param>
        public void RemovePersonen(List<DataRow> pk_PersonArr)
        {
            DataTable dt = DtSammelZertifikatPersonen;
            for(int i = 0; i<pk_PersonArr.Count; i++)
            {
                // Looks up each row by the value in its first column. The passed rows can come
                // from another table, as long as column 0 holds the person key; keys that are not
                // found are skipped.
                DataRow row = dt.Rows.Find(pk_PersonArr[i][0]);
                if (row != null)
                {
                    dt.Rows.Remove(row);
                }
            }
            dt.AcceptChanges();
        }


        /// <summary>
        /// Runs lazily: nothing happens until the result is enumerated. For each row, the header is
        /// copied and filled with the person data, and the person row is yielded. Saving happens
        /// only when the caller asks for the next element. If the enumeration stops early, the last
        /// yielded person is not saved. Each person is saved in its own transaction, so persons
        /// saved earlier stay committed if a later one fails.
        /// </summary>
        public IEnumerable<DataRow> CreateCertifikateForValidPersons(DataRow[] rows, List<Tuple<Guid,Guid>> traderGroups)
        {
            List<Guid> fk_KDLArr = getKDLsArr();

            string fk_KDLsStr= null;
            if (fk_KDLArr != null && fk_KDLArr.Count > 0)
            {
                fk_KDLsStr = string.Join("", fk_KDLArr.ToArray());
            }

            for (int i = 0; i < rows.Length; i++)
            {
                // Each person gets an independent copy of the header row. AcceptChanges on the
                // copy makes the per-person edits below its only pending changes.
                using (DataTable dtSammel = DtSammelZertifikat.Copy())
                {
                    dtSammel.AcceptChanges();
                    DataRow dr = dtSammel.Rows[0];
                    dr.BeginEdit();

                    Guid pk_Person = rows[i].Field<Guid>("PK_Person");
                    bool isParent = rows[i].Field<bool>("IsParent");

                    // The KDLs come from the person row, not from the global KDL selection.
                    dr["FK_KonZertDienstleistungen"] = rows[i]["FK_KDLs"];
                    dr["SpracheKunde"] = dr["Sprache"];
                    dr["FK_Kunde"] = rows[i]["FK_Kunde"];
                    dr["FK_ZertAuftrag"] = rows[i]["FK_ZertAuftrag"];
                    dr.EndEdit();

                    //this allows for caller who invokes this method to display progress information. The loop should
                    //wait for caller to enter the next iteration, which is why it is necessary to yield at this point.
                    yield return rows[i];

                    var objSammelZertifikat = getDataAccessObject(_SammelZertifikat, true);

                    try
                    {
                        BeginnTran();
                        objSammelZertifikat.Update(dtSammel);

                        // Read from the copy after Update. traderGroups must be non-null, and only
                        // parent persons are added to it, with this key.
                        Guid pk_ZertifizierungDruckOut = dtSammel.Rows[0].Field<Guid>("PK_ZertifizierungDruckOut");
                        if (isParent) traderGroups.Add(new Tuple<Guid, Guid>(pk_Person,pk_ZertifizierungDruckOut));

                        //nachträglich die Zeile löschen
                        rows[i].Delete();

                        CommitTran();
                    }
                    catch (Exception ex)
                    {
                        // Rolls back only this person's save and rethrows, which ends the
                        // enumeration.
                        RollBackTran();
                        throw ex;
                    }
                }
            }
        }

        public void Update()
        {

        }




        /// <summary>
        /// Every person row gets the Grau status with the text "---" for both the KDL and the
        /// certificate status, and loses AllowCreate. The closing AcceptChanges leaves no pending
        /// edits.
        /// </summary>
        public void SetPersonenInvalid()
        {
            DataTable dt = DtSammelZertifikatPersonen;
            DataRow[] rows = dt.Select();
            dt.BeginLoadData();
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i]["FK_StatusKDL"] = (int)StatusEnum.Grau;
                rows[i]["StatusKDL"] = "---";
                rows[i]["FK_StatusZert"] = (int)StatusEnum.Grau;
                rows[i]["StatusZert"] = "---";


                rows[i]["AllowCreate"] = false;

            }
            dt.EndLoadData();
            dt.AcceptChanges();
        }

        /// <summary>
        /// Takes the latest ZertGueltigBis among checked KDL rows that pass the view filter; null
        /// dates are skipped. For example, checked dates d1 &lt; d2 give d2. If no checked row has
        /// a date, the season end GueltigBisSaison is used, which must then be non-null.
        /// </summary>
        public void SetGueltigBisDatum()
        {
            DataTable dt = Dt_SammelZertifikatZuKDL;
            DataRow[] rows = dt.Select(dt.DefaultView.RowFilter);
            DateTime maxDatum = DateTime.MinValue;
            for (int j = 0; j < rows.Length; j++)
            {
                if ((bool)rows[j]["JaNein"])
                {
                    if(rows[j]["ZertGueltigBis"].IsNotNull())
                    {
                        DateTime dtGtBis = rows[j].Field<DateTime>("ZertGueltigBis");
                        if (dtGtBis > maxDatum)
                        {
                            maxDatum = dtGtBis;
                        }
                    }
                }
            }

            if(maxDatum == DateTime.MinValue)
            {
                maxDatum = DrSammelZert.Field<DateTime>("GueltigBisSaison");
            }

            DrSammelZert["GueltigBis"] = maxDatum;
        }


        #endregion

        /// <summary>
        /// Stored as ints in FK_StatusKDL and FK_StatusZert; SetPersonenInvalid writes Grau.
        /// </summary>
        public enum StatusEnum
        {
            Grau = 3107208,
            Rot = 3084870,
            Gruen = 3084871,
            Gelb = 3084872
        }
    }
}
