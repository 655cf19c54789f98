/*
 * Serves an extended person search. GetPersonen runs the basic search into the PersonSuche table
 * of DsDaten. GetPersonSucheEx can first store the persons now in PersonSucheExtended under a
 * search key through a stored procedure, and then reloads PersonSuche for that key. Several
 * Get...Daten methods pass the values of a SortedList, turned into a string array by GetStringArr,
 * to data-access objects. Private helpers build empty DataTable schemas, put a placeholder row at
 * the top of a table, and load article data.
 */
using System.Data;
using System.Collections;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System;
using System.Text;

namespace Midetec.eCLib
{
	public class PersonSucheInfoPortal : eCDataLib, IDataLib
	{
		#region Eigenschaften

		private static DataSet _dsMeta;
		/// <summary>
		/// Ui2Kernel.dsMeta-Eigenschaft
		/// </summary>
		protected override DataSet _DsMeta
		{
			get {return _dsMeta;}
			set {_dsMeta = value;}
		}

		#endregion
		#region Konstruktoren
		public PersonSucheInfoPortal()
		{
		}
		#endregion
		#region Öffentliche Methoden

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
		}
		
		public void GetDaten(string[] param)
		{
			// Reset, unlike Clear, also drops every table and relation, so DsDaten is rebuilt only
			// from this result and the meta data merged after it.
			DsDaten.Reset();
			DataSet ds = new DataSet();
			IDataAccessObject dao = getDataAccessObject("PersonSucheInfoPortal");
			DsDaten.Merge(dao.GetDaten(param));
			DsDaten.Merge(DsMetaDaten);
		}

     
		public void Update()
		{
			try
			{
				BeginnTran();
				CommitTran();
			}
			catch(System.Exception exc)
			{
				RollBackTran();
				throw exc;
			}
		}


		/// <summary>
		/// Loads all articles with the current language and user set on the data-access object. The
		/// result is renamed hilAlleArtikel so a later merge places it under that table name. Any
		/// exception from the load goes back to the caller.
		/// </summary>
		private DataTable GetArtikelDaten()
		{
			DataTable dt = new DataTable();
			try
			{
				IDataAccessObject dao = getDataAccessObject("Get_AlleArtikel");
				dao.Sprache = Sprache;
				dao.User = User;
				dt = dao.GetDaten(new string[0]);
				dt.TableName = "hilAlleArtikel";
			}
			catch(System.Exception exc)
			{
				throw exc;
			}

			return dt;
		}

		/// <summary>
		/// Inserts a placeholder row at the top of the table. String columns get three dashes when
		/// MaxLength is above 4, otherwise one dash, so an unlimited column (MaxLength -1) gets one
		/// dash. Non-nullable Int32, DateTime, Guid and Boolean columns get 0, the current time,
		/// Guid.Empty and false, so adding the row does not fail on a null. Non-nullable columns of
		/// other types keep their defaults.
		/// </summary>
		private void AddNewRow(DataTable dt)
		{
			DataRow dr = dt.NewRow();

			foreach(DataColumn dc in dt.Columns)
			{
				// The type is compared by its full name string, so only these exact framework
				// types match.
				string dcType = dc.DataType.ToString();

				// The else binds to the inner if, so non-string columns are not touched by this
				// block.
				if(dcType == "System.String")
					if(dc.MaxLength > 4)
						dr[dc.ColumnName] = "---";
					else
						dr[dc.ColumnName] = "-";

				if(!dc.AllowDBNull)
				{
					switch(dcType)
					{
						case "System.Int32":
							dr[dc.ColumnName] = 0;
							break;

						case "System.DateTime":
							dr[dc.ColumnName] = DateTime.Now;
							break;

						case "System.Guid":
							// Parsing the string form of Guid.Empty gives a value equal to
							// Guid.Empty.
							dr[dc.ColumnName] = new Guid(Guid.Empty.ToString());
							break;

						case "System.Boolean":
							dr[dc.ColumnName] = false;
							break;
					}
				}
			}
		
			// Index 0 puts the placeholder first in the Rows collection, ahead of rows already
			// loaded.
			dt.Rows.InsertAt(dr, 0);
		}

		#endregion

