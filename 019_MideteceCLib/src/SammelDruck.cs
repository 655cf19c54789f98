/*
 * Loads and saves collective print jobs: a header table, its detail rows and two per-detail
 * country tables (included and excluded), plus lookup tables for editing. GetMetaDaten fills the
 * static metadata set shared by all instances. GetDaten replaces the contents of DsDaten and sets
 * defaults for new header and detail rows. The two country methods and GetDatenDetail then add or
 * reload rows in the loaded tables, so GetDaten must run first. Update drops incomplete headers
 * and writes all four tables in one transaction.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Sammeldruck
    /// </summary>
    public class SammelDruck : eCDataLib, IDataLib
    {
        #region Attribute

        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion
        #region Kontruktoren
        public SammelDruck()
        {

        }
        #endregion
        #region Metadaten
        public override void GetMetaDaten()
        {
            try
            {
                DsMeta = new DataSet();
                DataSet dsHeader = DsMeta;
                dsHeader.Tables.Add(GetHilfsDatenLeer("VerteilerListeVersandArt", StDeletedRow.Show));
                dsHeader.Tables.Add(GetHilfsDaten("EinheitZeitspanne", StDeletedRow.Show));
                dsHeader.Tables.Add(GetHilfsDatenLeer("PrintDirect", StDeletedRow.Show));
                dsHeader.Tables.Add(GetSprache("Sprache"));
                this.InsertRowForNothingSelected(dsHeader.Tables["hilSprache"]);
                Document dok = new Document();
                // Copy is needed because a DataTable can belong to only one DataSet, so adding the
                // Document's own table would throw. The copy also keeps the row inserted below out
                // of the Document's metadata.
                DataTable dataTable = dok.DsMetaDaten.Tables["hilPrinterSettings"].Copy();
                InsertRowForNothingSelected(dataTable);
                dsHeader.Tables.Add(dataTable);
                dsHeader.Tables.Add(GetHilfsDatenLeer("SystemFileKategorien", StDeletedRow.Show));
                DataTable dt = dsHeader.Tables["hilSystemFileKategorien"];
                // Rows flagged Del = 1 are marked deleted and AcceptChanges then removes them from
                // the table. For example, 5 categories with 2 flagged leave 3.
                DataRow[] dra = dt.Select("Del =1");
                foreach (DataRow dr in dra) dr.Delete();
                dt.AcceptChanges();
            }
            catch (Exception theException)
            {
                throw theException;
            }
        }
        #endregion
        #region Daten
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daSammelDruck = getDataAccessObject("SammelDruck");
                IDataAccessObject daSammelDruckDetail = getDataAccessObject("SammelDruckDetail");
                IDataAccessObject daSammelDruckDetailZuSTLaenderIncluded = getDataAccessObject("SammelDruckDetailZuSTLaenderIncluded");
                IDataAccessObject daSammelDruckDetailZuSTLaenderExcluded = getDataAccessObject("SammelDruckDetailZuSTLaenderExcluded");
                ds.Tables.Add(daSammelDruck.GetDaten(param));
                // When header rows came back but no key was given, the first column of the first
                // row becomes the only parameter, so the detail and country tables load for that
                // record. param[0] is read only when at least one row came back.
                if ((ds.Tables[0].Rows.Count > 0) && (param[0] == null)) param = new string[] { ds.Tables[0].Rows[0][0].ToString() };
                ds.Tables.Add(daSammelDruckDetail.GetDaten(param));
                ds.Tables.Add(daSammelDruckDetailZuSTLaenderIncluded.GetDaten(param));
                ds.Tables.Add(daSammelDruckDetailZuSTLaenderExcluded.GetDaten(param));
                // Tables[0] is the header and Tables[1] the detail table, by the order they were
                // added. DateTime.Now is taken once here, so every new row gets the load time, not
                // its own creation time.
                ds.Tables[0].Columns["Del"].DefaultValue = 0;
                ds.Tables[0].Columns["TimeStamp"].DefaultValue = DateTime.Now;
                ds.Tables[0].Columns["FK_User"].DefaultValue = new Guid(Midetec.eCLib.User.PK_Person);
                ds.Tables[1].Columns["Art"].DefaultValue = 0;
                ds.Tables[1].Columns["IsReport"].DefaultValue = 0;
                ds.Tables[1].Columns["Count"].DefaultValue = 1;
                ds.Tables[1].Columns["FK_PrinterSetting"].DefaultValue = Guid.Empty;
                ds.Tables[1].Columns["FK_SystemFileArt"].DefaultValue = 0;
                ds.Tables[1].Columns["Del"].DefaultValue = 0;
                ds.Tables[1].Columns["TimeStamp"].DefaultValue = DateTime.Now;
                ds.Tables[1].Columns["FK_User"].DefaultValue = new Guid(Midetec.eCLib.User.PK_Person);
                // Clear drops the rows of tables already in DsDaten but keeps their schema. Merge
                // then adds the new rows, and any table not yet present, matching tables by name.
                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
            }
            catch (Exception theException)
            {
                throw theException;
            }
        }

        /// <summary>
        /// Adds the included countries of one detail to the loaded table instead of replacing it.
        /// preserveChanges keeps pending edits on matching rows, and MissingSchemaAction.Error
        /// throws on any column the target table lacks.
        /// </summary>
        public void GetSammelDruckDetailZuSTLaenderIncluded(string fk_SammelDruckDetail)
        {
            IDataAccessObject daLaender = getDataAccessObject("SammelDruckDetailZuSTLaenderIncludedAdd");
            DataTable dt = daLaender.GetDaten(new string[] { fk_SammelDruckDetail });
            DsDaten.Tables["SammelDruckDetailZuSTLaenderIncluded"].Merge(dt, true, MissingSchemaAction.Error);
        }
        public void GetSammelDruckDetailZuSTLaenderExcluded(string fk_SammelDruckDetail)
        {
            IDataAccessObject daLaender = getDataAccessObject("SammelDruckDetailZuSTLaenderExcludedAdd");
            DataTable dt = daLaender.GetDaten(new string[] { fk_SammelDruckDetail });
            DsDaten.Tables["SammelDruckDetailZuSTLaenderExcluded"].Merge(dt, true, MissingSchemaAction.Error);
        }

        /// <summary>
        /// Empties the detail table first so rows of the previous header do not remain. If the
        /// table is absent, Merge creates it.
        /// </summary>
        public void GetDatenDetail(string fk_SammelDruck)
        {
            try
            {
                IDataAccessObject daSammelDruckDetail = getDataAccessObject("SammelDruckDetail");
                DataTable dt = daSammelDruckDetail.GetDaten(new string[] { fk_SammelDruck });
                if (DsDaten.Tables.Contains("SammelDruckDetail")) DsDaten.Tables["SammelDruckDetail"].Clear();
                DsDaten.Merge(dt);
            }
            catch (Exception theException)
            {
                throw theException;
            }
        }
        #endregion
        #region Update
        public void Update()
        {
            IDataAccessObject daSammelDruck = getDataAccessObject("SammelDruck", true);
            IDataAccessObject daSammelDruckDetail = getDataAccessObject("SammelDruckDetail", true);
            IDataAccessObject daSammelDruckDetailZuSTLaenderIncluded = getDataAccessObject("SammelDruckDetailZuSTLaenderIncluded", true);
            IDataAccessObject daSammelDruckDetailZuSTLaenderExcluded = getDataAccessObject("SammelDruckDetailZuSTLaenderExcluded", true);

            try
            {
                // Headers lacking Name or DatumVon are deleted. A row added since loading is
                // simply removed, while a stored row is marked deleted and reaches the update
                // below in that state.
                DataRow[] drs = DsDaten.Tables["SammelDruck"].Select("Name is null or DatumVon is null");
                foreach (DataRow dr in drs)
                {
                    dr.Delete();
                }
                // One transaction covers all four updates. Parent rows are written before the rows
                // that refer to them: header, then details, then their country lists.
                BeginnTran();
                daSammelDruck.Update(DsDaten.Tables["SammelDruck"]);
                daSammelDruckDetail.Update(DsDaten.Tables["SammelDruckDetail"]);
                daSammelDruckDetailZuSTLaenderIncluded.Update(DsDaten.Tables["SammelDruckDetailZuSTLaenderIncluded"]);
                daSammelDruckDetailZuSTLaenderExcluded.Update(DsDaten.Tables["SammelDruckDetailZuSTLaenderExcluded"]);
                CommitTran();
            }
            catch (Exception theException)
            {
                RollBackTran();
                throw theException;
            }
        }
        #endregion
    }
}
