/*
 * Loads, edits and saves a workflow together with its validation rows, and builds the action menus
 * for a collective order. GetMetaDaten disposes of the old meta set and loads user groups with an
 * empty entry. GetDaten loads the workflow and then reloads the validations of its first row.
 * Update saves the workflow before its validations within a single transaction.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;

using Midetec.eCMessages;
using ValnoVio.eCInterfaces.Checkliste;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
  /// <summary>
  /// Klasse zum Erstellen des Datenmodells
  /// </summary>
  public class KonZertWorkFlow : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public override void GetMetaDaten()
    {
      // Disposes of the previous shared meta set before replacing it, so the old DataSet is
      // released instead of just being dropped.
      if (DsMeta != null)
        DsMeta.Dispose();

      DsMeta = new DataSet();
      DataSet dsMeta = DsMeta;
      dsMeta.Tables.Add(InsertRowForNothingSelected(GetAlleSysGruppenOhneModul("Gruppen")));
    }

    /// <summary>
    /// Methode zum holen der Aktionen / Menüs aus der DB.
    /// </summary>
    public DataTable GetDatenMenu(Guid pk_KonZertSammelauftrag, KontrollModusEnum modus)
    {
      return addDsTable("KonZertWorkFlowMenu", pk_KonZertSammelauftrag.ToString(), ((int)modus).ToString());
    }

    /// <summary>
    /// Methode zum Holen der Aktionen / Menüs für die Webclients aus der DB.
    /// </summary>
    /// <param name="pk_KonZertSammelauftrag">PK des Sammelauftrags</param>
    /// <param name="modus">Modus in welchem die Checkliste aufgerufen wird (Normal/Auskunft)</param>
    /// <returns></returns>
    public DataTable getDatenMenuWeb(Guid pk_KonZertSammelauftrag, KontrollModusEnum modus)
    {
      // The web menu receives "1" only when at least one validation exists for the order and mode,
      // so the validation button appears only when there is something to show.
      bool isWfVaidViewable = false;

      using (DataTable valid = new KontrollWorkflowValidation().GetValidations(pk_KonZertSammelauftrag, modus, Guid.Empty, Guid.Empty, false, false, false))
      {
        // gibt es mindestens eine Validation, dann muss Button angezeigt werden.
        isWfVaidViewable = valid.Rows.Count > 0;
      }

      return addDsTable("KonZertWorkFlowMenuWeb", pk_KonZertSammelauftrag.ToString(), ((int)modus).ToString(), isWfVaidViewable ? "1" : "0" );
    }

    /// <summary>
    /// Replaces the cached validation rows with freshly loaded ones by clearing the cached table
    /// and then merging. An empty argument list throws when the default foreign key is read from
    /// its first element.
    /// </summary>
    public DataTable reloadKonZertWorkFlowValidation(params string[] pk_KonZertWorkFlow)
    {
      DataTable dt = getDataAccessObject("KonZertWorkFlowValidation").GetDaten(pk_KonZertWorkFlow);

      if (DsDaten.Tables.Contains(dt.TableName))
        DsDaten.Tables[dt.TableName].Clear();
      
      DsDaten.Merge(dt);
      
      dt.Columns["FK_KonZertWorkFlow"].DefaultValue = pk_KonZertWorkFlow[0];
      return dt;      
    }

    /// <summary>
    /// New workflow rows default to being visible to the inspection service. Validations are then
    /// loaded for the first workflow row, or for LeerGuid when there is none, so the validation
    /// table exists either way.
    /// </summary>
    public void GetDaten(String[] param)
    {
      DataTable worklow = addDsTable("KonZertWorkFlow", param);
      worklow.Columns["VisibleForInspectionService"].DefaultValue = true;

      if (worklow.Rows.Count > 0)
        this.reloadKonZertWorkFlowValidation(worklow.Rows[0]["PK_KonZertWorkFlow"].ToString());
      else
        this.reloadKonZertWorkFlowValidation(LeerGuid);
    }

    public void Update()
    {
      try
      {
        BeginnTran();
        // The workflow is saved before its validations, inside one transaction, so a failure in
        // either save rolls back both.
        getDataAccessObject("KonZertWorkFlow", true).Update(DsDaten.Tables["KonZertWorkFlow"]);
        getDataAccessObject("KonZertWorkFlowValidation", true).Update(DsDaten.Tables["KonZertWorkFlowValidation"]);
        CommitTran();
      }
      catch (Exception ex)
      {
        RollBackTran();
        throw ex;
      }    
    }
    #endregion
  }
}
