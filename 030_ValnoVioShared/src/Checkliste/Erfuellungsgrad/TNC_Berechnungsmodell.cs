/*
 * Computes the TNC fulfilment grade of one inspection. It totals criterion points per criterion
 * kind across the guideline's top-level criteria, writes one row per kind into the TNC table and
 * picks an overall result from three kind percentages. The finished flag read in the base
 * constructor chooses the side once: unfinished inspections use the KO table and result column,
 * finished ones the ZE ones. The constructor registers the matching table pair, and
 * setKontrolleErg adds the inspection table only when it writes a result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.Core;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    class TNC_Berechnungsmodell : ErfuellungsGradCalcBase, IErfuellungsGradCalc
    {
        /// <summary>
        /// This branch matches the one in Berechnen, so the registered pair names the table that
        /// call fills.
        /// </summary>
        public TNC_Berechnungsmodell(DataRow drKontrolle, IErfGradBerechnValues data) : base(drKontrolle, data)
        {
            if (!koFertig)
                dataTables.Add(new Tuple<string, string>("ErfGradTNCKo", "ErfGradTNCKoCalc"));
            else
                dataTables.Add(new Tuple<string, string>("ErfGradTNC", "ErfGradTNCCalc"));
        }

        public void Berechnen(IErfGradBerechnValues data)
        {
            // Master checklists get no grade; the early return leaves the TNC table and the
            // inspection row untouched.
            if ((bool)this.DrKontrolle["IsMasterCL"])
                return;

            DataTable dtKCL = data.GetKontrolleCheckliste();
            if (!koFertig)
            {
                DataTable dtTNC_Ko = data.GetErfGradTNCKo();
                Dictionary<int, ErfGrad> ergGrade_Ko = berechneErfGrad(dtKCL, dtTNC_Ko, "KoFK_STKontrollErgebnis");

                setKontrolleErg(data, ergGrade_Ko, "FK_KontrollorErgebniss", "KO");
            }
            else
            {
                DataTable dtTNC = data.GetErfGradTNC();
                Dictionary<int, ErfGrad> ergGrade = berechneErfGrad(dtKCL, dtTNC, "ZEFK_STKontrollErgebnis");

                setKontrolleErg(data, ergGrade, "FK_ZertifiziererErgebniss", "ZE");
            }
        }

        private void setKontrolleErg(IErfGradBerechnValues data, Dictionary<int, ErfGrad> krit, string ergColName, string koZe)
        {
            DataTable dtKritArt = data.GetKriterienArt(this.FK_Leitfaden);

            DataTable dtErgeb = data.GetKonZertErgebnisseJeKDL(this.FK_KDL);

            decimal musskriterienKritProzent = 0;
            decimal musskriterienNichtKritProzent = 0;
            decimal empfehlungProzent = 0;
            // Kinds other than the six ids in the switch are ignored. A kind with no relevant
            // points counts as 100 percent here, whereas ErfGrad.Prozent would give 0.
            foreach (ErfGrad erg in krit.Values)
            {
                decimal prozent = 100;
                if(erg.AnzahlRelevant > 0)
                    prozent = erg.Prozent;

                // Both ids of a case feed the same variable, so if both occur, the one enumerated
                // later wins.
                switch (erg.FK_KritArt)
                {
                    // Kritische Musskriterien
                    case 60000076:
                    case (int)KriterienArtEnum.Critical:
                        musskriterienKritProzent = prozent;
                        break;

                    // nichtKritischeMusskriterien
                    case 60000074:
                    case (int)KriterienArtEnum.Obligatory:
                        musskriterienNichtKritProzent = prozent;
                        break;

                    // Empfehlung
                    case 60000075:
                    case (int)KriterienArtEnum.Standard:
                        empfehlungProzent = prozent;
                        break;
                }
            }

            int fk_stKontrErg;
            // Prozent is rounded to two places, so > 99.99 means exactly 100 and > 94.99 means at
            // least 95. Example: 100, 95 and 80 fail the first test on the second value and yield
            // gut; a kind missing from krit stays 0 and gives naNotDefined.
            if (musskriterienKritProzent > (decimal)99.99 && musskriterienNichtKritProzent > (decimal)99.99 && empfehlungProzent > (decimal)94.99)
                fk_stKontrErg = (int)Enums.ST_KontrollErgebnis.sehrGut;
            else if (musskriterienKritProzent > (decimal)99.99 && musskriterienNichtKritProzent > (decimal)89.99 && empfehlungProzent > (decimal)74.99)
                fk_stKontrErg = (int)Enums.ST_KontrollErgebnis.gut;
            else if (musskriterienKritProzent > (decimal)99.99 && musskriterienNichtKritProzent > (decimal)74.99 && empfehlungProzent > (decimal)49.99)
                fk_stKontrErg = (int)Enums.ST_KontrollErgebnis.befriedigend;
            else
                fk_stKontrErg = (int)Enums.ST_KontrollErgebnis.naNotDefined;

            // The result row must belong to this service and control type, carry the chosen grade
            // as FK_ST and be flagged for the KO or ZE side. If none matches, the inspection keeps
            // its previous result and no table is added.
            DataRow[] drsErg = dtErgeb.Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_KontrollArt = '{1}' and FK_ST = {2} and {3} = 1", this.FK_KDL, Midetec.Core.ConvertEx.GuidFromValue(this.DrKontrolle["FK_KontrollArt"]), fk_stKontrErg, koZe));
            if (drsErg.Length > 0)
            {
                this.DrKontrolle[ergColName] = drsErg[0]["PK_Kontrollergebnisse"];
                dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
            }
        }

        private Dictionary<int, ErfGrad> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, string ergCol)
        {
            // Only criteria placed directly under the guideline for this inspection start a walk;
            // deeper groups are reached through GetChildRows.
            DataRow[] drsKontCL = dtKCL.Select(string.Format("FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = {2}", this.PK_Kontrolle, this.FK_Leitfaden, (int)ChecklieteArt._Kriterium));
            Dictionary<int, ErfGrad> ergGrad = new Dictionary<int, ErfGrad>();
            for (int i = 0; i < drsKontCL.Length; i++)
            {
                Guid pk_Checkliste = (Guid)drsKontCL[i]["FK_Checkliste"];
                // Per-criterion tallies are kept apart first and carry the criterion as module.
                // They are then merged into totals whose module is Guid.Empty, so written rows
                // never name a module.
                Dictionary<int, ErfGrad> ergGradKriterien = new Dictionary<int, ErfGrad>();

                foreach (DataRow drkrit in this.GetChildRows(dtKCL, pk_Checkliste, this.PK_Kontrolle))
                {
                    // Points without a criterion kind are skipped and add to no count.
                    if (drkrit["FK_Kriterien"] == DBNull.Value)
                        continue;

                    int id_KritArt = (int)drkrit["FK_Kriterien"];
                    ErfGrad eg;
                    if (!ergGradKriterien.ContainsKey(id_KritArt))
                    {
                        eg = new ErfGrad(id_KritArt, pk_Checkliste);
                        ergGradKriterien.Add(id_KritArt, eg);
                    }
                    else
                        eg = ergGradKriterien[id_KritArt];

                    eg.KontrollPunkte++;

                    // A null result becomes -1; it and any result outside the three cases only
                    // raise KontrollPunkte, which lowers the percentage.
                    int fkErg = -1;
                    object obj = drkrit[ergCol];
                    if (obj != DBNull.Value && obj != null)
                        fkErg = (int)obj;

                    switch ((Enums.ST_KontrollErgebnis)fkErg)
                    {
                        case Enums.ST_KontrollErgebnis.erfuellt:
                            eg.AnzahlErfuellt++;
                            break;
                        case Enums.ST_KontrollErgebnis.nichtRelevant:
                            eg.NichtRelevant++;
                            break;
                        case Enums.ST_KontrollErgebnis.nichtErfuellt:
                            eg.NichtKontrolliert++;
                            break;
                    }
                }

                foreach (ErfGrad eg in ergGradKriterien.Values)
                {
                    if (!ergGrad.ContainsKey(eg.FK_KritArt))
                        ergGrad.Add(eg.FK_KritArt, new ErfGrad(eg.FK_KritArt, Guid.Empty));

                    // Example: two criteria with 4 and 6 points of one kind merge into one total
                    // of 10 points.
                    ergGrad[eg.FK_KritArt].Add(eg);
                }
            }

            // Existing rows of types no longer present are flagged Del = 1; matched types are
            // written and marked as existing, so only new types get a row afterwards.
            foreach(DataRow drerf in dtErfGrad.Select(string.Format("FK_Kontrolle = '{0}'", this.PK_Kontrolle)))
            {
                int kritArt = (int)drerf["FK_KriterienArt"];
                if (!ergGrad.ContainsKey(kritArt))
                    drerf["Del"] = 1;
                else
                {
                    setRowValues(drerf, ergGrad[kritArt], this.PK_Kontrolle);
                }
            }

            foreach(ErfGrad eg in ergGrad.Values)
            {
                if(!eg.Exists)
                {
                    DataRow drerf = dtErfGrad.NewRow();
                    dtErfGrad.Rows.Add(drerf);
                    // Accepting changes right after adding leaves the row Unchanged, so the values
                    // set next mark it Modified rather than Added.
                    drerf.AcceptChanges();
                    setRowValues(drerf, eg, this.PK_Kontrolle);
                }
            }
            // The returned map holds every type, so the grade in setKontrolleErg is the same on a
            // recalculation.
            return ergGrad;
        }

        /// <summary>
        /// Prozent is stored as 100 when nothing is relevant, as in setKontrolleErg, not the 0 that
        /// ErfGrad.Prozent returns. Del is reset to 0, so a reused row loses an earlier deletion
        /// flag.
        /// </summary>
        private static void setRowValues(DataRow drerf, ErfGrad eg, Guid pk_Kontrolle)
        {
            eg.Exists = true;
            drerf["FK_Modul"] = eg.FK_Mod;
            drerf["FK_KriterienArt"] = eg.FK_KritArt;
            drerf["FK_Kontrolle"] = pk_Kontrolle;
            drerf["KontrollPunkte"] = eg.KontrollPunkte;
            drerf["NichtRelevant"] = eg.NichtRelevant;
            drerf["NichtKontrolliert"] = eg.NichtKontrolliert;
            drerf["Anzahl"] = eg.AnzahlRelevant;
            drerf["AnzahlErfuellt"] = eg.AnzahlErfuellt;
            drerf["Prozent"] = eg.AnzahlRelevant == 0 ? 100 : eg.Prozent;
            drerf["Del"] = 0;
        }
    }
}
