/*
 * Manages actions and their assignment to action categories, and derives menu entries from these
 * tables. GetMetaDaten loads the categories, the full action-to-category table and a priority
 * helper table into a shared static DsMeta. The GetAlleMenueEintraege family builds MenueEintrag
 * lists from STAktionZuKategorieAll once per instance and caches them. FindeAktion,
 * GetAktionenFürAktionskategorien and EndDisableAktionen query these caches and tables.
 * EndDisableAktionen sets visibility and enabled state on MenueEintragItemWrapper objects from the
 * selected data rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class STAktionen : eCDataLib, IDataLib
	{
		/// <summary>
		/// The field is static, so all instances share one metadata set. The caches below are per
		/// instance and are built from it.
		/// </summary>
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

	 public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet dsMeta = DsMeta;

			IDataAccessObject doaAKZMMetaData = getDataAccessObject("STAktionskategorien");
			DataTable dtAktKatMeta = doaAKZMMetaData.GetDaten(new string[]{""});
			dtAktKatMeta.TableName = "hilSTAktionskategorien";
			dsMeta.Tables.Add(dtAktKatMeta);

			// This table keeps its own name, STAktionZuKategorieAll, because
			// DtSTAktionZuKategorieAll reads it back by that name.
			IDataAccessObject doaAKZAMMetaData = getDataAccessObject("STAktionZuKategorieAll");
			dsMeta.Tables.Add(doaAKZAMMetaData.GetDaten());

			DsMeta.Tables.Add(GetHilfsDaten("KontrollAuftragPrioritaet", StDeletedRow.Show));
		}

		public DataTable DtSTAktionZuKategorieAll
		{
			get { return DsMetaDaten.Tables["STAktionZuKategorieAll"]; }
		}

	  public DataTable HilKontrollAuftragPrioritaet
		{
			get { return DsMetaDaten.Tables["hilKontrollAuftragPrioritaet"]; }
		}

		/// <summary>
		/// The cache is built on the first call and never reset. Rows changed in the table
		/// afterwards do not show up in the returned list.
		/// </summary>
		private List<MenueEintrag> _AlleMenueEintraegeZuAktionsKategorie;
		public List<MenueEintrag> GetAlleMenueEintraege()
		{
			if (_AlleMenueEintraegeZuAktionsKategorie == null)
			{
				List<MenueEintrag> allEintraege = new List<MenueEintrag>();
				DataTable dt = DtSTAktionZuKategorieAll;
				// Select with no arguments returns the current rows in table order, so rows marked
				// deleted are skipped.
				DataRow[] arr = dt.Select();
				for (int i = 0; i < arr.Length; i++)
				{
					allEintraege.Add(new MenueEintrag(arr[i]));
				}
				_AlleMenueEintraegeZuAktionsKategorie = allEintraege;
			}
			return _AlleMenueEintraegeZuAktionsKategorie;
		}

		private Dictionary<int, List<MenueEintrag>> _GetMenueEintraegeJeAktionsKategorie;
		/// <summary>
		/// Groups the cached entries by category. For example, entries a (category 3), b (category
		/// 3) and c (category 5) give {3: [a, b], 5: [c]}.
		/// </summary>
		public Dictionary<int, List<MenueEintrag>> GetMenueEintraegeJeAktionsKategorie()
		{
			if (_GetMenueEintraegeJeAktionsKategorie == null)
			{
				Dictionary<int, List<MenueEintrag>> dict = new Dictionary<int, List<MenueEintrag>>();
				List<MenueEintrag> allEintraege = GetAlleMenueEintraege();
				for (int i = 0; i < allEintraege.Count; i++)
				{
					MenueEintrag meneuEintrag = allEintraege[i];
					int key = meneuEintrag.PK_AktionsKategorie;
					if (dict.ContainsKey(key))
					{
						dict[key].Add(meneuEintrag);
					}
					else
					{
						dict.Add(key, new List<MenueEintrag>() { meneuEintrag });
					}
				}
				_GetMenueEintraegeJeAktionsKategorie = dict;
			}
			return _GetMenueEintraegeJeAktionsKategorie;
		}

		private Dictionary<int, List<int>> _GetAktionskategorienJeMenueEintrag;
		/// <summary>
		/// Liefert für alle Menüeinträge (nur die vom Typ Aktion, also ohne evtl. vorhandene Submenüs) die zugehörigen Aktionskategorien.
		/// </summary>
		/// <returns>Key: PK_Aktion, Value: FK_Aktionskategorie</returns>
		public Dictionary<int, List<int>> GetAktionskategorienJeMenueEintrag()
		{
			// Duplicate categories are dropped per action. For example, action 7 appearing under
			// categories 2, 2 and 4 gives {7: [2, 4]}.
			if (_GetAktionskategorienJeMenueEintrag == null)
			{
				Dictionary<int, List<int>> dict = new Dictionary<int, List<int>>();
				List<MenueEintrag> allEintraege = GetAlleMenueEintraege();
				for (int i = 0; i < allEintraege.Count; i++)
				{
					MenueEintrag meneuEintrag = allEintraege[i];
					int key = meneuEintrag.PK_AktionsKategorie;
					if (dict.ContainsKey(meneuEintrag.PK_Aktion))
					{
						if (!dict[meneuEintrag.PK_Aktion].Contains(key))
							dict[meneuEintrag.PK_Aktion].Add(key);
					}
					else
					{
						dict.Add(meneuEintrag.PK_Aktion, new List<int>() { key });
					}
				}
				_GetAktionskategorienJeMenueEintrag = dict;
			}
			return _GetAktionskategorienJeMenueEintrag;
		}

		/// <summary>
		/// Returns the first entry in the category whose name matches aktion ignoring case,
		/// comparing both the name with spaces removed and the name unchanged. "neueaktion" matches
		/// "Neue Aktion" through the first test. The result is null for an unknown category, an
		/// empty aktion, or no match.
		/// </summary>
		public MenueEintrag FindeAktion(int fk_AktionsKategorie, string aktion)
		{
			Dictionary<int, List<MenueEintrag>> dict = GetMenueEintraegeJeAktionsKategorie();
			MenueEintrag me = null;
			if (dict.ContainsKey(fk_AktionsKategorie) && !String.IsNullOrEmpty(aktion))
			{
				List<MenueEintrag> eintraege = dict[fk_AktionsKategorie];
				for (int i = 0; i < eintraege.Count; i++)
				{
					string name = (eintraege[i].Name ?? String.Empty).Replace(" ", "");
					if (name.Equals(aktion, StringComparison.InvariantCultureIgnoreCase) ||
						aktion.Equals(eintraege[i].Name, StringComparison.InvariantCultureIgnoreCase))
					{
						me = eintraege[i];
						break;
					}
				}
			}
			return me;
		}

		/// <summary>
		/// Returns the entries present in every given category, sorted by MenueEintrag's own
		/// comparison. For example, categories [2, 5] with {A, B, C} and {B, C, D} give [B, C]. An
		/// unknown category or an empty intersection ends the loop with an empty result. An empty
		/// list gives an empty array, and a null list throws at Count.
		/// </summary>
		public MenueEintrag[] GetAktionenFürAktionskategorien(List<int> fk_Aktionskategorien)
		{
			List<MenueEintrag> eintraege = new List<MenueEintrag>();
			if (fk_Aktionskategorien.Count > 0)
			{
				Dictionary<int, List<MenueEintrag>> allEintraege = GetMenueEintraegeJeAktionsKategorie();
				for (int i = 0; i < fk_Aktionskategorien.Count; i++)
				{
					if (!allEintraege.ContainsKey(fk_Aktionskategorien[i]))
					{
						eintraege.Clear();
					}
					else if (i == 0)
					{
						// Distinct and Intersect rely on MenueEintrag's equality.
						eintraege.AddRange(allEintraege[fk_Aktionskategorien[0]].Distinct());
					}
					else
					{
						eintraege = new List<MenueEintrag>(eintraege.Intersect(allEintraege[fk_Aktionskategorien[i]]));
					}
					if (eintraege.Count == 0)
						break;
				}
			}
			eintraege.Sort();
			return eintraege.ToArray();
		}

		public void GetDaten(string[] param)
		{
		 getSTAktionen(param);
			// The metadata is merged in only while DsDaten lacks the first metadata table, so
			// repeated calls do not merge it again.
			if (!DsDaten.Tables.Contains(DsMeta.Tables[0].TableName))
				DsDaten.Merge(DsMetaDaten);
		}

		public DataTable getSTAktionen(params string[] param) 
		{
			// A null argument becomes a one-element array holding null, so addDsTable always
			// receives at least one parameter.
			if (param == null) param = new string[1];
			DataTable res = addDsTable("STAktionen", param);
			return res;
		}

		public void Update()
		{
			try
			{
				IDataAccessObject daoAktionen = getDataAccessObject("STAktionen", true);

				BeginnTran();
				daoAktionen.Update(DsDaten.Tables["STAktionen"]);
				CommitTran();
			}
			catch
			{
				// The transaction is rolled back before the original exception is rethrown with
				// its stack trace.
				RollBackTran();
				throw;
			}
		}

		/// <summary>
		/// Builds one entry per selected row that passes einschraenkung, where null accepts every
		/// row. A null filter or sort means no filter or default order. When distinctCol names an
		/// existing column, only the first row for each value of that column is kept. Otherwise
		/// each row is keyed by its position, so every row becomes an entry.
		/// </summary>
		public MenueEintrag[] erzeugeMenueEintraege(DataTable dtAktionen, string filter, string sort, string distinctCol, Predicate<DataRow> einschraenkung) 
		{
			DataRow[] selected = dtAktionen.Select(emptyIfNull(filter), emptyIfNull(sort));
			Dictionary<string, MenueEintrag> res = new Dictionary<string, MenueEintrag>();
			bool distinct = !string.IsNullOrEmpty(distinctCol) && dtAktionen.Columns.Contains(distinctCol);

			for (int i = 0; i < selected.Length; i++)
			{
				if (einschraenkung == null || einschraenkung(selected[i]))
				{
					if (!distinct) res.Add(i.ToString(), new MenueEintrag(selected[i]));
					else if (!res.ContainsKey(selected[i][distinctCol].ToString())) res.Add(selected[i][distinctCol].ToString(), new MenueEintrag(selected[i]));
				}
			}

			MenueEintrag[] result = new MenueEintrag[res.Values.Count];
			res.Values.CopyTo(result, 0);
			return result;
		}

		public MenueEintrag getMenueEintrag(DataTable dtAktionen, string name)
		{
			// The name is placed inside the filter literal as is. The first matching row becomes
			// the entry, and null is returned when no row matches.
			DataRow[] selected = dtAktionen.Select(string.Format("Name = '{0}'", name));
			if (selected.Length != 0) 
			return new MenueEintrag(selected[0]);
			return null;
	  }
		public void EndDisableAktionen(DataRow[] selectedRows, string Fk_AktionsKategorieCol, string DisableCol, MenueEintragItemWrapper[] eintraege)
		{
			// With no selection, every entry is shown and its enabled state is taken from
			// me.NoRow.
			if (selectedRows == null || selectedRows.Length == 0)
			{
				for (int i = 0; i < eintraege.Length; i++)
					eintraege[i].apply(true, eintraege[i].me.NoRow);
			}
			else
			{
				DataTable data = selectedRows[0].Table;
				// If the category column is missing, the method returns without calling apply on
				// any entry.
				if (String.IsNullOrEmpty(Fk_AktionsKategorieCol) || !data.Columns.Contains(Fk_AktionsKategorieCol)) return;

				for (int i = 0; i < eintraege.Length; i++)
				{
					MenueEintrag me = eintraege[i].me;
					bool enabled = true;
					bool visible = true;

					//Pruefen, ob Visible ueber SQL-Query geprueft werden muss
					if (!String.IsNullOrEmpty(me.EnabledExpression))
					{
						// An EnabledExpression hides the entry unless every selected row is among
						// the rows that match it. Matching no row at all also hides it.
						DataRow[] rows = data.Select(me.EnabledExpression);
						if (rows.Length == 0) visible = false;
						for (int rIdx = 0; rIdx < selectedRows.Length; rIdx++)
						{
							if (Array.LastIndexOf(rows, selectedRows[rIdx]) < 0)
							{
								visible = false;
								break;
							}
						}
					}
					//Enablen
					if (!me.StandardAktion & visible)
					{
						//pruefen, ob die Zeilen nicht von aussen disablet sind
						if (!String.IsNullOrEmpty(DisableCol) && data.Columns.Contains(DisableCol))
						{
							for (int sel = 0; sel < selectedRows.Length; sel++)
							{
								// Any selected row whose disable column converts to true disables
								// the entry.
								if (Convert.ToBoolean(selectedRows[sel][DisableCol]))
								{
									enabled = false;
									break;
								}
							}
						}

						if (enabled)
						{
							for (int rIdx = 0; rIdx < selectedRows.Length; rIdx++)
							{
								// A null category becomes -1. Each selected row's category must
								// have a row in STAktionZuKategorieAll with this entry's name,
								// otherwise the entry is disabled. The cast requires the column to
								// hold Int32 values.
								Int32 pkAkKat = -1;
								if (CompareEx.IsNotNull(selectedRows[rIdx][Fk_AktionsKategorieCol]))
									pkAkKat = (Int32)selectedRows[rIdx][Fk_AktionsKategorieCol];
								if (this.DtSTAktionZuKategorieAll.Select(string.Format("Name = '{0}' and PK_Aktionskategorie = {1}", me.Name, pkAkKat)).Length == 0)
								{
									enabled = false;
									break;
								}
							}
						}
					}
					eintraege[i].apply(visible, enabled);
				}
			}
		}

		private static string emptyIfNull(string to)
		{
			// DataTable.Select treats an empty string as no filter or no sort.
			if (to == null) return string.Empty;
			return to;
		}
	}

	/// <summary>
	/// Pairs a menu entry with the visibility and enabled state computed by EndDisableAktionen.
	/// apply is virtual so that a subclass can pass the state on further.
	/// </summary>
	public class MenueEintragItemWrapper
	{
		public MenueEintragItemWrapper(MenueEintrag me)
		{
			this.me = me;
		}
		public readonly MenueEintrag me;
		public bool Visible { get; set; }
		public bool Enabled { get; set; }


		public virtual void apply(bool visible, bool enabled)
		{
			this.Visible = visible;
			this.Enabled = enabled;
		}
	}

}
