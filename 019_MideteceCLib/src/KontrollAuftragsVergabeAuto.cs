/*
 * Builds a scoring matrix that pairs Sammelauftrag rows with Kontrollor rows. The constructor
 * first fetches each Kontrollor's Quantum from the data layer. It then crosses every Sammelauftrag
 * with every Kontrollor into Zuordnung, runs each enabled entry of the caller's Checks list
 * against each pair through KontrollAuftragsVergabe, and finally sums the per-check points into
 * Wert. Under most checks a KO entry can only set Gesperrt when the check fails, and a non-KO
 * entry can only add its prioritaet when it passes, so blocking and scoring stay separate. The
 * check and Checks helper types carry the caller's choice of checks, weights and KO flags into
 * that process.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using System.Linq;

/// <summary>
/// Summary description for KontrollAuftragsVergabeAuto
/// </summary>
/// 

namespace Midetec.eCLib
{
	#region Hilfsklasse Checks
	/// <summary>
	/// One selectable rule: check_ switches it on, KO turns a failure into blocking the pair
	/// through Gesperrt instead of scoring, and prioritaet is the weight that CalcAllChecks scores
	/// with.
	/// </summary>
	public class check
	{
		public string checkname;
		public bool check_;
		public bool KO;
		public int prioritaet;

		public check() { }
	}

	/// <summary>
	/// Ordered list of check objects. CalcAllChecks walks it with foreach in insertion order, so a
	/// later passing entry with the same checkname overwrites the column that an earlier one wrote.
	/// </summary>
	public class Checks : IEnumerable
	{
		private ArrayList objecte;
		/// <summary>
		/// Cursor used only by MoveNext, Current and Reset; -1 means before the first element.
		/// </summary>
		private int index = -1;

		public Checks()
		{
			objecte = new ArrayList();
		}

		//Indexer
		public check this[int index]
		{
			get
			{
				// An out-of-range read returns null instead of throwing, so callers have to test
				// the result.
				if (index < this.objecte.Count && index > -1) return (check)objecte[index];
				else return null;
			}
			// An out-of-range write is silently ignored; the list never grows through the indexer.
			set { if (index < this.objecte.Count && index > -1) objecte[index] = value; }
		}

		public int Count()
		{
			return this.objecte.Count;
		}

		public void AddCheck(string checkname,bool check,bool KO,int prioritaet)
		{
			check objcheck = new check();
			
			objcheck.checkname = checkname;
			objcheck.check_ = check;
			objcheck.KO = KO;
			objcheck.prioritaet = prioritaet;

			objecte.Add(objcheck);
		}

		#region enumerieren
		/// <summary>
		/// Advances the cursor. Once it passes the end, the cursor goes back to -1 and the method
		/// returns false, so the next call starts over at the first element.
		/// </summary>
		public bool MoveNext()
		{
			index++;
			if (index < objecte.Count)
			{
				return true;
			}
			else
			{
				index = -1;
				return false;
			}
		}

		public object Current
		{
			get
			{
				// Before the first MoveNext, or after one that returned false, the cursor is -1
				// and reading Current throws.
				if (!(index > -1))
				{
					throw new System.InvalidOperationException();
				}
				return objecte[index];
			}
		}

		public void Reset()
		{
			index = -1;
		}

		/// <summary>
		/// foreach over Checks uses this enumerator of the inner list, which keeps its own position
		/// and leaves index untouched.
		/// </summary>
		public virtual IEnumerator GetEnumerator()
		{
			return objecte.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Stores the given instance itself, so later changes to that object show up in the list.
		/// </summary>
		public void AddCheck(check ch)
		{
			objecte.Add(ch);
		}
	}
	#endregion

	public class KontrollAuftragsVergabeAuto : eCDataLib, IDataLib
	{
		#region private Variablen
		/// <summary>
		/// Assigned in CalcKontrollerQuantum to the data access object that returns a Kontrollor's
		/// Quantum.
		/// </summary>
		private IDataAccessLayerBase.IDataAccessObject objQuantum=null;
		/// <summary>
		/// Supplies the detail rows of a Sammelauftrag and every per-pair check query used in
		/// CalcAllChecks and CalcChecks.
		/// </summary>
		private KontrollAuftragsVergabe objKontrollAuftragsVergabe = new KontrollAuftragsVergabe();
		/// <summary>
		/// The caller's Kontrollor rows. They need PK_Kontrollor, FK_Person, Name, PLZ, Max, Soll
		/// and a writable Quantum column, which CalcKontrollerQuantum overwrites.
		/// </summary>
		private DataTable Kontrollore;
		/// <summary>
		/// The caller's Sammelauftrag rows. They need PK_KonZertSammelauftrag, FK_Kunde, FK_Person,
		/// Name and PLZ.
		/// </summary>
		private DataTable KontrollAuftraege;
		private int CheckWert = 10;
		private int Quotumfaktor = 1;
		private int PLZUnterschiedfaktor = 1;
		/// <summary>
		/// Static, so all instances of this class share one meta DataSet.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion
		/// <summary>
		/// Result matrix with one row per Sammelauftrag and Kontrollor pair, filled and scored
		/// entirely during construction.
		/// </summary>
		public DataTable Zuordnung;
		/// <summary>
		/// Checks chosen by the caller; only entries with check_ set are evaluated.
		/// </summary>
		private Checks checks;
		/// <summary>
		/// Assignment period. It is passed as DateTime.ToString text to the ZeitVonOrgan check, so
		/// its format follows the current culture.
		/// </summary>
		private DateTime VonZeit;
		private DateTime BisZeit;
		

		#region Properties
		public int checkWert
		{
			get { return CheckWert; }
			set { CheckWert = value; }
		}

		public int quotumfaktor
		{
			get { return Quotumfaktor; }
			set { Quotumfaktor = value; }
		}

		public int plzUnterschiedfaktor
		{
			get { return PLZUnterschiedfaktor; }
			set { PLZUnterschiedfaktor = value; }
		}
		#endregion

		#region Konstruktoren
		/* Parameterübergabe:
		 * Kontrollore (PK_Kontrollor, Max, Soll)
		 * Gewählte Checkpunkte
		 * Verrgabezeit 
		 */
		public KontrollAuftragsVergabeAuto(DataTable Kontrollore, DataTable KontrollAuftraege, Checks chkobj, DateTime VonZeit, DateTime BisZeit)
		{
			// All loading and scoring happens in the constructor, so every data access query runs
			// as soon as the object is created.
			checks = chkobj;
			this.VonZeit = VonZeit;
			this.BisZeit = BisZeit;

			#region DataTable übergabe validation
			this.Kontrollore = Kontrollore;
			this.KontrollAuftraege = KontrollAuftraege;
			#endregion

			Zuordnung = new DataTable("Zuordnung");
			// Must run before BuildZuordnungDataTable, which copies each Kontrollor's Quantum into
			// the matrix. In the other order the matrix would get the Quantum values that
			// Kontrollore held on entry.
			CalcKontrollerQuantum();
			BuildZuordnungDataTable();
		}
		#endregion
		
		
		#region Methoden

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			try
			{
				// DataSet.Clear removes all rows, and merging a new empty DataSet adds none, so
				// DsDaten holds no rows afterwards.
				DsDaten.Clear();
				DsDaten.Merge(ds);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		private void BuildZuordnungDataTable()
		{
			// The auto-increment PK numbers matrix rows 1, 2, 3 and so on in the order they are
			// added.
			DataColumn dc = new DataColumn("PK");
			dc.AutoIncrement = true;
			dc.AutoIncrementStep = 1;
			dc.AutoIncrementSeed = 1;
			dc.Caption = "PK";

			// Columns added by name only are string-typed. The 0 and false defaults and the later
			// prioritaet values are therefore stored as text, and CalcWert parses them back with
			// Convert.ToInt32.
			Zuordnung.Columns.Add(dc);
			Zuordnung.Columns.Add("PK_KonZertSammelauftrag");
			Zuordnung.Columns.Add("FK_Kunde");
			Zuordnung.Columns.Add("FK_Person");
			Zuordnung.Columns.Add("Name");
			Zuordnung.Columns.Add("PLZ");
			Zuordnung.Columns.Add("PK_Kontrollor");
			Zuordnung.Columns.Add("FK_PersonKontrollor");
			Zuordnung.Columns.Add("NameKontrollor");
			Zuordnung.Columns.Add("PLZKontrollor");
			Zuordnung.Columns.Add("Max");
			Zuordnung.Columns.Add("Soll");
			Zuordnung.Columns.Add("Quantum");

			Zuordnung.Columns["Quantum"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckDienstleistung");
			Zuordnung.Columns["CheckDienstleistung"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckGebietseinschraenkung");
			Zuordnung.Columns["CheckGebietseinschraenkung"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckNegativliste");
			Zuordnung.Columns["CheckNegativliste"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckSpezialgebiet");
			Zuordnung.Columns["CheckSpezialgebiet"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckSprache");
			Zuordnung.Columns["CheckSprache"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckVergabeZeit");
			Zuordnung.Columns["CheckVergabeZeit"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckKulturkategorien");
			Zuordnung.Columns["CheckKulturkategorien"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckTierkategorien");
			Zuordnung.Columns["CheckTierkategorien"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckMaxKontrollen");
			Zuordnung.Columns["CheckMaxKontrollen"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckPLZUnterschiede");
			Zuordnung.Columns["CheckPLZUnterschiede"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckVorjahrkontrollen");
			Zuordnung.Columns["CheckVorjahrkontrollen"].DefaultValue = 0;
			Zuordnung.Columns.Add("CheckPartnerbetriebe");
			Zuordnung.Columns["CheckPartnerbetriebe"].DefaultValue = 0;
			Zuordnung.Columns.Add("Wert");
			Zuordnung.Columns["Wert"].DefaultValue = 0;
			Zuordnung.Columns.Add("Gesperrt");
			// Gesperrt starts false and is only ever set to true, by a failed KO check.
			Zuordnung.Columns["Gesperrt"].DefaultValue = false;

			//wieviele Sammelaufträge gibt es ?
			foreach (DataRow drCA in this.KontrollAuftraege.Rows)
			{
				//Also von jedem Sammelauftrag jeden Kontrollor
				foreach (DataRow drCo in this.Kontrollore.Rows)
				{
					// Cross product in Sammelauftrag-major order: for example, 3 Sammelaufträge
					// and 4 Kontrollore give 12 rows, each repeating the Sammelauftrag fields next
					// to one Kontrollor's fields.
					DataRow drZ = Zuordnung.NewRow();
					drZ["PK_KonZertSammelauftrag"] = drCA["PK_KonZertSammelauftrag"];
					drZ["FK_Kunde"] = drCA["FK_Kunde"];
					drZ["FK_Person"] = drCA["FK_Person"];
					drZ["Name"] = drCA["Name"];
					drZ["PLZ"] = drCA["PLZ"];

					drZ["PK_Kontrollor"] = drCo["PK_Kontrollor"];
					// The Kontrollor's FK_Person goes into FK_PersonKontrollor, so FK_Person stays
					// the Sammelauftrag's person, which the Negativliste and category checks
					// query.
					drZ["FK_PersonKontrollor"] = drCo["FK_Person"];
					drZ["NameKontrollor"] = drCo["Name"];
					drZ["PLZKontrollor"] = drCo["PLZ"];


					drZ["Max"] = drCo["Max"];
					drZ["Soll"] = drCo["Soll"];
					// This is the value CalcKontrollerQuantum has just written.
					drZ["Quantum"] = drCo["Quantum"];
					Zuordnung.Rows.Add(drZ);
				}
			}
			//das Zuordnungsmatrix an Hand der Checkmethoden aufbauen
			CalcAllChecks();
			//für jeder PK_kontrollor und PK_sammelauftrag die Punkte errechnen
			CalcWert();
		}

		public DataTable GetOptimaleZuordnung()
		{
			return null;
		}

		private void CalcKontrollerQuantum()
		{
			objQuantum = getDataAccessObject("KonZertAuftragQuantum");
			objQuantum.Sprache = Sprache;
			objQuantum.User = User;

			for (int i = 0; i < Kontrollore.Rows.Count; i++)
			{
				string PK_kontrollor = Kontrollore.Rows[i]["PK_Kontrollor"].ToString();
				// Reads the first result row for this Kontrollor with the "K" argument. An empty
				// result throws at Rows[0], and a DBNull Quantum makes Convert.ToInt32 throw;
				// either one aborts construction.
				Kontrollore.Rows[i]["Quantum"] = Convert.ToInt32(objQuantum.GetDaten(new string[] { PK_kontrollor, "K" }).Rows[0]["Quantum"]);
			}
		}
		
		/// <summary>
		/// wertet jeden Check nur einmal aus
		/// </summary>
		private void CalcAllChecks()
		{
			for (int i = 0; i < Zuordnung.Rows.Count; i++)
			{
				string sPK_Kontrollor = Zuordnung.Rows[i]["PK_Kontrollor"].ToString();
				string sPLZ = Zuordnung.Rows[i]["PLZ"].ToString();
				string sFK_Person = Zuordnung.Rows[i]["FK_Person"].ToString();
				string sPK_KonZertSammelAuftrag = Zuordnung.Rows[i]["PK_KonZertSammelAuftrag"].ToString();
				string sFK_Kunde = Zuordnung.Rows[i]["FK_Kunde"].ToString();

				// sKulturen stays empty and is passed as is to the category, MaxKontrollen and
				// Partnerbetriebe checks. The detail table below is fetched once per matrix row,
				// so each Sammelauftrag is queried once per Kontrollor.
				string sKulturen = "";

				//Dienstleistungen eines Sammelauftrages ermitteln
				DataTable t = objKontrollAuftragsVergabe.GetKontrollDetailAuftrag(sPK_KonZertSammelAuftrag);


				// Most checks follow one pattern: a non-KO entry writes its prioritaet when the
				// check passes, and a KO entry sets Gesperrt when it fails and writes no score.
				// PLZAbstand and MaxVorjahrskontrollen differ, and a checkname the switch does not
				// match is ignored.
				foreach (check c in checks)
				{
					if (c.check_)
					{
						switch (c.checkname)
						{
							case "Dienstleistung":
								{
									bool allesOk = true;
									// Every service of the Sammelauftrag has to pass, and the
									// first failure stops the loop. With no detail rows the check
									// counts as passed.
									foreach (DataRow drDL in t.Rows)
									{
										bool r = objKontrollAuftragsVergabe.CheckDienstleistung(sPK_Kontrollor, drDL["FK_KonZertDienstLeistung"].ToString(), "K", "");
										if (r == false)
										{
											allesOk = false;
											//soll der Auftrag überhaupt nicht an diesen Kontrollor vergegeben werden?
											if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true;
											break;
										}
									}
									if (allesOk && !(c.KO)) Zuordnung.Rows[i]["CheckDienstleistung"] = c.prioritaet;
								}
								break;
							case "Gebietseinschränkung":
								if (objKontrollAuftragsVergabe.CheckGebietEingeschraenkt(sPK_Kontrollor, sPLZ))
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckGebietseinschraenkung"] = c.prioritaet; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "Negativliste":
								if (objKontrollAuftragsVergabe.CheckNegOrganZuPerson(sPK_Kontrollor, sFK_Person, "K"))
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckNegativliste"] = c.prioritaet; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;

							case "Spezialgebiete":
								if (objKontrollAuftragsVergabe.CheckSpezialgebiet(sPK_Kontrollor, sFK_Kunde, "K"))
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckSpezialgebiet"] = c.prioritaet; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "Sprache":
								if (objKontrollAuftragsVergabe.CheckSprache(sPK_Kontrollor, sFK_Kunde, "K"))
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckSprache"] = c.prioritaet; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "ZeitVonOrgan":
								if (objKontrollAuftragsVergabe.CheckVergabeZeit(sPK_Kontrollor, VonZeit.ToString(), BisZeit.ToString(), "K"))
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckVergabeZeit"] = c.prioritaet; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "Kulturkategorien":
								if (objKontrollAuftragsVergabe.CheckKulturkategorien(sPK_Kontrollor, sFK_Person, "K", sKulturen))
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckKulturkategorien"] = c.prioritaet; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "Tierkategorien":
								if (objKontrollAuftragsVergabe.CheckTierkategorien(sPK_Kontrollor, sFK_Person, "K", sKulturen))
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckTierkategorien"] = c.prioritaet; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "MaxKontrollen":
								// The distinct Kontrollart ids of this Sammelauftrag are passed
								// along with the total row count of the whole matrix.
								List<Guid> lstKA= new List<Guid>();
								foreach (DataRow drKA in t.Rows)
								{
									lstKA.Add(ConvertEx.GuidFromValue(drKA["FK_KonZertArt"])); 
								}
								if (objKontrollAuftragsVergabe.CheckMaxKontrollen(sPK_Kontrollor, "K", sKulturen,Zuordnung.Rows.Count,lstKA.Distinct().ToArray()))
								{
									if (!(c.KO)) Zuordnung.Rows[i]["CheckMaxKontrollen"] = c.prioritaet;
								}
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "PLZAbstand":
								int pia, pik, PLZunterschied;
								#region PLZ unterschiede Checken
								try
								{
									// A PLZ that is not an integer, including an empty one, falls
									// back to a difference of 10000, which scores near zero. Only
									// FormatException is caught, so a number outside the int range
									// throws out of the method.
									pia = Convert.ToInt32(Zuordnung.Rows[i]["PLZ"].ToString());
									pik = Convert.ToInt32(Zuordnung.Rows[i]["PLZKontrollor"].ToString());
									PLZunterschied = Math.Abs(pia - pik);
								}
								catch (FormatException)
								{ PLZunterschied = 10000; }
								//Abstand ist umso größer je kleiner die Zahl ist
								if (PLZunterschied == 0)
								{
									// An identical PLZ gives the full prioritaet. This check
									// ignores KO and never sets Gesperrt.
									Zuordnung.Rows[i]["CheckPLZUnterschiede"] = c.prioritaet;
								}
								else
								{
									// Points are prioritaet divided by the difference, rounded to
									// even. With prioritaet 50, PLZ 8000 against 8010 gives 50/10
									// = 5. With prioritaet 10, a difference of 4 gives 2.5, which
									// rounds to 2. Any difference of at least twice prioritaet
									// gives 0.
									Zuordnung.Rows[i]["CheckPLZUnterschiede"] = Convert.ToInt32(1.00 / Convert.ToDouble(PLZunterschied) * Convert.ToDouble(c.prioritaet));
								}
								#endregion
								break;
							case "Vorjahrskontrollen":
								// The score grows with the count: prioritaet 5 and 3 earlier
								// controls give 15. A count of 0 blocks the pair only for a KO
								// entry.
								int anz = objKontrollAuftragsVergabe.CheckVorjahrskontrollen(sPK_Kontrollor, sFK_Kunde, "K");
								if (anz > 0)
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckVorjahrkontrollen"] = c.prioritaet * anz; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "MaxVorjahrskontrollen":
								List<Guid> lstKAMV = new List<Guid>();
								foreach (DataRow drKAMV in t.Rows)
								{
									lstKAMV.Add(ConvertEx.GuidFromValue(drKAMV["FK_KonZertArt"]));
								}
								// This check only blocks: it has no score column, and passing it
								// changes nothing.
								if (!(objKontrollAuftragsVergabe.CheckMaxVorjahrskontrollen(sPK_Kontrollor, sFK_Kunde, "K",lstKAMV.Distinct().ToArray())))
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
							case "Partnerbetriebe":
								// Scored like Vorjahrskontrollen, as prioritaet times the returned
								// count.
								int cpb = objKontrollAuftragsVergabe.CheckPartnerbetriebe(sPK_Kontrollor, sFK_Person, "K", sKulturen);
								if (cpb > 0)
								{ if (!(c.KO)) Zuordnung.Rows[i]["CheckPartnerbetriebe"] = c.prioritaet*cpb; }
								else
								{ if (c.KO) Zuordnung.Rows[i]["Gesperrt"] = true; }
								break;
						}
					}
				}
			}

		}
		/// <summary>
		/// Stores the raw pass or fail result of every check for each row, whatever the Checks list
		/// holds, with no prioritaet or KO handling. In the string-typed columns these results land
		/// as True or False text.
		/// </summary>
		private void CalcChecks()
		{
			for (int i = 0; i < Zuordnung.Rows.Count; i++)
			{
				#region Variablen
				string sPK_Kontrollor = Zuordnung.Rows[i]["PK_Kontrollor"].ToString();
				string sPLZ = Zuordnung.Rows[i]["PLZ"].ToString();
				string sFK_Person = Zuordnung.Rows[i]["FK_Person"].ToString();
				string sPK_KonZertSammelAuftrag = Zuordnung.Rows[i]["PK_KonZertSammelAuftrag"].ToString();
				string sFK_Kunde = Zuordnung.Rows[i]["FK_Kunde"].ToString();
				string sKulturen = "";
				Guid gFK_KonZertArtKontrollart = Guid.Empty;

				//Dienstleistung eines Sammelauftrages ermitteln
				DataTable t = objKontrollAuftragsVergabe.GetKontrollDetailAuftrag(sPK_KonZertSammelAuftrag);

				List<Guid> lstKA = new List<Guid>();
				foreach (DataRow drKA in t.Rows)
				{
					lstKA.Add(ConvertEx.GuidFromValue(drKA["FK_KonZertArt"]));
				}

				#endregion

				#region Dienstleistungen checken

				foreach (DataRow drDL in t.Rows)
				{
					bool r =
						objKontrollAuftragsVergabe.CheckDienstleistung(
							sPK_Kontrollor,
							drDL["FK_KonZertDienstLeistung"].ToString()
							, "K", "");
					//wenn nur 1 Dienstleistung nicht machbar ist dann ist der Kontrollor kontaminiert(unbrauchbar)
					if (!r)
					{
						// Set only when a service fails; when all pass, the column keeps its
						// earlier value.
						Zuordnung.Rows[i]["CheckDienstleistung"] = false;
						break;
					}
				}
				#endregion

				#region static checks

				Zuordnung.Rows[i]["CheckGebietseinschraenkung"] = objKontrollAuftragsVergabe.CheckGebietEingeschraenkt(sPK_Kontrollor, sPLZ);
				Zuordnung.Rows[i]["CheckNegativliste"] = objKontrollAuftragsVergabe.CheckNegOrganZuPerson(sPK_Kontrollor, sFK_Person, "K");
				Zuordnung.Rows[i]["CheckSpezialgebiet"] = objKontrollAuftragsVergabe.CheckSpezialgebiet(sPK_Kontrollor, sFK_Kunde, "K");
				Zuordnung.Rows[i]["CheckSprache"] = objKontrollAuftragsVergabe.CheckSprache(sPK_Kontrollor, sFK_Kunde, "K");
				Zuordnung.Rows[i]["CheckKulturkategorien"] = objKontrollAuftragsVergabe.CheckKulturkategorien(sPK_Kontrollor, sFK_Person, "K", sKulturen);
				Zuordnung.Rows[i]["CheckTierkategorien"] = objKontrollAuftragsVergabe.CheckTierkategorien(sPK_Kontrollor, sFK_Person, "K", sKulturen);
				Zuordnung.Rows[i]["CheckMaxKontrollen"] = objKontrollAuftragsVergabe.CheckMaxKontrollen(sPK_Kontrollor, "K", sKulturen, Zuordnung.Rows.Count,lstKA.Distinct().ToArray());
				#endregion

			}
		}


		/// <summary>
		/// Stores the raw absolute PLZ difference per row, for example 10 for 8000 against 8010, or
		/// 10000 for a non-integer PLZ. Unlike the PLZAbstand check it applies no prioritaet, so a
		/// larger distance gives a larger value.
		/// </summary>
		private void CalcPLZunterschiede()
		{
			int i = 0;
			while (i < Zuordnung.Rows.Count)
			{
				int pia, pik, PLZunterschied;
				try
				{
					pia = Convert.ToInt32(Zuordnung.Rows[i]["PLZ"].ToString());
					pik = Convert.ToInt32(Zuordnung.Rows[i]["PLZKontrollor"].ToString());
					PLZunterschied = Math.Abs(pia - pik);
				}
				catch (FormatException)
				{ PLZunterschied = 10000; }
				Zuordnung.Rows[i]["CheckPLZUnterschiede"] = PLZunterschied;
				i++;
			}
		}

		/// <summary>
		/// Sums all score columns into Wert. Gesperrt is not considered, so blocked pairs still
		/// get a total.
		/// </summary>
		public void CalcWert()
		{
			
			for (int i = 0; i < Zuordnung.Rows.Count; i++)
			{
				// Quantum, Max and Soll are not part of the sum. Example: CheckDienstleistung 10,
				// CheckSprache 5 and CheckPLZUnterschiede 5, with the rest at 0, give Wert 20. A
				// non-numeric cell makes Convert.ToInt32 throw.
				int wert = 0;
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckDienstleistung"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckGebietseinschraenkung"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckNegativliste"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckSpezialgebiet"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckSprache"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckKulturkategorien"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckTierkategorien"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckMaxKontrollen"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckVergabeZeit"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckVorjahrkontrollen"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckPartnerbetriebe"]);
				wert += Convert.ToInt32(Zuordnung.Rows[i]["CheckPLZUnterschiede"]);
				
				Zuordnung.Rows[i]["Wert"] = wert;
			}
		}
		#region Update
		public void Update()
		{
			try
			{
				// Commits the base class transaction; on error it rolls back and rethrows.
				this.CommitTran();
			}
			catch (Exception ex)
			{
				this.RollBackTran();
				throw ex;
			}
		}
		#endregion
		#endregion
	}
}
