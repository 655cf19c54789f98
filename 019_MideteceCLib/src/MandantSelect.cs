/*
 * Supplies client (Mandant) lists for selection and picks a client for billing. GetMetaDaten loads
 * the selectable clients and all clients into the meta data set, and sets UseMandantenModul when a
 * module check returns exactly one row. getUserMandanten loads a person's clients through
 * addDsTable. CheckRechnungsMandanten narrows DtMandantSelect with a row filter, so it only finds
 * a client once DsDaten holds a MandantSelect table. GetDaten and Update do nothing.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;
using IBAL = IBusinessLayerBase;
using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class MandantSelect : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Member
        /// <summary>
        /// Becomes true only inside GetMetaDaten and has no setter; once true, later calls do not
        /// reset it.
        /// </summary>
        bool _UseMandanten = false;

        #endregion

        #region class interface

        public MandantSelect()
        {
        }

        public DataTable DtMandantSelect
        {
            get { return DsDaten.Tables["MandantSelect"]; }
        }

        public bool UseMandantenModul
        {
            get { return _UseMandanten; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetMandanten("MandantSelect"));
            DsMeta.Tables.Add(GetAlleMandanten("Mandant", false));
            // Only exactly one row counts as assigned; zero or several rows leave _UseMandanten
            // unchanged.
            DataTable dt = FillDatenTable("CheckModulZugeordnet", new string[] { "18A4A64C-4B13-4F69-8D35-8060FFC604E9", null });
            if (dt.Rows.Count == 1)
                _UseMandanten = true;
        }

        public bool RechnungsMandantenModus
        {
            get
            {
                // bei einem mandanten könnte es auch einen rechnungsmandanten geben    
                return this.DsMeta.Tables["hilMandant"].Select("FK_Client>0").Length != 0;
            }
        }


        public DataTable getUserMandanten(string fk_Person)
        {
            return getUserMandanten(fk_Person, true);
        }

        /// <summary>
        /// In a web application the current web project is passed with the flag "1"; otherwise the
        /// flag is "0". With showGlobal false, the view hides the row with PK_Client -1; with true
        /// the filter is empty and all rows show.
        /// </summary>
        public DataTable getUserMandanten(string fk_Person, bool showGlobal)
        {
            DataTable dt;
            string fk_Webproject = null;// wenn !IsWebApp dann null

            if (IDAL.ApplicationSettings.IsWebApp)
            {
                fk_Webproject = IBAL.WebApplicationSettings.WebProject;
            }
            dt = addDsTable("MandantSelect", new string[] { fk_Person, IDAL.ApplicationSettings.IsWebApp ? "1" : "0", fk_Webproject });
            string sqlExp = "";
            if (!showGlobal)
            {
                sqlExp = "PK_Client <> -1";
            }

            // Only DefaultView is filtered. The returned table still contains every row, so
            // callers see the effect only through its view.
            dt.DefaultView.RowFilter = sqlExp;

            return dt;
        }

        public void GetDaten(string[] param)
        {
            // Do Nothing;
            return;
        }

        public void Update()
        {
            // Do Nothing;
            return;
        }

        /// <summary>
        /// Prüfen ob es einen Rechnungsmandanten gibt und ggf zurückliefern
        /// </summary>
        public int CheckRechnungsMandanten(bool removeGlobalIfExists, int[] fk_MandantFilter)
        {
            DataTable dtMandanten = DtMandantSelect;
            // -1 is returned when DtMandantSelect is missing or when no row passes the final
            // filter.
            int pk_Mandant = -1;

            if (dtMandanten != null)
            {
                string sqlExp;
                // A client filter takes precedence over removeGlobalIfExists. Example: {3, 7}
                // gives "RechnungsMandant = 1 and PK_Client in (3, 7)", and {3} gives
                // "RechnungsMandant = 1 and PK_Client = 3".
                if (fk_MandantFilter != null && fk_MandantFilter.Length > 0)
                {
                    if(fk_MandantFilter.Length == 1)
                    {
                        sqlExp = string.Format("RechnungsMandant = 1 and PK_Client = {0}", fk_MandantFilter[0]);
                    }
                    else
                    {
                        sqlExp = string.Format("RechnungsMandant = 1 and PK_Client in ({0})", string.Join(", ", fk_MandantFilter));
                    }
                }
                else
                {
                    if (removeGlobalIfExists)
                        sqlExp = "RechnungsMandant = 1";
                    else
                        sqlExp = "PK_Client = -1 or RechnungsMandant = 1";
                }
                // If the chosen expression matches nothing, the method falls back to the global
                // row with PK_Client -1.
                if (dtMandanten.Select(sqlExp).Length == 0)
                    sqlExp = "PK_Client = -1";

                // The filter stays on the table's DefaultView after the call, which changes what
                // other readers of DtMandantSelect see.
                dtMandanten.DefaultView.RowFilter = sqlExp;

                // When several billing clients match, the first row in view order wins.
                if (dtMandanten.DefaultView.Count > 0)
                    pk_Mandant = (int)dtMandanten.DefaultView[0]["PK_Client"];

            }
            return pk_Mandant;
        }


        /// <summary>
        /// Reports whether a table may be assigned to the global client. A table without an entry
        /// in MandantTableToModule also yields true.
        /// </summary>
        public bool ShowGlobal(string tablename)
        {
            // Wenn der Tabellenname leer ist, Global immer anzeigen
            if (string.IsNullOrEmpty(tablename))
                return true;

            DataTable dt = addDsTable("MandantTableToModule", "MandantTableToModule", true, true, tablename);
            // The table name is placed between single quotes in the Select expression.
            if (dt != null && dt.Select("TableName = '" + tablename + "'").Length > 0)
                return Convert.ToBoolean(dt.Select("Tablename = '" + tablename + "'")[0]["SetGlobalAllowed"]);

            return true;


        }
        #endregion
    }
}
