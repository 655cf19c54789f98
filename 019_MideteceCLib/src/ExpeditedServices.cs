/*
 * Loads, constrains and saves one table of expedited services, along with a lookup set that the
 * shared eCDataLib base reaches through data access objects. GetMetaDaten rebuilds a metadata
 * DataSet that sits in a static field, so all instances share it. The set holds a category helper
 * table and an article table that gets a placeholder row before it is renamed with a "hil" prefix.
 * GetDaten clears and refills the data table, then forbids nulls in four foreign-key columns so
 * incomplete rows are rejected before Update. Update writes the table inside a transaction and
 * rolls back before rethrowing any exception.
 */
#region using

using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.Core.Data;

#endregion

namespace Midetec.eCLib
{
    public class ExpeditedServices : eCDataLib, IDataLib
    {
        #region Datensetzuweisung

        #region DsMeta
        /// <summary>
        /// Static, so every instance reads and replaces the same metadata set; the _DsMeta override
        /// is how the base class's DsMeta reaches this field.
        /// </summary>
        static private DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        #endregion
        #endregion Datensetzuweisung

        #region Methoden

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDaten("KategorieExpressService", StDeletedRow.Show)); 
                IDataAccessObject dao = getDataAccessObject("ExpeditedServicesArtikel");
                ds.Tables.Add(dao.GetDaten());
                // The placeholder row must be added before the rename on the next line, because
                // after it Tables["ExpeditedServicesArtikel"] returns null.
                InsertRowForNothingSelected(ds.Tables["ExpeditedServicesArtikel"]);
                ds.Tables["ExpeditedServicesArtikel"].TableName = "hilExpeditedServicesArtikel";

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        public void GetDaten(string[] param)
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("ExpeditedServices");
                // Clearing first stops rows from an earlier call from surviving alongside the new
                // result, since Merge alone keeps rows the new query no longer returns.
                if (DsDaten.Tables.Contains("ExpeditedServices"))
                    DsDaten.Tables["ExpeditedServices"].Clear();
                this.DsDaten.Merge(dao.GetDaten(param));
                // Set after Merge so the constraint applies to the merged column; if a merged row
                // already holds DBNull here, setting AllowDBNull to false throws a DataException.
                DsDaten.Tables["ExpeditedServices"].Columns["FK_Person"].AllowDBNull = false;
                DsDaten.Tables["ExpeditedServices"].Columns["FK_PersonResponse"].AllowDBNull = false;
                DsDaten.Tables["ExpeditedServices"].Columns["FK_ExpeditedServicesKategorie"].AllowDBNull = false;
                DsDaten.Tables["ExpeditedServices"].Columns["FK_Artikel"].AllowDBNull = false;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public void Update()
        {
            try
            {
                BeginnTran();
                IDataAccessObject dao = getDataAccessObject("ExpeditedServices", true);
                dao.Update(this.DsDaten.Tables["ExpeditedServices"]);
                CommitTran();
            }
            catch (Exception exc)
            {
                // Rolling back before the rethrow keeps a failed table update from leaving part of
                // its writes committed.
                RollBackTran();
                throw exc;
            }
        }




        #endregion Methoden

    }
}
