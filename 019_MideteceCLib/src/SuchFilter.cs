using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{

    /// <summary>		
    /// This is a sample Data Lib that contains all Oracle Client          
    /// Access Methods called from a WebService via De Indirect Connection    
    /// </summary>               
    public class SuchFilter : eCDataLib, IDataLib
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
            // Static like every metadata set of these classes, so all SuchFilter instances share
            // it.
            get{ return _dsMeta; }
            set{ _dsMeta = value; }
        }

        /// <summary>		
        /// Initialize Object
        /// </summary>		
       public SuchFilter():base()
        {
        }
        /// <summary>		/// 
        /// Fire Stored Procedures or Select Statments to load necessary 
        /// informaions(metadata). This function is called when you call the function     
        /// LoadMetaDaten from a ChildClass. Metadata canbe a Information tabls for     
        /// Comboboxen or LookUpTables             /
        /// </summary>   
        public override void GetMetaDaten()
        {
            // No lookup tables are needed for search filters, so the metadata set stays empty.
            DsMeta = new DataSet();
            var dsMeta = DsMeta;
        }

        #endregion

        /// <summary>
        /// Initialisiert neue SuchFilter
        /// </summary>
        public void Init()
        {
            // Loading with the empty GUID gives an empty table with the right schema, so
            // AddSuchFilter can add rows to it.
            this.GetDatenItem(System.Guid.Empty);
        }

        /// <summary>
        /// l√§dt ein neuen Filter aus der datenbank
        /// </summary>
        /// <param name="item">Item</param>
        public void GetDatenItem(System.Guid item)
        {
            this.GetDaten(item.ToString(), null, null);
        }


        
        /// <summary>
        /// SuchFilter auf Basis des aktuellen Users in den Dataset laden.
        /// </summary>
        public void GetDatenUser()
        {
            this.GetDatenUser(Ticket.User.PK_User);
        }

        /// <summary>
        /// SuchFilter auf Basis des aktuellen Users in den Dataset laden.
        /// </summary>
        public void GetDatenUser(string FK_User)
        {
            // Clear empties the tables but keeps their schema, so the merge fills the existing
            // "SuchFilter" table.
            DsDaten.Clear();
            var dao = this.getDataAccessObject("SuchFilter");
            // Parameter order is user, item, owner, name; null means that filter is not used.
            DsDaten.Merge(dao.GetDaten(new string[] { FK_User, null, null, null }));
        }

        /// <summary>        
        /// holt alle passenden SuchFilter und legt sie im dataset (Name = "SuchFilter") ab, es wird gefiltert nach
        /// Name wenn vorhanden
        /// Item wenn vorhanden
        /// user
        /// </summary>
        /// <param name="PK_Item">Primaerschluessel des Items</param>
        /// <param name="owner">Owner des SuchFilters</param>
        /// <param name="name">Name des Filters</param>
        public void GetDaten(string PK_Item, string owner, string name)
        {
            DsDaten.Clear();
            var dao = this.getDataAccessObject("SuchFilter");
            // Always filters by the current ticket user, whichever owner is passed.
            DsDaten.Merge(dao.GetDaten(new string[] { Ticket.User.PK_User, PK_Item, owner, name }));
        }

        /// <summary>        
        /// holt alle passenden SuchFilter und legt sie im dataset (Name = "SuchFilterSuche") ab, es wird gefiltert nach
        /// Name wenn vorhanden
        /// Item wenn vorhanden
        /// owner wenn vorhanden
        /// oeffentlich oder user-eigen
        /// </summary>
        /// <param name="PK_Item">Primaerschluessel des Items</param>
        /// <param name="owner">Owner des SuchFilters</param>
        /// <param name="name">Name des Filters</param>
        public void GetDatenSuche(string PK_Item, string owner, string name)
        {
            DsDaten.Clear();
            var dao = this.getDataAccessObject("SuchFilter");
            DataTable dt = dao.GetDaten(new string[] { Ticket.User.PK_User, PK_Item, owner, name });
            // Renaming keeps search results apart from the user's own filters; UpdateSuche saves
            // this table.
            dt.TableName = "SuchFilterSuche";
            DsDaten.Merge(dt);
        }
        
        /// <summary>        
        /// not supported
        /// </summary>        
        /// <param name="param">n/a</param>
        public void GetDaten(string[] param)
        {
            // Filters are loaded only through the typed loaders above.
            throw new NotSupportedException();
        }

        /// <summary>
        /// f√ºgt einen neuen SuchFilter zu Dataset DsDaten hinzu
        /// </summary>
        /// <param name="PK_Item">PrimaryKey des Items</param>
        /// <param name="owner">Name der Suche</param>
        public void AddSuchFilter(System.Guid PK_Item, string owner)
        {
            DataRow dr = DsDaten.Tables["SuchFilter"].NewRow();
            // The item key also becomes the filter's primary key, so one filter can exist per
            // item.
            dr["PK_SuchFilter"] = PK_Item;
            dr["Oeffentlich"] = false;
            dr["Owner"] = owner;
            DsDaten.Tables["SuchFilter"].Rows.Add(dr);
        }

        /// <summary>
        /// speichert den SuchFilter in der Datenbank
        /// </summary>
        public void Update()
        {
            // Get Dataacess Object for Updateing Proper Tables
            IDataAccessObject daoSF = getDataAccessObject("SuchFilter", true);
            try
            {
                // open transaction
                this.BeginnTran();

                // update header and pos
                daoSF.Update(DsDaten.Tables["SuchFilter"]);

                // succeed we commit
                this.CommitTran();
            }
            catch (Exception ex)
            {
                // failed we 
                this.RollBackTran();
                // "throw ex" resets the stack trace to this line, while the other classes use
                // "throw;".
                throw ex;
            }
        }

        /// <summary>
        /// spechert einen einzelnen, geholten Such-Filter - im Dataset 'SuchFilterSuche' eines
        /// derartigen DataLibs
        /// </summary>
        public void UpdateSuche()
        {
            // Get Dataacess Object for Updateing Proper Tables
            IDataAccessObject daoSF = getDataAccessObject("SuchFilter", true);
            try
            {
                // open transaction
                this.BeginnTran();

                // update header and pos
                daoSF.Update(DsDaten.Tables["SuchFilterSuche"]);

                // succeed we commit
                this.CommitTran();
            }
            catch (Exception ex)
            {
                // failed we 
                this.RollBackTran();
                throw ex;
            }
        }

    }
}
