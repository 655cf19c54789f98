using System;
using System.Collections.Generic;
using System.Linq;

namespace Midetec.eCLib.TypedObjects.Tables
{
    /// <summary>
    /// Holds one imported operation record; equality is two separate checks, operation fields
    /// through Equals(UsdaImportOperation) and certified items through Equals(List), so callers can
    /// set OperationChanged and ItemsChanged independently.
    /// </summary>
    public class UsdaImportOperation : IEquatable<UsdaImportOperation>, IEquatable<List<UsdaImportOperationItem>>
    {
        #region Constants and Fields

        /// <summary>
        /// Defaults to NoAction, so an operation nobody classifies is skipped rather than created,
        /// updated or deleted.
        /// </summary>
        private ImportActionFlag _importAction = ImportActionFlag.NoAction;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Each instance gets a fresh key and the local clock time at construction; both are
        /// overwritten when values are loaded from an existing record.
        /// </summary>
        public UsdaImportOperation()
        {
            // A comb GUID is used for the key rather than Guid.NewGuid, so keys created here keep
            // that generator's form.
            PK_UsdaImportOperation = Core.GuidEx.NewCombGuid();

            Timestamp = DateTime.Now;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Enum describing the actions for this operation
        /// </summary>
        [Flags]
        public enum ImportActionFlag
        {
            /// <summary>
            /// Skip import
            /// </summary>
            NoAction = 0x00000001,

            /// <summary>
            /// Create new operation
            /// </summary>
            New = 0x00000002,

            /// <summary>
            /// Update existing operation
            /// </summary>
            Update = 0x00000004,

            /// <summary>
            /// Delete operation
            /// </summary>
            Delete = 0x00000008,

            /// <summary>
            /// Update the certification items only
            /// </summary>
            UpdateItems = 0x00000010
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Determines which action to take during the import process
        /// </summary>
        public ImportActionFlag ImportAction
        {
            get { return _importAction; }

            // ReSharper disable once PropertyCanBeMadeInitOnly.Global
            // allow external code to set the value as needed
            set
            {
                if (_importAction != value)
                {
                    _importAction = value;
                }
            }
        }

        /// <summary>
        /// Operation ID
        /// </summary>
        public Guid PK_UsdaImportOperation { get; set; }

        /// <summary>
        /// XML Import ID  reference
        /// </summary>
        public Guid FK_XmlImport { get; set; }

        /// <summary>
        /// Import timestamp
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Flag indicating if operation has been processed
        /// </summary>
        public bool ProcessedFlag { get; set; }

        /// <summary>
        /// User performing the operation
        /// </summary>
        public Guid FK_User { get; set; }

        /// <summary>
        /// Indicates whether the operation has changed
        /// </summary>
        public bool OperationChanged { get; set; }

        /// <summary>
        /// Indicates that the items for this certification has changed
        /// </summary>
        public bool ItemsChanged { get; set; }

        //Operation Elements-----------------------
        /// <summary>
        /// USDA Operation ID
        /// </summary>
        /// <remarks>
        /// Have to maintain value from USDA, element named: nopOpID
        /// </remarks>
        public string op_nopOpID { get; set; }

        /// <summary>
        /// Operation Name
        /// </summary>
        public string op_name { get; set; }

        /// <summary>
        /// Operation other names
        /// </summary>
        public string op_otherNames { get; set; }

        /// <summary>
        /// Client ID assigned by eCert
        /// </summary>
        public string op_clientID { get; set; }

        /// <summary>
        /// First name of USDA certification contact
        /// </summary>
        public string op_contFirstName { get; set; }

        /// <summary>
        /// Last name of USDA certification contact
        /// </summary>
        public string op_contLastName { get; set; }

        /// <summary>
        /// Operation certification status
        /// </summary>
        public string op_status { get; set; }

        /// <summary>
        /// Operation certification status effective date
        /// </summary>
        /// <remarks>This is the data the operation is certified (in some format)</remarks>
        public string op_statusEffectiveDate { get; set; }

        //Operation Element - Scope Cert -> Organic Crops
        public string opSC_CR { get; set; }

        public string opSC_CR_ED { get; set; }

        //Operation Element - Scope Cert -> Organic Livestock and Poultry
        public string opSC_LS { get; set; }

        public string opSC_LS_ED { get; set; }

        //Operation Element -Scope Cert -> Organic Wild Crop
        public string opSC_WC { get; set; }

        public string opSC_WC_ED { get; set; }

        //Operation Element - Scope Cert -> Organic Handling
        public string opSC_HANDLING { get; set; }

        public string opSC_HANDLING_ED { get; set; }

        //Physical Address
        public string opPA_line1 { get; set; }

        public string opPA_line2 { get; set; }

        public string opPA_city { get; set; }

        public string opPA_state { get; set; }

        public string opPA_country { get; set; }

        public string opPA_zip { get; set; }

        //Mailing Address
        public string opMA_line1 { get; set; }

        public string opMA_line2 { get; set; }

        public string opMA_city { get; set; }

        public string opMA_state { get; set; }

        public string opMA_country { get; set; }

        public string opMA_zip { get; set; }

        public string op_phone { get; set; }

        public string op_email { get; set; }

        public string op_url { get; set; }

        public string op_opExtraInfo { get; set; }

        public string opEx_broker { get; set; }

        public string opEx_csa { get; set; }

        public string opEx_copacker { get; set; }

        public string opEx_dairy { get; set; }

        public string opEx_distributor { get; set; }

        public string opEx_marketerTrader { get; set; }

        public string opEx_restaurant { get; set; }

        public string opEx_retailer { get; set; }

        public string opEx_poultry { get; set; }

        public string opEx_privateLabeler { get; set; }

        public string opEx_slaughterHouse { get; set; }

        public string opEx_storage { get; set; }

        public string opEx_growerGroup { get; set; }

        //Item Elements-----------------------

        /// <summary>
        /// Imported collection of operation items related to this operation
        /// </summary>
        public List<UsdaImportOperationItem> OperationItems { get; set; }

        #endregion

        #region Interface Implementation

        #region System.IEquatable<UsdaImportOperation>

        /// <summary>
        /// Compares only the USDA-sourced operation fields; keys, timestamps, flags, user,
        /// op_otherNames, op_clientID, the contact names and OperationItems are left out, so two
        /// records differing only there count as equal.
        /// </summary>
        public bool Equals(UsdaImportOperation objOtherOperation)
        {
            // A null operation is never equal, including when this instance has all fields empty.
            if (objOtherOperation == null) return false;

            // Each field pair goes through CompareValues, so null and empty string match; any
            // other difference, including case or surrounding whitespace, makes the operations
            // unequal.
            var res1 = CompareValues(objOtherOperation.op_nopOpID, op_nopOpID)
                && CompareValues(objOtherOperation.op_name, op_name)
                && CompareValues(objOtherOperation.op_status, op_status)
                && CompareValues(objOtherOperation.op_statusEffectiveDate, op_statusEffectiveDate)
                && CompareValues(objOtherOperation.opSC_CR, opSC_CR)
                && CompareValues(objOtherOperation.opSC_CR_ED, opSC_CR_ED)
                && CompareValues(objOtherOperation.opSC_LS, opSC_LS)
                && CompareValues(objOtherOperation.opSC_LS_ED, opSC_LS_ED)
                && CompareValues(objOtherOperation.opSC_WC, opSC_WC)
                && CompareValues(objOtherOperation.opSC_WC_ED, opSC_WC_ED)
                && CompareValues(objOtherOperation.opSC_HANDLING, opSC_HANDLING)
                && CompareValues(objOtherOperation.opSC_HANDLING_ED, opSC_HANDLING_ED)
                && CompareValues(objOtherOperation.opPA_line1, opPA_line1)
                && CompareValues(objOtherOperation.opPA_line2, opPA_line2)
                && CompareValues(objOtherOperation.opPA_city, opPA_city)
                && CompareValues(objOtherOperation.opPA_state, opPA_state)
                && CompareValues(objOtherOperation.opPA_country, opPA_country)
                && CompareValues(objOtherOperation.opPA_zip, opPA_zip)
                && CompareValues(objOtherOperation.opMA_line1, opMA_line1)
                && CompareValues(objOtherOperation.opMA_line2, opMA_line2)
                && CompareValues(objOtherOperation.opMA_city, opMA_city)
                && CompareValues(objOtherOperation.opMA_state, opMA_state)
                && CompareValues(objOtherOperation.opMA_country, opMA_country)
                && CompareValues(objOtherOperation.opMA_zip, opMA_zip)
                && CompareValues(objOtherOperation.op_phone, op_phone)
                && CompareValues(objOtherOperation.op_email, op_email)
                && CompareValues(objOtherOperation.op_url, op_url)
                && CompareValues(objOtherOperation.op_opExtraInfo, op_opExtraInfo)
                && CompareValues(objOtherOperation.opEx_broker, opEx_broker)
                && CompareValues(objOtherOperation.opEx_csa, opEx_csa)
                && CompareValues(objOtherOperation.opEx_copacker, opEx_copacker)
                && CompareValues(objOtherOperation.opEx_dairy, opEx_dairy)
                && CompareValues(objOtherOperation.opEx_distributor, opEx_distributor)
                && CompareValues(objOtherOperation.opEx_marketerTrader, opEx_marketerTrader)
                && CompareValues(objOtherOperation.opEx_restaurant, opEx_restaurant)
                && CompareValues(objOtherOperation.opEx_retailer, opEx_retailer)
                && CompareValues(objOtherOperation.opEx_poultry, opEx_poultry)
                && CompareValues(objOtherOperation.opEx_privateLabeler, opEx_privateLabeler)
                && CompareValues(objOtherOperation.opEx_slaughterHouse, opEx_slaughterHouse)
                && CompareValues(objOtherOperation.opEx_storage, opEx_storage)
                && CompareValues(objOtherOperation.opEx_growerGroup, opEx_growerGroup);

            return res1;
        }

        
        #endregion

        #region System.IEquatable<List<UsdaImportOperationItem>>

        /// <summary>
        /// Treats the item lists as unordered: the same items in a different order are equal.
        /// </summary>
        public bool Equals(List<UsdaImportOperationItem> otherItems)
        {
            // Two absent lists are equal, but an absent list never equals an empty one, so null
            // and new List() are reported as different.
            if (otherItems == null && OperationItems == null)
                return true;

            if (otherItems == null || OperationItems == null)
                return false;

            // The count check is needed because the containment check below only looks from this
            // side; without it a list with extra items would pass.
            if (otherItems.Count != OperationItems.Count)
                return false;

            // Every item here must have an equal item in the other list, matched through
            // UsdaImportOperationItem.Equals. Duplicates are not paired off: [A, A] and [A, B]
            // have the same count and every item here is found, so they compare equal.
            if (OperationItems.Any(
                item => !otherItems.Any(x => x.Equals(item))
                ))
            {
                return false;
            }

            return true;
        }

        #endregion

        #endregion
        #region Private Functions

        /// <summary>
        /// Null and empty string count as the same value, so an element missing from one import and
        /// blank in another is not a change; "a" against null is still unequal.
        /// </summary>
        private bool CompareValues(string val1, string val2)
        {
            var isEqual = (string.IsNullOrEmpty(val1) && string.IsNullOrEmpty(val2)) || val1 == val2;
            return isEqual;
        }

        #endregion
    }
}
