/*
 * Supplies the data for browsing documents by category: category and language metadata, a document
 * list with the categories it uses, and a category tree with its documents. GetMetaDaten must run
 * before GetDatenLIst, which reads the "metaKategorien" metadata table to build a table of just
 * the categories the list refers to and then resets the list filter. FilterList narrows the list's
 * default view by category and search text. GetDaten reloads the category table and passes the
 * same arguments on to the document query. Update saves only the category table, inside a
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.eCDal;
using Midetec.Core;

namespace Midetec.eCLib
{
    public class DocumentKategorisierung : eCDataLib, IDataLib
    {
        /// <summary>
        /// These names serve both as data access object names and as the keys the Dt_ properties
        /// use to find the loaded tables in DsDaten.
        /// </summary>
        public const string _DocumentKategorisierung = "DocumentKategorisierung";
        public const string _DocumentKategorisierungDokumente = "DocumentKategorisierungDokumente";
        public const string _DocumentKetegorisierungDokumentList = "DocumentKetegorisierungDokumentList";

        public enum WordTemplateContentType
        {
            Person = 3099442,
            Kontrollauftrag = 3099443,
            KonzertdienstleistungZuKunde = 3102069,
            InputsKDL = 3116961,
            ImportProduct = 3120458,
            Fristenmanagement = 3122149,
            ZertifikatsDruck = 3140850,
        }

        public enum DcoumentTypeEnum : Int32
        {
            Word_document = 1025743,
            Standard_letter = 1025741,
            PDF = 1025745,
            CrystalReport = 1025739
        }

        static DataSet _dsMeta;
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

        public DocumentKategorisierung()
        {
        }

        /// <summary>
        /// Returns null until a table of this name has been loaded, because the DataTableCollection
        /// indexer yields null for an unknown name. GetDaten checks for null before clearing.
        /// </summary>
        public DataTable Dt_DocumentKategorisierung
        {
            get
            {
                return DsDaten.Tables[_DocumentKategorisierung]; 
            }
        }

        public DataTable Dt_DocumentKategorisierungDokumente
        {
            get
            {
                return DsDaten.Tables[_DocumentKategorisierungDokumente];
            }
        }

        public DataTable Dt_DocumentKetegorisierungDokumentList
        {
            get
            {
                return DsDaten.Tables[_DocumentKetegorisierungDokumentList];
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsmeta = DsMeta;

            dsmeta.Tables.Add(
                getDataAccessObject("DocumentKategorisierungKategorien").GetDaten(new string[] { }, "metaKategorien")
                );

            var htd = getDataAccessObject("DocumentSprache").GetDaten(new string[] { }, "hilSprache");
            InsertRowForNothingSelected(htd);
            dsmeta.Tables.Add(htd);
        }

        /// <summary>
        /// Calls through the IDataLib interface do nothing; loading goes through GetDatenLIst and
        /// the public GetDaten overload.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDatenLIst(WordTemplateContentType wordTemplateContentType, DcoumentTypeEnum documentType, int fk_Client)
        {
            // The parameters are the enum values and the client id as decimal strings. For
            // example, WordTemplateContentType.Person, DcoumentTypeEnum.PDF and client 7 give
            // "3099442", "1025745" and "7".
            DataTable data = addDsTable(_DocumentKetegorisierungDokumentList, new string[] { 
                ((int)wordTemplateContentType).ToString(), //selWordTemplateContentType
                ((int)documentType).ToString(),
                fk_Client.ToString()
                });

            // Needs GetMetaDaten to have loaded "metaKategorien"; if that table is missing, the
            // indexer returns null and Clone throws.
            var sourceData = DsMetaDaten.Tables["metaKategorien"];

            var dt = sourceData.Clone();

            dt.TableName = "DocumentKategorisierungKategorien";

            var rows = data.Select();

            // Each referenced category is looked up only once. List rows pointing at categories A,
            // B, A import A and B once each, and a category absent from the metadata is still
            // recorded so it is not searched for again.
            List<Guid> added = new List<Guid>();

            for (int i = 0; i < rows.Length; i++)
            {
                var pk_kat = ConvertEx.GuidFromValue(rows[i]["FK_DocumentKategorisierung"]);

                if (!added.Contains(pk_kat)) {
                    // Find needs a primary key on the metadata table and throws
                    // MissingPrimaryKeyException without one.
                    var row = sourceData.Rows.Find(pk_kat);

                    if (row != null)
                    {
                        dt.ImportRow(row);
                    }

                    added.Add(pk_kat);
                }
            }

            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_DocumentKategorisierung"] };

            // ImportRow keeps each row's state, so this call marks all copied rows unchanged and
            // leaves the table with no pending edits.
            dt.AcceptChanges();

            addDsTable(dt);

            // An empty Guid and empty text build an empty filter, which shows every row of the
            // freshly loaded list.
            FilterList(Guid.Empty, string.Empty);
        }

        public void GetDaten(Guid pk_DocumentKategorisierung, bool allDocuments, Guid fk_Vorgaenger,
            Guid fk_Documente, bool chunkNode, string bezeichnung, int selMandant, bool showOnlyWordDocs,
            int fk_WordTemplateContentType, 
            string selectedSpeech = null)
        {
            if (Dt_DocumentKategorisierung != null)
            {
                Dt_DocumentKategorisierung.Clear();
            }

            // A negative selMandant becomes "-1", and a content type of zero or less becomes a
            // null entry, so 5 and 0 yield "5" and null. selectedSpeech is not part of this query
            // and is only passed on to the document query.
            addDsTable(_DocumentKategorisierung, new string[] {
                pk_DocumentKategorisierung.ToString(),                
                BoolEx.ToBitStr(allDocuments),
                fk_Vorgaenger.ToString(),
                fk_Documente.ToString(),
                BoolEx.ToBitStr(chunkNode),
                bezeichnung,
                                    selMandant > -1? selMandant.ToString() : "-1", //selectedClient,
                BoolEx.ToBitStr( showOnlyWordDocs ), //{8} 1 if only Word Documents are returned
                    fk_WordTemplateContentType > 0 ? fk_WordTemplateContentType.ToString() : null
                }
                );

            if (Dt_DocumentKategorisierungDokumente != null)
            {
                Dt_DocumentKategorisierungDokumente.Clear();
            }

            GetDatenDocumentKategorisierungDokumente(pk_DocumentKategorisierung,
                allDocuments,
                fk_Vorgaenger,
                fk_Documente,
                chunkNode,
                bezeichnung,
                selMandant,
                showOnlyWordDocs,
                fk_WordTemplateContentType,
                selectedSpeech);

        }

        public void GetDatenDocumentKategorisierungDokumente(Guid pk_DocumentKategorisierung, bool allDocuments, Guid fk_Vorgaenger, 
            Guid fk_Documente, bool chunkNode, string bezeichnung, int selClient, bool showOnlyWordDocs,
            int fk_WordTemplateContentType,
            string selectedSpeech = null)
        {
            if (Dt_DocumentKategorisierungDokumente != null)
            {
                Dt_DocumentKategorisierungDokumente.Clear();
            }

            // Unlike the category query, the Guid keys here go through GuidEx.ToSelParamStr. The
            // list also has two extra entries: a fixed null and selectedSpeech.
            addDsTable(_DocumentKategorisierungDokumente, new string[] {
                pk_DocumentKategorisierung.ToString(),                
                BoolEx.ToBitStr(allDocuments),
                GuidEx.ToSelParamStr(fk_Vorgaenger),
                GuidEx.ToSelParamStr(fk_Documente),
                BoolEx.ToBitStr(chunkNode),
                bezeichnung,
                                    selClient > -1? selClient.ToString() : "-1", //selectedClient,
                BoolEx.ToBitStr( showOnlyWordDocs ), //{8} 1 if only Word Documents are returned
                    fk_WordTemplateContentType > 0 ? fk_WordTemplateContentType.ToString() : null
                    ,null
                    ,selectedSpeech
                }                    
                );
        }

        public void FilterList(Guid fk_Kat, string bezeichnung)
        {
           

            // Builds a DataView RowFilter. For a category key and the text 50% it yields
            // FK_DocumentKategorisierung = '<key>' and (DocumentName like '%50[%]%' or Betreff
            // like '%50[%]%'). With neither a key nor text it stays empty, which removes the
            // filter.
            string flt = string.Empty;

            if (fk_Kat != Guid.Empty) {
                flt = string.Format("FK_DocumentKategorisierung = '{0}'", 
                    fk_Kat );
            }

            if (!string.IsNullOrEmpty(bezeichnung))
            {
                flt = string.Format("{0}{1}(DocumentName like '%{2}%' or Betreff like '%{2}%')",
                    flt,
                    string.IsNullOrEmpty(flt) ? "" : " and ",
                      EscapeLikeValue(bezeichnung)
                    );
            }
            
            // Throws NullReferenceException if GetDatenLIst has not loaded the list table yet.
            Dt_DocumentKetegorisierungDokumentList.DefaultView.RowFilter = flt;
        }

        /// <summary>
        /// Keeps user text literal inside a LIKE pattern. Brackets and the wildcards * and % are
        /// wrapped in brackets, and single quotes are doubled so the string literal does not end
        /// early; for example, O'Neil* becomes O''Neil[*]. Its only caller passes non-empty text.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public void Update()
        {
            IDataAccessObject daoKat = getDataAccessObject(_DocumentKategorisierung, true);

            
            try
            {
                BeginnTran();

                // Only the category table is written; the document tables loaded with it are not
                // saved here. On failure the transaction is rolled back and the original exception
                // is rethrown.
                daoKat.Update(DsDaten.Tables[_DocumentKategorisierung]);                
                
                   
                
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
