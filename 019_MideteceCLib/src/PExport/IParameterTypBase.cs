/*
 * Describes a parameter type that checks and converts raw values and gives their SQL text and
 * types.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public interface IParameterTypBase 
    {
        int ParameterTypID { get; }
        string ParameterTypName { get; }
        bool CheckValue(object Value);
        object GetValue(object Value);
        string GetValueAsSQLString(object Value);
        Type GetParameterType();
        string GetSQLTypeAsString();
    }
}
