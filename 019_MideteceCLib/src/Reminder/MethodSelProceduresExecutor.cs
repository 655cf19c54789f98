/*
 * Runs a task detail's select procedure and returns its output as an XML document. The detail's
 * parameters become procedure parameters and are checked against the procedure's select
 * parameters. They are then passed to the data-access object, and the first column of every result
 * row is joined into one XML string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;
using Midetec.ActiveDirectoryAccessClient;

namespace Midetec.eCLib.Reminder
{
  public class MethodSelProceduresExecutor : eCDataLib,
                                                  IProcedureExecute
  {
    protected readonly string firstregex = "(_)";
    protected readonly string secondregex = "(@)";

    #region Methods

    protected virtual string[] SplitRegex(string name, string regexString)
    {
      Regex r = new Regex(regexString);
      return r.Split(name);
    }

    public System.Xml.XmlDocument Execute(TaskDetails taskDetails, Guid transactionId)
    {
      string returnValue = string.Empty;

      try
      {
        // ParameterInfos is the array that PrepareParameter builds from the detail's parameter
        // text.
        IEnumerable<ParameterInfo> paramInfos = (IEnumerable<ParameterInfo>)taskDetails.ParameterInfos;

        List<IDataAccessLayerBase.ProzedurParameter> procParams = new List<IDataAccessLayerBase.ProzedurParameter>();

        foreach (ParameterInfo paramInfo in paramInfos)
        {
            IDataAccessLayerBase.ProzedurParameter procParam = new IDataAccessLayerBase.ProzedurParameter(paramInfo.ParameterName, paramInfo.Value);
            procParams.Add(procParam);
        }

        // Names are parsed as in MethodInsProceduresExecutor: exactly one underscore, then the
        // text before the first "@". Only the first entry that parses is run, because the method
        // returns from inside the loop.
        foreach (string procedure in taskDetails.MethodInfo.SelProcedures)
        {
          string[] firstArr = SplitRegex(procedure, firstregex);

          if (firstArr.Length == 3)
          {
            string selProcedure = firstArr[2].ToString();
            string[] secondArr = SplitRegex(selProcedure, secondregex);
            if (secondArr.Length != 0)
            {
              string selProcedureName = secondArr[0].ToString();
              IEnumerable<SqlParameter> sqlparams = GetDataAccessObjectParameters(selProcedureName, IDataAccessLayerBase.ParameterCommandType.Select);
              // Every supplied name must match a select parameter exactly, case included. The
              // procedure may still have parameters that were not supplied.
              foreach (IDataAccessLayerBase.ProzedurParameter prozedurParam in procParams)
              {
                  int x = (from param in sqlparams.AsEnumerable() where prozedurParam.Name == param.ParameterName select param).Count();
                  if (x == 0)
                  {
                      throw new ParameterNotFitException();
                  }
              }
              IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(selProcedureName);
              DataTable outPutDataTable = dao.GetDaten(procParams.ToArray());


              // Rows are joined in order, so XML split across several rows is rebuilt. An empty
              // result makes LoadXml throw, which is reported as
              // MethodProceduresExecutorException.
              foreach (DataRow dr in outPutDataTable.Rows)
              {
                returnValue += dr[0].ToString();
              }

              XmlDocument xmlParam = new XmlDocument();
              xmlParam.LoadXml(returnValue);
              return xmlParam;
            }
          }
        }

        // Reached when the list is empty or no entry in it has exactly one underscore.
        throw new MethodProceduresExecutorException("No Sel Procedure definied.");
      }
      catch (ParameterNotFitException)
      {
        // Every failure leaves as one of two exception types, and other exceptions keep only their
        // message.
        throw new ParameterNotFitException();
      }
      catch (MethodProceduresExecutorException ex)
      {
        throw new MethodProceduresExecutorException(ex.Message);
      }
      catch (Exception ex)
      {
        throw new MethodProceduresExecutorException(ex.Message);
      }
    }

    public void Execute(TaskDetails taskDetails, XmlDocument parameter, Guid transactionId)
    {
      // Only the read form is supported here.
      throw new NotSupportedException();
    }
    #endregion
  }
}
