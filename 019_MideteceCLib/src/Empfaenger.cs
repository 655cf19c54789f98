using System;
using System.Data;

namespace Midetec.eCLib 
{
    /// <summary>
    /// Objekt für EmailVersand
    /// </summary>
    public class Empfaenger : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        #region StaticDatasets

        private static DataSet _dsMeta;
        /// <summary>
        /// statisches DataSet
        /// </summary>
        protected override DataSet _DsMeta 
        {  get { return _dsMeta; }
           set{_dsMeta = value;} }
        
        #endregion StaticDatasets

        /// <summary>
        /// Must be set before GetDaten; its column names become the rows of the recipient list.
        /// </summary>
        public DataTable dtTemp;


        #region constructors

        public Empfaenger()
            : base()
        { }

        #endregion constructors

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
                

            }
            catch (Exception e)
            {
                throw e;
            }
        }






        /// <summary>
        /// Liefert die DatenTable
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public void GetDaten(string[] param)
        {
            DataSet dsTemp = new DataSet();

            try
            {
                DataTable dt = new DataTable("EmpfaengerSuche");
                DataColumn dc = new DataColumn("Bezeichnung");
                dc.DefaultValue = "";
                dt.Columns.Add(dc);
                dt.Columns.Add("Empfaenger", System.Type.GetType("System.Boolean"));
                // One row per column of dtTemp, each initially not selected as recipient.
                foreach(DataColumn col in dtTemp.Columns)
                {
                    DataRow dr = dt.NewRow();
                    dr["Bezeichnung"] = col.ColumnName;
                    dr["Empfaenger"] = false;
                    dt.Rows.Add(dr);
                }

                dsTemp.Tables.Add(dt);

                DsDaten.Clear();
                // Clear keeps the schema, so the merged rows land in the existing table.
                DsDaten.Merge(dsTemp); //Merge ist wichtig, denn nach dem Update wird das DS gelöscht, das Schema bleibt aber erhalten.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Aktualisiert die Daten in der DB.
        /// </summary>
        public void Update()
        {
            //get dal object for each table
            IDataAccessLayerBase.IDataAccessObject dalEmpfaenger = getDataAccessObject("Empfaenger", true);

            // update dataset
            try
            {
                // begin transaction
                BeginnTran();

                // Only the first table is saved, so the recipient table has to stay first in
                // DsDaten.
                dalEmpfaenger.Update(DsDaten.Tables[0]);

                // commit transaction
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();

                throw e;
            }
        }
    }
}
