/*
 * Handles a plain checkpoint tied to the one checklist row found by checklist, control and object.
 * ReadData copies that row's fields into the tree row and records its key. WriteData copies tree
 * edits back, and SetErgebnis applies a chosen answer to this node and its measures.
 */
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
    internal class ChecklisteData_Single : ChecklisteData_Wili
    {
        public ChecklisteData_Single(KontrolleNavTreeNode node)
            : base(node, true, true)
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

                // The base lookup yields zero or one row, so the stored list holds at most one key
                // and CountCheckpoints ends up 0 or 1.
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
        /// Iterator: nothing is written until the caller enumerates, and an unchanged tree row
        /// yields nothing.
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

        /// <summary>
        /// Child nodes are not visited here, unlike the master checklist variant.
        /// </summary>
        public override void SetErgebnis(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions data)
        {
            setNodeErgebnis(node, data);
        }
    }
}
