/*
 * Contract for reading and writing inspection checklist data keyed by navigation tree nodes,
 * covering answers, measures and custom field sets. It is disposable, so implementers can release
 * what they hold.
 */
namespace ValnoVio.Shared.Checkliste
{
    using eCInterfaces.Checkliste;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public interface IKontrolleTreeChecklisteData : IDisposable
    {
        Guid[] PK_Kontrollecheckliste { get; }

        bool doesWrite { get; }

        bool OverrideShowAlleMassnahmen { get; set; }

        string GetSortString();

        string GetSortCol();

        IEnumerable<Guid> GetPK_KontrolleChecklisteMassnahmenLoad();

        /// <summary>
        /// Takes the node, the checklist dictionary and column mappings and yields a single row.
        /// </summary>
        DataRow ReadData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, Dictionary<string, string> columnMappings);

        /// <summary>
        /// Unlike ReadData, this returns a sequence of rows and also receives the control mode and
        /// whether the inspection is finished.
        /// </summary>
        IEnumerable<DataRow> WriteData(KontrolleNavTreeNode node, KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig);

        KontrolleChecklsiteAntworten GetAntworten(KontrolleNavTreeNode node, KontrolleChecklisteAntortDict aw);

        void SetErgebnis(KontrolleNavTreeNode kontrolleNavTreeNode, KontrolleChecklisteChangeQuestions data);

        bool hasMassnahmen { get; }

        string getMassnahmenRowFilter(KontrolleNavTreeNode node);

        IEnumerable<DataRow> GetMassnahmen(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw);

        DataTable GetMassnahmenDataSource(KontrolleNavTreeNode node, KontrolleChecklisteChangeQuestions aw);

        /// <summary>
        /// Counterpart to GetMassnahmenDataSource: takes a table for the same node back.
        /// </summary>
        void UpdateMassnahmenFromDataSource(KontrolleNavTreeNode node, DataTable dtAbwMassn);

        IEnumerable<Massnahme> CurrentMassnahmen(KontrolleNavTreeNode node);

        List<Massnahme> GetAlleMassnahmen(MassnahmeDict dict);

        IEnumerable<ValnoVio.Shared.CustomFields.CustomFieldSet> GetCustomFieldSet(ValnoVio.Shared.CustomFields.CustomFieldSetDict fieldDict);

    }

}
