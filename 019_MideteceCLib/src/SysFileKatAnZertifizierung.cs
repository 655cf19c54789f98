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
    public class SysFileKatAnZertifizierung : eCDataLib, IDataLib
    {
        /// <summary>		
        /// MetaDaten Dataset
        /// </summary>
        private static DataSet _dsMeta;
        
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

        /// <summary>		/// 
        /// Initialize Object        /
        /// </summary>		
        public SysFileKatAnZertifizierung():base()
        {
        }

        /// <summary>		/// 
        /// Fire Stored Procedures or Select Statments to load necessary     
        /// informaions(metadata). This function is called when you call the function     
        /// LoadMetaDaten from a ChildClass. Metadata canbe a Information tabls for     
        /// Comboboxen or LookUpTables
        /// </summary>   
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            var dsMeta = DsMeta;

            try
            {
                IDataAccessObject dao = this.getDataAccessObject("ObjektColumns");
                // The tables are renamed with the "hil" prefix after adding, so later lookups must
                // use the new names.
                dsMeta.Tables.Add(dao.GetDaten("ZertifizierungDruck"));
                dsMeta.Tables["ObjektColumns"].TableName = "hilObjektColumns";

                IDataAccessObject daoDR = this.getDataAccessObject("DokumentRollen");
                dsMeta.Tables.Add(daoDR.GetDaten());
                dsMeta.Tables["DokumentRollen"].TableName = "hilDokumentRollen";

            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        #endregion

        /// <summary>		
        /// Gets invoked when Runtime fires GetDaten(xxList)
        /// </summary>		
        /// <param name="param">Parameter for Statemet, passed througth statment                                 
        /// list</param>
        public void GetDaten(string[] param)
        {
            IDataAccessObject dao;

            try
            {
                dao = this.getDataAccessObject("SysFileKatAnZertifizierung");
                // Tables.Add throws if a table with this name already exists in DsDaten, so this
                // loader can run only once per instance.
                DsDaten.Tables.Add(dao.GetDaten(param));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public void GetAttributColumns(string ObjektName)
        {
            try
            {
                IDataAccessObject dao = this.getDataAccessObject("AttributSpaltenZuUser");
                // The ObjektName argument is not used; the columns are always loaded for
                // "ZertifizierungDruck".
                DsDaten.Tables.Add(dao.GetDaten("ZertifizierungDruck"));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        public void GetSysFileKatAnZertifizierungZuDokumentRollen(string FK_SysFileKatAnZertifizierung)
        {
            try
            {
                IDataAccessObject dao = this.getDataAccessObject("SysFileKatAnZertifizierungZuDokumentRollen");
                // Loads every assignment row without a parameter; the argument is not used.
                DsDaten.Tables.Add(dao.GetDaten());
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>		/// 
        /// Updatet die datenBank nach √Ñnderungen in den Tabellen                  
        /// REMARK: function called from ParentsClass     /
        /// </summary>		
        public void Update()
        {
            try
            {
                // Get Dataacess Object for Updateing Proper Tables
                IDataAccessObject dao = this.getDataAccessObject("SysFileKatAnZertifizierung", true);
                IDataAccessObject daoSP = this.getDataAccessObject("AttributSpaltenZuUser", true);
                IDataAccessObject daoDRZuSysFileKatAnZertifizierung = this.getDataAccessObject("SysFileKatAnZertifizierungZuDokumentRollen", true);

                // open transaction
                this.BeginnTran();


                // update header and pos
                dao.Update(DsDaten.Tables["SysFileKatAnZertifizierung"]);
                // All three tables are saved in one transaction; each must already be loaded into
                // DsDaten.
                daoSP.Update(DsDaten.Tables["AttributSpaltenZuUser"]);
                daoDRZuSysFileKatAnZertifizierung.Update(DsDaten.Tables["SysFileKatAnZertifizierungZuDokumentRollen"]);

                // succeed we commit
                this.CommitTran();
            }
            catch (Exception Ex)
            {
                // failed we 
                this.RollBackTran();
                throw Ex;
            }
        }
    }
}