		/// <summary>
		/// Empty SystemGruppe schema with an Int32 PK_Gruppe and two string columns. No primary key
		/// is set, so repeated PK_Gruppe values are accepted.
		/// </summary>
		private DataTable CreateSystemGruppe()
		{
			DataTable dt = new DataTable("SystemGruppe");
			DataColumn dc = new DataColumn("PK_Gruppe");
			dc.DataType = System.Type.GetType("System.Int32");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("Gruppe");
			dc1.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("GruppeArt");
			dc2.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc2);

			return dt;
		}

		/// <summary>
		/// Same columns as CreateSystemGruppe but named FreieGruppe. Merges match tables by name,
		/// so the two stay separate.
		/// </summary>
		private DataTable CreateFreieGruppe()
		{
			DataTable dt = new DataTable("FreieGruppe");
			DataColumn dc = new DataColumn("PK_Gruppe");
			dc.DataType = System.Type.GetType("System.Int32");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("Gruppe");
			dc1.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("GruppeArt");
			dc2.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc2);

			return dt;
		}

		/// <summary>
		/// Empty KulturStamm schema. New rows get 0 for FlaecheMin and 999999999 for FlaecheMax
		/// unless values are given.
		/// </summary>
		private DataTable CreateKulturstamm()
		{
			DataTable dt = new DataTable("KulturStamm");
			DataColumn dc = new DataColumn("PK");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("Code");
			dc1.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("FK_Kultur");
			dc2.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc2);

			DataColumn dc3 = new DataColumn("FlaecheMin");
			dc3.DataType = System.Type.GetType("System.Int32");
			dc3.DefaultValue = 0;
			dt.Columns.Add(dc3);

			DataColumn dc4 = new DataColumn("FlaecheMax");
			dc4.DataType = System.Type.GetType("System.Int32");
			dc4.DefaultValue = 999999999;
			dt.Columns.Add(dc4);

			return dt;
		}

		/// <summary>
		/// Same layout as CreateKulturstamm, with FK_Tier and a StueckMin/StueckMax pair that
		/// defaults to 0 and 999999999.
		/// </summary>
		private DataTable CreateTierstamm()
		{
			DataTable dt = new DataTable("Tierstamm");
			DataColumn dc = new DataColumn("PK");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("Code");
			dc1.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("FK_Tier");
			dc2.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc2);

			DataColumn dc3 = new DataColumn("StueckMin");
			dc3.DataType = System.Type.GetType("System.Int32");
			dc3.DefaultValue = 0;
			dt.Columns.Add(dc3);

			DataColumn dc4 = new DataColumn("StueckMax");
			dc4.DataType = System.Type.GetType("System.Int32");
			dc4.DefaultValue = 999999999;
			dt.Columns.Add(dc4);

			return dt;
		}

		/// <summary>
		/// Guid key, Guid person reference and a string column, with no primary key set.
		/// </summary>
		private DataTable CreateLohnVerarbeiterZuPerson()
		{
			DataTable dt = new DataTable("LohnVerarbeiterZuPerson");
			DataColumn dc = new DataColumn("PK");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("FK_Person");
			dc1.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("Lohnverarbeiter");
			dc2.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc2);

			return dt;
		}

		/// <summary>
		/// Same shape as CreateLohnVerarbeiterZuPerson, with a PersonName string column.
		/// </summary>
		private DataTable CreateLieferant()
		{
			DataTable dt = new DataTable("Lieferant");
			DataColumn dc = new DataColumn("PK");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("FK_Person");
			dc1.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("PersonName");
			dc2.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc2);

			return dt;
		}

		/// <summary>
		/// Three Guid columns and two string columns, without a primary key.
		/// </summary>
		private DataTable CreateZutaten()
		{
			DataTable dt = new DataTable("Zutaten");
			DataColumn dc = new DataColumn("PK");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("PK_ProduktStamm");
			dc1.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("PK_Rohprodukt");
			dc2.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc2);

			DataColumn dc3 = new DataColumn("CodeGes");
			dc3.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc3);

			DataColumn dc4 = new DataColumn("Zutaten");
			dc4.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc4);

			return dt;
		}

		private DataTable CreateVerarbeitungsproduktZuVerarbeiter()
		{
			DataTable dt = new DataTable("VerarbeitungsproduktZuVerarbeiter");
			DataColumn dc = new DataColumn("PK");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("PK_ProduktStamm");
			dc1.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("CodeGes");
			dc2.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc2);

			DataColumn dc3 = new DataColumn("Produktkategorie");
			dc3.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc3);

			return dt;
		}

		/// <summary>
		/// Article schema with a Guid PK_Artikel and three string columns.
		/// </summary>
		private DataTable CreateArtikel()
		{
			DataTable dt = new DataTable("Artikel");
			DataColumn dc = new DataColumn("PK_Artikel");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			DataColumn dc1 = new DataColumn("Nummer");
			dc1.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc1);

			DataColumn dc2 = new DataColumn("ArtikelSprache");
			dc2.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc2);

			DataColumn dc3 = new DataColumn("Beschreibung");
			dc3.DataType = System.Type.GetType("System.String");
			dt.Columns.Add(dc3);

			return dt;
		}

		/// <summary>
		/// Takes its columns from a real PersonSuche query with fixed parameters, adds a Guid
		/// FK_User column and makes PK_Person the primary key. Later merges into
		/// PersonSucheExtended then match rows by person and update them rather than append.
		/// Setting the key needs a PK_Person column whose returned values are unique and not null.
		/// </summary>
		private DataTable CreatePersonSucheExtended()
		{
			IDataAccessObject dao = getDataAccessObject("PersonSuche");

			DataTable dt = new DataTable();

			string[] sqlParam;
			sqlParam = new string[]{"y?123?asda","0","0"};
			dt = dao.GetDaten(sqlParam);
			
			DataColumn dc = new DataColumn("FK_User");
			dc.DataType = System.Type.GetType("System.Guid");
			dt.Columns.Add(dc);

			dt.TableName = "PersonSucheExtended";
			dt.PrimaryKey = new DataColumn[] {dt.Columns["PK_Person"]};

			return dt;
		}

    /// <summary>
    /// lädt die Personendatan für ein Merge in PersonSucheExtended
    /// </summary>
    /// <param name="list"></param>
		public void GetPersonDaten(SortedList list)
		{
			DataTable dt = new DataTable();

			IDataAccessObject dao = getDataAccessObject("Get_TempPersonDaten");
			dt = dao.GetDaten(GetStringArr(list));
		}

    /// <summary>
    /// lädt die Finanzdatan für ein Merge in PersonSucheExtended
    /// </summary>
    /// <param name="list"></param>
    public void GetFinanzDaten(SortedList list)
		{
			DataTable dt = new DataTable();

			IDataAccessObject dao = getDataAccessObject("Get_TempFinanzDaten");
			dt = dao.GetDaten(GetStringArr(list));
		}

    /// <summary>
    /// lädt die Nummerdaten für ein Merge in PersonSucheExtended
    /// </summary>
    /// <param name="list"></param>
    public void GetNummerDaten(SortedList list)
		{
			DataTable dt = new DataTable();

			IDataAccessObject dao = getDataAccessObject("Get_TempNummerDaten");
			dt = dao.GetDaten(GetStringArr(list));
		}

    /// <summary>
    /// erzeugt einen String-Array als Übergabewert für die Stored Procedure
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
		private string[] GetStringArr(SortedList list)
		{
			// Sized one longer than the list, so the last slot stays null after the values are
			// copied in key order. An empty list gives a one-element array holding null.
			string[] strArr = new string[list.Values.Count + 1];
			
			IEnumerator myEnumerator = list.Values.GetEnumerator();
			// Current is only valid after MoveNext, so the enumerator is advanced once before the
			// loop. The MoveNext after the last value returns false and is ignored. A null value
			// in the list throws at ToString.
			myEnumerator.MoveNext();
			for ( int i = 0; i < list.Values.Count; i++)
			{
				strArr[i] = myEnumerator.Current.ToString();
				myEnumerator.MoveNext();
			}
			return strArr;
		}

    /// <summary>
    /// lädt die Korrekspondenzdatan für ein Merge in PersonSucheExtended
    /// </summary>
    /// <param name="list"></param>
    public void GetKorrenspondenzDaten(SortedList list)
		{
			DataTable dt = new DataTable();

			IDataAccessObject dao = getDataAccessObject("Get_TempKorrenspondenzDaten");
			dt = dao.GetDaten(GetStringArr(list));
		}

    /// <summary>
    /// lädt die KdlDaten für ein Merge in PersonSucheExtended
    /// </summary>
    /// <param name="list"></param>
    public void GetFeldStueckDaten(SortedList list)
		{
			DataTable dt = new DataTable();

			IDataAccessObject dao = getDataAccessObject("Get_TempFeldStueckDaten");
			dt = dao.GetDaten(GetStringArr(list));
		}

    /// <summary>
    /// lädt die Tierdaten für ein Merge in PersonSucheExtended
    /// </summary>
    /// <param name="list"></param>
    public void GetTierStammDaten(SortedList list)
		{
			DataTable dt = new DataTable();

			IDataAccessObject dao = getDataAccessObject("Get_TempTierStammDaten");
			dt = dao.GetDaten(GetStringArr(list));
		}

    /// <summary>
    /// lädt die Produktdaten für ein Merge in PersonSucheExtended
    /// </summary>
    /// <param name="list"></param>
    public void GetProduktDaten(SortedList list)
		{
			DataTable dt = new DataTable();

			IDataAccessObject dao = getDataAccessObject("Get_TempProduktDaten");
			dt = dao.GetDaten(GetStringArr(list));
		}

    /// <summary>
    /// lädt die Personen-Daten der Suche PK_Suche
    /// </summary>
    /// <param name="PK_Suche"></param>
    /// <param name="persDel"></param>
    /// <param name="inAuswSuchen"></param>
    public void GetPersonSucheEx(string PK_Suche, string persDel, bool inAuswSuchen)
    {
      DataTable dt;

      if (inAuswSuchen)
      {
        // PK_Suche must be a valid Guid string, otherwise new Guid throws before anything is sent.
        Guid pkSuche = new Guid(PK_Suche);
        StringBuilder sb = new StringBuilder();
        // One timestamp is taken before the loop, so every inserted row carries the same time.
        DateTime dtnow = DateTime.Now;
        foreach (DataRow dr in DsDaten.Tables["PersonSucheExtended"].Rows)
        {
          // A null or malformed PK_Person makes this parse throw, and nothing is sent.
          Guid pkPerson = new Guid(dr["PK_Person"].ToString());
          // Builds one batch with an insert per row holding the person, the search key, the
          // timestamp formatted in the current culture, and Midetec.eCLib.User.PK_Person. The
          // batch reaches the procedure as the @PrintSql text.
          sb.Append(" insert PersonSucheExtended values('" + pkPerson.ToString() + "','" + pkSuche.ToString() + "','" + dtnow.ToString() + "','" + Midetec.eCLib.User.PK_Person + "')");
        }
        // The rows are cleared after being read, so a second call without reloading sends an empty
        // batch.
        DsDaten.Tables["PersonSucheExtended"].Clear();

        var sqlParams = new ProzedurParameterCollection();
        sqlParams.Add(new ProzedurParameter("@PK_Suche", pkSuche));
        sqlParams.Add(new ProzedurParameter("@PrintSql", sb.ToString()));
        ExecuteProcedurNonQuery("eCert_TempPersonSucheEx@Ins", sqlParams);
      }

      // PersonSuche is emptied on both paths so this load does not mix with earlier results. The
      // table must already exist in DsDaten, or this line throws.
      DsDaten.Tables["PersonSuche"].Rows.Clear();

      dt = new DataTable();
      IDataAccessObject dao = getDataAccessObject("Get_TempPersonSucheEx");
      // The flag is passed in its ToString form, True or False.
      dt = dao.GetDaten(new string[] { PK_Suche, persDel, inAuswSuchen.ToString() });

      DsDaten.Merge(dt);
    }

    /// <summary>
    /// ruft die Personensuche auf für die im DataSet befindlichen Suchkriterien
    /// </summary>
    /// <param name="param"></param>
    public void GetPersonen(string[] param)
    {
      IDataAccessObject dao = getDataAccessObject("PersonSuche");
      // Old rows are cleared first because Merge would otherwise keep them beside, or update them
      // with, the new result.
      DsDaten.Tables["PersonSuche"].Rows.Clear();
      DsDaten.Merge(dao.GetDaten(param));
    }
	}

}
