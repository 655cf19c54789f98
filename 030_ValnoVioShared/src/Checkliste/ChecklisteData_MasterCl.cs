/*
 * Handles a master checkpoint whose single checklist row owns child rows linked by FK_KCLMaster.
 * ReadData stores the master key, copies the master row's fields into the tree row and collects
 * the keys of the children and the master. WriteData pushes tree edits into that same set of rows.
 * Measures are loaded only for the master key but filtered by the whole collected key list, and
 * SetErgebnis applies an answer to the master node and then to each direct child node.
 */
using ValnoVio.eCInterfaces.Checkliste;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
    internal class ChecklisteData_MasterCl : ChecklisteData_Wili
    {
        /// <summary>
        /// Master key found by the last ReadData. It stays Guid.Empty until exactly one master row
        /// is found, and in that case the measure loads below use Guid.Empty.
        /// </summary>
        private Guid pk_KontrolleChecklisteMasterCL = Guid.Empty;

        public override IEnumerable<Guid> GetPK_KontrolleChecklisteMassnahmenLoad()
        {
            yield return pk_KontrolleChecklisteMasterCL;
        }

        public ChecklisteData_MasterCl(KontrolleNavTreeNode node)
            : base(node, true, true)
        { }

        public override DataRow ReadData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, Dictionary<string, string> columnMappings)
        {
            // A node without child nodes is not read at all, so the keys and master key from an
            // earlier read stay as they were.
            if (node.hasData && node.Count > 0)
            {
                var antw = node.Antworten;

                _PK_KontrolleCheckliste.Clear();
                pk_KontrolleChecklisteMasterCL = Guid.Empty;

                DataRow[] drCheckliste = getChecklisteRows(node, dictKCL);
                // Only exactly one match counts as a master; zero or several matches leave the key
                // list empty, so the tree row gets "" and a count of 0.
                if (drCheckliste.Length == 1)
                {
                    pk_KontrolleChecklisteMasterCL = (Guid)drCheckliste[0][KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.PK_KontrolleCheckliste];
                    ReadData(drCheckliste[0], node.Data, columnMappings);

                    List<DataRow> drKCLChild = new List<DataRow>();
                    drKCLChild.AddRange(dictKCL.DtKCL.Select(string.Format("FK_KCLMaster = '{0}'", pk_KontrolleChecklisteMasterCL)));
                    drKCLChild.AddRange(drCheckliste);

                    // Children come first and the master last: master m with children c1 and c2
                    // gives "c1|c2|m" and a count of 3.
                    for (int i = 0; i < drKCLChild.Count; i++)
                    {
                        _PK_KontrolleCheckliste.Add((Guid)drKCLChild[i][KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.PK_KontrolleCheckliste]);
                    }

                }

                node.Data[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.FK_KontrolleChecklisteArr] = string.Join("|", _PK_KontrolleCheckliste);
                node.Data[KontrolleTreeDataSet_AktionenModel.eLeitfadenTreeColumns.CountCheckpoints] = _PK_KontrolleCheckliste.Count;
                node.Data.AcceptChanges();
            }

            return node.Data;
        }

        public override IEnumerable<DataRow> WriteData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig)
        {
            List<DataRow> res = new List<DataRow>();
            if (node.hasData && node.Data.RowState != DataRowState.Unchanged)
            {
                DataRow[] drCheckliste = getChecklisteRows(node, dictKCL);
                // Without a single master row nothing is copied, but the tree row is still
                // accepted and yielded. Like every WriteData here, this body runs only when the
                // result is enumerated.
                if (drCheckliste.Length == 1)
                {
                    res.AddRange(dictKCL.DtKCL.Select(string.Format("FK_KCLMaster = '{0}'", drCheckliste[0][KontrolleTreeDataSet_AktionenModel.eKontrolleTreeColumns.PK_KontrolleCheckliste])));
                    res.AddRange(drCheckliste);

                    WriteData(node, res.ToArray(), modus, kontFertig);
                }

                node.Data.AcceptChanges();
                yield return node.Data;
            }
        }

        public override void SetErgebnis(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions data)
        {
            //der Master Knoten
            setNodeErgebnis(node, data);

            //die KindKnoten. Normaler weise ist noch ein Massnahmen Knoten untergeordnet, dieser wird aber nicht betrachtet
            //die Gefahr man identifiziert die Node.KT_Param immer anderst 
            for (int i = 0; i < node.Count; i++)
            {
                // These calls run on this master instance, so a child's measures are loaded
                // through this class's GetMassnahmen, with the master's key list and the child's
                // own result.
                setNodeErgebnis(node[i], data);
            }
        }

        public override IEnumerable<DataRow> GetMassnahmen(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw)
        {
            // Loads only the master's measures; the filter from getMassnahmenRowFilter still
            // allows any of the collected child and master keys.
            return aw.MassnahmenLoad(new[] { pk_KontrolleChecklisteMasterCL }).Select(getMassnahmenRowFilter(node), "Sort");
        }

        /// <summary>
        /// Unlike the base version this does not check node.Aktiv, so an inactive master still gets
        /// the normal filter.
        /// </summary>
        public override DataTable GetMassnahmenDataSource(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw)
        {
            DataTable dtMassn = aw.MassnahmenLoad(new[] { pk_KontrolleChecklisteMasterCL });
            dtMassn.DefaultView.RowFilter = getMassnahmenRowFilter(node);
            return dtMassn;
        }
    }
}
