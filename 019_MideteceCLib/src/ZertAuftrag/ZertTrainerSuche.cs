/*
 * Searches persons linked to an institute, either trainers or PruefungsAufsicht depending on the
 * type passed to the constructor. The type chooses the table name under which results are stored
 * and is sent to the query as its integer value. The search has no metadata and writes nothing.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ZertAuftrag
{
  public class ZertTrainerSuche : eCDataLib, IDataLib
  {
    #region Tabellennamen
    public const String _ZertTrainerSuche = "ZertTrainerSuche";
    public const String _ZertPrueferSuche = "ZertPrueferSuche";
    #endregion

    #region Typ
    public ZertObjektTypen Typ { get; private set; }
    public ZertTrainerSuche(ZertObjektTypen typ)
    {
      Typ = typ;
      // PruefungsAufsicht stores results under the Pruefer name and calls CheckLanguage with both
      // names. Trainer and every other type use the Trainer name without that call.
      switch (Typ)
      {
        case ZertObjektTypen.PruefungsAufsicht:
          ZertPersonSucheTableName = _ZertPrueferSuche;
          CheckLanguage(_ZertPrueferSuche, _ZertTrainerSuche);
          break;
        case ZertObjektTypen.Trainer:
        default:
          ZertPersonSucheTableName = _ZertTrainerSuche;
          break;
      }
    }
    #endregion

    #region Isolierter Dataset
    private static DataSet _dsMeta;
    protected override DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }
    #endregion

    #region Metadaten
    /// <summary>
    /// Holt Metadaten
    /// </summary>
    public override void GetMetaDaten()
    {
      DataSet ds = DsMeta = new DataSet();
      //erzeuge keine Metadaten, einfach DsDaten neu initialisieren
    }
    #endregion

    #region Fill Tables
    public DataTable DtZertTrainerSuche { get { return DsDaten.Tables[ZertPersonSucheTableName]; } }
    #endregion
    public String ZertPersonSucheTableName { get;private set; }
    #region IDataLib Member
    void IDataLib.GetDaten(string[] param)
    {
    }
    #endregion
    public void GetDaten( Guid fk_PersonInstitut, String filterText)
    {
      // This overload calls the three-argument version with pending false.
      GetDaten(fk_PersonInstitut, filterText, false);
    }
    public void GetDaten(Guid fk_PersonInstitut, String filterText, bool pending)
    {
      // The query is always _ZertTrainerSuche. pending is sent as "True" or "False", and Typ as
      // its number, for example a type with value 2 as "2".
      DataTable dt = addDsTable(_ZertTrainerSuche, ZertPersonSucheTableName, true,
        new string[] { fk_PersonInstitut.ToString(), filterText, pending.ToString(), ((int)Typ).ToString() });
      mergeMetadatenToDsDaten();
    }
    #region update
    public void Update()
    {
    }
    #endregion
  }
}
