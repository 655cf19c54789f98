/*
 * Loads, creates and saves fishery certificate records held in FisheryZertifizierungDruck,
 * together with their object rows in FisheryZertifizierungDruckObjekt. Create builds a new header
 * directly in the main tables. createZert instead builds header and object rows in the Edit tables
 * from rows flagged SelectForCertAction in a Zertifizierung table, and
 * AddZertifizierungsDruckChangesToDataTable then copies them into the main tables. Update writes
 * the header and then the objects in one transaction, and Delete, Finish and Deaktivate all go
 * through Update first. The read-only properties take their values from the current header row.
 */
#region Using
using System;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
#endregion

namespace Midetec.eCLib
{
    public sealed class FisheryCertificates : eCDataLib
    {
        public const string TableName = "FisheryZertifizierungDruck";
        public const string TableNameObjekt = "FisheryZertifizierungDruckObjekt";
        public const string TableNameEdit = "FisheryZertifizierungDruckEdit";
        public const string TableNameObjektEdit = "FisheryZertifizierungDruckObjektEdit";
        protected override DataSet _DsMeta { get; set; }

        /// <summary>
        /// Gives Guid.Empty when Daten or the header table is absent; GetDaten uses this value when
        /// no person is passed.
        /// </summary>
        public System.Guid FKPerson
        {
            get
            {
                if (Daten == null || !Daten.Tables.Contains(TableName)) return Guid.Empty;
                return Daten.Tables[TableName].FieldWithCheck<Guid>("FK_PersonFishery");
            }
        }

        public System.Guid PkZertifizierungsdruck
        {
            get
            {
                return Daten.Tables.Contains(TableName) ? Daten.Tables[TableName].FieldWithCheck<Guid>("PK_ZertifizierungDruck") : Guid.Empty;
            }
        }

        public DataTable DtFisheryZertifizierungDruck
        {
            get
            {
                return GetDataTable(TableName);
            }
        }

        public DataRow DrFisheryZertifizierungDruck
        {
            get
            {
                return GetDataRow(TableName);
            }
        }

        /// <summary>
        /// This flag and the ones below read the current header row and give false, 0 or Guid.Empty
        /// when GetDataRow returns no row.
        /// </summary>
        public bool Bestaetigt
        {
            get
            {
                var dr = DrFisheryZertifizierungDruck;
                return dr != null ? dr.FieldI<bool>("Bestaetigt") : false;
            }
        }

        public bool IsDeleted
        {
            get
            {
                var dr = DrFisheryZertifizierungDruck;
                return dr != null ? dr.FieldI<bool>("IsDeleted") : false;
            }
        }

        public int ZertVersion
        {
            get
            {
                var dr = DrFisheryZertifizierungDruck;
                return dr != null ? dr.FieldI<int>("ZertVersion") : 0;
            }
        }

        public bool IsHistory
        {
            get
            {
                var dr = DrFisheryZertifizierungDruck;
                return dr != null ? dr.FieldI<bool>("IsHistory") : false;
            }
        }

        public bool Del
        {
            get
            {
                var dr = DrFisheryZertifizierungDruck;
                return dr != null ? dr.FieldI<bool>("Del") : false;
            }
        }

        public Guid FkZertifizierungDruckVersionRef
        {
            get
            {
                var dr = DrFisheryZertifizierungDruck;
                return dr != null ? dr.FieldI<Guid>("FK_ZertifizierungDruckVersionRef") : Guid.Empty;
            }
        }

        public FisheryCertificates() : base()
        {

        }

        public FisheryCertificates(DataSet daten) : this()
        {
            Daten = daten;
        }

        /// <summary>
        /// Both keys are passed as strings, and the record key defaults to Guid.Empty's text.
        /// </summary>
        public void getDatenSuche(Guid fkKunde, Guid fkZertifizierungDruck = new Guid())
        {
            FillDaten(TableName, new string[] { fkKunde.ToString(), fkZertifizierungDruck.ToString() }, BusinessBaseObject.SearchMethod.ByXml);
        }

        /// <summary>
        /// The header is loaded first because the person fallback on the next lines reads
        /// FK_PersonFishery from it.
        /// </summary>
        public void GetDaten(Guid pkZertifizierungDruck, Guid fkPersonFishery = new Guid())
        {
            FillDaten(TableName, pkZertifizierungDruck);
            if (fkPersonFishery == Guid.Empty)
                fkPersonFishery = FKPerson;
            FillDaten(TableNameObjekt, new string[] { pkZertifizierungDruck.ToString(), fkPersonFishery.ToString() }, BusinessBaseObject.SearchMethod.ByXml);
        }

