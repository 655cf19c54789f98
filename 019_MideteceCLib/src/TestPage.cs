/*
 * Loads a TestPage master table with its detail table, runs a search into a separate TestPageSuche
 * table, and saves master then detail in one transaction. Metadata holds an empty-entry contract
 * type lookup and an address type lookup.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class TestPage : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Table and data access name of the master data.
        /// </summary>
        public static string DataSourceName = "TestPage";
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public TestPage()
        {
        }

        /// <summary>
        /// Mit dem Constructor wird ein Datenobjekt zugewiesen.
        /// </summary>
        /// <param name="daten"></param>
        public TestPage(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }
        /// <summary>
        /// laden der benötigten Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet myDs = this.DsMeta;

            // Contract types get an empty entry; address types do not.
            myDs.Tables.Add(GetHilfsDatenLeer("Vertragsart", StDeletedRow.Show));
            myDs.Tables.Add(GetHilfsDaten("AdressArt", StDeletedRow.Show));
        }

        /// <summary>
        /// Master and detail are loaded with the same param, after clearing DsDaten, and metadata
        /// is merged last.
        /// </summary>
        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(DataSourceName);
            IDataAccessLayerBase.IDataAccessObject daoDetail = this.getDataAccessObject("TestPageDetail");

            DsDaten.Clear();
            DsDaten.Merge(dao.GetDaten(param));
            DsDaten.Merge(daoDetail.GetDaten(param));

            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(DataSourceName);

            DsDaten.Clear();

            DataTable dt = dao.GetDatenSuche(param);
            // Renaming keeps the search rows apart from a loaded TestPage table of the same shape
            // in DsDaten.
            dt.TableName = "TestPageSuche";

            DsDaten.Merge(dt);

            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(DataSourceName, true);
                IDataAccessLayerBase.IDataAccessObject daoDetail = this.getDataAccessObject("TestPageDetail", true);
                
                // The master is written before the detail. A failure in either rolls back both.
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables[DataSourceName]);
                daoDetail.Update(this.DsDaten.Tables["TestPageDetail"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        public Guid NewRow ()
        {
            // The first column gets a new Guid key, which is returned.
            DataRow dr = base.newRow(DsDaten.Tables[DataSourceName]);
            Guid pk = Guid.NewGuid();
            
            dr[0] = pk;
            
            return pk;
        }
    }
}
