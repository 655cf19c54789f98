/*
 * Computes a rating score for the Kontrolle row held by the base class and keeps a table of
 * per-level rating rows in step with the checklist tree. Berechnen picks the rating table for the
 * current mode, fills column defaults and calls calcRating. calcRating walks the tree from root
 * children (store level) through their children (activity and declination rows) and grandchildren
 * (stage rows) down to checkpoints, finding or creating one table row per level through
 * getRatingRow. RatingRow objects tally answers upward and turn the tallies into scores and
 * penalties, while AddStandard builds a second, merged tree whose scores feed the StandardScore
 * columns. The final store score goes to the tree node, the return value and the ErfGrad or
 * ErfGradZe field.
 */
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	/// <summary>
	/// Rating calculator that plugs into the shared base class. All rating state is rebuilt on each
	/// calcRating call from the table and the tree, so no rating state is kept on the instance
	/// between calls.
	/// </summary>
	class IFS_Rating : ErfuellungsGradCalcBase, IErfuellungsGradCalc
	{
		/// <summary>
		/// Registers two table name pairs in the inherited dataTables list. Which pairs are
		/// registered depends on the mode. Kontrolle and Zertifizierung differ only in the first
		/// rating table name, and any other mode registers none.
		/// </summary>
		public IFS_Rating(DataRow drKontrolle, IErfGradBerechnValues data) : base(drKontrolle, data)
		{
			// The mode is read once here from the data passed in. Berechnen reads data.Modus
			// again, so both calls should get the same mode.
			switch (data.Modus)
			{
				case ErfGradCalcModus.Kontrolle:
					dataTables.Add(new Tuple<string, string>("IFS_Rating_KO", "IFS_Rating"));
					dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
					break;
				case ErfGradCalcModus.Zertifizierung:
					dataTables.Add(new Tuple<string, string>("IFS_Rating_ZE", "IFS_Rating"));
					dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
					break;
				default:
					break;
			}
		}



		/// <summary>
		/// Runs the calculation for the mode's table and writes the store score into the Kontrolle
		/// row. If the provider returns no table, nothing is changed, including the ErfGrad fields.
		/// </summary>
		public void Berechnen(IErfGradBerechnValues data)
		{
			// The tree is fetched before the mode switch, so it is requested even when the table
			// turns out to be null.
			KontrolleNavTreeModel t = data.GetChecklisteTree();

			switch (data.Modus)
			{
				case ErfGradCalcModus.Kontrolle:
					DataTable dtErfGradKO = data.GetIFS_Rating_KO();
					if (dtErfGradKO == null)
						return;

					// The Kontrollmodus default is 0 for Kontrolle and 1 for Zertifizierung. Every
					// row created later by getRatingRow through dt.NewRow picks up this value.
					setDefaultValues(dtErfGradKO, 0);
					decimal calcValue_KO = calcRating(data, dtErfGradKO, t, PK_Kontrolle);
					// The Kontrolle result goes to ErfGrad. The Zertifizierung branch writes
					// ErfGradZe instead, so one mode never overwrites the other's result.
					DrKontrolle.SetFieldI("ErfGrad", calcValue_KO, true);

					break;
				case ErfGradCalcModus.Zertifizierung:
					DataTable dtErfGradZE = data.GetIFS_Rating_ZE();
					if (dtErfGradZE == null)
						return;

					setDefaultValues(dtErfGradZE, 1);
					decimal calcValue_ZE = calcRating(data, dtErfGradZE, t, PK_Kontrolle);
					DrKontrolle.SetFieldI("ErfGradZe", calcValue_ZE, true);

					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sets the Kontrollmodus default, then gives every column that still has a DBNull default
		/// a typed zero default (int 0, decimal 0m, bool false). Rows created by getRatingRow only
		/// fill keys and flags, so this keeps their other numeric and flag columns at zero rather
		/// than DBNull. Columns of other types, such as Guid columns, keep a DBNull default.
		/// </summary>
		private void setDefaultValues(DataTable dt, int kontrollModus)
		{
			// The Kontrollmodus column must exist, because the name indexer returns null for a
			// missing column. It is set before the loop, so the loop's DBNull check skips it.
			dt.Columns["Kontrollmodus"].DefaultValue = kontrollModus;

			foreach (DataColumn col in dt.Columns)
			{
				// Only columns without an existing default are touched, so defaults already
				// defined on the table win.
				if (col.DefaultValue == DBNull.Value)
				{
					if (col.DataType == typeof(int))
					{
						col.DefaultValue = 0;
						continue;
					}

					if (col.DataType == typeof(decimal))
					{
						col.DefaultValue = 0m;
						continue;
					}

					if (col.DataType == typeof(bool))
					{
						col.DefaultValue = false;
						continue;
					}
				}
			}


		}


        /// <summary>
        /// Value key that identifies one rating row by Checkliste, Kontrolle, level,
        /// Produktkategorie and Verarbeitungsprodukt. Equality and hashing both use the
        /// concatenated text in key, so two keys built from the same five values always match.
        /// </summary>
        private struct IFSRatingKey
        {
            public readonly string key;
            public readonly Guid FK_Checkliste;
            public readonly Guid FK_Kontrolle;
            public readonly EbeneEnum Ebene;
            public readonly Guid FK_Produktkategorie;
            public readonly Guid FK_Verarbeitungsprodukt;
            private readonly int hc;

            public IFSRatingKey(Guid fk_Checkliste,
                            Guid fk_Kontrolle,
                            EbeneEnum ebene,
                            Guid fk_Produktkategorie,
                            Guid fk_Verarbeitungsprodukt)
            {

                FK_Checkliste = fk_Checkliste;
                FK_Kontrolle = fk_Kontrolle;
                Ebene = ebene;
                FK_Produktkategorie = fk_Produktkategorie;
                FK_Verarbeitungsprodukt = fk_Verarbeitungsprodukt;
                // Each Guid appends as 36 characters, and the level appends as its enum name (for
                // example "isStage") or as digits for an undefined value. Because the four Guids
                // have fixed width, the concatenation cannot make two different value sets
                // collide.
                StringBuilder sb = new StringBuilder();
                sb.Append(fk_Checkliste);
                sb.Append(fk_Kontrolle);
                sb.Append(ebene);
                sb.Append(fk_Produktkategorie);
                sb.Append(fk_Verarbeitungsprodukt);
                key = sb.ToString();


                // The hash is computed once here, because dictionary lookups in calcRating and
                // getRatingRow call GetHashCode repeatedly.
                hc = key.GetHashCode();
            }

            public override int GetHashCode()
            {
                return hc;
            }

            public override bool Equals(object obj)
            {
                // Compares only the key text. The public fields are never compared directly, but
                // they are fully reflected in that text.
                return obj != null && obj is IFSRatingKey && ((IFSRatingKey)obj).key == this.key;
            }

        }

        /// <summary>
        /// Level stored as an int in the Ebene column. getRatingRow is only called for the first
        /// four levels, so isCheckpunkt exists only on RatingRow objects and never gets a table
        /// row.
        /// </summary>
        private enum EbeneEnum
        {
            isStore = 1,
            isActivity = 2,
            isDeclination = 3,
            isStage = 4,
            isCheckpunkt = 5
        }
        /// <summary>
        /// Answer codes cast from FK_StKontrollErgebnis. AddStandard relies on A to D having rising
        /// values 6 to 9, so a larger value means a worse grade. Every other code is lower than A.
        /// </summary>
        private enum AntwortenEnum
        {
            Neutrale_Abweichung = -2,
            Nein = 1,
            offen = 2,
            N_R = 3,
            N_E = 4,
            E = 5,
            A = 6,
            B = 7,
            C = 8,
            D = 9,
        }

        /// <summary>
        /// In-memory node of the rating tree. Counters are filled at checkpoint level by
        /// ReadNavTreeNode and summed upward by Add. Score and Penalty are then recomputed at each
        /// level by the calc methods. StandardChildren holds the merged standard tree, keyed by
        /// GetStandardKey.
        /// </summary>
        private class RatingRow
        {
            public readonly EbeneEnum Ebene;
            public readonly string Code;
            public readonly Guid FK_Kontrolle;
            public readonly Guid FK_Checkliste;
            public readonly Guid FK_Stammdaten;
            public readonly Guid FK_Objekt;
            /// <summary>
            /// Direct children added through Add. Only calcActivityKategorie reads this list, to
            /// average the child penalties.
            /// </summary>
            public readonly List<RatingRow> Children = new List<RatingRow>();
            public readonly Dictionary<string, RatingRow> StandardChildren = new Dictionary<string, RatingRow>();
            public int Result_A;
            public int Result_B;
            public int Result_C;
            public int Result_D;
            public int Result_E;
            public int Result_NE;
            public int Result_NA;
            /// <summary>
            /// Distinct Kontrolle, Checkliste and Stammdaten keys of the D-graded alert and KO
            /// checkpoints. Alert and KO count every occurrence, while these lists count each key
            /// once. calcDeclination uses the distinct KO count for its penalty.
            /// </summary>
            private readonly List<string> Alert_Unique = new List<string>();
            private readonly List<string> KO_Unique = new List<string>();
            public int DirtySurface;
            public decimal SumDirtySurface;
            public int PastUsedBy;
            public decimal SumPastUsedBy;
            public int PastBestBefore;
            public decimal SumPastBestBefore;
            public int Alert;
            public int KO;
            public int TotalPoints;
            public decimal Penalty;
            public int TotalCount;
            public decimal Score;
            public decimal SumChildScore;
            public decimal StandardScore;
            public int ChildCount;

            /// <summary>
            /// A null node leaves Code null and all foreign keys at Guid.Empty.
            /// </summary>
            public RatingRow(EbeneEnum ebene, KontrolleNavTreeNode node)
            {
                this.Ebene = ebene;
                if (node != null)
                {
                    this.Code = node.Code;
                    FK_Kontrolle = node.FK_Kontrolle;
                    FK_Checkliste = node.FK_Checkliste;
                    FK_Stammdaten = node.FK_Stammdaten;
                    FK_Objekt = node.FK_Objekt;
                }
            }

            /// <summary>
            /// The activity level leaves out FK_Checkliste. Activities with the same Stammdaten
            /// under different checklists therefore merge into one standard activity. FK_Objekt is
            /// never part of the key, so at deeper levels nodes that differ only by object also
            /// merge.
            /// </summary>
            public string GetStandardKey()
            {
                if (Ebene == EbeneEnum.isActivity)
                {
                    return FK_Kontrolle.ToString() + FK_Stammdaten.ToString();
                }
                return FK_Kontrolle.ToString() + FK_Checkliste.ToString() + FK_Stammdaten.ToString();
            }

            /// <summary>
            /// Alert counts every call. The key is added to Alert_Unique only the first time it is
            /// seen.
            /// </summary>
            public void addAlert(KontrolleNavTreeNode node)
            {
                Alert++;
                string key = node.FK_Kontrolle.ToString() + node.FK_Checkliste.ToString() + node.FK_Stammdaten.ToString();
                if ((string.IsNullOrEmpty(key) == false) && (Alert_Unique.Contains(key) == false))
                {
                    Alert_Unique.Add(key);
                }
            }
            public void AddKo(KontrolleNavTreeNode node)
            {
                KO++;
                string key = node.FK_Kontrolle.ToString() + node.FK_Checkliste.ToString() + node.FK_Stammdaten.ToString();
                if ((string.IsNullOrEmpty(key) == false) && (KO_Unique.Contains(key) == false))
                {
                    KO_Unique.Add(key);
                }
            }

            public void AddCheckpunktRow(CheckpunktKat child)
            {
                this.Add(child);
            }
            /// <summary>
            /// Appends the child, adds all of its counters, Score and Penalty into this row, and
            /// increments ChildCount. The calc methods later overwrite Score and Penalty from these
            /// sums.
            /// </summary>
            public void Add(RatingRow child)
            {
                this.Children.Add(child);
                addValues(child, this);
                this.ChildCount++;
            }
            /// <summary>
            /// Adds child to the standard tree or merges it with the row already stored under the
            /// same key. Above checkpoint level, the existing row is returned so the caller keeps
            /// aggregating into it. At checkpoint level, the worse of the two checkpoints stays
            /// stored, and the passed child is always returned.
            /// </summary>
            public T AddStandard<T>(T child) where T : RatingRow
            {
                string standardKey = child.GetStandardKey();

                if (StandardChildren.ContainsKey(standardKey))
                {
                    RatingRow std = this.StandardChildren[standardKey];

                    switch (child.Ebene)
                    {
                        case EbeneEnum.isCheckpunkt:
                            CheckpunktKat c1 = child as CheckpunktKat;
                            CheckpunktKat c2 = std as CheckpunktKat;

                            bool neu_Child_is_schlechter = false;
                            // Only a new answer from A to D can count as worse. A new E, N_E, N_R
                            // or other code never replaces the stored checkpoint.
                            switch (c1.Antwort)
                            {
                                case AntwortenEnum.A:
                                case AntwortenEnum.B:
                                case AntwortenEnum.C:
                                case AntwortenEnum.D:
                                    // For example, stored C (8) and new D (9) gives 9 > 8, so D
                                    // replaces C. A new A (6) also replaces a stored E (5),
                                    // because E has the lower value.
                                    if (c1.Antwort > c2.Antwort)
                                    {
                                        neu_Child_is_schlechter = true;
                                    }
                                    else if ((c1.Antwort == c2.Antwort) && (c1.Antwort == AntwortenEnum.D))
                                    {
                                        // For two D answers, a new Alert beats a stored non-Alert,
                                        // and a new KO beats a stored non-Alert. A stored Alert is
                                        // never replaced by a D answer.
                                        if (c2.KriterienArt != c1.KriterienArt)
                                        {
                                            switch (c1.KriterienArt)
                                            {
                                                case KriterienArtEnum.Alert:
                                                    //Neu ist schlechter, wenn vorhanden ist: Kein-KO und Neu ist Alert
                                                    neu_Child_is_schlechter = true;
                                                    break;
                                                case KriterienArtEnum.KO:
                                                    //Neu ist schlechter, wenn vorhanden ist: Kein-KO, oder Kein-Alert und Neu ist KO
                                                    if (c2.KriterienArt != KriterienArtEnum.Alert)
                                                    {
                                                        neu_Child_is_schlechter = true;
                                                    }
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }


                            // After the swap, c2 is the stored checkpoint and c1 is the one being
                            // dropped.
                            if (neu_Child_is_schlechter)
                            {
                                //tauscht den vorhandenen und den neuen Checkpunkt
                                CheckpunktKat c3 = c2;
                                c2 = c1;
                                c1 = c3;

                                StandardChildren[standardKey] = c2;
                            }

                            // When the dropped checkpoint was answered E, its dirty-surface and
                            // date counters are carried into the stored one, so those findings
                            // still count in the standard tree.
                            if (c1.Antwort == AntwortenEnum.E)
                            {
                                c2.DirtySurface += c1.DirtySurface;
                                c2.SumDirtySurface += c1.SumDirtySurface;
                                c2.PastUsedBy += c1.PastUsedBy;
                                c2.SumPastUsedBy += c1.SumPastUsedBy;
                                c2.PastBestBefore += c1.PastBestBefore;
                                c2.SumPastBestBefore += c1.SumPastBestBefore;
                            }
                            return child;
                        default:
                            break;
                    }

                    // For non-checkpoint levels, the caller receives the existing row rather than
                    // its own new one, which is then discarded.
                    return std as T;
                }

                StandardChildren.Add(standardKey, child);
                return child;
            }


            /// <summary>
            /// Sums every counter from one row into another and merges the distinct alert and KO
            /// keys without duplicates. from.Score is added to both Score and SumChildScore, so
            /// SumChildScore always holds the sum of the direct children's scores.
            /// </summary>
            private void addValues(RatingRow from, RatingRow to)
            {

                to.Result_A += from.Result_A;
                to.Result_B += from.Result_B;
                to.Result_C += from.Result_C;
                to.Result_D += from.Result_D;
                to.Result_E += from.Result_E;
                to.Result_NE += from.Result_NE;
                to.Result_NA += from.Result_NA;
                to.DirtySurface += from.DirtySurface;
                to.SumDirtySurface += from.SumDirtySurface;
                to.PastUsedBy += from.PastUsedBy;
                to.SumPastUsedBy += from.SumPastUsedBy;
                to.PastBestBefore += from.PastBestBefore;
                to.SumPastBestBefore += from.SumPastBestBefore;
                to.KO += from.KO;
                to.Alert += from.Alert;
                for (int i = 0; i < from.Alert_Unique.Count; i++)
                {
                    if (to.Alert_Unique.Contains(from.Alert_Unique[i]) == false)
                    {
                        to.Alert_Unique.Add(from.Alert_Unique[i]);
                    }
                }
                for (int i = 0; i < from.KO_Unique.Count; i++)
                {
                    if (to.KO_Unique.Contains(from.KO_Unique[i]) == false)
                    {
                        to.KO_Unique.Add(from.KO_Unique[i]);
                    }
                }
                to.TotalPoints += from.TotalPoints;
                to.Penalty += from.Penalty;
                to.TotalCount += from.TotalCount;
                to.Score += from.Score;
                to.SumChildScore += from.Score;
            }



            /// <summary>
            /// Stage rows compute nothing of their own. Their summed counters are scored one level
            /// up in calcDeclination.
            /// </summary>
            public void calcStage()
            {
                //Hier nichts, weil sind Leafs -> werden in calcDeclination berechnet
            }
            /// <summary>
            /// Converts the summed points into a 0 to 100 percentage, treating 20 points per
            /// counted question as full marks, then subtracts the penalties.
            /// </summary>
            public void calcDeclination()
            {
                //Total checks without N/A, but with Alert/KO
                //Condition: No Alert
                //1 Countable Question

                Score = 0;

                decimal score = 0;
                // Example: 4 counted questions with 70 points gives 100·70/80 = 87.5. A
                // SumDirtySurface of 1 (10 points) plus one distinct KO (25 points) gives a
                // penalty of 35, so the score is 52.5.
                if ((TotalCount > 0) && (Alert == 0))
                {
                    //Decimal Malus für Dirty surface: 10 Punkte weniger pro Vorkommen.
                    Penalty = (SumDirtySurface * 10);
                    //Decimal Malus pro question for past used by 3 Punkte weniger pro Vorkommen.
                    Penalty += (SumPastUsedBy * 3);
                    //Decimal Malus pro question for past best before 1 Punkt weniger pro Vorkommen.
                    Penalty += (SumPastBestBefore * 1);
                    //KO Malus 25 pro KO
                    Penalty += (KO_Unique.Count * (25));

                    // TotalCount > 0 is checked first, so the division never sees zero.
                    score = 100m * TotalPoints / (TotalCount * 20m) - Penalty;

                }
                else if (Alert > 0)
                {
                    // Any alert fixes the penalty at 100 and leaves the score at 0. With no
                    // counted question and no alert, the score is 0 and the penalty keeps the sum
                    // taken from the children.
                    Penalty = 100;
                }

                // Negative results are clamped to 0, so heavy penalties cannot push a score below
                // zero.
                if (score < 0)
                {
                    Score = 0;
                }
                else
                {
                    Score = score;
                }
            }

            /// <summary>
            /// Replaces the summed Score and Penalty with the averages over direct children.
            /// calcRating calls this after each new child, so the values are running averages. With
            /// no children, the summed values stay as they are.
            /// </summary>
            public void calcActivityKategorie()
            {
                if (ChildCount > 0)
                {
                    Score = SumChildScore / ChildCount;
                    decimal sumChildPenalty = 0;
                    foreach (RatingRow child in Children)
                    {
                        sumChildPenalty += child.Penalty;
                    }
                    Penalty = sumChildPenalty / ChildCount;
                }
            }

            /// <summary>
            /// Copies all counters, the distinct alert and KO counts, and the rounded Score,
            /// Penalty and StandardScore into the table row. Del is set to false, which clears the
            /// mark calcRating put on every existing row. Rows never written keep Del true.
            /// </summary>
            public void WriteToDataRow(DataRow dr, string bez)
            {
                // BeginEdit and EndEdit wrap all the column assignments as one edit of the row.
                dr.BeginEdit();

                if (dr.Table.Columns.Contains("Bezeichnung"))
                    dr["Bezeichnung"] = bez;
                dr["Del"] = false;

                dr["Result_A"] = Result_A;
                dr["Result_B"] = Result_B;
                dr["Result_C"] = Result_C;
                dr["Result_D"] = Result_D;
                dr["Result_E"] = Result_E;
                dr["Result_NE"] = Result_NE;
                dr["Result_NA"] = Result_NA;

                dr["KO"] = KO;
                dr["KO_Unique"] = KO_Unique.Count;
                dr["Alert"] = Alert;
                dr["Alert_Unique"] = Alert_Unique.Count;

                dr["DirtySurface"] = DirtySurface;
                dr["SumDirtySurface"] = SumDirtySurface;
                dr["PastUsedBy"] = PastUsedBy;
                dr["SumPastUsedBy"] = SumPastUsedBy;
                dr["PastBestBefore"] = PastBestBefore;
                dr["SumPastBestBefore"] = SumPastBestBefore;

                dr["TotalPoints"] = TotalPoints;
                // decimal.Round with a digit count rounds midpoints to even, so 12.345 becomes
                // 12.34.
                dr["Penalty"] = decimal.Round(Penalty, 2);
                dr["TotalCount"] = TotalCount;
                dr["StandardScore"] = decimal.Round(StandardScore, 2);
                dr["Score"] = decimal.Round(Score, 2);

                dr.EndEdit();
            }
        }
        /// <summary>
        /// Store-level row. Activities maps FK_Stammdaten to the activity row, so tree nodes
        /// sharing a Stammdaten share one activity.
        /// </summary>
        private class LeitfadenKat : RatingRow
        {
            public readonly Dictionary<Guid, ActivityKategorie> Activities = new Dictionary<Guid, ActivityKategorie>();
            public LeitfadenKat(KontrolleNavTreeNode node) : base(EbeneEnum.isStore, node)
            {

            }

            /// <summary>
            /// Children added to the store are declination rows, so the first average is taken over
            /// declinations. Penalty holds the summed child penalties from Add and becomes their
            /// mean.
            /// </summary>
            public void calcLeitfaden()
            {
                if (ChildCount > 0)
                {
                    Score = SumChildScore / ChildCount;


                    int ChildCountStandard = 0;
                    decimal sumChildScore_Standard = 0;
                    foreach (ActivityKategorie activityKategorie in Activities.Values)
                    {
                        // The store score is recomputed as the average over activities that have
                        // an object and at least one counted question. If any exist, this replaces
                        // the plain average set just above. Penalty is still averaged over all children.
                        if ((activityKategorie.FK_Objekt != Guid.Empty) && (activityKategorie.TotalCount > 0))
                        {
                            sumChildScore_Standard += activityKategorie.Score;
                            ChildCountStandard++;
                        }
                    }
                    if (ChildCountStandard > 0)
                    {
                        Score = sumChildScore_Standard / ChildCountStandard;
                    }


                    Penalty = Penalty / ChildCount;


                }
            }
        }
        /// <summary>
        /// Leaf row for one answered checkpoint. Its answer and criterion type drive its counters
        /// and are used when AddStandard compares two checkpoints.
        /// </summary>
        private class CheckpunktKat : RatingRow
        {
            public KriterienArtEnum KriterienArt;
            public AntwortenEnum Antwort;

            public CheckpunktKat(KontrolleNavTreeNode node) : base(EbeneEnum.isCheckpunkt, node)
            {
            }

            /// <summary>
            /// Tallies one answer into this row. Every code except N_R, N_E, A to E adds nothing to
            /// the Result counters. Only A to D count as questions and earn points. Example: a D on
            /// a KO criterion with no numeric value gives Result_D 1, TotalCount 1, the D points
            /// and KO 1.
            /// </summary>
            public void ReadNavTreeNode(KontrolleNavTreeNode nodeCP)
            {
                KriterienArtEnum kriterienArt = (KriterienArtEnum)nodeCP.FK_Kriterien;
                AntwortenEnum antwort = (AntwortenEnum)nodeCP.FK_StKontrollErgebnis;

                this.KriterienArt = kriterienArt;
                this.Antwort = antwort;


                switch (antwort)
                {
                    case AntwortenEnum.N_R:
                        Result_NA++;
                        break;
                    case AntwortenEnum.N_E:
                        Result_NE++;
                        break;
                    case AntwortenEnum.A:
                        Result_A++;
                        break;
                    case AntwortenEnum.B:
                        Result_B++;
                        break;
                    case AntwortenEnum.C:
                        Result_C++;
                        break;
                    case AntwortenEnum.D:
                        Result_D++;
                        break;
                    case AntwortenEnum.E:
                        Result_E++;
                        break;
                    default:
                        break;
                }

                // A missing numeric value counts as 0. The deviation counters only increase for
                // non-zero values.
                decimal calcValue = nodeCP.ValueNumeric ?? 0;
                switch (kriterienArt)
                {
                    case KriterienArtEnum.Dirty_surface:
                        if (calcValue != 0)
                        {
                            this.DirtySurface++;
                            this.SumDirtySurface += calcValue;
                        }
                        break;
                    case KriterienArtEnum.Past_use_by_date:
                        if (calcValue != 0)
                        {
                            this.PastUsedBy++;
                            this.SumPastUsedBy += calcValue;
                        }
                        break;
                    case KriterienArtEnum.Past_best_before_date:
                        if (calcValue != 0)
                        {
                            this.PastBestBefore++;
                            this.SumPastBestBefore += calcValue;
                        }
                        break;
                    default:
                        break;
                }

                switch (antwort)
                {
                    case AntwortenEnum.A:
                    case AntwortenEnum.B:
                    case AntwortenEnum.C:
                    case AntwortenEnum.D:

                        this.TotalCount++;


                        // The points come from the node's own answer list, looked up by the answer
                        // code. If no answer entry is found, the question still counts but earns 0
                        // points, which lowers the percentage.
                        KontrolleChecklisteAntwort antwortPunkte = nodeCP.Antworten.getAntwort((int)antwort);
                        if (antwortPunkte != null)
                        {
                            this.TotalPoints += (int)antwortPunkte.Value;
                        }


                        switch (kriterienArt)
                        {
                            case KriterienArtEnum.Alert:
                                // Alert and KO are recorded only for a D answer on the matching
                                // criterion type.
                                if (antwort == AntwortenEnum.D)
                                {
                                    this.addAlert(nodeCP);
                                }
                                break;
                            case KriterienArtEnum.KO:
                                if (antwort == AntwortenEnum.D)
                                {
                                    this.AddKo(nodeCP);
                                }
                                break;
                            default:
                                break;
                        }

                        break;
                    default:
                        break;
                }

            }
        }
        /// <summary>
        /// Activity-level row that keeps its table row, so later nodes with the same FK_Stammdaten
        /// reuse it instead of looking it up again.
        /// </summary>
        private class ActivityKategorie : RatingRow
        {
            public DataRow Row
            {
                get;
                private set;
            }


            public ActivityKategorie(KontrolleNavTreeNode node, DataRow row) : base(EbeneEnum.isActivity, node) {
                this.Row = row;
            }

        }




        /// <summary>
        /// Rebuilds the whole rating table for the Kontrolle from the tree and returns the score of
        /// the last matching store node, or 0 if none matches. Existing rows are marked Del, found
        /// again by key and reused. New rows are created only for keys not yet present. Rows left
        /// untouched stay marked Del.
        /// </summary>
        private decimal calcRating(IErfGradBerechnValues data, DataTable dtErfGrad, KontrolleNavTreeModel tree, Guid pk_Kontrolle)
        {




            // BeginLoadData switches off notifications, index upkeep and constraint checks while
            // many rows are edited. EndLoadData at the end turns them back on.
            dtErfGrad.BeginLoadData();



            var rows = dtErfGrad.Select();
            var dic = new Dictionary<IFSRatingKey, DataRow>();
            for (int i = 0; i < rows.Length; i++)
            {
                // Every existing row starts as deleted. WriteToDataRow resets the flag only on
                // rows still backed by the tree.
                rows[i].SetFieldI("Del", true, false);
                Guid FK_Checkliste = rows[i].FieldI<Guid>("FK_Checkliste");
                Guid FK_Kontrolle = rows[i].FieldI<Guid>("fk_Kontrolle");
                EbeneEnum ebene = (EbeneEnum)rows[i].FieldI<int>("Ebene");
                Guid FK_Produktkategorie = rows[i].FieldI<Guid>("fk_Produktkategorie");
                Guid FK_Verarbeitungsprodukt = rows[i].FieldI<Guid>("FK_Verarbeitungsprodukt");

                IFSRatingKey key = new IFSRatingKey(FK_Checkliste, FK_Kontrolle, ebene, FK_Produktkategorie, FK_Verarbeitungsprodukt);
                // Using the indexer means that when two rows share a key, the later row wins and
                // the earlier one stays marked Del.
                dic[key] = rows[i];
            }




            KontrolleNavTreeNode nodeLeitfaden = tree.Root;
            decimal result = 0;


            // One counter spans the whole walk, so Sort follows the order in which getRatingRow is
            // reached.
            int sort = 0;
            for (int i = 0; i < nodeLeitfaden.Count; i++)
            {
                KontrolleNavTreeNode nodeActivityKategorie_Prev = nodeLeitfaden[i];
                // Only root children belonging to this Kontrolle are rated.
                if (nodeActivityKategorie_Prev.FK_Kontrolle != pk_Kontrolle)
                    continue;

                //################################################################################################
                //Store- Total An diesem knoten muss erfGrad reingeschrieben werden

                DataRow cursor_row_Activity1 = getRatingRow(pk_Kontrolle, dtErfGrad, dic, nodeActivityKategorie_Prev.FK_Checkliste, nodeActivityKategorie_Prev.FK_Kontrolle, EbeneEnum.isStore, Guid.Empty, Guid.Empty, sort++);




                // Two store objects are kept. row_Standardleitfaden holds the actual tree, and
                // row_GesamtStandardKategorie holds the merged standard tree built by AddStandard.
                var row_Standardleitfaden = new LeitfadenKat(nodeActivityKategorie_Prev);
                var row_GesamtStandardKategorie = new LeitfadenKat(nodeActivityKategorie_Prev);

                Guid PK_Leitfaden_Step1 = cursor_row_Activity1.FieldI<Guid>("PK_IFS_Rating", new Guid());


                //################################################################################################
                //Lese alle Activities / ProdukKategorien von E-Cert ein
                for (int ii = 0; ii < nodeActivityKategorie_Prev.Count; ii++)
                {
                    KontrolleNavTreeNode nodeActivity = nodeActivityKategorie_Prev[ii];

                    ActivityKategorie row_Activity;
                    DataRow cursor_row_Activity;
                    // The first node with a given FK_Stammdaten creates both activity objects and
                    // gets or creates their table row. Later nodes with that Stammdaten reuse
                    // them.
                    if (row_Standardleitfaden.Activities.ContainsKey(nodeActivity.FK_Stammdaten) == false)
                    {
                        cursor_row_Activity = getRatingRow(PK_Leitfaden_Step1, dtErfGrad, dic, Guid.Empty, nodeActivity.FK_Kontrolle, EbeneEnum.isActivity, nodeActivity.FK_Stammdaten, Guid.Empty, sort++);
                        // getRatingRow returns null when an activity has no Stammdaten key to
                        // create a row from. Such a node is then skipped along with everything
                        // below it.
                        if (cursor_row_Activity == null)
                        {
                            continue;
                        }

                        row_Activity = new ActivityKategorie(nodeActivity, cursor_row_Activity);
                        row_Standardleitfaden.Activities.Add(nodeActivity.FK_Stammdaten, row_Activity);

                        ActivityKategorie std_Activity = new ActivityKategorie(nodeActivity, cursor_row_Activity);
                        row_GesamtStandardKategorie.Activities.Add(nodeActivity.FK_Stammdaten, std_Activity);
                    }
                    else
                    {
                        row_Activity = row_Standardleitfaden.Activities[nodeActivity.FK_Stammdaten];
                        cursor_row_Activity = row_Activity.Row;
                    }


                    ActivityKategorie std_Activitiy = row_GesamtStandardKategorie.Activities[nodeActivity.FK_Stammdaten];

                    Guid PK_Leitfaden_Step2 = cursor_row_Activity.FieldI<Guid>("PK_IFS_Rating", new Guid());




                    //##########################################################################################################
                    //Ebene --> Produkt-Kategorie(FLAG)
                    DataRow cursor_row_Kriterium = getRatingRow(PK_Leitfaden_Step2, dtErfGrad, dic, nodeActivity.FK_Checkliste, nodeActivity.FK_Kontrolle, EbeneEnum.isDeclination, nodeActivity.FK_Stammdaten, nodeActivity.FK_Objekt, sort++);


                    RatingRow row_Kriterium = new RatingRow(EbeneEnum.isDeclination, nodeActivity);

                    // Registers a standard declination under the activity. If the key already
                    // exists, the stored row is returned and used from here on.
                    RatingRow std_Kriterium = std_Activitiy.AddStandard<RatingRow>(new RatingRow(EbeneEnum.isDeclination, nodeActivity));

                    Guid PK_Leitfaden_Step3 = cursor_row_Kriterium.FieldI<Guid>("PK_IFS_Rating", new Guid());







                    for (int iii = 0; iii < nodeActivity.Count; iii++)
                    {
                        KontrolleNavTreeNode nodeProdukt = nodeActivity[iii];


                        // Product nodes without an object are skipped, and no stage row is created
                        // for them.
                        if (nodeProdukt.FK_Objekt == Guid.Empty)
                            continue;

                        //##########################################################################################################
                        //Ebene --> Produkt
                        var cursor_row_Produkt = getRatingRow(PK_Leitfaden_Step3, dtErfGrad, dic, nodeProdukt.FK_Checkliste, nodeProdukt.FK_Kontrolle, EbeneEnum.isStage, nodeProdukt.FK_Stammdaten, nodeProdukt.FK_Objekt, sort++);



                        var row_Produkt = new RatingRow(EbeneEnum.isStage, nodeProdukt);
                        var std_Produkt = std_Kriterium.AddStandard<RatingRow>(new RatingRow(EbeneEnum.isStage, nodeProdukt));



                        //##########################################################################################################
                        //Item/Frage (Krieterium)
                        for (int iiii = 0; iiii < nodeProdukt.Count; iiii++)
                        {
                            KontrolleNavTreeNode nodeKriterium = nodeProdukt[iiii];
                            if (nodeKriterium.FK_Objekt == Guid.Empty)
                                continue;

                            // Only checkpoint nodes that have an object are rated. Other node
                            // types under a product are ignored.
                            if (nodeKriterium.KnotenTyp != LeitfadenKnotenType.Checkpunkt)
                                continue;

                            var row_ChkPkt = new CheckpunktKat(nodeKriterium);
                            row_ChkPkt.ReadNavTreeNode(nodeKriterium);




                            // The actual product sums the checkpoint's counters before AddStandard
                            // runs. AddStandard may later add a dropped E checkpoint's counters
                            // into this same instance, and those additions must not reach the
                            // actual total.
                            row_Produkt.AddCheckpunktRow(row_ChkPkt);

                            std_Produkt.AddStandard<CheckpunktKat>(row_ChkPkt);
                        }

                        // A product with no counted question is not written to the table and is
                        // not added to the declination. Its row keeps Del true.
                        if (row_Produkt.TotalCount > 0)
                        {
                            row_Produkt.calcStage();
                            row_Produkt.WriteToDataRow(cursor_row_Produkt, nodeProdukt.KontrolleTree_Caption);
                            row_Kriterium.Add(row_Produkt);
                        }
                    }

                    if (row_Kriterium.ChildCount > 0)
                    {
                        row_Kriterium.calcDeclination();
                        // The declination row is written after calcDeclination, so it holds the
                        // final score and penalty.
                        row_Kriterium.WriteToDataRow(cursor_row_Kriterium, nodeActivity.KontrolleTree_Caption);

                        // The declination score is also stored on the activity tree node.
                        nodeActivity.ErfGrad = row_Kriterium.Score;

                        row_Activity.Add(row_Kriterium);
                        row_Activity.calcActivityKategorie();
                        // The declination is added to both its activity and the store. The store
                        // therefore averages over declinations, not activities, until
                        // calcLeitfaden substitutes the activity average.
                        row_Standardleitfaden.Add(row_Kriterium);


                        // The activity row is rewritten after each added declination, so it ends
                        // up holding the averages over all of them.
                        row_Activity.WriteToDataRow(cursor_row_Activity, nodeActivity.CheckListe_Bezeichnung);
                    }
                }

                row_Standardleitfaden.calcLeitfaden();


                // Scores the standard tree bottom-up. The loop variables std_Produkt,
                // std_Checkpunkt and std_Child hold the declination, stage and checkpoint levels
                // in turn, and each uses the same rules as the actual pass.
                foreach (ActivityKategorie std_Activity in row_GesamtStandardKategorie.Activities.Values)
                {
                    foreach (RatingRow std_Produkt in std_Activity.StandardChildren.Values)
                    {
                        foreach (RatingRow std_Checkpunkt in std_Produkt.StandardChildren.Values)
                        {
                            foreach (RatingRow std_Child in std_Checkpunkt.StandardChildren.Values)
                            {
                                CheckpunktKat std_cp = std_Child as CheckpunktKat;
                                std_Checkpunkt.AddCheckpunktRow(std_cp);
                            }

                            if (std_Checkpunkt.TotalCount > 0)
                            {
                                std_Checkpunkt.calcStage();
                                std_Produkt.Add(std_Checkpunkt);
                            }
                        }

                        if (std_Produkt.ChildCount > 0)
                        {
                            std_Produkt.calcDeclination();
                            std_Activity.Add(std_Produkt);
                            std_Activity.calcActivityKategorie();

                            // When the actual activity's StandardScore differs from the standard
                            // activity's score, the standard score is written into the activity
                            // row's StandardScore column. getRatingRow finds the existing row and
                            // re-stamps its parent link and Sort.
                            if (row_Standardleitfaden.Activities[std_Activity.FK_Stammdaten].StandardScore != std_Activity.Score)
                            {
                                row_Standardleitfaden.Activities[std_Activity.FK_Stammdaten].StandardScore = row_Standardleitfaden.Score;

                                DataRow cursor_row_Activity = getRatingRow(PK_Leitfaden_Step1, dtErfGrad, dic, Guid.Empty, std_Activity.FK_Kontrolle, EbeneEnum.isActivity, std_Activity.FK_Stammdaten, Guid.Empty, sort++);
                                cursor_row_Activity["StandardScore"] = std_Activity.Score;
                            }

                            row_GesamtStandardKategorie.Add(std_Produkt);
                        }
                    }
                }
                row_GesamtStandardKategorie.calcLeitfaden();
                // The merged tree's store score becomes the StandardScore written with the actual
                // store row.
                row_Standardleitfaden.StandardScore = row_GesamtStandardKategorie.Score;
                row_Standardleitfaden.WriteToDataRow(cursor_row_Activity1, nodeActivityKategorie_Prev.KontrollCheckliste_Text);

                nodeActivityKategorie_Prev.ErfGrad = row_Standardleitfaden.Score;
                // With several matching store nodes, each overwrites result, so the last one is
                // returned.
                result = row_Standardleitfaden.Score;
            }

            dtErfGrad.EndLoadData();

            return result;
        }


        /// <summary>
        /// Returns the row for the given key, creating and registering it if it is missing. Every
        /// call, for new and reused rows, sets the parent link and Sort. Creating a missing
        /// activity row needs a non-empty Produktkategorie key; otherwise null is returned and no
        /// row is added.
        /// </summary>
        private DataRow getRatingRow(Guid fk_Vorgaenger, DataTable dt, Dictionary<IFSRatingKey, DataRow> dictRating, Guid fk_Checkliste, Guid fk_Kontrolle, EbeneEnum ebene, Guid fk_Produktkategorie, Guid fk_Verarbeitungsprodukt, int sort)
        {

            //###################################################################################

            IFSRatingKey key = new IFSRatingKey(fk_Checkliste, fk_Kontrolle, ebene, fk_Produktkategorie, fk_Verarbeitungsprodukt);

            //###################################################################################

            DataRow dataRow = null;
            // Rows found here come from the table scan in calcRating or from earlier calls in the
            // same pass.
            if (dictRating.ContainsKey(key))
            {
                dataRow = dictRating[key];
            }
            else
            {
                //Dev-Bug filtering
                if (ebene == EbeneEnum.isActivity)
                {
                    if (key.FK_Produktkategorie == Guid.Empty)
                    {
                        return null;
                    }
                }

                dataRow = dt.NewRow();
                // A new row gets a fresh primary key. Callers read it back as the parent link for
                // the next level down.
                dataRow["PK_IFS_Rating"] = GuidEx.NewCombGuid();
                dataRow["FK_Kontrolle"] = key.FK_Kontrolle;
                dataRow["Ebene"] = (int)key.Ebene;
                // Empty Guids are not written, so those columns keep the column default.
                if (key.FK_Checkliste != Guid.Empty)
                {
                    dataRow["FK_Checkliste"] = key.FK_Checkliste;
                }
                if (key.FK_Produktkategorie != Guid.Empty)
                {
                    dataRow["FK_Produktkategorie"] = key.FK_Produktkategorie; //Produktkategorie/Activity
                }
                if (key.FK_Verarbeitungsprodukt != Guid.Empty)
                {
                    dataRow["FK_Verarbeitungsprodukt"] = key.FK_Verarbeitungsprodukt; //Produkt
                }

                // Each level sets its own flag column. isCheckpunkt has no case because no rows
                // are requested for that level.
                switch (ebene)
                {
                    case EbeneEnum.isStore:
                        dataRow["isStore"] = true;
                        break;
                    case EbeneEnum.isActivity:
                        dataRow["isActivity"] = true;
                        break;
                    case EbeneEnum.isDeclination:
                        dataRow["isDeclination"] = true;
                        break;
                    case EbeneEnum.isStage:
                        dataRow["isStage"] = true;
                        break;
                }

                dt.Rows.Add(dataRow);
                // Registering the new row in the dictionary lets later calls with the same key
                // reuse it instead of adding a duplicate.
                dictRating.Add(key, dataRow);
            }
            // Written on every call. A reused row is moved under the parent given by the current
            // walk and gets the current Sort position.
            dataRow["FK_IFS_RatingPrev"] = fk_Vorgaenger;
            dataRow["Sort"] = sort;

            return dataRow;
        }
    }
}
