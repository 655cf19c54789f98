/*
 * Backs the search view for expedited services and uses the same shared-static metadata pattern as
 * the edit class. GetMetaDaten adds two empty helper tables from GetHilfsDatenLeer and the article
 * table, which gets a placeholder row and then a "hil" name. GetDaten hands the loading of the
 * "ExpeditedServicesSuche" table to the base addDsTable. Update writes that table inside a
 * transaction and rolls back on failure.
 */
#region using

using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using IDataAccessLayerBase;
using BusinessLayerBase;

#endregion

namespace Midetec.eCLib
{
    public class ExpeditedServicesSuche : eCDataLib, IDataLib
    {

        #region Datensetzuweisung

        #region DsMeta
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
            // The chained assignment stores the new set in the static field through DsMeta and
            // keeps a local reference for the adds below.
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDatenLeer("KategorieExpressService", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("StatusExpressService", eCDataLib.StDeletedRow.Show));
            IDataAccessObject dao = getDataAccessObject("ExpeditedServicesArtikel");
            ds.Tables.Add(dao.GetDaten());
            // The placeholder row goes in while the table still has its data-access name; after
            // the rename on the next line, that name no longer finds it.
            InsertRowForNothingSelected(ds.Tables["ExpeditedServicesArtikel"]);
            ds.Tables["ExpeditedServicesArtikel"].TableName = "hilExpeditedServicesArtikel";
        }


        public void GetDaten(string[] param)
        {
          this.addDsTable("ExpeditedServicesSuche", param);
        }

        public void Update()
        {
            try
            {
                BeginnTran();
                IDataAccessObject dao = getDataAccessObject("ExpeditedServicesSuche", true);
                dao.Update(this.DsDaten.Tables["ExpeditedServicesSuche"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                // A bare throw rethrows the original exception with its stack trace after the
                // rollback.
                throw;
            }
        }




        #endregion Methoden
    }
}
