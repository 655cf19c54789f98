/*
 * Supplies startup data. The constructor queries OrganisationVersion once to set the Offline flag.
 * GetMetaDaten assembles the languages, a demo user table and the concert season into a new
 * DataSet that is assigned to DsMeta only at the end. UpdateScreenSettings writes a user's screen
 * settings table.
 */
using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class Start : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region private variables

        static private DataSet _dsMeta = null;

        private bool _offline = false;

        #endregion

        #region protected methods

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Start()
            : base()
        {
            DataTable Hilfstable=null;
            IDataAccessLayerBase.IDataAccessObject daoOrgano = getDataAccessObject("OrganisationVersion");
            Hilfstable = daoOrgano.GetDaten();
            // Offline is true only if the first row's Version equals "Offline" ignoring case; an
            // empty result leaves it false.
            if (Hilfstable.Rows.Count > 0)
                if (Hilfstable.Rows[0]["Version"].ToString().ToLower()=="Offline".ToLower())
                    _offline = true;
        }

        /// <summary>
        /// liefert die statischen Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMetaDaten = new DataSet();

            #region Sprachen

            dsMetaDaten.Tables.Add(GetSprache(new object[] { "Sprache" }));
            #endregion

            dsMetaDaten.Tables.Add(GetDemoUser("Person"));

            dsMetaDaten.Tables.Add(GetKonZertSaison(new string[] { "Konzertsaison" }, true));

            // Assigned last, so DsMeta is replaced only after all three tables were loaded; an
            // exception before this line leaves the previous value in place.
            DsMeta = dsMetaDaten;
		}

        /// <summary>
        /// Holt die Daten zum übergebenen Parameter
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Update der Bildschirmeinstellungen
        /// </summary>
        public void UpdateScreenSettings(DataTable table)
        {           
            // Any exception from the DAO is caught and dropped, so a failed save returns without
            // an error.
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("UserScreenSetting");
                dao.Update(table);
            }
            catch
            {}            
        }

        public void Update()
        {
        }

        public Boolean Offline
        {
            get { return _offline ; }
        }

		#endregion

    }
}
