/*
 * Gathers operation information for one key from five data access objects. It stacks their tables
 * in a fixed order into a temporary DataSet and then replaces DsDaten with it. The metadata set is
 * merged only when the application runs as a web app. Update writes the comments table through its
 * own access object and the four other tables through one shared access object, all in a single
 * transaction that is rolled back on failure.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class OperationInformation : eCDataLib, IDataLib
  {
    public OperationInformation(){}

    /// <summary>
    /// Assigns an already loaded DataSet to Daten instead of fetching it.
    /// </summary>
    public OperationInformation(DataSet daten) : this() {
      Daten = daten;
    }

    #region MetaDaten
		
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get
      {
        return _dsMeta;
      }
      set
      {
        _dsMeta = value;
      }
    }
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();

      try
      {
      }
      catch (Exception)
      {
        throw;
      }
    }
    #endregion

    #region Daten holen
    public void GetDaten(string[] param)
    {
      DataSet tmp = new DataSet();

      try
      {
        IDataAccessLayerBase.IDataAccessObject doAccessCommentsInt = getDataAccessObject("OperationInformationComments");
        IDataAccessLayerBase.IDataAccessObject doAccessOperationInformation = getDataAccessObject("OperationInformationOperation");
        IDataAccessLayerBase.IDataAccessObject doAccessOperationInformationSales = getDataAccessObject("OperationInformationSales");
        IDataAccessLayerBase.IDataAccessObject doAccessOperationInformationApprentice = getDataAccessObject("OperationInformationApprentice");
        IDataAccessLayerBase.IDataAccessObject doAccessOperationInformationOthers = getDataAccessObject("OperationInformationOthers");

        // Each access object receives the same param array, so all five tables are selected by the
        // same key.
        tmp.Tables.Add(doAccessCommentsInt.GetDaten(param));
        tmp.Tables.Add(doAccessOperationInformation.GetDaten(param));
        tmp.Tables.Add(doAccessOperationInformationSales.GetDaten(param));
        tmp.Tables.Add(doAccessOperationInformationApprentice.GetDaten(param));
        tmp.Tables.Add(doAccessOperationInformationOthers.GetDaten(param));
        DsDaten.Clear();
        DsDaten.Merge(tmp);
        // Outside a web app, DsDaten holds only the five fetched tables.
        if(IDataAccessLayerBase.ApplicationSettings.IsWebApp) DsDaten.Merge(DsMetaDaten);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Passes the Guid as a single parameter, formatted by Guid.ToString with hyphens.
    /// </summary>
    public void GetDaten(Guid pk_Person) {
      GetDaten(new string[]{pk_Person.ToString()});
    }
		#endregion
    #region Update
		public void Update()
		{
      // These lookups run before the try, so a failure here propagates without a transaction
      // having been started or rolled back.
      IDataAccessLayerBase.IDataAccessObject doAccessComment = getDataAccessObject("OperationInformationComments", sp_Update: true);
      IDataAccessLayerBase.IDataAccessObject doAccessOpInfo = getDataAccessObject("OperationInformation", sp_Update: true);

      try
      {
        BeginnTran();
        doAccessComment.Update(DsDaten.Tables["OperationInformationComments"]);
        // The Operation, Sales, Apprentice and Others tables are all written through the same
        // access object named OperationInformation.
        doAccessOpInfo.Update(DsDaten.Tables["OperationInformationOperation"]);
        doAccessOpInfo.Update(DsDaten.Tables["OperationInformationSales"]);
        doAccessOpInfo.Update(DsDaten.Tables["OperationInformationApprentice"]);
        doAccessOpInfo.Update(DsDaten.Tables["OperationInformationOthers"]);
        CommitTran();
      }
      catch (Exception)
      {
        RollBackTran();
        throw;
      }
		}
    #endregion
  }
}
