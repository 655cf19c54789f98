/*
 * Loads lookup tables for deadline-management screens into a metadata DataSet, reads cluster rows
 * for given deadline keys, and runs stored procedures that create, extend or dissolve a cluster.
 * GetMetaDaten builds its tables in a fresh DataSet and merges them into DsMetaDaten once, at the
 * end. GetDatenFrist and GetDatenFristSearch add their results to DsDaten through addDsTable, and
 * Update later writes the "FristenmanagementCluster" table from there. Cluster generates the new
 * cluster key on the client and hands it to CreateCluster, so the caller can address the cluster
 * the procedure creates.
 */
namespace Midetec.eCLib
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Data;
	using BusinessLayerBase.PA;
	using DataAccessLayerBase;
	using Midetec.Core;
	using Midetec.Core.Data;
	using IDataAccessLayerBase;
	using ValnoVio.eCInterfaces;

	public class FristenManagementCluster : eCDataLib, IDataLib
	{
		/// <summary>
		/// Table name that GetDatenFristSearch gives its result and that DtSuFCluster reads back.
		/// </summary>
		public const string SuFMgmtCluster = "FristenManagementCluster";

		public override void GetMetaDaten()
		{
			// Every table is collected in this new DataSet, which is also assigned to DsMeta, and
			// reaches DsMetaDaten only through the Merge at the end.
			DataSet dsMeta = DsMeta = new DataSet();

			dsMeta.Tables.Add(GetHilfsDaten("FMInfo1", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("FMInfo2", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("FMInfo3", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("FristStatus", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("Massnahmenstatus", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("CARIssue", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("CARCategory", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("Kriterienart", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("FristenCopyFields", StDeletedRow.Hide));
			dsMeta.Tables.Add(GetHilfsDaten("Fristart", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("Fristentyp", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("AbweichungKategorie", true, StDeletedRow.Show));
			dsMeta.Tables.Add(GetHilfsDaten("Kontrollergebnis", true, StDeletedRow.Show));
			DataTable dtZeitEinheit = GetHilfsDatenText("ZeitEinheit", true);
			// The first column becomes the key so rows can be found by key with Rows.Find.
			dtZeitEinheit.PrimaryKey = new DataColumn[] { dtZeitEinheit.Columns[0] };
			dsMeta.Tables.Add(dtZeitEinheit);
			DataTable workflowSchrittDataTable = getDataAccessObject("WorkFlowSchrittLoc").GetDaten(new string[2]);
			// The placeholder row is added before the rename; the table is queried with a
			// two-element array of nulls.
			InsertRowForNothingSelected(workflowSchrittDataTable);
			workflowSchrittDataTable.TableName = "hilWfSchrittCmb";
			dsMeta.Tables.Add(workflowSchrittDataTable);
			dsMeta.Tables.Add(GetAlleKonZertDienstleistungen("KonZertDienstleistungen", false, true));

			dsMeta.Tables.Add(GetKonZertSaison("KonZertSaisonen", false, true));
			dsMeta.Tables.Add(GetHilfsDaten("Kontrollbegleitung", StDeletedRow.Show));
			DataTable dtStatusIcon = GetHilfsDaten("FMStatusIcon", StDeletedRow.Show);
			// The filter acts only on the default view, so bound controls hide the filtered rows
			// while they stay in the table.
			dtStatusIcon.DefaultView.RowFilter = "Reihung > -1 and Del = 0";
			dsMeta.Tables.Add(dtStatusIcon);
			dsMeta.Tables.Add(GetHilfsDaten("MasterCLFMModus", StDeletedRow.Show));

			var dap = getDataAccessObject("SanktionsstufenModell");
			DataTable sanktionsstufenModell = dap.GetDaten();
			InsertRowForNothingSelected(sanktionsstufenModell);
			sanktionsstufenModell.TableName = "hilSanktionsstufenModell";
			dsMeta.Tables.Add(sanktionsstufenModell);

			dsMeta.Tables.Add(GetHilfsDatenLeer("ErfuellungsnachweisStatus", StDeletedRow.Show));

			dsMeta.Tables.Add(GetAlleKonZertSaisonen("Konzertsaison", false));

			var stufe = getDataAccessObject("SanktionsStufe");
			DataTable sanktionsstufen = stufe.GetDaten();
			sanktionsstufen.TableName = "hilSanktionsstufe";
			InsertRowForNothingSelected(sanktionsstufen);
			dsMeta.Tables.Add(sanktionsstufen);

			var verant = getDataAccessObject("VerantwortlichkeitenMitHauptVerantw");
			DataTable verantwortlichkeit = verant.GetDaten();
			verantwortlichkeit.TableName = "hilVerantwortlichkeit";
			InsertRowForNothingSelected(verantwortlichkeit);
			dsMeta.Tables.Add(verantwortlichkeit);
			dsMeta.Tables.Add(GetHilfsDaten("KontrollModus", StDeletedRow.Show));

			IDataAccessLayerBase.IDataAccessObject daoFristBezugZeitpunktCmb = getDataAccessObject("FristBezugZeitpunktCmb");
			DataTable dtHilFristBezugZeitpunkt = daoFristBezugZeitpunktCmb.GetDaten();
			dtHilFristBezugZeitpunkt.TableName = "hilFristBezugZeitpunktCmb";
			// The key is set on FK_WfSchritt before the placeholder row is inserted, with the
			// extra argument 0.
			dtHilFristBezugZeitpunkt.PrimaryKey = new DataColumn[] { dtHilFristBezugZeitpunkt.Columns["FK_WfSchritt"] };
			InsertRowForNothingSelected(dtHilFristBezugZeitpunkt, 0);
			dsMeta.Tables.Add(dtHilFristBezugZeitpunkt);

			DataTable dtKontrollArten = GetAlleKontrollArten("KontrollArten", false);
			// Setting an empty key does not restore AllowDBNull on the former key column, so it is
			// enabled below before the "---" row with a DBNull first value is inserted at position
			// 0.
			dtKontrollArten.PrimaryKey = new DataColumn[] { };
			var dr = dtKontrollArten.NewRow();
			dr[0] = DBNull.Value;
			dr["Bezeichnung"] = "---";
			dtKontrollArten.Columns[0].AllowDBNull = true;
			dtKontrollArten.Rows.InsertAt(dr, 0);
			dsMeta.Tables.Add(dtKontrollArten);
			dsMeta.Tables.Add(GetHilfsDaten("FristenKategorie", StDeletedRow.Show));

			// The same access object is queried twice, with "0" and "1"; the second result is
			// renamed because a DataSet rejects two tables with the same name.
			DataTable dtWorkflowMenueMain = getDataAccessObject("CMWorkflowMenue").GetDaten(new string[] { "Fristenmanagement", "0" });
			dsMeta.Tables.Add(dtWorkflowMenueMain);
			DataTable dtWorkflowMenueUI = getDataAccessObject("CMWorkflowMenue").GetDaten(new string[] { "Fristenmanagement", "1" });
			dtWorkflowMenueUI.TableName = "CMWorkflowMenueUI";
			dsMeta.Tables.Add(dtWorkflowMenueUI);

			DsMetaDaten.Merge(dsMeta);
		}

		public DataTable DtSuFCluster
		{
			get
			{
				// The DataTableCollection indexer returns null when no table of this name has been
				// loaded yet.
				return DsDaten.Tables[SuFMgmtCluster];
			}
		}

		public void GetDaten(string[] param)
		{
			// Only the Guid-based loaders are supported; the string-array entry point of IDataLib
			// throws.
			throw new NotSupportedException();
		}

		public DataTable GetDatenFrist(Guid pk_Frist)
		{
			// Wraps the single key in an array and keeps clustered at its default of false.
			return GetDatenFrist(new Guid[] { pk_Frist });
		}

		public DataTable GetDatenFrist(Guid[] pk_Frist, bool clustered = false)
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FristenmanagementCluster");
			// Keys are joined with "|", so two keys become "key1|key2", and the flag goes in as
			// "True" or "False" from bool.ToString.
			DataTable ret = dao.GetDaten(new string[] { string.Join("|", pk_Frist.Select(f => f.ToString()).ToArray()), clustered.ToString() });
			addDsTable(ret);
			return ret;
		}

		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("SanktionUndFristenManagement");
			// Writes the changes in the loaded cluster table back through the
			// "SanktionUndFristenManagement" access object.
			dao.Update(DsDaten.Tables["FristenmanagementCluster"]);
		}

		/// <summary>
		/// Führt die Operation Clustern durch
		/// </summary>
        public void CreateCluster(Guid PK_FristenmanagementCluster,
                            Guid PK_Fristenmanagement,
                            string PK_Fristenmanagements)
		{
			// Besides the keys, the procedure gets the current user's language and person key.
			ExecuteProcedur("eCert_FristenmanagementClusterCreate@Execute",
				new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagementCluster", PK_FristenmanagementCluster),
				new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagement", PK_Fristenmanagement),
				new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagements", PK_Fristenmanagements),
				new IDataAccessLayerBase.ProzedurParameter("@Sprache", Midetec.eCLib.User.Sprache),
				new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person));
		}

		/// <summary>
		/// Führt die Operation Entbündeln durch
		/// </summary>
		public void DeleteCluster(Guid PK_FristenmanagementCluster,
										string PK_Fristenmanagements,
										bool copyParentClusteredFirstData = false)
		{
			// The string of deadline keys is passed under the parameter name
			// @PK_FristenManagement.
			ExecuteProcedur("eCert_FristenmanagementClusterDelete@Execute",
				new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagementCluster", PK_FristenmanagementCluster),
				new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagement", PK_Fristenmanagements),
				new IDataAccessLayerBase.ProzedurParameter("@CopyParentClusteredFirstData", copyParentClusteredFirstData),
				new IDataAccessLayerBase.ProzedurParameter("@Sprache", Midetec.eCLib.User.Sprache),
				new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person));
		}

		/// <summary>
		/// Führt die Operation Clustern durch
		/// </summary>
		public Guid Cluster(Guid pk_FristenManagement, List<Guid> fristen)
		{
			// A comb guid is created here rather than in the database, so this method can return
			// the key of the cluster the procedure creates.
			Guid _PK_FristenmanagementCluster = GuidEx.NewCombGuid();
			// For two keys the string is "key1|key2"; an empty list gives an empty string.
			string param = string.Join("|", fristen.Select(f => f.ToString()).ToArray());
			CreateCluster(_PK_FristenmanagementCluster, pk_FristenManagement, param);
			return _PK_FristenmanagementCluster;
		}

		private DataTable GetDatenWorkFlow(Guid pk_KonzertsammelauftragCluster)
		{
			DataAccessProzedurAdapter pa = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.FristenManagement,
															  ProzedurAdapter.ProzedurAdapterKategorie.WorkFlow,
															  ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
			// Values are positional and must keep the order of the procedure parameters given in
			// the inline notes; null leaves a parameter unset.
			return pa.GetDaten(new string[] {	null, 									/* @PK_Kampagne */
												null, 									/* @PK_Objekt */
												pk_KonzertsammelauftragCluster.ToString(), 	/* @PK_Fristenmanagement */
												"1",									/* @CEh */
												null, 									/* @SB */
												"0", 									/* @UUB */
												"5", 									/* @Sprache  */
												null, 									/* @FilterKriteriumId */
												"1",                                	/* @ParentCluster */
												"0",                                	/* @Cluster */
												"1" }, 									/* @ClusterFristen */
												"SanktionUndFristenManagement");
		}

		public DataTable GetDatenFristSearch(Guid pk_KonzertsammelauftragCluster)
		{
			DataTable ret = GetDatenWorkFlow(pk_KonzertsammelauftragCluster);
			// Renaming lets DtSuFCluster find the table in DsDaten.
			ret.TableName = SuFMgmtCluster;
			// The view keeps only rows whose ParentCluster is false, so parent cluster rows stay
			// in the table but are hidden.
			ret.DefaultView.RowFilter = " ParentCluster = false ";
			addDsTable(ret, false, false, false);
			return ret;
		}


		/// <summary>
		/// Führt die Operation Fristen hinzufügen durch
		/// </summary>
		public void AddCluster(Guid PK_FristenmanagementCluster,
									string PK_Fristenmanagements)
		{
			// Unlike create and delete, this procedure is called without @FK_User.
			ExecuteProcedur("eCert_FristenmanagementClusterAdd@Execute",
				new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagementCluster", PK_FristenmanagementCluster),
				new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagement", PK_Fristenmanagements),
				new IDataAccessLayerBase.ProzedurParameter("@Sprache", Midetec.eCLib.User.Sprache));
		}
	}
}
