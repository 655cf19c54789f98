/*
 * Loads and saves the design-time definition of wizards: the wizard, its item tree, each item's
 * data sources with input and output parameters, presentations and filter relations. GetWizard
 * fills DsDaten with all of these for one wizard. It then registers automatic primary keys, sets
 * column defaults, adds the relations between the tables and gives every item a presentation row.
 * Update writes the loaded tables in one transaction and rolls back on any failure. GetWizards and
 * GetWizardItemRelations each load a single table instead.
 */
using System;
using DocumentManagerBase;
using IBusinessLayerBase;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Wizard;
namespace Midetec.eCLib.Wizard
{
    public class WizardMaster : eCDataLib, IDataLib
    {
        #region properties...

        /// <summary>
        /// Static, so the lookup metadata lives in one DataSet shared by all instances.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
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

        #endregion

        #region ctor

        public WizardMaster() : base() { }

        #endregion

        #region get metadata

        public override void GetMetaDaten()
        {
            // The metadata consists of the UriType and WizardKategorie lookup tables, each loaded
            // with StDeletedRow.Show.
            this.DsMeta = new System.Data.DataSet();
            this.DsMeta.Tables.Add(this.GetHilfsDaten("UriType", StDeletedRow.Show));
            this.DsMeta.Tables.Add(this.GetHilfsDaten("WizardKategorie", StDeletedRow.Show));
        }
        #endregion

        #region get

        public void GetDaten(string[] param)
        {
            // Generic loading is not offered; callers use GetWizards, GetWizard or
            // GetWizardItemRelations.
            throw new System.NotSupportedException();
        }

        public void GetWizardItemRelations(Guid FK_Objekt,WizardItemRelationTypes objektTyp)
        {
            System.Data.DataSet dsBuffer = new System.Data.DataSet();
            IDataAccessLayerBase.IDataAccessObject wizard = getDataAccessObject("WizardItemFilterRelations");
            // The relation type is passed as its integer value. Example: a member with value 2 is
            // sent as "2".
            dsBuffer.Tables.Add(wizard.GetDaten(new string[] { FK_Objekt.ToString(), ((int)objektTyp).ToString() }));
            
            // DataSet.Clear empties the rows of every table already present but keeps the tables.
            // Merge then adds the loaded rows and creates any table that does not exist yet.
            DsDaten.Clear();
            DsDaten.Merge(dsBuffer);
        }

        public void GetWizards()
        {
            System.Data.DataSet dsBuffer = new System.Data.DataSet();
            IDataAccessLayerBase.IDataAccessObject wizard = getDataAccessObject("Wizard");
            dsBuffer.Tables.Add(wizard.GetDatenSuche(new string[] { }));
            
            DsDaten.Clear();
            DsDaten.Merge(dsBuffer); 
        }

