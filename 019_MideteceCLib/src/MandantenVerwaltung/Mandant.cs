/*
 * Loads one client record, or a blank placeholder when no existing key is given, together with its
 * web-project links and two filtered number-type lookup tables. It then saves the client and its
 * links in one transaction. GetDaten fills DsDaten and the metadata tables and sets isNew, which
 * Update reads to copy a newly inserted client's key onto the link rows.
 */
using System.Linq;
using System.Data;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.MandantenVerwaltung
{
    public class Mandant : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every Mandant instance reads and writes the same metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta = null;
        public const string _Client = "Client";
        public const string _WebprojektZuClient = "WebprojektZuClient";
        public const string _Mandant = "Mandant";
        /// <summary>
        /// Sentinel key meaning "no existing client"; GetDaten treats it as a request to create
        /// one.
        /// </summary>
        public const int _PK_Global = -1;

        public Mandant()
        {
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetKonZertSaison(new string[] { "KonZertSaison", "", "" }));
        }
        public bool isNew { get; private set; }
        public DataTable DtMandant { get { return DsDaten.Tables[_Mandant]; } }
        public DataTable DtWebZuClient { get { return DsDaten.Tables[_WebprojektZuClient]; } }
        public void GetDaten(int pk_Client)
        {
            DataTable tb = addDsTable(_Client, _Mandant,!IDataAccessLayerBase.ApplicationSettings.IsWebApp, new string []{pk_Client.ToString()});
            // For a new client a placeholder row named "NewMandant" with Del 0 is added, giving
            // the caller a row to edit; isNew tells Update to propagate the generated key later.
            if (pk_Client == _PK_Global)
            {
                DataRow newRow = tb.NewRow();
                newRow["Name"] = "NewMandant";
                newRow["Del"] = 0;
                tb.Rows.Add(newRow);
                isNew = true;
            }
            else
                isNew = false;
            tb = addDsTable(_WebprojektZuClient, new string[] { pk_Client.ToString() });

            using (DataTable tbNummern = getDataAccessObject("NummerArtCmb").GetDaten(new string[] { pk_Client.ToString() }))
            {
                DataView dv = tbNummern.DefaultView;
                // Only number types flagged for this client are copied into the two lookup tables.
                dv.RowFilter = "MeinMandant = 1";
                addNrTable(dv, "hilNr1");
                addNrTable(dv, "hilNr2");
            }

        }

        private void addNrTable(DataView dv,string tablName)
        {
            // An existing table is cleared and merged instead of replaced, so the same DataTable
            // object stays in the metadata set across reloads.
            DataTable tb = DsMetaDaten.Tables[tablName];
            if (tb != null)
            {
                tb.Clear();
                tb.Merge (InsertRowForNothingSelected(dv.ToTable(tablName)));
            }
            else
                DsMetaDaten.Tables.Add(InsertRowForNothingSelected(dv.ToTable(tablName)));
        }

        public void GetDaten(string[] param)
        {
            int pk_Client = _PK_Global;
            // Missing or non-numeric input falls back to -1, so {"abc"} or an empty array loads a
            // new client.
            if (param.Length == 0 || !int.TryParse(param[0], out pk_Client))
                GetDaten(_PK_Global);
            else
                GetDaten(pk_Client);
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(_Client,true);
            IDataAccessLayerBase.IDataAccessObject daWeb = getDataAccessObject(_WebprojektZuClient, true);
            try
            {
                BeginnTran();
                da.Update(DtMandant);
                if (isNew)
                {
                    // Reads row 0's key after the client update, expecting the insert to have
                    // written the generated PK_Client back into that row.
                    object insPk = DtMandant.Rows[0]["PK_Client"];
                    DataRow[] drWeb = DtWebZuClient.Select();
                    for (int i = 0; i < drWeb.Length;i++)
                    {
                        // Rows that were unchanged are accepted again after setting the key, so
                        // they stay unchanged and are not written; added or modified rows keep
                        // their state and are saved with the new key.
                        bool b = drWeb[i].RowState == DataRowState.Unchanged;
                        drWeb[i]["FK_Client1"] = insPk;
                        if (b)
                            drWeb[i].AcceptChanges();
                    }
                }
                daWeb.Update(DtWebZuClient);

                CommitTran();
            }
            catch
            {
                // Any failure rolls back both updates and rethrows the original exception.
                RollBackTran();
                throw;
            }
        }
    }
}
