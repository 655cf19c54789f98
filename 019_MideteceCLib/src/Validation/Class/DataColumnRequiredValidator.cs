/*
 * Reports one result for each current row whose named column is empty. The DataSet, table name and
 * column name come from the validator arguments. A missing table or column only logs a warning and
 * yields no results.
 */
using System.Data;
using ValnoVio.eCInterfaces.Validation;

namespace Midetec.eCLib.Validation.Class
{
    public class DataColumnRequiredValidator : ValidatorBase
    {
        public DataColumnRequiredValidator(DataRow row) : base(row) { }

        protected override void Validate(IValidationResults results)
        {
            var setDataSet = (DataSet)Arguments.Eval("DataSet");
            string tableName = Arguments.Eval("TableName").ToString();
            string columnName = Arguments.Eval("ColumnName").ToString();

            if (!setDataSet.Tables.Contains(tableName))
            {
                if (m_logger.IsWarnEnabled)
                    m_logger.WarnFormat("Table {0} was not found in DataSet!", tableName);
                return;
            }

            if (!setDataSet.Tables[tableName].Columns.Contains(columnName))
            {
                if (m_logger.IsWarnEnabled)
                    m_logger.WarnFormat("Column {0} was not found in Table {1}!", columnName, tableName);
                return;
            }

            // An empty filter and sort with CurrentRows returns every row not marked deleted, so
            // deleted rows are never checked.
            foreach (DataRow row in setDataSet.Tables[tableName].Select("", "", DataViewRowState.CurrentRows))
            {
                // DBNull converts to an empty string, so null values count as empty just like ''.
                if (string.IsNullOrEmpty(row[columnName].ToString()))
                    results.AddRange(new IValidationResult[] { CreateResult() });
            }
        }
    }
}
