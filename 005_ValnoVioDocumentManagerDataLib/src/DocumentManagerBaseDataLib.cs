/*
 * Common base for the document manager data classes. It reads settings from the static Ticket's
 * SysEinstellungen and exposes the loaded data and meta data as named DataSets. In web apps it
 * keeps the meta data in the Ticket; otherwise it uses a per-class static field that each subclass
 * supplies through _DsMeta. It also caches the online or offline mode for the whole process.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;

  using IBusinessLayerBase;
  using BusinessLayerBase;

  using AppSettings = IDataAccessLayerBase.ApplicationSettings;

  public abstract class DocumentManagerBaseDataLib : BusinessBaseObject {
    /// <summary>
    /// The default DataSetName of a new DataSet, used to spot sets that were never given a name.
    /// </summary>
    private String EmptyDatasSetName = new DataSet().DataSetName;

    protected override string DataLayerName {
      get {
        return "Midetec.eCDal";
      }
    }

    /// <summary>
    /// The default's own string serves as the fallback text, so a missing setting converts back to
    /// the default. Any conversion failure also returns the default; for example,
    /// LoadEinstellung&lt;int&gt;("X", 5) with a stored "abc" gives 5.
    /// </summary>
    public T LoadEinstellung<T>(string name, T notFoundRetValue) {
      try {
        return (T)Convert.ChangeType(LoadEinstellung(name, notFoundRetValue.ToString()), typeof(T));
      }
      catch {
        return notFoundRetValue;
      }
    }

    public string LoadEinstellung(string name, string notFoundRetValue) {
      string value = LoadEinstellung(name);
      // Null and empty strings both count as not found.
      if (String.IsNullOrEmpty(value))
        return notFoundRetValue;
      return value;
    }

    public string LoadEinstellung(string name) {
      if (BusinessBaseObject.Ticket.SysEinstellungen.ContainsKey(name)) {
        return BusinessBaseObject.Ticket.SysEinstellungen[name];
      }
      return String.Empty;
    }    

    #region constants

    #endregion

    #region member

    #endregion

    #region internal

    #endregion Public

    #region Konstruktor

    protected DocumentManagerBaseDataLib() : base() {
    }

    #endregion

    #region public methodes

    public virtual void GetMetaDaten() {
    }

    protected DataTable GetHilfsDaten(String objectName) {
      return null;
    }

    /// <summary>
    /// Subclasses override this to keep the meta DataSet in their own static field, so all
    /// instances of one class share a single meta set.
    /// </summary>
    protected virtual DataSet _DsMeta {
      set {
        // the function essentially is abstract
        // no direct member access
      }
      get {
        // the function essentially is abstract
        // no direct member access

        return null;
      }
    }

    protected DataSet DsMeta {
      set {
        // In web apps the set goes to DsMetaDaten and, when a Ticket exists, into the Ticket under
        // "DS_M" followed by ToString(). Elsewhere it goes to the subclass's static field.
        if(AppSettings.IsWebApp) {
          DsMetaDaten = value;
          if(BusinessBaseObject.Ticket != null)
            BusinessBaseObject.Ticket["DS_M" + this.ToString()] = DsMetaDaten;
        }
        else {
          _DsMeta = value;
        }
      }
      get {
        if(AppSettings.IsWebApp) {
          if(BusinessBaseObject.Ticket != null)
           DsMetaDaten = (DataSet)BusinessBaseObject.Ticket["DS_M" + this.ToString()];
          return DsMetaDaten;
        }
        else {
          return _DsMeta;
        }
      }
    }

    public DataSet DsDaten {
      set {
        Daten = value;
      }
      get {
        // An unnamed set is renamed on first read; the meta getter below does the same with
        // DsMetaDaten.
        if(base.Daten != null && base.Daten.DataSetName == EmptyDatasSetName)
          base.Daten.DataSetName = "DsDaten";
        return Daten;
      }
    }

    public DataSet DsMetaDaten {
      set {
        MetaDaten = value;
      }
      get {
        if(base.MetaDaten != null && base.MetaDaten.DataSetName == EmptyDatasSetName)
          base.MetaDaten.DataSetName = "DsMetaDaten";
        return MetaDaten;
      }
    }

    public String Sprache {
      get {
        if(BusinessBaseObject.Ticket == null)
          return null;
        else
          return BusinessBaseObject.Ticket.User.Sprache;
      }
    }

    private static bool isOnline = true;
    private static bool isOnlineIsSet = false;

    /// <summary>
    /// Gibt true/false zurück je nach Softwarmodus
    /// </summary>
    public static bool IsOnline
    {
      get
      {
        return CheckIfOnline();
      }
    }

    /// <summary>
    /// Reads OrganisationVersion on the first successful call only. The mode becomes offline only
    /// when exactly one row exists and its Version equals "offline", ignoring case. Zero rows,
    /// several rows or any other value leave it online, and both static flags are never reset.
    /// </summary>
    private static bool CheckIfOnline() {
      if(!isOnlineIsSet) {
        OrganisationVersion org = new OrganisationVersion();
        org.GetDaten(new string[] { });
        if(org.DsDaten.Tables["OrganisationVersion"].Rows.Count==1) {
          if(org.DsDaten.Tables["OrganisationVersion"].Rows[0]["Version"].ToString().ToLower() == "Offline".ToLower()) {
            isOnline = false;
          }
        }
        isOnlineIsSet = true;
      }
      return isOnline;
    }
    #endregion

    #region private methodes

    #endregion
  }
}
