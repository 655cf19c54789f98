/*
 * Keeps the ordering column Reihung of a service search table consistent, and loads and saves that
 * table. GetDaten or GetWidgetDaten fill the table in DsDaten and merge in the metadata.
 * checkReihung then renumbers rows after edits and calls Update, which writes the table in one
 * transaction. The metadata set is held in a static field, so every instance of the class sees the
 * same one.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.Shared;
using ValnoVio.eCInterfaces;
using Midetec.Core;


namespace Midetec.eCLib
{
    /// <summary>
    /// Klasse Daten abgewandelt, da hier gleichzeitig der Name der Tabelle mit dem Attribut benötigt wird.
    /// </summary>
    public class KonZertDienstleistungSuche : eCDataLib, IDataLib
    {
        public const string _KonZertDienstleistungSuche = nameof(KonZertDienstleistungSuche);
        public const string REIH = "Reihung";
        //Reading only once, because expiensive function
        private static DataSet _dsMeta;
        /// <summary>
        /// The backing field is static, so the metadata built by GetMetaDaten is shared by all
        /// instances of this class rather than rebuilt for each instance.
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        /// <summary>
        /// Prüft, ob für die Reihung Lücken vorhanden sind. Wenn Lücken vorhanden sind,
        /// wird die gesamte Reihung neu berechnet.
        /// </summary>
        public void checkReihung()
        {
            var KonZertDienstleistungSuche = DsDaten.Tables[_KonZertDienstleistungSuche];
            if (KonZertDienstleistungSuche == null || KonZertDienstleistungSuche.Rows.Count < 1)
                return;

            // GetChanges returns a separate table holding only the modified rows; if none were
            // modified the method returns here, and the final sequence pass below is skipped as
            // well.
            using (var mitGeanderten = KonZertDienstleistungSuche.GetChanges(DataRowState.Modified))
            {

                if (mitGeanderten == null)
                    return;

                //Korrektur: die geänderten Reihungen nacharbeiten.
                //Verschiebung ausgehend von der neuen Reihung in den ausgewerteten Suchergebnissen nachbessern.
                //#6840 #6841 #6842
                foreach (var rowW in mitGeanderten.Select(string.Empty, REIH + " desc"))
                {
                    // Edited rows are processed from highest to lowest Reihung, and each is
                    // compared against the live table, excluding itself by primary key, to find
                    // other rows already holding the same position.
                    var reihW = (int)rowW[REIH];

                    var rows = KonZertDienstleistungSuche.Select($"{REIH} = {reihW} and PK_KonZertDienstleistung <> '{rowW["PK_KonZertDienstleistung"]}'");

                    if (rows.Length != 0)
                    {
                        // Rows after the clash are captured before the clashing rows are
                        // renumbered, so the walk below sees their old order. Example: the edited
                        // row is set to 3, another row is also 3, and the followers are 4, 5 and
                        // 7; the other row becomes 4, then 4 becomes 5, 5 becomes 6, and 7 ends
                        // the walk because it is already above 6.
                        var reihChanged = KonZertDienstleistungSuche.Select($"{REIH} > {reihW}", REIH);
                        foreach (var row in rows)
                            row[REIH] = reihW += 1;

                        foreach (var row in reihChanged)
                        {
                            // The walk stops at the first row that no longer collides, since the
                            // captured rows are sorted ascending.
                            if ((int)row[REIH] <= reihW)
                                row[REIH] = reihW += 1;
                            else
                                break;
                        }
                    }
                }
            }

            //Jetzt die Gesamte Reihung checken
            var AllRows = KonZertDienstleistungSuche.Select(string.Empty, REIH);
            // The final pass over all rows sorted by Reihung forces strictly increasing values:
            // any value not above its predecessor becomes predecessor + 1, so 1, 1, 2 becomes 1,
            // 2, 3, while larger steps between values are left unchanged.
            var reih = (int)AllRows[0][REIH];
            for (var i = 1; i < AllRows.Length; i++)
            {
                var reihneu = (int)AllRows[i][REIH];
                if (reih >= reihneu)
                    AllRows[i][REIH] = reihneu = reih + 1;
                reih = reihneu;
            }

            // The renumbered table is saved immediately, so calling checkReihung also writes to
            // the database.
            Update();
        }

        public override void GetMetaDaten()
        {
            // The previous metadata set is disposed before it is replaced by a new one holding
            // only the AkkreditierungsArt helper table.
            if (DsMeta != null)
                DsMeta.Dispose();
            var ds = new DataSet();
            ds.Tables.Add(GetHilfsDaten("AkkreditierungsArt", true, StDeletedRow.Show));
            DsMeta = ds;

        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(string bezeichnung, string fk_AkkreditierungsArt = null, bool? masterService = null, bool? aktiv = null, bool? selfAssessment = null, bool? isStandard = null, Guid? fk_auditProjekt = null, bool analysisServices = false, Guid fkKonZertSammelauftragFilter = new Guid())
        {
            // Nullable filters become null when absent and otherwise their ToString text, while
            // analysisServices and the Sammelauftrag filter are always passed as text; the order
            // of this array is the parameter list handed to addDsTable for this table.
            addDsTable(_KonZertDienstleistungSuche, new string[] { bezeichnung, fk_AkkreditierungsArt, masterService == null ? null : masterService.Value.ToString(), aktiv == null ? null : aktiv.Value.ToString(), selfAssessment == null ? null : selfAssessment.Value.ToString(), isStandard == null ? null : isStandard.Value.ToString(), fk_auditProjekt != null ? fk_auditProjekt.ToString() : null, analysisServices.ToString(), fkKonZertSammelauftragFilter.ToString() });
            mergeMetadatenToDsDaten();
        }

        public void GetWidgetDaten(Guid pkKunde)
        {
            // Loads rows for one customer from the KonZertDienstleistungWidget source, followed by
            // the same metadata merge as GetDaten.
            FillDaten("KonZertDienstleistungWidget", pkKunde, SearchMethod.First);
            mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            try
            {
                // Saving goes through the KonZertDienstleistungReihung access object, not one
                // named after this table; any failure rolls back the transaction and rethrows the
                // original exception.
                IDataAccessLayerBase.IDataAccessObject DAL_KonZertDienstleistungReihung = getDataAccessObject("KonZertDienstleistungReihung", true);
                BeginnTran();
                DAL_KonZertDienstleistungReihung.Update(DsDaten.Tables[_KonZertDienstleistungSuche]);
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
