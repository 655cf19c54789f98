/*
 * Handles a checkpoint whose checklist rows are looked up by checklist and object only, so one
 * tree node can stand for several checklist rows. ReadData copies fields from the first row into
 * the tree row and records every row's key. WriteData copies tree-row edits back into all of those
 * rows, and SetErgebnis applies an answer to this node alone.
 */
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValnoVio.Shared.Checkliste
{
    internal class ChecklisteData_Gereiht : ChecklisteData_Wili
    {
        public ChecklisteData_Gereiht(KontrolleNavTreeNode node)
            : base(node, true, true)
        { }

        /// <summary>
        /// Unlike the base lookup this leaves out FK_Kontrolle, so the result can hold any number
        /// of rows, including none.
        /// </summary>
        protected override DataRow[] getChecklisteRows(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL)
        {
            return dictKCL.Find(node.FK_Checkliste, node.FK_Objekt);
        }

        public override DataRow ReadData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, Dictionary<string, string> columnMappings)
        {
            if (node.hasData)
            {
                DataRow[] drCheckliste = getChecklisteRows(node, dictKCL);
                if (drCheckliste.Length > 0)
                {
                    ReadData(drCheckliste[0], node.Data, columnMappings);
                }

                _PK_KontrolleCheckliste.Clear();
                for (int i = 0; i < drCheckliste.Length; i++)
                {
                    _PK_KontrolleCheckliste.Add((Guid)drCheckliste[i][KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.PK_KontrolleCheckliste]);
                }

                // Keys are joined with "|": three rows give "k1|k2|k3" and a count of 3, while no
                // rows give an empty string and 0.
                node.Data[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.FK_KontrolleChecklisteArr] = string.Join("|", _PK_KontrolleCheckliste);
                node.Data[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.CountCheckpoints] = _PK_KontrolleCheckliste.Count;
                node.Data.AcceptChanges();
            }

            return node.Data;
        }

        /// <summary>
        /// This is an iterator, so nothing is written or accepted until the caller enumerates the
        /// result. An unchanged tree row yields nothing.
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

        public override void SetErgebnis(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions data)
        {
            setNodeErgebnis(node, data);
        }
    }
}
