/*
 * Loads saved queries through the SaveQuery data access object, filtered by the given parameters
 * and run with the current language and user. The result first goes into a new DataSet that is
 * assigned to DsMeta. It is then copied into DsDaten after the existing rows are cleared.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    /// <summary>
    /// SaveQuery
    /// </summary>
    public class SaveQuery: eCDataLib, IDataLib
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
        public SaveQuery()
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
            DsMeta = new DataSet();
            DataSet dsHeader = DsMeta;
            try
            {
                IDataAccessObject daVorlagenZusatzTexteListe = getDataAccessObject("SaveQuery");
                // Language and user are set on the data access object before GetDaten, so the
                // query runs with them.
                daVorlagenZusatzTexteListe.Sprache = Sprache;
                daVorlagenZusatzTexteListe.User = this.User;
                dsHeader.Tables.Add(daVorlagenZusatzTexteListe.GetDaten(param));

                // Clearing first keeps rows from an earlier load from mixing with the new result.
                // Merge adds the table by name if it is new.
                this.DsDaten.Clear();
                this.DsDaten.Merge(dsHeader);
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
            try
            {
                BeginnTran();
                CommitTran();
            }
            catch (Exception theException)
            {
                RollBackTran();
                throw theException;
            }
        }
        #endregion
    }
}
