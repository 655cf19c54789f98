/*
 * Loads the contact persons linked to one person and turns them into serializable cards.
 * GetDaten(Guid) must run before GetCards or DtSupplierManagementContactPersons, because both read
 * the table it adds to DsDaten by name. GetCards yields one ContactPersonCard per current row and
 * adds caller-given prefixes to phone and mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IDataAccessLayerBase;
using Midetec.Core;
using System.Data;
using ValnoVio.eCInterfaces;
using System.Runtime.Serialization;

namespace Midetec.eCLib.SupplierManagement
{
  public class BusinessContactPersons : eCDataLib, IDataLib
  {
    public const string _SupplierManagementContactPersons = "SupplierManagementContactPersons";

    private static System.Data.DataSet _dsMeta = null;
    public BusinessContactPersons()
    {
    }

    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public override void GetMetaDaten()
    {
      DataSet ds = this.DsMeta = new DataSet();
    }

    public DataTable DtSupplierManagementContactPersons
    {
      // Returns null while no contact table has been loaded into DsDaten.
      get { return DsDaten.Tables[_SupplierManagementContactPersons]; }
    }

    /// <summary>
    /// Rollen für Kommunikation mit Ansprechpartner
    /// Coc Staff Member = Eigenpersonal
    /// Einkaufs- bzw. Verkaufsansprechpartner
    /// Firmenansprechpeartner zu Person
    /// </summary>
    public static readonly Guid COC_CB_Staff_Member = new Guid("CD383DDA-55CE-4282-AF0F-DC8DCB586828");
    public static readonly Guid Sales_Contact = new Guid("05126890-5369-45D2-B5C3-A25F00F5D868");
    public static readonly Guid Purchase_Contact = new Guid("C848C3D2-16F5-4F8A-B558-A25F00F5D868");

    void IDataLib.GetDaten(string[] param)
    {
    }

    /// <summary>
    /// Filtert den DataTable für Ansprechpartner, gegeben über die PK der Person
    /// </summary>
    public void GetDaten(Guid FK_Person)
    {
      DataTable daten = addDsTable(_SupplierManagementContactPersons, new string[] { FK_Person.ToString() });
    }

    /// <summary>
    /// Serialized with short member names; EmitDefaultValue false leaves out null strings and an
    /// empty pk, while PK_Person is never serialized.
    /// </summary>
    [DataContract]
    public class ContactPersonCard
    {
      /// <summary>
      /// The Guid casts throw if PK_VerknuepfungZuPerson or PK_Person is DBNull, while the other
      /// columns use ToString, so DBNull becomes an empty string. Telefon and EMail are always
      /// prefix, a space, then the value. For example, prefix "Tel." and value "123" give "Tel.
      /// 123", and a DBNull value gives "Tel. ", so these two are never left out when serialized.
      /// </summary>
      public ContactPersonCard(DataRow dr, string telefonPrefix, string mailPrefix)
      {
        PK_VerknuepfungZuPerson = (Guid)dr["PK_VerknuepfungZuPerson"];
        PK_Person = (Guid)dr["PK_Person"];
        Kategorie = dr["Kategorie"].ToString();
        Nr1 = dr["Nr1"].ToString();
        Nr2 = dr["Nr2"].ToString();
        Name = dr["Name"].ToString();
        Vorname = dr["Vorname"].ToString();
        Nachname = dr["Nachname"].ToString();
        Telefon = string.Format("{0} {1}", telefonPrefix, dr["Telefon"].ToString());
        EMail = string.Format("{0} {1}", mailPrefix, dr["EMail"].ToString());
      }

      [DataMember(Name = "pk", EmitDefaultValue = false)]
      public System.Guid PK_VerknuepfungZuPerson { get; set; }
      [IgnoreDataMember]
      public System.Guid PK_Person { get; set; }
      [DataMember(Name = "kat", EmitDefaultValue = false)]
      public string Kategorie { get; set; }
      [DataMember(Name = "nr1", EmitDefaultValue = false)]
      public string Nr1 { get; set; }
      [DataMember(Name = "nr2", EmitDefaultValue = false)]
      public string Nr2 { get; set; }
      [DataMember(Name = "name", EmitDefaultValue = false)]
      public string Name { get; set; }
      [DataMember(Name = "vname", EmitDefaultValue = false)]
      public string Vorname { get; set; }
      [DataMember(Name = "nname", EmitDefaultValue = false)]
      public string Nachname { get; set; }
      [DataMember(Name = "tel", EmitDefaultValue = false)]
      public string Telefon { get; set; }
      [DataMember(Name = "mail", EmitDefaultValue = false)]
      public string EMail { get; set; }
    }

    public System.Collections.Generic.IEnumerable<ContactPersonCard> GetCards(string telefonPrefix, string mailPrefix)
    {
      // CurrentRows leaves out deleted rows. Because the method is a lazy iterator, this select,
      // and the failure when the table is missing, happen on the first MoveNext, not at the
      // GetCards call.
      System.Data.DataRow[] rows = DtSupplierManagementContactPersons.Select("", "", System.Data.DataViewRowState.CurrentRows);

      for (int i = 0; i < rows.Length; i++)
      {
        yield return new ContactPersonCard(rows[i], telefonPrefix, mailPrefix);
      }
    }

    public void Update()
    {
    }
  }
}
