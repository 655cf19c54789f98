/*
 * Loads, edits and saves one fishery assessment together with its related tables (type stages,
 * phases, navigation menu, documents, UoC rows, objections, journal and certification order) in
 * the shared Daten set. It also keeps a static metadata set of assessment types and helper lists.
 * GetDaten (or CreateNewAssessment) must run first, since most properties read row 0 of the loaded
 * tables and fall back to null, false or Guid.Empty when a table is absent. CurrentTypeStage is
 * shared navigation state: it marks the Active menu row and decides which stage's documents are
 * loaded. Every write runs inside BeginnTran/CommitTran, and any exception triggers RollBackTran
 * and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using System.Xml.Linq;
using Midetec.Core.Data;

namespace Midetec.eCLib
{    
    public class FisheryAssessment2017 : eCDataLib
    {
        public const string TABLE_NAME = "FisheryAssessment";
        public const string TABLE_NAME_TYPESTAGE = "FisheryAssessmentTypeStage";
        public const string TABLE_NAME_TYPEPHASE = "FisheryAssessmentTypePhaseToAssessment";
        public const string TABLE_NAME_UOC = "FisheryAssessmentUoC";
        public const string TABLE_NAME_DOCUMENTS = "FisheryAssessmentDocument";
        public const string TABLE_NAME_OBJECTIONS = "FisheryAssessmentUoCObjections";
        public const string TABLE_NAME_JOURNAL = "FisheryAssessmentJournal";
        public const string TABLE_NAME_Menue = "FisheryAssessmentNavigationMenue";
        public const string METATABLE_NAME_TYPES = "FisheryAssessmentTypeSuche";

        /// <summary>
        /// The backing field is static, so metadata loaded by any instance is seen by every
        /// instance of this class until GetMetaDaten replaces it.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get{return _dsMeta;}
            set{_dsMeta = value;}
        }

        /// <summary>
        /// Builds a new metadata set, so tables from an earlier call are dropped. The types table
        /// is queried with a null first argument and "1", then five helper lists are added.
        /// CreateNewAssessment and EnterCatchDataAtEndOfAssessment look types up by key in this
        /// table, so this must run before them.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            /*
             Haupttypen werden nicht mit der Liste geladen
             sie werden wegen Languageunterstützung
             anders geladen
             */
            IDataAccessObject oDAL;
            oDAL = getDataAccessObject(METATABLE_NAME_TYPES);
            DsMeta.Tables.Add(oDAL.GetDaten(new string[] {null, "1"}));
            DsMeta.Tables.Add(GetHilfsDatenLeer("AssessmentJournalActions", eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("AssessmentTree", eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("CFHWorkflowStatus", eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("FisheryAssessmentStatus", eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("TimeLineTyp", eCDataLib.StDeletedRow.Show));
            //Menue und Doccomments werden in GetDaten geladen
        }

        public DataTable DtFisheryAssessment
        {
            get
            {
                // Returns null rather than throwing when the table has not been filled yet, so
                // callers must check before use.
                return Daten.Tables.Contains(TABLE_NAME) ? Daten.Tables[TABLE_NAME] : null;
            }
        }

        public DataTable DtAssessmentDocuments
        {
            get
            {
                return Daten.Tables.Contains(TABLE_NAME_DOCUMENTS) ? Daten.Tables[TABLE_NAME_DOCUMENTS] : null;
            }
        }

        public DataRow DrFisheryAssessment
        {
            get
            {
                // Returns a row only when exactly one is loaded. Zero rows (before GetDaten) or
                // two or more rows give null.
                return DtFisheryAssessment != null && DtFisheryAssessment.Rows.Count == 1
                           ? DtFisheryAssessment.Rows[0]
                           : null;
            }
        }

        public DataTable DtTypeStage
        {
            get { return Daten.Tables.Contains(TABLE_NAME_TYPESTAGE) ? Daten.Tables[TABLE_NAME_TYPESTAGE] : null; }
        }

        public bool AssessmentIsReadOnly
        {
            get
            {
                if (DtFisheryAssessment == null)
                    return false;
                else
                {
                    // A missing status counts as InProgress. Only Finished and Stopped lock the
                    // assessment, so ProgrssOnHold and legacy stay editable.
                    int status = DtFisheryAssessment.FieldWithCheck("FK_Status", 0, (int)FisheryAssessmentStatus.InProgress);
                    return (status == (int)FisheryAssessmentStatus.Finished || status == (int)FisheryAssessmentStatus.Stopped);
                }
            }
        }

        public Guid FkFisheryAssessmentType
        {
            get{
                // Guid.Empty when the table is absent, otherwise the value of row 0 with
                // Guid.Empty as the fallback.
                return DtFisheryAssessment!=null ?
                    DtFisheryAssessment.FieldWithCheck<Guid>("FK_FisheryAssessmentType", 0, Guid.Empty) : Guid.Empty;
            }        
        }
        public Guid PkFisheryAssessment
        {
            get
            {
                return DtFisheryAssessment != null
                           ? DtFisheryAssessment.FieldWithCheck<Guid>("PK_FisheryAssessment", 0, Guid.Empty)
                           : Guid.Empty;
            }
        }
        public Guid FkFisheryAssessmentLinked
        {
            get
            {
                return DtFisheryAssessment != null
                           ? DtFisheryAssessment.FieldWithCheck<Guid>("FK_FisheryAssessmentLinked", 0, Guid.Empty)
                           : Guid.Empty;
            }
        }
        public string AssessmentIdAndName
        {
            get
            {
                // An absent table yields an empty string, but the fallback for row 0 is null, so
                // callers can receive either value.
                return DtFisheryAssessment != null
                    ? DtFisheryAssessment.FieldWithCheck<string>("AssessmentIdAndName", 0, null)
                    : "";
            }
        }

        public bool HasTimeline
        {
            get
            {
                return DtFisheryAssessment != null ? DtFisheryAssessment.FieldWithCheck("hasMilestoneData", 0, false) : false;
            }
        }

        public bool EnterCatchDataAtEndOfAssessment
        {
            get
            {
                // True only if the types table is loaded, the current type key finds a row, and
                // that row has CatchDataRecordFinally set. With no assessment loaded, the lookup
                // uses Guid.Empty.
                return (DsMeta.Tables.Contains(METATABLE_NAME_TYPES) &&
                        DsMeta.Tables[METATABLE_NAME_TYPES].Rows.Find(FkFisheryAssessmentType) != null &&
                        DsMeta.Tables[METATABLE_NAME_TYPES].Rows.Find(FkFisheryAssessmentType).FieldI<bool>("CatchDataRecordFinally", false));
            }
        }

        public bool CertificationDecision
        {
            // True if any stage of the type allows a certification decision, not necessarily the
            // current one. False when stages are not loaded.
            get { return DtTypeStage != null ? DtTypeStage.AsEnumerable().Any(dr => dr.FieldI("CertificationDecision", false)) : false ; }
        }

        /// <summary>
        /// Check whether all mandatorey Documents are checked and all the Mandatory Fields in the Details Page are Filled
        /// </summary>
        /// <returns></returns>
        public bool MandatoryFieldsFulfilled()
        {
            // Any menu row with MandatoryFieldsFulfilled equal to 0 fails the check, and an empty
            // menu passes. DtMenue must be loaded, which CertificationDecisionActive checks before
            // calling.
            var anyMandatoryFieldsNotFulfilled = DtMenue.Select("MandatoryFieldsFulfilled=0").Any();
            if (anyMandatoryFieldsNotFulfilled ) return false;
            return true;
        }
        public bool CertificationDecisionActive
        {
            get
            {
                // The checks run in order and each exits with false: read-only status, stages not
                // loaded, current stage not among the stage rows, or no stage with
                // CertificationDecision. Only after all of these does the mandatory-field check on
                // the menu decide.
                if (AssessmentIsReadOnly)
                    return false;
                else if (DtTypeStage == null)
                    return false;
                else
                {
                    DataRow drTypeStage = DtTypeStage.Rows.Find(CurrentTypeStage);
                    if (drTypeStage == null)
                        return false;
                    else if(!DtTypeStage.Select("CertificationDecision=true").Any())
                    {
                        return false;
                    }
                    else
                    {
                        if (DtMenue != null) /*null = neues assessment*/
                        {
                            var fullfilled = MandatoryFieldsFulfilled();
                            if (fullfilled) return true;
                        }
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// The member values are compared directly with FK_Status values in the data, so they must
        /// match those keys exactly.
        /// </summary>
        public enum FisheryAssessmentStatus
        {
            InProgress = 3041659,
            Finished = 3041660,
            ProgrssOnHold = 3047241,
            Stopped = 3080840,
            /// <summary>Key not shown in the code (FisheryOtherDocuments drops it from the status list).</summary>
            legacy = 3080841
        }

        /// <summary>
        /// FK_AssessmentLinking: MainAssessment as FisheryAssessmentSearch filters it;
        /// PartOfAssessment's key is not shown in the code.
        /// </summary>
        public enum FisheryAssessmentLinking
        {
            MainAssessment = 3131747,
            PartOfAssessment = 3131748
        }

        public FisheryAssessmentStatus Status
        {
            // The cast is unchecked: a stored key that matches no member still yields an unnamed
            // enum value, and a missing value becomes 0.
            get { return (FisheryAssessmentStatus) DrFisheryAssessment.FieldI<int>("FK_Status", 0); }
        }

        public DataTable DtMenue
        {
            get { return Daten.Tables.Contains(TABLE_NAME_Menue) ? Daten.Tables[TABLE_NAME_Menue] : null; }
        }

        public bool IsTimelineFileRequired
        {
            get
            {
                // False when the menu is not loaded or the current stage has no menu row.
                // Otherwise a timeline file is required unless TimelineCheckOk is true.
                if(DtMenue == null ||DtMenue.Rows.Find(CurrentTypeStage) == null ) return false;
                else return ! DtMenue.Rows.Find(CurrentTypeStage).FieldI<bool>("TimelineCheckOk", false);
            }
        }

        /// <summary>
        /// Set by GetDatenDocumentsAndSetStage. It is used as the key into both the menu and the
        /// stage tables and to select which documents load.
        /// </summary>
        public Guid CurrentTypeStage {get;set;}

        /// <summary>
        /// Check whether a assessment is part of a different assessment or not
        /// </summary>
        public bool IsSubAssessment
        {
            // if assessment has child assessment, has to be false; parent assessment has no documents himself 
            get ///so the parent don't have a ready to assessment -button
            {
                // False when no single assessment row is loaded, when the row is a MainAssessment,
                // or when FK_AssessmentLinking is missing.
                return (DrFisheryAssessment != null && DrFisheryAssessment.FieldI<int>("FK_AssessmentLinking", 0) == (int) FisheryAssessmentLinking.PartOfAssessment);
            }
        }


        /// <summary>
        /// With Guid.Empty only the assessment table is filled, which gives CreateNewAssessment the
        /// schema. Otherwise the order matters: the stage fill reads FkFisheryAssessmentType from
        /// the assessment row just loaded, and the document load needs the menu.
        /// </summary>
        public void GetDaten(Guid pkFisheryAssessment, Guid FK_FisheryAssessmentTypeStage = new Guid())
        {
            FillDaten(TABLE_NAME, pkFisheryAssessment, BusinessBaseObject.SearchMethod.ByIdentifier);

            if (pkFisheryAssessment != Guid.Empty)
            {
                FillDaten(TABLE_NAME_TYPESTAGE, FkFisheryAssessmentType, BusinessBaseObject.SearchMethod.ByIdentifier);
                FillDaten(TABLE_NAME_TYPEPHASE, pkFisheryAssessment, BusinessBaseObject.SearchMethod.ByIdentifier);
                FillDaten(TABLE_NAME_Menue, pkFisheryAssessment, BusinessBaseObject.SearchMethod.ByIdentifier);
                Guid Fk_typeStage = Guid.Empty;
                // When no stage is passed, row 0 of the menu supplies the default, so the first
                // menu row decides which stage opens.
                if (FK_FisheryAssessmentTypeStage == Guid.Empty)
                    Fk_typeStage = Daten.Tables[TABLE_NAME_Menue].FieldWithCheck<Guid>("PK_FisheryAssessmentTypeStage", 0, Guid.Empty);
                else
                    Fk_typeStage = FK_FisheryAssessmentTypeStage;
                // The menu was filled just above, so it is not reloaded here.
                GetDatenDocumentsAndSetStage(Fk_typeStage, false);
            }
        }

        /// <summary>
        /// Builds the new assessment row only in memory, and nothing is stored until Update.
        /// GetMetaDaten must have loaded the given type key. Example: a type without FreigVersion
        /// gets Version 1, and the start date is today's date with no time part.
        /// </summary>
        public Guid CreateNewAssessment(Guid fkFisheryAssessmentType, Guid fkPersonFishery, Guid fkAssessmentLinking)
        {
            GetDaten(Guid.Empty);//Schema                                                                           
            Guid pkFisheryAssessment = Guid.NewGuid();
            DataRow drFisheryAssessment = newRow(Daten.Tables[TABLE_NAME]);
            DataRow drFAType = DsMeta.Tables[METATABLE_NAME_TYPES].Rows.Find(fkFisheryAssessmentType);
            // The new key goes into the first column, so this relies on the primary key being
            // column 0 of the assessment table.
            drFisheryAssessment[0] = pkFisheryAssessment;
            drFisheryAssessment["FK_FisheryAssessmentType"] = fkFisheryAssessmentType;
            drFisheryAssessment["FK_PersonFishery"] = fkPersonFishery;
            drFisheryAssessment["FisheryAssessmentType"] = drFAType.FieldI<string>("Name", null);
            drFisheryAssessment["Version"] = drFAType.FieldI<int>("FreigVersion", 1);
            drFisheryAssessment["StartDate"] = DateTime.Now.Date;
            drFisheryAssessment["FK_Status"] = ((int)FisheryAssessmentStatus.InProgress);
            if (fkAssessmentLinking != Guid.Empty)
            {
                drFisheryAssessment["FK_FisheryAssessmentLinked"] = fkAssessmentLinking;
            }
            GetDatenUoCToAssessment(pkFisheryAssessment, fkPersonFishery);
            return pkFisheryAssessment;
        }

        public void GetDatenUoCToAssessment(Guid pkFisheryAssessment, Guid fkPerson)
        {
            // Loads the UoC rows for this assessment and person, passing both keys as strings with
            // a by-data search.
            FillDaten(TABLE_NAME_UOC, new string[] { pkFisheryAssessment.ToString(), fkPerson.ToString() }, BusinessBaseObject.SearchMethod.ByData);
        }

        /// <summary>
        /// Writes pending changes of the loaded UoC table through the data access object of the
        /// objections table, in one transaction.
        /// </summary>
        public void UpdateObjections()
        {
            IDataAccessObject oDAL = getDataAccessObject(TABLE_NAME_OBJECTIONS, true);
            try
            {
                BeginnTran();                
                oDAL.Update(DsDaten.Tables[TABLE_NAME_UOC]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void GetDatenJournal()
        {
            // Uses PkFisheryAssessment, so an assessment must be loaded; otherwise the fill runs
            // with Guid.Empty.
            FillDaten(TABLE_NAME_JOURNAL, PkFisheryAssessment, BusinessBaseObject.SearchMethod.ByIdentifier);
        }

        public void GetDatenObjections()
        {
            FillDaten(TABLE_NAME_OBJECTIONS, PkFisheryAssessment, BusinessBaseObject.SearchMethod.ByIdentifier);
        }
        /// <summary>
        /// Loads the Metadata for Menue and Documents; PkFisheryAssessmentTypeStage tells the document fkts which part of
        /// the menue is currently active; just a little bit of navigation state hardwired to the loaded documents
        /// </summary>
        /// <param name="pkFisheryAssessmentTypeStage"></param>
        public void GetDatenDocumentsAndSetStage(Guid pkFisheryAssessmentTypeStage, bool reloadMenue)
        {
            // Pass true when menu state may have changed in the database, as AcceptAll does after
            // accepting documents.
            if (reloadMenue)
                FillDaten(TABLE_NAME_Menue, PkFisheryAssessment, BusinessBaseObject.SearchMethod.ByIdentifier);
            CurrentTypeStage = pkFisheryAssessmentTypeStage;
            // Every Active flag is cleared first so that exactly one row, the current stage, ends
            // up marked.
            foreach (DataRow dr in Daten.Tables[TABLE_NAME_Menue].Rows)
            {
                dr.SetFieldI("Active", false, true);

            }
            Daten.Tables[TABLE_NAME_Menue].Rows.Find(CurrentTypeStage).SetFieldI("Active", true, false);
            // AcceptChanges marks the Active edits as unchanged, so they count as navigation state
            // and are not sent as pending changes on a later save.
            Daten.Tables[TABLE_NAME_Menue].AcceptChanges();
            GetDatenDocuments();
        }
        public void GetDatenDocuments()
        {
            // Documents are keyed by assessment and stage, so CurrentTypeStage must be set before
            // this call.
            FillDaten(TABLE_NAME_DOCUMENTS, new string[] { PkFisheryAssessment.ToString(), CurrentTypeStage.ToString() }, BusinessBaseObject.SearchMethod.ByIdentifier);
        }

        /// <summary>
        /// Saves the assessment table, and the UoC table when it is loaded, in one transaction, so
        /// either both are written or neither is.
        /// </summary>
        public void Update()
        {
            IDataAccessObject oDALFishery = getDataAccessObject(TABLE_NAME, true);
            IDataAccessObject oDALPerson = getDataAccessObject(TABLE_NAME_UOC, true);
            try
            {
                BeginnTran();
                oDALFishery.Update(Daten.Tables[TABLE_NAME]);
                if (DsDaten.Tables.Contains(TABLE_NAME_UOC))
                    oDALPerson.Update(Daten.Tables[TABLE_NAME_UOC]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public Guid InitCertification()
        {
            // The person key comes from row 0 of the assessment table. Per the comment below, the
            // four-argument fill returns the existing certification order or new rows.
            var fkPersonFishery = Daten.Tables[TABLE_NAME].FieldWithCheck<Guid>("FK_PersonFishery", 0, Guid.Empty);
            // get the related certificationorder or if none exists create new datarows
            FillDaten("FisheryAssessmentZertAuftrag", new string[] {null, PkFisheryAssessment.ToString(), fkPersonFishery.ToString(), "1"}, BusinessBaseObject.SearchMethod.ByIdentifier);  //läd die FisheryAssessmentZertAuftrag
            // Guid.Empty when no order row has a key.
            return Daten.Tables["FisheryAssessmentZertAuftrag"].FieldWithCheck<Guid>("PK_ZertAuftrag", 0, Guid.Empty);
        }

        public void StopAssessement()
        {
            // The status changes in memory before the transaction, so the row keeps Stopped
            // locally even if the save rolls back.
            DrFisheryAssessment.SetFieldI("FK_Status", (int)FisheryAssessmentStatus.Stopped, false);
            IDataAccessObject oDAL = getDataAccessObject(TABLE_NAME, true);
            try
            {
                BeginnTran();
                oDAL.Update(DsDaten.Tables[TABLE_NAME]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// setDel is applied to the assessment table and the result is saved in one transaction.
        /// </summary>
        public void Delete()
        {
            try
            {
                BeginnTran();
                setDel(Daten.Tables[TABLE_NAME]);
                getDataAccessObject(TABLE_NAME, true).Update(Daten.Tables[TABLE_NAME]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }


        /// <summary>
        /// Loops over every stage and loads each stage's documents in turn, which moves
        /// CurrentTypeStage and the Active flags along the way. The starting stage is saved first
        /// so it can be restored at the end, with the menu reloaded so that it reflects the new
        /// document states.
        /// </summary>
        public void AcceptAll()
        {
            Guid currentStage = this.CurrentTypeStage;
            
            foreach (DataRow dr in DtTypeStage.Rows)
            {
                Guid stageId = dr.FieldI("PK_FisheryAssessmentTypeStage", new Guid());
                GetDatenDocumentsAndSetStage(stageId, false);
                foreach (DataRow doc in DtAssessmentDocuments.Rows)
                {
                    // Only mandatory documents are accepted, and optional ones are left as they
                    // are.
                    if (!doc.FieldI<bool>("Mandatory", false)) continue;
                    // Documents already carrying status key 3080339 are skipped.
                    if (doc.FieldI<int>("FK_Status", 0) == 3080339)
                    {
                        continue;
                    }
                    Guid docId = doc.FieldI("PK_FisheryAssessmentDocument", new Guid());
                    // The document object is built with this instance, so it works against this
                    // assessment and its currently loaded stage.
                    FisheryAssessmentDocument document = new FisheryAssessmentDocument(this, docId);
                    document.SetDocumentStatus(FisheryAssessmentDocument.AssessmentDocumentStatus.Accepted);
                }     
            }
            GetDatenDocumentsAndSetStage(currentStage, true);
        }

        /// <summary>
        /// Returns Guid.Empty without any database call when no UoC row is flagged for splitting.
        /// Example: two flagged rows give a key list of two, which becomes the XML in the single
        /// row sent to the split data access object. The new assessment key and the document copy
        /// list are read back from that row after the save. Documents are copied after the commit,
        /// outside the transaction.
        /// </summary>
        public Guid UpdateSplitAssessment()
        {
            var uocSplit = getSplitKeys();
            if (uocSplit.Count == 0) return Guid.Empty;
            DataTable tabSplit = new DataTable("FisheryAssessmentSplit");
            tabSplit.Columns.Add(new DataColumn("FK_FisheryAssessment", typeof(Guid)) {DefaultValue = PkFisheryAssessment});
            tabSplit.Columns.Add(new DataColumn("SplitUoC", typeof(string)) {DefaultValue = buildStandardXML(uocSplit)});
            tabSplit.Columns.Add(new DataColumn("FK_FisheryAssessmentNew", typeof(Guid)));
            tabSplit.Columns.Add(new DataColumn("CopyDocuments", typeof(string)));
            // NewRow takes the column defaults, so this one row already holds the assessment key
            // and the split XML.
            tabSplit.Rows.Add(tabSplit.NewRow());
            IDataAccessObject oDAL = getDataAccessObject("FisheryAssessmentSplit", true);
            try
            {
                BeginnTran();
                oDAL.Update(tabSplit);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
            // Guid.Empty if the update left the new key unset.
            Guid newAssessmentId = tabSplit.FieldWithCheck<Guid>("FK_FisheryAssessmentNew", 0, Guid.Empty);
            copyDocuments(tabSplit);
            return newAssessmentId;
        }
        /// <returns>List of PKs from CFH_CertificationUnit where 'TO_CFH_ASSESSMENT_UOC_SPLIT_ASSIGN.UoCSplit' = true</returns>
        public List<Guid> getSplitKeys()
        {
            // Field<Guid> is used for the key, so a flagged row with a null FK_CertificationUnit
            // throws InvalidCastException.
            return Daten.Tables[TABLE_NAME_UOC]
                .AsEnumerable()
                .Where(dr => dr.FieldI<bool>("UocSplit", false))
                .Select(dr => dr.Field<Guid>("FK_CertificationUnit"))
                .ToList();
        }
        /// <summary>
        /// A null CopyDocuments value means nothing to copy. Otherwise each R element of the XML
        /// names an original and a copy key. A missing attribute throws NullReferenceException and
        /// a malformed key throws FormatException, which stops the loop with the earlier copies
        /// already made. Each pair uses a fresh SourceSafer loaded for the original key before
        /// copying.
        /// </summary>
        private static void copyDocuments(DataTable split)
        {
            string copyDocs = split.FieldWithCheck<string>("CopyDocuments", 0, null);
            if (copyDocs == null) return;
            XElement copyList = XElement.Parse(copyDocs);
            foreach (XElement file in copyList.Elements("R"))
            {
                Guid original = new Guid(file.Attribute("FK_ObjektOriginal").Value);
                Guid copy = new Guid(file.Attribute("FK_ObjektKopie").Value);
                SourceSafer safer = new SourceSafer();
                safer.GetDaten(null, null, null, null, null, "webserver", null, null, null, original.ToString(), null, 
                    null);
                safer.CopyDocuments(original, copy);
            }

        }
        
        /// <summary>
        /// Same pattern as StopAssessement but sets Finished, after which AssessmentIsReadOnly
        /// returns true. The status change stays in memory even if the save rolls back.
        /// </summary>
        public void FinishAssessmentWithoutCertification()
        {
            DrFisheryAssessment.SetFieldI("FK_Status", (int)FisheryAssessmentStatus.Finished, false);
            IDataAccessObject oDAL = getDataAccessObject(TABLE_NAME, true);
            try
            {
                BeginnTran();
                oDAL.Update(DsDaten.Tables[TABLE_NAME]);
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
