/*
 * Loads a person's contact entries into DsDaten under a chosen table name, adds new contact rows
 * and saves them back, each save in its own transaction. The same "Kontakte" data-access object
 * both reads and writes, whatever name the table carries in DsDaten. DtKontakte finds the table
 * under either of the two known names. The lookup set holds the KontaktArt helper table and a
 * dialing-code list with an added blank first row. Hyperlink pairs a display text with a target
 * that can be started as a process.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class Kontakte : eCDataLib, IDataLib
  {
    #region "---Const"

    public enum Kontaktart
    {
      Phone = 107,
      Mobile = 108,
      Fax = 109,
      Email = 110,
      Homepage = 111,
      EmailVerteiler = 3032519,
      Bmg = 3047299
    };

    public const string _KontaktDaten = "KontaktDaten";
    public const string _Kontakte = "Kontakte";

    #endregion

    #region "---Meta"
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet dsMetaDaten = DsMeta;
      dsMetaDaten.Tables.Add(GetHilfsDaten("KontaktArt", StDeletedRow.Show));

      var daoLaenderListe = getDataAccessObject("LaenderVorwahl");
      var t = daoLaenderListe.GetDaten();
      // The first row is blanked: ISO code and Vorwahl become empty strings and LaenderVorwahl
      // becomes null. AcceptChanges keeps this edit from counting as a pending change.
      InsertRowForNothingSelected(t);
      var r = t.Rows[0];
      r["PK_ISOCode"] = r["Vorwahl"] = string.Empty;
      r["LaenderVorwahl"] = DBNull.Value;
      r.AcceptChanges();

      dsMetaDaten.Tables.Add(t);
    }
    #endregion

    #region "---Properties"
    /// <summary>
    /// The DataTableCollection indexer returns null for an unknown name, so this falls back to
    /// "Kontakte" and yields null when neither table is loaded.
    /// </summary>
    public System.Data.DataTable DtKontakte { get { return DsDaten.Tables[_KontaktDaten] ?? DsDaten.Tables[_Kontakte]; } }
    #endregion

    #region "---Konstructor"
    public Kontakte()
    {
      // The setting counts as on only when it reads exactly "1"; the default "0" leaves it off.
      PersonContactsDialingCode = LoadEinstellung("PersonContactsDialingCode", "0") == "1";
    }

    public Kontakte(DataSet daten) : this()
    {
      Daten = daten;
    }

    public bool PersonContactsDialingCode { get; private set; }

    #endregion

    #region  "---Daten"
    /// <summary>
    /// FK_ST is made non-nullable with default 0, so rows added later get 0 there unless it is set.
    /// </summary>
    public DataTable getKontakte(Guid pk_Person, string tableName)
    {
      IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(Kontakte._Kontakte);
      dao.Sprache = Sprache;
      dao.User = User;
      DataTable dt = dao.GetDaten(new string[] { pk_Person.ToString() });
      dt.TableName = tableName;
      dt.Columns["FK_ST"].AllowDBNull = false;
      dt.Columns["FK_ST"].DefaultValue = 0;
      return dt;
    }
    public DataTable GetDaten(Guid pk_Person, string dataTableName = null)
    {
      if (string.IsNullOrEmpty(dataTableName))
        dataTableName = _KontaktDaten;
      DataTable dt = addDsTable(getKontakte(pk_Person, dataTableName));
      // Rows added to this table then belong to the person without FK_Person being set by hand.
      dt.Columns["FK_Person"].DefaultValue = pk_Person;
      mergeMetadatenToDsDaten();
      return dt;
    }
    public void GetDaten(string[] param)
    {
      // param must hold at least one element. An empty or null key is replaced by a fresh random
      // GUID, written back into the caller's array, so that new Guid does not throw; a malformed
      // key still throws FormatException.
      if (string.IsNullOrEmpty(param[0]))
        param[0] = Guid.NewGuid().ToString();
      addDsTable(getKontakte(new Guid(param[0]), _KontaktDaten));
      mergeMetadatenToDsDaten();
    }
    #endregion

    /// <summary>
    /// Adds a row to DtKontakte with a key from GuidEx.NewCombGuid, Public false and a link to
    /// fkPerson, and returns the key. A contacts table must already be loaded.
    /// </summary>
    public Guid NewRow(Guid fkPerson)
    {
      var row = new TypedObjects.DataRows.KontakteRow(DtKontakte.NewRow())
      {
        PK_Kontakt = GuidEx.NewCombGuid()
      };

      row.Public = false;

      row.FK_Person = fkPerson;

      DtKontakte.Rows.Add(row.Row);

      return row.PK_Kontakt;
    }

    /// <summary>
    /// Returns silently when Daten has no PersonStandards table. Otherwise it writes that table in
    /// its own transaction and rethrows after a rollback.
    /// </summary>
    public void UpdatePersonStandardsKontakte()
    {
      if (!Daten.Tables.Contains("PersonStandards"))
        return;

      BeginnTran();
      try
      {
        IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PersonStandardsKontakte", true);
        dao.Update(DsDaten.Tables["PersonStandards"]);
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }

    public void Update()
    {
      Update(_KontaktDaten);
    }
    /// <summary>
    /// Any table name is written through the "Kontakte" object, matching getKontakte, which reads
    /// through it under the caller's name.
    /// </summary>
    public void Update(string dataTableName)
    {
      BeginnTran();
      try
      {
        IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(Kontakte._Kontakte, true);
        dao.Update(DsDaten.Tables[dataTableName]);
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }

  }

  public class Hyperlink
  {
    private string _text;
    private string _link;
    private bool _visited;

    public Hyperlink(string text, string link)
    {
      _text = text;
      _link = link;
      _visited = false;
    }

    public bool Visited
    {
      get { return _visited; }
    }

    /// <summary>
    /// The link is marked visited before it is started, so it counts as visited even if starting
    /// fails.
    /// </summary>
    public System.Diagnostics.Process Activate()
    {
      _visited = true;
      return System.Diagnostics.Process.Start(_link);
    }

    public override string ToString()
    {
      return _text;
    }

    /// <summary>
    /// Depends only on the flag: returns "Kontakte", or "KontakteImport" when isImported is true.
    /// </summary>
    public string GetModus(bool isImported = false)
    {
      var modus = "Kontakte";
      return (isImported ? string.Format("{0}Import", modus) : modus);
    }

  }
}
