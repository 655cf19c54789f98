/*
 * Loads the OrganisationVersion table into DsDaten together with the meta data;
 * DocumentManagerBaseDataLib reads it to decide between online and offline mode. Update does
 * nothing, and GetMetaDaten installs an empty meta DataSet.
 */
namespace ValnoVio.DocumentManager.DataLib {
  using System;
  using System.Data;
  using IDataAccessLayerBase;

  #region documentation

  public class OrganisationVersion: DocumentManagerBaseDataLib, IDocumentManagerDataLib {
    #region member

    private static DataSet _dsMeta;

    protected override DataSet _DsMeta {
      get {
        return _dsMeta;
      }
      set {
        _dsMeta = value;
      }
    }

    #endregion

    #region Konstruktor

    public OrganisationVersion() : base() {
    }

    #endregion

    #region public methodes

    public override void GetMetaDaten() {
      DsMeta = new DataSet();

      DataSet dsTemp = DsMeta;

      try {
      }
      catch(Exception ex) {
        throw ex;
      }
    }

    public void GetDaten(String[] param) {
      DataSet dsTemp=new DataSet();

      // Parameters go straight to the data access object; the base class calls this with an empty
      // array.
      IDataAccessObject oDal = getDataAccessObject("OrganisationVersion",true);
      dsTemp.Tables.Add(oDal.GetDaten(param));

      DsDaten.Clear();
      DsDaten.Merge(dsTemp);

      DsDaten.Merge(DsMetaDaten);
    }

    public void Update() {
    }
    #endregion
  }
  #endregion
}
