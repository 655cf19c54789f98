/*
 * Provides the data for the QM handbook overview and directory screens. GetMetaDaten fills a
 * static metadata set shared by all instances with lookup tables, a status list that has a default
 * marker, search and combo data, rows for the current ticket user, and a fixed document-type
 * table. Each loading method clears its data set, fills one query result using a Like search and
 * then merges the metadata in, so lookups and results sit in one set. The three directory loads
 * also limit the view of the status lookup to two status keys. Update is empty.
 */
using System;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
namespace Midetec.eCLib.QMHandbuch
{
    public class QMHandbuchUebersichten : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region "Fields"
        private static DataSet _dsMeta;
        /// <summary>
        /// Used both as the name of the data access object and as the name of the filled result
        /// table.
        /// </summary>
        public const String DATATABLENAME = "QMHandbuchInfoportal";
        #endregion

        #region "Konstruktoren"
        public QMHandbuchUebersichten() : base()
        {
        }
        /// <summary>
        /// Wraps an existing data set, so loads work on the caller's set.
        /// </summary>
        public QMHandbuchUebersichten(DataSet daten) : this()
        {
            Daten = daten;
        }
        #endregion

        #region "Properties"
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        #endregion
        #region "methoden"
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDatenLeer("QMHandbuchart", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("QMHandbuchGeltungsbereich", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("QMHandbuchDokumentart", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("QMHandbuchGuetligkeitsart", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("PositionZuMitarbeiter", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("PositionZuMitarbeiterGenossenschaft", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("QMHandbuchAufbewahrungsfrist", StDeletedRow.Show));
            // Unlike the tables above, the status list is loaded with its contents. The
            // DefaultItem column is added only when it is missing, and a row is marked only if
            // that key exists, so the status list can end up with no default.
            DataTable dtstatus = GetHilfsDaten("QMHandbuchStatus", StDeletedRow.Show);
            if (!dtstatus.Columns.Contains("DefaultItem"))
            {
                dtstatus.Columns.Add("DefaultItem", typeof(bool));
                DataRow[] rows = dtstatus.Select("PK_ST = 3036354");
                if (rows.Length>0)
                    rows[0]["DefaultItem"] = true;
            }
            DsMeta.Tables.Add(dtstatus);

            IDataAccessObject dao;

            dao = getDataAccessObject("PersonZuGruppeCmb");
            DsMeta.Tables.Add(dao.GetDaten(new string[] { null, "65" }));
            // Rows with Del other than 0 are hidden only in the view and remain in the table.
            DsMeta.Tables["PersonZuGruppeCmb"].DefaultView.RowFilter = "Del = 0";

            DsMeta.Tables.Add(getDataAccessObject("QMHandbuch").GetDatenSuche(new string[] { "" })); //  Hilfsbegriffe QMHandbuchSuche
            DsMeta.Tables.Add(getDataAccessObject("CertificateHolderActionzuRolle").GetDatenSuche(new string[] { null })); //  Hilfsbegriffe QMHandbuchSucheTätigkeitsbereich
            DsMeta.Tables.Add(getDataAccessObject("Genossenschaft").GetDatenSuche(new string[] { null, null, "1" })); //  Hilfsbegriffe QMHandbuchSucheAlleGenossenschaftEAE2


            DsMeta.Tables.Add(getDataAccessObject("QMHandbuchHauptprozessDistinct").GetDatenSuche(new string[] { }));
            // Depends on the logged-in ticket user, so the static metadata reflects whichever user
            // loaded it.
            DsMeta.Tables.Add(getDataAccessObject("PersonInGenossenschaft").GetDaten(new string[] { BusinessBaseObject.Ticket.User.PK_Person }));

            DsMeta.Tables.Add(buildHilfsTableDArt());
        }

        /// <summary>
        /// Builds the fixed document-type lookup with keys 1 to 3; PK_ST is the primary key, so
        /// rows can be found by key.
        /// </summary>
        private DataTable buildHilfsTableDArt()
        {
            DataTable dt = new DataTable("hilDArt");
            dt.Columns.Add(new DataColumn("PK_ST", typeof(int)));
            dt.Columns.Add(new DataColumn("Bezeichnung", typeof(string)));
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };

            dt.Rows.Add(new object[] { 1, "Qualitätsdokument" });
            dt.Rows.Add(new object[] { 2, "Hilfsmittel" });
            dt.Rows.Add(new object[] { 3, "Stellenbeschreibung" });
            return dt;
        }

        /// <summary>
        /// Clearing first means results of an earlier search never mix with the new ones; the
        /// metadata is merged back in after the fill.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            FillDaten(getDataAccessObject(DATATABLENAME), DATATABLENAME, param, BusinessBaseObject.SearchMethod.Like);
            DsDaten.Merge(DsMetaDaten);
        }

        #region IDataLib Member

        public void Update()
        {
        }

        #endregion

        public void getDatenDokumentenverzeichnis(string[] param)
        {
            Daten.Clear();
            IDataAccessObject dao = getDataAccessObject("QMHandbuchDokVerzeichnis");
            FillDaten(dao, "QMHandbuchDokVerzeichnis", param, BusinessBaseObject.SearchMethod.Like);
            Daten.Merge(MetaDaten);
            // The filter is set after the merge, on the status lookup that came in with the
            // metadata, and applies only to the view.
            Daten.Tables["hilQMHandbuchStatus"].DefaultView.RowFilter = "PK_ST in (3036354, 3040539)";
        }

        public void getDatenDokumentenverzeichnisAll(string[] param)
        {
            Daten.Clear();
            IDataAccessObject dao = getDataAccessObject("QMHandbuchDokVerzeichnisAll");
            // Loads through a different query but stores the result under
            // "QMHandbuchDokVerzeichnis", so callers read both variants from the same table name.
            FillDaten(dao, "QMHandbuchDokVerzeichnis", param, BusinessBaseObject.SearchMethod.Like, "QMHandbuchDokVerzeichnis");
            Daten.Merge(MetaDaten);
            Daten.Tables["hilQMHandbuchStatus"].DefaultView.RowFilter = "PK_ST in (3036354, 3040539)";
        }

        public void getDatenHilfsmittelverzeichnis(string[] param)
        {
            Daten.Clear();
            IDataAccessObject dao = getDataAccessObject("QMHandbuchDokverzeichnisHM");
            FillDaten(dao, "QMHandbuchDokverzeichnisHM", param, BusinessBaseObject.SearchMethod.Like);
            Daten.Merge(MetaDaten);
            Daten.Tables["hilQMHandbuchStatus"].DefaultView.RowFilter = "PK_ST in (3036354, 3040539)";
        }
        #endregion
    }
}
