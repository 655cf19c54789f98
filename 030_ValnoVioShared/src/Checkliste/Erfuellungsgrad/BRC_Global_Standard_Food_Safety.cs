/*
 * Computes a BRC-style grade for one inspection row and records it. Berechnen counts flagged
 * checklist points as Fundamental, and counts positive measures per sanction level as Critical,
 * Major and Minor. It maps those counts to a grade letter, an audit frequency and a
 * corrective-action text, and writes them into an ErfGradBRC table row for the current mode.
 * Finally it stores a matching result key on the inspection row. koFertig decides which result
 * column is read, which mode row is written and which result column of the inspection row is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Midetec.Core;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    class BRC_Global_Standard_Food_Safety : ErfuellungsGradCalcBase, IErfuellungsGradCalc
    {
        public BRC_Global_Standard_Food_Safety(DataRow drKontrolle, IErfGradBerechnValues data) :
            base(drKontrolle, data)
        {
            // Adds the ErfGradBRC pair to dataTables once per instance, next to whatever the base
            // constructor put there, because Berechnen writes rows into that table.
            this.dataTables.Add(new Tuple<string, string>("ErfGradBRC", "ErfGradBRC"));
        }

        public void Berechnen(IErfGradBerechnValues data)
        {
            // Master checklists get no grade; nothing is written for them.
            if ((bool)DrKontrolle["IsMasterCL"])
                return;

            // Only Art = 2 rows of this inspection are graded. Their keys are gathered in the loop
            // so that all measures can be fetched with one GetAbweichungMassnahme call.
            DataRow[] drsCheckliste = data.GetKontrolleCheckliste().Select(
                string.Format("FK_Kontrolle = '{0}' and Art = 2", PK_Kontrolle));

            List<Guid> Pk_KontrolleCheckliste = new List<Guid>(drsCheckliste.Length);

            // With koFertig the row is written as mode 1 and the Ze result column is read;
            // otherwise it is mode 0 and the Ko column is used.
            int modus = this.koFertig ? 1 : 0;
            ErfGradBRC erfGrad = new ErfGradBRC(modus);

            string colName = koFertig ? "ZeFK_STKontrollErgebnis" : "KoFK_STKontrollErgebnis";

            for (int i = 0; i < drsCheckliste.Length; i++)
            {
                Guid pk_KontrolleCheckliste = (Guid)drsCheckliste[i]["PK_KontrolleCheckliste"];
                Pk_KontrolleCheckliste.Add(pk_KontrolleCheckliste);

                // The null checks come before each cast, since casting a DBNull field to int would
                // throw. A point counts as Fundamental only when the chosen result is 1 and
                // FK_Kriterien is 3056012.
                if (CompareEx.IsNotNull(drsCheckliste[i][colName]) && (int)drsCheckliste[i][colName] == 1 &&

                    CompareEx.IsNotNull(drsCheckliste[i]["FK_Kriterien"]) && (int)drsCheckliste[i]["FK_Kriterien"] == 3056012)

                    erfGrad.Fundamental++;
            }

            DataTable dtAbwMassn = data.GetAbweichungMassnahme(Pk_KontrolleCheckliste.ToArray());
            // These keys are matched against FK_Sanktionsstufe to give the Critical, Major and
            // Minor counts, in that order.
            string col520 = "520D6A7A-D813-48FD-BCF3-738BBAD66435";
            string col009 = "0D2A5019-5FDE-4B5B-BEAD-9A7EADC88D44";
            string col545 = "5FBE9C28-59F3-4EAD-AB94-690C6A8567E1";

            erfGrad.Critical = getMassnJeSanktionsStufe(dtAbwMassn, col520);
            erfGrad.Major = getMassnJeSanktionsStufe(dtAbwMassn, col009);
            erfGrad.Minor = getMassnJeSanktionsStufe(dtAbwMassn, col545);

            // D, frequency 0, re-audit text and result 3056018 are the defaults, and they remain
            // whenever no branch below matches.
            int ergebnis = 3056018;

            erfGrad.GradeN = 'D';
            erfGrad.AuditFrequency = 0;
            erfGrad.CorrectiveAction = "Certification not granded. Re-audit required";

            // The grade is checked only without Critical findings, and with Fundamental findings
            // only if Major is also 0. So B via one Major, or C via two, needs Fundamental = 0.
            // For example, Fundamental 1 with Major 1 stays D.
            if ((erfGrad.Fundamental == 0 && erfGrad.Critical == 0) ||
                (erfGrad.Fundamental > 0 && erfGrad.Critical == 0 && erfGrad.Major == 0))
            {
                // The first matching branch wins. Major 0 and Minor 25 fail A and both B checks
                // and land in the last C branch. Major 1 and Minor 15 also end up as C. Major 3
                // matches nothing and stays D.
                if (erfGrad.Major == 0 && erfGrad.Minor <= 10)
                {
                    ergebnis = 3056015;

                    erfGrad.GradeN = 'A';
                    erfGrad.AuditFrequency = 12;
                    erfGrad.CorrectiveAction = "Objective evidence in 28 calendar days";
                }
                else if (erfGrad.Major == 1 && erfGrad.Minor <= 10)
                {
                    ergebnis = 3056016;

                    erfGrad.GradeN = 'B';
                    erfGrad.AuditFrequency = 12;
                    erfGrad.CorrectiveAction = "Objective evidence in 28 calendar days";
                }
                else if (erfGrad.Major == 0 && erfGrad.Minor >= 11 && erfGrad.Minor <= 20)
                {
                    ergebnis = 3056016;

                    erfGrad.GradeN = 'B';
                    erfGrad.AuditFrequency = 12;
                    erfGrad.CorrectiveAction = "Objective evidence in 28 calendar days";
                }
                else if (erfGrad.Major == 2 && erfGrad.Minor <= 20)
                {
                    ergebnis = 3056017;

                    erfGrad.GradeN = 'C';
                    erfGrad.AuditFrequency = 6;
                    erfGrad.CorrectiveAction = "Re-visit required within 28 calendar days";
                }
                else if (erfGrad.Major < 2 && erfGrad.Minor <= 30)
                {
                    ergebnis = 3056017;

                    erfGrad.GradeN = 'C';
                    erfGrad.AuditFrequency = 6;
                    erfGrad.CorrectiveAction = "Re-visit required within 28 calendar days";
                }
            }

            DataTable dtBrc = data.GetErfGradBRC();
            // Modus is compared as a quoted value. At most the first matching row is used.
            DataRow[] drsBrckontrolle = dtBrc.Select(string.Format("FK_Kontrolle = '{0}' and Modus = '{1}'", PK_Kontrolle, modus));


            DataRow drBrckontrolle;
            if (drsBrckontrolle.Length == 0)
            {
                drBrckontrolle = dtBrc.NewRow();
                dtBrc.Rows.Add(drBrckontrolle);
                // AcceptChanges right after Add marks the new row Unchanged. The setRowValues call
                // then leaves it as a Modified row rather than an Added one.
                drBrckontrolle.AcceptChanges();
            }
            else
            {
                drBrckontrolle = drsBrckontrolle[0];
            }

            erfGrad.setRowValues(drBrckontrolle, PK_Kontrolle);

            // Before completion, the same counts and grade are also written into the mode 1 row,
            // which is created if missing.
            if (!koFertig)
            {
                DataRow[] drsBrckontrolle1 = dtBrc.Select(string.Format("FK_Kontrolle = '{0}' and Modus = 1", PK_Kontrolle));
                erfGrad.Modus = 1;

                if (drsBrckontrolle1.Length == 0)
                {
                    drBrckontrolle = dtBrc.NewRow();
                    dtBrc.Rows.Add(drBrckontrolle);
                    drBrckontrolle.AcceptChanges();
                }
                else
                {
                    drBrckontrolle = drsBrckontrolle1[0];
                }

                erfGrad.setRowValues(drBrckontrolle, PK_Kontrolle);
            }

            // The result key goes into the inspector column filtered by KO, or into the certifier
            // column filtered by ZE.
            if (!koFertig)
                setKontrolleErg(data, ergebnis, "FK_KontrollorErgebniss", "KO");
            else
                setKontrolleErg(data, ergebnis, "FK_ZertifiziererErgebniss", "ZE");

        }

        private int getMassnJeSanktionsStufe(DataTable dtAbwMassn, string fk_SStufe)
        {
            // Returns the number of measure rows with JaNein = 1 for the given sanction level, or
            // 0 if there are none.
            return dtAbwMassn.Select("JaNein = 1 and FK_Sanktionsstufe = '" + fk_SStufe + "'").Length;
        }

        private void setKontrolleErg(IErfGradBerechnValues data, int erg, string ergColName, string koZe)
        {
            // Looks up the result for this service, inspection type and result code among rows
            // flagged for KO or ZE. The first hit is stored. If there is none, the inspection row
            // and dataTables stay unchanged.
            DataRow[] drsErgColl = data.GetKonZertErgebnisseJeKDL(this.FK_KDL).Select(
                string.Format("FK_KonZertDienstleistung = '{0}' and FK_KontrollArt = '{1}' and FK_ST = {2} and {3} = 1",
                FK_KDL, ConvertEx.GuidFromValue(DrKontrolle["FK_KontrollArt"]), erg, koZe));

            if (drsErgColl.Length != 0)
            {
                DrKontrolle[ergColName] = drsErgColl[0]["PK_Kontrollergebnisse"];
                dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErgebnis"));
            }
        }
    }
}