        /// <summary>
        /// Returns the key of the new header; an order key of Guid.Empty counts as no order.
        /// </summary>
        public Guid Create(Guid fkKunde, Guid fkPersonFishery, Guid? fkZertAuftrag = null, Guid? fkZertifizierungDruckVersionRef = null)
        {
            if (fkZertAuftrag.HasValue && fkZertAuftrag == Guid.Empty)
                fkZertAuftrag = null;
            
            // GetDaten with the fresh key loads both tables into Daten, so newRow below has a
            // header table to add to.
            Guid newGuid = GuidEx.NewCombGuid();
            GetDaten(newGuid, fkPersonFishery);

            DataRow drNew = newRow(Daten.Tables[TableName]);
            drNew["PK_ZertifizierungDruck"] = newGuid;
            drNew["FK_Kunde"] = fkKunde;
            drNew["FK_PersonFishery"] = fkPersonFishery;

            if (fkZertAuftrag != null)
            {
                Zertifizierung Zert = new Zertifizierung();
                // Issue date and validity come from the order's certification data and are copied
                // only when they are not null.
                DataTable zert = Zert.GetDaten(fkZertAuftrag, null, fkKunde.ToString(), Guid.Empty.ToString(), null, null, null);
                var date = zert.FieldWithCheck<DateTime?>("ZertifiziertAm");

                if (date != null)
                    drNew["AusstellungsDatum"] = date;

                date = zert.FieldWithCheck<DateTime?>("GueltigBis");
                if (date != null)
                    drNew["GueltigBis"] = date;
                drNew["FK_ZertAuftrag"] = fkZertAuftrag;
            }
            // The issuing person is always the current ticket user, and new records start neither
            // deleted nor confirmed.
            drNew["FK_PersonAussteller"] = new Guid(BusinessBaseObject.Ticket.User.PK_User);
            drNew["IsDeleted"] = drNew["Bestaetigt"] = false;

            // A non-empty version reference makes this a new version. ZertVersion and Nummer are
            // read from FisheryZertifizierungDruckNewVersionInfo, which is looked up through the
            // FkZertifizierungDruckVersionRef property and therefore through the current header
            // row.
            if (fkZertifizierungDruckVersionRef != null && fkZertifizierungDruckVersionRef != Guid.Empty)
            {
                drNew["FK_ZertifizierungDruckVersionRef"] = fkZertifizierungDruckVersionRef;
                FisheryCertificates fz = new FisheryCertificates();
                DataTable table = FillDaten("FisheryZertifizierungDruckNewVersionInfo", FkZertifizierungDruckVersionRef);
                drNew["ZertVersion"] = table.FieldWithCheck<int>("ZertVersion");
                drNew["Nummer"] = table.FieldWithCheck<string>("Nummer");
            }

            return newGuid;
        }

        /// <summary>
        /// Expects Daten to hold a Zertifizierung table whose rows carry SelectForCertAction; the
        /// result lives in the Edit tables, not in the main ones.
        /// </summary>
        public Guid createZert(Guid fkKunde, Guid fkPersonFishery, Guid? fkZertAuftrag = null)
        {
            Guid newGuid = GuidEx.NewCombGuid();
            // The eCert DAL fills the Edit tables under their own names, which leaves the main
            // tables untouched.
            base.FillDaten(BusinessBaseObject.DALName.eCert, TableName, newGuid.ToString(), BusinessBaseObject.SearchMethod.ByRowState, TableNameEdit);
            base.FillDaten(BusinessBaseObject.DALName.eCert, TableNameObjekt, new string[] { newGuid.ToString(), fkPersonFishery.ToString() }, BusinessBaseObject.SearchMethod.ByXml, TableNameObjektEdit);

            DataTable tableObjekt = base.Daten.Tables[TableNameObjektEdit];
            DataTable table = base.Daten.Tables["Zertifizierung"];

            DataRow drNew = newRow(base.Daten.Tables[TableNameEdit]);
            drNew["PK_ZertifizierungDruck"] = newGuid;
            drNew["FK_Kunde"] = fkKunde;
            drNew["FK_PersonFishery"] = fkPersonFishery;
            if (fkZertAuftrag != null)
            {
                // Only the first non-deleted selected row supplies the header dates, and only when
                // an order key is given.
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted){
                        continue;
                    }
                    if (!row.FieldI<bool>("SelectForCertAction"))
                        continue;

                    var date = row.FieldI<DateTime?>("ZertifiziertAm");
                    if (date != null)
                        drNew["AusstellungsDatum"] = date;
                    date = row.FieldI<DateTime?>("GueltigBis");

                    if (date != null)
                        drNew["GueltigBis"] = date;
                    drNew["FK_ZertAuftrag"] = fkZertAuftrag;
                    break;
                }
            }
            drNew["FK_PersonAussteller"] = new Guid(BusinessBaseObject.Ticket.User.PK_User);
            drNew["IsDeleted"] = drNew["Bestaetigt"] = false;
            // Existing object rows are dropped. The column defaults set next are taken by every
            // row newRow adds below, which ties each row to the new header and order.
            tableObjekt.Rows.Clear();
            tableObjekt.Columns["FK_ZertifizierungDruck"].DefaultValue = newGuid;
            tableObjekt.Columns["Selected"].DefaultValue = false;
            tableObjekt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
            tableObjekt.Columns["FK_ZertAuftrag"].DefaultValue = fkZertAuftrag;

            // Adds one object row per selected, non-deleted certification. Bezeichnung,
            // Bezeichnung2 and Bezeichnung3 map to UoCName, GearType and Species, and each row's
            // own GueltigBis is copied when present.
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (!row.FieldI<bool>("SelectForCertAction"))
                    continue;

