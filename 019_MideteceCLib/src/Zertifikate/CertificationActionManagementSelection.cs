/*
 * Holds the data for choosing and carrying out a certification action on a fishery and its
 * assessment, working on a private copy of the DataSet it is given. GetDaten loads the action
 * list, the status list and the service-to-status mapping, and also the assessment type when an
 * assessment key is set. SetZertifizierungsFilter then loads the certifications for one chosen
 * action and adds a boolean selection column, which SetUocRestriction writes and GetSelectedUocs
 * and CheckPositivZertStatus read. GetDatenAssessmentZertifizierung creates the
 * FisheryCertificates object whose print table the two removal methods read. FinishAssessment and
 * CheckCertificatesAreAssigned read a print table of the same name from Daten.
 * ZertifikatDruckAndAssignedDocument pairs print rows with stored documents, so those documents
 * can be removed together with their rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using static Midetec.Core.Data.DataTableExtensions;

namespace Midetec.eCLib.Zertifikate
{
    public class CertificationActionManagementSelection : eCDataLib
    {
        /// <summary>
        /// The numeric value of the mode is passed as text as the first filter when the action
        /// table is loaded; in Certification mode CheckPositivZertStatus passes without any status
        /// check.
        /// </summary>
        public enum SelectionType
        {
            Certification = 3120940,
            AssessmentCertification = 3120941
        }

        /// <summary>
        /// Maps services to status values; CheckPositivZertStatus searches it for IsPositiv=1 rows
        /// by FK_ST.
        /// </summary>
        private const string DataTableNameDienstleistungZuSt = "KonZertDienstLeistungZuFK_ST";

        public const string DataTableName = "CertificationActionManagementSelection";
        public const string DataTableNameStatus = "CertificationActionManagementStatus";
        public const string DataTableNameZertifizierung = "Zertifizierung";
        /// <summary>
        /// Boolean column that SetZertifizierungsFilter adds to the certification table; true marks
        /// a certification chosen for the action.
        /// </summary>
        public const string SelectionColName = "SelectForCertAction";

        /// <summary>
        /// Set once in the constructor; SetZertifizierungsFilter uses it to load the certification
        /// rows.
        /// </summary>
        private readonly Zertifizierung _objZertifizierung;
        /// <summary>
        /// Null until GetDatenAssessmentZertifizierung runs; FinishAssessment checks for null, but
        /// both removal methods use it without a check, so that call must come first.
        /// </summary>
        private FisheryCertificates _objFisheryCertificate;

        public Zertifizierung ObjZertifizierung
        {
            get { return _objZertifizierung; }
        }

        public FisheryCertificates ObjFisheryCertificate
        {
            get { return _objFisheryCertificate; }

        }


        public Guid PkZertAuftrag { get; private set; }
        public Guid PkFishery { get; private set; }
        public Guid PkFisheryAssessment { get; private set; }
        public string ActionName { get; private set; }
        public bool StartDateMandatory { get; private set; }
        public bool EndDateMandatory { get; private set; }

        public SelectionType SelectionTypeMode { get; private set; }

        /// <summary>
        /// Key is a print row key of FisheryZertifizierungDruck and value is the key of the
        /// document stored for it; entries are added from outside and removed by the two removal
        /// methods.
        /// </summary>
        public Dictionary<Guid, Guid> ZertifikatDruckAndAssignedDocument { get; set; }

        /// <summary>
        /// Static, so the meta DataSet built by GetMetaDaten is shared by every instance of this
        /// class.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }

        }

        /// <summary>
        /// Builds a new meta set holding one lookup table of Zertstatus entries, loaded with
        /// StDeletedRow.Show and renamed to hilZertstatusList.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            DataTable table = GetHilfsDaten("Zertstatus", StDeletedRow.Show);
            table.TableName = "hilZertstatusList";
            ds.Tables.Add(table);

        }

        public CertificationActionManagementSelection(DataSet daten, SelectionType selectionType, Guid pkZertAuftrag, Zertifizierung objZertifizierung, Guid pkFishery, Guid pkFisheryAssessment)
        {
            // Works on a copy, so the tables added and filled here leave the caller's DataSet
            // unchanged.
            DsDaten = daten.Copy();
            SelectionTypeMode = selectionType;
            PkZertAuftrag = pkZertAuftrag;
            PkFishery = pkFishery;
            PkFisheryAssessment = pkFisheryAssessment;

            _objZertifizierung = objZertifizierung;

            // Starts empty; callers add the document pairs through the public property.
            ZertifikatDruckAndAssignedDocument = new Dictionary<Guid, Guid>();
        }

        public DataTable DtActionManagement
        {
            get { return Daten.Tables[DataTableName]; }
        }

        public DataTable DtActionManagementStatus
        {
            get { return Daten.Tables[DataTableNameStatus]; }
        }

        public DataTable DtZertifizierung
        {
            get { return Daten.Tables[DataTableNameZertifizierung]; }
        }


        public void GetDaten()
        {
            // Filters the action table by the numeric selection mode, the certification order and
            // the fishery, each passed as a string; SetZertifizierungsFilter later finds the
            // chosen action in it by primary key.
            FillDaten(DataTableName, new string[] { ((int)SelectionTypeMode).ToString(), PkZertAuftrag.ToString(), PkFishery.ToString() }, SearchMethod.None);
            FillDaten(DataTableNameStatus);
           var t= new Guid("35CA919E-1A33-4127-A4EB-8ADB7CE97222");
            // Loads the service-to-status rows for the fixed service key held in t and the status
            // group Zertstatus.
            FillDaten(DataTableNameDienstleistungZuSt, new string[] { t.ToString(), "Zertstatus" });
            // The assessment tables are loaded only for a non-empty assessment key; without them
            // ShowCatchDataAtEndOfAssessment returns false.
            if (PkFisheryAssessment != Guid.Empty)
            {
                FillDaten("FisheryAssessment", PkFisheryAssessment);

                // Takes FK_FisheryAssessmentType from row 0, with Guid.Empty as the fallback, and
                // loads that one type.
                Guid pkFisheryAssessmentType = Daten.Tables["FisheryAssessment"].FieldWithCheck("FK_FisheryAssessmentType", 0, Guid.Empty);

                FillDaten("FisheryAssessmentType", pkFisheryAssessmentType);
            }
        }

        /// <summary>
        /// Check whether to show the catch data in the documents created in the Endurteil
        /// </summary>
        /// <returns></returns>
        public bool ShowCatchDataAtEndOfAssessment()
        {
            // Reads the flag only when exactly one type row is loaded; a missing table, zero rows
            // or several rows all give false.
            if (Daten.Tables.Contains("FisheryAssessmentType") && Daten.Tables["FisheryAssessmentType"].Rows.Count == 1)
            {
                return Daten.Tables["FisheryAssessmentType"].FieldWithCheck("CatchDataRecordFinally", 0, false);
            }
            return false;
        }

        /// <summary>
        /// Sets each certification's selection flag to whether its key is in the list and rebuilds
        /// SelectedUOCs from the selected rows. For example, a list {A} with rows A and B marks A
        /// true and copies it, and sets B false. The certification table must already be loaded by
        /// SetZertifizierungsFilter.
        /// </summary>
        public void SetUocRestriction(List<Guid> liZertifizierungen)
        {
            DataTable dt = null;

            if (Daten.Tables.Contains("SelectedUOCs"))
            {
                dt = Daten.Tables["SelectedUOCs"];
                // Clearing on reuse keeps only the current selection in the table.
                dt.Rows.Clear();
            }
            else
            {
                dt = new DataTable("SelectedUOCs");
                dt.Columns.Add(new DataColumn("PK_Zertifizierung", typeof(Guid)));
                dt.Columns.Add(new DataColumn("Bezeichnung", typeof(string)));
                // With PK_Zertifizierung as primary key, a certification key that occurs twice
                // among the selected rows makes Rows.Add throw.
                dt.PrimaryKey = new[] { dt.Columns[0] };
                Daten.Tables.Add(dt);
            }


            foreach (DataRow drZert in DtZertifizierung.Rows)
            {
                Guid pkZert = drZert.FieldI<Guid>("PK_Zertifizierung");
                bool bSelection = liZertifizierungen.Contains(pkZert);

                // Writes only when the flag differs, so rows whose selection is unchanged are not
                // touched.
                if (drZert.FieldI(SelectionColName, false) != bSelection)
                    drZert.SetFieldI(SelectionColName, bSelection);

                if (bSelection)
                {
                    DataRow dr = dt.NewRow();
                    dr.SetFieldI("PK_Zertifizierung", pkZert);
                    dr.SetFieldI("Bezeichnung", drZert.FieldI<string>("Bezeichnung"));
                    dt.Rows.Add(dr);
                }
            }

            // Accepts the new flags on the certification table; the SelectedUOCs rows are not
            // accepted here and stay in the Added state.
            DtZertifizierung.AcceptChanges();
        }

        public int GetSelectedUocs()
        {
            // Counts the flagged rows of the certification table, not the rows of SelectedUOCs;
            // with nothing selected the result is 0.
            return DtZertifizierung.Select($"{SelectionColName}=true").Length;
        }

        public bool CheckPositivZertStatus()
        {
            // Certification mode always passes. Otherwise the result is true as soon as one
            // selected non-category row (IsKategorie=0) has a FK_BioStatus that has an IsPositiv=1
            // row in the mapping table, and an empty selection gives false.
            if (SelectionTypeMode == SelectionType.Certification)
                return true;
            foreach (
                DataRow drZertSel in DtZertifizierung.Select($"{SelectionColName}=true AND IsKategorie=0")
            )
            {
                int fkBioStatus = drZertSel.FieldI<int>("FK_BioStatus");

                // The body returns on the first match, so the loop works only as an existence
                // test.
                foreach (DataRow dr in Daten.Tables[DataTableNameDienstleistungZuSt].Select($"IsPositiv=1 AND FK_ST={fkBioStatus}"))
                {
                    return true;
                }

            }
            return false;
        }


        public void GetDatenAssessmentZertifizierung()
        {
            // The certificate object is built on this instance's Daten, and its print rows are
            // then loaded for the fishery.
            _objFisheryCertificate = new FisheryCertificates(Daten);
            _objFisheryCertificate.GetZertifizierungsdrucke(PkFishery);
        }

        public void SetZertifizierungsFilter(Guid pkCertificationActionManagement)
        {
           // Loads the certifications for the order, the usage mode, the chosen action and the
           // fishery, and stores them as the Zertifizierung table.
           DataTable table = ObjZertifizierung.GetDaten(PkZertAuftrag, null,
                   ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.ModusZurNutzung,
                   pkCertificationActionManagement, PkFishery);

            table.TableName = DataTableNameZertifizierung;
           addDsTable(table);
            DataTable dt = Daten.Tables[DataTableNameZertifizierung];
            // Adding a column under a name that already exists would throw, so the selection
            // column is added only when missing, with false as its default.
            if (!dt.Columns.Contains(SelectionColName))
            {
                DataColumn colSelection = new DataColumn(SelectionColName, typeof(bool))
                {
                    DefaultValue = false
                };
                dt.Columns.Add(colSelection);
            }

            // Rows.Find needs a primary key on the action table, and the chosen action must be
            // among the rows that GetDaten loaded.
            ActionName = Daten.Tables[DataTableName].Rows.Find(pkCertificationActionManagement).FieldI<string>("ActionName");
            StartDateMandatory = Daten.Tables[DataTableName].Rows.Find(pkCertificationActionManagement).FieldI("StartDateMandatory", false);
            EndDateMandatory = Daten.Tables[DataTableName].Rows.Find(pkCertificationActionManagement).FieldI("EndDateMandatory", false);

            // Marks the loaded rows as unchanged, so the selection flags set later are their only
            // pending changes.
            dt.AcceptChanges();
        }

        public void FinishAssessment()
        {
            // Only with a certificate object: it is finished, and the first non-deleted print row
            // with a non-empty FK_Kunde supplies the customer for updating the certificate number;
            // when no row has one, the number is not updated.
            if (ObjFisheryCertificate != null)
            {
                ObjFisheryCertificate.Finish();
                Guid pkKunde = Guid.Empty;
                foreach (DataRow dr in Daten.Tables["FisheryZertifizierungDruck"].Rows)
                {
                    // The fields of a row marked deleted cannot be read through the current
                    // version, so such rows are skipped.
                    if (dr.RowState == DataRowState.Deleted)
                        continue;
                    pkKunde = dr.FieldI<Guid>("FK_Kunde");
                    if (pkKunde != Guid.Empty)
                    {
                        break;
                    }
                }
                if (pkKunde != Guid.Empty)
                    ObjFisheryCertificate.updateFisheryCertificateNumber(pkKunde);
            }

            // This step runs whether or not certificates exist: the assessment is loaded into a
            // new FisheryAssessment2017 by its key and finished without certification.
            FisheryAssessment2017 fisheryAssessment = new FisheryAssessment2017();
            fisheryAssessment.GetDaten(PkFisheryAssessment);

            fisheryAssessment.FinishAssessmentWithoutCertification();

        }

        public void RemoveUnassignedCertificateDocuments()
        {
            /*
             * um die nicht gewünschten (in dem Strandardmenu auf 'Exit' klicken) Dokumente nach dem 
             * schließen der Zertifizierungsmaske wieder zu vernichten.
             * 
             * das Dictionary 'ZertifikatDruckAndAssignedDocument' muss in jedem Zertifizierungskontext extra hinzugefügt werden
             * 
             */
            DataTable dtZertifizierungDruck = ObjFisheryCertificate.Daten.Tables["FisheryZertifizierungDruck"];
            SourceSafer sc = new SourceSafer();
            // Keys are collected first and removed after the loop, because removing entries from a
            // Dictionary while enumerating its Keys throws.
            List<Guid> deletedCertDocument = new List<Guid>();
            foreach (var key in ZertifikatDruckAndAssignedDocument.Keys)
            {
                Guid documentPK = ZertifikatDruckAndAssignedDocument[key];

                // A print key whose row is no longer found in the print table loses its stored
                // document and, after the loop, its entry.
                if (dtZertifizierungDruck.Rows.Find(key) == null)
                {
                    deletedCertDocument.Add(key);
                    sc.RemoveDocument(documentPK);
                }
            }

            // aus dem Dictionary löschen 
            foreach (Guid item in deletedCertDocument)
                ZertifikatDruckAndAssignedDocument.Remove(item);

        }

        public void RemoveFisheryAssessmentCertificationDoc(Guid pkZertifizierungDruck)
        {

            DataTable dtZertifizierungsDruck = ObjFisheryCertificate.Daten.Tables["FisheryZertifizierungDruck"];
            DataTable dtZertifizierungDruckObject = ObjFisheryCertificate.Daten.Tables["FisheryZertifizierungDruckObjekt"];
            // With a key, the method deletes that print row if present, its object rows, and its
            // stored document and dictionary entry. With Guid.Empty it deletes all print and
            // object rows and all stored documents. Rows are only marked deleted, not saved.
            if (pkZertifizierungDruck != Guid.Empty)
            {
                if (dtZertifizierungsDruck.Rows.Find(pkZertifizierungDruck) != null)
                    dtZertifizierungsDruck.Rows.Find(pkZertifizierungDruck).Delete();
                // The loop runs backwards because Delete removes rows that were only added from
                // the collection, and a forward index would then skip rows.
                for (int j = dtZertifizierungDruckObject.Rows.Count - 1; j >= 0; j--)
                {
                    DataRow dr = dtZertifizierungDruckObject.Rows[j];
                    if (dr.RowState == DataRowState.Deleted)
                        continue;
                    if (dr.FieldI<Guid>("FK_ZertifizierungDruck") == pkZertifizierungDruck)
                    {
                        dr.Delete();
                    }
                }
                if (ZertifikatDruckAndAssignedDocument.ContainsKey(pkZertifizierungDruck))
                {
                    Guid documentPK = ZertifikatDruckAndAssignedDocument[pkZertifizierungDruck];
                    SourceSafer sc = new SourceSafer();
                    sc.RemoveDocument(documentPK);
                    ZertifikatDruckAndAssignedDocument.Remove(pkZertifizierungDruck);
                }
            }
            else
            {
                //von Bundle auf Hoftor gesetzt
                for (int i = dtZertifizierungsDruck.Rows.Count - 1; i >= 0; i--)
                    if (dtZertifizierungsDruck.Rows[i].RowState != DataRowState.Deleted)
                        dtZertifizierungsDruck.Rows[i].Delete();
                for (int i = dtZertifizierungDruckObject.Rows.Count - 1; i >= 0; i--)
                    if (dtZertifizierungDruckObject.Rows[i].RowState != DataRowState.Deleted)
                        dtZertifizierungDruckObject.Rows[i].Delete();
                SourceSafer sc = new SourceSafer();
                // The dictionary is only read inside the loop and cleared after it, so the
                // enumeration stays valid.
                foreach (var key in ZertifikatDruckAndAssignedDocument.Keys)
                {
                    Guid documentPK = ZertifikatDruckAndAssignedDocument[key];
                    sc.RemoveDocument(documentPK);
                }
                ZertifikatDruckAndAssignedDocument.Clear();
            }

        }

        public bool CheckCertificatesAreAssigned()
        {
            // Rows marked deleted but not yet saved are not counted.
            return Daten.Tables["FisheryZertifizierungDruck"].Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Deleted);
        }
    }
}
