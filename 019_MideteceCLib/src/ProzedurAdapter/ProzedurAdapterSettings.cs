/*
 * Loads, edits and saves stored-procedure adapter definitions, their conditions and their test
 * parameters as tables in the inherited DsDaten DataSet. InitDaten or SetToAdapter choose an
 * adapter and call GetDataAdapterBedingung. That method loads the adapter's condition rows into
 * one shared table at most once per adapter, tracked in loadedParameter, and filters the view to
 * that adapter. GetProzedurAdapterParameter and UpdateDict move test values between the
 * test-parameter table and a name-to-value dictionary, and UpdateTestParameter saves them together
 * with the adapter's ParametersSaved flag. Update saves adapters and conditions in one
 * transaction, then drops temporary procedures and clears the adapter cache through
 * ProzedurAdapterBuilder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ProzedurAdapter
{
    /// <summary>
    /// 29.04.2010: BC: eProzedur-Adapter, Datenschnittstelle (CodeCursor)
    /// </summary>
    public class ProzedurAdapterSettings : eCDataLib, IDataLib
    {
        #region Variablen
        /// <summary>
        /// Primary keys of adapters whose condition rows have already been requested; prevents
        /// loading the same adapter a second time.
        /// </summary>
        private List<Guid> loadedParameter;
        #endregion Variablen

        #region Konstruktor
        public ProzedurAdapterSettings()
            : base()
        {
            this.loadedParameter = new List<Guid>();
        }
        #endregion Konstruktor

        #region Methoden
        public const string _ProzedurAdapter = "ProzedurAdapter";
        public const string _ProzedurAdapterBedingung = "ProzedurAdapterBedingung";
        public const string _ProzedurAdapterTestParameter = "ProzedurAdapterTestParameter";
        /// <summary>
        /// Static, so the lookup tables built by GetMetaDaten are shared by all instances.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {

            // A new DataSet replaces any earlier meta data. The ProzedurAdapterModul,
            // ProzedurAdapterKategorie and ProzedurAdapterAuspraegung lookup tables are loaded
            // into it with deleted rows shown.
            DataSet dsMeta = DsMeta = new DataSet();

            dsMeta.Tables.Add(GetHilfsDaten("ProzedurAdapterModul", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("ProzedurAdapterKategorie", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("ProzedurAdapterAuspraegung", StDeletedRow.Show));
        }

        #region Tabellenzugriff

        /// <summary>
        /// 04.05.2010: DataTable ProzedurAdapter
        /// </summary>
        public System.Data.DataTable DtProzedurAdapter
        {
            // Returns null until a table of this name has been added to DsDaten, as InitDaten
            // does.
            get { return this.DsDaten.Tables[_ProzedurAdapter]; }
        }
        /// <summary>
        /// 30.04.2010: DataTable ProzedurAdapterBedingung
        /// </summary>
        public System.Data.DataTable DtProzedurAdapterBedingung
        {
            get { return this.DsDaten.Tables[_ProzedurAdapterBedingung]; }
        }
        /// <summary>
        /// 12.05.2010: DataTable ProzedurAdapterTestParameter
        /// </summary>
        public System.Data.DataTable DtProzedurAdapterTestParameter
        {
            get { return this.DsDaten.Tables[_ProzedurAdapterTestParameter]; }
        }
        #endregion Tabellenzugriff
        /// <summary>
        /// 01.05.2010, Identification
        /// </summary>
        /// <param name="param">[0] ... Identification</param>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public void InitDaten()
        {
            // Clearing the tracking list together with the condition rows forces the next
            // GetDataAdapterBedingung to load again.
            this.loadedParameter.Clear();
            if (this.DtProzedurAdapterBedingung != null) this.DtProzedurAdapterBedingung.Clear();

            System.Data.DataTable dtProAdapter = base.addDsTable(_ProzedurAdapter, _ProzedurAdapter, true, false);
            // bei differnzierungen zum Modul, Kategorie ist eine Einschränkuung und Ansicht gefordert
            System.Guid pkAdapter = System.Guid.Empty;
            // The first row of the default view selects the adapter. With no rows Guid.Empty is
            // used, and its conditions are requested like any other key.
            if (dtProAdapter.DefaultView.Count > 0)
            {
                pkAdapter = (System.Guid)dtProAdapter.DefaultView[0]["PK_ProzedurAdapter"];
            }
            this.GetDataAdapterBedingung(pkAdapter);
        }

        public void SetToAdapter(int fk_DatenModul, int fk_HaupKategorie)
        {
            System.Data.DataTable dtProAdapter = this.DtProzedurAdapter;
            // The filter stays on the adapter view after the call. For example, module 3 and
            // category 7 show only rows with FK_DatenModul = 3 and FK_HaupKategorie = 7, and the
            // first of them, if any, is selected.
            dtProAdapter.DefaultView.RowFilter = string.Format("FK_DatenModul = {0} and FK_HaupKategorie = {1} ", fk_DatenModul, fk_HaupKategorie);
            System.Guid pkAdapter = System.Guid.Empty;
            if (dtProAdapter.DefaultView.Count > 0)
            {
                pkAdapter = (System.Guid)dtProAdapter.DefaultView[0]["PK_ProzedurAdapter"];
            }
            this.GetDataAdapterBedingung(pkAdapter);
        }
        public DataTable GetDataAdapterBedingung(Guid pk_ProzedurAdapter)
        {
            System.Data.DataTable dtBedingung = DtProzedurAdapterBedingung;

            // newT is true only when the condition table does not exist yet; the column defaults
            // below are set just then.
            bool newT = dtBedingung == null;

            if (newT || !this.loadedParameter.Contains(pk_ProzedurAdapter))
            {
                // Requests the rows for this key through addDsTable and records the key, so later
                // calls with the same key skip the load.
                dtBedingung = base.addDsTable(_ProzedurAdapterBedingung, _ProzedurAdapterBedingung, true, true, new string[] { pk_ProzedurAdapter.ToString() });
                this.loadedParameter.Add(pk_ProzedurAdapter);
                if (newT)
                {

                    // Primary-key handling and defaults for new condition rows are set once, on
                    // the table's first creation.
                    this.RegisterAutoSetPK(dtBedingung);
                    dtBedingung.Columns["Code"].DefaultValue = "000";
                    dtBedingung.Columns["Bezeichnung"].DefaultValue = "<bedingung>";
                    dtBedingung.Columns["IsParameter"].DefaultValue = 1;
                    dtBedingung.Columns["IsSystemSetting"].DefaultValue = 0;
                    dtBedingung.Columns["IsModul"].DefaultValue = 0;
                    dtBedingung.Columns["BedingungKey"].DefaultValue = string.Empty;
                    dtBedingung.Columns["TrueIFValueIsNull"].DefaultValue = 0;
                    dtBedingung.Columns["TrueIFValueIsNotNull"].DefaultValue = 0;
                    dtBedingung.Columns["Aktiv"].DefaultValue = 1;
                }
            }
            // Set on every call, even without a load, so new rows belong to the currently selected
            // adapter and the view shows only its conditions.
            dtBedingung.Columns["FK_ProzedurAdapter"].DefaultValue = pk_ProzedurAdapter;
            dtBedingung.DefaultView.RowFilter = string.Format("FK_ProzedurAdapter = '{0}'", pk_ProzedurAdapter);
            return dtBedingung;
        }

        /// <summary>
        /// 12.05.2010: Gibt zu einem ProzedurAdapter die TestParameter zurück
        /// </summary>
        public DataTable GetProzedurAdapterParameter(Guid pk_ProzedurAdapter, Dictionary<string, object> dict)
        {
            System.Data.DataTable dtBedingung = addDsTable(_ProzedurAdapterTestParameter, pk_ProzedurAdapter.ToString());
            dtBedingung.Columns["FK_ProzedurAdapter"].DefaultValue = pk_ProzedurAdapter;
            // ParameterName becomes the primary key so that Rows.Find can look rows up by name
            // below.
            dtBedingung.PrimaryKey = new DataColumn[] { dtBedingung.Columns["ParameterName"] };
            int ctr = 0;
            foreach (var item in dict)
            {
                // Existing rows keep their settings; only TestValue is overwritten, and only when
                // the dictionary value is neither null nor DBNull.
                DataRow dr = dtBedingung.Rows.Find(item.Key);
                bool existing = dr != null;
                if (!existing) dr = dtBedingung.NewRow();
                if (item.Value != null && item.Value != DBNull.Value) dr["TestValue"] = item.Value.ToString();

                if (!existing)
                {
                    dr["ParameterName"] = item.Key;
                    dr["FK_ProzedurAdapter"] = pk_ProzedurAdapter;
                    dr["NullValues"] = false;
                    dr["AutoGenerate"] = false;
                    dr["ValueList"] = string.Empty;
                    dr["SQLStatement"] = string.Empty;
                    // New rows are inserted at the position of their dictionary entry, so the
                    // table follows the dictionary's order; e.g. a new second key goes in at index
                    // 1.
                    dtBedingung.Rows.InsertAt(dr, ctr);
                }

                ctr++;
            }
            // Marks the prefilled and updated rows as unchanged.
            dtBedingung.AcceptChanges();
            return dtBedingung;
        }

        /// <summary>
        /// Writes each test-parameter row back into the given dictionary: existing keys are
        /// overwritten and missing keys are added. Empty or null TestValues become DBNull.Value,
        /// and the same dictionary instance is returned.
        /// </summary>
        public Dictionary<string, object> UpdateDict(Dictionary<string, object> dict)
        {
            DataTable dt = this.DtProzedurAdapterTestParameter;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string key = dt.Rows[i]["ParameterName"].ToString();
                object val = dt.Rows[i]["TestValue"];
                if (val == null || String.IsNullOrEmpty(val.ToString())) val = DBNull.Value;
                if (dict.ContainsKey(key))
                    dict[key] = val;
                else
                    dict.Add(key, val);
            }

            return dict;
        }

        /// <summary>
        /// 12.05.2010: Speichert zu einem ProzedurAdapter die TestParameter
        /// </summary>
        public void UpdateTestParameter(Guid pk_ProzedurAdapter)
        {
            DataTable dtProzedurAdapter = DtProzedurAdapter;
            DataTable dtTestParameter = this.DtProzedurAdapterTestParameter;
            // Rows.Find needs a primary key on the adapter table, and the row must be present
            // because it is dereferenced next.
            DataRow dr = dtProzedurAdapter.Rows.Find(pk_ProzedurAdapter);
            DataRow[] drs = dtTestParameter.Select(string.Format("FK_ProzedurAdapter = '{0}'", pk_ProzedurAdapter));

            // AcceptChanges comes before the assignment, so the adapter row reaches the save with
            // only ParametersSaved changed. The test-parameter rows are likewise reset before
            // their FK is set.
            dr.AcceptChanges();
            dr["ParametersSaved"] = true;
            for (int i = 0; i < drs.Length; i++)
            {
                drs[i].AcceptChanges();
                drs[i]["FK_ProzedurAdapter"] = pk_ProzedurAdapter;
            }


            IDataAccessLayerBase.IDataAccessObject ad1 = getDataAccessObject("ProzedurAdapterSaveParametrs", true);
            IDataAccessLayerBase.IDataAccessObject ad2 = getDataAccessObject(_ProzedurAdapterTestParameter, true);

            // Aktuelles Tabellenobjekt updaten
            try
            {
                // Both saves share one transaction; on any exception it is rolled back and the
                // exception is rethrown.
                BeginnTran();
                ad1.Update(new DataRow[] { dr });
                ad2.Update(drs);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject ad1 = getDataAccessObject(_ProzedurAdapter, true);
            IDataAccessLayerBase.IDataAccessObject ad2 = getDataAccessObject(_ProzedurAdapterBedingung, true);
            // Aktuelles Tabellenobjekt updaten
            try
            {
                BeginnTran();
                ad1.Update(this.DtProzedurAdapter);
                ad2.Update(this.DtProzedurAdapterBedingung);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            // Reached only after a successful commit: drops the temporary procedures with the
            // shared prefix and empties the adapter cache. A failed save skips both.
            ProzedurAdapterBuilder.DropAllTempProcedures();
            ProzedurAdapterBuilder.ClearAdapter();
        }

        #endregion Methoden
    }
}
