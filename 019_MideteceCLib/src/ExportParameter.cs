/*
 * Holds export parameter rows loaded through an access object whose name the caller passes to the
 * constructor, plus lookup tables such as Saison, KDL, Masterservice, Kontrollstelle, hilStArt,
 * NummerArt and Sprache. GetParameterZuExport narrows the cached rows to one user with a view
 * filter and reloads only when no row matches. GetDatenStArt loads the list named by a hilStArt
 * row as the meta table "St".
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

using System.Windows.Forms;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class ExportParameter : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {

            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Used by both GetDaten and Update, so loading and saving go through the same access
        /// object.
        /// </summary>
        private string DataAccesObjectName = "";

        public ExportParameter(string DataAccessObjectName)
        {
            DataAccesObjectName = DataAccessObjectName;
            
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                dsMeta.Tables.Add(GetKonZertSaison(new string[] { "Saison" }));

                dsMeta.Tables.Add(GetAlleKonZertDienstleistungen(new string[] { "KDL" }));

                dsMeta.Tables.Add(GetAlleMasterservices(new string[] { "Masterservice" }));

                dsMeta.Tables.Add(GetAlleKontrollstellen("Kontrollstelle"));

                DataTable dtStArt = getDataAccessObject("Wertelisten").GetDaten();
                dtStArt.TableName = "hilStArt";
                InsertRowForNothingSelected(dtStArt);
                dsMeta.Tables.Add(dtStArt);
                
                dsMeta.Tables.Add(GetAlleNummernArten("NummerArt"));

                dsMeta.Tables.Add(GetAlleSprachen("Sprache"));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public void GetDaten(string[] param)
        {
            addDsTable(DataAccesObjectName, "ExportParameter", true, true,param);    
        }    
        
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(DataAccesObjectName,true);
            dao.Update(DsDaten.Tables["ExportParameter"]);
        }

        public void GetParameterZuExport(string[] param)
        {
            string user = Guid.Empty.ToString();
            if(param != null)   //wenn der User null ist dann ist zuerst mal der alle user gemeint
                user = param[0];
            else
            {
                // Without param, a one-element array is created so that GetDaten still receives an
                // array; its only element stays null.
                param = new string[1];
            }
                                 

            DataTable dt = DsDaten.Tables["ExportParameter"];

            string filter = "";

            // Picks whichever user column the loaded table has. For example, user "abc" with only
            // FK_ExportUser present gives FK_ExportUser = 'abc'.
            if (dt.Columns.Contains("FK_ExportUserZuExport"))
                filter = "FK_ExportUserZuExport = '" + user + "'";
            else
                filter = "FK_ExportUser = '" + user + "'";

            DataRow[] dr = dt.Select(filter);


            // Reloads only when no cached row matches the user; otherwise the rows already in
            // DsDaten are reused.
            if (dr.Length == 0)
                GetDaten(param);

            // The table is looked up again by name rather than through dt, so the filter lands on
            // whatever table is present after a reload.
            DsDaten.Tables["ExportParameter"].DefaultView.RowFilter = filter;
        }

        public void GetDatenStArt(string StArt)
        {
            DataTable dt = null;
                
            try
            {
                
                dt = GetHilfsDaten(StArt, StDeletedRow.Show);
                dt.TableName = "St";

                // Clears the earlier "St" rows so the merge leaves only the newly requested list.
                if (DsMetaDaten.Tables.Contains("St")) DsMetaDaten.Tables["St"].Clear();

                DsMetaDaten.Merge(dt);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDatenStArt(int PK_StArt)
        {
            // Rows.Find needs a primary key on hilStArt and returns null for an unknown key, so
            // PK_StArt must exist there. GetMetaDaten must have loaded hilStArt first.
            DataRow r = DsMeta.Tables["hilStArt"].Rows.Find(PK_StArt);
            GetDatenStArt(r["Name"].ToString());
        }
    }
}
