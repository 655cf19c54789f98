/*
 * Reads, searches and adds business partner links between a person and a supplier person, keeping
 * a single partner table in DsDaten. GetDaten and GetDatenSuche each clear DsDaten and put in the
 * freshly loaded table. addSupplier then appends a row to that table and saves it through Update,
 * which writes the table in one transaction.
 */
using System;
using IDataAccessLayerBase;
using Midetec.Core;
using System.Data;
using System.Globalization;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.SupplierManagement
{
  public class BusinessPartner : eCDataLib, IDataLib
  {
    private static System.Data.DataSet _dsMeta = null;

    public const string _DataAccessObject = "SupplierManagementBusinessPartner";

    public BusinessPartner()
    {
    }

    public BusinessPartner(System.Data.DataSet ds)
    {
      DsDaten = ds;
    }

    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten()
    {
      DataSet ds = this.DsMeta = new DataSet();

      // Länder
      DataTable dtLaender = GetLaender("StLaender");
      InsertRowForNothingSelected(dtLaender);

      ds.Tables.Add(dtLaender);

      ds.Tables.Add(GetHilfsDatenLeer("CFHKonZertStatus", eCDataLib.StDeletedRow.Show));
    }

    public DataTable DtDataAccessObject
    {
      get { return DsDaten.Tables[_DataAccessObject]; }
    }

    public void GetDaten(string[] param)
    {
      IDataAccessObject da = getDataAccessObject(_DataAccessObject);

      DataTable daten = da.GetDaten(param);
      RegisterAutoSetPK(daten);

      // Clear removes every other table, so DsDaten holds only this result afterwards.
      DsDaten.Tables.Clear();
      DsDaten.Tables.Add(daten);
    }

    /// <summary>
    /// Wird von MOTS geholt (MOT-S-PartnerVerwaltung)
    /// Übernimmt die MOT-S-NR aus der CompanyStructureDenorm
    /// </summary>
    public bool addSupplier(Guid pkPerson, Guid pkCompanyStructureDenorm)
    {
      // Stays Guid.Empty when none of the three level columns is set, and that value is then used
      // for the existence check and the new row.
      Guid supplierNr = Guid.Empty;

      //Letzte Ebene der KS holen
      IDataAccessObject da = getDataAccessObject("CompanyStructureDenorm", false);
      DataTable dtCSDenorm = da.GetDaten(new string[] { pkCompanyStructureDenorm.ToString() });
      // Rows[0] throws if no denormalized row exists for the key. The deepest set level wins: with
      // levels 1 and 2 set and level 3 null, level 2 is taken.
      DataRow dr = dtCSDenorm.Rows[0];

      if (IsNotNull(dr["FK_Person_Ebene3"]))
        supplierNr = dr.Field<Guid>("FK_Person_Ebene3");
      else if (IsNotNull(dr["FK_Person_Ebene2"]))
        supplierNr = dr.Field<Guid>("FK_Person_Ebene2");
      else if (IsNotNull(dr["FK_Person_Ebene1"]))
        supplierNr = dr.Field<Guid>("FK_Person_Ebene1");

      ProzedurParameter[] param ={
                                  new ProzedurParameter("@FK_Person", pkPerson),
                                  new ProzedurParameter("@FK_Supplier", supplierNr)
                                };
      // Returns false without touching DsDaten when the pair already exists.
      bool exists = Convert.ToBoolean(ExecuteProcedurScalar("eCert_SupplierManagementBusinessPartnerExists", param));
      if (exists)
        return false;

      // Needs the partner table already in DsDaten, from GetDaten, GetDatenSuche or the DataSet
      // constructor; otherwise this is null and NewRow throws.
      DataTable dtBusinesspartner = DtDataAccessObject;

      DataRow row = dtBusinesspartner.NewRow();
      row.SetField<Guid>("FK_Person", pkPerson);
      row.SetField<Guid>("FK_Supplier", supplierNr);

      dtBusinesspartner.Rows.Add(row);

      // Update saves all pending changes of the partner table, not only this row.
      Update();
      return true;
    }

    public void GetDatenSuche(Guid pkPerson, string landIsoCode, int certificationStatus, string companyName, string cocCertificateHolderCode)
    {
      IDataAccessObject da = getDataAccessObject(_DataAccessObject);

      DataTable daten = da.GetDatenSuche(new string[] { pkPerson.ToString(), landIsoCode, certificationStatus.ToString(CultureInfo.InvariantCulture), companyName, cocCertificateHolderCode });
      RegisterAutoSetPK(daten);

      DsDaten.Tables.Clear();
      DsDaten.Tables.Add(daten);
    }

    public void Update()
    {
      IDataAccessObject da = getDataAccessObject(_DataAccessObject, true);
      try
      {
        BeginnTran();
        da.Update(DsDaten.Tables[_DataAccessObject]);
        CommitTran();
      }
      catch
      {
        // throw without an argument rethrows the original exception after the rollback.
        RollBackTran();
        throw;
      }
    }

  }
}
