/*
 * Serves a public certificate view with navigation. GetMetaDaten loads four navigation tables from
 * the data object named OBJEKT + "Nav": one via GetDaten and three via GetDatenSuche, renamed
 * NavTop, NavLeft and NavBottom. GetDaten loads two detail tables for one key, GetDatenSuche loads
 * search results, and both then merge in the meta tables. Setting Lng maps a language code to a UI
 * culture, and when the user's UI language changes it clears the localisation store and reloads
 * the navigation tables.
 */
using System;
using System.Collections.Generic;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    #region eine handgeschriebene IDataLib

    public class ZertifikatsAbfrageWebBIPublic : eCDataLib, IDataLib
    {
        #region class specifics

        private static DataSet _dsMeta;

        public static string OBJEKT = "ZertifikatsAbfrageWebBIPublic";

        /// <summary>
        /// Null until Lng is set; afterwards one of "fr", "it", "en" or "de".
        /// </summary>
        private string lng = null;

        public ZertifikatsAbfrageWebBIPublic() : base()
        {
        }

        protected override DataSet _DsMeta
        {
            get
            {
                return ZertifikatsAbfrageWebBIPublic._dsMeta;
            }
            set
            {
                ZertifikatsAbfrageWebBIPublic._dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet dst = this.DsMeta;

            try
            {
                IDataAccessObject getter = this.getDataAccessObject(OBJEKT + "Nav");
                // The first navigation table keeps the name given by the data object.
                dst.Merge(getter.GetDaten(new string[] { "3034286" }));
                
                getter = this.getDataAccessObject(OBJEKT + "Nav");
                DataTable dtNavTop = getter.GetDatenSuche(new string[] { "3034287" });
                dtNavTop.TableName = "NavTop";
                dst.Merge(dtNavTop);

                getter = this.getDataAccessObject(OBJEKT + "Nav");
                DataTable dtNavLeft = getter.GetDatenSuche(new string[] { "3034288" });
                dtNavLeft.TableName = "NavLeft";
                dst.Merge(dtNavLeft);

                getter = this.getDataAccessObject(OBJEKT + "Nav");
                DataTable dtNavBottom = getter.GetDatenSuche(new string[] { "3034444" });
                dtNavBottom.TableName = "NavBottom";
                dst.Merge(dtNavBottom);


            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            IDataAccessObject data = getDataAccessObject( OBJEKT);
            this.DsDaten.Clear();

            // Clear keeps tables, so the old detail table is removed to let the new result bring
            // its own schema rather than merge into the old one.
            if (this.DsDaten.Tables[OBJEKT + "Detail"] != null)
                this.DsDaten.Tables.Remove(OBJEKT + "Detail");
            DataTable dt = data.GetDaten(param);
            dt.TableName = OBJEKT + "Detail";

            this.DsDaten.Merge(dt);


            // The second detail load uses only param[0] plus "1", so param needs at least one
            // element.
            string[] param2 = new string[] { param[0], "1" };

            if (this.DsDaten.Tables[OBJEKT + "Detail2"] != null)
                this.DsDaten.Tables.Remove(OBJEKT + "Detail2");
            DataTable dt2 = data.GetDaten(param2);
            dt2.TableName = OBJEKT + "Detail2";

            this.DsDaten.Merge(dt2);

            this.DsDaten.Merge(DsMetaDaten);

        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject data = getDataAccessObject(OBJEKT);
            this.DsDaten.Clear();

            DataTable dt = data.GetDatenSuche(param);

            this.DsDaten.Merge(dt);

            this.DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
        }

        public string Lng
        {
            get
            {
                return this.lng;
            }
            set
            {
                string lngUI = BusinessLayerBase.BusinessBaseObject.Ticket.User.Sprache;
                // Any code other than "fr", "it" or "en" falls to "de" with "DE-AT", e.g. "es" or
                // null.
                switch (value)
                {
                    case "fr" :
                        this.lng = "fr";
                        lngUI = "FR-CH";
                        break;
                    case "it" :
                        this.lng = "it";
                        lngUI = "IT-CH";
                        break;
                    case "en":
                        this.lng = "en";
                        lngUI = "EN-GB";
                        break;
                    default:
                        this.lng = "de";
                        lngUI = "DE-AT";
                        break;
                }
                // Work is done only on a real change; setting the same language twice does nothing
                // the second time. GetMetaDaten replaces the static meta DataSet that all
                // instances share.
                if (lngUI != BusinessLayerBase.BusinessBaseObject.Ticket.User.SpracheUI)
                {
                    BusinessLayerBase.BusinessBaseObject.Ticket.User.SpracheUI = lngUI;
                    IBusinessLayerBase.LocObjectStoreProvider.Instance.Clear();
                    this.GetMetaDaten();
                }

            }
        }

        public void Init()
        {
            DsDaten.Clear();

            // Leaves only the meta tables in DsDaten.
            DsDaten.Merge(DsMetaDaten);
        }

        #endregion class specifics
    }

    #endregion eine handgeschriebene IDataLib

}
