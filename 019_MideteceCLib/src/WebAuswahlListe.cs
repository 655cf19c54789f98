/*
 * Loads and saves web selection lists. Loading clears DsDaten and merges in the list table and the
 * metadata, which GetMetaDaten leaves empty. Saving uses one transaction and either sends the New
 * rows to a stored procedure as one XML block or writes the table through the generic update.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Web;


namespace Midetec.eCLib
{
    public class WebAuswahlListe : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta = null;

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

        public WebAuswahlListe()
        {
        }
        /// <summary>
        /// liest die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Datentabelle holen
        /// </summary>
        /// <param name="param">Suchparameter [1]=Gültige Auswahllisten, ungültigeAuswahllisten = 1, verantllist =2 </param>
        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dalWebAuswahlList = getDataAccessObject("WebAuswahlListe");

            // Rows from an earlier load are cleared before the new table and the metadata are
            // merged in.
            DsDaten.Clear();
            DataTable dt = dalWebAuswahlList.GetDaten(param);
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            IDataAccessObject dalWebAuswahlList = getDataAccessObject("WebAuswahlListe", true);

            try
            {
                this.BeginnTran();
                DataTable dt = DsDaten.Tables["WebAuswahlListe"];
                // The procedure path needs more than two rows, with the second row's Action equal
                // to the New value. For example, three rows with row 1 marked New go to the
                // procedure, while two rows always use the table update.
                if (dt.Rows.Count > 2 && dt.Rows[1]["Action"].ToString() == ((int)CertMonitorDALMode.New).ToString())
                {
                    // Joins the xml column of every New row between <xml> and </xml>; rows with
                    // another Action are left out.
                    StringBuilder sb = new StringBuilder("<xml>");
                    foreach (DataRow dr in dt.Rows)
                        if (dr["Action"].ToString() == ((int)CertMonitorDALMode.New).ToString())
                            sb.Append(dr["xml"]);
                    sb.Append("</xml>");
                    // The key sent with the XML comes from the second row only.
                    ProzedurParameter pk = new ProzedurParameter("@PK_WebAuswahlListeZuPerson", dt.Rows[1]["PK_WebAuswahlListeZuPerson"], SqlDbType.UniqueIdentifier);
                    ProzedurParameter xml = new ProzedurParameter("@xml", sb.ToString(), SqlDbType.NText);
                    ExecuteProcedurNonQuery("eCert_WebAuswahlListe@Ins_ALL", new ProzedurParameter[] { pk, xml}, 300);
                }
                else
                    dalWebAuswahlList.Update(this.DsDaten.Tables["WebAuswahlListe"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
