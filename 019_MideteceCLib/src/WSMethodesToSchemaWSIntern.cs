using System;
using System.Data;
using Midetec.Core;

namespace Midetec.eCLib
{
    /// <summary>
    /// Beim Aufruf von Web-Systemen von Drittanbietern (Schlachtbetriebe) werden dessen Webmethoden 
    /// in eCPI auch auf Vorhandensein geprüft.
    /// Hier merken sich die Methoden welche in eCPI-Interface vorhanden sind.
    /// Dies wird gebraucht zbs wenn ein System von eineme Drittanbieter kein Aufruf auf 
    /// CheckApi hat.
    /// </summary>
    public class WSMethodesToSchemaWSIntern : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region IDatalib Member

        /// <summary>
        /// Static, so one metadata set is shared by all instances of this class.
        /// </summary>
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region constructors
        public WSMethodesToSchemaWSIntern()
        {
        }

        #endregion

        /// <summary>
        /// Lädt die Metadaten (Nur für Intern)
        /// </summary>
        public override void GetMetaDaten()
        {

            // A fresh metadata set replaces the shared one on every call; nothing is loaded into
            // it.
            DsMeta = new DataSet();
            DataSet dsMetaTemp = DsMeta;

            try
            {
                #region Lookup Tabellen FK

                // hier kommt nichts.  

                #endregion 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lädt die Daten
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject doaTiergruppe = getDataAccessObject("WSMethodesToSchemaWSIntern");
                // Data is loaded into a temporary set first, so DsDaten is cleared only when the
                // query has succeeded.
                ds.Tables.Add(doaTiergruppe.GetDaten(param));

                DsDaten.Clear();

                DsDaten.Merge(ds);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Datenbank-Update
        /// </summary>
        public void Update()
        {
            // The data access object is fetched but nothing is written; the transaction opens and
            // commits with no changes.
            IDataAccessLayerBase.IDataAccessObject doaTiergruppe = getDataAccessObject("WSMethodesToSchemaWSIntern", true);

            try
            {
                BeginnTran();
                //Diese Meine MDT kommen nicht in eCPI DB. 
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion
    }
}
