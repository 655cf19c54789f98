/*
 * Holds one imported item as ten ci_ string fields plus bookkeeping fields, and compares two items
 * by those ten strings only. Equals ignores PK_UsdaImportOperationItem, Timestamp, ProcessedFlag
 * and FK_User, so two items created at different times with different keys still match when their
 * ci_ values agree. UsdaImportOperation.Equals(List) uses this to find each of its items in
 * another list.
 */
using System;

namespace Midetec.eCLib.TypedObjects.Tables
{
    public class UsdaImportOperationItem : IEquatable<UsdaImportOperationItem>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Each new item gets its key from Core.GuidEx.NewCombGuid and its Timestamp from the local
        /// clock; both setters are public, so callers may overwrite them.
        /// </summary>
        public UsdaImportOperationItem()
        {
            PK_UsdaImportOperationItem = Core.GuidEx.NewCombGuid();

            Timestamp = DateTime.Now;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Certification item ID
        /// </summary>
        public Guid PK_UsdaImportOperationItem { get; set; }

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

        //Item Elements-----------------------
        /// <summary>
        /// USDA Operation ID
        /// </summary>
        public string ci_nopOpID { get; set; }
        public string ci_certNumber { get; set; }
        public string ci_nopScope { get; set; }
        public string ci_nopCategory { get; set; }
        public string ci_nopCatID { get; set; }
        public string ci_nopCatName { get; set; }
        public string ci_nopItemID { get; set; }
        public string ci_itemList { get; set; }
        public string ci_varieties { get; set; }
        public string ci_status { get; set; }

        #endregion

        #region Interface Implementation

        #region System.IEquatable<UsdaImportOperationItem>

        /// <summary>
        /// Returns false for null; otherwise ANDs the ten field comparisons, stopping at the first
        /// one that differs.
        /// </summary>
        public bool Equals(UsdaImportOperationItem other)
        {
            if (other == null) return false;

            var res1 = CompareValues(other.ci_nopOpID, ci_nopOpID)
                    && CompareValues(other.ci_certNumber, ci_certNumber)
                    && CompareValues(other.ci_nopScope, ci_nopScope)
                    && CompareValues(other.ci_nopCategory, ci_nopCategory)
                    && CompareValues(other.ci_nopCatID, ci_nopCatID)
                    && CompareValues(other.ci_nopCatName, ci_nopCatName)
                    && CompareValues(other.ci_nopItemID, ci_nopItemID)
                    && CompareValues(other.ci_itemList, ci_itemList)
                    && CompareValues(other.ci_varieties, ci_varieties)
                    && CompareValues(other.ci_status, ci_status);

            return res1;
        }
        #endregion

        #endregion
        #region Private Functions

        /// <summary>
        /// Null and empty count as the same value, so null against "" is equal; any other pair must
        /// match exactly with ==, which is ordinal and case-sensitive, so "Crops" and "crops"
        /// differ.
        /// </summary>
        private bool CompareValues(string val1, string val2)
        {
            var isEqual = (string.IsNullOrEmpty(val1) && string.IsNullOrEmpty(val2)) || val1 == val2;
            return isEqual;
        }

        #endregion
    }
}
