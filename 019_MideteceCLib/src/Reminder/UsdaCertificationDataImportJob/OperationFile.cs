/*
 * Loads certification operations and their items into a dictionary keyed by operation id, either
 * from an XML file or from stored tables. OperationComparison reads this dictionary through
 * Operations. Each operation's OperationItems is the same list object that the private item
 * dictionary holds, so both views stay in step. The XML path replaces both dictionaries before
 * reading, while the history path adds to the existing ones. Dispose drops both dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Midetec.Core.Data;
using Midetec.eCLib.TypedObjects.Tables;

namespace Midetec.eCLib.Reminder.UsdaCertificationDataImportJob
{
    public class OperationFile : eCDataLib, IDisposable
    {
        private Guid _pkXmlImport;
        private Dictionary<string, UsdaImportOperation> _dictOperation;
        private Dictionary<string, List<UsdaImportOperationItem>> _dictItems;

        #region constructors
        /// <summary>
        /// This key is stamped as FK_XmlImport on every operation read from XML, and the history
        /// path does not use it.
        /// </summary>
        public OperationFile(Guid pkXmlImport)
        {
            _pkXmlImport = pkXmlImport;
            _dictOperation = new Dictionary<string, UsdaImportOperation>();
            _dictItems = new Dictionary<string, List<UsdaImportOperationItem>>();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see the loaded objects and can
        /// change them.
        /// </summary>
        public Dictionary<string, UsdaImportOperation> Operations
        {
            get { return _dictOperation; }
            private set { _dictOperation = value; }
        }
        #endregion

    
        public void GetDataByFileName(string fileName)
        {
            // Load the imported XML into an XmlDocument for further processing
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external resources that the document references, such as a DTD,
            // are not fetched while loading.
            xDoc.XmlResolver = null;
            xDoc.Load(fileName);

            // Read Operations from XmlDocument
            _dictOperation = new Dictionary<string, UsdaImportOperation>();
            // Operations must be read before items, because an item is kept only when its
            // operation id is already in the dictionary.
            ReadOperationsFromXml(xDoc);

            // Read Certified Items for each Operations
            _dictItems = new Dictionary<string, List<UsdaImportOperationItem>>();
            ReadItemsFromXml(xDoc);
        }

        public void GetDataByHistory(DateTime? timestamp)
        {
            // Both tables are loaded through FillDatenTable with the same single parameter and
            // then turned into typed lists.
            var ds =
                FillDatenTable("UsdaImportOperation", "UsdaImportOperation", new string[] { Guid.Empty.ToString() });

            var ds1 =
                FillDatenTable("UsdaImportOperationItem", "UsdaImportOperationItem", new string[] { Guid.Empty.ToString() });

            var objOperations = ds.ConvertDataTableToObjectList<UsdaImportOperation>();
            var objItems = ds1.ConvertDataTableToObjectList<UsdaImportOperationItem>();

            foreach (UsdaImportOperation op in objOperations)
            {
                // Dictionary.Add throws on a repeated or null op_nopOpID, and this includes ids
                // already present from an earlier load.
                _dictOperation.Add(op.op_nopOpID, op);
            }
            foreach (UsdaImportOperationItem item in objItems)
            {
                // Items whose operation was not loaded are dropped.
                if (!_dictOperation.ContainsKey(item.ci_nopOpID))
                    continue;
                var op = _dictOperation[item.ci_nopOpID];
                if (op.OperationItems == null)
                    op.OperationItems = new List<UsdaImportOperationItem>();
                op.OperationItems.Add(item);
                // The list is registered once per id, and later items for that id land in it
                // through op.OperationItems, which is the same object.
                if (!_dictItems.ContainsKey(item.ci_nopOpID))
                    _dictItems.Add(item.ci_nopOpID, op.OperationItems);
            }
        }

        #region private and protected methods

        private void ReadOperationsFromXml(XmlDocument xDoc)
        {
            // Only Operation elements at this exact path are read, and a file laid out differently
            // yields no operations.
            XmlNodeList xnodes = xDoc.SelectNodes("/CertifierData/Operations/Operation");

            if (xnodes == null)
                return;

            foreach (XmlNode xnode in xnodes)
            {
                // An Operation element without children carries no fields and is skipped.
                if (!xnode.HasChildNodes)
                    continue;


                var objOperation = new UsdaImportOperation();

                objOperation.FK_XmlImport = _pkXmlImport;

                foreach (XmlNode childNode in xnode.ChildNodes)
                {
                    // Each child element fills at most one field, and names not in the switch are
                    // ignored.
                    FillOperationByNode(childNode, objOperation);
                }
                // An operation needs an id to be kept, and when an id repeats, the first one read
                // wins and later ones are discarded.
                if (!string.IsNullOrEmpty(objOperation.op_nopOpID) && !_dictOperation.ContainsKey(objOperation.op_nopOpID))
                    _dictOperation.Add(objOperation.op_nopOpID, objOperation);
            }
        }

        private void FillOperationByNode(XmlNode node, UsdaImportOperation objOperation)
        {
            var name = node.Name;
            var value = node.InnerText;
            // Element names are matched after lowering their case, so opSC_CR_ED and OPSC_CR_ED
            // both land in opSC_CR_ED. InnerText takes the text of all descendants, and every
            // value, dates included, is stored as an unparsed string.
            switch (name.ToLower())
            {
                case "op_nopopid": objOperation.op_nopOpID = value; break;
                case "op_name": objOperation.op_name = value; break;
                case "op_othernames": objOperation.op_otherNames = value; break;
                case "op_clientid": objOperation.op_clientID = value; break;
                case "op_contfirstname": objOperation.op_contFirstName = value; break;
                case "op_contlastname": objOperation.op_contLastName = value; break;
                case "op_status": objOperation.op_status = value; break;
                case "op_statuseffectivedate": objOperation.op_statusEffectiveDate = value; break;
                case "opsc_cr": objOperation.opSC_CR = value; break;
                case "opsc_cr_ed": objOperation.opSC_CR_ED = value; break;
                case "opsc_ls": objOperation.opSC_LS = value; break;
                case "opsc_ls_ed": objOperation.opSC_LS_ED = value; break;
                case "opsc_wc": objOperation.opSC_WC = value; break;
                case "opsc_wc_ed": objOperation.opSC_WC_ED = value; break;
                case "opsc_handling": objOperation.opSC_HANDLING = value; break;
                case "opsc_handling_ed": objOperation.opSC_HANDLING_ED = value; break;
                case "oppa_line1": objOperation.opPA_line1 = value; break;
                case "oppa_line2": objOperation.opPA_line2 = value; break;
                case "oppa_city": objOperation.opPA_city = value; break;
                case "oppa_state": objOperation.opPA_state = value; break;
                case "oppa_country": objOperation.opPA_country = value; break;
                case "oppa_zip": objOperation.opPA_zip = value; break;
                case "opma_line1": objOperation.opMA_line1 = value; break;
                case "opma_line2": objOperation.opMA_line2 = value; break;
                case "opma_city": objOperation.opMA_city = value; break;
                case "opma_state": objOperation.opMA_state = value; break;
                case "opma_country": objOperation.opMA_country = value; break;
                case "opma_zip": objOperation.opMA_zip = value; break;
                case "op_phone": objOperation.op_phone = value; break;
                case "op_email": objOperation.op_email = value; break;
                case "op_url": objOperation.op_url = value; break;
                case "op_opextrainfo": objOperation.op_opExtraInfo = value; break;
                case "opex_broker": objOperation.opEx_broker = value; break;
                case "opex_csa": objOperation.opEx_csa = value; break;
                case "opex_copacker": objOperation.opEx_copacker = value; break;
                case "opex_dairy": objOperation.opEx_dairy = value; break;
                case "opex_distributor": objOperation.opEx_distributor = value; break;
                case "opex_marketertrader": objOperation.opEx_marketerTrader = value; break;
                case "opex_restaurant": objOperation.opEx_restaurant = value; break;
                case "opex_retailer": objOperation.opEx_retailer = value; break;
                case "opex_poultry": objOperation.opEx_poultry = value; break;
                case "opex_privatelabeler": objOperation.opEx_privateLabeler = value; break;
                case "opex_slaughterhouse": objOperation.opEx_slaughterHouse = value; break;
                case "opex_storage": objOperation.opEx_storage = value; break;
                case "opex_growergroup": objOperation.opEx_growerGroup = value; break;
            }
        }

        private void ReadItemsFromXml(XmlDocument xDoc)
        {
            // Items sit in their own section and are linked to operations only through ci_nopOpID,
            // not by nesting.
            XmlNodeList xnodes = xDoc.SelectNodes("/CertifierData/Items/Item");

            if (xnodes == null)
                return;

            foreach (XmlNode xnode in xnodes)
            {
                if (!xnode.HasChildNodes)
                    continue;

                var objItem = new UsdaImportOperationItem();
                foreach (XmlNode childNode in xnode.ChildNodes)
                {
                    FillItemByNode(childNode, objItem);
                }
                // Items with no id, or whose id names no operation from this file, are skipped,
                // and duplicate items are not merged.
                if (string.IsNullOrEmpty(objItem.ci_nopOpID) || !_dictOperation.ContainsKey(objItem.ci_nopOpID))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(objItem.ci_nopOpID) && !_dictItems.ContainsKey(objItem.ci_nopOpID))
                    _dictItems.Add(objItem.ci_nopOpID, new List<UsdaImportOperationItem>());
                var objItems = _dictItems[objItem.ci_nopOpID];
                objItems.Add(objItem);
                // The same list is assigned again on each item, so OperationItems ends up holding
                // all items for that operation in document order.
                _dictOperation[objItem.ci_nopOpID].OperationItems = objItems;
            }
        }

        private void FillItemByNode(XmlNode node, UsdaImportOperationItem objItem)
        {
            var name = node.Name;
            var value = node.InnerText;
            // Matching works as for operations: element names are lower-cased, unknown names are
            // ignored and text is kept as strings.
            switch (name.ToLower())
            {
                case "ci_nopopid": objItem.ci_nopOpID = value; break;
                case "ci_certnumber": objItem.ci_certNumber = value; break;
                case "ci_nopscope": objItem.ci_nopScope = value; break;
                case "ci_nopcategory": objItem.ci_nopCategory = value; break;
                case "ci_nopcatid": objItem.ci_nopCatID = value; break;
                case "ci_nopcatname": objItem.ci_nopCatName = value; break;
                case "ci_nopitemid": objItem.ci_nopItemID = value; break;
                case "ci_itemlist": objItem.ci_itemList = value; break;
                case "ci_varieties": objItem.ci_varieties = value; break;
                case "ci_status": objItem.ci_status = value; break;
            }
        }

        #endregion

        public void Dispose()
        {
            // After this, Operations returns null. GetDataByFileName creates both dictionaries
            // again, but GetDataByHistory does not.
            _dictOperation = null;
            _dictItems = null;
        }
    }
}
