/*
 * Reads the KDLZuKundeWMS table for the given parameters into DsDaten, replacing earlier rows, and
 * then merges in the metadata set, which GetMetaDaten leaves empty. Update writes nothing.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    /// <summary>
    /// Zusammenfassung für KDLZuKundeWMS.
    /// </summary>
    public class KDLZuKundeWMS : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #region "Constructor"


        public KDLZuKundeWMS()
            : base()
        {
        }

        #endregion

        #region IDataLib Members

        public override void GetMetaDaten()
        {
            // Das DataSet MetaDaten neu aufbauen
            DsMeta = new DataSet();
            System.Data.DataSet _DsMeta = DsMeta;
        }

        #endregion

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject _IDataAccessObject = this.getDataAccessObject("KDLZuKundeWMS");
                ds.Tables.Add(_IDataAccessObject.GetDaten(param));
                // The data is first read into a separate DataSet, so DsDaten is emptied only after
                // the load has succeeded.
                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);

                this.DsDaten.Merge(this.DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
             
        }
        public void Update()
        {

        }
    }
}
