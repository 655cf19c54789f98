/*
 * Prepares and runs the takeover of a certificate holder by a Kontrollstelle. A one-row filter
 * table holds the selected holder, certificate number and type, a message, and the search
 * criteria. Searches fill a separate result table. ImportPerson runs the takeover procedure in one
 * database transaction and stores the log and documents it returns. CreateFilterTable must run
 * before the row accessors, because they read and write row 0 of DtTakeoverCH. The user's role
 * decides the Kontrollstelle: admins choose one from a lookup, while other users are fixed to
 * their own group membership.
 */
using System;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
using System.IO;
using Midetec.Core;


namespace Midetec.eCLib.CertifikateHolder
{
    public class TakeoverCH : eCDataLib, IDataLib
    {

        /// <summary>
        /// Static, so one meta DataSet is shared by all TakeoverCH instances.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return TakeoverCH._dsMeta; ;
            }
            set
            {
                TakeoverCH._dsMeta = value;
            }
        }

        public TakeoverCH()
        {

        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            ds.Tables.Add(GetHilfsDaten("Zertifikatstyp", eCDataLib.StDeletedRow.Hide));
            ds.Tables.Add(GetHilfsDaten("CFHKonZertStatus", eCDataLib.StDeletedRow.Hide));

            ds.Tables.Add(GetHilfsDatenLeer("Sites", eCDataLib.StDeletedRow.Show));

            // Only Kontrollstellen admins get the lookup of all Kontrollstellen; other users get
            // their own one prefilled in CreateFilterTable.
            if (IsUserKontrollstellenAdminRolle)
            {
                DataTable dtKst = GetAlleKontrollstellen("Kontrollstellen");
                // Keeps only rows with del=0. CopyToDataTable throws when given no rows, so an
                // empty result falls back to Clone, which keeps the schema but no rows.
                DataRow[] rows = dtKst.Select("del=0");
                if (rows.Length > 0)
                {
                    dtKst = rows.CopyToDataTable<DataRow>(); 
                }
                else
                {
                    dtKst = dtKst.Clone();
                }
                dtKst.TableName = "hilKontrollstellen";
                ds.Tables.Add(dtKst);

            }

            var country = GetAlleLaender("Country", true);
            // Gives the country table ISOCode as its primary key when the loaded table has none,
            // so rows can be found by ISO code.
            if (country.PrimaryKey.Length == 0)
                country.PrimaryKey = new DataColumn[] { country.Columns["ISOCode"] };

            ds.Tables.Add(country);
        }

        public DataTable DtTakeoverCH { get { return DsDaten.Tables["DtTakeoverCH"]; } }
        public DataTable DtTakeOverCHSearch { get { return DsDaten.Tables["TakeOverCHSearch"]; } }



        public void CreateFilterTable()
        {
            // Every property below reads or writes row 0 of this table, so exactly one row is
            // created here.
            DataTable dt = new DataTable("DtTakeoverCH");
            dt.Columns.Add(new DataColumn("CertNumber", typeof(string))); //An oder definitiv zugesetzte Zertificatnummer
            dt.Columns.Add(new DataColumn("CertificateHolder", typeof(string)));
            dt.Columns.Add(new DataColumn("FK_CertificateHolder", typeof(Guid)));
            dt.Columns.Add(new DataColumn("FK_PersonKST", typeof(Guid)));
            dt.Columns.Add(new DataColumn("KSTName", typeof(string)));
            dt.Columns.Add(new DataColumn("FK_ZertifikatsTyp", typeof(Int32)));
            // für die ErrorProvider
            dt.Columns.Add(new DataColumn("CertNumberSet", typeof(string)));
            //Nachricht an Kontrollstelle
            dt.Columns.Add(new DataColumn("TakeoverComment", typeof(string)));
            dt.Columns.Add(new DataColumn("TakeoverReplyUntil", typeof(DateTime)));
            //Suchparameter
            dt.Columns.Add(new DataColumn("SearchStatus", typeof(int)));
            dt.Columns.Add(new DataColumn("SearchCertificateCode", typeof(string)));
            dt.Columns.Add(new DataColumn("SearchCountry", typeof(string)));
            dt.Columns.Add(new DataColumn("SearchCertificateHolder", typeof(string)));

            // The row is added before the table goes into DsDaten, so row 0 exists as soon as the
            // table can be reached.
            DataRow dr = dt.NewRow();
            dt.Rows.Add(dr);

            addDsTable(dt);

            // Non-admins get their own Kontrollstelle id and name prefilled; for admins both stay
            // empty until they choose one.
            if (!IsUserKontrollstellenAdminRolle)
            {
                Guid fkKST = FK_PersonKST;
                // DataTable column lookup falls back to a case-insensitive match, so
                // "FK_PersonKSt" addresses the FK_PersonKST column.
                dr["FK_PersonKSt"] = fkKST;
                dr["KSTName"] = new Person().GetKontrollstelleNameZuPerson(fkKST);
            }
            // AcceptChanges marks the prefilled row as unchanged, so these defaults do not count
            // as edits.
            dt.AcceptChanges();
        }
        /// <summary>
        /// ist auf Kontrollstellen-Admin immer Empty !
        /// </summary>
        public Guid FK_PersonKST
        {
            get
            {

                // For admins the value comes from row 0 of the filter table, or Guid.Empty when
                // that table does not exist yet.
                Guid fkKST = (DtTakeoverCH == null) ? Guid.Empty : DtTakeoverCH.FieldWithCheck<Guid>("FK_PersonKST", 0, Guid.Empty);
                if (IsUserKontrollstellenAdminRolle)
                    return fkKST;

                // For other users the out parameter of the Kontrollstelle group check overwrites
                // this seed. If the check yields Guid.Empty, a fresh random Guid is returned
                // instead, so a non-admin never gets Guid.Empty and each such call returns a
                // different value.
                fkKST = Guid.NewGuid();
                Ticket.User.IsUserInGruppeConformation((int)SystemGruppenEnum.Kontrollstelle, out fkKST);
                if (fkKST == Guid.Empty)
                    fkKST = Guid.NewGuid();
                return fkKST;
            }
        }
        /// <summary>
        /// The setters here index Rows[0] of DtTakeoverCH, so they fail if CreateFilterTable has
        /// not run or the table has no rows.
        /// </summary>
        public Guid FK_CertificateHolder
        {
            get { return DtTakeoverCH.FieldWithCheck<Guid>("FK_CertificateHolder", 0, Guid.Empty); }
            set { DtTakeoverCH.Rows[0]["FK_CertificateHolder"] = value; }

        }

        public string CertificateHolder
        {
            get { return DtTakeoverCH.FieldWithCheck<string>("CertificateHolder", 0, null); }
            set { DtTakeoverCH.Rows[0]["CertificateHolder"] = value; }

        }
        public string CertNumber
        {
            get { return DtTakeoverCH.FieldWithCheck<string>("CertNumber", 0, null); }
            set { DtTakeoverCH.Rows[0]["CertNumber"] = value; }
        }
        public string CertNumberSet
        {
            get { return DtTakeoverCH.FieldWithCheck<string>("CertNumberSet", 0, null); }
            set { DtTakeoverCH.Rows[0]["CertNumberSet"] = value; }
        }

        /// <summary>
        /// Reads 0 when no type is set; ImportPerson rejects 0.
        /// </summary>
        public int FK_ZertifikatsTyp
        {
            get { return DtTakeoverCH.FieldWithCheck<Int32>("FK_ZertifikatsTyp", 0, 0); }
            set { DtTakeoverCH.Rows[0]["FK_ZertifikatsTyp"] = value; }
        }

        public void ImportPerson(Guid PK_Person, Guid FK_PersonKST, Int32 FK_Zertifikatstyp)
        {
            // All three ids are checked before any database work. A 0 or Guid.Empty value throws
            // ArgumentException naming the parameter.
            if (FK_Zertifikatstyp == 0)
                throw new ArgumentException("Ungültiger Wert!", "FK_Zertifikatstyp");
            if (PK_Person == Guid.Empty)
                throw new ArgumentException("Ungültiger Wert!", "PK_Person");
            if (FK_PersonKST == Guid.Empty)
                throw new ArgumentException("Ungültiger Wert!", "FK_PersonKST");

            IDataAccessObject dao = getDataAccessObject("TakeOverCH", true);
            try
            {
                // The procedure call and the document transfers below run inside this transaction;
                // any exception rolls it back and is rethrown.
                BeginnTran();
                // The result is read as two tables: table 0 carries the import log and table 1 the
                // documents. The current user is passed as @FK_User.
                DataSet ds = ExecuteProcedurDS("eCert_TakeOverCH@Ins",
                    new ProzedurParameter[] {
                    new ProzedurParameter("@PK_Person", PK_Person),
                     new ProzedurParameter("@FK_PersonKST", FK_PersonKST),
                    new ProzedurParameter("@FK_Zertifikatstyp", FK_Zertifikatstyp),
                    new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person) },
                    Midetec.eCLib.User.Sprache,
                    Trans);

                //log
                DataTable dlog = ds.Tables[0];
                // Fallback text naming the person, Kontrollstelle and user ids, used when the
                // procedure returns no log row.
                string _log = "ImportLog Error. P:" + PK_Person + " KST:" + FK_PersonKST + " U:" + Midetec.eCLib.User.PK_Person;
                if (dlog.Rows.Count > 0)
                {
                    _log = dlog.Rows[0]["ImportLog"].ToString();
                }

                ValnoVio.DocumentManager.DocumentManager dm = new ValnoVio.DocumentManager.DocumentManager();
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(_log);
                    sw.Flush();
                    // Rewinds after writing and flushing, so Transfer reads the log text from its
                    // start; the log is filed as a text document of the imported person.
                    ms.Position = 0;
                    dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.Filetransfer, "ImportLog" + DateTime.Now.ToString("yyyyMMdd_hh_mm") + ".txt", ms, PK_Person, null, null, 349, "Import log", DateTime.Now, "", DocumentManagerBase.FilemanagerFormKey.TakeoverCertifiacteHolder);
                }

                //Dokumente
                DataTable dt = ds.Tables[1];
                foreach (DataRow r in dt.Rows)
                {
                    // Rows without Content are skipped. Each remaining row becomes a document of
                    // the imported person, linked to its FK_Objekt and PK_Document, and keeps its
                    // file kind, form key, subject, file name and remark.
                    if (r.IsNull("Content")) continue;

                    string type = r["ContentType"].ToString();
                    Guid pk = (Guid)r["PK_Document"];
                    Guid fk = (Guid)r["FK_Objekt"];
                    Int32 ft = (Int32)r["SystemFileArt"];
                    Int32 fo = (Int32)r["FK_FilemanagerForm"];
                    string subject = r["Betreff"].ToString(); ;
                    string filename = r["Filename"].ToString(); ;
                    string comment = r["Anmerkung"].ToString(); ;
                    byte[] content = (byte[])r["Content"];
                    DateTime dtsubject = DateTime.Now;
                    // The subject date falls back to the current time when BetreffDatum is null.
                    if (!r.IsNull("BetreffDatum"))
                        dtsubject = (DateTime)r["BetreffDatum"];
                    Stream stream = new MemoryStream(content);

                    ValnoVio.DocumentManagerBase.Document doc = dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.Filetransfer, filename, stream, PK_Person, null, new Guid[] { fk, pk }, ft, subject, dtsubject, comment, (DocumentManagerBase.FilemanagerFormKey)fo);


                }


                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void GetDatenCHList(Guid FK_PersonKst, string name, string country, int certType, string certCode, int certStatus)
        {
            // A certStatus of -1 is treated as 0 and the country "---" as no country. When status,
            // name, country and code are then all empty and the result table exists, the table is
            // only cleared. Otherwise the TakeOverCHList query refills TakeOverCHSearch. For
            // example, (-1, "", "---", null) clears the table, while the same call with status 2
            // runs the query. certType does not take part in the emptiness check.
            certStatus = certStatus == -1 ? 0 : certStatus;
            country = country == "---" ? null : country;
            if (certStatus == 0 && string.IsNullOrEmpty(name) && string.IsNullOrEmpty(country) && string.IsNullOrEmpty(certCode) && DtTakeOverCHSearch != null)
                DtTakeOverCHSearch.Clear();
            else
                addDsTable("TakeOverCHList", "TakeOverCHSearch", true, false, FK_PersonKst.ToString(), name, country, certType.ToString(), certCode, certStatus.ToString());
        }

        /// <summary>
        /// true wenn gefunden
        /// </summary>
        /// <param name="certNumber"></param>
        /// <returns></returns>
        public bool GetFirstAndOnlyApplicantSearchByNumber(string certNumber)
        {
            // Trims the number; a null stays null through ?. .
            certNumber = certNumber?.Trim(); ;

            ProzedurParameterCollection prms = new ProzedurParameterCollection();

            // The search is limited to the user's Kontrollstelle and the selected certificate
            // type, and matches only by certificate code; country, name and status are passed as
            // null.
            prms.Add("@FK_PersonKst", FK_PersonKST);
            prms.Add("@CertType", FK_ZertifikatsTyp);
            prms.Add("@CertificateCode", certNumber);
            prms.Add("@Country", null);
            prms.Add("@Name", null);
            prms.Add("@Status", null);

            IDataAccessObject dao = getDataAccessObject("TakeOverCHList");
            DataTable dt = dao.GetDaten(prms);
            dt.TableName = "TakeOverCHSearch";

            // Exactly one hit copies number, name, person id and type into the filter row and adds
            // the result table. Zero or several hits clear the holder fields and return false,
            // leaving CertNumber and FK_ZertifikatsTyp as they were.
            if (dt.Rows.Count == 1)
            {
                CertNumber = CertNumberSet = dt.Rows[0].FieldI<string>("CertNumber", null);
                CertificateHolder = dt.Rows[0].FieldI<string>("Name", null);
                FK_CertificateHolder = dt.Rows[0].FieldI<Guid>("PK_Person", Guid.Empty);
                FK_ZertifikatsTyp = dt.Rows[0].FieldI<Int32>("FK_Zertifikatstyp", 0);

                addDsTable(dt);
                return true;

            }
            else
            {
                CertNumberSet = "";
                CertificateHolder = "";
                FK_CertificateHolder = Guid.Empty;
                return false;
            }

        }
        /// <summary>
        /// Clears every table in DsDaten, including the filter row, and then merges an empty
        /// DataSet, which adds nothing. After this call, the setters that index row 0 throw.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Has an empty body; the takeover is written by ImportPerson.
        /// </summary>
        public void Update()
        {

        }

        /// <summary>
        /// Resets the selected holder and both certificate number fields, but keeps the certificate
        /// type and the search criteria.
        /// </summary>
        public void ClearSetData()
        {
            CertNumber = CertNumberSet = "";
            CertificateHolder = "";
            FK_CertificateHolder = Guid.Empty;
        }
        public void CleanSearchFIlter()
        {
            // Does nothing when the filter table is missing or has no row; otherwise sets the four
            // search columns to DBNull.
            if (DtTakeoverCH != null && DtTakeoverCH.Rows.Count > 0)
            {
                DtTakeoverCH.Rows[0].SetFieldI("SearchCertificateHolder", DBNull.Value, false);
                DtTakeoverCH.Rows[0].SetFieldI("SearchCertificateCode", DBNull.Value, false);
                DtTakeoverCH.Rows[0].SetFieldI("SearchCountry", DBNull.Value, false);
                DtTakeoverCH.Rows[0].SetFieldI("SearchStatus", DBNull.Value, false);
            }

        }
    }


}
