/*
 * Builds a two-level DataSet for display from stored fulfilment rows. The child table
 * ErfGradGRASP_1 copies each row and adds a module label, level, sort index and result text. The
 * parent table ErfGradGRASP holds one summary row per inspection, with counts totalled over its
 * modules and the mean module percentage. The two tables are linked by a relation on FK_Kontrolle.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Midetec.Core;
    using Midetec.Core.Data;

    public class GRASPView
    {
        private const int FK_Abschlussgespraeche = 3142662;

        public GRASPView()
        {
        }

        #region Public Methods and Operators

        /// <summary>
        /// kontrolleErgebnisse supplies the labels for status keys. dtLeitfadenReihung supplies
        /// module names and order, and dt_Kontrolllen supplies each inspection's overall status.
        /// </summary>
        public DataSet GetDaten(DataTable dtGrasp, DataTable dtLeitfadenReihung, DataTable kontrolleErgebnisse, DataTable dt_Kontrolllen)
        {
            var ds = new DataSet();
            var dictErgErfGradGrasp = new Dictionary<int, string>();

            if (kontrolleErgebnisse != null)
            {
                var rowss = kontrolleErgebnisse.Select();
                for (int i = 0; i < rowss.Length; i++)
                {
                    // Later rows with the same FK_ST overwrite earlier ones, and a missing label
                    // becomes "---".
                    dictErgErfGradGrasp[rowss[i].FieldI<int>("FK_ST", 0)] = rowss[i].FieldI<string>("Bezeichnung", "---");
                }
            }

            // This commits pending changes in the caller's table. Clone then copies only the
            // schema into the child table.
            dtGrasp.AcceptChanges();
            var dt = dtGrasp.Clone();
            dt.TableName = "ErfGradGRASP_1";
            dt.AddColumn<Guid>("PK_Tree", Guid.Empty);
            dt.AddColumn<int>("PK_RowID", 0);

            dt.AddColumn<string>("Modul", string.Empty);
            dt.AddColumn<string>("ErfGrad", string.Empty);
            dt.AddColumn<int>("ReihungMod", 0);
            dt.AddColumn<int>("Ebene", 0);
            dt.AcceptChanges();
            var lstKontrollen = new List<Guid>();
            var summen = new Dictionary<Guid, decimal[]>();
            
            int moduleCount = 0;

            int kritPunkte = 0;
            int nrPunkte = 0;
            int nkPunkte = 0;
            int reltminPunkte = 0;
            int zb = 0;
            decimal summeProzent = 0.0M;
            // Sorting by FK_Kontrolle keeps each inspection's rows together, which the running
            // sums depend on because they reset only when an inspection is first seen.
            var rows = dtGrasp.Select(string.Empty, "FK_Kontrolle");
            for (int i = 0; i < rows.Length; i++)
            {
                var dr = dt.NewRow();
                dt.Rows.Add(dr);
                rows[i].CopyValuesToDataRow(dr);

                var fk_Kontrolle = (Guid)rows[i]["FK_Kontrolle"];
                if (!lstKontrollen.Contains(fk_Kontrolle))
                {
                    lstKontrollen.Add(fk_Kontrolle);
                    kritPunkte = 0;
                    nrPunkte = 0;
                    nkPunkte = 0;
                    reltminPunkte = 0;
                    zb = 0;
                    summeProzent = 0.0M;
                    moduleCount = 0;
                }

                var fkart = rows[i].FieldI<int>("FK_KriterienArt", 0);
                var fkTminERzStatus = rows[i].FieldI<int>("FK_KontrollergebnisST", 0);
                if (dictErgErfGradGrasp.ContainsKey(fkTminERzStatus))
                {
                    dr["ErfGrad"] = dictErgErfGradGrasp[fkTminERzStatus];
                }

                // The FK_Abschlussgespraeche row sorts last (9999) at level 0, and its counts are
                // not added to the sums.
                if (fkart == FK_Abschlussgespraeche)
                {
                    var rowzz = dtLeitfadenReihung.Select(string.Format("FK_Kriterien = {0}", FK_Abschlussgespraeche));
                    if (rowzz.Length != 0)
                    {
                        dr["Modul"] = rowzz[0]["Kriterienart"];
                    }
                    else
                    {
                        dr["Modul"] = "QMS";
                    }

                    dr["Ebene"] = 0;
                    dr["ReihungMod"] = 9999;
                }
                else
                {
                    var fk_mod = rows[i].FieldI("FK_Modul", Guid.Empty);
                    // The sums cover the current inspection only and restart with the next one.
                    kritPunkte += rows[i].FieldI("KontrollPunkte", 0);
                    nrPunkte += rows[i].FieldI("NichtRelevant", 0);
                    nkPunkte += rows[i].FieldI("NichtKontrolliert", 0);
                    int prozentPunkte = rows[i].FieldI("Anzahl", 0);
                    reltminPunkte += prozentPunkte;
                    zb += rows[i].FieldI("AnzahlErfuellt", 0);
                    // Only modules with relevant points take part in the average percentage.
                    if (prozentPunkte > 0)
                    {
                        moduleCount++;
                        summeProzent += rows[i].FieldI("Prozent", 0.0M);
                    }

                    var rowz = dtLeitfadenReihung.Select(string.Format("FK_Checkliste = '{0}' and FK_Kontrolle = '{1}'", fk_mod, fk_Kontrolle.ToString()));
                    if (rowz.Length != 0)
                    {
                        dr["Ebene"] = 1;
                        dr["ReihungMod"] = rowz[0]["EintragIndex"];
                        dr["Modul"] = rowz[0]["Checkliste_Text"];
                    }
                }

                // The array is overwritten on every row, so the last row of an inspection leaves
                // its final totals.
                summen[fk_Kontrolle] = new decimal[] { kritPunkte, nrPunkte, nkPunkte, reltminPunkte, zb, summeProzent, moduleCount };
            }

            dt.AcceptChanges();

            var dt1 = dt.Clone();
            dt1.TableName = "ErfGradGRASP";
            for (int i = 0; i < lstKontrollen.Count; i++)
            {
                var dr = dt1.NewRow();
                dt1.Rows.Add(dr);
                dr["Ebene"] = 0;
                dr["ReihungMod"] = -1;
                // The parent label comes from the inspection's Art = 0 entry.
                var rowz = dtLeitfadenReihung.Select(string.Format("FK_Kontrolle = '{0}' and Art = 0", lstKontrollen[i].ToString()));
                if (rowz.Length != 0)
                {
                    dr["Modul"] = rowz[0]["Checkliste_Text"];
                }

                dr["FK_Kontrolle"] = lstKontrollen[i];
                dr["FK_KriterienArt"] = DBNull.Value;
                // FK_Modul holds the inspection id, so the summary row has a non-empty module key.
                dr["FK_Modul"] = lstKontrollen[i];
                var s = summen[lstKontrollen[i]];
                dr["KontrollPunkte"] = (int)s[0];
                dr["NichtRelevant"] = (int)s[1];
                dr["NichtKontrolliert"] = (int)s[2];
                dr["Anzahl"] = (int)s[3];
                dr["AnzahlErfuellt"] = (int)s[4];
                // This gives the mean of the module percentages rather than of the raw counts. For
                // example, modules at 50 and 100 give 75.00, and no relevant modules give 0.
                dr["Prozent"] = s[6] > 0 ? Math.Round(s[5] / s[6], 2) : 0.0M;
                var rowz1 = dt_Kontrolllen.Select(string.Format("PK_Kontrolle = '{0}'", lstKontrollen[i].ToString()));
                if (rowz1.Length != 0)
                {
                    // The parent's result text always comes from FK_STKontrollorErgebniss.
                    int fktststatusko = rowz1[0].FieldI<int>("FK_STKontrollorErgebniss", 0);
                    if (dictErgErfGradGrasp.ContainsKey(fktststatusko))
                    {
                        dr["ErfGrad"] = dictErgErfGradGrasp[fktststatusko];
                    }
                }
            }

            dt1.AcceptChanges();

            ds.Tables.Add(dt1);
            ds.Tables.Add(dt);
            // The relation needs unique parent keys, which holds because lstKontrollen lists each
            // inspection once. Every child FK_Kontrolle also has a parent row.
            ds.Relations.Add(dt1.Columns["FK_Kontrolle"], dt.Columns["FK_Kontrolle"]);

            return ds;
        }

        #endregion
    }
}
