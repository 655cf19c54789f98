using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
    /// <summary>		
    /// This is a sample Data Lib that contains all Oracle Client          
    /// Access Methods called from a WebService via De Indirect Connection
    /// </summary>
    public class Probe : eCDataLib, IDataLib
    {

        /// <summary>		
        /// MetaDaten Dataset
        /// </summary>
        private static DataSet _dsMeta;

        #region Name of the Tables

        /// <summary>		
        /// Table for Table Probe
        /// </summary>
        public const string _Probe = "Probe";

        /// <summary>
        /// Table for Table ProbeZuProbenbehaelter
        /// </summary>
        public const string _ProbeZuProbenBehaelter = "ProbeZuProbenBehaelter";

        /// <summary>
        /// Name der AktiveComponents - Tabelle
        /// </summary>
        public const string ACT_COMP = "ProbeZuActiveComponents";

        /// <summary>
        /// Name der Sample Products - Tabelle
        /// </summary>
        public const string SAMP_PROD = "ProbeZuSampleProducts";

        /// <summary>
        /// Name der Master Data - Tabelle
        /// </summary>
        public const string MASTERDATA = "ProbeZuMasterData";

        #endregion

        #region Override

        /// <summary>		
        /// Load the MetaData
        /// </summary>
        protected override DataSet _DsMeta
        {
            // Static metadata set shared by all Probe instances.
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>		
        /// Fire Stored Procedures or Select Statments to load necessary
        /// informaions(metadata). This function is called when you call the function    
        /// LoadMetaDaten from a ChildClass. Metadata canbe a Information tabls for     
        /// Comboboxen or LookUpTables
        /// </summary> 
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();

            #region Tables

            dsMeta.Tables.Add(this.GetLaender("LandLieferant"));
            dsMeta.Tables.Add(this.GetLaender("LandProbenNehmer"));
            // The country tables are stored as "hilLandLieferant" and "hilLandProbenNehmer"; each
            // gets a row for "nothing selected".
            InsertRowForNothingSelected(dsMeta.Tables["hilLandLieferant"]);
            InsertRowForNothingSelected(dsMeta.Tables["hilLandProbenNehmer"]);

            dsMeta.Tables.Add(this.GetHilfsDaten("ProbenArt"));
            dsMeta.Tables.Add(this.GetHilfsDaten("ProbenBehaelter"));
            dsMeta.Tables.Add(GetHilfsDaten("ProbenGrund"));
            dsMeta.Tables.Add(GetHilfsDaten("ProbenKategorie"));
            dsMeta.Tables.Add(GetHilfsDaten("ProbenStandort"));
            dsMeta.Tables.Add(GetHilfsDaten("ProbenBehaelterStandort"));
            dsMeta.Tables.Add(GetHilfsDaten("ProbeProjekt"));
            dsMeta.Tables.Add(GetHilfsDaten("ProbeStandort"));
            var dtNrKreis = this.GetAlleNrKreisArt(3043325);
            // Renamed so forms find the number-range types under "hilNummernKreis".
            dtNrKreis.TableName = "hilNummernKreis";
            dsMeta.Tables.Add(dtNrKreis);
            #endregion
        }
        #endregion

        #region Construktors

        /// <summary>		
        /// InitializeObject
        /// </summary>
        public Probe()
        {
        }

        /// <summary>
        /// Initializiert angeforderte Probe
        /// </summary>
        /// <param name="formMode">ermittelt vom welchem verberich das forumular geoeffnet wird (global, workflow, person)</param>
        /// <param name="pk_Probe">gibt bei einem Workflow Zugriff oder einem anderen bekannten Zugriff den entsprechende Primaerschluessel mit, falls Global wird empty benutzt</param>
        /// <param name="pk_Person">nur bei Workflow gefuellt und dort der PersonenPK</param>
        /// <param name="pk_KonZertSammelauftrag">wird gefuellt falls das Formular vormit dem KonZertSammelAuftrag verknuepft werden soll , gerufen wird. im allgemen der PK des KonZertSammelauftrags</param>
        public Probe(ProbeIsCalledFrom formMode, Guid pk_Probe, Guid pk_Person, Guid pk_KonZertSammelauftrag, Guid pk_PersonKontrollor)
        {
            this.FormMode = formMode;
            this.PK_Probe = pk_Probe;
            this.FK_Person = pk_Person;
            this.FK_KonZertSammelauftrag = pk_KonZertSammelauftrag;
            this.FK_PersonKontrollor = pk_PersonKontrollor;
        }

        #endregion

        #region Properties

        /// <summary>
        /// PrimaryKey des Probe Datensatzes 
        /// </summary>
        public Guid PK_Probe { get; private set; }

        /// <summary>
        /// PrimaryKey des Personen Datensatzes
        /// </summary>
        public Guid FK_Person { get; private set; }

        /// <summary>
        /// PrimaryKey des PersonenKontrolleur Datensatzes
        /// </summary>
        public Guid FK_PersonKontrollor { get; private set; }

        /// <summary>
        /// PrimaryKey des SammelKonZert Auftrags Datensatzes
        /// </summary>
        public Guid FK_KonZertSammelauftrag { get; private set; }

        /// <summary>
        /// setzt den formMode ob von extern, Workflow oder global das Formular/Anzeige geoeffnet wird.
        /// </summary>		
        public ProbeIsCalledFrom FormMode { get; private set; }

        /// <summary>
        /// Datarow of id
        /// </summary>
        public DataRow ActRow { get; private set; }

        /// <summary>
        /// zeigt an ob evtl. bei Firmen der Onlinestatus ungleich ist.
        /// </summary>
        public Boolean IsOnlineStatusUngleich { get; set; }

        /// <summary>
        /// gibt die  Datentabelle ProbeZuMasterData zur√ºck
        /// </summary>
        public DataTable DtProbeZuMasterData
        {
            get { return DsDaten.Tables[MASTERDATA]; }
        }

        /// <summary>
        /// gibt die  Datentabelle Probe zur√ºck
        /// </summary>
        public DataTable DtProbe
        {
            get { return DsDaten.Tables[_Probe]; }
        }

        /// <summary>
        /// gibt die  Datentabelle ProbeZuProbenBehaelter zur√ºck
        /// </summary>
        public DataTable DtProbeZuProbenBehaelter
        {
            get { return DsDaten.Tables[_ProbeZuProbenBehaelter]; }
        }

        #endregion

        #region Methods

        #region Daten laden

        /// <summary>	
        /// Gibt Daten zur aktuellen Probe zur√ºck	
        /// </summary>
        public void GetDaten(string[] param)
        {
            // The sample key is taken from param[1], not param[0]; the whole array goes to the
            // Probe loader.
            var pkProbe = param[1];
            this.PK_Probe = new Guid(pkProbe);

            //Probe
            var dtProbe = this.addDsTable(_Probe, param);

            if (dtProbe.Rows.Count > 0)
            {
                var dr = dtProbe.Rows[0];
                // A DBNull in isOnlineStatusUngleich would make this cast throw.
                this.IsOnlineStatusUngleich = (bool)dr["isOnlineStatusUngleich"];
            }
            
            //AC
            setDefaultPK_Probe(this.addDsTable(Probe.ACT_COMP, new string[] { pkProbe }), this.PK_Probe);

            //SP
            setDefaultPK_Probe(this.addDsTable(Probe.SAMP_PROD, new string[] { pkProbe }), this.PK_Probe);

            //MasterDat
            setDefaultPK_Probe(this.addDsTable(Probe.MASTERDATA, new string[] { pkProbe }), this.PK_Probe).Columns["Edit"].DefaultValue = 1;

        }

        /// <summary>
        /// l√§dt Metadaten
        /// </summary>
        /// <param name="language">sprache als die Resourece abgeholt werden soll</param>
        public void LoadMasterData(string language)
        {
            var dto = this.addDsTable("MasterData");
            var viewInstance = new System.Data.DataView(DsDaten.Tables["MasterData"]);

            // Distinct pairs of type key and name give the list of master-data types.
            var dt = viewInstance.ToTable(true, new string[] { "FK_StammdatenTyp", "StammdatenTyp" });
            dt.TableName = "hilMasterDataType";
            this.addDsTable(dt);
        }

        /// <summary>        
        /// Gibt die ProbenBeh√§lter zu einer Probe zur√ºck
        /// </summary>
        /// <param name="pk_Probe"></param>
        public void GetProbeZuProbenBehaelter(Guid pk_Probe)
        {
            this.PK_Probe = pk_Probe;
            setDefaultPK_Probe(this.addDsTable(_ProbeZuProbenBehaelter, new string[] { pk_Probe.ToString() }), pk_Probe);
        }

        /// <summary>
        /// setzt den Default wert f√ºr das PK_Probe in der tabelle
        /// </summary>
        private DataTable setDefaultPK_Probe(DataTable dt, Guid pk_Probe)
        {
            // Tables without FK_Probe are returned unchanged, so the chained calls still work.
            if (dt != null && dt.Columns.Contains("FK_Probe"))
                dt.Columns["FK_Probe"].DefaultValue = pk_Probe;

            return dt;
        }

        #endregion Daten laden

        /// <summary>
        /// löscht alle MasterData-Zeilen, die nicht angehakt sind
        /// </summary>
        public void deleteMasterDataWhereCheckedIs0()
        {
            var dt = DtProbeZuMasterData;
            // Collecting the rows first lets them be deleted without changing the collection being
            // looped.
            DataRow[] drs = dt.Select("Checked = 0", "");
            for (int i = 0; i < drs.Length; i++)
            {
                if ((drs[i].RowState != DataRowState.Deleted) && (drs[i].RowState != DataRowState.Detached))
                {
                    drs[i].Delete();
                }
            }
        }

        #region Save

        /// <summary>		
        /// Updatet die datenBank nach √Ñnderungen in den Tabellen                  
        /// REMARK: function called from ParentsClass     
        /// </summary>		
        public void Update()
        {
            // Get Dataacess Object for Updateing Proper Tables
            IDataAccessObject _daoProbe = this.getDataAccessObject(_Probe, true);
            IDataAccessObject _daoProbeZuProbenBehaelter = this.getDataAccessObject(_ProbeZuProbenBehaelter, true);
            IDataAccessObject _daoProbeZuSampleProducts = this.getDataAccessObject(SAMP_PROD, true);
            IDataAccessObject _daoProbeZuActiveComponents = this.getDataAccessObject(ACT_COMP, true);
            IDataAccessObject _daoProbeZuMasterData = this.getDataAccessObject(Probe.MASTERDATA, true);

            try
            {
                // open transaction
                this.BeginnTran();

                // Update Tables
                _daoProbe.Update(DsDaten.Tables[_Probe]);

                var dtProbeZuProbenBehaelter = DsDaten.Tables[_ProbeZuProbenBehaelter];
                // The empty edit cycle on rows with a container template (in the original file's
                // Update) marks unchanged rows as modified, so the adapter sends them again.
                DataRow[] drUPDs =  dtProbeZuProbenBehaelter.Select("FK_ProbenBehaelterVorlage is not null");
                for (int i = 0; i < drUPDs.Length; i++)
                {
                    drUPDs[i].BeginEdit();
                    drUPDs[i].EndEdit();
                }

                // Containers, products, components and master data are saved after the sample
                // header, all in one transaction.
                _daoProbeZuProbenBehaelter.Update(dtProbeZuProbenBehaelter);
                _daoProbeZuSampleProducts.Update(DsDaten.Tables[SAMP_PROD]);
                _daoProbeZuActiveComponents.Update(DsDaten.Tables[ACT_COMP]);

                _daoProbeZuMasterData.Update(DsDaten.Tables[Probe.MASTERDATA]);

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

        #region setters

        /// <summary>
        /// setzt die Lieferantenland aus letztem Lieferanten
        /// </summary>
        public void reloadLieferantLand()
        {
            reloadLand("FK_PersonLieferant", "LandLieferant");
        }

        /// <summary>
        /// setzt das Probennehmenland aus dem message FK_PersonProbenNehmer
        /// </summary>
        public void reloadProbenNehmerLand()
        {
            reloadLand("FK_PersonProbenNehmer", "LandProbenNehmer");
        }

        private void reloadLand(string fk_PersonSpalte, string landSpalte)
        {
            var dtProbe = this.DtProbe;

            if (dtProbe != null && dtProbe.Rows.Count > 0 && dtProbe.Columns.Contains(fk_PersonSpalte))
            {
                // Only the first sample row is used; this method is shared by the supplier and
                // sampler country setters.
                var fk_PersonLieferant = dtProbe.Rows[0][fk_PersonSpalte].ToString();
                if (!String.IsNullOrEmpty(fk_PersonLieferant))
                {
                    using (var dt = this.getDataAccessObject("AdresseWS").GetDaten(fk_PersonLieferant))
                    {
                        // Takes the first address that has a country; with none, the country field
                        // is left as it is.
                        var adrr = dt.Select("Land is not null and Land <> ''");
                        if (adrr.Length > 0)
                        {
                            dtProbe.Rows[0][landSpalte] = adrr[0]["Land"];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// refreshes the customNumber
        /// </summary>
        public void refreshCustomNumber()
        {
            var dt = this.DtProbe;
            if (dt != null && dt.Rows.Count > 0)
            {
                var dr = dt.Rows[0];
                bool hasModification = false;
                switch (dr.RowState)
                {
                    case DataRowState.Added:
                        break;
                    case DataRowState.Detached:
                    case DataRowState.Deleted:
                        return;
                    case DataRowState.Modified:
                        hasModification = true;
                        break;
                    case DataRowState.Unchanged:
                        // Marks an unchanged row as modified so the custom-number update sends it.
                        dr.BeginEdit();
                        dr.EndEdit();
                        break;
                    case DataRowState.Detached | DataRowState.Unchanged:
                        break;
                    default:
                        break;
                }

                var dao = this.getDataAccessObject("ProbeCustomNummer");
                dao.Update(dt);
                // After the save, a row that had pending changes is put back into the modified
                // state so the main Update still writes them.
                if (hasModification)
                {
                    dr.BeginEdit();
                    dr.EndEdit();
                }
            }
        }

        #endregion
 
        #endregion

        /// <summary>		
        /// Modus des Loaders
        /// </summary>
        public enum ProbeIsCalledFrom
        {
            Global,
            WorkFlow,
            Person
        };
    }
}
