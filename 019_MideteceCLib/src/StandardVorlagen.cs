/*
 * Loads and saves one template table through a data access object chosen by the constructor's
 * table name, "StandardVorlagen" by default. GetDaten replaces the rows in DsDaten with the
 * fetched rows plus the meta tables, and Update writes the table back in a transaction.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System;
using System.Data;

namespace Midetec.eCLib
{
    #region eine handgeschriebene IDataLib

    public class StandardVorlagen : eCDataLib, IDataLib
    {
        #region class specifics

        private static DataSet _dsMeta;
		/// <summary>
		/// Selects the data access object for both GetDaten and Update. The table in DsDaten is
		/// named StandardVorlagen whatever this value is.
		/// </summary>
		private string tablename;

        public StandardVorlagen() : this("StandardVorlagen")
        {
        }

        public StandardVorlagen(string tablename) :
            base()
        {
            this.tablename = tablename;
        }

        #region DataLib Methoden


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
        #region Meta

        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();
            DataSet dst = this.DsMeta;

            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion Meta

        public void GetDaten(string[] param)
        {
            try
            {
                DataSet ds = new DataSet();
                IDataAccessObject getter = this.getDataAccessObject(this.tablename);
                ds.Tables.Add(getter.GetDaten(param));
                // The fixed name lets Update find the table no matter which data access object
                // produced it.
                ds.Tables[0].TableName = "StandardVorlagen";

                // Clear removes the rows of every table but keeps the tables, so the merge fills
                // the existing schema.
                DsDaten.Clear();

                DsDaten.Merge(ds);
                
                // Meta tables are merged after the data, so DsDaten holds both.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Saves the loaded table via the data access object for tablename in one transaction. On failure it rolls back and
        /// rethrows.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject data;

                data = this.getDataAccessObject(tablename);
                this.BeginnTran();

                data.Update(this.DsDaten.Tables["StandardVorlagen"]);

                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }
        #endregion
        #endregion class specifics
    }

    #endregion eine handgeschriebene IDataLib
}
