/*
 * Shows SAP import log entries. GetMetaDaten loads two filter lists, years and keys, into the
 * shared metadata set. GetDaten replaces the rows in DsDaten with the log rows returned for the
 * given parameters.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// SapImpLog
    /// </summary>
    public class SapImpLog : eCDataLib, IDataLib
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
        public SapImpLog()
        {

        }
        #endregion
        #region Metadaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsHeader = DsMeta;
            try
            {
                // SapLogJahr
                IDataAccessObject daSapLogJahr = getDataAccessObject("SapLogJahr");
                // new string[1] passes a single parameter whose value is null. The resulting table
                // is then given its hil name before being added.
                DataTable dt = daSapLogJahr.GetDaten(new string[1]);
                dt.TableName = "hilSapLogJahr";
                dsHeader.Tables.Add(dt);
                // SapLogKey
                daSapLogJahr = getDataAccessObject("SapLogKey");
                dt = daSapLogJahr.GetDaten(new string[1]);
                dt.TableName = "hilSapLogKey";
                dsHeader.Tables.Add(dt);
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
                IDataAccessObject daVors = getDataAccessObject("SapImpLog");
                ds.Tables.Add(daVors.GetDaten(param));
                // Clear keeps the schema of existing tables but drops their rows, so after Merge
                // only the newly loaded log rows remain.
                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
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
        }
        #endregion
    }
}
