/*
 * Loads a person's group memberships, responsibilities and group history into DsDaten, plus role
 * tables when LoadRolle is true, and writes them back between BeginnTran and CommitTran. GetDaten
 * makes two filtered copies of the history table, one for system groups and one for free groups.
 * LoadPersonWSMethodDatenTyp fetches per-method data tables on demand. Update saves each such
 * table named in PersonWSMethodDatenTypen, so GetDaten must run first. AddGruppeZuPerson reloads
 * the membership table, adds rows for absent groups and saves them at once.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class PersonZuGruppe : eCDataLib, IDataLib
	{
		#region Eigenschaften

		private static DataSet _dsMeta;

		/// <summary>
		/// Defaults to true. Set it to false before GetDaten to skip loading RolleZuPerson and
		/// PersonRollen and setting their row filters.
		/// </summary>
		private bool loadRolle = true;
		public bool LoadRolle 
		{
			get{return loadRolle;}
			set{ loadRolle = value;} 
		}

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

		public PersonZuGruppe()
		{
		}
		#endregion
		#region Öffentliche Methoden

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DsMeta.EnforceConstraints = false;
			LocObjectStore["GruppeZuPersonHistorySystem"].Merge(LocObjectStore["GruppeZuPersonHistory"]);
			LocObjectStore["GruppeZuPersonHistoryFrei"].Merge(LocObjectStore["GruppeZuPersonHistory"]);
			IDataAccessObject dao1 = getDataAccessObject("Get_AlleVerantwortlichkeiten");
			dao1.Sprache = Sprache;
			dao1.User = User;
			// Loaded with a single empty-string parameter and renamed, so the meta DataSet holds
			// it under hilVerantwortlichkeitenArt.
			DataTable dt = dao1.GetDaten(new string[] {""});
			dt.TableName = "hilVerantwortlichkeitenArt";
			DsMeta.Tables.Add(dt);
			DsMeta.Tables.Add(GetMitarbeiter("Mitarbeiter"));
		}	

    public void GetDatenReload(string[] param)
    {
      DsDaten.Merge(addDsTable("PersonZuGruppe", "PersonZuGruppe", true, param));
    }

		public void GetDaten(string[] param)
		{
			DsDaten.Clear();
			IDataAccessObject dao = getDataAccessObject("PersonZuGruppe");
			IDataAccessObject dao1 = getDataAccessObject("Verantwortlichkeiten");
			IDataAccessObject dao2 = getDataAccessObject("GruppeZuPersonHistory");
			IDataAccessObject dao3 = getDataAccessObject("PersonWSMethodDatenTypen");

			// Only param[0] goes to the membership and responsibility loads; the history load gets
			// the whole array.
			DsDaten.Merge(dao.GetDaten(new string[] {param[0]}));
			DsDaten.Merge(dao1.GetDaten(new string[] {param[0]}));
			DsDaten.Merge(dao3.GetDaten(new string[0]));
			DsDaten.Merge(dao2.GetDaten(param));

			// These defaults apply only to rows added after the load. If a column is absent,
			// Columns[...] returns null and this line throws.
			DsDaten.Tables["PersonZuGruppe"].Columns["MeinMandant"].DefaultValue = true;
			DsDaten.Tables["PersonZuGruppe"].Columns["AllowDel"].DefaultValue = true;
			DsDaten.Tables["Verantwortlichkeiten"].Columns["MeinMandant"].DefaultValue = true;

			// Copy keeps schema and rows. An older copy is removed first because Tables.Add throws
			// on a duplicate name, and Clear leaves tables in place on every reload.
			DataTable dt = DsDaten.Tables["GruppeZuPersonHistory"].Copy();
			dt.TableName = "GruppeZuPersonHistorySystem";
			if(DsDaten.Tables.Contains(dt.TableName))
				DsDaten.Tables.Remove(dt.TableName);
			DsDaten.Tables.Add(dt);

			dt = DsDaten.Tables["GruppeZuPersonHistory"].Copy();
			dt.TableName = "GruppeZuPersonHistoryFrei";
			if(DsDaten.Tables.Contains(dt.TableName))
				DsDaten.Tables.Remove(dt.TableName);
			DsDaten.Tables.Add(dt);
			
			// Filters act on DefaultView only, so each copy keeps all rows while bound views show
			// system or free groups separately.
			DsDaten.Tables["GruppeZuPersonHistoryFrei"].DefaultView.RowFilter = "System = false";
			DsDaten.Tables["GruppeZuPersonHistorySystem"].DefaultView.RowFilter = "System = true";

			if(loadRolle)
			{
				IDataAccessObject dao5 = getDataAccessObject("RolleZuPerson");
				IDataAccessObject dao6 = getDataAccessObject("PersonRollen");

				DsDaten.Merge(dao5.GetDatenSuche(new string[] {param[0]}));
				DsDaten.Merge(dao6.GetDatenSuche(new string[] {param[0]}));
			}

			DsDaten.Merge(DsMetaDaten);


			// Filters are set only when the role tables were loaded in this call.
			if(loadRolle)
			{
				DsDaten.Tables["RolleZuPerson"].DefaultView.RowFilter = "Del = 0";
				DsDaten.Tables["PersonRollen"].DefaultView.RowFilter = "Del = 0";
			}
		}

		public void LoadPersonWSMethodDatenTyp(DataRow row, string FK_Person, string FK_WSMethodes, bool alleKdl, bool alleKulturen, 
			bool alleProdukte, bool alleTiere, bool SaisonenBeruecksichtigen)
		{
			string busObj = row["BusinessObjekt"].ToString();
			bool allgemeingueltig = false;

			// A business-object name together with its matching flag marks the data as generally
			// valid; any other combination leaves the flag false.
			if(busObj == "PersonWSMethodDatenKDL" && alleKdl == true)
			{
				allgemeingueltig = true;
			}
			else if(busObj == "PersonWSMethodDatenKulturen" && alleKulturen == true)
			{
				allgemeingueltig = true;
			}
			else if(busObj == "PersonWSMethodDatenProdukte" && alleProdukte == true)
			{
				allgemeingueltig = true;
			}
			else if(busObj == "PersonWSMethodDatenTiere" && alleTiere == true)
			{
				allgemeingueltig = true;
			}
			else if(busObj == "PersonWSMethodDatenSaison" && SaisonenBeruecksichtigen == true)
			{
				allgemeingueltig = true;
			}
			

			string filter = string.Format("FK_Person = '{0}' and FK_WSMethodes = '{1}'", FK_Person, FK_WSMethodes);
			// Data is fetched only when the table is absent or has no row for this person and
			// method. Generally valid data is fetched with Guid.Empty for both keys instead of the
			// given keys.
			if(!DsDaten.Tables.Contains(busObj)
				|| DsDaten.Tables[busObj].Select(filter).Length == 0)
			{
				IDataAccessObject dao = getDataAccessObject(busObj);
				DataTable dt;
				if(allgemeingueltig)
				{
					dt = dao.GetDaten(new string[] {Guid.Empty.ToString(),Guid.Empty.ToString()});
				}
				else
				{
					dt = dao.GetDaten(new string[] {FK_Person, FK_WSMethodes});
				}
				DsDaten.Merge(dt);
			}
			else if(allgemeingueltig)
			{
				foreach(DataRow tmpRow in DsDaten.Tables[busObj].Select(filter))
				{
					tmpRow.Delete();
					tmpRow.AcceptChanges();
				}

			}
		}

		public bool isPersonInRolle(string pk_Person, string rolle)
		{
      IDataAccessObject dao = getDataAccessObject("GetRollenZuPerson");
      DataTable dt = dao.GetDaten(new string[]{pk_Person,rolle});
      bool retVal = dt.Rows.Count > 0;
			dt.Dispose();
			return retVal;		
		}		

		/// <summary>
		/// speichert die Daten des Datasets in die Person
		/// </summary>
		public void Update()
		{
			try
			{
				IDataAccessObject dao = getDataAccessObject("PersonZuGruppe",true);
				IDataAccessObject dao1 = getDataAccessObject("Verantwortlichkeiten",true);
				IDataAccessObject dao2 = getDataAccessObject("RolleZuPerson",true);
				IDataAccessObject dao4 = getDataAccessObject("PersonWSMethodDaten",true);

				BeginnTran();
				dao.Update(DsDaten.Tables["PersonZuGruppe"]);
				dao1.Update(DsDaten.Tables["Verantwortlichkeiten"]);
				// Saved only if present, since GetDaten skips this table when LoadRolle is false.
				if(DsDaten.Tables.Contains("RolleZuPerson"))
					dao2.Update(DsDaten.Tables["RolleZuPerson"]);
				// Each table named in PersonWSMethodDatenTypen and present in DsDaten is saved
				// through the single PersonWSMethodDaten object; names not loaded are skipped.
				foreach(DataRow dr in DsDaten.Tables["PersonWSMethodDatenTypen"].Rows)
				{
					if(DsDaten.Tables.Contains(dr["BusinessObjekt"].ToString()))
						dao4.Update(DsDaten.Tables[dr["BusinessObjekt"].ToString()]);
				}
				CommitTran();
			}
			catch(System.Exception exc)
			{
				RollBackTran();
				throw exc;
			}
		}

		public bool AddGruppeZuPerson(Guid fkPerson, params int[] gruppen)
		{
			bool exec = false;

			// Reloads the person's memberships first, so the check below compares against the
			// current rows.
			GetDatenReload(new string[] { fkPerson.ToString() });

			DataTable dt = DsDaten.Tables["PersonZuGruppe"];

			for (int i = 0; i < gruppen.Length; i++)
			{
				// A row is created only when none exists for this group and person.
				if (dt.Select("FK_Gruppe = " + gruppen[i].ToString() + " and FK_Person = '" + fkPerson.ToString() + "'").Length == 0)
				{
					DataRow dr = newRow(dt);
					dr["FK_Gruppe"] = gruppen[i];
					dr["FK_Person"] = fkPerson;
				}

			}
			try
			{
				IDataAccessObject dao1 = getDataAccessObject("PersonZuGruppe", true);
				
				// The whole PersonZuGruppe table is saved, so any other pending changes in it are
				// written too.
				BeginnTran();
				dao1.Update(DsDaten.Tables["PersonZuGruppe"]);
				CommitTran();
				return exec;
			}
			catch (System.Exception exc)
			{
				RollBackTran();
				throw exc;
			}
		}
		#endregion
	}

}
