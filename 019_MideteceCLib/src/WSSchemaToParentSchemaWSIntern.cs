/*
 * Loads the internal schema-to-parent-schema links into DsDaten through a data-access object of
 * the same name. The metadata set stays empty. Update obtains a data-access object and then begins
 * and commits a transaction with no write between the two calls.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class WSSchemaToParentSchemaWSIntern : eCDataLib, IDataLib 
    {
        #region Variablen

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
	        set { _dsMeta = value; }
        }
        #endregion

        public WSSchemaToParentSchemaWSIntern()
        {
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Daten abrufen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("WSSchemaToParentSchemaWSIntern");

                // The query result goes into a temporary set first, so DsDaten is cleared only
                // after the query has succeeded.
                dsDaten.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Datenupdates
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("WSSchemaToParentSchemaWSIntern",true);
            try
            {
                BeginnTran();

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }


    }
}
