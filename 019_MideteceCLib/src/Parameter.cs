using System;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.eCDal;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Parameter
    /// </summary>
    public class Parameter : eCDataLib, IDataLib
    {
        #region Public Declarations

        /// <summary>
        /// Static, so all Parameter instances share one metadata set.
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

        #region Public Methods

        #region IDataLib Members

        /// <summary>
        /// Metadatenset anlegen
        /// </summary>
        public override void GetMetaDaten()
        {
            //Metadatenset anlegen und zuweisen
            DsMeta = new DataSet();
            DataSet _dsTemp = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Details für Parameter laden
        /// </summary>
        /// <param name="param">ID anhand derer gesucht wird</param>
        public void GetDaten(string[] param)
        {
            //Temporäres Dataset mit Parametertabelle anlegen
            DataSet _dsTemp = new DataSet();

            try
            {
                IDataAccessObject doa = getDataAccessObject("Parameter");
                // Language and user are set on the data access object before the query runs.
                doa.Sprache = Sprache;
                doa.User = User;
                _dsTemp.Tables.Add(doa.GetDaten(param));
                //Vorhandene Daten löschen und neuen Strukturinfo von _dsMeta zuweisen
                DsDaten.Clear();
                // DsDaten is cleared first so that parameters loaded earlier do not remain next to
                // the new ones.
                DsDaten.Merge(_dsTemp);

                // Metadata is merged after the data, so its tables are added to the same DataSet.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update der Parametertabelle (_sDaten wird benötigt für die Transaktion)
        /// </summary>
        public void Update()
        {
            try
            {
                //Dataaccessobject anlegen
                IDataAccessObject doa = getDataAccessObject("Parameter", true);
                BeginnTran();
                // This relies on the parameter table being the first table in DsDaten.
                doa.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                // The rollback comes before the rethrow, so no partial write stays open.
                RollBackTran();
                throw ex;
            }
        }

        #endregion        

        #endregion
    }
}
