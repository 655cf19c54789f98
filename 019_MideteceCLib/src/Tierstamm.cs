/*
 * Loads Tierstamm records with their housing-system, raw-product and alternative-code tables, plus
 * NaehrstoffAnfall, GVEFaktor and the lookup metadata, into DsDaten, and saves all six data tables
 * in one transaction. GetDaten relates the three child tables to Tierstamm through PK_Tierstamm
 * before merging, and sets defaults so new rows start with zero or empty values instead of DBNull.
 * GetDaten merges DsMetaDaten, so the metadata must be in place before it runs; the constructor
 * only reads the GVE decimal setting.
 */
using System;
using System.Data;  
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// eCLib-Tierstamm Klasse für Stammdaten Tiere
    /// </summary>
    public class Tierstamm: eCDataLib, IDataLib
 
    {
        #region EigenschaftenDeklaration

        /// <summary>
        /// Static, so one metadata set is shared by all Tierstamm instances; GetMetaDaten replaces
        /// it for every instance.
        /// </summary>
        private static DataSet _dsMeta;
        private int gveNachkomma;
        #endregion
	
		#region Konstanten

		#endregion
	
		#region Variablen

		#endregion

        
		protected override DataSet _DsMeta
		{
			get
			{
				return _dsMeta;
			}
			set
			{
				_dsMeta = value;
			}
		}

        public int GVENachkommastellen{ get{ return gveNachkomma; } }

        #region Methodenaufrufe

        public Tierstamm()
        {
            string StrGveNachkomma = LoadEinstellung("Tierstamm.GVEFaktor.Nachkommastellen");
            // A missing or non-numeric setting, or a value outside 0..4, gives 2 decimal places;
            // for example "4" stays 4 and "5" becomes 2.
            if(string.IsNullOrEmpty(StrGveNachkomma) || !int.TryParse(StrGveNachkomma,out gveNachkomma)) gveNachkomma = 2;
            else gveNachkomma = int.Parse(StrGveNachkomma);
            if(gveNachkomma<0 || gveNachkomma>4) gveNachkomma = 2;
        }

        public override void GetMetaDaten() 
		{	
			// A new set replaces the shared metadata, and the lookups are then added to it through
			// doDataSet.
			DsMeta = new DataSet();
			DataSet doDataSet = DsMeta;
			
			try 
			{
                doDataSet.Tables.Add(GetHilfsDaten("TierGattung", eCDataLib.StDeletedRow.Show));

			    doDataSet.Tables.Add(GetHilfsDatenLeer("WZ_TierStammKategorie", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("EingabeKategorie", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("Nährstoff", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("StandardEinheit", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("TierArt", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("CodeArt", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("HaltungsSystem", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("EinheitFaustzahl", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("EinheitZeitspanne", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("RisikoFaktor", eCDataLib.StDeletedRow.Show));
		        // Countries and raw products come from their own loaders instead of GetHilfsDaten.
		        doDataSet.Tables.Add(GetAlleLaender("StLaender"));
		        doDataSet.Tables.Add(GetAlleRohprodukte("Rohprodukt"));
			    doDataSet.Tables.Add(GetHilfsDaten("Einheit", eCDataLib.StDeletedRow.Show));
			    doDataSet.Tables.Add(GetHilfsDaten("BezugsgrößeKultur", eCDataLib.StDeletedRow.Show));
				doDataSet.Tables.Add(GetHilfsDaten("TierAusgabe",true,eCDataLib.StDeletedRow.Show));
            }
			catch(Exception ex) 
			{
				// A failed lookup is rethrown, leaving the shared metadata only partly filled.
				throw (ex);			
			}
			
			return;
		}

		public void GetDaten(string[] param) 
		{
			// Builds Tierstamm and its three child tables in a staging set, relates them, then
			// clears DsDaten, adds NaehrstoffAnfall and GVEFaktor, and merges in the staging data
			// and the metadata.
			DataSet doDataSet = new DataSet();
			
			try 
			{
				IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("Tierstamm");
				IDataAccessLayerBase.IDataAccessObject doDataAccessObject2 = getDataAccessObject("HaltungsSystemZuTierstamm");doDataAccessObject2.Sprache = Sprache;doDataAccessObject2.User = User;
                IDataAccessLayerBase.IDataAccessObject doDataAccessObject3 = getDataAccessObject("RohprodukteZuTierstamm");doDataAccessObject3.Sprache = Sprache;doDataAccessObject3.User = User;
                IDataAccessLayerBase.IDataAccessObject doDataAccessObject4 = getDataAccessObject("AlterNativerCodeZuTierstamm");doDataAccessObject4.Sprache = Sprache;doDataAccessObject4.User = User;

				doDataSet.Tables.Add(doDataAccessObject.GetDaten(param));
				doDataSet.Tables.Add(doDataAccessObject2.GetDaten(param));
                doDataSet.Tables.Add(doDataAccessObject3.GetDaten(param));
                doDataSet.Tables.Add(doDataAccessObject4.GetDaten(param));

				// Each relation creates a foreign-key constraint whose default rule cascades
				// deletes, so removing a Tierstamm row also removes its child rows, and every
				// child row must reference an existing PK_Tierstamm.
				doDataSet.Relations.Add("TierstammHaltungsSystemZuTierstamm",doDataSet.Tables["Tierstamm"].Columns["PK_Tierstamm"],doDataSet.Tables["HaltungsSystemZuTierstamm"].Columns["FK_Tierstamm"]);
                doDataSet.Relations.Add("TierstammRohprodukteZuTierstamm", doDataSet.Tables["Tierstamm"].Columns["PK_Tierstamm"], doDataSet.Tables["RohprodukteZuTierstamm"].Columns["FK_Tierstamm"]);
                doDataSet.Relations.Add("TierstammAlterNativerCodeZuTierstamm", doDataSet.Tables["Tierstamm"].Columns["PK_Tierstamm"], doDataSet.Tables["AlterNativerCodeZuTierstamm"].Columns["FK_Tierstamm"]);

                doDataSet.Tables["Tierstamm"].Columns["Code"].DefaultValue = string.Empty;
                doDataSet.Tables["Tierstamm"].Columns["Bezeichnung"].DefaultValue = string.Empty;
                doDataSet.Tables["Tierstamm"].Columns["KgTsProJahr"].DefaultValue = 0;

                doDataSet.Tables["RohprodukteZuTierstamm"].Columns["StandardErtrag"].DefaultValue = 0;

				// Emptied before addDsTable and the merges, so all tables are refilled from the
				// new queries.
				DsDaten.Clear();

                RegisterAutoSetPK(addDsTable("NaehrstoffAnfall",param));
                RegisterAutoSetPK(addDsTable("GVEFaktor",param));

                // Set on the DsDaten tables, so the defaults apply to rows added there later.
                DsDaten.Tables["NaehrstoffAnfall"].Columns["Menge"].DefaultValue = 0;
                DsDaten.Tables["NaehrstoffAnfall"].Columns["FK_STLaender"].DefaultValue = Guid.Empty;
                DsDaten.Tables["GVEFaktor"].Columns["FaktorGVE"].DefaultValue = 0;
                DsDaten.Tables["GVEFaktor"].Columns["FaktorDGVE"].DefaultValue = 0;

                DsDaten.Merge(doDataSet);
                DsDaten.Merge(DsMetaDaten);
            }
			catch(Exception ex) 
			{
				throw (ex);			
			}
		}

		public void Update() 
		{
			try 
			{
				// Saves Tierstamm first and its dependent tables after it, in one transaction; any
				// failure rolls back all six writes and rethrows.
				IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("Tierstamm", true);
				IDataAccessLayerBase.IDataAccessObject doDataAccessObject2 = getDataAccessObject("NaehrstoffAnfall", true);
                IDataAccessLayerBase.IDataAccessObject doDataAccessObject3 = getDataAccessObject("GVEFaktor", true);
                IDataAccessLayerBase.IDataAccessObject doDataAccessObject4 = getDataAccessObject("HaltungsSystemZuTierstamm", true);
                doDataAccessObject4.Sprache = Sprache;doDataAccessObject4.User = User;

                IDataAccessLayerBase.IDataAccessObject doDataAccessObject5 = getDataAccessObject("RohprodukteZuTierstamm", true);
                doDataAccessObject5.Sprache = Sprache;doDataAccessObject5.User = User;

                IDataAccessLayerBase.IDataAccessObject doDataAccessObject6 = getDataAccessObject("AlterNativerCodeZuTierstamm", true);
                doDataAccessObject6.Sprache = Sprache;doDataAccessObject6.User = User;


				BeginnTran();
				doDataAccessObject.Update(DsDaten.Tables["Tierstamm"]);
				doDataAccessObject2.Update(DsDaten.Tables["NaehrstoffAnfall"]);
                doDataAccessObject3.Update(DsDaten.Tables["GVEFaktor"]);
                doDataAccessObject4.Update(DsDaten.Tables["HaltungsSystemZuTierstamm"]);
                doDataAccessObject5.Update(DsDaten.Tables["RohprodukteZuTierstamm"]);
                doDataAccessObject6.Update(DsDaten.Tables["AlterNativerCodeZuTierstamm"]);
				CommitTran();
			}
			catch(Exception ex) 
			{
				RollBackTran();
				throw ex;
			}
		}

        #endregion
    }
};
