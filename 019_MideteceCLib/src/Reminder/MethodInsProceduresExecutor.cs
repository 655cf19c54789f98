/*
 * Writes a task detail's XML parameter document to every insert procedure listed for its method.
 * Each entry's procedure name is parsed out of its text, and that procedure's update parameters
 * become the columns of a one-row table. The row is then saved through that procedure's
 * data-access object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;
using Midetec.ActiveDirectoryAccessClient;


namespace Midetec.eCLib.Reminder
{
  public class MethodInsProceduresExecutor : eCDataLib,
                                                  IProcedureExecute
  {
    /// <summary>
    /// Both patterns wrap the separator in a capture group, so Regex.Split keeps it as its own
    /// element: "Obj_Proc@x" becomes "Obj", "_", "Proc@x".
    /// </summary>
    protected readonly string firstregex = "(_)";
    protected readonly string secondregex = "(@)";

    #region Methods

    protected virtual string[] SplitRegex(string name, string regexString)
    {
      Regex r = new Regex(regexString);
      return r.Split(name);
    }

    public void Execute(TaskDetails taskDetails, System.Xml.XmlDocument parameter, Guid transactionId)
    {
      string returnValue = string.Empty;
      try
      {
        foreach (string procedure in taskDetails.MethodInfo.InsProcedures)
        {
          string[] firstArr = SplitRegex(procedure, firstregex);

          // Exactly three parts means exactly one underscore, and entries with none or several are
          // skipped. From "Proc@x", the text before the first "@" gives the name "Proc".
          if (firstArr.Length == 3)
          {
            string insProcedure = firstArr[2].ToString();
            string[] secondArr = SplitRegex(insProcedure, secondregex);
            if (secondArr.Length != 0)
            {
              string insProcedureName = secondArr[0].ToString();

              IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(insProcedureName);

              DataTable dtInsert = new DataTable(procedure);

              IEnumerable<SqlParameter> sqlparams = GetDataAccessObjectParameters(insProcedureName, IDataAccessLayerBase.ParameterCommandType.Update);

              string xmlParam = null;
              string transactionIdParam = null;
              foreach (SqlParameter sqlParam in sqlparams)
              {
                dtInsert.Columns.Add(sqlParam.ParameterName);

                // If there are several Xml-typed parameters, the last one receives the whole
                // document. A parameter named transactionid, in any casing, receives
                // transactionId.
                if (sqlParam.SqlDbType == SqlDbType.Xml)
                {
                  xmlParam = sqlParam.ParameterName;
                }

                if (sqlParam.ParameterName.ToLower() == "transactionid")
                {
                  transactionIdParam = sqlParam.ParameterName;
                }
              }

              // Without an Xml-typed parameter, nothing is written for this procedure.
              if (xmlParam != null)
              {
                DataRow dr = dtInsert.NewRow();

                dr[xmlParam] = parameter.InnerXml;

                if (transactionIdParam != null)
                {
                  dr[transactionIdParam] = transactionId;
                }

                dtInsert.Rows.Add(dr);

                dao.Update(dtInsert);
              }

            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure ends the loop, so later procedures are not reached. The failure is rethrown
        // as MethodProceduresExecutorException carrying only its message.
        throw new MethodProceduresExecutorException(ex.Message);
      }
    }

	public System.Xml.XmlDocument Execute(TaskDetails taskDetails, Guid transactionId)
    {
      // Only the write form is supported here; MethodSelProceduresExecutor provides the read form.
      throw new NotSupportedException();
    }
    #endregion
  }
}
