/*
 * Reads ingredient search results through the ZutatenSuche access object with the caller's
 * parameters and puts them, with the empty meta set merged in, into DsDaten.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Stellt die Daten der ZutatenSuche-DataLib dar.
    /// </summary>
    public class ZutatenSuche : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ZutatenSuche()
            : base()
        {

        }

        public override void GetMetaDaten()
        {
            // The meta set is created empty, so the merge in GetDaten adds no tables.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
            
            }
            catch (Exception exG)
            {
                throw exG;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                // The language and the user of this instance are handed to the access object
                // before it reads.
                IDataAccessObject dao = getDataAccessObject("ZutatenSuche");
                dao.Sprache = this.Sprache;
                dao.User = this.User;

                // Zutaten
                ds.Tables.Add(dao.GetDaten(param));

                // Clear followed by Merge replaces the previous search result with the new one.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exGD)
            {
                throw exGD;
            }
        }

        public void Update()
        {
            try
            {
            }
            catch (Exception exU)
            {
                throw exU;
            }
        }

    }
}
