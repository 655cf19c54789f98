/*
 * Determines whether changes to measures or deviations in a checklist tree need a written
 * justification. The constructor reads one row per control from a DataTable and picks the
 * certification or the control column set depending on the KontrollModusEnum. It keeps a
 * per-control record only when at least one of the four flags is set, and raises the matching
 * summary properties. CheckMussBegruenden walks the tree recursively and inspects each criterion's
 * measure rows to see whether the change described by the questions object would remove or add
 * measures. GetMussMassnahmeChangeBegruenden walks the same tree but consults only the stored
 * flags. Both find a criterion's record through getCheck by its FK_Kontrolle.
 */
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValnoVio.Shared.Checkliste
{
    /// <summary>
    /// Diese Classe prüft, ob für Änderungen an Maßnahmen oder an Abweichungen eine Begründung erxfoderlich ist
    /// </summary>
    public class MassnahmeBegruendungChecker
    {
        /// <summary>
        /// Values are numbered from 0: MassnSet 0, MassnDel 1, MassnTextEdit 2, AbwTextEdit 3.
        /// </summary>
        public enum Aktion
        {
            MassnSet = 0,
            MassnDel,
            MassnTextEdit,
            AbwTextEdit
        }

        /// <summary>
        /// gibt es bei mindestens einer dkl eine pflicht, maßnahmen zu setzen zu begründen?
        /// </summary>
        public Boolean MussSetBegruenden { get; private set; }

        /// <summary>
        /// gibt es bei mindestens einer dkl eine pflicht, maßnahmen zu delete zu begründen?
        /// </summary>
        public Boolean MussDelBegruenden { get; private set; }

        /// <summary>
        /// gibt es bei mindestens einer dkl eine pflicht, maßnahmen zu editieren zu begründen?
        /// </summary>
        public Boolean MussMassnEditBegruenden { get; private set; }

        /// <summary>
        /// gibt es bei mindestens einer dkl eine pflicht, abweichungen zu editieren zu begründen?
        /// </summary>
        public Boolean MussAbwEditBegruenden { get; private set; }

        /// <summary>
        /// One entry per control row that has at least one justification flag. Controls without any
        /// flag are absent, so getCheck returns null for them.
        /// </summary>
        private List<MassnahmeBegruendungJeKDLChecker> begr = new List<MassnahmeBegruendungJeKDLChecker>();

        public MassnahmeBegruendungChecker(KontrollModusEnum modus, DataTable dtKDLs)
        {
            // Every column is cast directly, so a DBNull in any column read here throws an
            // InvalidCastException.
            foreach (DataRow dr in dtKDLs.Rows)
            {
                var pk_Kontrolle = (Guid)dr["PK_Kontrolle"];
                var fk_kondl = (Guid)dr["FK_KonZertDienstleistung"];

                bool massnSet;
                bool massnDel;
                bool massnEdit;
                bool abwEdit;

                // KO, KOZ and Zertifizierung read the Zert columns; every other mode reads the
                // Kont columns.
                switch (modus)
                {
                    case KontrollModusEnum.KO:
                    case KontrollModusEnum.KOZ:
                    case KontrollModusEnum.Zertifizierung:
                        massnSet = (bool)dr["ZertMussMassnSetBegruenden"];
                        massnDel = (bool)dr["ZertMussMassnDelBegruenden"];
                        massnEdit = (bool)dr["ZertMussMassnEditBegruenden"];
                        abwEdit = (bool)dr["ZertMussAbwEditBegruenden"];
                        break;

                    default:
                        massnSet = (bool)dr["KontMussMassnSetBegruenden"];
                        massnDel = (bool)dr["KontMussMassnDelBegruenden"];
                        massnEdit = (bool)dr["KontMussMassnEditBegruenden"];
                        abwEdit = (bool)dr["KontMussAbwEditBegruenden"];
                        break;
                }

                if (massnSet || massnDel || massnEdit || abwEdit)
                {
                    // The mode is stored as 0 for every entry, whichever modus was passed.
                    begr.Add(new MassnahmeBegruendungJeKDLChecker(pk_Kontrolle, 0, fk_kondl, massnSet, massnDel, massnEdit, abwEdit));
                    // The summary properties are only ever set to true, so each becomes true as
                    // soon as any row requires that kind of justification.
                    if (massnSet)
                        MussSetBegruenden = true;
                    if (massnDel)
                        MussDelBegruenden = true;
                    if (massnEdit)
                        MussMassnEditBegruenden = true;
                    if (abwEdit)
                        MussAbwEditBegruenden = true;
                }
            }
        }

        /// <summary>
        /// Prüft, ob für den gegebnen node und die zulässigen änderungen eine begründung nötig ist.
        /// </summary>
        /// <returns>gibt 0 heraus falls keine begrüdnung notwendig ist, sonst 1 für delete, 2 für set und 3 für beide.</returns>
        public MassnahmenBegruendungEnum CheckMussBegruenden(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions quest)
        {
            // Containers merge their children's results. One child needing Delete and another
            // needing Set yields BeideErforderlich. A child returning NichtErforderlich leaves the
            // current value unchanged.
            var ret = MassnahmenBegruendungEnum.NichtErforderlich;

            switch (node.KnotenTyp)
            {
                case LeitfadenKnotenType.Unterkategorie:
                case LeitfadenKnotenType.Dienstleistung:
                case LeitfadenKnotenType.KatCMWF:
                case LeitfadenKnotenType.Kategorie:
                case LeitfadenKnotenType.Root:
                    // The loop stops early once BeideErforderlich is reached, because no further
                    // child can change it.
                    for (int i = 0; ret != MassnahmenBegruendungEnum.BeideErforderlich && i < node.Count; i++)
                    {
                        var ret2 = CheckMussBegruenden(node[i], quest);
                        switch (ret2)
                        {
                            case MassnahmenBegruendungEnum.DeleteErforderlich:
                                if (ret == MassnahmenBegruendungEnum.SetErforderlich)
                                    ret = MassnahmenBegruendungEnum.BeideErforderlich;
                                else
                                    ret = ret2;
                                break;

                            case MassnahmenBegruendungEnum.SetErforderlich:
                                if (ret == MassnahmenBegruendungEnum.DeleteErforderlich)
                                    ret = MassnahmenBegruendungEnum.BeideErforderlich;
                                else
                                    ret = ret2;
                                break;

                            case MassnahmenBegruendungEnum.BeideErforderlich:
                                ret = ret2;
                                break;
                        }
                    }
                    break;

                // A criterion is checked only when its control has a record. Generic nodes are
                // handled here too, unlike in GetMussMassnahmeChangeBegruenden.
                case LeitfadenKnotenType.Krit:
                case LeitfadenKnotenType.Generic:
                case LeitfadenKnotenType.KritCMWF:
                    var kdl = node.FK_Kontrolle;
                    if (kdl != Guid.Empty)
                    {
                        var br = getCheck(kdl);
                        if (br != null)
                        {
                            bool mussDel = false;
                            // Deletion is considered only when measures are not kept. A measure
                            // row that is set (JaNein ja), not Frei, and tied to a result other
                            // than quest.FK_STKontrollErgebnis is enough to make deletion require
                            // a justification.
                            if (!quest.MassnahmenBeibehalten && br.MassnDelBegruenden)
                            {
                                foreach (DataRow row in node.GetMassnahmen(quest))
                                {
                                    if ((int)row["JaNein"] == (int)eJaNein.ja && !(bool)row["Frei"] &&
                                        (int)row["FK_StKontrollErgebnis"] != quest.FK_STKontrollErgebnis)
                                    {
                                        mussDel = true;
                                        break;
                                    }
                                }
                            }
                            bool mussSet = false;
                            if (br.MassnSetBegruenden)
                            {
                                // The override is switched on while the rows are read and set back
                                // to its previous value afterwards. The check looks for a Standard
                                // measure with JaNein nein whose result equals the target result.
                                var ovAlleMassn = node.DataManager.OverrideShowAlleMassnahmen;
                                node.DataManager.OverrideShowAlleMassnahmen = true;
                                foreach (DataRow row in node.GetMassnahmen(quest))
                                {
                                    if ((int)row["JaNein"] == (int)eJaNein.nein &&
                                        (bool)row["Standard"] &&
                                        (int)row["FK_StKontrollErgebnis"] == quest.FK_STKontrollErgebnis)
                                    {
                                        mussSet = true;
                                        break;
                                    }
                                }
                                node.DataManager.OverrideShowAlleMassnahmen = ovAlleMassn;
                            }
                            // Example: finding both a deletable row and a standard row gives
                            // BeideErforderlich. Finding neither keeps the initial
                            // NichtErforderlich.
                            if (mussSet && mussDel)
                                ret = MassnahmenBegruendungEnum.BeideErforderlich;
                            else if (mussSet)
                                ret = MassnahmenBegruendungEnum.SetErforderlich;
                            else if (mussDel)
                                ret = MassnahmenBegruendungEnum.DeleteErforderlich;
                        }
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// gibt den zur gegebenen kdl gehöhrigen check zurück, falls einer existiert.
        /// </summary>
        private MassnahmeBegruendungJeKDLChecker getCheck(Guid fk_kontrolle)
        {
            // Linear search by PK_Kontrolle. With duplicate controls the first entry wins; null
            // means no justification is configured for that control.
            MassnahmeBegruendungJeKDLChecker result = null;
            for (int i = 0; i < begr.Count; i++)
            {
                if (begr[i].PK_Kontrolle == fk_kontrolle)
                {
                    result = begr[i];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// gibt an, ob für änderungen an den maßnahmen innerhalb des übergebenen knotens eine begründung nötig ist.
        /// </summary>
        /// <param name="setOrDel">art der änderung, für die die begründungspflicht bestimmt wird</param>
        /// <param name="node">die abfrage bezieht sich auf alle enthaltenen kdl</param>
        public bool GetMussMassnahmeChangeBegruenden(KontrolleNavTreeNode node, MassnahmenBegruendungEnum setOrDel)
        {
            bool result = false;
            if (node != null)
            {
                // Container nodes search their children recursively. Every other node
                // type except the criteria returns false.
                switch (node.KnotenTyp)
                {
                    case LeitfadenKnotenType.Unterkategorie:
                    case LeitfadenKnotenType.Dienstleistung:
                    case LeitfadenKnotenType.KatCMWF:
                    case LeitfadenKnotenType.Kategorie:
                    case LeitfadenKnotenType.Root:
                        // Returns true at the first child subtree that needs a justification, so
                        // later children are not visited.
                        for (int i = 0; i < node.Count; i++)
                        {
                            if (GetMussMassnahmeChangeBegruenden(node[i], setOrDel))
                            {
                                return true;
                            }
                        }
                        break;

                    case LeitfadenKnotenType.Krit:
                    case LeitfadenKnotenType.KritCMWF:
                        var kdl = node.FK_Kontrolle;
                        if (kdl != Guid.Empty)
                        {
                            var br = getCheck(kdl);
                            if (br != null)
                            {
                                // Answers from the configured flags only, without looking at
                                // measure rows. BeideErforderlich asks whether either set or
                                // delete needs a justification. NichtErforderlich or any unlisted
                                // value leaves the result false.
                                switch (setOrDel)
                                {
                                    case MassnahmenBegruendungEnum.DeleteErforderlich:
                                        result = br.MassnDelBegruenden;
                                        break;

                                    case MassnahmenBegruendungEnum.SetErforderlich:
                                        result = br.MassnSetBegruenden;
                                        break;
                                    case MassnahmenBegruendungEnum.BeideErforderlich:
                                        result = br.MassnSetBegruenden || br.MassnDelBegruenden;
                                        break;
                                    case MassnahmenBegruendungEnum.AbwTextEdit:
                                        result = br.AbwEditBegruenden;
                                        break;
                                    case MassnahmenBegruendungEnum.MassnTextEdit:
                                        result = br.MassnEditBegruenden;
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Immutable per-control record of the four justification flags, built by the
    /// MassnahmeBegruendungChecker constructor.
    /// </summary>
    internal class MassnahmeBegruendungJeKDLChecker
    {
        public readonly int KontrollModus;
        public readonly Guid PK_Kontrolle;
        public readonly Guid PK_KonZertDienstleistung;
        public readonly bool MassnSetBegruenden;
        public readonly bool MassnDelBegruenden;
        public readonly bool MassnEditBegruenden;
        public readonly bool AbwEditBegruenden;

        public MassnahmeBegruendungJeKDLChecker(Guid pk_Kontrolle, int kontrollModus, Guid pk_KonZertDienstleistung,
            bool massnSetBegruenden, bool massnDelBegruenden, bool massnEditBegruenden, bool abwEditBegruenden)
        {
            this.PK_Kontrolle = pk_Kontrolle;
            this.KontrollModus = kontrollModus;
            this.PK_KonZertDienstleistung = pk_KonZertDienstleistung;
            this.MassnSetBegruenden = massnSetBegruenden;
            this.MassnDelBegruenden = massnDelBegruenden;
            this.MassnEditBegruenden = massnEditBegruenden;
            this.AbwEditBegruenden = abwEditBegruenden;
        }
    }
}
