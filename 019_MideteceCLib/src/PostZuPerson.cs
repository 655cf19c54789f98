/*
 * Loads and saves a person's correspondence (incoming mail, outgoing mail and phone notes) along
 * with the lookup tables and object links that go with it. GetMetaDaten fills the shared lookup
 * set, and the three Refresh methods call procedure adapters with positional filter arrays to load
 * each kind of correspondence. RefreshAll then merges the loaded tables into one list.
 * CorrespondenceSelect rows drive link changes: UpdateCorrespondenceSelect turns edited selections
 * into one link row per target object, and UpdatePosteintragLink sends explicit add or remove
 * lists. Every write runs inside BeginnTran/CommitTran and calls RollBackTran before the exception
 * is rethrown.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using Midetec.eCLib.ProzedurAdapter;

namespace Midetec.eCLib
{
    public class PostZuPerson : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the meta set rebuilt by GetMetaDaten is shared by every instance of this
        /// class in the process rather than held per object.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Methode um aus einzelnen Referenztabellen ein Meta DataSet zu erstellen
        /// </summary>
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        public PostZuPerson() { }
        /// <summary>
        /// Replaces the meta set with a fresh one, then adds staff and the correspondence lookup
        /// tables. Each table added by GetHilfsDaten is read back under its name with the prefix
        /// "hil".
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            dsMeta.Tables.Add(GetMitarbeiter("Mitarbeiter"));
            dsMeta.Tables.Add(GetHilfsDaten("MailPrioritaeten", StDeletedRow.Show));
            // A "---" row with PK_ST 0 is inserted at position 0 so the first entry offers an
            // empty choice. The same is done for the mail category and call type tables below.
            DataRow drMailPrio = dsMeta.Tables["hilMailPrioritaeten"].NewRow();
            drMailPrio["Bezeichnung"] = "---";
            drMailPrio["PK_ST"] = 0;
            drMailPrio["Del"] = 0;
            drMailPrio["TimeStamp"] = DateTime.Now;
            dsMeta.Tables["hilMailPrioritaeten"].Rows.InsertAt(drMailPrio, 0);
            dsMeta.Tables.Add(GetHilfsDaten("MailKategorien", StDeletedRow.Show));
            DataRow drMailKat = dsMeta.Tables["hilMailKategorien"].NewRow();
            drMailKat["Bezeichnung"] = "---";
            drMailKat["PK_ST"] = 0;
            drMailKat["Del"] = 0;
            drMailKat["TimeStamp"] = DateTime.Now;
            dsMeta.Tables["hilMailKategorien"].Rows.InsertAt(drMailKat, 0);
           
            dsMeta.Tables.Add(GetHilfsDaten("Anrufart", StDeletedRow.Show));
            DataRow drAnrufArt = dsMeta.Tables["hilAnrufart"].NewRow();
            drAnrufArt["Bezeichnung"] = "---";
            drAnrufArt["PK_ST"] = 0;
            drAnrufArt["Del"] = 0;
            drAnrufArt["TimeStamp"] = DateTime.Now;
            dsMeta.Tables["hilAnrufart"].Rows.InsertAt(drAnrufArt, 0);

            //Andere Anrufart (notwendig für Telefonnotizen)
            dsMeta.Tables.Add(GetHilfsDaten("AlternativeAnrufart", true, StDeletedRow.Show));

            // This table gets no "---" row. Its rows flagged del=1 are removed below.
            dsMeta.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true, StDeletedRow.Show));

            // Delete from the Table that were marked as deleted
            DataRow[] _drDelKategorie = dsMeta.Tables["hilKorrespondenzKategorie"].Select("del=1");
            // Delete only marks each row. The AcceptChanges that follows removes the rows from the
            // table, so they do not stay behind as pending deletions.
            for (int row = 0; row < _drDelKategorie.Length; row++)
            {
                _drDelKategorie[row].Delete();
            }
            dsMeta.Tables["hilKorrespondenzKategorie"].AcceptChanges();
        }

        #region Correspondence selection and links
        /// <summary>
        /// Each array is joined with "|" into one parameter, so {"a","b"} is sent as "a|b". A null
        /// array is passed as null, not as an empty string.
        /// </summary>
        public DataTable GetCorrespondenceSelect(string[] FK_Person, string[] FK_Posteintrag)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("CorrespondenceSelect", false);
            
            return dao.GetDaten(new[]
            {
                FK_Person == null ? null : string.Join("|", FK_Person),
                FK_Posteintrag == null ? null : string.Join("|", FK_Posteintrag)
            });
        }

        /// <summary>
        /// Builds a standalone link table from the loaded CorrespondenceSelect rows. Every row is
        /// tagged with the given FK_Objekt, and ObjektTyp is left DBNull.
        /// </summary>
        public DataTable GetPosteintragLinks(Guid FK_Objekt)
        {
            DataTable tb = new DataTable();
            tb.Columns.Add("PK_All", typeof(Guid));
            tb.Columns.Add("FK_Posteintrag", typeof(Guid));
            tb.Columns.Add("FK_Objekt", typeof(Guid));
            tb.Columns.Add("ObjektTyp", typeof(Int16));
            tb.Columns.Add("Typ", typeof(string));

            foreach (DataRow drl in DsDaten.Tables["CorrespondenceSelect"].Select(""))
            {
                Guid fkPosteintrag = Guid.Empty;
                Guid pk = (Guid)drl["PK_All"];
                string objektTyp = "";
                // Checks the keys in a fixed order: Posteingang, then Postausgang, then
                // Telefonnotiz. A row with none of them still yields a link, with Guid.Empty and
                // an empty type.
                if (!drl.IsNull("PK_Posteingang")) {
                    fkPosteintrag = (Guid)drl["PK_Posteingang"];
                    objektTyp = "Posteingang";
                }
                else if (!drl.IsNull("PK_Postausgang")) {
                    fkPosteintrag = (Guid)drl["PK_Postausgang"];
                    objektTyp = "Postausgang";
                }
                else if (!drl.IsNull("PK_Telefonnotiz")) {
                    fkPosteintrag = (Guid)drl["PK_Telefonnotiz"];
                    objektTyp = "Telefonnotiz";
                }
                // The table has no primary key, so LoadDataRow appends a row each time. Passing
                // true leaves the row Unchanged instead of Added.
                tb.LoadDataRow(new object[] { pk, fkPosteintrag, FK_Objekt, null, objektTyp }, true);
            }

            return tb;
        }

        /// <summary>
        /// Remove and Add differ only in the Modus value ("R" or "A") written on every row passed
        /// to PosteintragZuKeyBulk.
        /// </summary>
        public void RemovePosteintragLink(PosteintragLink[] links)
        {
            UpdatePosteintragLink(links, "R");
        }

        public void AddPosteintragLink(PosteintragLink[] links)
        {
            UpdatePosteintragLink(links, "A");
        }

        /// <summary>
        /// param FK_Objekt list of string: an array (concatenated with |) of objects of type ObjektTyp
        /// param FK_Posteintrag list of string: an array (concatenated with |) of posteintrags of Typ
        /// </summary>
        /// <param name="FK_Objekt"></param>
        /// <param name="FK_Posteintrag"></param>
        /// <returns></returns>
        public DataTable GetPosteintragLinks(string[] FK_Objekt, string[] FK_Posteintrag)
        {
            return addDsTable("PosteintragZuKeyBulk", new string[] { 
                FK_Objekt == null ? null : string.Join("|", FK_Objekt),
                FK_Posteintrag == null ? null : string.Join("|", FK_Posteintrag) });
        }

        /// <summary>
        /// Builds one row per link, carrying the mode, and sends them all in a single Update inside
        /// a transaction. An empty array sends an empty table. A null array throws in the loop
        /// before the transaction begins.
        /// </summary>
        private void UpdatePosteintragLink(PosteintragLink[] links, string modus)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PosteintragZuKeyBulk", true);

            DataTable tb = new DataTable();
            tb.Columns.Add("FK_Posteintrag", typeof(Guid));
            tb.Columns.Add("FK_Objekt", typeof(Guid));
            tb.Columns.Add("ObjektTyp", typeof(Int16));
            tb.Columns.Add("Typ", typeof(string));
            tb.Columns.Add("Modus", typeof(string));
            foreach (PosteintragLink link in links)
            {
                DataRow dr = tb.NewRow();
                dr["FK_Posteintrag"] = link.FK_Posteintrag;
                dr["FK_Objekt"] = link.FK_Objekt;
                // The enum's underlying type is Int16, so this cast matches the Int16 column.
                dr["ObjektTyp"] = (Int16)link.ObjektTyp;
                dr["Typ"] = link.Type;
                dr["Modus"] = modus;
                tb.Rows.Add(dr);
            }

            // If Update fails, the transaction is rolled back before the exception propagates, so
            // no partial set of links is committed.
            try
            {
                BeginnTran();
                dao.Update(tb);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion

        public struct WebserviceObject
        {
            public bool HasToCheckUploads { get; set; }
            public bool UncheckedUploads { get; set; }
        }

        /// <summary>
        /// HasToCheckUploads mirrors the setting. UncheckedUploads is set only when the setting is
        /// on and the queue query reports a positive count of uploads within the configured number
        /// of days.
        /// </summary>
        public WebserviceObject GetWebserviceOptions()
        {
            var ret = new WebserviceObject();

            var hasWebserviceBrokerConfigParameter = LoadEinstellung<bool>("Correspondence.CheckForWebserviceUploaded", false);

            if (hasWebserviceBrokerConfigParameter) //Wenn das Web Service Broker Tool installiert ist
            {
                ret.HasToCheckUploads = true; //Prüfe die SQL Queue der nicht abgearbeiteten Web Service Uploads 
               
                var messageDao = getDataAccessObject("WebservicePosteingangPostausgang");

                //Parameter von web.config holen
                var days = this.LoadEinstellung<int>("Correspondence.CheckForWebserviceUploadedTimeSpanInDays", Int16.MaxValue);

                // The cutoff is now minus the configured days. For example, 30 days gives the
                // moment exactly 30 days ago. Without the setting, the default is Int16.MaxValue,
                // which is 32767 days.
                DateTime timespan = DateTime.Now;
                timespan = timespan.Subtract(new TimeSpan(days, 0, 0, 0));

                // The cutoff is sent as DateTime.ToString(), which formats it for the current
                // culture.
                var message = messageDao.GetDaten(new string[] { timespan.ToString() });
                
                // Expects the query to return at least one row and reads only the
                // WebserviceUploads count in the first row.
                if (Convert.ToInt32(message.Rows[0]["WebserviceUploads"]) > 0)
                {
                    //es sind noch Uploads Pendent
                    ret.UncheckedUploads = true;
                }
            }
          
            return ret;
        }

        /// <summary>
        /// Returns exactly the value of the Correspondence.CheckForWebserviceUploaded setting,
        /// false when it is not set.
        /// </summary>
        public bool CheckForWebserviceUploaded()
        {
            var hasWebserviceBrokerConfigParameter = LoadEinstellung<bool>("Correspondence.CheckForWebserviceUploaded", false);

            if (hasWebserviceBrokerConfigParameter)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// SendDate stays null when the outgoing item has no LastSendDate.
        /// </summary>
        public struct AusgangMemoPreview
        {
            public DateTime? SendDate;
            public string Memo;
        }

        /// <summary>
        /// Reads only the first returned row. With no rows, the result is the default struct, with
        /// both SendDate and Memo null.
        /// </summary>
        public AusgangMemoPreview GetAusgangMemo(Guid PK_Postausgang)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PostausgangZuPersonMemo");

                DataTable dbDT = dao.GetDaten(new[] { PK_Postausgang.ToString() });
                
                var output = new AusgangMemoPreview();
                
                if (dbDT.Rows.Count > 0)
                {
                    if (!dbDT.Rows[0].IsNull("LastSendDate")) output.SendDate = (DateTime)dbDT.Rows[0]["LastSendDate"];

                    // MemoHtml is preferred, and the plain Memo is used only when MemoHtml is
                    // DBNull or its text is empty.
                    if (dbDT.Rows[0].IsNull("MemoHtml") || dbDT.Rows[0]["MemoHtml"].ToString() == "") output.Memo = dbDT.Rows[0]["Memo"].ToString();
                    else output.Memo = dbDT.Rows[0]["MemoHtml"].ToString();
                }
                return output;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same MemoHtml-over-Memo rule on the first row and returns null when no row
        /// comes back.
        /// </summary>
        public string GetEingangMemo(Guid PK_Posteingang)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PosteingangZuPersonMemo");

                DataTable dbDT = dao.GetDaten(new[] { PK_Posteingang.ToString() });
                
                if (dbDT.Rows.Count > 0)
                {
                    if (dbDT.Rows[0].IsNull("MemoHtml") || dbDT.Rows[0]["MemoHtml"].ToString() == "") return dbDT.Rows[0]["Memo"].ToString();
                    else return dbDT.Rows[0]["MemoHtml"].ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Recipients are fetched through GetDatenSuche with the item's key as the only parameter.
        /// The same is done for outgoing mail below.
        /// </summary>
        public DataTable GetEingangRecipients(Guid PK_Posteingang)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PosteingangRecipient");

                return dao.GetDatenSuche(new[] { PK_Posteingang.ToString() });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetAusgangRecipients(Guid PK_Postausgang)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PostausgangRecipient");
                return dao.GetDatenSuche( new[] { PK_Postausgang.ToString() });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same first-row rule as the other memo readers: MemoHtml, else Memo, else null
        /// when no row exists.
        /// </summary>
        public string GetTelefonNotizMemo(Guid PK_TelefonNotiz)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("TelefonnotizZuPersonMemo");

                DataTable dbDT = dao.GetDaten(new[] { PK_TelefonNotiz.ToString() });
                if (dbDT.Rows.Count > 0)
                {
                    if (dbDT.Rows[0].IsNull("MemoHtml") || dbDT.Rows[0]["MemoHtml"].ToString() == "") return dbDT.Rows[0]["Memo"].ToString();
                    else return dbDT.Rows[0]["MemoHtml"].ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Loads phone notes through the Korrespondenz/Telefonnotiz standard procedure adapter. The
        /// result is placed under the table name TelefonnotizZuPerson.
        /// </summary>
        public DataTable RefreshTelefonNotizen(string FK_Objekt, string PK_PostZuPerson, string dateFrom, string dateTo,
            string kategorie, string korrespondenzKategorie, string showMitarbeiterPost, string FK_Telefonnotiz,
            string senderFilter, string recipientFilter, string subjectFilter, string bodyFilter)
        {
            //ProzedurAdapter Parameter initialisieren
            if (korrespondenzKategorie == null || korrespondenzKategorie == "0") korrespondenzKategorie = "-1";
            // The adapter reads these 14 values by position, so the order must not change. The
            // fixed "0" entries hold the slots for webservice filter, mail priority and flag
            // status, which do not apply to phone notes. A category of null or "0" is sent as
            // "-1".
            var prozedurAdapterParameter = new[] {  PK_PostZuPerson,
                                                  dateFrom,
                                                  dateTo,
                                                  "0", //Standardwert für WebserviceFilter
                                                  kategorie,
                                                  "0", //Standardwert für MailPriorität
                                                  korrespondenzKategorie,
                                                  "0", //Standardwert für FlagStatus
                                                  FK_Telefonnotiz,
                                                  ConvertEx.ValueOrDefault(senderFilter, null),
                                                  ConvertEx.ValueOrDefault(recipientFilter, null),
                                                  ConvertEx.ValueOrDefault(subjectFilter, null),
                                                  ConvertEx.ValueOrDefault(bodyFilter, null),
                                                  FK_Objekt
                                                };

            // Unlike the other data access calls, the adapter is cast to DataAccessBaseObject so
            // that GetDaten can be called with a target table name.
            var paStandard = ProzedurAdapterAuspraegung.Standard;
            var prozedurAdapter =
                this.getProzedurAdapter(ProzedurAdapterModul.Korrespondenz, ProzedurAdapterKategorie.Telefonnotiz,
                    paStandard);

            return ((DataAccessLayerBase.DataAccessBaseObject)prozedurAdapter).GetDaten(prozedurAdapterParameter, "TelefonnotizZuPerson");
        }

        /// <summary>
        /// Loads incoming mail through the Korrespondenz/Posteingang standard adapter into the
        /// table PosteingangZuPerson.
        /// </summary>
        public DataTable RefreshEingang(string FK_Objekt, string PK_PostZuPerson, string dateFrom, string dateTo,
            string kategorie, string korrespondenzKategorie, string showMitarbeiterPost, string FK_Posteingang,
            string postStatus,
            string senderFilter, string recipientFilter, string subjectFilter, string bodyFilter,
            bool webserviceFilter = false)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PosteingangZuPerson");

            if (korrespondenzKategorie == null || korrespondenzKategorie == "0") korrespondenzKategorie = "-1";
            // This array has 14 positional values. The webserviceFilter flag is passed as "True"
            // or "False", and FK_Objekt is always last.
            var prozedurAdapterParameter = new[] {PK_PostZuPerson,
                                                   dateFrom,
                                                   dateTo,
                                                   kategorie,
                                                   korrespondenzKategorie,
                                                   showMitarbeiterPost,
                                                   FK_Posteingang,
                                                   postStatus,
                                                   ConvertEx.ValueOrDefault(senderFilter, null),
                                                   ConvertEx.ValueOrDefault(recipientFilter, null),
                                                   ConvertEx.ValueOrDefault(subjectFilter, null),
                                                   ConvertEx.ValueOrDefault(bodyFilter, null),
                                                   Convert.ToString(webserviceFilter),
                                                   FK_Objekt
                                                 };

            var paStandard = ProzedurAdapterAuspraegung.Standard;
            var prozedurAdapter =
                this.getProzedurAdapter(ProzedurAdapterModul.Korrespondenz, ProzedurAdapterKategorie.Posteingang,
                    paStandard);
            return ((DataAccessLayerBase.DataAccessBaseObject)prozedurAdapter).GetDaten(prozedurAdapterParameter, "PosteingangZuPerson");
        }

        /// <summary>
        /// Loads outgoing mail the same way through the Postausgang adapter into
        /// PostausgangZuPerson.
        /// </summary>
        public DataTable RefreshAusgang(string FK_Objekt, string PK_PostZuPerson, string dateFrom, string dateTo,
            string kategorie, string korrespondenzKategorie, string showMitarbeiterPost, string FK_Postausgang,
            string postStatus,
            string senderFilter, string recipientFilter, string subjectFilter, string bodyFilter, string isOrgAusgang,
            bool webserviceFilter = false)
        {
            if (korrespondenzKategorie == null || korrespondenzKategorie == "0") korrespondenzKategorie = "-1";
            // This array has 15 positional values. isOrgAusgang sits between the webservice flag
            // and FK_Objekt, which is the only difference from the incoming array.
            var prozedurAdapterParameter = new[] {PK_PostZuPerson,
                                                   dateFrom,
                                                   dateTo,
                                                   kategorie,
                                                   korrespondenzKategorie,
                                                   showMitarbeiterPost,
                                                   FK_Postausgang,
                                                   postStatus,
                                                   ConvertEx.ValueOrDefault(senderFilter, null),
                                                   ConvertEx.ValueOrDefault(recipientFilter, null),
                                                   ConvertEx.ValueOrDefault(subjectFilter, null),
                                                   ConvertEx.ValueOrDefault(bodyFilter, null),
                                                   Convert.ToString(webserviceFilter),
                                                   isOrgAusgang,
                                                   FK_Objekt
                                                 };

            var paStandard = ProzedurAdapterAuspraegung.Standard;
            var prozedurAdapter =
                this.getProzedurAdapter(ProzedurAdapterModul.Korrespondenz, ProzedurAdapterKategorie.Postausgang,
                    paStandard);
            return ((DataAccessLayerBase.DataAccessBaseObject)prozedurAdapter).GetDaten(prozedurAdapterParameter, "PostausgangZuPerson");
        }

        /// <summary>
        /// Returns a copy that combines outgoing, incoming and, when loaded, phone-note rows, so
        /// the loaded tables themselves are not changed. The outgoing and incoming tables must be
        /// present, because Copy is called on the first table without a null check.
        /// </summary>
        public DataTable RefreshAll()
        {
            DataTable all = new DataTable("All");
            all = Daten.Tables["PostausgangZuPerson"].Copy();
            // The copy's name is set to each source table's name before that table is merged. At
            // the end, the name is set to "All".
            all.TableName = "PosteingangZuPerson";
            all.Merge(Daten.Tables["PosteingangZuPerson"]);
            all.TableName = "TelefonnotizZuPerson";
            if (Daten.Tables["TelefonnotizZuPerson"] != null)
            {
                all.Merge(Daten.Tables["TelefonnotizZuPerson"]);
            }
            all.TableName = "All";
            return all;
        }

        /// <summary>
        /// Method for Correspondeces in CORR2021.1
        /// </summary>
        /// <param name="isSelection">indicates, that the CorrespondenceSelect-Table contains only the selected rows</param>
        /// <param name="FK_ObjektLink">Link on this object</param>
        /// <param name="linkTyp">Type of object to link to</param>
        public void UpdateCorrespondenceSelect(bool isSelection = false, string[] FK_ObjektLink = null, PosteintragObjektTyp? linkTyp = null)
        {
            // Sends changed CorrespondenceSelect rows as link rows for every object in
            // FK_ObjektLink. The transaction is opened and committed even when nothing changed.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("CorrespondenceSelect", true);

            try
            {
                BeginnTran();

                // GetChanges returns null when no row was added, changed or deleted, in which case
                // nothing is written.
                DataTable tb = DsDaten.Tables["CorrespondenceSelect"].GetChanges();

                if (tb != null)
                {
                    DataTable tbUpdate = DsDaten.Tables["CorrespondenceSelect"].Clone();
                    tbUpdate.Columns.Add("FK_Objekt", typeof(Guid));
                    tbUpdate.Columns.Add("ObjektTyp", typeof(Int16));

                    foreach (DataRow dr in tb.Rows)
                    {
                        DataRowVersion version = DataRowVersion.Default;

                        // A deleted row's current values cannot be read, so its Original version
                        // is used for every field read below.
                        if (dr.RowState == DataRowState.Deleted)
                        {
                            version = DataRowVersion.Original;
                        }

                        // Only rows whose Selected value is set produce output. Rows where it is
                        // DBNull are skipped.
                        if (!dr.IsNull(tb.Columns["Selected"], version))
                        {
                            // Produces one row per target object. For example, 2 changed rows and
                            // 3 objects produce 6 rows. If a row qualifies while FK_ObjektLink or
                            // linkTyp is null, the code throws here or at the cast below, and the
                            // transaction is rolled back.
                            foreach (var fkObjektLink in FK_ObjektLink)
                            {
                                DataRow newRow = tbUpdate.NewRow();
                                //Das ist die PK vom SelectTable. Diese braucht wegen FK im PostZuPerson, bzw ZwLink_Posteintrag
                                //seine eigene PK.
                                newRow["PK_All"] = Guid.NewGuid();
                                // A deleted selection is sent as Selected = false, so the link is
                                // removed rather than the row being skipped.
                                if (dr.RowState == DataRowState.Deleted) newRow["Selected"] = false;
                                else newRow["Selected"] = dr["Selected"];
                                newRow["FK_Objekt"] = fkObjektLink;
                                newRow["ObjektTyp"] = (Int16)linkTyp;
                                newRow["PK_Postausgang"] = dr["PK_Postausgang", version];
                                newRow["PK_Posteingang"] = dr["PK_Posteingang", version];
                                newRow["PK_Telefonnotiz"] = dr["PK_Telefonnotiz", version];
                                tbUpdate.Rows.Add(newRow);
                            }
                        }
                    }
                    dao.Update(tbUpdate);
                    // The source changes are accepted only after Update succeeds, so they are not
                    // sent again. If Update fails, the changes stay pending.
                    DsDaten.Tables["CorrespondenceSelect"].AcceptChanges();
                }
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Saves incoming mail, outgoing mail and phone-note tables, in that order, in one
        /// transaction. A failure in any one of them rolls back all three.
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();

                IDataAccessLayerBase.IDataAccessObject PosteingangDao = getDataAccessObject("PosteingangZuPerson");
                IDataAccessLayerBase.IDataAccessObject PostausgangDao = getDataAccessObject("PostausgangZuPerson");
                IDataAccessLayerBase.IDataAccessObject TelefonnotizDao = getDataAccessObject("TelefonnotizZuPerson");

                PosteingangDao.Update(DsDaten.Tables["PosteingangZuPerson"]);
                PostausgangDao.Update(DsDaten.Tables["PostausgangZuPerson"]);
                TelefonnotizDao.Update(DsDaten.Tables["TelefonnotizZuPerson"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Based on Int16 so values can be written directly into the Int16 ObjektTyp columns.
        /// NotSet (0) marks a link without an object.
        /// </summary>
        public enum PosteintragObjektTyp: Int16
        {
            NotSet  = 0,
            AuditProject = 1,
            Frist = 2,
            Rechnung = 3
        }

        /// <summary>
        /// Stored in the Typ column of the link table built by UpdatePosteintragLink.
        /// </summary>
        public enum PosteintragLinkTyp
        {
            Telefonnotiz, Postausgang, Posteingang, Postsammelausgang
        }

        /// <summary>
        /// The constructor goes through SetObjekt, so a new link with a non-empty object must have
        /// a type.
        /// </summary>
        public class PosteintragLink
        {
            public PosteintragLink(PosteintragObjektTyp objektTyp, Guid fk_objekt, Guid fk_posteintrag, PosteintragLinkTyp type)
            {
                FK_Posteintrag = fk_posteintrag;
                Type = type;
                SetObjekt(objektTyp, fk_objekt);
            }

            public Guid FK_Objekt { get; private set; }
            public Guid FK_Posteintrag { get; set; }
            public PosteintragLinkTyp Type { get; set; }
            public PosteintragObjektTyp ObjektTyp { get; set; }

            /// <summary>
            /// Throws when a non-empty object key has the type NotSet. Guid.Empty is accepted with
            /// any type. ObjektTyp also has a public setter, which bypasses this check.
            /// </summary>
            public void SetObjekt(PosteintragObjektTyp objektTyp, Guid fk_objekt)
            {
                if (fk_objekt != Guid.Empty && objektTyp == PosteintragObjektTyp.NotSet)
                    throw new Exception("ObjektTyp must be set!");

                FK_Objekt = fk_objekt;
                ObjektTyp = objektTyp;
            }

            /// <summary>
            /// Uses the same key order as GetPosteintragLinks: Posteingang, then Postausgang, then
            /// Telefonnotiz. The link has no object (NotSet, Guid.Empty), and the method returns
            /// null when no key is set.
            /// </summary>
            public static PosteintragLink FromRow(DataRow row)
            {
                if (!row.IsNull("PK_Posteingang"))
                {
                    return new PosteintragLink(PosteintragObjektTyp.NotSet, Guid.Empty, (Guid)row["PK_Posteingang"], PosteintragLinkTyp.Posteingang);
                }
                else if (!row.IsNull("PK_Postausgang"))
                {
                    return new PosteintragLink(PosteintragObjektTyp.NotSet, Guid.Empty, (Guid)row["PK_Postausgang"], PosteintragLinkTyp.Postausgang);
                }
                else if (!row.IsNull("PK_Telefonnotiz"))
                {
                    return new PosteintragLink(PosteintragObjektTyp.NotSet, Guid.Empty, (Guid)row["PK_Telefonnotiz"], PosteintragLinkTyp.Telefonnotiz);
                }

                return null;
            }
        }

        /// <summary>
        /// A plain pair of type and key. Unlike PosteintragLink, it applies no check.
        /// </summary>
        public class PosteintragObjekt
        {
            public PosteintragObjekt(PosteintragObjektTyp objektTyp, Guid fk_objekt)
            {
                ObjektTyp = objektTyp;
                FK_Objekt = fk_objekt;
            }

            public Guid FK_Objekt { get; set; }
            public PosteintragObjektTyp ObjektTyp { get; set; }
        }
    }
}
