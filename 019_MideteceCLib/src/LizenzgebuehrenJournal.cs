/*
 * Loads the journal, invoice links and mail log for one licence-fee declaration and records sent
 * mails against it. GetDaten fills three tables in order. addMailLog appends a log row and saves
 * the mail log table at once in its own transaction, loading that table first if GetDaten has not
 * run.
 */
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib {
  public class LizenzgebuehrenJournal : eCDataLib, IDataLib {

    private static DataSet _dsMeta;

    protected override DataSet _DsMeta {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten() {
      DsMeta = new DataSet();
      DataSet myDs = DsMeta;
    }

    public LizenzgebuehrenJournal() {
    }

    public DataTable DtUmsatzDeklarationMailLogging {
      get { return DsDaten.Tables["UmsatzDeklarationMailLogging"]; }
    }

    public void GetDaten(System.Guid pk_UmsatzDeklarationLizenzGebuehren, System.Guid pk_UmsatzDeklaration) {
      addDsTable("UmsatzDeklarationJournal", pk_UmsatzDeklarationLizenzGebuehren.ToString());
      addDsTable("UmsatzDeklarationZuRechnung", pk_UmsatzDeklaration.ToString());
      loadMailLog
        (pk_UmsatzDeklarationLizenzGebuehren);
    }

    void IDataLib.GetDaten(string[] param) {
    }

    public void Update() {
    }

    public void addMailLog(System.Guid fk_UmsatzDeklarationLizenzgebuehren, System.Guid fk_MailLogging, string FK_Document
      ,  int FK_UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus) {
      var table = DtUmsatzDeklarationMailLogging;
      // Loads the log for the given declaration when it is not loaded yet, so the new row has a
      // table to go into.
      if (table == null)
        table = loadMailLog(fk_UmsatzDeklarationLizenzgebuehren);
      var row = table.NewRow();
      // Each log entry gets a fresh Guid as its key.
      row["PK_UmsatzDeklarationMailLogging"] = System.Guid.NewGuid();
      row["FK_MailLogging"] = fk_MailLogging;
      row["FK_UmsatzDeklarationLizentzggebuehren"] = fk_UmsatzDeklarationLizenzgebuehren;
      row["FK_Document"] = FK_Document;
      row["FK_UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus"] = FK_UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus;
      table.Rows.Add(row);
      // Saves the whole mail log table, so any other pending changes in it are written too.
      UpdateUmsatzDeklarationMailLogging();
    }

    public DataTable loadMailLog(System.Guid fk_UmsatzDeklarationLizenzgebuehren) {
      return addDsTable("UmsatzDeklarationMailLogging", fk_UmsatzDeklarationLizenzgebuehren.ToString());
    }

    public bool UpdateUmsatzDeklarationMailLogging() {
      try {
        BeginnTran();
        getDataAccessObject("UmsatzDeklarationMailLogging", true).Update(DtUmsatzDeklarationMailLogging);
        CommitTran();
        return true;
      } catch {
        RollBackTran();
        return false;
      }
    }
  }
}
