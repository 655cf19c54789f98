using System;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Address search; read-only, so Update does nothing.
    /// </summary>
    public class AdresseSuche : eCDataLib, IDataLib
    {
        #region constants
        /// <summary>
        /// Name of the Adressesuche database table
        /// </summary>
        public const string _AdresseSuche = "AdresseSuche";

        #endregion

        #region properties
        /// <summary>
        /// Shared by all AdresseSuche instances through _DsMeta.
        /// </summary>
        static DataSet _dsMeta;

        /// <summary>
        /// Meta, statische Metadaten des Objekts
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        /// <summary>
        /// prop for the data table
        /// </summary>
        /// <returns></returns>
        public DataTable DtAdresseSuche
        {
            get
            {
                return DsDaten.Tables[_AdresseSuche];
            }
        }
        #endregion

        #region constructor, destructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AdresseSuche()
        {

        }
        #endregion

        #region public Methods
        /// <summary>
        /// "Get" of the MetaData from the DB by named parameter - created by hand because of the gruppe content
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            // Loads the group list for the group filter.
            DsMeta.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));

        }

        /// <summary>
        /// "Get" call the database method
        /// </summary>
        public DataTable GetDaten(string filterText, int fk_Gruppe, bool filterCB, int mandantSel, Guid fk_PersonSameKst, string strasse, string plz, string ort, string bundesland, string isoCode, string land)
        {
            // Empty strings and Guid.Empty become null, so the procedure treats them as unset
            // filters. The order must match the procedure's parameters.
            DataTable data = addDsTable(_AdresseSuche, _AdresseSuche, true, false,
                new string[]
                {   string.IsNullOrEmpty(filterText) ? null : filterText,
                    fk_Gruppe.ToString(),
                    filterCB ? "1" : "0",
                    mandantSel.ToString(), 
                    fk_PersonSameKst == Guid.Empty ? null : fk_PersonSameKst.ToString(),
                    string.IsNullOrEmpty(strasse) ? null : strasse,
                    string.IsNullOrEmpty(plz) ? null : plz,
                    string.IsNullOrEmpty(ort) ? null : ort,
                    string.IsNullOrEmpty(bundesland) ? null : bundesland,
                    string.IsNullOrEmpty(isoCode) ? null : isoCode,
                    string.IsNullOrEmpty(land) ? null : land,
                }
             );

            mergeMetadatenToDsDaten();
            return data;
        }

        /// <summary>
        /// generic "Get" <- interface IDataLib
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_AdresseSuche);
            DsDaten.Merge(dao.GetDaten(param));
            // The metadata is merged here and then again by mergeMetadatenToDsDaten.
            DsDaten.Merge(DsMetaDaten);

            mergeMetadatenToDsDaten();
        }


        /// <summary>
        /// "Update" not supported
        /// </summary>
        public void Update()
        {
        }

        #endregion // public Methodes
    }
}
