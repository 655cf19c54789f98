/*
 * Edits action categories, their link to actions, and that link's assignment to roles, modules and
 * main menu entries, all saved in one transaction. GetMetaDaten gathers four context menus into
 * one combined table, hilInfoPortalMain, plus helper data for categories and actions. The Load
 * methods fetch the link tables for a single key on demand and filter their default view to that
 * key. Update saves the menu link table only once loadAktionsKategorieZuMenueEintrag has created
 * it.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class STAktionskategorien : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
	  {
		  get { return _dsMeta; }
		  set { _dsMeta = value; }
	  }

    /// <summary>
    /// These constants serve both as table names in DsDaten and as names of data access objects.
    /// </summary>
    public const string AktKatZuMenue = "AktionskategorieZuMenueEintrag";
    public const string AktKat = "STAktionskategorien";

		public DataTable DtAktKatZuMenue
	  {
			get { return DsDaten.Tables[AktKatZuMenue]; }
	  }

	  public DataTable DtAktKat
	  {
			get { return DsDaten.Tables[AktKat]; }
	  }

		public override void GetMetaDaten()
		{
		  // The first menu is added under metaName. Each later menu is renamed to the same name,
		  // so DataSet.Merge adds its rows to that existing table.
		  DataSet dsMeta = DsMeta = new DataSet();

			const string metaName = "hilInfoPortalMain";
			DataTable allMenus = GetContextMenu("InfoPortalMain");
			allMenus.TableName = metaName;
			dsMeta.Tables.Add(allMenus);

			// using disposes each temporary table after its rows are merged. The first table is
			// not disposed because it stays in DsMeta.
			using (allMenus = GetContextMenu("VerteilerMain"))
			{
				allMenus.TableName = metaName;
				dsMeta.Merge(allMenus);
			}
			using (allMenus = GetContextMenu("Umsatzverteilung"))
			{
				allMenus.TableName = metaName;
				dsMeta.Merge(allMenus);
			}
			using (allMenus = GetContextMenu("Fundraising"))
			{
				allMenus.TableName = metaName;
				dsMeta.Merge(allMenus);
			}

			dsMeta.Tables.Add(GetHilfsDaten(AktKat, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("STAktionen", StDeletedRow.Show));
		}

		public void LoadMasterMenuesToMetaData()
		{
			// The main-menu list is loaded only once per metadata set. It passes through
			// InsertRowForNothingSelected before being added.
			if (!DsMeta.Tables.Contains("hilHauptMenue"))
				DsMeta.Tables.Add(this.InsertRowForNothingSelected(getDataAccessObject("HauptMenueCmb").GetDaten("hilHauptMenue")));
		}

    public DataTable LoadMenues(string menueName)
    {
			// Each menu is fetched once and cached in DsMeta under its own name. On the first
			// fetch it is also merged into hilInfoPortalMain. A null or empty name returns null.
			if (!string.IsNullOrEmpty(menueName))
			{
				DataTable res = DsMeta.Tables[menueName];
				if (res == null)
				{
					res = GetContextMenu(menueName);
					res.TableName = menueName;
					DsMeta.Tables.Add(res);
					DsMeta.Tables["hilInfoPortalMain"].Merge(res);
				}
				return res;
			}
			else return null;
    }

		public void GetDaten(string[] param)
		{
			addDsTable(AktKat, param);
		  addDsTable("STAktionen", param);
			addDsTable("STAktionsKategorienZuAktionen", param);
		}

		public void LoadAktionsKatZuAktionZuRolle(Guid PK_AktionskategorieZuAktion)
		{
			string tableName = "AktionsKatZuAktionZuRolle";
			string substr = string.Format("FK_STAktionsKategorienZuAktionen = '{0}'", PK_AktionskategorieZuAktion);
			DataTable dt = DsDaten.Tables[tableName];
			// The query runs only when the table is missing or holds no row for this key. The row
			// filter then limits the default view to this key's rows.
			if (dt == null || dt.Select(substr).Length == 0)
				dt = addDsTable(tableName, tableName, true, true, PK_AktionskategorieZuAktion.ToString());
			dt.DefaultView.RowFilter = substr;
		}

		public void LoadAktionsKatZuAktionZuModule(Guid PK_AktionskategorieZuAktion)
		{
			const string tableName = "AktionsKatZuAktionZuModule";
			string substr = string.Format("FK_STAktionsKategorienZuAktionen = '{0}'", PK_AktionskategorieZuAktion);
			DataTable dt = DsDaten.Tables[tableName];
			if (dt == null || dt.Select(substr).Length == 0)
				dt = addDsTable(tableName, tableName, true, true, PK_AktionskategorieZuAktion.ToString());
			dt.DefaultView.RowFilter = substr;
		}

		public void loadAktionsKategorieZuMenueEintrag(int pk_AktionsKategorie)
		{
			// This always queries. The default values make new rows belong to this category, and
			// every main menu named in the visible rows is loaded into DsMeta.
			DataTable data = addDsTable(AktKatZuMenue, AktKatZuMenue, true, true, pk_AktionsKategorie.ToString());
			data.Columns["FK_Aktionskategorie"].DefaultValue = pk_AktionsKategorie;
			data.DefaultView.RowFilter = string.Format("FK_Aktionskategorie = {0}", pk_AktionsKategorie);

			for (int i = 0; i < data.DefaultView.Count; i++)
			{
				LoadMenues(data.DefaultView[i]["HauptMenue"].ToString());
			}

			// Rows.Find needs a primary key on DtAktKat and a loaded row for this category.
			// Otherwise dr is null and the next line throws.
			DataRow dr = DtAktKat.Rows.Find(pk_AktionsKategorie);
			data.Columns["Aktionskategorie"].DefaultValue = dr["Aktionskategorie"];
		}

		public void Update()
		{
			IDataAccessObject daoAktKat = getDataAccessObject(AktKat, true);
			IDataAccessObject daoAktKatZuAkt = getDataAccessObject("STAktionsKategorienZuAktionen", true);
			IDataAccessObject daoAktKatZuModule = getDataAccessObject("AktionsKatZuAktionZuModule", true);
			IDataAccessObject daoAktKatZuRolle = getDataAccessObject("AktionsKatZuAktionZuRolle", true);
			IDataAccessObject daoAktKatZuMenue = getDataAccessObject(AktKatZuMenue, true);

			try
			{
				BeginnTran();
				// The category, category-to-action and link tables are all saved inside the
				// transaction.
				daoAktKat.Update(DsDaten.Tables[AktKat]);
				daoAktKatZuAkt.Update(DsDaten.Tables["STAktionsKategorienZuAktionen"]);
				daoAktKatZuModule.Update(DsDaten.Tables["AktionsKatZuAktionZuModule"]);
				daoAktKatZuRolle.Update(DsDaten.Tables["AktionsKatZuAktionZuRolle"]);
				// The menu link table exists only after loadAktionsKategorieZuMenueEintrag, so it
				// is saved only in that case.
				if (DtAktKatZuMenue != null)
					daoAktKatZuMenue.Update(DtAktKatZuMenue);
				CommitTran();
			}
			catch
			{
				// Errors are passed on to the caller after the rollback.
				RollBackTran();
				throw;
			}
		}
	}
}
