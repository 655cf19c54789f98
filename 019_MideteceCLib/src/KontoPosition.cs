/*
 * Books account positions (KontoPosition rows) for a person and article and saves them to the
 * database. GetDaten builds the working KontoPosition table and sets column defaults. Each booking
 * method then adds a row to such a table and calls Update, which writes DsDaten.Tables[0] inside a
 * transaction. The booking methods Zubuchen and the single-article ZubuchenDirekt overloads use a
 * fresh KontoPosition instance as a container, so the caller's own DsDaten is left untouched. The
 * array overload of ZubuchenDirekt instead reuses this instance's DsDaten and saves one article at
 * a time. SetSaison fills in the concert season on every new row.
 */
namespace Midetec.eCLib
{
    using System;
    using System.Collections.Generic;
    using IDataAccessLayerBase;
    using ValnoVio.eCInterfaces;
    using Midetec.Core;
    using System.Data;

    /// <summary>	
    /// </summary>
    public class KontoPosition : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one meta DataSet is shared by every KontoPosition instance; the _DsMeta
        /// override routes the base class's meta access to it.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// 
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return KontoPosition._dsMeta; }
            set
            {
                KontoPosition._dsMeta = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public KontoPosition()
            : base()
        {
        }

        #region IDataLib Members
        /// <summary>
        /// 
        /// </summary>
        public override void GetMetaDaten()
        {
            // Replaces the shared meta DataSet with an empty one for all instances; nothing is
            // loaded into it here.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }
        /// <summary>
        /// The explicit IDataLib version ignores its parameters and loads nothing; callers use the
        /// typed overload below.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        /// <summary>
        /// Every filter is passed to addDsTable as a string, and dates use DateTime.ToString's
        /// current-culture format. An empty fk_VorlageRechnung becomes null instead of its string
        /// form.
        /// </summary>
        public DataTable GetDaten(Guid fk_Person, string filterText, DateTime datumVon, DateTime datumBis, int fk_Status, Guid fk_VorlageRechnung, int fk_Mandant)
        {
            DataTable table = this.addDsTable("KontoPosition"
                              , fk_Person.ToString()
                              , filterText
                              , datumVon.ToString()
                              , datumBis.ToString()
                              , fk_Status.ToString()
                              , fk_VorlageRechnung == Guid.Empty ? null : fk_VorlageRechnung.ToString()
                              , fk_Mandant.ToString()
                              );

            // for updates
            this.RegisterAutoSetPK(table);

            // These defaults apply to rows added later. For example, the array overload of
            // ZubuchenDirekt never sets MengeKorrigiert or PreisKorrigiert, so both are saved as
            // 0. The SammelKey overload sets none of the four quantity and price columns, so all
            // four are 0.
            DataColumnCollection col = table.Columns;
            col["Waehrung"].AllowDBNull = true;
            col["MengeErrechnet"].DefaultValue = 0;
            col["MengeKorrigiert"].DefaultValue = 0;
            col["PreisErrechnet"].DefaultValue = 0;
            col["PreisKorrigiert"].DefaultValue = 0;
            col["FK_Mandant"].DefaultValue = fk_Mandant;

            return table;
        }

        /// <summary>
        /// Only DsDaten.Tables[0] is written. A caller must have the KontoPosition table first in
        /// DsDaten before calling this.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dataAccessLayerForKontoPositionausgerechnet = this.getDataAccessObject("KontoPosition", true);

            try
            {
                this.BeginnTran();

                dataAccessLayerForKontoPositionausgerechnet.Update(this.DsDaten.Tables[0]);

                this.CommitTran();
            }
            catch
            {
                // The transaction is rolled back before the bare throw, which rethrows the
                // original exception to the caller.
                this.RollBackTran();

                throw;
            }
        }

        /// <summary>
        /// The status filter is always eC_Status_Konto.offen. The resulting table is returned to
        /// the caller; this method itself does not add it to DsDaten.
        /// </summary>
        public DataTable checkKontoPositionenZuRechnung(Guid pk_Person, Guid fk_VorlageRechnung, int fk_Mandant)
        {
            DataTable table = this.getDataAccessObject("KontoPositionZuVorlageRechnung").GetDaten(
                                            pk_Person.ToString()
                                          , fk_VorlageRechnung.ToString()
                                          , eC_Status_Konto.offen.ToString()
                                          , fk_Mandant.ToString()
                                          );

            return table;
        }

        public void Zubuchen(Guid fk_Person, Guid fk_Artikel, string strFK_Referenz, string strReferenzArt, string strKommentarIntern,
          string strKommentarExtern, string strFK_Sachbearbeiter, double dMengeErrechnet, double dMengeKorrigiert,
          double dPreisErrechnet, double dPreisKorrigiert, DateTime dtDatum, int fk_Mandant)
        {
            // A separate instance holds the new row, so Update on it does not touch this
            // instance's DsDaten.
            KontoPosition lib = new KontoPosition();

            lib.GetDaten(
                Guid.Empty
                , ""
                , DateTime.Now
                , DateTime.Now
                , 0
                , Guid.Empty
                , fk_Mandant
                );

            DataRow dr = lib.DsDaten.Tables["KontoPosition"].NewRow();

            dr["PK_KontoPosition"] = Guid.NewGuid();
            dr["FK_Konto"] = Guid.NewGuid();
            dr["FK_Status"] = eC_Status_Konto.offen;
            dr["FK_Person"] = fk_Person;
            dr["FK_Artikel"] = fk_Artikel;

            // A null string leaves the column at its default. A non-null value must be a valid
            // Guid string, otherwise new Guid throws a FormatException, and an empty string throws
            // as well.
            if (strFK_Referenz != null)
                dr["FK_Referenz"] = new Guid(strFK_Referenz);

            if (strReferenzArt != null)
                dr["ReferenzArt"] = strReferenzArt;

            if (strKommentarIntern != null)
                dr["KommentarIntern"] = strKommentarIntern;

            if (strKommentarExtern != null)
                dr["KommentarExtern"] = strKommentarExtern;

            if (strFK_Sachbearbeiter != null)
                dr["FK_Sachbearbeiter"] = new Guid(strFK_Sachbearbeiter);

            dr["MengeErrechnet"] = dMengeErrechnet;
            dr["MengeKorrigiert"] = dMengeKorrigiert;
            dr["PreisErrechnet"] = dPreisErrechnet;
            dr["PreisKorrigiert"] = dPreisKorrigiert;
            dr["Datum"] = dtDatum;
            dr["FK_Mandant"] = fk_Mandant;
            dr["FK_User"] = lib.User;
            dr["TimeStamp"] = DateTime.Now;
            // The season is resolved from this instance's settings, even though the row belongs to
            // lib.
            this.SetSaison(dr);

            lib.DsDaten.Tables["KontoPosition"].Rows.Add(dr);

            lib.Update();
        }

        public void ZubuchenDirekt(Guid fk_Person, string[] arrFK_Artikel, int fk_Mandant, Dictionary<Guid, Guid> dependantItems)
        {
            // Set als New!
            this.DsDaten.Reset();
            DataTable table = this.GetDaten(
                    Guid.Empty
                  , ""
                  , DateTime.Now
                  , DateTime.Now
                  , 0
                  , Guid.Empty
                  , fk_Mandant
                  );

            ArtikelZuKonto lib = new ArtikelZuKonto();
            List<Guid> gebuchteArtikel = new List<Guid>();

            foreach (string artikelKey in arrFK_Artikel)
            {
                Guid artikelPK = System.Guid.Parse(artikelKey);
                // Throws if dependantItems is null. An article with no entry maps to Guid.Empty.
                Guid linkedArtical = dependantItems.ContainsKey(artikelPK) ? dependantItems[artikelPK] : Guid.Empty;

                bool existDependantArticle = false;
                // An article is skipped if its linked article was already booked in this call.
                DataRow[] rows = table.Select(string.Format("FK_Artikel = '{0}' AND PK_KontoPosition <> '{1}'", linkedArtical, Guid.Empty));
                // The Select only sees the row left in the table from the previous saved
                // iteration, because the table is cleared on every pass. gebuchteArtikel covers
                // every article saved earlier in this call.
                if (rows.Length != 0 || gebuchteArtikel.Contains(linkedArtical))
                {
                    existDependantArticle = true;
                }

                if (!existDependantArticle)
                {
                    // This discards the tables the previous iteration's lookup left in lib, so the
                    // next lookup starts from an empty DataSet.
                    lib.DsDaten.Reset();
                    // DataTable.Clear removes the rows without marking them deleted. As a result,
                    // the next Update writes only the new row and does not delete the one already
                    // saved.
                    table.Clear();

                    // Daten anfuegen
                    DataRow dr = table.NewRow();

                    dr["PK_KontoPosition"] = Guid.NewGuid();
                    dr["FK_Konto"] = Guid.NewGuid();
                    dr["FK_Status"] = eC_Status_Konto.offen;
                    dr["FK_Person"] = fk_Person;
                    dr["FK_Artikel"] = new Guid(artikelKey);

                    DataTable gesamtMengeTable = lib.getGesamtMengeTable(new string[] { fk_Person.ToString(), artikelKey, null });
                    // Rows[0] throws if the lookup returns no row. Menge and Preis are passed as
                    // strings and converted by the column type when they are assigned.
                    dr["MengeErrechnet"] = gesamtMengeTable.Rows[0]["Menge"].ToString();
                    dr["PreisErrechnet"] = gesamtMengeTable.Rows[0]["Preis"].ToString();
                    gesamtMengeTable.Dispose(); gesamtMengeTable = null;

                    dr["Datum"] = DateTime.Now;
                    dr["FK_User"] = this.User;
                    dr["TimeStamp"] = DateTime.Now;
                    dr["FK_Mandant"] = fk_Mandant;
                    this.SetSaison(dr);

                    table.Rows.Add(dr);

                    // Speichern
                    this.Update();
                    gebuchteArtikel.Add(artikelPK);
                }
            }

            // Leaves DsDaten empty afterwards, so the caller cannot read the booked rows from this
            // instance.
            this.DsDaten.Reset();
        }

        public string ZubuchenDirekt(Guid fk_Person, Guid fk_Artikel, int fk_Mandant, string strPK_KontoPosition = null, int FK_Status = eC_Status_Konto.offen, string strPK_Rechnung = null, string strFK_Quotation = null)
        {
            KontoPosition lib = new KontoPosition();

            lib.GetDaten(
                Guid.Empty
                , ""
                , DateTime.Now
                , DateTime.Now
                , 0
                , Guid.Empty
                , fk_Mandant
                );

            DataRow dr = lib.DsDaten.Tables["KontoPosition"].NewRow();

            // With no key given, a new Guid is generated. A given key must parse as a Guid.
            if (strPK_KontoPosition == null) strPK_KontoPosition = Guid.NewGuid().ToString();

            dr["PK_KontoPosition"] = new Guid(strPK_KontoPosition);
            dr["FK_Konto"] = Guid.NewGuid();
            dr["FK_Status"] = FK_Status;
            dr["FK_Person"] = fk_Person;
            dr["FK_Artikel"] = fk_Artikel;
            // Unlike Zubuchen, an empty string is treated like null here, so the column is left
            // unset.
            if (!String.IsNullOrEmpty(strPK_Rechnung))
            {
                dr["PK_Rechnung"] = new Guid(strPK_Rechnung);
            }
            if (!String.IsNullOrEmpty(strFK_Quotation))
            {
                dr["FK_Quotation"] = new Guid(strFK_Quotation);
            }

            ArtikelZuKonto libMenge = new ArtikelZuKonto();
            // GetGesamtMenge fills a GesamtMenge table in libMenge's DsDaten, and its first row
            // supplies the calculated quantity and price.
            libMenge.GetGesamtMenge(new string[] { fk_Person.ToString(), fk_Artikel.ToString(), null });
            dr["MengeErrechnet"] = libMenge.DsDaten.Tables["GesamtMenge"].Rows[0]["Menge"].ToString();
            dr["PreisErrechnet"] = libMenge.DsDaten.Tables["GesamtMenge"].Rows[0]["Preis"].ToString();

            dr["Datum"] = DateTime.Now;
            dr["FK_Mandant"] = fk_Mandant;
            dr["FK_User"] = lib.User;
            dr["TimeStamp"] = DateTime.Now;
            this.SetSaison(dr);

            lib.DsDaten.Tables["KontoPosition"].Rows.Add(dr);

            lib.Update();

            // Returns the key of the first row in lib's table after Update. If that table has no
            // rows, the generated or passed key is returned.
            if (lib.DsDaten.Tables["KontoPosition"].Rows.Count > 0)
            {
                strPK_KontoPosition = lib.DsDaten.Tables["KontoPosition"].Rows[0]["PK_KontoPosition"].ToString();
            }

            return strPK_KontoPosition;
        }

        public string ZubuchenDirekt(Guid fk_Person, Guid fk_Artikel, Guid pk_SammelKey, int fk_Mandant)
        {
            // Delegates with Kontrolle and ProduktionsDaten both false.
            return ZubuchenDirekt(fk_Person, fk_Artikel, pk_SammelKey, false, false, fk_Mandant);
        }

        public string ZubuchenDirekt(Guid fk_Person, Guid fk_Artikel, Guid pk_SammelKey, bool Kontrolle, bool ProduktionsDaten, int fk_Mandant)
        {
            string strPK_KontoPosition = null;
            KontoPosition lib = new KontoPosition();

            lib.GetDaten(
                Guid.Empty
                , ""
                , DateTime.Now
                , DateTime.Now
                , 0
                , Guid.Empty
                , fk_Mandant
                );

            DataRow dr = lib.DsDaten.Tables["KontoPosition"].NewRow();

            strPK_KontoPosition = Guid.NewGuid().ToString();

            dr["PK_KontoPosition"] = new Guid(strPK_KontoPosition);
            dr["FK_Konto"] = Guid.NewGuid();
            dr["FK_Status"] = eC_Status_Konto.offen;
            dr["FK_Person"] = fk_Person;
            dr["FK_Artikel"] = fk_Artikel;
            // The collective key is stored as FK_Referenz, with ReferenzArt set to the literal
            // "SammelKey". Quantities and prices fall back to the defaults set in GetDaten.
            dr["FK_Referenz"] = pk_SammelKey;
            dr["FK_Mandant"] = fk_Mandant;
            dr["ReferenzArt"] = "SammelKey";
            dr["Datum"] = DateTime.Now;
            dr["FK_User"] = lib.User;
            dr["TimeStamp"] = DateTime.Now;
            dr["Kontrolle"] = Kontrolle;
            dr["ProduktionsDaten"] = ProduktionsDaten;
            this.SetSaison(dr);

            lib.DsDaten.Tables["KontoPosition"].Rows.Add(dr);

            lib.Update();

            // Reads the key back from the saved row rather than returning the generated string
            // directly.
            strPK_KontoPosition = dr["PK_KontoPosition"].ToString();

            return strPK_KontoPosition;
        }

        /// <summary>
        /// Starts from the primary key of KonzertSaisonInfo.EingestellteKonzertSaison, converted to
        /// a string. When the Rechnung.UseCurrentSeason setting loads as true (true is passed as
        /// LoadEinstellung's second argument), the value is replaced by User.AktuelleKonzertSaison.
        /// </summary>
        private void SetSaison(DataRow drD)
        {
            object kSaisonPK = KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison;
            string konzertSaison = Convert.ToString(kSaisonPK);
            if (this.LoadEinstellung<bool>("Rechnung.UseCurrentSeason", true)) konzertSaison = Midetec.eCLib.User.AktuelleKonzertSaison;
            drD["FK_Konzertsaison"] = konzertSaison;
        }
    }
}