                DataRow o_row = newRow(tableObjekt);
                o_row.SetFieldI("FK_Zertifizierung", row.FieldI<Guid>("PK_Zertifizierung"));
                o_row.SetFieldI("FK_ZertProdukt", row.FieldI<Guid>("FK_Produkt"));
                o_row.SetFieldI("UocNummer", row.FieldI<string>("UoCNumber"));
                o_row.SetFieldI("UoCName", row.FieldI<string>("Bezeichnung"));
                o_row.SetFieldI("GearType", row.FieldI<string>("Bezeichnung2"));
                o_row.SetFieldI("Species", row.FieldI<string>("Bezeichnung3"));

                var date = row.FieldI<DateTime?>("GueltigBis");

                if (date != null)
                    o_row.SetFieldI("GueltigBis", date);
                }
            // Leaves the Zertifizierung view showing only the selected rows.
            table.DefaultView.RowFilter = "SelectForCertAction=1";
            return newGuid;
        }

        /// <summary>
        /// Copies the first Edit header row and every Edit object row into the main tables as added
        /// rows by cloning their ItemArray. This needs matching column order, and the Edit header
        /// table must contain a row.
        /// </summary>
        public void AddZertifizierungsDruckChangesToDataTable()
        {
            DataTable tableEdit = Daten.Tables[TableNameEdit];
            DataTable tableObjektEdit = Daten.Tables[TableNameObjektEdit];
            DataTable table = Daten.Tables[TableName];
            DataTable tableObjekt = Daten.Tables[TableNameObjekt];

            DataRow drNew = table.NewRow();
            DataRow drEdit = tableEdit.Rows[0];
            if (drEdit != null)
            {
                drNew.ItemArray = (object[])drEdit.ItemArray.Clone();
                table.Rows.Add(drNew);
            }

            foreach (DataRow row in tableObjektEdit.Rows)
            {
                DataRow o_row = tableObjekt.NewRow();
                o_row.ItemArray = (object[])row.ItemArray.Clone();
                tableObjekt.Rows.Add(o_row);
            }
        }

        /// <summary>
        /// Loads using a newly generated record key together with the given person, so the objects
        /// query is driven by the person.
        /// </summary>
        public void GetZertifizierungsdrucke(Guid fkPersonFishery) 
        {
            Guid newGuid = GuidEx.NewCombGuid();
            GetDaten(newGuid, fkPersonFishery);
        }

        public void Update()
        {
            IDataAccessObject _do1 = getDataAccessObject(TableName, true);
            IDataAccessObject _do2 = getDataAccessObject(TableNameObjekt, true);
            try
            {
                BeginnTran();
                _do1.Update(DsDaten.Tables[TableName]);
                // Objects are written only when the header table has rows. AcceptChanges first
                // resets their row states and removes any rows marked Deleted, and SetMod is
                // applied to the table before it is passed to Update.
                if (DsDaten.Tables[TableName].Rows.Count > 0)
                {
                    DsDaten.Tables[TableNameObjekt].AcceptChanges();
                    SetMod(DsDaten.Tables[TableNameObjekt]);
                    _do2.Update(DsDaten.Tables[TableNameObjekt]);
                }
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// setDel is applied to the header table before the usual save.
        /// </summary>
        public void Delete()
        {
            setDel(TableName);
            Update();
        }

        /// <summary>
        /// Does nothing without header rows. Update saves and commits header and objects first, and
        /// the FisheryCertificateFinish update then runs in a second transaction, so a failure
        /// there leaves the first save in place.
        /// </summary>
        public void Finish()
        {
            if (DtFisheryZertifizierungDruck.Rows.Count == 0) return;
            Update();
            IDataAccessObject _do = getDataAccessObject("FisheryCertificateFinish", true);
            SetMod(DtFisheryZertifizierungDruck);
            try
            {
                BeginnTran();
                _do.Update(DtFisheryZertifizierungDruck);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Follows the same sequence as Finish, using the FisheryCertificateDeactivate data access
        /// object.
        /// </summary>
        public void Deaktivate()
        {
            if (DtFisheryZertifizierungDruck.Rows.Count == 0) return;
            Update();
            IDataAccessObject _do = getDataAccessObject("FisheryCertificateDeactivate", true);
            SetMod(DtFisheryZertifizierungDruck);
            try
            {
                BeginnTran();
                _do.Update(DtFisheryZertifizierungDruck);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Runs eCert_FisheryCertificateUpdate@Upd with the customer key and the User value parsed
        /// as a Guid, inside a transaction that is rolled back and rethrown on failure.
        /// </summary>
        public void updateFisheryCertificateNumber(Guid pk_Kunde)
        {
            try
            {
                BeginnTran();
                ProzedurParameterCollection parameters = new ProzedurParameterCollection();
                parameters.Add("@PK_Kunde", pk_Kunde);
                parameters.Add("@FK_User", new Guid(User));
                ExecuteProcedurNonQuery("eCert_FisheryCertificateUpdate@Upd", parameters);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