        public void GetWizard(Guid pk_wizard)
        {
            System.Data.DataSet dsBuffer = new System.Data.DataSet();
            IDataAccessLayerBase.IDataAccessObject wizard = getDataAccessObject("Wizard");
            IDataAccessLayerBase.IDataAccessObject wizardItem = getDataAccessObject("WizardItem");
            IDataAccessLayerBase.IDataAccessObject wizardItemData = getDataAccessObject("WizardItemData");
            IDataAccessLayerBase.IDataAccessObject wizardItemPresentation = getDataAccessObject("WizardItemPresentation");
            IDataAccessLayerBase.IDataAccessObject wizardItemDataInput = getDataAccessObject("WizardItemDataParameterInput");
            IDataAccessLayerBase.IDataAccessObject wizardItemDataOutput = getDataAccessObject("WizardItemDataParameterOutput");
            IDataAccessLayerBase.IDataAccessObject wizardItemDataRelations = getDataAccessObject("WizardItemFilterRelations");

            // The wizard table is loaded by its key. The item-level tables take null first and the
            // wizard key second. The filter relations take the key as their third parameter.
            dsBuffer.Tables.Add(wizard.GetDaten(new string[] { pk_wizard.ToString() }));
            dsBuffer.Tables.Add(wizardItem.GetDaten(new string[] { null, pk_wizard.ToString() }));
            dsBuffer.Tables.Add(wizardItemData.GetDaten(new string[] { null, pk_wizard.ToString() }));
            dsBuffer.Tables.Add(wizardItemPresentation.GetDaten(new string[] { null, pk_wizard.ToString() }));
            dsBuffer.Tables.Add(wizardItemDataInput.GetDaten(new string[] { null, pk_wizard.ToString() }));
            dsBuffer.Tables.Add(wizardItemDataOutput.GetDaten(new string[] { null, pk_wizard.ToString() }));
            dsBuffer.Tables.Add(wizardItemDataRelations.GetDaten(new string[] { null, null, pk_wizard.ToString() }));

            DsDaten.Clear();
            DsDaten.Merge(dsBuffer);

            //Primary keys initial setzen
            RegisterAutoSetPK(this.WizardTable);
            // The filter relations table is the only loaded table without an automatic key.
            RegisterAutoSetPK(this.WizardItemTable);
            RegisterAutoSetPK(this.WizardItemDataTable);
            RegisterAutoSetPK(this.WizardItemPresentationTable);
            RegisterAutoSetPK(this.WizardItemDataParameterInputTable);
            RegisterAutoSetPK(this.WizardItemDataParameterOutputTable);

            //DefaultValues setzen
            this.WizardItemTable.Columns["Sequence"].DefaultValue = 0;
            // Defaults apply to rows created from now on, so new rows get zeros, false flags and
            // empty strings instead of DBNull.
            this.WizardItemDataTable.Columns["Priority"].DefaultValue = 0;
            this.WizardItemDataTable.Columns["PreLoad"].DefaultValue = false;
            this.WizardItemDataTable.Columns["PreValidation"].DefaultValue = false;
            this.WizardItemPresentationTable.Columns["Uri"].DefaultValue = string.Empty;
            this.WizardItemPresentationTable.Columns["Title"].DefaultValue = string.Empty;
            this.WizardItemPresentationTable.Columns["Description"].DefaultValue = string.Empty;
            this.WizardItemDataParameterInputTable.Columns["Sequence"].DefaultValue = 0;
            this.WizardItemDataParameterOutputTable.Columns["ColumnName"].DefaultValue = string.Empty;

            //Beziehung einrichten
            DsDaten.Relations.Add("WizardItem_Wizard", this.WizardTable.Columns["PK_Wizard"], this.WizardItemTable.Columns["FK_Wizard"]);
            // Each relation names the parent column first. Example: WizardItem_WizardItems links
            // PK_WizardItem to FK_WizardItemParent, forming the item tree. This Relations.Add
            // overload also creates unique and foreign key constraints, so while constraints are
            // enforced, child rows need an existing parent.
            DsDaten.Relations.Add("WizardItem_WizardItems", this.WizardItemTable.Columns["PK_WizardItem"], this.WizardItemTable.Columns["FK_WizardItemParent"]);
            DsDaten.Relations.Add("WizardItem_WizardItemData", this.WizardItemTable.Columns["PK_WizardItem"], this.WizardItemDataTable.Columns["FK_WizardItem"]);
            DsDaten.Relations.Add("WizardItem_WizardItemPresentation", this.WizardItemTable.Columns["PK_WizardItem"], this.WizardItemPresentationTable.Columns["FK_WizardItem"]);
            DsDaten.Relations.Add("WizardItemData_WizardItemDataParameterInput", this.WizardItemDataTable.Columns["PK_WizardItemData"], this.WizardItemDataParameterInputTable.Columns["FK_WizardItemData"]);
            DsDaten.Relations.Add("WizardItemData_WizardItemDataParameterOutput", this.WizardItemDataTable.Columns["PK_WizardItemData"], this.WizardItemDataParameterOutputTable.Columns["FK_WizardItemData"]);
            // CreateDefaultPresentationRow looks up presentations by the
            // WizardItem_WizardItemPresentation name. SetParentRow there relies on this being the
            // only relation between the item and presentation tables.
            DsDaten.Relations.Add("WizardItem_WizardFilterRelations", this.WizardItemTable.Columns["PK_WizardItem"], this.WizardItemRelationsTable.Columns["FK_WizardItem"]);

            //Presentation-Zeilen aufbauen; neu hinzugefügte WizardItems erhalten ihre Zeile über das RowChanged-Ereignis.
            this.WizardItemTable.RowChanged += new System.Data.DataRowChangeEventHandler(this.WizardItemTable_RowChanged);
            // Rows merged above were added before the handler existed, so this loop covers them
            // instead of the event.
            foreach (System.Data.DataRow rowItem in this.WizardItemTable.Rows)
            {
                this.CreateDefaultPresentationRow(rowItem);
            }

        }

        void WizardItemTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        { 
            // Only additions matter; changing or deleting an item leaves its presentation rows as
            // they are.
            if (e.Action == System.Data.DataRowAction.Add) 
            {
                this.CreateDefaultPresentationRow(e.Row);
            }
        }

