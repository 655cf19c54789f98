/*
 * Reads the module setting "HashingMode" through EinstellungZuModul and turns it into a
 * HashingModeEnum value, with Standard as the fallback.
 */
using System;
using ValnoVio.CypherLib;

namespace Midetec.eCLib
{
  public class HashingMode : eCDataLib, ValnoVio.eCInterfaces.IDataLib
  {
    private static System.Data.DataSet _dsMeta = null;
    private EinstellungZuModul objEinstellungZuModul = new EinstellungZuModul();
    
    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public HashingMode()
    {
    }

    public override void GetMetaDaten()
    {
    }

    public void GetDaten(string[] param)
    {
    }

    /// <summary>
    /// Null or empty stored text keeps Standard. Enum.Parse is case-sensitive and throws
    /// ArgumentException for text that names no member of the enum.
    /// </summary>
    public ValnoVio.CypherLib.HashingModeEnum GetHashingMode()
    {
      ValnoVio.CypherLib.HashingModeEnum hashingMode = ValnoVio.CypherLib.HashingModeEnum.Standard;
      if (objEinstellungZuModul != null)
      {
        string storedHashingMode = objEinstellungZuModul.LoadEinstellung<string>("HashingMode", "Standard");
        if (storedHashingMode != null && !String.IsNullOrEmpty(storedHashingMode))
        {
          hashingMode = (ValnoVio.CypherLib.HashingModeEnum) Enum.Parse(typeof(ValnoVio.CypherLib.HashingModeEnum), storedHashingMode);
        }
      }
      return hashingMode;
    }

    public void Update()
    {
    }
  }

}
