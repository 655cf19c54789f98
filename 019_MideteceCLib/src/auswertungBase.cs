/*
 * Generic report screen driven by two names given to the constructor: the result table name and
 * the output-type value list. GetDaten loads, once per metadata set, the report rows, the
 * output-type list with a copy for a dropdown, and the result attributes for that list's
 * catalogue. It then records whether any listed report enables control settings and makes sure the
 * result table exists. Suchen runs the stored procedure derived from the result table name and
 * refills that table, so GetDaten must run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class AuswertungBase : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares one metadata DataSet, whatever names it
        /// was built with.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        /// <summary>
        /// With this constructor both names stay null, so GetDaten and Suchen have no table or list
        /// to work with.
        /// </summary>
        public AuswertungBase()
        {
        }

        public AuswertungBase(string SuchergebnisTablename, string AuswertungAusgabeartBez)
        {
            this.SuchergebnisTablename = SuchergebnisTablename;
            this.AuswertungAusgabeartBez = AuswertungAusgabeartBez;
        }

        public string SuchergebnisTablename { get; private set; }
        public string AuswertungAusgabeartBez { get; private set; }
        /// <summary>
        /// Has a private setter and is only ever set to true, so once true it stays true for the
        /// instance.
        /// </summary>
        public Boolean ControlSettingsEnabled { get; private set; }

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet DsAll = DsMeta;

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
            try
            {
                // The presence of the value list acts as the marker that everything in this block
                // has already been loaded.
                if (!MetaDaten.Tables.Contains("hil" + AuswertungAusgabeartBez))
                {
                    // Catalogue key for the attribute query; stays "0" when the value list has no
                    // rows, otherwise it takes FK_STArt of the first row.
                    string attributeByKatalog = "0";

                    IDataAccessObject dao = getDataAccessObject("Auswertungen");
                    DataTable dt = dao.GetDaten(new string[] { AuswertungAusgabeartBez });
                    this.MetaDaten.Merge(dt);

                    DataTable dtAuswertungart = this.GetHilfsDaten(AuswertungAusgabeartBez, StDeletedRow.Show);
                    if (dtAuswertungart.Rows.Count > 0)
                        attributeByKatalog = dtAuswertungart.Rows[0]["FK_STArt"].ToString();

                    this.MetaDaten.Tables.Add(dtAuswertungart);

                    // A separate copy with a trailing 1 in its name is trimmed by the helper, so
                    // the original list stays complete.
                    dtAuswertungart = dtAuswertungart.Copy();
                    dtAuswertungart.TableName += "1";

                    this.MetaDaten.Tables.Add(dtAuswertungart);

                    eCLib.Auswertungen.AuswertungDataHelper.RemoveDropdownAuswertungsarten(dtAuswertungart, dt);

                    // Auswertungsuchergebnisattribute Suchergebnis
                    IDataAccessObject dao2 = getDataAccessObject("AuswertungZuAttribute");
                    this.MetaDaten.Merge(dao2.GetDaten(new string[] { attributeByKatalog.ToString() }));
                }

                // Looks up each listed output type among the report rows and stops at the first
                // whose ControlSettingsEnabled is true.
                foreach (DataRow row in MetaDaten.Tables["hil" + AuswertungAusgabeartBez].Rows)
                {
                    DataRow[] rows = MetaDaten.Tables["Auswertungen"].Select("FK_ST = " + row["PK_ST"]);

                    if (rows.Length > 0 && Convert.ToBoolean(rows[0]["ControlSettingsEnabled"]) == true)
                    {
                        ControlSettingsEnabled = true;
                        break;
                    }
                }

                // Suchen clones this table, so it must exist before a search runs.
                if (!DsDaten.Tables.Contains(SuchergebnisTablename))
                    DsDaten.Tables.Add(SuchergebnisTablename);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
        }

        public void Suchen(ProzedurParameterCollection SQL)
        {
            if (!SQL.Contains("@Sprache"))
                SQL.Add("@Sprache", Midetec.eCLib.User.Sprache);

            SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);
            // The procedure name is built from the result table name, e.g. "Foo" gives
            // "eCert_Foo@Sel".
            DataTable dt = ExecuteProcedur("eCert_" + SuchergebnisTablename + "@Sel", SuchergebnisTablename, SQL, null, 300);
            DataTable dtCh = DsDaten.Tables[SuchergebnisTablename].Clone();

            // Removes columns from a previous result that the new result lacks; Merge then adds
            // any new columns, so the table follows the latest output.
            foreach (DataColumn dc in dtCh.Columns)
            {
                if (!dt.Columns.Contains(dc.Caption))
                    DsDaten.Tables[SuchergebnisTablename].Columns.Remove(dc.Caption);
            }

            if (DsDaten.Tables.Contains(SuchergebnisTablename))
                DsDaten.Tables[SuchergebnisTablename].Clear();

            DsDaten.Merge(dt);
        }

        /// <summary>
        /// Returns the SQL of the first report row with FK_ST equal to fk_art, or null when none
        /// matches or the reports table is absent.
        /// </summary>
        public string GetSQL(int fk_art)
        {
            if (DsMeta.Tables.Contains("Auswertungen"))
            {

                DataRow[] drs1 = DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);
                if (drs1 != null && drs1.Length > 0)
                    return drs1[0]["SQL"].ToString();
                else
                    return null;
            }
            else
                return null;
        }
    }
}
