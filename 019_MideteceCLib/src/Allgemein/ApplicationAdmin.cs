/*
 * Loads and saves the rows of the ApplicationAdmin table. GetDatenApplications merges the rows
 * from the data-access object into DsDaten and registers the table for automatic primary keys.
 * Update then writes that same DsDaten table back in a transaction. Update relies on the table
 * being in DsDaten, so a load has to come first. GetMetaDaten installs an empty static metadata
 * set.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Allgemein
{
    using Midetec.eCDal;

    using IDataAccessLayerBase;

    using Midetec.eCLib.eCLibBuilder;

    public class ApplicationAdmin : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta = null;

        public ApplicationAdmin() { }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet dsAllgemein = new DataSet();

            this.DsMeta = dsAllgemein;
        }

        public void GetDaten(String[] param)
        {
            //keine Implementierung nötig
        }

        public void Update()
        {
            try
            {
                IDataAccessObject daten = this.getDataAccessObject("ApplicationAdmin", true);

                // The transaction starts only after the data-access object has been obtained, and
                // it wraps just the one table update.
                this.BeginnTran();

                daten.Update(DsDaten.Tables["ApplicationAdmin"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                // A failure anywhere in the try rolls back and passes the exception on to the
                // caller.
                this.RollBackTran();
                throw ex;
            }
        }

        DataSet IDataLib.DsDaten
        {
            get { return DsDaten; }
            set { }
        }

        DataSet IDataLib.DsMetaDaten
        {
            get { return DsMetaDaten; }
            set { }
        }

        public void GetDatenApplications()
        {
            IDataAccessObject daten = this.getDataAccessObject("ApplicationAdmin");
            this.DsDaten.Merge(daten.GetDaten());
            // Registering after the merge means the ApplicationAdmin table already exists in
            // DsDaten when the lookup runs.
            this.RegisterAutoSetPK(this.DsDaten.Tables["ApplicationAdmin"]);
        }
    }
}
