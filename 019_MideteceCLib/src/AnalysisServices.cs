using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{

    /// <summary>		/// 
    /// This is a sample Data Lib that contains all Oracle Client          /// Access Methods called from a WebService via De Indirect Connection
    /// </summary>        	
    public class AnalysisServices : eCDataLib, IDataLib
    {
        /// <summary>		
        /// MetaDaten Dataset
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>		/// 
        /// Initialize Object        /
        /// </summary>		
        public AnalysisServices():base()
        {
        }
        #region Override
        /// <summary>		
        /// Load the MetaData
        /// </summary>
        protected override DataSet _DsMeta
        {
            // Static metadata set shared by all instances of this class.
            get{ return _dsMeta; }
            set{ _dsMeta = value; }
        }
        #endregion
        #region MetaTabellen
        /// <summary>       
        /// Datatable AnalysisServicesZuActiveComponents
        /// </summary>
        public DataTable DtAnalysisServicesZuActiveComponents
        {
            get { return DsDaten.Tables["AnalysisServicesZuActiveComponents"]; }
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Fire Stored Procedures or Select Statments to load necessary 
        /// Informaions(metadata). This function is called when you call the function
        /// LoadMetaDaten from a ChildClass. Metadata canbe a Information tabls for 
        /// Comboboxen or LookUpTables
        /// </summary>   
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            IDataAccessObject daoSalutation = this.getDataAccessObject("ActiveComponents");
            // The active-components lookup is stored as "hilActiveComponents", which
            // GetActiveComponent and GetActiveComponentFromCode read.
            DsMeta.Merge(daoSalutation.GetDaten("hilActiveComponents"));
            DsMeta.Tables.Add(GetAlleWaehrungen());
        }
        #endregion
        
        #region Ladefunktionen

        /// <summary>
        /// The explicit interface method does nothing; data is loaded only through GetDaten(Guid).
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Methode zum abholen der Daten des Analyseservices
        /// </summary>
        /// <param name="pk_AnalysisServices">Primaerschlüssel</param>

        public void GetDaten(System.Guid pk_AnalysisServices)
        {
            // Clear keeps the schema, so reloading for another service reuses the existing tables.
            DsDaten.Clear();
            var tabName = "AnalysisServices";

            // The header is stored under the alias "AnalysisService"; Update and
            // addNewAnalysisService use that alias, not "AnalysisServices".
            addDsTable(tabName, "AnalysisService" /* alias */, true, pk_AnalysisServices.ToString());

            // aktive components
            var dtACL = addDsTable("AnalysisServicesZuActiveComponents", pk_AnalysisServices.ToString());
            // New component rows take the service key automatically, and RegisterAutoSetPK handles
            // their primary keys.
            dtACL.Columns["FK_AnalysisServices"].DefaultValue = pk_AnalysisServices;
            RegisterAutoSetPK(dtACL);

            // st länder
            addDsTable("AnalysisServicesZuSTLaender", pk_AnalysisServices.ToString());

            // Master Data
            addDsTable("AnalysisServicesZuMasterData", pk_AnalysisServices.ToString());

            // Sample Products
            addDsTable("AnalysisServicesZuSampleProducts", pk_AnalysisServices.ToString());

            // Only master data and active components get a default foreign key; new rows in the
            // other two tables need it set by the caller.
            DsDaten.Tables["AnalysisServicesZuMasterData"].Columns["FK_AnalysisServices"].DefaultValue = pk_AnalysisServices;
        }


        #endregion
        #region UpdateFunktionen
        /// <summary>		/// 
        /// Updatet die datenBank nach √Ñnderungen in den Tabellen                  
        /// REMARK: function called from ParentsClass     /
        /// </summary>		
        public void Update()
        {
            // Get Dataacess Object for Updateing Proper Tables
            IDataAccessObject daoASV = this.getDataAccessObject("AnalysisServices", true);
            IDataAccessObject daoACL = this.getDataAccessObject("AnalysisServicesZuActiveComponents", true);
            IDataAccessObject daoStL = this.getDataAccessObject("AnalysisServicesZuSTLaender", true);
            IDataAccessObject daoMD = this.getDataAccessObject("AnalysisServicesZuMasterData", true);
            IDataAccessObject daoSP = this.getDataAccessObject("AnalysisServicesZuSampleProducts", true);
            try
            {
                // open transaction
                this.BeginnTran();

                // update header and pos

                daoASV.Update(DsDaten.Tables["AnalysisService"]);
                // Header first, then the child tables, all in one transaction, so the children can
                // refer to a header inserted in the same save.
                daoACL.Update(DsDaten.Tables["AnalysisServicesZuActiveComponents"]);
                daoStL.Update(DsDaten.Tables["AnalysisServicesZuSTLaender"]);
                daoMD.Update(DsDaten.Tables["AnalysisServicesZuMasterData"]);
                daoSP.Update(DsDaten.Tables["AnalysisServicesZuSampleProducts"]);

                // succeed we commit
                this.CommitTran();
            }
            catch
            {
                // failed we 
                this.RollBackTran();
                throw;
            }
        }
        #endregion
        /// <summary>
        /// Erstellt ein leere Analyseservice Zeile
        /// </summary>
        /// <param name="PK_Waehrung"> PK der Währung</param>
        /// <param name="pK_AnalysisServices">PK des Analyseservices</param>
        public void addNewAnalysisService(Guid PK_Waehrung, Guid pK_AnalysisServices)
        {
            var drASV = this.DsDaten.Tables["AnalysisService"].NewRow();
            drASV["PK_AnalysisServices"] =  pK_AnalysisServices;
            drASV["Aktiv"] = true;
            drASV["fuerGegenAnalyse"] = false;
            drASV["GueltigBis"] = System.DBNull.Value;
            // A new service starts active, without an end date and with price 0; the currency is
            // left empty when an empty GUID is passed.
            drASV["VoraussichtlicherPreis"] = 0;
            if (PK_Waehrung != System.Guid.Empty)
                drASV["FK_Waehrung"] = PK_Waehrung;

            this.DsDaten.Tables["AnalysisService"].Rows.Add(drASV);
        }

        /// <summary>
        /// holt die ActiveComponent Daten auf Basis des aktuelli gesetzten FKs
        /// </summary>
        /// <param name="dr">row of dephty</param>
        public void setActiveComponent(System.Data.DataRow dr)
        {
            // dr is read before the null test below, so a null row throws here.
            var drACC = GetActiveComponent(TB.toGuid(dr["FK_ActiveComponents"]));

            if (drACC != null && dr != null)
            {
                dr["Code"] = drACC["Code"];
                dr["Group"] = drACC["Group"];
                dr["ChemicalFamily"] = drACC["ChemicalFamily"];
                dr["Bezeichnung"] = drACC["Bezeichnung"]; ;
            }
        }

        /// <summary>
        /// f√ºgt eine neue activeComponente hinzu
        /// </summary>
        /// <param name="fk_ActiveComponent">Der Parameter fk_ActiveComponent gibt die ID der zuf√ºgenden activeComponente an</param>
        public void addActiveComponentResult(System.Guid fk_ActiveComponent)
        {
            // Duplicates are skipped: a component already linked to this service is not added
            // again, and neither is the empty GUID.
            if (fk_ActiveComponent != System.Guid.Empty
                && this.DtAnalysisServicesZuActiveComponents.Select(string.Format("FK_ActiveComponents = '{0}'", fk_ActiveComponent)).Length == 0)
            {
                var drACMetaData = GetActiveComponent(TB.toGuid(fk_ActiveComponent));
                if (drACMetaData != null)
                {
                    var drAC = this.DtAnalysisServicesZuActiveComponents.NewRow();

                    drAC["Code"] = drACMetaData["Code"];
                    drAC["FK_ActiveComponents"] = fk_ActiveComponent;
                    drAC["Group"] = drACMetaData["Group"];
                    drAC["ChemicalFamily"] = drACMetaData["ChemicalFamily"];
                    drAC["Bezeichnung"] = drACMetaData["Bezeichnung"];

                    this.DtAnalysisServicesZuActiveComponents.Rows.Add(drAC);
                }
            }
        }

        /// <summary>
        /// holt die ActiveComponente basierend auf der Code - wird dabei kein neuer FK gefunden, 
        /// dann wird die vorhandene informationen zur√ºck geschrieben
        /// </summary>
        public void SetActiveComponentFromCode(DataRow dr, string code)
        {
            if (dr != null)
            {
                var drAC = GetActiveComponentFromCode(code);
                // The code's component is taken only if it differs from the current one and is not
                // yet linked; otherwise the row keeps or reloads its current component.
                if (drAC != null && !drAC["PK_ActiveComponents"].Equals(dr["FK_ActiveComponents"])
                    && this.DtAnalysisServicesZuActiveComponents.Select(string.Format("FK_ActiveComponents = '{0}'", (System.Guid)drAC["PK_ActiveComponents"]))
                        .Length == 0) // check if an acitveComponent exists with current code, but wherby another pkey
                {
                    dr["FK_ActiveComponents"] = drAC["PK_ActiveComponents"];
                    dr["Group"] = drAC["Group"];
                    dr["ChemicalFamily"] = drAC["ChemicalFamily"];
                    dr["Bezeichnung"] = drAC["Bezeichnung"];
                }
                else
                { // wenn nicht dann pr√ºfe ob es einen Active component mit diesem PK Exists
                    drAC = GetActiveComponent(TB.toGuid(dr["FK_ActiveComponents"])); // Pr√ºfung vom aktuellem FK_ActiveComponents
                    if (drAC != null)
                    {
                        dr["Code"] = drAC["Code"];
                        dr["Group"] = drAC["Group"];
                        dr["ChemicalFamily"] = drAC["ChemicalFamily"];
                        dr["Bezeichnung"] = drAC["Bezeichnung"];
                    }
                    else
                    { // ansonsten default gesetzt
                        // With no matching component, the row is reset to null values.
                        dr["FK_ActiveComponents"] = DBNull.Value;
                        dr["Group"] = DBNull.Value;
                        dr["ChemicalFamily"] = DBNull.Value;
                        dr["Bezeichnung"] = DBNull.Value;
                        dr["Code"] = DBNull.Value;
                    }

                }
            }
        }


        /// <summary>
        /// Gibt ActiveComponent zur√ºck die in der Suchliste enthalten sind.
        /// </summary>
        /// <param name="PK_ActiveComponets">Der Parameter PK_ActiveComponets enth√§lt die ID einer ActiveComponent- Zeile</param>
        public DataRow GetActiveComponent(Guid PK_ActiveComponets)
        {
            // Rows.Find needs the primary key on the lookup table; it returns null when nothing
            // matches.
            return DsMetaDaten.Tables["hilActiveComponents"].Rows.Find(PK_ActiveComponets);
        }

        /// <summary>
        /// Gibt ActiveComponent Liste zur√ºck die in der SUchliste enthalten ist.
        /// </summary>
        /// <param name="Code_ActiveComponet">Enth√§lt als Parameter den Code der Active COmponente</param>
        public DataRow GetActiveComponentFromCode(string Code_ActiveComponet)
        {
            // Quotes are doubled to escape the code inside the filter expression; null is treated
            // as an empty code.
            var drs = DsMetaDaten.Tables["hilActiveComponents"].Select("Code = '" + (Code_ActiveComponet ?? "").Replace("'", "''") + "'");
            if (drs != null && drs.Length > 0)
                return drs[0];
            else
                return null;
        }
    }
}
