/*
 * Compares the operations of an old and a new OperationFile, both keyed by operation id, and sorts
 * the differences into three lists. The constructor only stores the files and creates empty lists.
 * CompareData fills the lists and sets ImportAction, OperationChanged and ItemsChanged on the new
 * file's own objects. The lists are never cleared, so a second CompareData call appends the same
 * entries again.
 */
using System;
using System.Collections.Generic;
using Midetec.eCLib.TypedObjects.Tables;

namespace Midetec.eCLib.Reminder.UsdaCertificationDataImportJob
{
    public class OperationComparison
    {
        private readonly OperationFile _objOldFile;
        private readonly OperationFile _objNewFile;
        public List<UsdaImportOperation> OperationImportChangeList { get; private set; }
        public List<UsdaImportOperation> DeletedOperations { get; private set; }
        public List<UsdaImportOperationItem> ItemImportChangeList { get; private set; }
        public OperationComparison(OperationFile objOldFile, OperationFile objNewFile)
        {
            this._objOldFile = objOldFile;
            this._objNewFile = objNewFile;

            OperationImportChangeList = new List<UsdaImportOperation>();
            ItemImportChangeList = new List<UsdaImportOperationItem>();
            DeletedOperations = new List<UsdaImportOperation>();
        }

        public void CompareData()
        {
            // Deletions are only looked for when both files hold operations, so an empty new file
            // reports no deleted operations.
            if (_objNewFile.Operations.Count > 0 && _objOldFile.Operations.Count > 0)
            {
                foreach (var k in _objOldFile.Operations.Keys)
                {
                    if (!_objNewFile.Operations.ContainsKey(k))
                        DeletedOperations.Add(_objOldFile.Operations[k]);
                }
            }

            foreach (UsdaImportOperation newOperation in _objNewFile.Operations.Values)
            {
                var opKey = newOperation.op_nopOpID;
                // An id missing from the old file marks the operation New with both change flags
                // set, so all its items are collected further down.
                if (!_objOldFile.Operations.ContainsKey(opKey))//Add new Operation!
                {
                    newOperation.ImportAction = UsdaImportOperation.ImportActionFlag.New;
                    newOperation.OperationChanged = true;
                    newOperation.ItemsChanged = true;

                    OperationImportChangeList.Add(newOperation);
                }
                else
                {
                    bool addOp = false;
                    var oldOperation = _objOldFile.Operations[opKey];

                    if (!oldOperation.Equals(newOperation))
                    {
                        newOperation.ImportAction = UsdaImportOperation.ImportActionFlag.Update;
                        OperationImportChangeList.Add(newOperation);
                        newOperation.OperationChanged = true;
                        addOp = true;
                    }

                    if (!newOperation.Equals(oldOperation.OperationItems))
                    {
                        // ImportAction is a flag set. An operation already marked Update becomes
                        // Update plus UpdateItems, while one still at NoAction becomes UpdateItems
                        // alone.
                        if (newOperation.ImportAction == UsdaImportOperation.ImportActionFlag.NoAction)
                            newOperation.ImportAction = UsdaImportOperation.ImportActionFlag.UpdateItems;
                        else
                            newOperation.ImportAction = newOperation.ImportAction | UsdaImportOperation.ImportActionFlag.UpdateItems;

                        newOperation.ItemsChanged = true;
                        // addOp keeps an operation that changed in both ways from being listed
                        // twice.
                        if (!addOp)
                            OperationImportChangeList.Add(newOperation);
                    }
                }
            }

            // Now that we have a list of operations that have changed, let's build a list of items that need modification
            foreach (UsdaImportOperation newOp in OperationImportChangeList)
            {
                // Every item of a listed operation is collected, not only the items that differ,
                // and operations without items are skipped.
                if (newOp.OperationItems == null)
                    continue;

                foreach (UsdaImportOperationItem item in newOp.OperationItems)
                    ItemImportChangeList.Add(item);
            }
        }
    }
}
