/*
 * Prepares lookups and search data for the SSFibuExport screen. GetMetaDaten builds the static
 * meta DataSet from four tables: a status list, the Mandant list, a year table, and a filtered
 * jobs table. In the jobs table, FibuInvoiceClient is read out of each job's JSON Properties.
 * GetDaten replaces DsDaten with the export selection and the Stamm rows for the current user's
 * organisation.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;

using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class SSFibuExport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        static private DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public SSFibuExport()
            : base()
        {

        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta;

            dsMetaDaten.Tables.Add(GetHilfsDaten("SSFibuExportStatus", StDeletedRow.Show));

            var dao = getDataAccessObject("AlleMandantenSSFibu");
            var tbl = dao.GetDaten();
            // The "nothing selected" row is added only when there is more than one Mandant to
            // choose from; a single Mandant stays the only entry.
            if (tbl.Rows.Count > 1)
                InsertRowForNothingSelected(tbl);
            tbl.TableName = "hilMandant";
            dsMetaDaten.Tables.Add(tbl);

            dao = getDataAccessObject("ReJahr");
            tbl = dao.GetDaten(new string[1]);
            tbl.TableName = "Jahr";
            dsMetaDaten.Tables.Add(tbl);

            // Fibu Invoice Client holen
            dao = getDataAccessObject("ReminderSettings");
            var ds = dao.GetDaten(new string[] {});
            ds.Columns.Add("FibuInvoiceClient");
            // The placeholder row gets JobType 25 so the filter below keeps it. It is inserted at
            // index 0 so it comes first in hilJobs.
            var emptyRow = ds.NewRow();
            emptyRow["Bezeichnung"] = "---";
            emptyRow["JobType"] = 25;
            ds.Rows.InsertAt(emptyRow, 0);
            // Clone copies only the schema, including the added FibuInvoiceClient column; matching
            // rows are then copied in by value through ItemArray.
            var tblNewFibu = ds.Clone();
            tblNewFibu.TableName = "hilJobs";
            foreach(DataRow row in ds.Rows)
            {
                if(row.Field<int>("JobType") == 25)
                {
                    tblNewFibu.Rows.Add(row.ItemArray);
                }
            }
            var serializer = new JavaScriptSerializer();
            foreach (DataRow row in tblNewFibu.Rows)
            {
                string serProp = row.Field<string>("Properties");
                // Rows without Properties, such as the placeholder, keep FibuInvoiceClient empty.
                if (serProp == null) continue;
                var obj = serializer.Deserialize<Dictionary<string, string>>(serProp);
                if (obj != null && obj.ContainsKey("FK_InvoiceClient") && obj["FK_InvoiceClient"] != null)
                    row["FibuInvoiceClient"] = obj["FK_InvoiceClient"].ToString();
            }

            dsMetaDaten.Tables.Add(tblNewFibu);
        }

        public void GetDaten(string[] param)
        {
            DataSet dsSuche = new DataSet();

            IDataAccessLayerBase.IDataAccessObject daoFibuExport
                = getDataAccessObject("SSFibuExport");

            // SSFibuExport Programmauswahl
            dsSuche.Tables.Add(daoFibuExport.GetDatenSuche(param));
            // Makes the Export column of the search result writable before it is merged.
            dsSuche.Tables[0].Columns["Export"].ReadOnly = false;

            // SSFibuExport Person Stamm
            daoFibuExport = getDataAccessObject("SSFibuExportStamm");
            dsSuche.Tables.Add(daoFibuExport.GetDaten(new string[] { Midetec.eCLib.User.Organisation }));

            DsDaten.Clear();
            DsDaten.Merge(dsSuche);
        }

        public void Update()
        {
        }
    }
}
