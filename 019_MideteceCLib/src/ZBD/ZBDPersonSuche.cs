using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Midetec.eCLib.ZBD
{
    /// <summary>
    /// Fachklasse für die Ausführung und Verwaltung der Person-Suche.
    /// </summary>
    public class ZBDPersonSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Konstantennamen der Tabelle für Daten
        /// </summary>
        public const string TABLE_NAME = "ZBDPersonSuche";
        public const string TABLE_NAME_WIDGET = "ZBDPersonSucheWidget";

        protected override DataSet _DsMeta { get; set; }

        #region Constructor
        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public ZBDPersonSuche()
        {
        }
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="daten">Stammdaten der Bich</param>
        public ZBDPersonSuche(DataSet daten)
            :this()
        {
            Daten = daten;
        }
        #endregion Constructor

        #region MetaDaten
        /// <summary>
        /// MetaDaten liefern.
        /// </summary>
        public override void GetMetaDaten()
        {
            // auch benötigt für: GetMetadatenQueryTemplate(
            // wird benoetigt, wenn Columns im Query, die gemappt werden müssen sollen

            DsMeta = new DataSet();

            // MC Nur für MAN und KST KomAusb
            DataTable dt = GetAlleGruppen("Gruppe");
            // Only the groups with key 61 and 75 go into the metadata.
            DataRow[] drs = dt.AsEnumerable().Where(r => ((int)r["PK_Gruppe"] == 61) || ((int)r["PK_Gruppe"] == 75)).ToArray();
            DsMeta.Merge(drs);

            var dt_Konzertdienstleistung = GetAlleKonZertDienstleistungen("Konzertdienstleistung");
            // The extra row lets the selection stay empty.
            InsertRowForNothingSelected(dt_Konzertdienstleistung);
            DsMeta.Tables.Add(dt_Konzertdienstleistung);

            var dt_Kontrollstelle = GetAlleKontrollstellen("Kontrollstelle");
            InsertRowForNothingSelected(dt_Kontrollstelle);
            DsMeta.Tables.Add(dt_Kontrollstelle);

            var dt_KontrollstellenKategorie = GetHilfsDatenLeer("WZ_KontrollstelleKategorie", StDeletedRow.Hide);
            DsMeta.Tables.Add(dt_KontrollstellenKategorie);
        }

        #endregion MetaDaten

        public void GetDaten(string[] param)
        {
        }


        #region Planung
        /// <summary>
        /// Lesen Daten.
        /// </summary>
        public void GetDatenSuche(string filtertext, string filterNameNummer, int fkGruppe, Guid fkKonzertdienstleistung, Guid fkKontrollstelle, int fk_KontrollstellenKategorie, string zbdNumberType)
        {
            LoadZBDMetadaten();

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(TABLE_NAME);
            // All filters go as strings in this order; the group key uses the invariant culture so
            // the number does not depend on the user's locale.
            DsDaten.Tables.Add(dao.GetDaten(new[] { filtertext, filterNameNummer, fkGruppe.ToString(CultureInfo.InvariantCulture), fkKonzertdienstleistung.ToString(), fkKontrollstelle.ToString(), fk_KontrollstellenKategorie.ToString(), zbdNumberType }));

            // Merged after loading so the result carries the lookup tables too.
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Die DataTables in eine Datenbanktransaktion zurückschreiben. 
        /// Sollte wider erwarten ein Fehler auftreten, wird die Transaktion gerollbackt.
        /// </summary>
        public void Update()
        {
        }
        #endregion Planung

        /// <summary>
        /// A hil table present means the ZBD tables are stale: both are dropped and the ZBD table
        /// is read fresh; without a hil table nothing is reloaded.
        /// </summary>
        internal void LoadZBDMetadaten()
        {
            string[] tableNames = new string[] { "Konzertdienstleistung", "Kontrollstelle" };
            foreach (var tableName in tableNames)
            {
                string hilName = string.Format("hil{0}", tableName);
                if (DsMetaDaten.Tables.Contains(hilName))
                {
                    DsMetaDaten.Tables.Remove(hilName);
                    if (DsMetaDaten.Tables.Contains(string.Format("ZBD{0}", tableName)))
                        DsMetaDaten.Tables.Remove(string.Format("ZBD{0}", tableName));
                    DsMetaDaten.Tables.Add(getDataAccessObject(string.Format("ZBD{0}", tableName)).GetDaten());
                }
            }

        }
    }
}
