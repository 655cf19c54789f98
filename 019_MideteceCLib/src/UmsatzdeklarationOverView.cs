/*
 * Shows a person's sales declarations one season at a time. GetDaten reads the overview for the
 * current person and takes the season of its first row, or an empty Guid when there are no rows.
 * It then loads the declarations for that season. reLoadUmsatzdeklaration remembers the last
 * season it loaded, so repeated calls for the same season reuse the table already loaded.
 */
namespace Midetec.eCLib
{
    using System;
    using System.Data;

    using ValnoVio.eCInterfaces;

    public class UmsatzDeklarationOverView : eCDataLib, IDataLib
    {
        #region private Felder und Werten
                        
        public Guid PK_UmsatzDeklarationOverView = System.Guid.Empty;
        public string fk_Person = null;
        /// <summary>
        /// Changing the person clears the remembered season, so the next reload fetches again even
        /// for the same season; assigning the public field fk_Person directly skips this reset.
        /// </summary>
        public string FK_Person { get { return fk_Person; } set { if (fk_Person != value) fk_Saison = null; fk_Person = value; } }

        private string fk_Saison;

        //DataSet fuer MetaDaten
        private static DataSet _dsMeta;

        #endregion private Felder und Werten
               
        protected override DataSet _DsMeta
        {
            get
            {
                return UmsatzDeklarationOverView._dsMeta;
            }
            set
            {
                UmsatzDeklarationOverView._dsMeta = value;
            }
        }

        #region MetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet DSMeta = DsMeta;
            DSMeta.Tables.Add(GetKonZertSaison("Saison", true));
        }
        #endregion MetaDaten

        #region Daten
        public void GetDaten(string[] param)
        {
            DataTable dtJahreszahl = addDsTable("UmsatzDeklarationOverView", "Daten", true, new string[] { fk_Person });

            if (dtJahreszahl.Rows.Count > 0)
                reLoadUmsatzdeklaration(dtJahreszahl.Rows[0]["FK_Saison"].ToString());
            else
            {
                Guid guid = Guid.Empty;
                reLoadUmsatzdeklaration(guid.ToString());
            }
            
        }

        public DataTable reLoadUmsatzdeklaration(string fk_Saison)
        {
            DataTable dtUmsatz;

            // Example: loading season S for person P, then asking for S again returns the existing
            // table without a fetch; asking for T, or for S after FK_Person has changed, fetches
            // anew.
            if (string.IsNullOrEmpty(this.fk_Saison ) ||  !this.fk_Saison.Equals(fk_Saison))
            {
                this.fk_Saison = fk_Saison;
                dtUmsatz = addDsTable("UmsatzdeklarationenJeSaison", new string[] { fk_Saison, fk_Person });
            }
            else
                dtUmsatz = DsDaten.Tables["UmsatzdeklarationenJeSaison"];

            return dtUmsatz;
        }
        #endregion Daten

        #region Speichern
        public void Update()
        {
        }
        #endregion
        
    }
}
