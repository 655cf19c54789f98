/*
 * Wraps one KontrolleCheckliste row as a node of a checklist tree and gathers related data from
 * other tables of the same DataSet. The constructor loads the allowed results, the child points,
 * the matching guide row and the verification methods. It also creates any method row that the
 * checklist prescribes but the control does not yet have. Kontrolle is not set by the constructor;
 * assigning it on the root passes it down to every descendant. The KO setters, SetErgebnisKO and
 * GetKriterienArt read Kontrolle, so it must be assigned before any of them are used. While
 * Kontrolle.KontrollorFertig is false, the KO setters also copy their value into the matching Zert
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.Shared;
using ValnoVio.eCInterfaces.Checkliste;

namespace Ecert.Onsite.Core.Data.Classes
{
	public class ChecklistPoint : DataRowContainer
	{
		#region Members
		/// <summary>
		/// Null until the Kontrolle property is assigned.
		/// </summary>
		private Kontrolle							    m_kontrolle						= null;
		/// <summary>
		/// Stays null when no KontrolleCheckListeLeitfaden row matches, and then the properties
		/// that index it directly (Referenz, Code, Text, Level and the like) throw
		/// NullReferenceException.
		/// </summary>
		private DataRow									m_leitfaden						= null;
		private ChecklistPoint						    m_parent						= null;
		private List<ChecklistPointResult>				m_results						= new List<ChecklistPointResult>();
		private List<ChecklistPoint>					m_children						= new List<ChecklistPoint>();
		private List<ChecklistPointUeberpruefungsMethode>  m_conformationMethods		= new List<ChecklistPointUeberpruefungsMethode>();
		#endregion
		#region Constructor
		public ChecklistPoint(DataRow row) : base(row)
		{
			// load items
			m_results.AddRange(BuildObjectListFromRows<ChecklistPointResult>("CheckListeZuKontrollErgebnis", string.Format("FK_Checkliste = '{0}'", this.IDChecklist), ""));

			// The results loaded above are every CheckListeZuKontrollErgebnis row for this
			// checklist. The children are rows of the same control and guide whose FK_Vorgaenger
			// equals this row's FK_Checkliste, ordered by EintragIndex.
			string			sFilter = string.Format("FK_Kontrolle = '{0}' and FK_Leitfaden = '{1}' and FK_Vorgaenger = '{2}'", row["FK_Kontrolle"], row["FK_Leitfaden"], row["FK_Checkliste"]);
			m_children.AddRange(BuildObjectListFromRows<ChecklistPoint>("KontrolleCheckliste", sFilter, "EintragIndex"));

			// Parent links are set only here, after the children are built, so a child's Parent
			// and Depth are valid only once its parent's constructor has finished.
			foreach(ChecklistPoint cp in m_children)
				cp.Parent = this;

			sFilter					= string.Format("FK_Kontrolle = '{0}' and FK_Checkliste = '{1}'", row["FK_Kontrolle"], row["FK_Checkliste"]);
			DataRow[] leitfaeden	= row.Table.DataSet.Tables["KontrolleCheckListeLeitfaden"].Select(sFilter);

			// When several guide rows match, only the first one is used.
			if(leitfaeden.Length != 0)
				this.m_leitfaden = leitfaeden[0];


			//--> Methoden

			Dictionary<int, ChecklistPointUeberpruefungsMethode>  methodsIn = new Dictionary<int, ChecklistPointUeberpruefungsMethode>();
			// Collects the method rows that already exist for this control point, keyed by method
			// id; Dictionary.Add throws ArgumentException if two rows carry the same
			// FK_Ueberpruefungsmethode.
			foreach(DataRow dr in row.Table.DataSet.Tables["KontrolleChecklisteUeberpruefungsMethode"].Select("PK_Kontrolle = '" + row["FK_Kontrolle"].ToString() + "' and FK_KontrolleCheckliste = '" + row["PK_KontrolleCheckliste"].ToString() + "'"))
			{
				ChecklistPointUeberpruefungsMethode method = new ChecklistPointUeberpruefungsMethode(dr);
				methodsIn.Add(method.IDUeberpruefungsmethode, method);
			}

			//--> Checkliste -> Methode
			foreach(DataRow dr in row.Table.DataSet.Tables["CheckListeZuUeberpruefungsMethode"].Select("FK_Checkliste = '" + row["FK_Checkliste"].ToString() + "'"))
			{
				int	iMethodId = (int)dr["FK_Ueberpruefungsmethode"];

				// A method that the checklist prescribes but that has no row yet gets a new row
				// with Selected false, so the final list holds every prescribed method plus any
				// extra existing ones.
				if(!methodsIn.ContainsKey(iMethodId))
				{
					// create new method
					DataRow	newMethodRow											= row.Table.DataSet.Tables["KontrolleChecklisteUeberpruefungsMethode"].NewRow();
					newMethodRow["PK_KontrolleChecklisteUeberpruefungsMethode"]		= Guid.NewGuid();
					newMethodRow["PK_Kontrolle"]									= row["FK_Kontrolle"];
					newMethodRow["FK_Checkliste"]									= row["FK_Checkliste"];
					newMethodRow["FK_KontrolleCheckListe"]							= row["PK_KontrolleCheckListe"];
					newMethodRow["FK_Ueberpruefungsmethode"]						= iMethodId;
					newMethodRow["Selected"]										= false;

					row.Table.DataSet.Tables["KontrolleChecklisteUeberpruefungsMethode"].Rows.Add(newMethodRow);
					// AcceptChanges moves the freshly added row to Unchanged, and SetModified then
					// marks it Modified, so its RowState reads Modified rather than Added.
					newMethodRow.AcceptChanges();
					newMethodRow.SetModified();

					ChecklistPointUeberpruefungsMethode done = new ChecklistPointUeberpruefungsMethode(newMethodRow);
					methodsIn.Add(done.IDUeberpruefungsmethode, done);
				}
			}

			// The list order follows the dictionary's enumeration, not any column.
			m_conformationMethods.AddRange(methodsIn.Values);
		}
		#endregion
		#region Functions
		/// <summary>
		/// Scans Results linearly, comparing FK_KontrollErgebnis; returns false when the list is
		/// empty.
		/// </summary>
		public bool HasResult(int idErgebnis)
		{
			foreach(ChecklistPointResult ergebnis in this.Results)
			{
				if(ergebnis.IDKontrollErgebnis == idErgebnis)
					return true;
			}

			return false;
		}

		/// <summary>
		/// An AllSTKontrollErgebnis selector, or any node that is not a KontrollPunkt, always
		/// matches. A KontrollPunkt with no KO result matches only OpenSTKontrollErgebnis;
		/// otherwise the codes must be equal. Example: a point whose KO result has code 2 matches a
		/// selector with Code 2 but not one with Code 1.
		/// </summary>
		public bool Match(STKontrollErgebnis ergebnis)
		{
			if(ergebnis is AllSTKontrollErgebnis)
			{
				return true;
			}

			if(Type == LeitfadenKnotenType.KontrollPunkt)
			{
				if(this.ResultKO == null)
				{
					return ergebnis is OpenSTKontrollErgebnis;
				}
				else
				{
					return this.ResultKO.Code == ergebnis.Code;
				}
			}

			return true;
		}

		#endregion Functions
		#region Properties
		public Guid IDKontrolle
		{
			get
			{	return GetValue<Guid>("FK_Kontrolle", Guid.Empty);			}
		}

		/// <summary>
		/// Counts parent links up to the root: a root returns 0, its child 1 and a grandchild 2.
		/// </summary>
		public int Depth
		{
			get
			{
				int iDepth			= 0;

				ChecklistPoint cp		= this.Parent;

				while(cp != null)
				{
					iDepth++;
					cp				= cp.Parent;
				}

				return iDepth;
			}
		}

		public Guid ID
		{
			get
			{	return GetValue<Guid>("PK_KontrolleCheckliste", Guid.Empty);	}
		}

		public Guid IDChecklist
		{
			get
			{	return GetValue<Guid>("FK_Checkliste", Guid.Empty);			}
		}

		public Guid IDLeitfaden
		{
			get
			{	return GetValue<Guid>("FK_Leitfaden", Guid.Empty);			}
		}

		public Guid IDVorgaenger
		{
			get
			{	return GetValue<Guid>("FK_Vorgaenger", Guid.Empty);			}
		}

		public bool BetragsCheckpunkt
		{
			get
			{	return GetValue<bool>(m_leitfaden, "BetragsCheckpunkt", false);			}
		}

		public decimal BetragBetragsCP
		{
			get
			{	return GetValue<decimal>(m_leitfaden, "BetragBetragsCP", 0);		}
		}

		public Guid FK_WaehrungBetragsCP
		{
			get
			{	return GetValue<Guid>(m_leitfaden, "FK_WaehrungBetragsCP", Guid.Empty);	}
		}

		/// <summary>
		/// The getter defaults to the guide's BetragBetragsCP. The setter writes the KO column and,
		/// while Kontrolle.KontrollorFertig is false, copies the same value into
		/// ZertBetragBetragsCP.
		/// </summary>
		public decimal KOBetragBetragsCP
		{
			get
			{	return GetValue<decimal>("KOBetragBetragsCP", BetragBetragsCP);				}
			set
			{	
				SetValue<decimal>("KOBetragBetragsCP", value, true);
				if (!Kontrolle.KontrollorFertig)
					SetValue<decimal>("ZertBetragBetragsCP", value);
			}
		}

		/// <summary>
		/// Follows the same pattern for the currency: the getter defaults to the guide's currency,
		/// and the setter mirrors into ZertFK_WaehrungBetragsCP only while KontrollorFertig is
		/// false.
		/// </summary>
		public Guid KOFK_WaehrungBetragsCP
		{
			get
			{	return GetValue<Guid>("KOFK_WaehrungBetragsCP", FK_WaehrungBetragsCP);	}
			set
			{
				SetValue<Guid>("KOFK_WaehrungBetragsCP", value, true);
				if (!Kontrolle.KontrollorFertig)
					SetValue<Guid>("ZertFK_WaehrungBetragsCP", value);
			}
		}

		public decimal ZertBetragBetragsCP
		{
			get
			{	return GetValue<decimal>("ZertBetragBetragsCP", decimal.Zero); }
		}

		public string Referenz
		{
			get
			{	return m_leitfaden["Referenz"].ToString();		}
		}

		public string Code
		{
			get
			{
				return m_leitfaden["Code"].ToString();
			}
		}

		public string CodeGes
		{
			get
			{
				return m_leitfaden["Code"].ToString();
			}
		}

		public string Text
		{
			get
			{
				return m_leitfaden["Checkliste_Text"].ToString();
			}
		}

		public string Beschreibung
		{
			get
			{
				return m_leitfaden["CheckListe_Beschreibung"].ToString();
			}
		}

		public string Bezeichnung
		{
			get
			{	return m_leitfaden["CheckListe_Bezeichnung"].ToString();
			}
		}

		public string Prioritaet
		{
			get
			{
				return m_leitfaden["Prioritaet"].ToString();
			}
		}

		public string Kriterienart
		{
			get
			{
				return m_leitfaden["Kriterienart"].ToString();
			}
		}

		/// <summary>
		/// Read from the FK_Kriterien column, 0 by default; GetKriterienArt matches on this value.
		/// </summary>
		public int FK_Kriterienart
		{
			get
			{
				return GetValue<int>("FK_Kriterien", 0);
			}
		}

		public decimal ErfGrad
		{
			get
			{	return GetValue<decimal>("KOErfGrad", 0);			}
		}

		public decimal Abzug
		{
			get
			{	return GetValue<decimal>("KOAbzug", 0);				}
		}

		public bool NichtRel
		{
			get
			{	return GetValue<bool>("KOnichtRel", false);			}
		}

		public string Level
		{
			get
			{
				return m_leitfaden["Level"].ToString();
			}
		}

		/// <summary>
		/// The setter writes KOAnmerkung and, while KontrollorFertig is false, also ZertAnmerkung.
		/// </summary>
		public string Anmerkung
		{
			get
			{	return GetValue<string>("KOAnmerkung", "");			}
			set
			{	
				SetValue<string>("KOAnmerkung", value, true); 
				if (!Kontrolle.KontrollorFertig)
					SetValue<string>("ZertAnmerkung", value);
			}
		}

		public string KOComment2
		{
			get
			{ return GetValue<string>("KOComment2", ""); }
		}

		public bool LeaveMassnahmen
		{
			get;set;
		}

		public bool AktivKo
		{
			get
			{
				return GetValue<bool>("AktivKo", false);
			}
		}

		public int Index
		{
			get
			{
				return GetValue<int>("EintragIndex", 0);
			}
		}
		public int Art
		{
			get
			{
				return GetValue<int>("Art", 0);
			}
		}
		/// <summary>
		/// Uses the first KontrolleChecklisteAbhaengigVon row for this checklist to find the master
		/// checklist. It then finds the master's row in the same control and guide, and wraps the
		/// CheckListeZuKontrollErgebnis row that the master's KOFK_KontrollErgebnis points to.
		/// Returns null when any lookup finds nothing or the master has no KO result.
		/// </summary>
		public ChecklistPointResult ResultDependentCheckpoint
		{
			get
			{
				DataRow[] result		= this.Row.Table.DataSet.Tables["KontrolleChecklisteAbhaengigVon"].Select(string.Format("FK_Checkliste = '{0}'", this.IDChecklist));

				if(result.Length == 0)
					return null;

				Guid guidAbhaengig		= (Guid)result[0]["FK_ChecklisteMaster"];

				string filter			= string.Format("FK_Kontrolle = '{0}' and FK_Leitfaden = '{1}' and FK_Checkliste = '{2}'", IDKontrolle, IDLeitfaden, guidAbhaengig);
				DataRow[] muster		= this.Row.Table.DataSet.Tables["KontrolleCheckliste"].Select(filter);

				if(muster.Length != 0 &&
					muster[0].IsNull("KOFK_KontrollErgebnis") == false)
				{
					DataRow[] resultList	= this.Row.Table.DataSet.Tables["CheckListeZuKontrollErgebnis"].Select(string.Format("PK_CheckListeZuKontrollErgebnis = '{0}'", muster[0]["KOFK_KontrollErgebnis"]));

					if(resultList.Length != 0)
						return new ChecklistPointResult(resultList[0]);
					else
						return null;
				}
				return null;
			}
		}

		/// <summary>
		/// True when at least one dependency row exists for this checklist; even then,
		/// ResultDependentCheckpoint can still return null.
		/// </summary>
		public bool IsDependentCheckpoint
		{
			get
			{
				return this.Row.Table.DataSet.Tables["KontrolleChecklisteAbhaengigVon"].Select(string.Format("FK_Checkliste = '{0}'", this.IDChecklist)).Length != 0;
			}
		}

		/// <summary>
		/// Reads Art as a LeitfadenKnotenType, defaulting to KontrollPunkt.
		/// </summary>
		public LeitfadenKnotenType Type
		{
			get
			{
				return (LeitfadenKnotenType)GetValue<int>("Art", (int)LeitfadenKnotenType.KontrollPunkt);
			}
		}

		/// <summary>
		/// ToArray returns a copy, so callers cannot add or remove children through it;
		/// UeberpruefungsMethoden and Results work the same way.
		/// </summary>
		public ChecklistPoint[] ChecklistPoints
		{
			get
			{ return this.m_children.ToArray(); }
		}

		public ChecklistPointUeberpruefungsMethode[] UeberpruefungsMethoden
		{
			get
			{ return this.m_conformationMethods.ToArray(); }
		}

		/// <summary>
		/// Looks up the chosen KO result on every call and returns a new wrapper each time. Returns
		/// null when the column is DBNull or no matching CheckListeZuKontrollErgebnis row exists.
		/// </summary>
		public ChecklistPointResult ResultKO
		{
			get
			{
				if(Row.IsNull("KOFK_KontrollErgebnis"))
					return null;

				DataRow[]	rows		= Row.Table.DataSet.Tables["CheckListeZuKontrollErgebnis"].Select(string.Format("PK_CheckListeZuKontrollErgebnis = '{0}'", Row["KOFK_KontrollErgebnis"]));

				if(rows.Length != 0)
					return new ChecklistPointResult(rows[0]);
				else
					return null;
			}
		}

		/// <summary>
		/// Sets the KO result by FK_KontrollErgebnis id, and the Zert columns follow only while
		/// KontrollorFertig is false. -1 clears the columns and returns true. An id found in
		/// Results stores that row's key and id and returns true. Any other id clears the columns
		/// and returns false. Example: with results for ids 1 and 3, SetErgebnisKO(3) returns true,
		/// while SetErgebnisKO(2) clears the columns and returns false.
		/// </summary>
		public bool SetErgebnisKO(int idErgebnis)
		{
			if(idErgebnis == -1)
			{
				SetNull("KOFK_KontrollErgebnis");
				SetNull("KOFK_STKontrollErgebnis");
				if (!Kontrolle.KontrollorFertig)
				{
                    SetNull("ZertFK_KontrollErgebnis");
                    SetNull("ZEFK_STKontrollErgebnis");
				}
			}
			else
			{
				foreach(ChecklistPointResult	res in this.Results)
				{
					if(res.IDKontrollErgebnis == idErgebnis)
					{
						SetValue<Guid>("KOFK_KontrollErgebnis", res.ID, true);
						SetValue<int>("KOFK_STKontrollErgebnis", res.IDKontrollErgebnis, true);
						if (!Kontrolle.KontrollorFertig)
						{
							SetValue<Guid>("ZertFK_KontrollErgebnis", res.ID);
							SetValue<int>("ZEFK_STKontrollErgebnis", res.IDKontrollErgebnis);
						}
						return true;
					}
				}

				SetNull("KOFK_KontrollErgebnis");
				SetNull("KOFK_STKontrollErgebnis");
				if (!Kontrolle.KontrollorFertig)
				{
					SetNull("ZertFK_KontrollErgebnis");
					SetNull("ZEFK_STKontrollErgebnis");
				}
				return false;
			}

			return true;
		}

		public bool AktivCMWF
		{
			get
			{	return GetValue<bool>("AktivCMWF");			}
			set
			{	SetValue<bool>("AktivCMWF", value, true);	}
		}

		public ChecklistPointResult[] Results
		{
			get
			{ return m_results.ToArray(); }
		}

		public ChecklistPoint Parent
		{
			get
			{ return m_parent; }
			set
			{ m_parent = value; }
		}

		/// <summary>
		/// The setter recurses through ChecklistPoints, so one assignment on the root reaches every
		/// descendant.
		/// </summary>
		public Kontrolle Kontrolle
		{
			get
			{ return m_kontrolle; }

			set
			{ 
				m_kontrolle = value;
			
				foreach(ChecklistPoint cp in this.ChecklistPoints)
					cp.Kontrolle = value;
			}
		}

		/// <summary>
		/// This is a lazy iterator, so the Select runs on first enumeration, not at the call. It
		/// keeps rows for this point and control that have an ID_CheckListeZuAbweichungZuMassnahme
		/// and a __RowStatus other than 3. DataViewRowState.CurrentRows leaves out deleted rows.
		/// Each enumeration builds new AbweichungMassnahme objects.
		/// </summary>
		public IEnumerable<AbweichungMassnahme> LoadAlleAbweichungMassnahmen(DataTable dtAbw)
		{
			string					filter		= string.Format(" FK_KontrolleCheckliste = '{0}'"
					+ "   and FK_Kontrolle = '{1}' and ID_CheckListeZuAbweichungZuMassnahme is not null and __RowStatus <> 3"
				, this.ID, IDKontrolle);

			DataRow[] rows		= dtAbw.Select(filter, "", DataViewRowState.CurrentRows);

            foreach (DataRow dr in rows)
			{
                yield return new AbweichungMassnahme(this, dr, false);
			}
		}

		/// <summary>
		/// Keeps only the measures whose FK_StKontrollErgebnis equals the current KO result id, or
		/// -1 when no KO result is set. Because this is also lazy, the KO result is read when
		/// enumeration starts, not when the method is called.
		/// </summary>
		public IEnumerable<AbweichungMassnahme> LoadCurrentAbweichungMassnahmen(DataTable dtAbw)
		{
			int				kontrollErgebnis		= -1;

			if(ResultKO != null)
				kontrollErgebnis					= ResultKO.IDKontrollErgebnis;

            foreach (AbweichungMassnahme abw in LoadAlleAbweichungMassnahmen(dtAbw))
			{
				if(abw.FK_StKontrollErgebnis == kontrollErgebnis)
                    yield return abw;
			}
		}

		/// <summary>
		/// Returns the first Kriterienart in Kontrolle.Order that matches both this point's
		/// FK_Kriterien value and its guide id, or null when none matches.
		/// </summary>
		public Kriterienart GetKriterienArt()
		{
			foreach(Kriterienart kriterienArt in Kontrolle.Order.Kriterienarten)
			{
				if(kriterienArt.FK_Kriterien == FK_Kriterienart
						&& kriterienArt.FK_LeitFaden == IDLeitfaden)
					return kriterienArt;
			}
			return null;
		}

		#endregion

    }
}
