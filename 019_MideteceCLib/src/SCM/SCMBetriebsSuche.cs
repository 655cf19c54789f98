/*
 * Runs a company search for a cert monitor through a procedure adapter, gives each result row
 * status-colour icons, and keeps a second table in DsDaten with the companies the user has picked.
 * GetDaten loads the result, adds the icon columns and fills them from the colour keys. On the
 * first call it creates the selection table as an empty clone of the result; on later calls it
 * reuses that table and flags the rows already in it as selected. modifyCompany moves one company
 * into or out of that selection, so GetDaten must have run first. getBase64 fetches a stored
 * document by its key and returns the content as a Base64 string through ConvertToBase64.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using BusinessLayerBase;
using Midetec.DataServices;
using DataRow = System.Data.DataRow;
using System.Windows.Forms;
using Midetec.eCLib.ProzedurAdapter;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;

namespace Midetec.eCLib.SCM
{
    /// <summary>
    /// Stellt alle Survey-Daten für ein bestimmtes CertMonitor wieder
    /// </summary>
    public class SCMBetriebsSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Names under which the result table and the selection table are kept in DsDaten; the
        /// properties below read the tables by these names.
        /// </summary>
        public const string _SCMBetriebsSuche = "SCMBetriebsSuche";
        public const string _SCMBetriebsSucheSelected = "SCMBetriebsSucheSelected";
        public const string _PersonTreeTyp = "PersonTreeTyp";

        public enum SCM_Betriebssuche_Modus
        {
            Standard = 3121270,
            Nummer1 = 3121271,
            MultiNr1 = 3131396,
        }
        /// <summary>
        /// Static, so every instance of this class shares one metadata set through the _DsMeta
        /// override.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        /// <summary>
        /// Legt die Tabelle für Metadaten an
        /// </summary>
        /// Metadaten: Nur ID im Datenfeld, das vom Benutzer nicht beinflusst werden kann
        public override void GetMetaDaten()
        {
            // Replaces any earlier metadata with a fresh set that holds only the country table
            // from GetLaender.
            DataSet dsMetaData = this.DsMeta = new DataSet();
            // Mit Ländern befüllen
            dsMetaData.Tables.Add(GetLaender("StLaender"));
        }

        /// <summary>
        /// Gibt die Detaildaten zurück
        /// </summary>
        public DataTable DtPersonTreeTyp
        {
            get { return DsDaten.Tables[_PersonTreeTyp]; }
        }
        /// <summary>
        /// Gibt die Detaildaten zurück
        /// </summary>
        public DataTable DtSCMBetriebsSuche
        {
            get { return DsDaten.Tables[_SCMBetriebsSuche]; }
        }
        /// <summary>
        /// Betriebe, die in der FrameSuche ausgewählt worden sind
        /// </summary>
        public DataTable DtSCMBetriebsSucheSelected
        {
            get { return DsDaten.Tables[_SCMBetriebsSucheSelected]; }
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Guids go to the adapter as selection-parameter strings and bools as bit strings. All
        /// values are passed by position, so the argument order must match the adapter's parameter
        /// list.
        /// </summary>
        public void GetDaten(Guid PK_CertMonitor, Guid PK_CertMonitorUser, Guid PK_PersonTreeTyp, bool filterGroups, string Name, bool filterLand, string LandISO, bool customFilter,
            Guid FK_Person, int filterKDL, bool filterLiveStock, bool monitorAllLiveStock, bool filterCrops, bool monitorAllCrops, bool filterProducts, bool monitorAllProducts, List<string> Nachfolger, string nr1, bool isForTheFish)
        {
            // Successor keys go to the adapter as one '|'-separated string, e.g. ["A","B"] becomes
            // "A|B". An empty list gives an empty string, which is turned into null.
            string nachfolger = string.Join("|", Nachfolger.ToArray()); 
            if (string.IsNullOrEmpty(nachfolger)) nachfolger = null;
            // The number filter is trimmed, and a blank value becomes null, e.g. "  " → "" → null.
            if (nr1 != null) nr1 = nr1.Trim(); if (nr1 == String.Empty) nr1 = null;
            BusinessLayerBase.PA.DataAccessProzedurAdapter pa = getProzedurAdapter(ProzedurAdapterModul.SCM, ProzedurAdapterKategorie.SCMBetriebssuche, ProzedurAdapterAuspraegung.Standard);
            DataTable dt = pa.GetDaten(PK_CertMonitor.ToSelParamStr(), PK_CertMonitorUser.ToSelParamStr(), PK_PersonTreeTyp.ToSelParamStr(),
                filterGroups.ToBitStr(), Name, filterLand.ToBitStr(), LandISO, customFilter.ToBitStr(), FK_Person.ToSelParamStr(),
                filterKDL.ToString(), filterLiveStock.ToBitStr(), monitorAllLiveStock.ToBitStr(), filterCrops.ToBitStr(), 
                monitorAllCrops.ToBitStr(), filterProducts.ToBitStr(), monitorAllProducts.ToBitStr(), nachfolger, nr1,
                isForTheFish.ToBitStr());

            // All later steps work on the table that addDsTable returns.
            dt = addDsTable(dt);
            // Each icon column is added only if the result lacks it, seeded with the grey 16-pixel
            // icon. That icon stays for any row whose colour key is null or not positive.
            if (!dt.Columns.Contains("ImageLS"))
            {
                dt.AddColumn("ImageLS", SCMListe.GetStatusColourImage((int)EStatusColors.grey, SCMListe.StatusIconSize.S16));
            }
            if (!dt.Columns.Contains("ImageCR"))
            {
                dt.AddColumn("ImageCR", SCMListe.GetStatusColourImage((int)EStatusColors.grey, SCMListe.StatusIconSize.S16));
            }
            if (!dt.Columns.Contains("ImagePR"))
            {
                dt.AddColumn("ImagePR", SCMListe.GetStatusColourImage((int)EStatusColors.grey, SCMListe.StatusIconSize.S16));
            }
            // The MSC icon column exists only for fish searches.
            if (isForTheFish && !dt.Columns.Contains("ImageMSC"))
            {
                dt.AddColumn("ImageMSC", SCMListe.GetStatusColourImage((int)EStatusColors.grey, SCMListe.StatusIconSize.S16));
            }
            // Every row carries the isForTheFish flag, whether or not the MSC column was added.
            dt.AddColumn("isMSC", isForTheFish);
            // Images füllen
            DataRow[] arr = dt.Select();
            int fk_StatusBar;
            // For each row, a colour key that is non-null and above zero replaces the grey icon.
            // For example, FK_ColourCrops = 0 keeps grey in ImageCR. MSC status uses its own
            // lookup, GetMSCStatusColourImage, and only for fish searches.
            for (int i = 0; i < arr.Length; ++i)
            {
                if (arr[i]["FK_ColourLivestock"] != DBNull.Value)
                {
                    fk_StatusBar = ConvertEx.ToInt32(arr[i]["FK_ColourLivestock"]);
                    if (fk_StatusBar > 0) arr[i]["ImageLS"] = SCMListe.GetStatusColourImage(fk_StatusBar, SCMListe.StatusIconSize.S16);
                }
                if (arr[i]["FK_ColourCrops"] != DBNull.Value)
                {
                    fk_StatusBar = ConvertEx.ToInt32(arr[i]["FK_ColourCrops"]);
                    if (fk_StatusBar > 0) arr[i]["ImageCR"] = SCMListe.GetStatusColourImage(fk_StatusBar, SCMListe.StatusIconSize.S16);
                }
                if (arr[i]["FK_ColourProducts"] != DBNull.Value)
                {
                    fk_StatusBar = ConvertEx.ToInt32(arr[i]["FK_ColourProducts"]);
                    if (fk_StatusBar > 0) arr[i]["ImagePR"] = SCMListe.GetStatusColourImage(fk_StatusBar, SCMListe.StatusIconSize.S16);
                }
                if (isForTheFish && arr[i]["FK_CertStatusMSC"] != DBNull.Value)
                {
                    fk_StatusBar = ConvertEx.ToInt32(arr[i]["FK_CertStatusMSC"]);
                    if (fk_StatusBar > 0) arr[i]["ImageMSC"] = SCMListe.GetMSCStatusColourImage(fk_StatusBar, SCMListe.StatusIconSize.S16);
                }
            }
            // Commits the icon writes so they are not left as pending row changes.
            dt.AcceptChanges();
            DataTable dtSelected = DtSCMBetriebsSucheSelected;
            // First load: the selection table gets the result's schema (and its primary key) but
            // no rows, and is registered in DsDaten under its own name.
            if (dtSelected == null)
            {
                dtSelected = dt.Clone();
                dtSelected.TableName = _SCMBetriebsSucheSelected;
                DsDaten.Tables.Add(dtSelected);
            }
            else
            {
                // Bereits ausgewählte als selected setzen
                DataRow[] arrSelected = dtSelected.Select();
                // Rows.Find needs a primary key on the result table. Each selected company is
                // looked up by its key value; if it is in the new result, that row is flagged
                // selected, so earlier picks show again after a new search.
                DataColumn colSelectedPK = dtSelected.PrimaryKey[0];
                for (int i = 0; i < arrSelected.Length; ++i)
                {
                    DataRow dr = dt.Rows.Find(arrSelected[i][colSelectedPK]);
                    if (dr != null)
                    {
                        dr["selected"] = 1;
                    }
                }
            }
        }

        public void Update()
        {

        }

        /// <summary>
        /// Aktualisiert die Selektierten Einträge in der DsDaten
        /// </summary>
        /// <param name="PK">Person PK</param>
        /// <param name="todo">add oder del</param>
        public void modifyCompany(Guid PK, string todo)
        {
            // Both tables are filtered by PK_Person, and only the first match in each is handled.
            string filter = string.Format("PK_Person = '{0}'", PK.ToString());
            DataRow[] arrSelected = DtSCMBetriebsSuche.Select(filter);
            DataRow[] arrSelectedDA = DtSCMBetriebsSucheSelected.Select(filter);
            // Any value other than "add" is handled as removal.
            if (todo == "add")
            {
                // A company is added only if it is in the current result and not yet in the
                // selection. ImportRow puts a copy of the row, already flagged selected, into the
                // selection table.
                if (arrSelected.Length > 0 && arrSelectedDA.Length == 0)
                {
                    arrSelected[0]["selected"] = 1;
                    DtSCMBetriebsSucheSelected.ImportRow(arrSelected[0]);
                }
            }
            else
            {
                if (arrSelected.Length > 0)
                {
                    arrSelected[0]["selected"] = 0;
                }
                if (arrSelectedDA.Length > 0)
                {
                    // Delete followed by AcceptChanges removes the row from the table, instead of
                    // leaving it marked Deleted.
                    arrSelectedDA[0].Delete();
                    DtSCMBetriebsSucheSelected.AcceptChanges();
                }
            }
        }


        public string getBase64(string pkDocument)
        {
            // A null or empty key gives "" without calling the document manager. A non-empty key
            // must parse as a Guid.
            if (String.IsNullOrEmpty(pkDocument)) return "";
            string byte_string = "";
            Stream document = new MemoryStream();
            ValnoVio.DocumentManager.DocumentManager dm = new ValnoVio.DocumentManager.DocumentManager();
            // The stream is passed by ref, so the call may replace it; this is why it is checked
            // for null afterwards.
            ValnoVio.DocumentManagerBase.Document inDoc = dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.GetDocumentToStream, new Guid(pkDocument), ref document);
            // Only a successful transfer with a non-empty stream is encoded; in every other case
            // "" is returned.
            if (inDoc.TotalResult_.Result_.Ok_ && document != null && document.Length > 0)
            {
                //Sets the pointer of the file back to the start before saving the file to a stream.
                document.Position = 0;
                byte_string = ConvertToBase64(document);
            }
            if (document != null) document.Dispose(); document = null;
            return byte_string;
        }

        public string ConvertToBase64(Stream stream)
        {
            // Reads the stream from its current position, so callers rewind it first. The char
            // buffer is sized ceil(n/3)*4: for 10 bytes that is (12/3)*4 = 16 chars.
            var bytes = new byte[(int)stream.Length];
            var chars = new char[((bytes.Length + 2) / 3) * 4];
            stream.Read(bytes, 0, (int)stream.Length);
            //Convert byte array to a text string
            int length = Convert.ToBase64CharArray(bytes, 0, bytes.Length, chars, 0);
            StringBuilder s = new StringBuilder();
            s.Append(chars, 0, length);
            return s.ToString();
        }

        public Guid addPersonTreeTypTable(DataTable dt)
        {
            // The table is stored as a copy, which leaves the caller's table free, since a
            // DataTable can belong to only one DataSet. The key read below comes from column
            // PK_PersonTreeNodeTyp of the first row, and Guid.Empty is returned when there are no
            // rows.
            DataTable dttemp = addDsTable(dt.Copy());
            Guid PK_PersonTreeTyp;
            if (dttemp.Rows.Count > 0)
            {
                PK_PersonTreeTyp = dttemp.Rows[0].Field<Guid>("PK_PersonTreeNodeTyp");
            }
            else
                PK_PersonTreeTyp = Guid.Empty;
            return PK_PersonTreeTyp;
        }
    }
}
