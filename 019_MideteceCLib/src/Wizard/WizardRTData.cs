/*
 * Loads wizard runtime metadata through named data access objects. It reads the wizard's item rows
 * and exposes the wizard name, style sheet and auto-save flag taken from them. It fetches each
 * item's data and parameter tables to initialize a WizardItem, and it loads arbitrary data objects
 * by name. The metadata DataSet lives in a static field, so every instance sees the same one.
 */
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using ValnoVio.eCInterfaces.Wizard;
using System.Collections.Generic;
using ValnoVio.eCInterfaces.Navigation;
using System.Diagnostics;

namespace Midetec.eCLib.Wizard
{
    internal class WizardRTData : eCDataLib, IDataLib
    {
        public const string WIZARD_DATA_TABLENAME = "WizardRTData";
        public const string WIZARD_ITEM_DATA_TABLENAME = "WizardRTItemData";
        public const string WIZARD_ITEM_DATA_PARAMETER_TABLENAME = "WizardRTItemDataParameter";

        /// <summary>
        /// MetaDaten
        /// </summary>
        private static DataSet _dsMeta;

        #region MetaDaten

        /// <summary>
        /// Metadaten
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public WizardRTData() { }

        /// <summary>
        /// MetaDaten liefern.
        /// </summary>
        public override void GetMetaDaten()
        {
            // auch benötigt für: GetMetadatenQueryTemplate(
            // wird benoetigt, wenn Columns im Query, die gemappt werden müssen sollen
            DsMeta = new DataSet();
        }

        #endregion MetaDaten

        #region DataTables
        public DataTable DtWizardRTData
        { get { return DsDaten.Tables[WIZARD_DATA_TABLENAME]; } }
        public DataTable DtWizardRTItemData
        { get { return DsDaten.Tables[WIZARD_ITEM_DATA_TABLENAME]; } }
        public DataTable DtWizardRTItemDataParameter
        { get { return DsDaten.Tables[WIZARD_ITEM_DATA_PARAMETER_TABLENAME]; } }
        #endregion DataTables

        internal string WizardName { get; private set; }
        internal string StyleSheet { get; private set; }

        internal bool AutoSave { get; private set; }

        #region Public Methods

        /// <summary>
        /// As an iterator, nothing runs until the result is enumerated. A blank or whitespace
        /// filter is turned into null before the query. WizardName, StyleSheet and AutoSave are set
        /// at the first MoveNext.
        /// </summary>
        internal IEnumerable<WizardItem> CreateWizzardItems(Guid pk_Wizard, string filter1)
        {
            Debug.Assert(pk_Wizard != Guid.Empty);
            if(string.IsNullOrWhiteSpace(filter1)) filter1 = null;
            DataTable dtItems = addDsTable(WIZARD_DATA_TABLENAME, new[] { pk_Wizard.ToString(), filter1 });
            WizardName = StringFromColumn(dtItems, "WizardName");
            StyleSheet = StringFromColumn(dtItems, "StyleSheet");

            Debug.Assert(dtItems.Rows.Count != 0, "Wizard is empty!");
            // AutoSave stays false when no rows came back; otherwise the first row's value must be
            // a non-null bool for the cast to succeed.
            if (dtItems.Rows.Count > 0)
                AutoSave = (bool)dtItems.Rows[0]["AutoSave"];

            // The table is disposed when enumeration finishes or the enumerator is disposed, after
            // every row has been wrapped in a WizardItem.
            using (dtItems)
            {
                foreach (DataRow dr in dtItems.Rows)
                {
                    yield return new WizardItem(dr);
                }
            }
        }

        /// <summary>
        /// Loads both the item data table and the parameter table by the item's primary key, hands
        /// them to the item, and disposes them afterwards.
        /// </summary>
        internal void InitWizardItem(WizardItem item)
        {
            // Datenbeschaffung durchführen
            Debug.Assert(item != null);
            Debug.Assert(item.PK_WizardItem != Guid.Empty);
            string[] loadparam = new string[] { item.PK_WizardItem.ToString() };
            IDataAccessLayerBase.IDataAccessObject daoItemData = getDataAccessObject(WIZARD_ITEM_DATA_TABLENAME);
            IDataAccessLayerBase.IDataAccessObject daoItemDataParam = getDataAccessObject(WIZARD_ITEM_DATA_PARAMETER_TABLENAME);
            using (DataTable dtWizardRTItemData = daoItemData.GetDaten(loadparam))
            using (DataTable dtWizardRTItemDataParameter = daoItemDataParam.GetDaten(loadparam))
            {
                item.InitiaLize(dtWizardRTItemData, dtWizardRTItemDataParameter);
                Debug.Assert(item.Initialized);
            }
        }

        /// <summary>
        /// Each call uses a fresh DataSet, so the caller receives only this data object's tables.
        /// </summary>
        internal DataSet GetDaten(string dataObjectName, string[] param, string lngObject = null)
        {
            DataSet dsTemp = new DataSet();

            // Neue Datenbeschaffungsklasse holen
            IDataAccessObject ida = getDataAccessObject(dataObjectName);

            // Daten vom Server holen und mergen
            dsTemp.Merge(ida.GetDaten(param));
            return dsTemp;
        }

        #endregion Public Methods
        #region IDataLib Members

        /// <summary>
        /// These IDataLib members have empty bodies.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        #endregion

        public void Update()
        {
        }
    }
}
