/*
 * Handles a folder node that lists several checklist rows. It looks them up by checklist and
 * object directly, without going through getChecklisteRows. ReadData copies the first row's fields
 * into the tree row and records all keys, and WriteData copies tree edits into every row. Built
 * without measures, so measure filters match nothing and SetErgebnis stays the base no-op.
 */
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
    internal class ChecklisteData_OrdnerGereiht : ChecklisteData_Wili
    {
        public ChecklisteData_OrdnerGereiht(KontrolleNavTreeNode node)
            : base(node, true, false)
        { }

        public override DataRow ReadData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, Dictionary<string, string> columnMappings)
        {
            if (node.hasData)
            {
                DataRow drTreeCurrent = node.Data;
                // Can return several rows. Fields are read only from the first row, but all keys
                // are stored; two rows a and b give "a|b" and a count of 2.
                DataRow[] drCheckliste = dictKCL.Find(node.FK_Checkliste, node.FK_Objekt);
                if (drCheckliste.Length > 0)
                {
                    ReadData(drCheckliste[0], drTreeCurrent, columnMappings);
                }

                _PK_KontrolleCheckliste.Clear();
                for (int i = 0; i < drCheckliste.Length; i++)
                {
                    _PK_KontrolleCheckliste.Add((Guid)drCheckliste[i][KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.PK_KontrolleCheckliste]);
                }

                drTreeCurrent[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.FK_KontrolleChecklisteArr] = string.Join("|", _PK_KontrolleCheckliste);
                drTreeCurrent[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.CountCheckpoints] = _PK_KontrolleCheckliste.Count;
                drTreeCurrent.AcceptChanges();
            }

            return node.Data;
        }

        /// <summary>
        /// Iterator: the lookup, the write and AcceptChanges run only when the result is
        /// enumerated, and only for a tree row with pending changes.
        /// </summary>
        public override IEnumerable<DataRow> WriteData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig)
        {
            if (node.hasData)
            {
                DataRow drTreeCurrent = node.Data;
                if (drTreeCurrent.RowState != DataRowState.Unchanged)
                {
                    DataRow[] drKCs = dictKCL.Find(node.FK_Checkliste, node.FK_Objekt);
                    WriteData(node, drKCs, modus, kontFertig);
                    drTreeCurrent.AcceptChanges();
                    yield return drTreeCurrent;
                }
            }
        }
    }
}
