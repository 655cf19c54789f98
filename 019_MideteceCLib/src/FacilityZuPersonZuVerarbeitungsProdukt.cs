/*
 * Loads and saves the link rows between a person's facility and processing products, kept in the
 * DsDaten set inherited from eCDataLib. GetDaten fills the main table through a PA data access
 * object and merges metadata into it. GetDatenFacilityTypes loads the type list for one link row
 * and flags each type whose key appears in that row's FacilityTypesKeys. ApplyFacilityTypes writes
 * the flagged types back to the row as a key list and a label list. Update saves the main table in
 * a transaction, first renaming the table from GetProdukteNewFacility when no main table was
 * loaded.
 */
using System;
using System.Data;
using System.Linq;

using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
	#region FacilityZuPersonZuVerarbeitungsProdukt (Dll eCLib)
    /// <Remarks>
    /// IDataLib ist ein eCDataLib
    /// </Remarks>
    public class FacilityZuPersonZuVerarbeitungsProdukt : eCDataLib, IDataLib
    {
        #region Datentabellen und StoredProzeduren
        /// <summary>
        /// Name of the PA data access object GetDaten reads through.
        /// </summary>
        public const string _FacilityZuPersonZuVerarbeitungsProduktPA = "FacilityZuPersonZuVerarbeitungsProduktPA";
        /// <summary>
        /// Name of the main link table, used both for reading and for saving in Update.
        /// </summary>
        public const string _FacilityZuPersonZuVerarbeitungsProdukt = "FacilityZuPersonZuVerarbeitungsProdukt";
        public const string _FacilityZuPersonZuVerarbeitungsProduktFacilityType = "FacilityZuPersonZuVerarbeitungsProduktFacilityType";
        /// <summary>
        /// Table filled by GetProdukteNewFacility; Update saves it under the main table name.
        /// </summary>
        public const string _NewFacilityZuPersonZuVerarbeitungsProdukt = "NewFacilityZuPersonZuVerarbeitungsProdukt";
        #endregion

        #region Member Variablen
        /// <summary>
        /// Static, so every instance shares one metadata set; it backs the _DsMeta override.
        /// </summary>
        private static DataSet _dsMeta = null;   // Das statische DataSet mit den Metadatzen
        #endregion

        #region Konstruktoren
        public FacilityZuPersonZuVerarbeitungsProdukt()
        {
        }
        /// <summary>
        /// Takes a given set as Daten, so the type table property and SetAllSelected read from it.
        /// </summary>
        public FacilityZuPersonZuVerarbeitungsProdukt(DataSet daten)
            : this()
        {
            Daten = daten;
        }
        #endregion

        #region Overrides
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // Replaces the metadata set with one holding only the status helper table.
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDaten("ProduktionsstättenStatus", StDeletedRow.Show));
        }
        #endregion

        #region Table properties
        public DataTable DtFacilityZuPersonZuVerarbeitungsProdukt
        {
            // Returns null until GetDaten has added the table, because the table indexer yields
            // null for an unknown name.
            get { return DsDaten.Tables[_FacilityZuPersonZuVerarbeitungsProdukt]; }
        }
        
        public DataTable DtFacilityZuPersonZuVerarbeitungsProduktFacilityType
        {
            // Returns null until GetDatenFacilityTypes has loaded the table; ApplyFacilityTypes
            // relies on this check.
            get { return Daten.Tables.Contains(_FacilityZuPersonZuVerarbeitungsProduktFacilityType) ? Daten.Tables[_FacilityZuPersonZuVerarbeitungsProduktFacilityType] : null; }
        }
        #endregion

        #region Getter und Setter
        /// <summary>
        /// Left empty; loading goes through the typed GetDaten overloads instead.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        #region Methoden
        public DataTable GetDatenPersonIsFacilityVon(Guid fk_PersonFacility, Guid fk_Person, DateTime? datum)
        {
            // fk_Person is not used; no empty row is added.
            return GetDatenPersonIsFacilityVon(fk_PersonFacility, datum, false);
        }

        public DataTable GetDatenPersonIsFacilityVon(Guid fk_PersonFacility, DateTime? datum, bool emptyRow)
        {
            // A null date is passed as a null parameter; otherwise it is formatted with
            // ToShortDateString in the current culture.
            var x = addDsTable("PersonIsFacilityVon", "hilPersonIsFacilityVon", true, false, fk_PersonFacility.ToString(), (datum == null ? null : datum.Value.ToShortDateString()));
            if (emptyRow)
                InsertRowForNothingSelected(x);
            return x;
        }
        public DataTable GetDaten(Guid PK_PersonBetrieb, Guid PK_PersonFacility, Guid fk_VerarbeitungsproduktZuVerarbeitetr, DateTime? date, bool mergeData = true)
        {
            // The parameter order must match what the PA object expects; a null date becomes a
            // null entry.
            var parameter = new string[] { PK_PersonBetrieb.ToString(), PK_PersonFacility.ToString(), fk_VerarbeitungsproduktZuVerarbeitetr.ToString(), date == null ? null : date.Value.ToShortDateString() };
            IDataAccessObject dao = getDataAccessObjectPA(_FacilityZuPersonZuVerarbeitungsProduktPA);
            var x = dao.GetDaten(parameter, _FacilityZuPersonZuVerarbeitungsProdukt);
            addDsTable(x, true, mergeData);
            mergeMetadatenToDsDaten();
            return x;
        }

        public void GetDatenFacilityTypes(Guid pkFacilityZuPersonZuVerarbeitungsProdukt)
        {
            // Find needs a primary key on the main table; an unknown key makes the method return
            // without loading types.
            DataRow row = DtFacilityZuPersonZuVerarbeitungsProdukt.Rows.Find(pkFacilityZuPersonZuVerarbeitungsProdukt);
            if (row == null)
                return;

            Guid fk_Facility = row.FieldI("FK_FacilityZuPerson", default(Guid));
            // Upper-cased so the match below, against upper-cased Guid strings, ignores case.
            string facilityTypeKeys = row.FieldI("FacilityTypesKeys", (string)null);

            if (!string.IsNullOrEmpty(facilityTypeKeys))
                facilityTypeKeys = facilityTypeKeys.ToUpper();

            addDsTable(_FacilityZuPersonZuVerarbeitungsProduktFacilityType, new string[] { fk_Facility.ToString(), pkFacilityZuPersonZuVerarbeitungsProdukt.ToString() });

            foreach (DataRow r in DtFacilityZuPersonZuVerarbeitungsProduktFacilityType.Rows)
            {
                Guid fk_FacilityZuPersonZuType = r.FieldI("FK_FacilityZuPersonZuType", default(Guid));
                // A substring test on the joined key string; for example, keys "AA…|BB…" select
                // the type whose key is BB…. Empty or null keys leave every type unselected.
                bool selected = !string.IsNullOrEmpty(facilityTypeKeys) && facilityTypeKeys.Contains(fk_FacilityZuPersonZuType.ToString().ToUpper());
                r.SetFieldI("Selected", selected, false);
            }

            // Accepts the changes so that setting Selected does not mark the rows as modified.
            DtFacilityZuPersonZuVerarbeitungsProduktFacilityType.AcceptChanges();
        }

        public void ApplyFacilityTypes(Guid pkFacilityZuPersonZuVerarbeitungsProdukt)
        {
            if (DtFacilityZuPersonZuVerarbeitungsProduktFacilityType == null)
                return;

            DataRow[] result = DtFacilityZuPersonZuVerarbeitungsProduktFacilityType.Select("Selected=true");
            DataRow row = DtFacilityZuPersonZuVerarbeitungsProdukt.Rows.Find(pkFacilityZuPersonZuVerarbeitungsProdukt);
            if (row == null)
                return;

            // Keys are joined with "|" in table order, and labels are sorted and joined with ", ".
            // For example, selected labels "Milch" and "Käse" give "Käse, Milch". With nothing
            // selected, both become empty strings.
            string facilityTypeKeys = string.Join("|", result.Select(r => r["FK_FacilityZuPersonZuType"].ToString()));
            string facilityTypes = string.Join(", ", result.OrderBy(r => r["Bezeichnung"]).Select(r => r["Bezeichnung"].ToString()));
            row.SetFieldI("FacilityTypes", facilityTypes, true);
            row.SetFieldI("FacilityTypesKeys", facilityTypeKeys, true);
        }

        public DataTable GetProdukteNewFacility(Guid fkPerson)
        {
            var x = FillDaten(_NewFacilityZuPersonZuVerarbeitungsProdukt, new string[] { fkPerson.ToString() });
            mergeMetadatenToDsDaten();
            return x;
        }

        public void UpdateProdukteNewFacility(Guid pkFacilityZuPerson, Guid fkPerson, String productKeys)
        {
            // Reloads the rows with an empty product key and no date, merging them into DsDaten.
            var table = GetDaten(pkFacilityZuPerson, fkPerson, Guid.Empty, null);

            // Entries that are not Guids are skipped. A valid key with no matching row makes the
            // [0] index throw before anything is saved.
            string[] productList = productKeys.Split(',');
            foreach (string productKey in productList)
            {
                if (productKey.IsGuid())
                    table.Select(string.Format("FK_VerarbeitungsproduktZuVerarbeiter = '{0}'", productKey))[0]["JaNein"] = true;
            }
            Update();
        }

        public void Update()
        {
            // When only the new-facility table exists, it is renamed so the same save path handles
            // it.
            if (!DsDaten.Tables.Contains(_FacilityZuPersonZuVerarbeitungsProdukt))
                if (DsDaten.Tables.Contains(_NewFacilityZuPersonZuVerarbeitungsProdukt))
                    DsDaten.Tables[_NewFacilityZuPersonZuVerarbeitungsProdukt].TableName = _FacilityZuPersonZuVerarbeitungsProdukt;

            IDataAccessObject dao = getDataAccessObject(_FacilityZuPersonZuVerarbeitungsProdukt, true);
            try
            {
                // Any error rolls back and rethrows the original exception.
                BeginnTran();
                dao.Update(DsDaten.Tables[_FacilityZuPersonZuVerarbeitungsProdukt]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void SetAllSelected()
        {
            foreach (DataRow row in Daten.Tables[_FacilityZuPersonZuVerarbeitungsProdukt].Rows)
            {
                // Deleted rows are skipped because their fields cannot be read or written.
                if (row.RowState == DataRowState.Deleted)
                    continue;
                row.SetFieldI("JaNein", true, false);
            }
        }
        #endregion
    }
    #endregion
}
