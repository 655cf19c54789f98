/*
 * Links a node of the guide tree to its checklist rows and measures. CreateInstance picks a
 * handler by node type. The handler's ReadData copies checklist values into the tree row and
 * records the checklist keys in _PK_KontrolleCheckliste, and that key list then drives the measure
 * row filter, GetAlleMassnahmen and the custom field sets, while WriteData writes into the rows it
 * looks up again. setNodeErgebnis applies a set or removed answer to a node, clears or restores
 * hint text and switches measures between ja and nein. Row state is the handshake: reads end with
 * AcceptChanges, so only later edits make WriteData copy values back.
 */
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
    internal class ChecklisteData_Wili : IKontrolleTreeChecklisteData, IDisposable
    {
        /// <summary>
        /// False for the shared instance; GetAntworten returns null whenever it is false.
        /// </summary>
        public bool doesWrite { get; protected set; }
        /// <summary>
        /// When false, getMassnahmenRowFilter returns "0 = 1" and GetAlleMassnahmen returns an
        /// empty list.
        /// </summary>
        public bool hasMassnahmen { get; protected set; }
        /// <summary>
        /// When true, the row filter and CurrentMassnahmen also let through measures of results
        /// other than the current answer.
        /// </summary>
        public bool OverrideShowAlleMassnahmen { get; set; }

        /// <summary>
        /// die an das Data Object gebundene Node
        /// </summary>
        public KontrolleNavTreeNode Node { get; private set; }

        /// <summary>
        /// The getter returns a copy, so changing the array does not touch the stored keys; setting
        /// null just empties them.
        /// </summary>
        public System.Guid[] PK_Kontrollecheckliste
        {
            get { return _PK_KontrolleCheckliste.ToArray(); }
            protected set
            {
                _PK_KontrolleCheckliste.Clear();
                if (value != null)
                    _PK_KontrolleCheckliste.AddRange(value);
            }
        }

        /// <summary>
        /// Checklist keys found by the last ReadData of a subclass; the measure, filter and custom
        /// field methods all read them.
        /// </summary>
        protected List<Guid> _PK_KontrolleCheckliste = new List<Guid>();

        /// <summary>
        /// write and massn become doesWrite and hasMassnahmen. node may be null, as it is for the
        /// shared instance.
        /// </summary>
        protected ChecklisteData_Wili(KontrolleNavTreeNode node, bool write, bool massn)
        {
            this.Node = node;

            doesWrite = write;
            hasMassnahmen = massn;
        }

        /// <summary>
        /// The base handler reads nothing and returns null; the subclasses shown return the node's
        /// tree row.
        /// </summary>
        public virtual DataRow ReadData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, Dictionary<string, string> columnMappings)
        { return null; }

        public virtual IEnumerable<DataRow> WriteData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig)
        { return new DataRow[0]; }

        /// <summary>
        /// Three-key lookup that gives a single row or none, wrapped in an array so callers loop
        /// the same way as for multi-row lookups.
        /// </summary>
        protected virtual DataRow[] getChecklisteRows(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL)
        {
            DataRow dr = dictKCL.Find(node.FK_Checkliste, node.FK_Kontrolle, node.FK_Objekt);
            if (dr == null)
                return new DataRow[0];
            else
                return new DataRow[] { dr };
        }

        /// <summary>
        /// Returns the list itself, not a copy, so a later ReadData changes what the caller
        /// enumerates.
        /// </summary>
        public virtual IEnumerable<Guid> GetPK_KontrolleChecklisteMassnahmenLoad()
        {
            return _PK_KontrolleCheckliste;
        }

        /// <summary>
        /// Mapping keys are tree-row columns and values are checklist-row columns; each checklist
        /// value is copied into the tree row. If either row is null nothing happens.
        /// </summary>
        protected void ReadData(DataRow drKonCheck, DataRow drLF, Dictionary<string, string> columnMappings)
        {
            if (drKonCheck != null && drLF != null)
            {
                DataTable dtBase = drKonCheck.Table;
                DataTable dtRead = drLF.Table;

                foreach (string colLf in columnMappings.Keys)
                {
                    string colBase = columnMappings[colLf];
                    drLF.SetFieldI(colLf, drKonCheck[colBase], true);
                }
                // Accepting here marks the tree row unchanged, so loaded values are not later
                // taken as edits and written back by WriteData.
                drLF.AcceptChanges();
            }
        }

        /// <summary>
        /// Copies tree-row values into every given checklist row, but only when the tree row is in
        /// state Modified and at least one checklist row is given.
        /// </summary>
        protected void WriteData(KontrolleNavTreeNode node, DataRow[] drKonCheck, KontrollModusEnum modus, bool kontFertig)
        {
            DataRow drTreeCurrent = node.Data;

            if (drKonCheck != null && drKonCheck.Length > 0 && drTreeCurrent != null &&
                drTreeCurrent.RowState == DataRowState.Modified)
            {
                DataTable dtBase = drKonCheck[0].Table;
                DataTable dtLf = drTreeCurrent.Table;

                // Writes into the columns chosen by the mode; node.ForceWriteback is passed on
                // inverted as the third argument of SetFieldI.
                writeColumMappings(drKonCheck, drTreeCurrent, dtBase, dtLf, getWriteColumnMappings(modus), node.ForceWriteback);
                if (modus == KontrollModusEnum.Buchung ||
                    modus == KontrollModusEnum.Bearbeiten ||
                    modus == KontrollModusEnum.ZertifikatVisierenAblehnen ||
                    modus == KontrollModusEnum.ZertifikatVisieren)
                {
                    // While the control is not finished, the same values also go into the restore
                    // columns: mode Bearbeiten writes the KO columns first and then the Zert
                    // columns.
                    if (!kontFertig)
                    {
                        writeColumMappings(drKonCheck, drTreeCurrent, dtBase, dtLf, getWriteColumnMappings(KontrollModusEnum.RestoreFromZertifikat), node.ForceWriteback);
                    }
                }
            }
        }

        /// <summary>
        /// Keys are tree columns and values checklist columns; each tree value is written into the
        /// same column of every checklist row.
        /// </summary>
        private static void writeColumMappings(DataRow[] drKonCheck, DataRow drLF, DataTable dtKonCheck, DataTable dtLf, Dictionary<string, string> columnMappings, bool forceWriteback = false)
        {
            foreach (string colLf in columnMappings.Keys)
            {
                string colBase = columnMappings[colLf];
                for (int i = 0; i < drKonCheck.Length; i++)
                {
                    drKonCheck[i].SetFieldI(colBase, drLF[colLf], !forceWriteback);
                }
            }
        }

        /// <summary>
        /// Map: [CheckBasis fields] -> [FK_Checkbasis]
        /// </summary>
        private static Dictionary<string, string> getWriteColumnMappings(KontrollModusEnum modus)
        {
            // The four editing modes map to the KO columns; Zertifikat, RestoreFromZertifikat and
            // any other mode map to the Zert columns. Dokumente is the same column in both maps,
            // and a new dictionary is built on each call.
            switch (modus)
            {
                case KontrollModusEnum.Buchung:
                case KontrollModusEnum.Bearbeiten:
                case KontrollModusEnum.ZertifikatVisierenAblehnen:
                case KontrollModusEnum.ZertifikatVisieren:
                    return new Dictionary<string, string>()
                {
                    {"FK_StKontrollErgebnis", KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.KOFK_STKontrollErgebnis},
                    {"FK_KontrollErgebnis", KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.KOFK_KontrollErgebnis},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Anmerkung, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.KOAnmerkung},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Comment2, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.KOComment2},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.BetragBetragsCP, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.KOBetragBetragsCP},
                    {"FK_WaehrungBetragsCP", KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.KOFK_WaehrungBetragsCP},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Dokumente, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.Dokumente},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Aktiv, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.AktivKo},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.ValueDate, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ValueDateKo},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.ValueNumeric, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ValueNumericKo},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.ValueBool, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ValueBoolKo}
                };

                case KontrollModusEnum.Zertifikat://bei der bearbeitung im leitfaden, übernehemen in die restore spalten absichern.
                case KontrollModusEnum.RestoreFromZertifikat:
                default:
                    return new Dictionary<string, string>()
                {
                    {"FK_StKontrollErgebnis", KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ZEFK_STKontrollErgebnis},
                    {"FK_KontrollErgebnis", KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ZertFK_KontrollErgebnis},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Anmerkung, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ZertAnmerkung},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Comment2, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ZertComment2},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.BetragBetragsCP, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ZertBetragBetragsCP},
                    {"FK_WaehrungBetragsCP", KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ZertFK_WaehrungBetragsCP},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Dokumente, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.Dokumente},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.Aktiv, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.AktivZert},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.ValueDate, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ValueDateZert},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.ValueNumeric, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ValueNumericZert},
                    {KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.ValueBool, KontrolleTreeDataSet_AktionenModel.eKontrolleCLColumns.ValueBoolZert}
                };
            }

        }


        /// <summary>
        /// erstellt die CheckListenAnworten einer Frage
        /// </summary>
        /// <param name="node"></param>
        /// <param name="aw"></param>
        /// <returns></returns>
        public KontrolleChecklsiteAntworten GetAntworten(KontrolleNavTreeNode node, KontrolleChecklisteAntortDict aw)
        {
            // Stays null when the handler does not write, as for the shared instance, or when the
            // node has no data.
            KontrolleChecklsiteAntworten antworten = null;
            if (doesWrite && node.hasData)
            {
                antworten = new KontrolleChecklsiteAntworten(aw.Find(node.FK_Checkliste));
            }
            return antworten;
        }

        /// <summary>
        /// Shared by every node type that needs no handler: it writes nothing, has no measures and
        /// no keys, and its null Node is never reached because GetAlleMassnahmen has nothing to
        /// loop over.
        /// </summary>
        private static readonly ChecklisteData_Wili SingleInstance = new ChecklisteData_Wili(null, false, false);

        public static IKontrolleTreeChecklisteData CreateInstance(KontrolleNavTreeNode node)
        {
            // The ordered variants are chosen only when the node also has data.
            bool gereiht = node.hasData && node.gereiht;
            switch (node.KnotenTyp)
            {
                case LeitfadenKnotenType.Leer:
                case LeitfadenKnotenType.Basettel:
                case LeitfadenKnotenType.Massnahme:
                    return SingleInstance;
                case LeitfadenKnotenType.Ordner:
                    if (gereiht)
                        return new ChecklisteData_OrdnerGereiht(node);
                    else
                        return new ChecklisteData_Ordner(node);
                case LeitfadenKnotenType.CheckpointMasterCL:
                    return new ChecklisteData_MasterCl(node);
                case LeitfadenKnotenType.Checkpoint:
                    if (gereiht)
                        return new ChecklisteData_Gereiht(node);
                    else
                        return new ChecklisteData_Single(node);
                case LeitfadenKnotenType.NodeMerged:
                    return new ChecklisteData_Gemerged(node);
                default:
                    return SingleInstance;
            }
        }

        /// <summary>
        /// setzt das Ergebnis im Node und in den untergeordneten Massnahmen
        /// </summary>
        /// <param name="kontrolleNavTreeNode"></param>
        /// <param name="data"></param>
        public virtual void SetErgebnis(KontrolleNavTreeNode kontrolleNavTreeNode, KontrolleChecklisteChangeQuestions data)
        {
            //normaler weise passiert hier nichts
        }

        /// <summary>
        /// Applies an answer change to one node: it updates the node's result fields, then adjusts
        /// the node's measures, and last checks dependent nodes.
        /// </summary>
        protected void setNodeErgebnis(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions data)
        {
            // A node already in data.Visited is left untouched; this method does not add the node
            // to that list itself.
            if (data.Visited.Contains(node.PK_Tree))
                return;

            // Answers that the node's answer set does not offer are ignored.
            if (node.Antworten.ContainsAntwort(data.FK_STKontrollErgebnis))
            {
                //in den vererbten klassen steht eine flag, ob über den ThreePosState nachgedacht werden soll.
                //bei der masterChecklist wird bspw. nachgedacht
                if (data.IgnoreInaktiv || node.Aktiv)
                {
                    if (node.AktivCMWF) //hier wird der kombinierte Schalter verwendet, weil der setNodeErgebnis auch im Build genutzt wird. das gleiche auch in CheckReset
                    {
                        bool forceMassn = false;
                        bool massnReload = false;
                        bool isFrageChanged = false;

                        KontrolleChecklisteAntwort antwortChange = node.Antworten.getAntwort(data.FK_STKontrollErgebnis);

                        object currAntwortFk = node.FK_StKontrollErgebnis;
                        // If the old answer has a hint text that still stands unchanged in
                        // Anmerkung, it is cleared before the change, while edited text is kept.
                        // This happens for Set and Remove alike.
                        if (currAntwortFk != null && currAntwortFk != DBNull.Value && node.Antworten.ContainsAntwort((int)currAntwortFk))
                        {
                            KontrolleChecklisteAntwort alteAntwortByKey = node.Antworten.getAntwort((int)currAntwortFk);
                            //wenn mit hinweistext, dann löschen wenn noch gleich
                            if (alteAntwortByKey != null && alteAntwortByKey.hasHinweisText && alteAntwortByKey.Hinweistext == node.Anmerkung)
                            {
                                node.Anmerkung = string.Empty;
                            }
                        }

                        switch (data.Aktion)
                        {
                            case KontrolleChecklisteChangeQuestions.SetorRemove.Set:
                                // From no answer to an answer: the fields are filled and
                                // forceMassn is set, but measures of an earlier answer do not need
                                // turning off.
                                if (CompareEx.IsNull(currAntwortFk))
                                {
                                    node.FK_StKontrollErgebnis = data.FK_STKontrollErgebnis;
                                    node.FK_KontrollErgebnis = antwortChange.PK_CheckListeZuKontrollErgebnis;
                                    node.ValueBeschreibung = antwortChange.ValueBeschreibung;
                                    if (antwortChange.MeasurementField)
                                    {
                                        node.FK_ValueDataType = antwortChange.FK_ValueDataType;
                                    }
                                    else
                                    {
                                        node.FK_ValueDataType = 0;
                                    }
                                    forceMassn = true;
                                }
                                else if ((int)currAntwortFk != data.FK_STKontrollErgebnis)
                                {
                                    // Switching answers, say from 2 to 3, also sets massnReload so
                                    // measures of the old answer can be turned off. Setting the
                                    // same answer again changes none of these fields.
                                    node.FK_StKontrollErgebnis = data.FK_STKontrollErgebnis;
                                    node.FK_KontrollErgebnis = antwortChange.PK_CheckListeZuKontrollErgebnis;
                                    node.ValueBeschreibung = antwortChange.ValueBeschreibung;
                                    if (antwortChange.MeasurementField)
                                    {
                                        node.FK_ValueDataType = antwortChange.FK_ValueDataType;
                                    }
                                    else
                                    {
                                        node.FK_ValueDataType = 0;
                                    }
                                    forceMassn = true;
                                    massnReload = true;
                                }

                                // The new answer's hint text is written even when the answer was
                                // already set, which restores it after the clearing above.
                                if (antwortChange.hasHinweisText)
                                {
                                    node.Anmerkung = antwortChange.Hinweistext;
                                }

                                break;
                            case KontrolleChecklisteChangeQuestions.SetorRemove.Remove:
                                // Removal acts only when the removed answer is the current one.
                                // The node goes back to Offen, and isFrageChanged makes the loop
                                // below turn off every ja measure that is not Frei.
                                if (CompareEx.IsNotNull(currAntwortFk) && (int)currAntwortFk == data.FK_STKontrollErgebnis)
                                {
                                    node.FK_StKontrollErgebnis = (int)eFK_StKontrollErgebnis.Offen;
                                    node.FK_KontrollErgebnis = Guid.Empty;
                                    node.ValueBeschreibung = string.Empty;
                                    node.FK_ValueDataType = 0;
                                    massnReload = true;
                                    isFrageChanged = true;
                                }
                                break;
                        }

                        //hier kann der massnahmenresert deaktiviert werden.
                        if (data.MassnahmenBeibehalten)
                        {
                            // forceMassn is not affected, so Standard measures of a newly set
                            // answer can still be turned on.
                            massnReload = false;
                        }

                        // Merged nodes keep their measures as they are; dependent nodes are still
                        // checked afterwards.
                        if (node.KnotenTyp != LeitfadenKnotenType.NodeMerged)
                        {
                            if (forceMassn || massnReload)
                            {
                                // Virtual call, so a master checklist loads here through its own
                                // override and filter.
                                var dtMassn = GetMassnahmen(node, data);

                                foreach (DataRow drMass in dtMassn)
                                {
                                    int FK_StKontrollErgebnisM = (int)drMass["FK_STKontrollErgebnis"];
                                    int isJaNeinM = (int)drMass[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.JaNein];

                                    // For an inactive node every measure set to ja becomes nein,
                                    // whatever its answer.
                                    if (!node.Aktiv)
                                    {
                                        if (isJaNeinM == (int)eJaNein.ja)
                                        {
                                            drMass.BeginEdit();
                                            drMass[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.JaNein] = (int)eJaNein.nein;
                                            drMass.EndEdit();
                                        }
                                    }
                                    else
                                    {
                                        //genau wenn etwas verändert wurde und die Massnahme aktiv ist und nicht Frei und nicht JaNein
                                        if (massnReload && isJaNeinM == (int)eJaNein.ja && !(bool)drMass[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.Frei]
                                            && !data.MassnahmenBeibehalten)
                                        {
                                            // Turns off measures of another answer, or every
                                            // non-Frei ja measure after a removal. For a change
                                            // from 2 to 3, a ja measure for result 2 becomes nein
                                            // and a measure for result 3 stays; a ja measure for
                                            // Alle also differs from 3 and is turned off.
                                            if (isFrageChanged || FK_StKontrollErgebnisM != data.FK_STKontrollErgebnis)
                                            {
                                                drMass.BeginEdit();
                                                // Force and ForceBoth write the reason when a
                                                // measure is turned off.
                                                if (data.MussBegruenden == MassnahmenBegruendungEnum.Force || data.MussBegruenden == MassnahmenBegruendungEnum.ForceBoth)
                                                {
                                                    setBegruendung(data, drMass);
                                                }
                                                drMass[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.JaNein] = (int)eJaNein.nein;
                                                drMass.EndEdit();
                                            }
                                        }

                                        //Default auf Ja wenn eine Frage aktiv wird
                                        if (forceMassn && FK_StKontrollErgebnisM == data.FK_STKontrollErgebnis && isJaNeinM != (int)eJaNein.ja)
                                        {
                                            // Only measures flagged Standard are switched on for a
                                            // new answer; Clear and ForceBoth write the reason
                                            // when that happens.
                                            if ((bool)drMass[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.Standard])
                                            {
                                                drMass.BeginEdit();
                                                drMass[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.JaNein] = (int)eJaNein.ja;
                                                if (data.MussBegruenden == MassnahmenBegruendungEnum.Clear || data.MussBegruenden == MassnahmenBegruendungEnum.ForceBoth)
                                                {
                                                    setBegruendung(data, drMass);
                                                }
                                                drMass.EndEdit();
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //prüfen aller abhängigen
                        node.CheckAbhaengige(data);
                    }
                }
            }
        }

        /// <summary>
        /// setzt die Begründung in der Datenzeile
        /// </summary>
        private static void setBegruendung(KontrolleChecklisteChangeQuestions data, DataRow dr)
        {
            // A blank reason clears the column to DBNull, and a non-blank one is written only when
            // it differs from the stored text. In every other case the row is left as it is.
            if (string.IsNullOrWhiteSpace(data.Begruendung) && dr[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.Begruendung] != DBNull.Value)
            {
                dr[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.Begruendung] = DBNull.Value;
            }
            else if (!string.IsNullOrWhiteSpace(data.Begruendung) && !data.Begruendung.Equals(dr[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.Begruendung].ToString()))
            {
                dr[KontrolleTreeDataSet_AktionenModel.eMassnahmeColumns.Begruendung] = data.Begruendung;
            }
        }

        /// <summary>
        /// erstellt für jeden Node den passenden Filter für den MassnahmenNode
        /// </summary>
        public string getMassnahmenRowFilter(KontrolleNavTreeNode node)
        {
            int erg = node.FK_StKontrollErgebnis;
            // Matches no row, which is the result when measures are off or no key was read.
            string rowFilter = "0 = 1";//kein CP vorhanden, keine Massnahmen
            if (hasMassnahmen && _PK_KontrolleCheckliste.Count > 0)
            {
                string showHide = string.Empty;

                // Unless all measures are shown, only those of the current result or of Alle, Frei
                // ones and ones set to ja pass. CurrentMassnahmen applies the same rule to
                // objects.
                if (!OverrideShowAlleMassnahmen && !node.ShowAlleMassnahmen)
                {
                    showHide = string.Format(" and ( FK_StKontrollErgebnis = {0} or FK_StKontrollErgebnis = {1}  or Frei = 1 or JaNein = 1 )", erg, (int)eFK_StKontrollErgebnis.Alle);
                }

                if (_PK_KontrolleCheckliste.Count == 1)
                {
                    rowFilter = string.Format(@"Hidden = 0 and FK_Kontrollecheckliste = '{0}' {1}", _PK_KontrolleCheckliste[0], showHide);
                }
                else
                {
                    // For result 3 and keys a and b this gives "Hidden = 0 and
                    // (FK_KontrolleCheckliste = 'a' or FK_KontrolleCheckliste = 'b')", followed by
                    // the result clause when one is built.
                    rowFilter = string.Format(@"Hidden = 0 and (FK_KontrolleCheckliste = '{0}') {1}", string.Join("' or FK_KontrolleCheckliste = '", _PK_KontrolleCheckliste), showHide);
                }
            }
            return rowFilter;
        }

        /// <summary>
        /// gibt alle für den Node gültigen Massnahmen zurück
        /// </summary>
        public virtual IEnumerable<Massnahme> CurrentMassnahmen(KontrolleNavTreeNode node)
        {
            // Unlike the row filter, this does not check hasMassnahmen or the stored keys; it
            // works only on node.AlleMassnahmen.
            if (node.AlleMassnahmen != null)
            {
                int erg = node.FK_StKontrollErgebnis;
                for (int i = 0; i < node.AlleMassnahmen.Count; i++)
                {
                    Massnahme m = node.AlleMassnahmen[i];
                    if (!m.Hidden)
                    {
                        if (m.FK_StKontrollErgebnis == erg || m.Frei || m.JaNein == (int)eJaNein.ja)
                        {
                            yield return m;
                        }
                        else if (OverrideShowAlleMassnahmen || node.ShowAlleMassnahmen)
                        {
                            yield return m;
                        }
                        else if (m.FK_StKontrollErgebnis == (int)eFK_StKontrollErgebnis.Alle)
                        {
                            yield return m;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// alle CPMassnahmen, welche in der CheckListe stehen aber nicht Filter bezogen
        /// </summary>
        public virtual List<Massnahme> GetAlleMassnahmen(MassnahmeDict dict)
        {
            List<Massnahme> lstMassnahmen = new List<Massnahme>();

            if (hasMassnahmen && _PK_KontrolleCheckliste.Count > 0)
            {
                for (int i = 0; i < _PK_KontrolleCheckliste.Count; i++)
                {
                    // Gathers the measures of each stored key in key order; duplicates across keys
                    // are not removed.
                    lstMassnahmen.AddRange(dict.GetByFK_KCL(_PK_KontrolleCheckliste[i]));
                }
            }

            // Numbers the controls by first appearance, starting at 1: measures of controls A, B,
            // A get KontrolleIndex 1, 2, 1.
            List<Guid> fkKonts = new List<Guid>();
            for (int i = 0; i < lstMassnahmen.Count; i++)
            {
                if (!fkKonts.Contains(lstMassnahmen[i].FK_Kontrolle))
                    fkKonts.Add(lstMassnahmen[i].FK_Kontrolle);
                // Stamps each measure with the bound node's key, so this uses Node, not a
                // parameter; the Massnahme objects from dict are changed in place.
                lstMassnahmen[i].FK_Tree = Node.PK_Tree;
                lstMassnahmen[i].KontrolleIndex = fkKonts.IndexOf(lstMassnahmen[i].FK_Kontrolle) + 1;
            }

            // Sorting uses Massnahme's own comparison, so the KontrolleIndex values above are set
            // before the order changes.
            lstMassnahmen.Sort();

            return lstMassnahmen;
        }

        /// <summary>
        /// Loads measures for a copy of the stored keys, then keeps the rows the node's filter
        /// allows, ordered by Sort.
        /// </summary>
        public virtual IEnumerable<DataRow> GetMassnahmen(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw)
        {
            return aw.MassnahmenLoad(this.PK_Kontrollecheckliste).
                Select(getMassnahmenRowFilter(node), "Sort");
        }

        public virtual string GetSortString()
        {
            return "JaNein Desc, Sort";
        }

        public virtual string GetSortCol()
        {
            return "Sort";
        }

        public virtual DataTable GetMassnahmenDataSource(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw)
        {

            DataTable dtMassn;
            // For an inactive node an empty load is used and the view filter matches no row.
            if (node.Aktiv)
            {
                dtMassn = aw.MassnahmenLoad(this.PK_Kontrollecheckliste);
                dtMassn.DefaultView.RowFilter = getMassnahmenRowFilter(node);
            }
            else
            {
                dtMassn = aw.MassnahmenLoad(new Guid[0]); //das macht nur den folgenden RowFilter schlanker
                dtMassn.DefaultView.RowFilter = "0 = 1";
            }

            return dtMassn;
        }

        /// <summary>
        /// Wenn ein TreeNode verändert wurde, so wird das entsprechende Property aufgerufen und es gibt dann die Chance die Massnahmen ins CP zu übernehmen
        /// </summary>
        /// <param name="node"></param>
        /// <param name="dtAbwMassn"></param>
        public virtual void UpdateMassnahmenFromDataSource(KontrolleNavTreeNode node, DataTable dtAbwMassn)
        {
            // The base handler leaves the data source as it is; subclasses can override this.
            return;
        }

        public void Dispose()
        {
        }


        /// <summary>
        /// Yields one set for each stored key that has one, in key order; keys without a set are
        /// skipped.
        /// </summary>
        public IEnumerable<Shared.CustomFields.CustomFieldSet> GetCustomFieldSet(Shared.CustomFields.CustomFieldSetDict dict)
        {
            if (_PK_KontrolleCheckliste.Count > 0)
            {
                for (int i = 0; i < _PK_KontrolleCheckliste.Count; i++)
                {
                    Shared.CustomFields.CustomFieldSet fld = dict.TryGet(_PK_KontrolleCheckliste[i]);
                    if (fld != null)
                        yield return fld;
                }
            }
        }
    }
}
