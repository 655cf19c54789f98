/*
 * Loads candidate persons for a licence-fee declaration and inserts a chosen one: GetDaten fills
 * the UmsatzDeklarationLizenzgebuehrenAddPerson table, and AddPerson saves one row from it.
 */
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib {
  public class LizenzgebuehrenAddPerson : eCDataLib, IDataLib {
    private static DataSet _dsMeta;

    protected override DataSet _DsMeta {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten() {
      DsMeta = new DataSet();
      DataSet myDs = DsMeta;
    }

    public DataTable DtAddPerson {
      get { return DsDaten.Tables["UmsatzDeklarationLizenzgebuehrenAddPerson"]; }
    }

    void IDataLib.GetDaten(string[] param) {
    }

    public void GetDaten(System.Guid fk_Saison, int fk_Periode, bool produktUmsatz, string person) {
      // The flag goes to the query as text, with true sent as "1" and false as "0".
      addDsTable("UmsatzDeklarationLizenzgebuehrenAddPerson", fk_Saison.ToString(), fk_Periode.ToString(), produktUmsatz ? "1" : "0", person);
    }

    public void Update() {
    }

    /// <summary>
    /// Link erfassen
    /// </summary>
    public void AddPerson(System.Guid FK_Person) {
      var Row = DtAddPerson.Rows.Find(FK_Person);
      if (Row != null) {
        // Marking the row Added makes the save insert it; SetAdded only accepts rows that are
        // Unchanged.
        Row.SetAdded();
        getDataAccessObject("UmsatzDeklarationLizenzgebuehrenAddPerson").Update(new DataRow[] { Row });
        Row.Delete();

      }
    }
  }
}
