// DataSet CyvaLiaClosingReportDatasource: the stored-procedure-shaped tables and columns its report loader fills.
using System;
using System.Data;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    /// <summary>
    /// A DataSet whose whole schema is built in the constructor: two tables with fixed columns and
    /// no typed accessors, so code reads them through Tables by the exact names given here.
    /// </summary>
    public class CyvaLiaClosingReportDatasource : DataSet
    {
        public CyvaLiaClosingReportDatasource()
        {
            // DataSetName becomes the root element name when the set is written or read as XML.
            this.DataSetName = "CyvaLiaClosingReportDatasource";
            // Tables.Add(string) creates the table and returns it. The name, with its ";1" suffix,
            // is the key for lookups, so callers must match it exactly.
            DataTable table = this.Tables.Add("Report_FLO_InspectionReport;1");
            table.Columns.Add("FK_KontrollSammelAuftrag", typeof(System.Guid));
            table.Columns.Add("PK_Person", typeof(System.Guid));
            table.Columns.Add("ClientNumber1", typeof(string));
            table.Columns.Add("ClientNameFull", typeof(string));
            table.Columns.Add("AuditorNameFull", typeof(string));
            table.Columns.Add("CertificationOfficer", typeof(string));
            table.Columns.Add("Country", typeof(string));
            table.Columns.Add("DateAudit", typeof(System.DateTime));
            table.Columns.Add("Saison", typeof(string));
            table.Columns.Add("InspectionserviceName", typeof(string));
            table.Columns.Add("PK_InspectionType", typeof(System.Guid));
            table.Columns.Add("InspectionType", typeof(string));
            table.Columns.Add("InspectionNumber", typeof(string));
            // Columns typed as object take a value of any type without conversion, so readers must
            // check the runtime type, or DBNull, before casting.
            table.Columns.Add("AuditFromDate", typeof(object));
            table.Columns.Add("AuditToDate", typeof(object));
            table.Columns.Add("BeginOfInspectionDate", typeof(object));
            table.Columns.Add("BeginOfInspectionTime", typeof(object));
            table.Columns.Add("EndOfInspectionDate", typeof(object));
            table.Columns.Add("EndOfInspectionTime", typeof(object));
            table.Columns.Add("CoAuditorNames", typeof(object));
            // The same variable is reassigned, so every column added below belongs to the
            // checklist table. Moving a line above this point would put it in the report table.
            table = this.Tables.Add("Report_FLO_InspectionChecklist;1");
            table.Columns.Add("PK_KonZertSammelauftrag", typeof(System.Guid));
            table.Columns.Add("FK_KontrollArt", typeof(System.Guid));
            // Int columns convert assigned values to int where they can, and throw on values that
            // cannot be converted.
            table.Columns.Add("FK_ChecklistenBerechungsart", typeof(int));
            table.Columns.Add("FK_Kriterien", typeof(int));
            // InspectionNumber and InspectionType also exist in the first table. Column names need
            // only be unique within one table.
            table.Columns.Add("InspectionNumber", typeof(string));
            table.Columns.Add("InspectionService", typeof(string));
            table.Columns.Add("InspectionType", typeof(string));
            table.Columns.Add("IsScoreChecklist", typeof(bool));
            table.Columns.Add("InspectionScore", typeof(object));
            table.Columns.Add("Checklist", typeof(string));
            table.Columns.Add("Version", typeof(string));
            table.Columns.Add("CodeCheckpointCategory", typeof(object));
            table.Columns.Add("CheckpointCategory", typeof(object));
            table.Columns.Add("CategoryLevel", typeof(int));
            table.Columns.Add("CodeCheckpoint", typeof(object));
            table.Columns.Add("CheckpointName", typeof(string));
            table.Columns.Add("CriteriaCode", typeof(string));
            table.Columns.Add("Criteria", typeof(string));
            table.Columns.Add("Deviation", typeof(string));
            table.Columns.Add("Measure", typeof(string));
            table.Columns.Add("ObjectiveEvidence", typeof(string));
            table.Columns.Add("DeviationExists", typeof(object));
            // YesFlag and NoFlag are separate bool columns, so nothing here stops both from being
            // true or both false.
            table.Columns.Add("YesFlag", typeof(bool));
            table.Columns.Add("NoFlag", typeof(bool));
            table.Columns.Add("FK_Kontrollergebnis", typeof(int));
            table.Columns.Add("KontrollergebnisCode", typeof(string));
            table.Columns.Add("Kontrollergebnis", typeof(string));
            table.Columns.Add("KontrollergebnisValue", typeof(int));
        }
    }
}
