/*
 * Calculates how far a checklist inspection is fulfilled, in either inspection or certification
 * mode, and writes the figures back into the data rows. Berechnen first picks the result table and
 * column names for the mode. berechneErfGrad then counts the checkpoint results per module and
 * keeps one shared bucket for the FK_Abschlussgespraeche criteria type. It also brings the result
 * table in line with those counts, and setRowValues fills each row. setKontrolleErg combines the
 * module counts, grades the total by percentage bands and writes the matching result key onto
 * DrKontrolle. Along the way, table name pairs are recorded in the inherited dataTables list.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Midetec.Core;
    using Midetec.Core.Data;

    public class GRASP : ErfuellungsGradCalcBase, IErfuellungsGradCalc, IDisposable
    {
        /// <summary>
        /// Criteria type that is kept out of the module totals and graded on its own terms, both
        /// here and in GRASPView.
        /// </summary>
        private const int FK_Abschlussgespraeche = 3142662;

        #region Constructors and Destructors

        /// <summary>
        /// Registers one table pair for the chosen mode; any other mode value registers nothing.
        /// </summary>
        public GRASP(DataRow drKontrolle, IErfGradBerechnValues data)
            : base(drKontrolle, data)
        {
            switch (data.Modus)
            {
                case ErfGradCalcModus.Kontrolle:
                    dataTables.Add(new Tuple<string, string>("ErfGradGRASPKo", "ErfGradGlobalGapKoCalc"));
                    break;

                case ErfGradCalcModus.Zertifizierung:
                    dataTables.Add(new Tuple<string, string>("ErfGradGlobalGap", "ErfGradGlobalGapCalc"));
                    break;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// These numeric values are written as the FK_KontrollergebnisST of result rows and used as
        /// the FK_ST filter when looking up results, so they must equal those status keys.
        /// </summary>
        public enum GraspErgebnisEnum
        {
            Nicht_anwendbar = 3142263,
            Nicht_erfuellt = 3142264,
            Nicht_erfüllt_Maßnahmen_eingeleitet = 3142265,
            Verbesserungen_empfohlen = 3142266,
            Vollständig_erfuellt = 3142267
        }

        #endregion

        #region Public Methods and Operators

        public void Berechnen(IErfGradBerechnValues data)
        {
            // Master checklists get no calculation at all.
            if ((bool)DrKontrolle["IsMasterCL"])
            {
                return;
            }

            var dt_KCL = data.GetKontrolleCheckliste();

            var tmodus = data.Modus;

            switch (tmodus)
            {
                case ErfGradCalcModus.Kontrolle:
                    {
                        var dt_erfGradGRASPKo = data.GetErfGradGRASPKO();
                        // Without a result table the method stops and nothing is counted or
                        // written.
                        if (dt_erfGradGRASPKo == null)
                        {
                            return;
                        }

                        // setRowValues writes FK_KontrollergebnisST into every row, so the column
                        // has to exist first.
                        if (!dt_erfGradGRASPKo.Columns.Contains("FK_KontrollergebnisST"))
                        {
                            dt_erfGradGRASPKo.AddColumn("FK_KontrollergebnisST", typeof(int));
                        }

                        // Inspection mode reads checkpoint results from KoFK_STKontrollErgebnis
                        // and stores the module percentage in KOErfGrad.
                        var erfGrad = berechneErfGrad(dt_KCL, dt_erfGradGRASPKo, "KoFK_STKontrollErgebnis", "KOErfGrad");
                        dataTables.Add(new Tuple<string, string>(dt_erfGradGRASPKo.TableName, "ErfGradGlobalGapKoCalc"));

                        setKontrolleErg(data, erfGrad, true);
                        break;
                    }

                case ErfGradCalcModus.Zertifizierung:
                    {
                        var dt_erfGradGlobalGap = data.GetErfGradGlobalGap();
                        if (dt_erfGradGlobalGap == null)
                        {
                            return;
                        }

                        if (!dt_erfGradGlobalGap.Columns.Contains("FK_KontrollergebnisST"))
                        {
                            dt_erfGradGlobalGap.AddColumn("FK_KontrollergebnisST", typeof(int));
                        }

                        // Certification mode uses the ZE-prefixed result column and ZertErfGrad
                        // for the module percentage.
                        var erfGrad = berechneErfGrad(dt_KCL, dt_erfGradGlobalGap, "ZEFK_STKontrollErgebnis", "ZertErfGrad");
                        dataTables.Add(new Tuple<string, string>(dt_erfGradGlobalGap.TableName, "ErfGradGlobalGapCalc"));

                        setKontrolleErg(data, erfGrad, false);
                        break;
                    }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Works on the list that berechneErfGrad produced and picks the column set from isKO. When
        /// no matching result row is found, nothing is written to DrKontrolle, and that includes
        /// the percentage.
        /// </summary>
        private void setKontrolleErg(IErfGradBerechnValues data, List<ErfGrad> erfGrad, bool isKO)
        {
            var erg_column = isKO ? "FK_KontrollorErgebniss" : "FK_ZertifiziererErgebniss";
            var erg_st_column = isKO ? "FK_STKontrollorErgebniss" : "FK_STZertifiziererErgebniss";
            var column = isKO ? "KO" : "ZE";
            var column_erf = isKO ? "ErfGrad" : "ErfGradZE";

            var erfGesamt = new ErfGrad(0, Guid.Empty);
            ErfGrad abschlGeraete = null;
            var nichtKontroll = false;

            foreach (var eg in erfGrad)
            {
                // The FK_Abschlussgespraeche bucket stays out of the total. Modules with no
                // relevant points are skipped completely, so they neither change the percentage
                // nor trigger the downgrade.
                if (eg.FK_KritArt == FK_Abschlussgespraeche)
                {
                    abschlGeraete = eg;
                }
                else if (eg.AnzahlRelevant > 0)
                {
                    if (eg.AnzahlErfuellt == 0)
                    {
                        // If any relevant module has zero fulfilled points, the grade drops one
                        // step further down.
                        nichtKontroll = true;
                    }

                    erfGesamt.Add(eg);
                }
            }

            var erfGradGesamt = erfGesamt.Prozent;

            var ErgebnisLegacy = GraspErgebnisEnum.Nicht_anwendbar;

            // A relevant FK_Abschlussgespraeche bucket below 100 percent forces Nicht_erfuellt,
            // whatever the module total is.
            if (abschlGeraete != null && abschlGeraete.AnzahlRelevant > 0 && abschlGeraete.Prozent < 100)
            {
                ErgebnisLegacy = GraspErgebnisEnum.Nicht_erfuellt;
            }
            else if (erfGesamt.AnzahlRelevant == 0)
            {
                //Kein Modul relevant? --> Nicht anwendbar
                ErgebnisLegacy = GraspErgebnisEnum.Nicht_anwendbar;
            }
            else if (erfGradGesamt <= 32M)
            {
                // The bands are checked with decimal comparisons. For example, 32 is
                // Nicht_erfuellt, 32.5 and 66 fall in the second band, 99 is
                // Verbesserungen_empfohlen and 99.01 is Vollständig_erfuellt.
                ErgebnisLegacy = GraspErgebnisEnum.Nicht_erfuellt;
            }
            else if (erfGradGesamt <= 66M)
            {
                ErgebnisLegacy = GraspErgebnisEnum.Nicht_erfüllt_Maßnahmen_eingeleitet;
            }
            else if (erfGradGesamt <= 99M)
            {
                ErgebnisLegacy = GraspErgebnisEnum.Verbesserungen_empfohlen;
            }
            else if (erfGradGesamt > 99M)
            {
                ErgebnisLegacy = GraspErgebnisEnum.Vollständig_erfuellt;
            }

            // The step down applies only to the three upper grades. For example, a total of 80
            // percent with one module at zero fulfilled becomes
            // Nicht_erfüllt_Maßnahmen_eingeleitet.
            if (nichtKontroll)
            {
                switch (ErgebnisLegacy)
                {
                    case GraspErgebnisEnum.Nicht_anwendbar:
                    case GraspErgebnisEnum.Nicht_erfuellt:
                        break;

                    case GraspErgebnisEnum.Nicht_erfüllt_Maßnahmen_eingeleitet:
                        ErgebnisLegacy = GraspErgebnisEnum.Nicht_erfuellt;
                        break;

                    case GraspErgebnisEnum.Verbesserungen_empfohlen:
                        ErgebnisLegacy = GraspErgebnisEnum.Nicht_erfüllt_Maßnahmen_eingeleitet;
                        break;

                    case GraspErgebnisEnum.Vollständig_erfuellt:
                        ErgebnisLegacy = GraspErgebnisEnum.Verbesserungen_empfohlen;
                        break;
                }
            }

            // When a per-service result table exists it takes precedence over the per-inspection
            // table. Rows qualify if their control type is the empty Guid or equals the
            // inspection's own, their status matches the grade, and the mode flag column KO or ZE
            // is 1.
            var dt_kci = data.GetKonZertErgebnisseJeKDL(FK_KDL);
            if (dt_kci != null)
            {
                var rows = dt_kci.Select(
                        string.Format(
                            "FK_KonZertDienstleistung = '{0}' and (FK_KontrollArt = '00000000-0000-0000-0000-000000000000' or FK_KontrollArt = '{1}') and FK_ST = {2} and {3} = 1",
                            FK_KDL,
                            ConvertEx.GuidFromValue(DrKontrolle["FK_KontrollArt"]),
                            ((int)ErgebnisLegacy).ToString(),
                            column));
                if (rows.Length == 0)
                {
                    return;
                }

                // Only the first matching row is used. This branch writes PK_Kontrollergebnisse
                // and leaves erg_st_column unchanged.
                DrKontrolle.SetFieldI(column_erf, erfGradGesamt, true);
                DrKontrolle[erg_column] = rows[0]["PK_Kontrollergebnisse"];
                this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
            }
            else
            {
                // The fallback looks up results tied to this inspection and also copies their
                // FK_ST into erg_st_column.
                var dt_ke = data.GetKontrollErgebnisZuKontrolle();
                if (dt_ke == null)
                {
                    return;
                }

                var rows = dt_ke.Select(
                        string.Format(
                            "FK_Kontrolle = '{0}' and FK_ST = {1} and {2} = 1",
                            this.PK_Kontrolle,
                            ((int)ErgebnisLegacy).ToString(),
                            column));

                if (rows.Length == 0)
                {
                    return;
                }

                DrKontrolle.SetFieldI(column_erf, erfGradGesamt, true);
                DrKontrolle[erg_column] = rows[0]["FK_Kontrollergebnis"];
                DrKontrolle[erg_st_column] = rows[0]["FK_ST"];
                this.dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
            }
        }

        /// <summary>
        /// Returns one entry per module that has child rows, plus one shared FK_Abschlussgespraeche
        /// entry placed last. All existing result rows of the inspection are flagged Del, and only
        /// the rows matched by an entry are reset.
        /// </summary>
        private List<ErfGrad> berechneErfGrad(DataTable dtKCL, DataTable dtErfGrad, string ergCol, string erfGradColumnChecklist)
        {
            var result = new List<ErfGrad>();
            ErfGrad firstegAbsch = null;
            // Each top-level checklist row (Art = 1) under FK_Leitfaden for this inspection is
            // treated as one module.
            var rows = dtKCL.Select(
                    string.Format(
                        "FK_Kontrolle = '{0}' and FK_Vorgaenger = '{1}' and Art = 1",
                        PK_Kontrolle,
                        FK_Leitfaden));
            for (var i = 0; i < rows.Length; i++)
            {
                var fk_checkliste = rows[i].Field<Guid>("FK_Checkliste");
                ErfGrad eg = null;
                // FK_Abschlussgespraeche criteria from every module go into a single bucket, which
                // takes the id of the first module where one appears. Other criteria go into the
                // module's own bucket, created lazily, so a module without them contributes
                // nothing.
                foreach (var dr in GetChildRows(dtKCL, fk_checkliste, this.PK_Kontrolle))
                {
                    var fk_kriterien = dr.FieldI<int>("FK_Kriterien", 0);
                    ErfGrad actEg;

                    if (fk_kriterien == FK_Abschlussgespraeche)
                    {
                        if (firstegAbsch == null)
                        {
                            firstegAbsch = new ErfGrad(fk_kriterien, fk_checkliste);
                        }

                        actEg = firstegAbsch;
                    }
                    else
                    {
                        if (eg == null)
                        {
                            eg = new ErfGrad(0, fk_checkliste);
                        }

                        actEg = eg;
                    }

                    // Code 5 counts as fulfilled, 3 as not relevant and 4 as not inspected. Any
                    // other value, including a missing one (-1), only increases KontrollPunkte.
                    var erg = dr.FieldI(ergCol, -1);
                    actEg.KontrollPunkte++;
                    switch (erg)
                    {
                        case 5:
                            actEg.AnzahlErfuellt++;
                            break;
                        case 3:
                            actEg.NichtRelevant++;
                            break;
                        case 4:
                            actEg.NichtKontrolliert++;
                            break;
                        default:
                            break;
                    }
                }

                if (eg != null)
                {
                    result.Add(eg);
                }

                if (eg != null && dtKCL.Columns.Contains(erfGradColumnChecklist))
                {
                    // The module percentage is written back onto the module's checklist row when
                    // the table has that column.
                    rows[i].SetFieldI(erfGradColumnChecklist, eg.Prozent, true);
                }
            }

            if (firstegAbsch != null)
            {
                result.Add(firstegAbsch);
            }

            // Stored rows are keyed by (FK_Modul, FK_KriterienArt). Module buckets use criteria
            // type 0, so they match rows stored with 0.
            var dict = new Dictionary<Tuple<Guid, int>, DataRow>();
            var erfReihung = dtErfGrad.Select(string.Format("FK_Kontrolle = '{0}'", PK_Kontrolle));
            for (int i = 0; i < erfReihung.Length; i++)
            {
                var fk_Modul = erfReihung[i].Field<Guid>("FK_Modul");
                erfReihung[i]["Del"] = true;
                // If two stored rows share a module and criteria type, the later one wins and the
                // earlier stays marked for deletion.
                dict[Tuple.Create(fk_Modul, erfReihung[i].FieldI<int>("FK_KriterienArt", 0))] = erfReihung[i];
            }

            for (int i = 0; i < result.Count; i++)
            {
                var cme = result[i];
                var key = Tuple.Create(cme.FK_Mod, cme.FK_KritArt);
                // A matching stored row is reused and its Del flag cleared; otherwise a new row is
                // added.
                if (dict.ContainsKey(key))
                {
                    setRowValues(dict[key], cme, this.PK_Kontrolle);
                }
                else
                {
                    var dr = dtErfGrad.NewRow();
                    dtErfGrad.Rows.Add(dr);
                    if (dtErfGrad.Columns.Contains("PK_ErfGradGlobalGap"))
                    {
                        dr["PK_ErfGradGlobalGap"] = GuidEx.NewCombGuid();
                    }
                    else if (dtErfGrad.Columns.Contains("PK_ErfGradGlobalGapKo"))
                    {
                        dr["PK_ErfGradGlobalGapKo"] = GuidEx.NewCombGuid();
                    }

                    // AcceptChanges turns the added row into Unchanged, so the values written next
                    // leave it in the Modified state rather than Added.
                    dr.AcceptChanges();
                    setRowValues(dr, cme, this.PK_Kontrolle);
                }
            }

            return result;
        }

        /// <summary>
        /// Also marks the entry as Exists. The grade uses the same bands as the total in
        /// setKontrolleErg but without the step down, and for the FK_Abschlussgespraeche bucket
        /// only exactly 100 percent counts as fulfilled.
        /// </summary>
        private static void setRowValues(DataRow drerf, ErfGrad eg, Guid pk_Kontrolle)
        {
            eg.Exists = true;

            // An empty module id is stored as DBNull.
            drerf["FK_Modul"] = eg.FK_Mod == Guid.Empty ? (object)DBNull.Value : eg.FK_Mod;
            drerf["FK_KriterienArt"] = eg.FK_KritArt;
            drerf["FK_Kontrolle"] = pk_Kontrolle;
            drerf["KontrollPunkte"] = eg.KontrollPunkte;
            drerf["NichtRelevant"] = eg.NichtRelevant;
            drerf["NichtKontrolliert"] = eg.NichtKontrolliert;
            drerf["Anzahl"] = eg.AnzahlRelevant;
            drerf["AnzahlErfuellt"] = eg.AnzahlErfuellt;
            var prozent = eg.Prozent;
            drerf["Prozent"] = prozent;
            drerf["Del"] = 0;

            var Ergebnis = GraspErgebnisEnum.Nicht_anwendbar;

            if (eg.FK_KritArt == FK_Abschlussgespraeche)
            {
                if (eg.AnzahlRelevant == 0)
                {
                    Ergebnis = GraspErgebnisEnum.Nicht_anwendbar;
                }
                else if (eg.Prozent == 100M)
                {
                    Ergebnis = GraspErgebnisEnum.Vollständig_erfuellt;
                }
                else
                {
                    Ergebnis = GraspErgebnisEnum.Nicht_erfuellt;
                }
            }
            else if (eg.AnzahlRelevant == 0)
            {
                Ergebnis = GraspErgebnisEnum.Nicht_anwendbar;
            }
            else if (prozent <= 32M)
            {
                Ergebnis = GraspErgebnisEnum.Nicht_erfuellt;
            }
            else if (prozent <= 66M)
            {
                Ergebnis = GraspErgebnisEnum.Nicht_erfüllt_Maßnahmen_eingeleitet;
            }
            else if (prozent <= 99M)
            {
                Ergebnis = GraspErgebnisEnum.Verbesserungen_empfohlen;
            }
            else if (prozent > 99M)
            {
                Ergebnis = GraspErgebnisEnum.Vollständig_erfuellt;
            }

            drerf["FK_KontrollergebnisST"] = (int)Ergebnis;
        }

        #endregion
    }
}
