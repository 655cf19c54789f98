/*
 * Holds no data of its own; GetMetaDaten only sets an empty meta set, and GetDaten and Update do
 * nothing. GetLocText looks up a localized text in the base's store by table and attribute and
 * falls back to a default.
 */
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

  public class ZendaTixltraGid : eCDataLib, IDataLib
  {
    #region Felder

    private static DataSet _dsMeta;

    #endregion

    #region überschriebene Eigenschaften

    protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

    #endregion
    #region Implementierung Interface IDataLib

    public ZendaTixltraGid() { }

    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
    }

    public void GetDaten(String[] param)
    {     
    }

    public void Update()
    {     
    }

    public String GetLocText(string table, string attribute, string defaultText)
    {
      // The store is indexed first by table and then by attribute, and the entry is cast to
      // ILocAttribute, so an entry of any other type throws.
      IBusinessLayerBase.ILocAttribute locAttribute = (IBusinessLayerBase.ILocAttribute)base.LocObjectStore[table][attribute];

      // Only an empty string triggers the default; a null Text is returned unchanged.
      if (locAttribute.Text == "")
        return defaultText;
      else
        return locAttribute.Text;
    }
    #endregion
  }
}
