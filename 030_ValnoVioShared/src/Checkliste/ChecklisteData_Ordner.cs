/*
 * Handles a folder node whose checklist row comes from the base lookup by checklist, control and
 * object, so at most one row is found. It copies that row's fields into the tree row, records its
 * key and writes tree edits back. As it is built without measures, the base measure filter always
 * matches nothing, and SetErgebnis keeps the base behaviour of doing nothing.
 */
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
    internal class ChecklisteData_Ordner : ChecklisteData_Wili
    {
        public ChecklisteData_Ordner(KontrolleNavTreeNode node)
            : base(node, true, false)
        { }

        public override DataRow ReadData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, Dictionary<string, string> columnMappings)
        {
            if (node.hasData)
            {
                DataRow[] drCheckliste = getChecklisteRows(node, dictKCL);
                if (drCheckliste.Length > 0)
                {
                    ReadData(drCheckliste[0], node.Data, columnMappings);
                }

                // With no row the key list is emptied, leaving "" and a count of 0 on the tree
                // row.
                _PK_KontrolleCheckliste.Clear();
                for (int i = 0; i < drCheckliste.Length; i++)
                {
                    _PK_KontrolleCheckliste.Add((Guid)drCheckliste[i][KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.PK_KontrolleCheckliste]);
                }

                node.Data[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.FK_KontrolleChecklisteArr] = string.Join("|", _PK_KontrolleCheckliste);
                node.Data[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.CountCheckpoints] = _PK_KontrolleCheckliste.Count;
                node.Data.AcceptChanges();
            }

            return node.Data;
        }

        /// <summary>
        /// Runs lazily as an iterator: the write and AcceptChanges happen only when the caller
        /// enumerates, and an unchanged tree row yields nothing.
        /// </summary>
        public override IEnumerable<DataRow> WriteData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig)
        {
            if (node.hasData && node.Data.RowState != DataRowState.Unchanged)
            {
                DataRow[] drKCs = getChecklisteRows(node, dictKCL);
                WriteData(node, drKCs, modus, kontFertig);
                node.Data.AcceptChanges();
                yield return node.Data;
            }
        }
    }
}
