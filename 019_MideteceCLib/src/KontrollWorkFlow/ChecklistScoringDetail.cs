/*
 * Builds the scoring detail for one checklist of a control. GetScoreData loads the scoring row
 * (GetDaten), the guideline's point scale (GetDatenKontrollergebnisse) and the measures table
 * (LoadMassnahmen), then adds bool columns to the measures table that mark the preselected result
 * and which results may be chosen. GetStErgebnisBetterAllowed reads both the point scale and the
 * measures table, so both must be loaded before it runs, and GetScoreData keeps that order. The
 * Row property holds the typed first scoring row that the other methods read. Update and
 * UpdateKontrolleScoringTargetScore write the scoring table back inside a transaction, each
 * through a different data access object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IBusinessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;
using Midetec.eCLib.TypedObjects.DataRows;

namespace Midetec.eCLib.KontrollWorkFlow
{
    public class ChecklistScoringDetail : eCDataLib, IDataLib
    {
        public const string _ChecklistScoringDetail = "ChecklistScoringDetail";

        /// <summary>
        /// Static, so the meta data set behind _DsMeta is shared by every instance of this class
        /// rather than held per object.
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

        public override void GetMetaDaten()
        {
            var ds = this.DsMeta = new DataSet();
            var daoStErgebnis = getDataAccessObject("STKontrollErgebnis");
            var dtStErgebnis = daoStErgebnis.GetDaten(new[] {""});
            // The loaded result table is renamed so it is found as hilErgebnis in the meta set.
            dtStErgebnis.TableName = "hilErgebnis";

            ds.Tables.Add(dtStErgebnis);
        }

        public DataTable DtChecklistScoringDetail
        {
            get { return DsDaten.Tables[_ChecklistScoringDetail]; }
        }

        public DataTable DtKontrolleCheckListeZuAbweichungMassnahme
        {
            get
            {
                return DsDaten.Tables["KontrolleCheckListeZuAbweichungMassnahme"];
            }
        }

        public decimal GetStErgebnisValue(int fkStErgebnis)
        {
            // Looks up the point value of a result in the guideline's scale. A result with no row
            // there gives -1; for example, asking for 7 when the scale only has 1 to 3 returns -1.
            var dr = DsDaten.Tables["LeitfadenZuPunktevergabe"].Select("FK_Kontrollergebnis = " + fkStErgebnis).FirstOrDefault();
            return dr == null ? -1 : dr.FieldI("Value", default(decimal));
        }

        /// <summary>
        /// Collects the results that score strictly more points than value and also have a row in
        /// the measures table. Example: scale {1:0, 2:50, 3:100}, value 50, measures rows for 2 and
        /// 3 gives [3]. An equal score never counts.
        /// </summary>
        public int[] GetStErgebnisBetterAllowed(decimal value)
        {
            var allowedResults = new List<int>();

            foreach (DataRow dr in DsDaten.Tables["LeitfadenZuPunktevergabe"].Rows)
            {
                decimal v = dr.FieldI("Value", default(decimal));
                int fk = dr.FieldI("FK_Kontrollergebnis", default(int));
                if(v > value && DtKontrolleCheckListeZuAbweichungMassnahme.Select(string.Format("FK_StKontrollergebnis = {0}", fk)).Length > 0)
                    allowedResults.Add(fk);
            }

            return allowedResults.ToArray();
        }

        /// <summary>
        /// Explicit interface member left empty; loading goes through the overload GetDaten(Guid,
        /// KontrollModusEnum, Guid).
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public DataTable GetScoreData(Guid fk_Kontrolle, Guid fk_KontrolleCheckliste, Guid fk_Leitfaden, KontrollModusEnum modus, bool alleErgebnisseErlaubt, bool addErfGradManuellSpalte = false)
        {
            GetDaten(fk_Kontrolle, modus, fk_KontrolleCheckliste);
            GetDatenKontrollergebnisse(fk_Leitfaden);
            var dtMassnahmen = LoadMassnahmen(fk_KontrolleCheckliste, modus);
            
            // Measures rows whose result equals the KO result of the scoring row.
            var foundRows = dtMassnahmen.Select(string.Format("FK_StKontrollErgebnis = {0}", Row.FK_StKontrollErgebnisKo));
            if (foundRows.Length > 0)
            {
                // When the KO result has a measures row, every JaNein is cleared first. The first
                // matching row is set back to 1 only if not all results are allowed, so with
                // alleErgebnisseErlaubt nothing stays preselected. With no match, JaNein keeps the
                // loaded values.
                foreach (DataRow dr in dtMassnahmen.Rows)
                    dr.SetFieldI("JaNein", 0, false);
                if(!alleErgebnisseErlaubt)
                    foundRows[0].SetFieldI("JaNein", 1, false);
            }

            // Expression for the allowed and visible columns: "1=1" makes every row true, and
            // "1=0" makes every row false.
            var allowed = "1=1";
            if (!alleErgebnisseErlaubt)
            {
                allowed = "1=0";
                // Example: betterAllowed [3, 5] yields the expression "FK_StKontrollergebnis in (
                // 3 , 5  ) ". If no better result exists, "1=0" stays and no row is allowed.
                var betterAllowed = GetStErgebnisBetterAllowed(Row.ErfGrad);
                if (betterAllowed.Length > 0)
                    allowed = string.Format("FK_StKontrollergebnis in ( {0} ) ", string.Join(", ", betterAllowed.Select(r => string.Format("{0} ", r)).ToArray()));
            }
           
            if(!dtMassnahmen.Columns.Contains("JaNeinBool"))
            {
                // Computed column that follows JaNein; ADO.NET makes expression columns read-only.
                DataColumn dcJaNeinBool = new DataColumn("JaNeinBool", typeof(bool), "JaNein = 1");
                dtMassnahmen.Columns.Add(dcJaNeinBool);
            }
            if (!dtMassnahmen.Columns.Contains("JaNeinBoolClient"))
            {
                // Plain stored bool column, so it can be changed while JaNeinBool stays tied to
                // JaNein. It is filled in the loop below.
                DataColumn dcJaNeinBoolClient = new DataColumn("JaNeinBoolClient", typeof(bool));
                dtMassnahmen.Columns.Add(dcJaNeinBoolClient);
            }
            // An existing column gets its expression replaced, because adding a second column with
            // the same name would throw DuplicateNameException.
            if (dtMassnahmen.Columns.Contains("JaNeinBoolAllowed"))
            {
                dtMassnahmen.Columns["JaNeinBoolAllowed"].Expression = allowed;
            }
            else
            {
                dtMassnahmen.Columns.Add(new DataColumn("JaNeinBoolAllowed", typeof(bool), allowed));
            }

            if (dtMassnahmen.Columns.Contains("JaNeinBoolVisible"))
            {
                dtMassnahmen.Columns["JaNeinBoolVisible"].Expression = allowed;
            }
            else
            {
                dtMassnahmen.Columns.Add(new DataColumn("JaNeinBoolVisible", typeof(bool), allowed));
            }
            

            // Copies JaNein, as it stands after the reset above, into the editable column as 1 or
            // 0.
            foreach (DataRow dr in dtMassnahmen.Rows)
            {
                if (dr.FieldI("JaNein", 0) == 1)
                    dr["JaNeinBoolClient"] = 1;
                else
                    dr["JaNeinBoolClient"] = 0;
            }

            if (addErfGradManuellSpalte)
            {
                if (!dtMassnahmen.Columns.Contains("JaNeinErfGradManuell"))
                {
                    var colJaNeinErfGradManuell = new DataColumn("JaNeinErfGradManuell", typeof(bool));
                    dtMassnahmen.Columns.Add(colJaNeinErfGradManuell);
                }
                // The manual result takes precedence; 0 means none is set, and the KO result is
                // used instead.
                var autoKoResult = Row.FK_StKontrollErgebnisManuell;

                if (autoKoResult == 0)
                    autoKoResult = Row.FK_StKontrollErgebnisKo;

                foreach (DataRow dr in dtMassnahmen.Rows)
                {
                    // All flags are cleared first, so at most the first row matching the chosen
                    // result ends up true.
                    dr["JaNeinErfGradManuell"] = false;
                }

                var fRows = dtMassnahmen.Select(string.Format("FK_StKontrollErgebnis = {0}", autoKoResult));

                if (fRows.Length > 0)
                {
                    fRows[0]["JaNeinErfGradManuell"] = true;
                }
            }

            return dtMassnahmen;
        }

        public DataTable LoadMassnahmen(Guid pkCL_ToLoad, KontrollModusEnum KontrollModus)
        {
            // The primary key lets rows of the measures table be looked up by their key.
            DataTable dtAT = addDsTable("KontrolleCheckListeZuAbweichungMassnahme", "KontrolleCheckListeZuAbweichungMassnahme", true, false, pkCL_ToLoad.ToString(), ((int)KontrollModus).ToString());
            dtAT.PrimaryKey = new DataColumn[] { dtAT.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"] };

            return dtAT;
        }

        public ChecklistScoringDetailRow Row { get; set; }

        public void GetDaten(Guid fk_kontrolle, KontrollModusEnum modus, Guid fkKontrolleCheckliste)
        {
            // The query must return at least one row; with none, Rows[0] throws. Only the first
            // row becomes Row.
            DataTable dtChecklistenQueue = addDsTable(_ChecklistScoringDetail, _ChecklistScoringDetail, true, false, fk_kontrolle.ToString(), ((int)modus).ToString(), fkKontrolleCheckliste.ToString());

            Row = new ChecklistScoringDetailRow(dtChecklistenQueue.Rows[0]);
        }

        public void GetDatenKontrollergebnisse(Guid fk_leitfaden)
        {
            // Loads the guideline's point scale, which GetStErgebnisValue and
            // GetStErgebnisBetterAllowed read as LeitfadenZuPunktevergabe.
            DataTable dtStKontrolleCheckListeZuAbweichungMassnahme = addDsTable("LeitfadenZuPunktevergabe", fk_leitfaden.ToString());
        }

        public void Update()
        {
            var dao = getDataAccessObject(_ChecklistScoringDetail, true);

            try
            {
                BeginnTran();

                dao.Update(DtChecklistScoringDetail);

                CommitTran();
            }
            catch
            {
                // Any failure rolls the transaction back, and the bare throw rethrows the original
                // exception.
                RollBackTran();
                throw;
            }
        }

        public void UpdateKontrolleScoringTargetScore()
        {
            // Saves the same scoring table as Update, but through the
            // ChecklistScoringDetailTargetScore data access object.
            var dao = getDataAccessObject("ChecklistScoringDetailTargetScore", true);

            try
            {
                BeginnTran();

                dao.Update(DtChecklistScoringDetail);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
