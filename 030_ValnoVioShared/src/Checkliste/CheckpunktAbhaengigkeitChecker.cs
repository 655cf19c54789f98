/*
 * Decides, for one node that depends on a master node in a checklist navigation tree, whether that
 * node is switched active or inactive and which result it gets, based on the result recorded on
 * the master. The constructor turns dependency rows into three kinds of rule: one rule per master
 * result, a fallback rule and a rule for result 2. ChekKnotenAktivierenUndErgebnis looks up the
 * rule for the master's current FK_StKontrollErgebnis and applies it according to the node type.
 * Changed DataRows are collected in the caller's KontrolleChecklisteChangeQuestions.Modified list,
 * and its Visited list keeps a Punkt node from being processed twice in one pass.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces.Checkliste;

namespace ValnoVio.Shared.Checkliste
{
	public class CheckpunktAbhaengigkeitChecker
	{
        /// <summary>
        /// Result key -1 marks the fallback row in the dependency data and also stands for "no
        /// result to set".
        /// </summary>
        public static readonly int NoResult = -1;
		/// <summary>
		/// Result value 2 gets its own rule slot. As a target result, it means the child's result
		/// is removed rather than set.
		/// </summary>
		public static readonly int Offen = 2;

		/// <summary>
		/// Neither field is null once the constructor returns: a missing row is replaced by a rule
		/// that deactivates and sets nothing.
		/// </summary>
		private readonly AbhaengigkeitsRegel fallback, offen;
		/// <summary>
		/// Keyed by master result. It never holds -1 or 2, which go to the two fields above.
		/// </summary>
		private readonly Dictionary<int, AbhaengigkeitsRegel> jeErgebnis;


		public CheckpunktAbhaengigkeitChecker(DataRow[] abhaengigRows)
		{
			jeErgebnis = new Dictionary<int, AbhaengigkeitsRegel>(); // <FK_StKontrollErgebnis
			for (int i = 0; i < abhaengigRows.Length; i++)
			{
				int fk_StKontrollErgebnis = (int) abhaengigRows[i]["FK_StKontrollErgebnis"];
				bool aktiviertFrage = (bool) abhaengigRows[i]["AktiviertFrage"];
				int fk_StKontrollErgebnisSet = NoResult;
				// A DBNull target becomes NoResult, so the rule only toggles activity.
				if (abhaengigRows[i]["FK_StKontrollErgebnisSet"] != System.DBNull.Value)
				{
					fk_StKontrollErgebnisSet = (int) abhaengigRows[i]["FK_StKontrollErgebnisSet"];
				}
				// For -1 and 2 a later row replaces an earlier one. For any other result the first
				// row wins and later duplicates are skipped.
				if (fk_StKontrollErgebnis == NoResult)
				{
					fallback = new AbhaengigkeitsRegel(fk_StKontrollErgebnis,fk_StKontrollErgebnisSet, aktiviertFrage);
					continue;
				}
				if (fk_StKontrollErgebnis == Offen)
				{
					offen = new AbhaengigkeitsRegel(fk_StKontrollErgebnis,fk_StKontrollErgebnisSet, aktiviertFrage);
					continue;
				}
				if (!jeErgebnis.ContainsKey(fk_StKontrollErgebnis))
				{
					jeErgebnis.Add(fk_StKontrollErgebnis,new AbhaengigkeitsRegel(fk_StKontrollErgebnis,fk_StKontrollErgebnisSet, aktiviertFrage));
				}
			}

			if (fallback == null)
			{
				fallback = new AbhaengigkeitsRegel(-1, NoResult, false);
			}
			if (offen == null)
			{
				offen = new AbhaengigkeitsRegel(-1, NoResult, false);
			}
		}

		/// <summary>
		/// Returns whether child depends on master, or for a Line node whether it depends at all.
		/// Nothing is changed when it returns false.
		/// </summary>
		public bool ChekKnotenAktivierenUndErgebnis(KontrolleChecklisteChangeQuestions data,KontrolleNavTreeNode master, KontrolleNavTreeNode child)
		{
			bool check = false;
			if (child.KnotenTyp == LeitfadenKnotenType.Line)
			{// Line ist fürs checken der ausgeblendeten Folge-Fragen/Punkte
			 // hier bleibt von der Liline im Data()[Aktiv] immer false, da sonst die Relation Fehler wird (gab es da)
				check = child.isAbhaengig; // damit nach Ausblenden der Line frei schalten
			}
			else
				check = child.isAbhaengig && child.AbhaengigVon == master;
			if (check)
			{
				int answer = master.FK_StKontrollErgebnis;
                // Example: master result 5 with no row keyed 5 falls back to the -1 rule. Result
                // -1 also ends here, since -1 is never a key in jeErgebnis.
                AbhaengigkeitsRegel aufMasterErgebnis = fallback; // default
                if (answer == Offen)
                {
                    aufMasterErgebnis = offen;
                }
                else
				{// für alle andern Ergebnisse gibt es vielleicht ein eigenes Ergebnis
					if (jeErgebnis.ContainsKey(answer))
					{
						aufMasterErgebnis = jeErgebnis[answer];
					}
				}

				switch (child.KnotenTyp)
				{
					case LeitfadenKnotenType.Frage:
						if (child.Aktiv != aufMasterErgebnis.AktiviertFrage)
						{
							child.Aktiv = aufMasterErgebnis.AktiviertFrage;
							// When Modified is null the node is still changed, but the row is not
							// recorded for writing.
							if (data.Modified != null && !data.Modified.Contains(child.Data))
							{
								data.Modified.Add(child.Data);
							}
						}
						break;
					case LeitfadenKnotenType.Punkt:
                        // Visited is checked here and filled at the end of this block, so a Punkt
                        // reached through several masters or lines is handled once per data
                        // object.
                        if (!data.Visited.Contains(child.PK_Tree))
                        {
                            if (child.Aktiv != aufMasterErgebnis.AktiviertFrage)
                            {
                                // On deactivation, each measure row loaded for this point that is
                                // marked ja is turned to nein before the point goes inactive.
                                if (!aufMasterErgebnis.AktiviertFrage)
                                {
                                    DataRow[] m = child.DataManager.GetMassnahmen(child, data).ToArray();
                                    foreach (DataRow dr in m)
                                    {
                                        int isset = (int)dr["JaNein"];
                                        if (isset == (int)eJaNein.ja)
                                        {
                                            dr["JaNein"] = (int)eJaNein.nein;
                                        }
                                    }
                                }

                                child.Aktiv = aufMasterErgebnis.AktiviertFrage;
                                if (data.Modified != null && !data.Modified.Contains(child.Data))
                                {
                                    data.Modified.Add(child.Data);
                                }
                            }
                            else
                            {// damit das Ganze doch wieder ein update in de DB kriegt
                                // ForceWriteback is set even when Modified is null or already
                                // holds the row. The edit cycle runs only when the row is newly
                                // queued.
                                child.ForceWriteback = true;
                                if (data.Modified != null && !data.Modified.Contains(child.Data))
                                {
                                    child.Data.BeginEdit();
                                    child.Data.EndEdit();
                                    data.Modified.Add(child.Data);
                                }
                            }
                            // A rule with a target result runs the point's own SetErgebnis with a
                            // separate change object. That object copies the caller's delegates
                            // and options, forces IgnoreInaktiv, and has its own Modified list
                            // and, from its constructor, its own Visited list.
                            if (aufMasterErgebnis.FK_StKontrollErgebnisSet != NoResult)
                            {// ergebnis wird auf bestimmtest ergebnis gesetzt
                                KontrolleChecklisteChangeQuestions subData = new KontrolleChecklisteChangeQuestions(data.MassnahmenLoad, data.MassnahmenReihungLoad, data.KontFertig)
                                {
                                    Begruendung = data.Begruendung,
                                    MassnahmenBeibehalten = data.MassnahmenBeibehalten,
                                    MassnahmenCheck = data.MassnahmenCheck,
                                    MussBegruenden = data.MussBegruenden,
                                    IgnoreInaktiv = true
                                };
                                subData.Modified = new List<DataRow>();
                                // Target 2 means removal: Remove is sent with the child's current
                                // result. Any other target, e.g. 4, is sent as Set with
                                // FK_STKontrollErgebnis 4.
                                if (aufMasterErgebnis.FK_StKontrollErgebnisSet == Offen) // oder ==2                      
                                {
                                    subData.Aktion = KontrolleChecklisteChangeQuestions.SetorRemove.Remove;
                                    subData.FK_STKontrollErgebnis = child.FK_StKontrollErgebnis; // das im DataManager dann für den Check auf isset()
                                }
                                else
                                {  // setzen
                                    subData.Aktion = KontrolleChecklisteChangeQuestions.SetorRemove.Set;
                                    subData.FK_STKontrollErgebnis = aufMasterErgebnis.FK_StKontrollErgebnisSet;
                                }
                                child.SetErgebnis(subData);

                                // zurückrollen modified
                                if (subData.Modified != null && data.Modified != null)
                                {
                                    // Rows changed by the nested call are merged into the caller's
                                    // list without duplicates.
                                    for (int j = 0; j < subData.Modified.Count; j++) { if (!data.Modified.Contains(subData.Modified[j])) { data.Modified.Add(subData.Modified[j]); } }
                                }
                            }
                            data.Visited.Add(child.PK_Tree);    // nicht zwei mal
                        }
						break;
					case LeitfadenKnotenType.Line:
						bool aktiv = false;
						// Each sub-node that depends on the same master is evaluated recursively
						// with its own checker. Sub-nodes that depend on another master are
						// ignored and do not count toward the line's state.
						for (int i = 0; i < child.Count; i++)
						{
							if (child[i].isAbhaengig && child[i].AbhaengigVon == master)
							{
								child[i].AbhaengigVonChecker.ChekKnotenAktivierenUndErgebnis(data,master, child[i]); 
								if (child[i].Aktiv)
								{
									aktiv = true; // mindestens einer der childs ist aktiv
								}
							}
						}
						// A line with no matching active sub-node, e.g. one whose only dependent
						// child was just deactivated, is switched off as well.
						if (child.Aktiv != aktiv)
						{// line erst dann aktiv wenn mindestens ein Childs aktiv ist
							child.Aktiv = aktiv;
                            if (data.Modified != null && !data.Modified.Contains(child.Data))
                            {
                                data.Modified.Add(child.Data);
                            }
						}
						break;
				}
			}
			return check;
		}
	}

	/// <summary>
	/// Immutable rule for one master result: whether the dependent node becomes active, and which
	/// result, if any, is set on it (NoResult for none).
	/// </summary>
	internal class AbhaengigkeitsRegel
	{
		/// <summary>
		/// Master result this rule was built for, or -1 for the fallback.
		/// </summary>
		public readonly int FK_StKontrollErgebnis;
		public readonly bool AktiviertFrage; // aktiviert die abhängige Frage/Punkt
        public readonly int FK_StKontrollErgebnisSet; // setz das Ergebnis beim abhängigen Frage/Punkt

		/// <summary>
		///  erste Frage (Prüfungststand NEIN) --> zweite Frage ist aktiv/nicht-aktiv
		/// </summary>
		/// <param name="fk_StKontrollErgebnis">1.Frage Ergebnis</param>
		/// <param name="fk_StKontrollErgebnisSet">null für nichts, ansonsten das Ergebnis das für den Checkpunkt</param>
		/// <param name="aktiviertFrage">true setze die 2.Frage auf aktiv, false auf inaktiv</param>
		public AbhaengigkeitsRegel(int fk_StKontrollErgebnis, int fk_StKontrollErgebnisSet, bool aktiviertFrage)
		{
			this.FK_StKontrollErgebnis = fk_StKontrollErgebnis;
            this.FK_StKontrollErgebnisSet = fk_StKontrollErgebnisSet;
			this.AktiviertFrage = aktiviertFrage;
		}
	}
}
