/*
 * Handles vignette orders. The constructor reads three settings, AuftraggeberVerkArtPK, a default
 * quantity and a default article, and looks up that article's name. GetMetaDaten supplies number
 * circles and seasons, and GetDaten and Update load and save the VignettenBestellung table.
 * CheckPerson and GetAuftraggeber answer single lookups through their own data access objects.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class VignettenBestellung : eCDataLib, IDataLib
    { 
        private static DataSet _dsMeta;
        private Guid fk_VerkArtAuftraggeber;
        private Guid fk_Artikel;

        private string artikel;

        private int defaultMenge;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Guid FkVerkArtAuftraggeber
        {
            get { return fk_VerkArtAuftraggeber; }
        }
        public Guid FKArtikelDefault
        {
            get { return fk_Artikel; }
        }

        public string DefaultArtikel
        {
            get { return artikel; }
        }

        public int DefaultMenge
        {
            get { return defaultMenge; }
        }
        
        public VignettenBestellung()
        {
            /*einstellung checken*/
            string einstellungPk_VerkArt = LoadEinstellung("AuftraggeberVerkArtPK");
            // The setting is accepted only if it is non-empty, is not the placeholder ---, and
            // parses as a Guid; anything else leaves the empty Guid.
            if(!string.IsNullOrEmpty(einstellungPk_VerkArt) && einstellungPk_VerkArt != "---" && Guid.TryParse(einstellungPk_VerkArt, out fk_VerkArtAuftraggeber))
                fk_VerkArtAuftraggeber = Guid.Parse(einstellungPk_VerkArt);
            else
                fk_VerkArtAuftraggeber = Guid.Empty;

            einstellungPk_VerkArt = LoadEinstellung("Vignettenbestellung.DefaultMenge");
            // Falls back to 1 when the setting is missing or not an integer. For example, 5 gives
            // 5 and abc gives 1.
            if (!string.IsNullOrEmpty(einstellungPk_VerkArt) && int.TryParse(einstellungPk_VerkArt, out defaultMenge))
                defaultMenge = int.Parse(einstellungPk_VerkArt);
            else
                defaultMenge = 1;

            einstellungPk_VerkArt = LoadEinstellung("Vignettenbestellung.StandardArtikel");
            if (!string.IsNullOrEmpty(einstellungPk_VerkArt) && Guid.TryParse(einstellungPk_VerkArt, out fk_Artikel))
                fk_Artikel = Guid.Parse(einstellungPk_VerkArt);
            else
                fk_Artikel = Guid.Empty;

            // The name is looked up only for a configured article. If no ArtikelCmb row matches,
            // DefaultArtikel stays null.
            if (fk_Artikel != Guid.Empty)
            {
                IDataAccessLayerBase.IDataAccessObject doArt = getDataAccessObject("ArtikelCmb");
                DataTable dt = doArt.GetDaten();
                // All ArtikelCmb rows are fetched and filtered in memory by the article key.
                DataRow[] rows = dt.Select(string.Format("PK_Artikel = '{0}'", fk_Artikel.ToString()));
                if (rows.Length > 0)
                {
                    artikel = rows[0]["Artikel"].ToString();
                }
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            DataTable dtNrKreise = GetAlleNrKreisArt(3038875, false, false);
            // Renamed so that lookups find the number-circle table as hilNrKreis.
            dtNrKreise.TableName = "hilNrKreis";
            ds.Tables.Add(dtNrKreise);
            DataTable dtSaisonen = GetAlleKonZertSaisonen("KonZertSaisonen", true);
            ds.Tables.Add(dtSaisonen);
        }

        public void GetDaten(string[] param)
        {
            addDsTable("VignettenBestellung", param);
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject doVignettenBestellung = getDataAccessObject("VignettenBestellung", true);
            try
            {
                BeginnTran();

                doVignettenBestellung.Update(DsDaten.Tables["VignettenBestellung"]);

                this.CommitTran();
            }
            catch 
            {
                this.RollBackTran();
                throw;
            }
        }

        public bool CheckPerson(Guid FK_Person)
        {
            bool Personvorhanden = true;
            IDataAccessLayerBase.IDataAccessObject OdaMaxVersandnr = getDataAccessObject("VignettenBestellungCheckPerson");
            DataTable dt = OdaMaxVersandnr.GetDaten(FK_Person.ToString());
            // True when the check query returns at least one row for the person; the starting
            // value is always overwritten.
            Personvorhanden = dt.Rows.Count > 0;
            return Personvorhanden;
        }

        public string[] GetAuftraggeber(Guid VerkArt, Guid Besteller)
        {
            IDataAccessLayerBase.IDataAccessObject odAuftraggeber = getDataAccessObject("VignettenBestellungGetAuftraggeber");
            DataTable dt = odAuftraggeber.GetDaten(VerkArt.ToString(), Besteller.ToString());
            string[] AuftraggeberInfo = new string[2];
            // With no rows, the Rows indexer throws IndexOutOfRangeException. Index 0 of the
            // result holds PK_Person and index 1 holds Name.
            AuftraggeberInfo[0] = dt.Rows[0]["PK_Person"].ToString();
            AuftraggeberInfo[1] = dt.Rows[0]["Name"].ToString();
            return AuftraggeberInfo;
        }
    }
}
