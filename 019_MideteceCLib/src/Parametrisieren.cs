using System;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.eCDal;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;

namespace Midetec.eCLib
{
    /// <summary>
    /// Parametrisieren
    /// </summary>
    public class Parametrisieren : eCDataLib, IDataLib
    {
        #region Public Declarations

        /// <summary>
        /// Static, so all Parametrisieren instances share one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Metadaten-DataSet
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        /// <summary>Konstruktor
        /// </summary>
        public Parametrisieren()
        {
        }

        #region Public Methods

        #region IDataLib Members

        /// <summary>
        /// Meta Daten für die Liste
        /// </summary>
        public override void GetMetaDaten()
        {
            //Metadatenset anlegen und zuweisen
            DsMeta = new DataSet();
            DataSet _dsTemp = DsMeta;

            try
            {
                _dsTemp.Tables.Add(GetHilfsDaten("Parametrisieren", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// neu
        /// </summary>
        /// <param name="param">Suchparameter</param>
        public void GetDaten(string[] param)
        {
            //Metadatenset anlegen und zuweisen
            // GetDaten uses its own DataSet, so metadata built earlier by GetMetaDaten is kept.
            DataSet _dsTemp = new DataSet();

            try
            {
                IDataAccessObject doa = getDataAccessObject("Parametrisieren");
                doa.Sprache = Sprache;
                doa.User = User;
                _dsTemp.Tables.Add(doa.GetDaten(param));

                // DsDaten is emptied before the merge, so only the latest query result is kept.
                DsDaten.Clear();
                DsDaten.Merge(_dsTemp);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Leere Transaktion (keine Tabellen zu speichern)
        /// </summary>
        public void Update()
        {
            try
            {
                // The transaction opens and commits with no writes, so callers can still call
                // Update the same way as on the other classes.
                BeginnTran();

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion      


        #endregion
    }
}
