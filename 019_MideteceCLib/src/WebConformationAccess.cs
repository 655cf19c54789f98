/*
 * Provides web access data. GetDaten merges an access table, user modules and the metadata into a
 * cleared DsDaten. DTConformationVorlageZuModul caches template rows per module in the shared
 * metadata set. Update does nothing.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class WebConformationAccess : eCLib.eCDataLib, IDataLib
    {
        #region Metadaten
        /// <summary>
        /// Static, so the cached template rows are shared by all instances.
        /// </summary>
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Metadaten-Dataset
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }
        #endregion

        /// <summary>
        /// liest Daten
        /// fk_womtomc = param[0]
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject dalWebConformationAccess = getDataAccessObject("WebConformationAccess");
            IDataAccessLayerBase.IDataAccessObject dalWebUserModules = getDataAccessObject("WebUserModules");
            // Zugriff ermitteln
            DsDaten.Merge(dalWebConformationAccess.GetDaten(new string[] { param[0] }));
            // UserModules holen 
            DsDaten.Merge(dalWebUserModules.GetDatenSuche(param));

            // Userdatensätze hinzufügen
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Daten holen (durch das füllen wird die Datatable automatisch an ds.Table angehängt
        /// </summary>
        /// <param name="fk_modul">Module, getrennt durch "|"</param>
        public DataTable DTConformationVorlageZuModul(string fk_modul )
        {
            // For example, "A|B" gives the two module keys A and B.
            string[] arr = fk_modul.Split("|".ToCharArray());

            // in Metadaten schauen ob die Tabelle eventuell schon existiert
            if (DsMeta.Tables.Contains("ConformationVorlageZuModul"))
            {
                bool bAlleVorhanden = true;
                foreach (string strM in arr)
                {
                    if (DsMeta.Tables["ConformationVorlageZuModul"].Select("FK_Module = '" + strM.Replace("'", "''") + "'").Length == 0)
                        bAlleVorhanden = false;
                }
                if (bAlleVorhanden)
                    return DsMeta.Tables["ConformationVorlageZuModul"];
            }
            if (arr.Length == 0)
                return null;
            
            // With several modules the only parameter becomes null; with one module its key is
            // passed.
            if(arr.Length > 1) arr[0] = null;
            IDataAccessObject dal = getDataAccessObject("ConformationVorlageZuModul");
            DataTable dt = dal.GetDaten(new string[]{arr[0]});

            // The rows are merged into the shared metadata set, where the cache check above looks
            // for them on later calls.
            DsMeta.Merge(dt);
            return dt;
        }

        public void Update()
        {

        }
    }
}
