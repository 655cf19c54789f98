/*
 * Reads a default article key from a stored setting, supplies the lookup tables for this data
 * class, and inserts one order through a stored procedure. The constructor parses the setting as a
 * Guid and, when it is valid, looks up the article's name in the ArtikelCmb table;
 * FKArtikelDefault and DefaultArtikel expose the result. GetMetaDaten fills the shared lookup
 * DataSet, GetDaten loads the VigSammelbestellung table, and InsBestellung builds the parameter
 * list for eCert_VignettenBestellung@Ins.
 */
using System;
using System.Linq;
using ValnoVio.eCInterfaces;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class VigSammelbestellung : eCDataLib
    {
        /// <summary>
        /// Static, so one lookup DataSet serves every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        private Guid fk_Artikel;
        public Guid FKArtikelDefault
        {
            get { return fk_Artikel; }
        }
        private String artikel;
        public String DefaultArtikel
        {
            get { return artikel; }
        }
        public VigSammelbestellung()
        {
            // Every construction reads the setting again and, when a key is set, loads the whole
            // ArtikelCmb table.
            String einstellung = LoadEinstellung("Vignettenbestellung.StandardArtikel");
            // An empty, missing or non-Guid setting leaves fk_Artikel as Guid.Empty, which skips
            // the name lookup below; on success TryParse has already set the value, and Parse sets
            // the same value again.
            if (String.IsNullOrEmpty(einstellung) || !(Guid.TryParse(einstellung, out fk_Artikel)))
                fk_Artikel = Guid.Empty;
            else
                fk_Artikel = Guid.Parse(einstellung);

            if (fk_Artikel != Guid.Empty)
            {
                IDataAccessObject dao = getDataAccessObject("ArtikelCmb");
                DataTable dtArtikel = dao.GetDaten();                
                // The filter compares PK_Artikel with the Guid's string form; if no row matches,
                // artikel stays null.
                DataRow[] select = dtArtikel.Select(String.Format("PK_Artikel = '{0}'", fk_Artikel.ToString()));
                if (select.Length > 0)
                    artikel = select[0]["Artikel"].ToString();
            }
        }

        #region IDataLib Members

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(this.GetAlleKonZertSaisonen("KonZertSaisonen"));


            DataTable dt = this.GetAlleNrKreisArt(3038875, false, false);
            dt.TableName = "hilNrKreis";
            DsMeta.Tables.Add(dt);
        }

        public void GetDaten(string[] param)
        {
            this.addDsTable("VigSammelbestellung", param);
        }
        #endregion

        /// <summary>
        /// The key arguments are Guid strings: new Guid throws on a malformed value or on null. The
        /// only exception is fk_Auftraggeber, where null or empty is stored as DBNull.
        /// </summary>
        public void InsBestellung(String fk_KonZertSaison, String fk_Artikel, String fk_NrKreis, String fk_Besteller, String fk_Auftraggeber,
            Int32 Menge)
        {
            ProzedurParameterCollection colPara = new ProzedurParameterCollection();
            colPara.Add("@PK_VignettenBestellung", Guid.NewGuid());
            colPara.Add("@FK_Besteller", new Guid(fk_Besteller));
            colPara.Add("@FK_Artikel", new Guid(fk_Artikel));
            colPara.Add("@FK_NrKreis", new Guid(fk_NrKreis));
            colPara.Add("@Menge", Menge);
            colPara.Add("@VignettenNummerVon", "-");
            colPara.Add("@VignettenNummerBis", "-");
            colPara.Add("@Bestelldatum", DateTime.Now);
            colPara.Add("@Verrechnung", 1);
            colPara.Add("@Anmerkung", System.DBNull.Value);
            colPara.Add("@Gebucht", 0);
            colPara.Add("@Storniert", 0);
            colPara.Add("@Abgeschlossen", 0);
            colPara.Add("@DruckVersand", 0);
            colPara.Add("@TimeStamp", DateTime.Now);
            // this.User must hold a Guid string as well, or the constructor call throws before the
            // procedure runs.
            colPara.Add("@FK_User", new Guid(this.User));
            if (String.IsNullOrEmpty(fk_Auftraggeber))
                colPara.Add("@FK_Auftraggeber", System.DBNull.Value);
            else
                colPara.Add("@FK_Auftraggeber", new Guid(fk_Auftraggeber));
            colPara.Add("@Jahresbestellung", 1);
            colPara.Add("@FK_KonZertSaison", new Guid(fk_KonZertSaison));

            this.ExecuteProcedurNonQuery("eCert_VignettenBestellung@Ins", colPara);
        }
    }
}
