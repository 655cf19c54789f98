/*
 * Copies the VerarbeitungsproduktRezepturen rows of a source key to a target key and, on request,
 * carries their documents over to the copies. CopyFormulasToNewProdukt inserts each copied row
 * with a fresh key and the target key, and records every old-to-new key pair in newPrimaryKeys.
 * The document step then queries the files of each old key and attaches them to the matching new
 * key. Rows whose Link is not 1 go through a document manager transfer; rows with Link 1 get new
 * DocumentGruppe rows from AddDocumentGruppe. GetDaten and Update have empty bodies.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using DocumentManagerBase;
using Midetec.Core;

namespace Midetec.eCLib
{
    public class VerarbeitungsproduktRezepturen : eCDataLib, IDataLib
    {
        /// <summary>
        /// Maps each source recipe key to the key of its copy. It lives on the instance and is
        /// cleared at the start of each copy call.
        /// </summary>
        Dictionary<Guid, Guid> newPrimaryKeys = new Dictionary<Guid, Guid>();
        #region Public Methods
        /// <summary>
        /// All copied rows are written with one Update call before any document is touched.
        /// </summary>
        public void CopyFormulasToNewProdukt(Guid PK_VerarbeitungsProduktZuVerarbeiter, Guid PK_VerarbeitungsProduktZuVerarbeiterNew, Guid? FK_Person = null, Boolean copyDocuments = false)
        {
            IDataAccessObject dao = getDataAccessObject("VerarbeitungsproduktRezepturen");
            // Cleared so that keys left over from an earlier call on the same instance don't get
            // their documents copied again.
            newPrimaryKeys.Clear();
            DataTable dt = dao.GetDaten(PK_VerarbeitungsProduktZuVerarbeiter.ToString());
            // Clone copies only the schema, so dtiInsert starts empty with the same columns, and
            // every row added to it is in the Added state.
            DataTable dtiInsert = dt.Clone();

            foreach (DataRow dr in dt.Rows)
            {
                DataRow _dr = dtiInsert.NewRow();
                // The array clone gives the new row every column value of the source, including
                // the old key, which the next lines read and then overwrite.
                _dr.ItemArray = dr.ItemArray.Clone() as object[]; // dr-ItemArray mit _dr.ItemArray ersetzen
                Guid newPk = GuidEx.NewCombGuid();
                // The old key is read from the copy before it is replaced; Dictionary.Add throws
                // if the query returns the same key twice.
                newPrimaryKeys.Add(_dr.Field<Guid>("PK_VerarbeitungsproduktRezepturen"), newPk);
                _dr["PK_VerarbeitungsproduktRezepturen"] = newPk;
                _dr["FK_Verarbeitungsprodukt"] = PK_VerarbeitungsProduktZuVerarbeiterNew;
                dtiInsert.Rows.Add(_dr);
            }
            dao.Update(dtiInsert);

            // Dokumente kopieren
            if (copyDocuments)
            {
                SourceSafer ss = new SourceSafer();
                ValnoVio.DocumentManager.DocumentManager documentManager = new ValnoVio.DocumentManager.DocumentManager();
                // Iterates the old keys: files are looked up under the source row, and
                // newPrimaryKeys[pk] gives the copy they are attached to.
                foreach (Guid pk in newPrimaryKeys.Keys)
                {
                    // The same SourceSafer is reused for every key, and the loop reads
                    // DtSourceSaferFiles right after each call as the result for the current key.
                    ss.GetDaten(null, null, null, null, null, null, null, null, null, pk.ToString(), null, null, false, null, null, null, null, null,
                        FilemanagerFormKey.VerarbeitungsproduktRezepturen);
                    foreach (DataRow dr in ss.DtSourceSaferFiles.Rows)
                    {
                        Guid _fk_Document = dr.Field<Guid>("PK_Document");
                        // A row with Link 1 gets only new DocumentGruppe rows that point at the
                        // same document; every other row is transferred with LinkFromTemplate to
                        // the new key.
                        if (dr.Field<int>("Link") != 1)
                        {
                            Guid PK_CopyItem = Guid.NewGuid();
                            ValnoVio.DocumentManagerBase.Document document = DocumentFactory.Create(dr.Field<Guid>("PK_Document"));
                            CopyItem copyItem = new CopyItem(PK_CopyItem);
                            copyItem.CopyObjects.Add(newPrimaryKeys[pk]);
                            copyItem.CopyFilemanagerFormKey = 46;
                            if (FK_Person != null)
                                copyItem.CopyPerson = FK_Person.Value;
                            documentManager.Transfer(ValnoVio.DocumentManagerBase.TransferArt.LinkFromTemplate, dr.Field<Guid>("PK_Document"), copyItem, null, null,
                                FilemanagerFormKey.VerarbeitungsproduktRezepturen);
                        }
                        else
                        {
                            AddDocumentGruppe(_fk_Document, newPrimaryKeys[pk], FK_Person);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an in-memory table of one or two rows and writes it through the DocumentGruppe
        /// data access object. The first row ties the document to the given object key, and a
        /// second row ties it to FK_Person when one is passed. Both rows get new keys, Del 0, Link
        /// 1 and the current time in both timestamps.
        /// </summary>
        public void AddDocumentGruppe(Guid FK_Document, Guid FK_VerarbetingsProdukt, Guid? FK_Person = null)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("PK_DocumentGruppe", typeof(Guid));
            dt.Columns.Add("FK_ObjektKey", typeof(Guid));
            dt.Columns.Add("FK_Objekt", typeof(Guid));
            dt.Columns.Add("FK_Document", typeof(Guid));
            dt.Columns.Add("Link", typeof(Boolean));
            dt.Columns.Add("Del", typeof(Boolean));
            dt.Columns.Add("Timestamp", typeof(DateTime));
            dt.Columns.Add("TimestampAnl", typeof(DateTime));

            DataRow dr = dt.NewRow();
            dr["PK_DocumentGruppe"] = Guid.NewGuid();
            dr["FK_ObjektKey"] = FK_VerarbetingsProdukt;
            dr["FK_Objekt"] = FK_VerarbetingsProdukt; // grundtabelle ist doch in FilemanagerForm (46) definiert
            dr["FK_Document"] = FK_Document;
            // The columns were declared as Timestamp and TimestampAnl; these differently cased
            // names still resolve, because a column lookup by name falls back to a
            // case-insensitive match.
            dr["TimeStampAnl"] = DateTime.Now;
            dr["TimeStamp"] = DateTime.Now;
            dr["Del"] = 0;
            dr["Link"] = 1;
            dt.Rows.Add(dr);

            if (FK_Person != null)
            {
                dr = dt.NewRow();
                dr["PK_DocumentGruppe"] = Guid.NewGuid();
                dr["FK_ObjektKey"] = FK_Person;
                dr["FK_Objekt"] = FK_Person; // grundtabelle ist doch in FilemanagerForm (46) definiert
                dr["FK_Document"] = FK_Document;
                dr["TimeStampAnl"] = DateTime.Now;
                dr["TimeStamp"] = DateTime.Now;
                dr["Del"] = 0;
                dr["Link"] = 1;
                dt.Rows.Add(dr);
            }

            IDataAccessObject dao = getDataAccessObject("DocumentGruppe");
            dao.Update(dt);
        }
        #endregion
        #region neu
        /// <summary>
        /// GetDaten and Update are empty, so loading and saving through these members do nothing;
        /// all writes happen inside the copy methods.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }
        public void Update()
        {
        }
        #endregion
    }
}
