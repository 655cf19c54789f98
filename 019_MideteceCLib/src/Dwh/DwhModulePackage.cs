/*
 * Holds the DWH module, package and module-to-package tables in DsDaten for assigning packages to
 * modules. GetDaten loads all three tables. SetToModule narrows the link view and sets the default
 * module for new rows, and AddPackage adds link rows. Update saves modules and links in one
 * transaction, while the package table is never saved here.
 */
using System;
using System.Data;

using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib.Dwh
{
	/// <summary>
	/// Datenpaket für ezFilter Filter+Package
	/// </summary>
	public class DwhModulePackage : eCDataLib, IDataLib
    {
        #region Privates

        /// <summary>
        /// Gemeta Datenlayer-Name für Module
        /// </summary>
        public const string STR_DwhModule = "DwhModule";
        /// <summary>
        /// Gemeta Datenlayer-Name für Package
        /// </summary>
        public const string STR_DwhPackage = "DwhPackage";
        /// <summary>
        /// Gemeta Datenlayer-Name
        /// </summary>
        public const string STR_DwhModulePackage = "DwhModulePackage";


        #endregion Privates

        #region Constructors
        /// <summary>
        /// Datenpaket für ezFilter Filter+Package
        /// </summary>
        public DwhModulePackage()
        {
            ;
        }

        #endregion Constructors

        #region Overrides
        // Metadaten-Tabellen
        static private DataSet _dsMeta;
        /// <summary>
        /// Metadaten-Datentabellen für Transformationen
        /// </summary>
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

        /// <summary>
        /// Metadaten-Datentabellen für ezFilter-Auswertungen
        /// </summary>
        public override void GetMetaDaten()
        {
            // No metadata is needed, so an empty DataSet is assigned.
            DataSet ds = DsMeta = new DataSet();
        }
        #endregion Overrides

        //----------------------
        // IDatalib-Implementierung
        //----------------------
        #region IDataLib Members

		void IDataLib.GetDaten(string[] param)
		{
			//nothing
		}

		/// <summary>
		/// These accessors return null until the matching table has been loaded by GetDaten or
		/// GetDatenPackageSelect.
		/// </summary>
		public DataTable DT_DwhPackage { get { return this.DsDaten.Tables[STR_DwhPackage]; } }
		public DataTable DT_DwhModule { get { return this.DsDaten.Tables[STR_DwhModule]; } }
		public DataTable DT_DwhModulePackage { get { return this.DsDaten.Tables[STR_DwhModulePackage]; } }

		public void GetDaten()
		{
			// Each loaded table is passed to RegisterAutoSetPK as it is added.
			RegisterAutoSetPK(this.addDsTable(STR_DwhModule));
			RegisterAutoSetPK(this.addDsTable(STR_DwhModulePackage));
			RegisterAutoSetPK(this.addDsTable(STR_DwhPackage));
		}

		public void GetDatenPackageSelect()
		{
			this.addDsTable(STR_DwhPackage);
            // Adds an in-memory Selected flag and clears it on every row. The column is added
            // unconditionally, so it must not already exist on the table.
            DT_DwhPackage.Columns.Add("Selected", typeof(bool));
			foreach (DataRow row in DT_DwhPackage.Rows)
				row["Selected"] = false;
		}

		/// <summary>
		/// Adds a link row without checking whether the same module-package pair already exists.
		/// </summary>
		public void AddPackage(Guid PK_DwhModule, Guid PK_DwhPackage)
		{
			DataRow row = DT_DwhModulePackage.NewRow();
			row["FK_DwhModule"] = PK_DwhModule;
			row["FK_DwhPackage"] = PK_DwhPackage;
			DT_DwhModulePackage.Rows.Add(row);
		}

		public void SetToModule(Guid PK_DwhModule)
		{
			DT_DwhModulePackage.DefaultView.RowFilter = "FK_DwhModule = '" + PK_DwhModule.ToString() +  "'";
			// The default value lets rows added through the bound view get the current module
			// without setting FK_DwhModule.
			DT_DwhModulePackage.Columns["FK_DwhModule"].DefaultValue = PK_DwhModule;
		}

		/// <summary>
		/// Saves modules and their package links together; DwhPackage itself is not written.
		/// </summary>
		public void Update()
		{
			IDataAccessObject dal = this.getDataAccessObject(STR_DwhModule, true);
			IDataAccessObject dalXrefProjectBetrieb = this.getDataAccessObject(STR_DwhModulePackage, true);

			try
			{
				// Modules are saved before links in one transaction, so a failure in either rolls
				// back both.
				this.BeginnTran();
				dal.Update(this.DT_DwhModule);
				dalXrefProjectBetrieb.Update(this.DT_DwhModulePackage);

				this.CommitTran();
			}
			catch
			{
				// The exception is rethrown after the rollback, so callers still see the failure.
				this.RollBackTran();
				throw;
			}
		}

		#endregion IDataLib Members
	}
}
