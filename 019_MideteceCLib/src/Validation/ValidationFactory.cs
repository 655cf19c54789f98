/*
 * Maps the numeric ValidationType of a definition row to a validator class and builds a configured
 * instance from that row and its child rows. The static constructor fills the registry once. Type
 * 3 is resolved by name from another assembly, and Type.GetType returns null for it when that
 * assembly cannot be found.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Midetec.Core;
using ValnoVio.eCInterfaces.Validation;

namespace Midetec.eCLib.Validation
{
    public static class ValidationFactory
    {
        static ValidationFactory()
        {
            RegisteredValidators = new Dictionary<int, Type>();
            RegisteredValidators.Add(1, typeof(Validation.Database.DatabaseValidator));
            RegisteredValidators.Add(2, typeof(Validation.Class.DataColumnRequiredValidator));
            RegisteredValidators.Add(3, Type.GetType("Midetec.eCUIWinForm.Validation.UI.UIValidator, eCUIWinForm"));
        }

        public static Dictionary<int, Type> RegisteredValidators { get; private set; }

        public static IValidator Create(DataRow row)
        {
            IValidator result = null;
            Type validatorType;
            // The cast requires the column to hold a boxed byte; any other numeric type throws
            // InvalidCastException.
            byte validatorTypeID = (byte)row["ValidationType"];
            if (!ValidationFactory.RegisteredValidators.ContainsKey(validatorTypeID))
                throw new NotSupportedException("ValidationType " + validatorTypeID.ToString() + " is not supported!");

            validatorType = ValidationFactory.RegisteredValidators[validatorTypeID];

            // Every registered type needs a public constructor that takes a DataRow, which
            // receives this definition row.
            result = (IValidator)Activator.CreateInstance(validatorType, new object[] { row });
            result.ID = (Guid)row["PK_DataValidation"];

            if (!row.IsNull("FK_Objekt"))
            {
                result.FK_Objekt = (Guid)row["FK_Objekt"];
                result.ObjectType = (ValidatorObjectType)row["ObjektTyp"];
            }

            result.Severity = (ValidatorSeverity)row["Severity"];
            // Without a ValidationTime, the validator defaults to running at save.
            if (!row.IsNull("ValidationTime"))
                result.ValidationTime = (ValidationTime)row["ValidationTime"];
            else
                result.ValidationTime = ValidationTime.Save;

            result.Text = row["DisplayText"].ToString();
            result.Description = row["DisplayDescription"].ToString();

            // The bubble column is optional in the row's table. BubbleText and Name fall back to
            // DisplayText whenever ConvertEx.ValueOrDefault finds no value of their own.
            if (row.Table.Columns.Contains("BubbleDisplayText"))
                result.BubbleText = ConvertEx.ValueOrDefault(row["BubbleDisplayText"], row["DisplayText"]).ToString();
            else result.BubbleText = result.Text;

            result.Name = ConvertEx.ValueOrDefault(row["Name"], row["DisplayText"]).ToString();


            // Parameter rows become arguments. A parameter whose Required flag is false is marked
            // optional, so a null value for it does not make CanExecute fail.
            foreach (DataRow dr in row.GetChildRows("DataValidation_DataValidationZuParameter"))
            {
                string arg = dr["ParameterName"].ToString();
                string val = dr["ParameterValue"].ToString();
                result.Arguments.Set(arg, val);
                if (!(bool)dr["Required"]) result.Arguments.SetOptional(arg, true);
            }

            foreach (DataRow dr in row.GetChildRows("DataValidation_DataValidationZuObject"))
            {
                // Identifier uses FK_ObjektInt and falls back to the FK_Objekt column when
                // FK_ObjektInt is null.
                result.References.Add(new ValidatorRef()
                {
                    Name = dr["Objektname"].ToString(),
                    Identifier = dr.IsNull("FK_ObjektInt") ? dr["FK_Objekt"] : dr["FK_ObjektInt"],
                    Type = dr["ObjektTyp"].ToString()
                });
            }

            return result;
        }
    }
}
