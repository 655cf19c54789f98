/*
 * Builds a tree of Syrivo_Score rows for one inspection from the checklist navigation tree and
 * returns the top-level score. data.Modus chooses the score table (KO or ZE), its Kontrollmodus
 * default and the control column (ErfGrad or ErfGradZe) that receives the rating. calcRating flags
 * every existing row Del, then walks the Leitfaden, Ebene 1, Ebene 2 and Ebene 3 nodes and reuses
 * or creates a row for each through getRatingRow. Checkpoint answers feed RatingRow objects whose
 * totals roll upward through Add. Scores are computed bottom-up and written back, which clears Del
 * on each visited row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Checkliste;

namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
	/// <summary>
	/// Syrivo DecisionMaking in eCert: Erfüllungsgrade
	/// </summary>
	internal class Syrivo_Score : ErfuellungsGradCalcBase, IErfuellungsGradCalc
	{
		public Syrivo_Score(System.Data.DataRow drKontrolle, IErfGradBerechnValues data)
			: base(drKontrolle, data)
		{
			// Only Kontrolle and Zertifizierung register tables; in any other mode none are
			// registered and Berechnen does nothing.
			switch (data.Modus)
			{
				case ErfGradCalcModus.Kontrolle:
					dataTables.Add(new Tuple<string, string>("Syrivo_Score_KO", "Syrivo_Score"));
					dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
					break;
				case ErfGradCalcModus.Zertifizierung:
					dataTables.Add(new Tuple<string, string>("Syrivo_Score_ZE", "Syrivo_Score"));
					dataTables.Add(new Tuple<string, string>("Kontrolle", "KontrolleErfGrad"));
					break;
			}
		}

		/// <summary>
		/// Berechnen
		/// Modus Kontrolle
		///		- Syrivo_Score_KO
		///		- Kontrolle
		///	Modus Zertifizierung
		///		- Syrivo_Score_ZE
		///		- Kontrolle
		/// </summary>
		public void Berechnen(IErfGradBerechnValues data)
		{
			var tree = data.GetChecklisteTree();
			switch (data.Modus)
			{
				case ErfGradCalcModus.Kontrolle:
					{
						var dt = data.GetSyrivo_Score_KO();
						// Without a score table the control row is not changed.
						if (dt == null) return;

						// New KO rows get Kontrollmodus 0, ZE rows 1, through the column default
						// that NewRow applies in getRatingRow.
						setDefaultValues(dt, 0);
						var rating = calcRating(data, dt, tree, PK_Kontrolle);
						DrKontrolle.SetFieldI("ErfGrad", (object)rating, true);
					}
					break;
				case ErfGradCalcModus.Zertifizierung:
					{
						var dt = data.GetSyrivo_Score_ZE();
						if (dt == null) return;

						setDefaultValues(dt, 1);
						var rating = calcRating(data, dt, tree, PK_Kontrolle);
						DrKontrolle.SetFieldI("ErfGradZe", (object)rating, true);
					}
					break;
			}
		}

		private void setDefaultValues(System.Data.DataTable dt, int kontrollModus)
		{
			// Set before the loop, so Kontrollmodus no longer counts as lacking a default and
			// keeps this value.
			dt.Columns["Kontrollmodus"].DefaultValue = kontrollModus;
			foreach (System.Data.DataColumn dc in dt.Columns)
			{
				// Only int, decimal and bool columns without a default get 0 or false; string,
				// Guid and DateTime columns stay DBNull.
				if (dc.DefaultValue == DBNull.Value)
				{
					if (dc.DataType == typeof(int)) dc.DefaultValue = 0;
					else if (dc.DataType == typeof(decimal)) dc.DefaultValue = Decimal.Zero;
					else if (dc.DataType == typeof(bool)) dc.DefaultValue = false;
					else if (dc.DataType == typeof(string) || dc.DataType == typeof(Guid)) { }
					else if (dc.DataType == typeof(DateTime)) { }
				}
			}
		}

		private decimal calcRating(IErfGradBerechnValues data, System.Data.DataTable dtErfGrad, KontrolleNavTreeModel tree, Guid pk_Kontrolle)
		{
			// BeginLoadData suspends notifications, index upkeep and constraints during the bulk
			// edits until EndLoadData below.
			dtErfGrad.BeginLoadData();
			var rows = dtErfGrad.Select();
			var dictRating = new Dictionary<SyrivoScoreKey, DataRow>();
			for (int r = 0; r < rows.Length; r++)
			{
				var row = rows[r];
				// Rows start flagged Del, and WriteToDataRow clears the flag, so rows the walk
				// below never reaches, such as those under hidden or childless nodes, stay
				// flagged.
				row.SetFieldI("Del", (object)true, false);
				var fkCheckliste = row.FieldI<Guid>("FK_Checkliste", Guid.Empty);
				var fkKontrolle = row.FieldI<Guid>("fk_Kontrolle", Guid.Empty);
				var ebene = (EbeneEnum)row.FieldI<int>("Ebene", 0);
				// If two rows share a key, the later one wins the dictionary slot and the earlier
				// one stays flagged.
				dictRating[new SyrivoScoreKey(fkCheckliste, fkKontrolle, ebene)] = rows[r];
			}

			var root = tree.Root;
			// The rating is taken from the guideline score of this inspection.
			decimal rating = 0;
			int sort = 0;
			for (int l = 0; l < root.Count; l++)
			{
				// Only root nodes of this inspection are rated; if several match, the last one's
				// score is returned.
				if (root[l].FK_Kontrolle != pk_Kontrolle) continue;

				var leitfadenNode = root[l];
				// The Leitfaden row's parent link is the inspection key itself; sort grows in walk
				// order, giving depth-first numbering of visited nodes.
				var drLeitfaden = getRatingRow(pk_Kontrolle, dtErfGrad, dictRating, leitfadenNode.FK_Checkliste, leitfadenNode.FK_Kontrolle, EbeneEnum.isKunde, sort++);
				var leitfaden = new LeitfadenKat(leitfadenNode);
				var pkLeitfaden = drLeitfaden.FieldI<Guid>("PK_Syrivo_Score", default(Guid));

				for (int e1 = 0; e1 < leitfadenNode.Count; e1++)
				{
					var ebene1Node = leitfadenNode[e1];
					if (ebene1Node.Hidden || ebene1Node.Children.Count == 0) continue;

					Ebene1Kategorie ebene1;
					DataRow drEbene1;
					// Ebene 1 entries are cached per Leitfaden by FK_Checkliste, so nodes sharing
					// that key share one row, collect Ebene 3 children across them, and are
					// recalculated from all of them each time.
					if (leitfaden.Ebene1Items.ContainsKey(ebene1Node.FK_Checkliste))
					{
						ebene1 = leitfaden.Ebene1Items[ebene1Node.FK_Checkliste];
						drEbene1 = ebene1.Row;
					}
					else
					{
						drEbene1 = getRatingRow(pkLeitfaden, dtErfGrad, dictRating, ebene1Node.FK_Checkliste, ebene1Node.FK_Kontrolle, EbeneEnum.isEbene1, sort++);
						ebene1 = new Ebene1Kategorie(ebene1Node, drEbene1);
						leitfaden.Ebene1Items.Add(ebene1Node.FK_Checkliste, ebene1);
					}
					var pkEbene1 = drEbene1.FieldI<Guid>("PK_Syrivo_Score", default(Guid));

					for (int e2 = 0; e2 < ebene1Node.Count; e2++)
					{
						var ebene2Node = ebene1Node[e2];
						if (ebene2Node.Hidden || ebene2Node.Children.Count == 0) continue;

						var drEbene2 = getRatingRow(pkEbene1, dtErfGrad, dictRating, ebene2Node.FK_Checkliste, ebene2Node.FK_Kontrolle, EbeneEnum.isEbene2, sort++);
						var ebene2 = new RatingRow(EbeneEnum.isEbene2, ebene2Node);
						var pkEbene2 = drEbene2.FieldI<Guid>("PK_Syrivo_Score", default(Guid));

						for (int e3 = 0; e3 < ebene2Node.Count; e3++)
						{
							var ebene3Node = ebene2Node[e3];
							if (ebene3Node.Hidden || ebene3Node.Children.Count == 0) continue;

							var drEbene3 = getRatingRow(pkEbene2, dtErfGrad, dictRating, ebene3Node.FK_Checkliste, ebene3Node.FK_Kontrolle, EbeneEnum.isEbene3, sort++);
							var ebene3 = new RatingRow(EbeneEnum.isEbene3, ebene3Node);
							for (int cp = 0; cp < ebene3Node.Count; cp++)
							{
								var cpNode = ebene3Node[cp];
								if (cpNode.KnotenTyp == LeitfadenKnotenType.Checkpunkt)
								{
									var checkpunkt = new CheckpunktKat(cpNode);
									checkpunkt.ReadNavTreeNode(cpNode);
									ebene3.AddCheckpunktRow(checkpunkt);
								}
							}
							// calcebene3 must run before the three Add calls, because Add copies
							// the child's current Score and totals into each parent.
							ebene3.calcebene3();
							ebene3.WriteToDataRow(drEbene3, ebene3Node.KontrolleTree_Caption);
							leitfaden.Add(ebene3);
							// Ebene 3 groups are added straight to the Leitfaden and Ebene 1
							// objects, so their averages are taken over Ebene 3 groups, not over
							// Ebene 2 scores.
							ebene1.Add(ebene3);
							ebene2.Add(ebene3);
						}
						ebene2.calcebene2();
						ebene2.WriteToDataRow(drEbene2, ebene2Node.Checkliste_Text);
					}
					ebene1.calcEbene1Kategorie();
					ebene1.WriteToDataRow(drEbene1, ebene1Node.Checkliste_Text);
				}
				leitfaden.calcLeitfaden();
				rating = leitfaden.Score;
				leitfaden.WriteToDataRow(drLeitfaden, leitfadenNode.Checkliste_Text);
			}
			dtErfGrad.EndLoadData();
			return rating;
		}

		/// <summary>
		/// Reuses the row for the key, or creates one with a new comb GUID, level flag and, when
		/// non-empty, FK_Checkliste, adding it to both table and dictionary. Parent link and Sort
		/// are overwritten on every call.
		/// </summary>
		private DataRow getRatingRow(Guid fk_Vorgaenger, System.Data.DataTable dt, Dictionary<SyrivoScoreKey, DataRow> dictRating, Guid fk_Checkliste, Guid fk_Kontrolle, EbeneEnum ebene, int sort)
		{
			var key = new SyrivoScoreKey(fk_Checkliste, fk_Kontrolle, ebene);
			DataRow dr;
			if (dictRating.ContainsKey(key))
			{
				dr = dictRating[key];
			}
			else
			{
				dr = dt.NewRow();
				dr["PK_Syrivo_Score"] = GuidEx.NewCombGuid();
				dr["FK_Kontrolle"] = key.FK_Kontrolle;
				dr["Ebene"] = (int)key.Ebene;
				if (key.FK_Checkliste != Guid.Empty)
					dr["FK_Checkliste"] = key.FK_Checkliste;
				switch (ebene)
				{
					case EbeneEnum.isKunde:
						dr["isKunde"] = true;
						break;
					case EbeneEnum.isEbene1:
						dr["isEbene1"] = true;
						break;
					case EbeneEnum.isEbene2:
						dr["isEbene2"] = true;
						break;
					case EbeneEnum.isEbene3:
						dr["isEbene3"] = true;
						break;
				}
				dt.Rows.Add(dr);
				dictRating.Add(key, dr);
			}
			dr["FK_Syrivo_ScorePrev"] = fk_Vorgaenger;
			dr["Sort"] = sort;
			return dr;
		}

		/// <summary>
		/// structure of dictionary key composed of FK_Checkliste, FK_Kontrolle and ebene
		/// </summary>
		private struct SyrivoScoreKey
		{
			/// <summary>
			/// Equality and hash both use one string built from both keys and the level's name; the
			/// hash is computed once in the constructor.
			/// </summary>
			private readonly int hc;
			public readonly string key;
			public readonly Guid FK_Checkliste;
			public readonly Guid FK_Kontrolle;
			public readonly EbeneEnum Ebene;

			public SyrivoScoreKey(Guid fk_Checkliste, Guid fk_Kontrolle, EbeneEnum ebene)
			{
				FK_Checkliste = fk_Checkliste;
				FK_Kontrolle = fk_Kontrolle;
				Ebene = ebene;
				var sb = new StringBuilder();
				sb.Append(fk_Checkliste);
				sb.Append(fk_Kontrolle);
				sb.Append(ebene);
				key = sb.ToString();
				hc = key.GetHashCode();
			}

			public override int GetHashCode()
			{
				return hc;
			}

			public override bool Equals(object obj)
			{
				return obj is SyrivoScoreKey && ((SyrivoScoreKey)obj).key == key;
			}
		}

		/// <summary>
		/// base class for rating rows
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
			/// Add appends a child and adds its counts, points and current Score to this row; the
			/// calc methods later replace Score and TotalCount.
			/// </summary>
			public readonly List<RatingRow> Children = new List<RatingRow>();

			public int Result_Ja;
			public int Result_Nein;
			public int Result_Tw;
			public int Result_NE;
			public int Result_NA;
			public decimal TotalPoints;
			public decimal TotalPointsTarget;
			public int TotalCount;
			public decimal Score;
			public decimal SumChildScore;
			public int ChildCount;
			public readonly Dictionary<string, RatingRow> StandardChildren = new Dictionary<string, RatingRow>();
			/// <summary>
			/// A null node leaves Code and all keys at their defaults.
			/// </summary>
			public RatingRow(EbeneEnum ebene, KontrolleNavTreeNode node)
			{
				Ebene = ebene;
				if (node != null)
				{
					Code = node.Code;
					FK_Kontrolle = node.FK_Kontrolle;
					FK_Checkliste = node.FK_Checkliste;
					FK_Stammdaten = node.FK_Stammdaten;
					FK_Objekt = node.FK_Objekt;
				}
			}

			/// <summary>
			/// The Ebene 1 key leaves out FK_Checkliste; other levels include it.
			/// </summary>
			public string GetStandardKey()
			{
				if (Ebene == EbeneEnum.isEbene1)
				{
					return FK_Kontrolle.ToString() + FK_Stammdaten.ToString();
				}
				else
				{
					return FK_Kontrolle.ToString() + FK_Checkliste.ToString() + FK_Stammdaten.ToString();
				}
			}

			public void AddCheckpunktRow(CheckpunktKat child)
			{
				this.Add(child);
			}

			public void Add(RatingRow child)
			{
				Children.Add(child);

				addValues(child, this);
				ChildCount++;
			}

			private void addValues(RatingRow from, RatingRow to)
			{
				to.Result_Ja += from.Result_Ja;
				to.Result_Nein += from.Result_Nein;
				to.Result_Tw += from.Result_Tw;
				to.Result_NE += from.Result_NE;
				to.Result_NA += from.Result_NA;
				to.TotalPointsTarget += from.TotalPointsTarget;
				to.TotalPoints += from.TotalPoints;
				to.TotalCount += from.TotalCount;
				to.Score += from.Score;
				to.SumChildScore += from.Score;
			}

			/// <summary>
			/// Example: target 10 and points 7 give 100/10*7 = 70; without target points the score
			/// is 0.
			/// </summary>
			public void calcebene3()
			{
				// Score berechnen
				if (TotalPointsTarget > 0) Score = 100 / TotalPointsTarget * TotalPoints;
				else Score = 0;
			}

			/// <summary>
			/// Averages only children that had scored answers, e.g. 70, 90 and an all-N_R group
			/// give 80; TotalCount becomes the number of those children.
			/// </summary>
			public void calcebene2()
			{
				decimal sum = 0;
				TotalCount = 0;
				for (int i = 0; i < Children.Count; i++)
				{
					if (Children[i].TotalCount > 0)
					{
						TotalCount++;
						sum += Children[i].Score;
					}
				}
				if (TotalCount > 0) { Score = sum / TotalCount; }
				else Score = 0;
			}

			/// <summary>
			/// Same average as calcebene2, restricted to Ebene 3 children.
			/// </summary>
			public void calcEbene1Kategorie()
			{
				decimal sum = 0;
				TotalCount = 0;
				for (int i = 0; i < Children.Count; i++)
				{
					if (Children[i].Ebene == EbeneEnum.isEbene3 && Children[i].TotalCount > 0)
					{
						TotalCount++;
						sum += Children[i].Score;
					}
				}
				if (TotalCount > 0) { Score = sum / TotalCount; }
				else Score = 0;
			}

			public void WriteToDataRow(System.Data.DataRow dr, string bez)
			{
				dr.BeginEdit();
				if (dr.Table.Columns.Contains("Bezeichnung"))
					dr["Bezeichnung"] = bez;
				dr["Del"] = false;
				dr["Result_Ja"] = Result_Ja;
				dr["Result_Nein"] = Result_Nein;
				dr["Result_Teilweise"] = Result_Tw;
				dr["Result_NE"] = Result_NE;
				dr["Result_NA"] = Result_NA;
				dr["TotalPointsTarget"] = TotalPointsTarget;
				dr["TotalPoints"] = TotalPoints;
				dr["TotalCount"] = TotalCount;
				// Decimal.Round rounds half to even here, so 12.345 is written as 12.34.
				dr["Score"] = Decimal.Round(Score, 2);
				dr.EndEdit();
			}
		}

		/// <summary>
		/// Leitfaden, usually list Ebene 1 Kategorie categories below it
		/// </summary>
		private class LeitfadenKat : RatingRow
		{
			/// <summary>
			/// Per-Leitfaden cache keyed by FK_Checkliste; each LeitfadenKat starts with an empty
			/// one.
			/// </summary>
			public readonly Dictionary<Guid, Ebene1Kategorie> Ebene1Items = new Dictionary<Guid, Ebene1Kategorie>();
			public LeitfadenKat(KontrolleNavTreeNode node)
				: base(EbeneEnum.isKunde, node)
			{
			}

			/// <summary>
			/// Same averaging over Ebene 3 groups; this Score is what calcRating returns.
			/// </summary>
			public void calcLeitfaden()
			{
				decimal sum = 0;
				TotalCount = 0;
				for (int i = 0; i < Children.Count; i++)
				{
					if (Children[i].Ebene == EbeneEnum.isEbene3 && Children[i].TotalCount > 0)
					{
						TotalCount++;
						sum += Children[i].Score;
					}
				}
				if (TotalCount > 0) { Score = sum / TotalCount; }
				else Score = 0;
			}
		}

		/// <summary>
		/// check point row
		/// </summary>
		private class CheckpunktKat : RatingRow
		{
			public KriterienArtEnum KriterienArt;
			public AntwortenEnum Antwort;
			public CheckpunktKat(KontrolleNavTreeNode node) : base(EbeneEnum.isCheckpunkt, node)
			{
			}

			/// <summary>
			/// Each answer bumps one counter, and offen bumps none. Ja, Nein and Tw also count
			/// toward TotalCount and points: a numeric value on the node overrides the chosen
			/// answer's configured value, and the target always adds the Ja answer's value, so a Tw
			/// worth 2 with Ja worth 5 adds 2 of 5.
			/// </summary>
			public void ReadNavTreeNode(KontrolleNavTreeNode nodeCP)
			{
				var karc = (KriterienArtEnum)nodeCP.FK_Kriterien;
				var antw = (AntwortenEnum)nodeCP.FK_StKontrollErgebnis;
				KriterienArt = karc;
				Antwort = antw;
				switch (antw)
				{
					case AntwortenEnum.N_R:
						Result_NA++;
						break;
					case AntwortenEnum.N_E:
						Result_NE++;
						break;
					case AntwortenEnum.Ja:
						Result_Ja++;
						break;
					case AntwortenEnum.Nein:
						Result_Nein++;
						break;
					case AntwortenEnum.Tw:
						Result_Tw++;
						break;
				}
				decimal? val;
				switch (antw)
				{
					case AntwortenEnum.Nein:
					case AntwortenEnum.Ja:
					case AntwortenEnum.Tw:
						TotalCount++;
						{
							val = nodeCP.ValueNumeric;
							if (val == null)
							{
								var ans = nodeCP.Antworten.getAntwort((int)antw);
								if (ans != null) TotalPoints += ans.Value;
							}
							else
							{
								TotalPoints += (val ?? 0);
							}
							var ansTrgt = nodeCP.Antworten.getAntwort((int)AntwortenEnum.Ja);
							if (ansTrgt != null) TotalPointsTarget += ansTrgt.Value;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Ebene 1 category value holder
		/// </summary>
		private class Ebene1Kategorie : RatingRow
		{
			/// <summary>
			/// Keeps the row created for this entry, so a cached entry hands back the same row.
			/// </summary>
			public DataRow Row { get; private set; }
			public Ebene1Kategorie(KontrolleNavTreeNode node, DataRow row) : base(EbeneEnum.isEbene1, node)
			{
				Row = row;
			}
		}

		#region Aufzählungen
		/// <summary>
		/// Stored as int in the Ebene column and cast back in calcRating.
		/// </summary>
		private enum EbeneEnum
		{
			isKunde = 1,
			isEbene1 = 2,
			isEbene2 = 3,
			isEbene3 = 4,
			isCheckpunkt = 5,
		}

		/// <summary>
		/// Matched against the node's FK_StKontrollErgebnis cast to this type.
		/// </summary>
		private enum AntwortenEnum
		{
			Nein = 1,
			offen = 2,
			N_R = 3,
			N_E = 4,
			Ja = 5,
			Tw = 6,
		}
		#endregion
	} // end class Syrivo_Score
} // end namespace
