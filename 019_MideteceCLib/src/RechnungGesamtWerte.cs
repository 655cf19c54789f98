/*
 * Loads invoice total values for the given parameters into the instance's DsDaten through the
 * RechnungGesamtWerte data access object, after passing it the current language and user.
 * GetMetaDaten only replaces the meta set with an empty DataSet, and Update does nothing.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class RechnungGesamtWerte : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares one meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public RechnungGesamtWerte() { }

        /// <summary>
        /// Metadaten laden
        /// </summary>
        public override void GetMetaDaten()
        {
            // DsMeta initialisieren
            DsMeta = new DataSet();
            var ds = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("RechnungGesamtWerte");
            da.Sprache = Sprache;
            da.User = User;
            var dt = addDsTable(da.GetDaten(param));
        }

        public void Update()
        {
        }
    }
}
