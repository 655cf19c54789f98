/*
 * Manages invoice positions that link account positions to an invoice. GetDaten loads the
 * RechnungsPosition table into DsDaten, rows are added to it, and Update saves them in one
 * transaction with rollback and rethrow. Zubuchen books a single account position through a
 * separate instance. AlleOffenenZubuchen, called by Rechnung when it creates an invoice, books
 * every open account position of a person that passes the number-range, article-filter and
 * article-group checks, saving after each row. The two check and lookup helpers return their
 * result in a new DataSet and leave DsDaten untouched.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class RechnungsPosition : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares one meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;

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

        public RechnungsPosition() { }

        /// <summary>
        /// Metadaten laden
        /// </summary>
        public override void GetMetaDaten()
        {
            // DsMeta initialisieren
            DsMeta = new DataSet();
            var ds = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            // Clear removes the previous rows so the merge does not mix old and new positions.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("RechnungsPosition");
            da.Sprache = Sprache;
            da.User = User;
            DsDaten.Merge(da.GetDaten(param));
        }

        /// <summary>
        /// prüft, ob Artikel in Filter vorhanden
        /// </summary>
        /// <param name="param">Artikel</param>
        /// <returns>DataSet mit value 1 wenn ok</returns>
        public DataSet CheckArtikelInArtikelFilter(string[] param)
        {
            DataSet ds = new DataSet();
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("CheckArtikelInArtikelFilter");
            da.Sprache = Sprache;
            da.User = User;
            ds.Tables.Add(da.GetDaten(param));
            return ds;
        }

        /// <summary>
        /// prüft die Nummernkreis des Artikels
        /// </summary>
        /// <param name="param">Artikel</param>
        /// <returns>Dataset mit PK_NrKreis</returns>
        public DataSet GetFK_NrKreis(string[] param)
        {
            DataSet ds = new DataSet();
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("Get_FK_NrKreis");
            da.Sprache = Sprache;
            da.User = User;
            ds.Tables.Add(da.GetDaten(param));
            return ds;
        }


        public void Update()
        {
            // Saves the RechnungsPosition table in one transaction, rolling back and rethrowing on
            // failure.
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("RechnungsPosition", true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables["RechnungsPosition"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void Init()
        {
            string[] param = new string[1];
            param[0] = Guid.Empty.ToString();
            GetDaten(param);
        }

        public void Zubuchen(string strFK_Rechnung, string strFK_KontoPosition, string ReSprache)
        {
            // A separate instance keeps this instance's DsDaten unchanged. The empty Guid together
            // with the invoice language loads the table the new row joins, and the row is saved at
            // once.
            RechnungsPosition objRechPos = new RechnungsPosition();
            objRechPos.GetDaten(new string[] { Guid.Empty.ToString(), ReSprache });
            DataRow dr;
            dr = objRechPos.DsDaten.Tables["RechnungsPosition"].NewRow();
            dr["PK_RechnungsPosition"] = Guid.NewGuid();
            dr["FK_Rechnung"] = new Guid(strFK_Rechnung);
            dr["FK_KontoPosition"] = new Guid(strFK_KontoPosition);
            dr["FK_User"] = objRechPos.User;
            dr["TimeStamp"] = System.DateTime.Now;
            objRechPos.DsDaten.Tables["RechnungsPosition"].Rows.Add(dr);
            objRechPos.Update();
        }

        public DataTable GetAlleKontoPositionen(Guid fk_Person, int fk_Status, int fk_Mandant)
        {
            return getDataAccessObject("AlleKontoPositionen").GetDaten(fk_Person.ToString(), fk_Status.ToString(), fk_Mandant.ToString());
        }

        /// <summary>
        /// Lädt alle offenen Kontopositionen einer Person NUR BEI VORHANDENER RECHNUNG
        /// </summary>
        /// <param name="fk_Rechnung">die Rechnung an die Zubuchungen angehängt werden.</param>
        /// <param name="fk_Person">für diese Person sollen die offenen Kontopositionen geholt werden</param>
        /// <param name="Vorlage_FK_NrKreis">die Nummernkreisvorlage, von der die rechnung erzeugt wird.</param>
        /// <param name="fk_Mandant">der aktuelle Mandant</param>
        public void AlleOffenenZubuchen(Guid fk_Rechnung, Guid fk_Person, Guid Vorlage_FK_NrKreis, int fk_Mandant)
        {
            // Reloads this instance's DsDaten with the empty key, discarding any positions held
            // before.
            string[] param = new string[1];
            param[0] = Guid.Empty.ToString();
            GetDaten(param);

            // Only account positions with status 1004513 for this person and mandant are read.
            DataTable dt = GetAlleKontoPositionen(fk_Person, 1004513, fk_Mandant);

            // ok, das ist einfach eine Brechstange aber ..
            IDataAccessLayerBase.IDataAccessObject chkArtOk = getDataAccessObject("CheckArtikelInArtikelFilter");
            chkArtOk.Sprache = Sprache;
            chkArtOk.User = User;
            IDataAccessLayerBase.IDataAccessObject __ChkArtGruppe = getDataAccessObject("CheckArtikelGruppe");

            System.Collections.Generic.List<Guid> skipThisKoPos = new System.Collections.Generic.List<Guid>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // A row is booked only when its number range equals the template's and its key is
                // not in the skip list. Both checks read the first row of their result, so an
                // empty result throws.
                if (Vorlage_FK_NrKreis == Midetec.Core.ConvertEx.GuidFromValue(dt.Rows[i]["FK_NrKreis"])
                    && !skipThisKoPos.Contains((Guid)dt.Rows[i]["PK_KontoPosition"]))
                {
                    //Problem  holen der Kontopositionen auf der letzten Filiale sobald diese gesperrt ist.
                    DataTable dtCheckArt = chkArtOk.GetDaten(dt.Rows[i]["FK_Artikel"].ToString(), fk_Rechnung.ToString());
                    // The filter check passes when its first cell reads "1". The group check then
                    // needs its OK column to be true.
                    if (dtCheckArt.Rows[0][0].ToString() == "1")
                    {
                        // hole noch die gruppe
                        var st = __ChkArtGruppe.GetDaten(dt.Rows[i]["FK_Artikel"].ToString(), fk_Person.ToString());
                        if (Convert.ToBoolean(st.Rows[0]["OK"]))
                        {
                            DataRow dr;
                            dr = DsDaten.Tables["RechnungsPosition"].NewRow();
                            dr["PK_RechnungsPosition"] = Guid.NewGuid();
                            dr["FK_Rechnung"] = fk_Rechnung;
                            dr["FK_KontoPosition"] = dt.Rows[i]["PK_KontoPosition"];
                            dr["FK_User"] = User;
                            dr["TimeStamp"] = System.DateTime.Now;

                            DsDaten.Tables["RechnungsPosition"].Rows.Add(dr);
                            Update(); // update damit neutrigger auf artikelpos korrekte werte rechnequ. 
                                      // kann / da umständlich / evtl. im Trigger gemacht werden

                            // falls Abo muss noch die andere side auch gebucht werden
                            if (!(dt.Rows[i]["FK_DependantKontoPosition"] == DBNull.Value))
                            {
                                // The skip affects only rows after the current one. With A naming
                                // B as its dependant, the order A then B books A and skips B.
                                skipThisKoPos.Add((Guid)dt.Rows[i]["FK_DependantKontoPosition"]);
                            }
                        }
                    }
                }
            }
        }
    }
}
