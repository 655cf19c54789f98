/*
 * Runs one stored procedure per validator and turns each returned row into a validation result.
 * The procedure name is built from the definition row in the constructor. At validation time the
 * current user's language and key are passed, plus every argument whose key begins with '@'.
 */
using System.Linq;
using System.Data;
using Midetec.Core;
using ValnoVio.eCInterfaces.Validation;

namespace Midetec.eCLib.Validation.Database
{
    public class DatabaseValidator : ValidatorBase
    {
        public DatabaseValidator(DataRow row)
            : base(row)
        {
            this.BusinessObjectName = row["ProcedureName"].ToString();
            // Example: a ProcedureName of 'Adresse' yields 'eCert_Adresse@Sel'.
            this.ProcedureName = "eCert_" + BusinessObjectName + "@Sel";
        }

        public string BusinessObjectName { get; internal set; }

        public string ProcedureName { get; internal set; }

        protected override void Validate(IValidationResults results)
        {
            var parameter = new IDataAccessLayerBase.ProzedurParameterCollection();
            parameter.Add("@Sprache", ((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).Sprache);
            parameter.Add("@FK_User", ((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).PK_User);
            parameter.AddRange(
                Arguments.Keys
                .Where(k => k.StartsWith("@"))
                .Select(k => new IDataAccessLayerBase.ProzedurParameter(k, Arguments.Eval(k).ToDBValue()))
                .ToArray());


            // Each result row supplies Text as the first format argument and Text1 as the second.
            // Text1 becomes an empty string when the result table has no Text1 column.
            results.AddRange(new DataValidation().ExecuteProcedur(ProcedureName, parameter).Select().Select(dr =>
            {
                return CreateResult(
                    dr["Text"].ToString(),
                    dr.Table.Columns.Contains("Text1") ? dr["Text1"].ToString() : string.Empty
                    );
            }));
        }
    }
}
