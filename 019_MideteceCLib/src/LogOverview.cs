using System;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using System.Windows.Forms;


namespace Midetec.eCLib
{
    public class LogOverview : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all LogOverview instances share one metadata set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public LogOverview()
        { }

        /// <summary>
        /// Methode die die Daten der Metadaten Tabellen aus der Datenbank holt.
        /// Die Metadaten Tabellen müssen im DataSet DsMetaDaten gespeichert werden.
        /// </summary>
        public override void GetMetaDaten()
        {
            // There are no lookup tables, so DsMeta is just reset to an empty set.
            this.DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            try
            { }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode die die Daten aus der Datenbank holt.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                // The data comes from the "Ticket" query, not from a query of its own name.
                IDataAccessObject dao = getDataAccessObject("Ticket");
                ds.Tables.Add(dao.GetDaten(param));
                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
                this.DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Update Methode für Logging. -> z.B. Logout
        /// </summary>
        public void Update()
        {
        }
    }
}
