/*
 * Builds a MethodInfo for one web-service method key from three lookups. The method row gives its
 * name, the object-method rows give its procedures, and the parameter rows give its parameter
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Midetec.ActiveDirectoryAccessClient;

namespace Midetec.eCLib.Reminder
{
  public class PrepareMethod : eCDataLib
  {
    public MethodInfo Prepare(Guid PK_WSMethod)
    {
     return  GetDaten(PK_WSMethod);      
    }
      
    private MethodInfo GetDaten(Guid PK_WSMethod)
    {

      MethodInfo info = new MethodInfo();
      info.PK_WSMethod = PK_WSMethod;

      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSMethodes");

      using (DataTable dt = dao.GetDaten(new string[] { PK_WSMethod.ToString() }, "WSMethodes"))
      {
        // Only the first row is read, so an empty result makes Rows[0] throw.
        info.MethodName = dt.Rows[0].Field<string>("Method");

        IDataAccessLayerBase.IDataAccessObject daoAll = this.getDataAccessObject("WSObjectsMethodes");

          List<string> selectProcedures = new List<string>();
          List<string> insertProcedures = new List<string>();
          foreach (DataRow row in daoAll.GetDaten(new string[] { info.PK_WSMethod.ToString() }, "WSObjectsMethodes").AsEnumerable())
          {
            // Rows whose action key equals this fixed key, compared without case, are insert
            // procedures, and every other row is a select procedure. Each list keeps the order of
            // its rows.
            if (string.Equals(row.Field<Guid>("FK_WSAction").ToString(), "A2D1167B-86B2-40F7-A6F6-0D5FBD247E2F", StringComparison.OrdinalIgnoreCase))
            {
                insertProcedures.Add(row.Field<string>("procedure"));
            }
            else
            {
                selectProcedures.Add(row.Field<string>("procedure"));
            }
        }

        IDataAccessLayerBase.IDataAccessObject daoParams = this.getDataAccessObject("WSParameterMethodes");

        List<ParameterInfo> listParams = new List<ParameterInfo>();
        foreach (DataRow row in daoParams.GetDaten(new string[] { info.PK_WSMethod.ToString() }, "WSParameterMethodes").AsEnumerable())
        {
          // Only names are set here, so Value stays null; Action_ on the MethodInfo is not filled.
          ParameterInfo param = new ParameterInfo() { ParameterName = row.Field<string>("ParameterName") };
          listParams.Add(param);
        }

        info.MethodParameters = listParams.ToArray();

        info.SelProcedures = selectProcedures.ToArray();

        info.InsProcedures = insertProcedures.ToArray();
      }
      return info;
    }
  }
}
