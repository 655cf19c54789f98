/*
 * Loads contact data for a person and a contact person into DsDaten and saves edits to the
 * person's table. The string[] GetDaten parses two Guid keys and a filter flag, then calls the
 * typed overload. That overload loads the person row, the contact person row under its own table
 * name, and each one's contact list from Kontakte. It then merges the metadata from Kontakte and
 * calls mergeMetadatenToDsDaten. Person and KontaktPerson read the Name of the first loaded row.
 */
using System;
using System.Data;
using ValnoVio.CypherLib;

namespace Midetec.eCLib
{
	/// <summary>
	/// KontaktInfo
	/// </summary>
	public class KontaktInfo : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
    /// <summary>
    /// Static, so all instances share one metadata set.
    /// </summary>
    private static System.Data.DataSet _dsMeta = null;

    //Parameter Name fuer Kontaktinfos von Person
    public const string _KontaktInfo = "KontaktInfo";
    /// <summary>
    /// Table name for the contact person row, which is loaded with the same access name as the
    /// person row.
    /// </summary>
    public const string _KontaktPerson = "KontaktPersonInfo";
    //Parameter Name fuer die Auflistung der Standard Kotakt Infos
    public const string _StandardKontaktInfo = "StandardKontaktInfo";

    //Parameter Name fuer die Auflistung aller Kontakte(Person?)
    public const string _KontaktDaten = "KontaktDaten";
    public const string _KontaktPersonDaten = "KontaktPersonDaten";

    /// <summary>
    /// Supplies the contact lists and the metadata that gets merged into this object's metadata.
    /// </summary>
    Kontakte objKontakte = new Kontakte();

    #region Constructor
		public KontaktInfo()
		{
		}
    #endregion

    #region DataLib Member
    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten()
    {
      System.Data.DataSet ds = DsMeta = new System.Data.DataSet();
    }

    public System.Data.DataTable DtKontaktInfo
    {
      get
      {
        return DsDaten.Tables[_KontaktInfo];
      }
    }

    public System.Data.DataTable DtKontaktPersonInfo
    {
      get
      {
        return DsDaten.Tables[_KontaktPerson];
      }
    }
    public Guid PK_Person { get; private set;}
    public Guid PK_KontaktPerson { get; private set; }

    /// <summary>
    /// Returns an empty string when the table is missing or has no rows.
    /// </summary>
    public string Person
    {
      get
      {
        DataTable tbl = DtKontaktInfo;
        if (tbl != null && tbl.Rows.Count > 0)
          return tbl.Rows[0]["Name"].ToString();
        else
          return string.Empty;
      }
      set { }
    }

    public string KontaktPerson
    {
      get
      {
        DataTable tbl = DtKontaktPersonInfo;
        if (tbl != null && tbl.Rows.Count > 0)
          return tbl.Rows[0]["Name"].ToString();
        else
          return string.Empty;
      }
      set { }
    }

    public Guid getPK_KonTaktPersonFromVerknuepfungsArt(Guid pk_Person, string pk_KontaktArt)
    {
      return pk_Person;
    }

    /// <summary>
    /// Loads only the person's contact list. The Standard = 1 filter applies to the DefaultView, so
    /// the table itself keeps all rows.
    /// </summary>
    public void GetStandardKontakte(Guid pk_Person, bool nurStandardKontakte)
    {
      System.Data.DataTable tbl= addDsTable(objKontakte.getKontakte(pk_Person, _KontaktDaten));
      if (nurStandardKontakte)
        tbl.DefaultView.RowFilter = "Standard = 1";

      //Adding merged metadaten to metadaten if not merged yet
      if (objKontakte.DsMetaDaten.Tables.Count > 0 && !DsMetaDaten.Tables.Contains(objKontakte.DsMetaDaten.Tables[0].TableName))
      {
        DsMetaDaten.Merge(objKontakte.DsMetaDaten);
      }

      //Set gemerged Metadaten
      mergeMetadatenToDsDaten();

      this.PK_Person = pk_Person;
    }

    /// <summary>
    /// Loads the person and contact person in that order, applies the same filter to both contact
    /// lists, and merges the metadata once at the end.
    /// </summary>
    public void GetDaten(Guid pk_Person, Guid pk_KontaktPerson, bool nurStandardKontakte)
    {
      addDsTable(_KontaktInfo, _KontaktInfo, !IDataAccessLayerBase.ApplicationSettings.IsWebApp, pk_Person.ToString());
      System.Data.DataTable tbl = addDsTable(objKontakte.getKontakte(pk_Person, _KontaktDaten));
      if (nurStandardKontakte)
        tbl.DefaultView.RowFilter = "Standard = 1";

     
      this.PK_Person = pk_Person;

      addDsTable(_KontaktInfo, _KontaktPerson, !IDataAccessLayerBase.ApplicationSettings.IsWebApp, pk_KontaktPerson.ToString());
      tbl = addDsTable(objKontakte.getKontakte( pk_KontaktPerson, _KontaktPersonDaten));
      if (nurStandardKontakte)
        tbl.DefaultView.RowFilter = "Standard = 1";

      this.PK_KontaktPerson = pk_KontaktPerson;

      if (objKontakte.DsMetaDaten.Tables.Count > 0 && !DsMetaDaten.Tables.Contains(objKontakte.DsMetaDaten.Tables[0].TableName))
        DsMetaDaten.Merge(objKontakte.DsMetaDaten);

      mergeMetadatenToDsDaten();
    }


    /// <summary>
    /// Missing entries default to Guid.Empty and no filter; a key that is not a valid Guid string
    /// throws FormatException. The flag uses TryParse, so for example "True" turns filtering on
    /// while unparsable text leaves it off.
    /// </summary>
    public void GetDaten(string[] param)
    {
      Guid pk_Person = Guid.Empty;
      Guid pk_KontaktPerson = Guid.Empty;

      if (param != null)
      {
        if (param.Length > 0)
          pk_Person = new Guid(param[0]);

        if (param.Length > 1)
          pk_KontaktPerson = new Guid(param[1]);
      }

      bool nurStandardKontakte = false;
      if (param != null && param.Length > 2)
      {
        bool.TryParse(param[2], out nurStandardKontakte);
      }

      GetDaten(pk_Person, pk_KontaktPerson, nurStandardKontakte);
    }

    /// <summary>
    /// Writes only the person's KontaktInfo table; the contact person table is not saved here. Any
    /// exception rolls back and is rethrown.
    /// </summary>
    public void Update()
    {
      IDataAccessLayerBase.IDataAccessObject doKontaktInfo = getDataAccessObject(_KontaktInfo, true);
      try
      {
        BeginnTran();
        doKontaktInfo.Update(DsDaten.Tables[_KontaktInfo]);
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }
    #endregion
  }
}
