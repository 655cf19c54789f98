using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Wichtige Befehle und Anweisungen für die DA-Schicht
    /// </summary>
    public class PrintSammelDruck : eCDataLib, IDataLib
    {

        /// <summary>
        /// Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Übergibt das Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public PrintSammelDruck()
        {
        }

        /// <summary>
        /// Abruf der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet dsMeta = this.DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Abruf der Datensätze
        /// </summary>
        /// <param name="param">Where-Bedigungen und Parameter für den Abruf</param>
        public void GetDaten(string[] param)
        {
            // Unlike the other data classes, this method does not clear DsDaten before merging.
            // Repeated calls accumulate rows, and rows with a matching key are merged over.
            DataSet dsTmp = new DataSet();

            try
            {
                //daten jetzt mit der datenbank syncen

                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("PrintSammelDruck");
                dsTmp.Tables.Add(LDataAccessObject.GetDaten(param));

                this.DsDaten.Merge(dsTmp);
                // Tables[0] assumes the fetched table is the first one in DsDaten. The view sorts
                // by the primary key, so rows appear in key order.
                DsDaten.Tables[0].DefaultView.Sort = "PK_PrintSammelDruck";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
        }
    }
}