        private void CreateDefaultPresentationRow(System.Data.DataRow rowItem)
        {
            // Only current-version child rows are counted, so an item whose presentation row was
            // deleted gets a new one. An item that already has a row gets nothing more, so
            // repeated calls add no duplicates.
            if (rowItem.GetChildRows("WizardItem_WizardItemPresentation", System.Data.DataRowVersion.Current).Length == 0)
            {
                System.Data.DataRow rowWPres = this.WizardItemPresentationTable.NewRow();
                // SetParentRow copies the item's PK_WizardItem into FK_WizardItem. Uri, Title and
                // Description take the defaults set in GetWizard.
                rowWPres.SetParentRow(rowItem);
                this.WizardItemPresentationTable.Rows.Add(rowWPres);
            }
        }
        #endregion

        #region update
        public void UpdateWizardRelations()
        {
            // Saves just the filter relations, in a transaction of their own. On failure it rolls
            // back and rethrows the original exception.
            IDataAccessLayerBase.IDataAccessObject dalWizardItemRelations = getDataAccessObject("WizardItemFilterRelations", true);

            try
            {
                BeginnTran();
                dalWizardItemRelations.Update(this.WizardItemRelationsTable);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dalWizard = getDataAccessObject("Wizard", true);
            IDataAccessLayerBase.IDataAccessObject dalWizardItem = getDataAccessObject("WizardItem", true);
            IDataAccessLayerBase.IDataAccessObject dalWizardItemData = getDataAccessObject("WizardItemData", true);
            IDataAccessLayerBase.IDataAccessObject dalWizardItemPresentation = getDataAccessObject("WizardItemPresentation", true);
            IDataAccessLayerBase.IDataAccessObject dalWizardItemDataInput = getDataAccessObject("WizardItemDataParameterInput", true);
            IDataAccessLayerBase.IDataAccessObject dalWizardItemDataOutput = getDataAccessObject("WizardItemDataParameterOutput", true);
            IDataAccessLayerBase.IDataAccessObject dalWizardItemDataRelations = getDataAccessObject("WizardItemFilterRelations");

            try
            {
                BeginnTran();
                // The wizard table is written without a null check, so a wizard must be loaded
                // first. The other tables follow in order: items, item data, presentations, input
                // and output parameters, then filter relations. Any exception rolls back the whole
                // transaction and is rethrown unchanged.
                dalWizard.Update(this.WizardTable);
                if (WizardItemTable != null)
                    dalWizardItem.Update(this.WizardItemTable);
                if (WizardItemDataTable != null)
                    dalWizardItemData.Update(this.WizardItemDataTable);
                if (WizardItemPresentationTable != null)
                    dalWizardItemPresentation.Update(this.WizardItemPresentationTable);
                if (WizardItemDataParameterInputTable != null)
                    dalWizardItemDataInput.Update(this.WizardItemDataParameterInputTable);
                if (WizardItemDataParameterOutputTable != null)
                    dalWizardItemDataOutput.Update(this.WizardItemDataParameterOutputTable);
                if (WizardItemRelationsTable!=null)
                    dalWizardItemDataRelations.Update(this.WizardItemRelationsTable);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion

        #region access
        public System.Data.DataTable WizardItemRelationsTable
        {
            get
            {
                return this.DsDaten.Tables["WizardItemFilterRelations"];
            }
        }

        /// <summary>
        /// Each accessor returns the DsDaten table of that name, or null when no load has added it.
        /// </summary>
        public System.Data.DataTable WizardTable
        {
            get
            {
                return this.DsDaten.Tables["Wizard"];
            }
        }
        public System.Data.DataTable WizardItemTable
        {
            get
            {
                return this.DsDaten.Tables["WizardItem"];
            }
        }

        public System.Data.DataTable WizardItemDataTable
        {
            get
            {
                return this.DsDaten.Tables["WizardItemData"];
            }
        }

        public System.Data.DataTable WizardItemPresentationTable
        {
            get
            {
                return this.DsDaten.Tables["WizardItemPresentation"];
            }
        }

        public System.Data.DataTable WizardItemDataParameterInputTable
        {
            get
            {
                return this.DsDaten.Tables["WizardItemDataParameterInput"];
            }
        }

        public System.Data.DataTable WizardItemDataParameterOutputTable
        {
            get
            {
                return this.DsDaten.Tables["WizardItemDataParameterOutput"];
            }
        }

        /// <summary>
        /// Returns the same table as WizardItemRelationsTable.
        /// </summary>
        public System.Data.DataTable WizardItemFilterRelations
        {
            get
            {
                return this.DsDaten.Tables["WizardItemFilterRelations"];
            }
        }


        #endregion

    }
}
