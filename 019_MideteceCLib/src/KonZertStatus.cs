using System;
using System.Data;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;


using Midetec.eCMessages;

namespace Midetec.eCLib
{
  /// <summary>
  /// Klasse zum Erstellen des Datenmodells
  /// </summary>

  public class KonZertStatus : eCDataLib, IDataLib
  {
    #region Felder

    /// <summary>
    /// Static, so all instances share one meta set.
    /// </summary>
    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion

    #region Implementierung Interface IDataLib

    public KonZertStatus() { }

    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMeta = this.DsMeta;

      try
      {
        // The contract status lookup is loaded in its empty-entry variant, including deleted rows.
        dsMeta.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", StDeletedRow.Show));
      }
      catch (Exception ex) { throw ex; }
    }

    // AddLeerItem: Der übergebenen DataTable wird an der ersten Position eine
    // neue DataRow hinzugefügt.
    // Danach wird die übergebene Spalte mit dem Wert "---" gefüllt.
    private void AddLeerItem(DataTable dt, string spalte)
    {
      // DataTable kopieren
      DataTable dtCopy = dt.Copy();
      // The rows are cleared and then imported again from the copy, so that the "---" row ends up
      // at index 0 ahead of all existing rows.
      dt.Clear();
      
      // neues Row-Objekt erzeugen
      DataRow newRow = dt.NewRow();
      // ins erste Feld der Row nen Dummy-Guid schreiben (ist immer ein unique Key)
      newRow[0] = Guid.Empty;
      // Column 0 receives Guid.Empty; every other column is opened for nulls and writes, because
      // the blank row fills only the given column.
      for (int i = 1; i < dt.Columns.Count; i++)
      {
        dt.Columns[i].AllowDBNull = true;
        dt.Columns[i].ReadOnly = false;
      }
      // ansonsten den ---Eintrag rein tun
      newRow[spalte] = "---";
      // und neue Row holen
      dt.Rows.Add(newRow);

      // aus der Kopie die alten Rows wieder holen
      foreach (DataRow row in dtCopy.Rows)
        dt.ImportRow(row);
    }

    /// <summary>
    /// Methode zum füllen des Kontrollergebnis anhand der KonzertDienstleistung
    /// </summary>
    /// <param name="fk_KonzertDienstleistung"></param>
    public void FillKontrollErgebnis(string fk_KonzertDienstleistung, string art)
    {
      // Refills the lookup table "hilKontrollErgebnis" for one service and type, with a leading
      // "---" row so that no selection is possible.
      IDataAccessObject iDaoKonZertStatus = getDataAccessObject("KontrollErgebnisZuKdl");

      if (DsDaten.Tables.Contains("hilKontrollErgebnis"))
      {
        // Clearing first keeps rows of an earlier service from remaining after the merge, since a
        // merge only adds or updates rows.
        DsDaten.Tables["hilKontrollErgebnis"].Clear();
      }
      
      DataTable resultTable = iDaoKonZertStatus.GetDaten(new String[] { fk_KonzertDienstleistung, art } );
      resultTable.TableName = "hilKontrollErgebnis";
      AddLeerItem(resultTable, "Bezeichnung");
      DsDaten.Merge(resultTable);
    }

    public void GetDaten(string fk_kunde, string fk_KonzertDienstleistung)
    {
      GetDaten(new String[] {fk_kunde, fk_KonzertDienstleistung});
    }

    /// <summary>
    /// Diese Methode liefert die Zuordnung von Vertragsstatus zu Fehlermeldung zu einem Kontrollergebnis
    /// bzw. einem (Garten-)Bauvertragsstatus zu einem Kontrollergebnis
    /// </summary>
    /// <param name="fk_Vertragsstatus">Kann auch ein (Garten-)Bauvertragsstatus sein</param>
    /// <param name="fk_kontrollergebnis"></param>
    /// <returns></returns>
    public string VertragsStatusZuErgebnisError(string fk_Vertragsstatus, string fk_kontrollergebnis)
    {
      IDataAccessObject iDaoKonZertStatus = getDataAccessObject("VertragsStatusZuErgebnisError");
      DataTable resultTable = iDaoKonZertStatus.GetDaten(new String[] {fk_Vertragsstatus, fk_kontrollergebnis});
      // Returns null when there is no mapping, otherwise the first column of the first row as
      // text.
      if (resultTable.Rows.Count > 0)
        return resultTable.Rows[0][0].ToString();
      else
        return null;
    }

    public void GetDaten(String[] param)
    {
      DataSet ds = new DataSet();

      try
      {
        IDataAccessObject iDao = getDataAccessObject("KonZertStatus");
        
        // The search query gives the journal and the plain query gives the status rows, both with
        // the same parameters.
        DataTable dtJournal = iDao.GetDatenSuche(param);
        dtJournal.TableName = "KonZertStatusJournal";

        ds.Tables.Add(dtJournal);
        ds.Tables.Add(iDao.GetDaten(param));


        DsDaten.Clear();
        DsDaten.Merge(ds);

        // Merges the lookup tables into DsDaten as well, so the bindings find them next to the
        // data.
        DsDaten.Merge(DsMetaDaten);
      }
      catch (Exception ex) { throw ex; }
    }

    public void Update()
    {
      IDataAccessObject iDaoKonZertStatus = getDataAccessObject("KonZertStatus", true);

      try
      {
        // Status and journal are written in one transaction, so a status change is never stored
        // without its journal entry.
        BeginnTran();
        iDaoKonZertStatus.Update(DsDaten.Tables["KonZertStatus"]);
        iDaoKonZertStatus.Update(DsDaten.Tables["KonZertStatusJournal"]);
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
