/*
 * Copies the label rows of one processing-product record to another and can carry their documents
 * along. CopyLabelsToProduct reads the "Etiketten" rows for the source key and clones each one
 * with a new comb GUID and the target foreign key. It saves the copies and records each old-to-new
 * key pair in newPrimaryKeys. When documents are requested, each original label's documents are
 * listed through SourceSafer: real documents are copied to the new label with
 * DocumentManager.Transfer, while rows with Link = 1 only get new link rows through
 * AddDocumentGruppe. The IDataLib members GetDaten(string[]) and Update() do nothing.
 */
using Midetec.Core;
using BusinessLayerBase;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using ValnoVio.eCInterfaces;
using DocumentManagerBase;
using System;
using System.Collections.Generic;
using System.Data;


namespace Midetec.eCLib.VerarbeitungsProdukt
{
    /// <summary>
    /// Business Object class (Business Object [Object]).
    /// </summary>
    public class VerarbeitungsproduktZuLabels : eCDataLib, IDataLib
    {
        /// <summary>
        /// Maps each original label key to its copy's key; it is cleared at the start of each copy
        /// call.
        /// </summary>
        Dictionary<Guid, Guid> newPrimaryKeys = new Dictionary<Guid, Guid>();


        /// <summary>
        /// Kopiert die Labels
        /// </summary>
        /// <param name="PK_VerarbeitungsProduktZuVerarbeiter"></param>
        /// <param name="PK_VerarbeitungsProduktZuVerarbeiterNew"></param>
        /// <param name="FK_Person"></param>
        /// <param name="copyDocuments"></param>
        public void CopyLabelsToProduct(Guid PK_VerarbeitungsProduktZuVerarbeiter, Guid PK_VerarbeitungsProduktZuVerarbeiterNew, Guid? FK_Person = null, Boolean copyDocuments = false)
        {
            // Clearing first matters because the document loop below walks every key in the map,
            // so keys left from an earlier call would get their documents copied again.
            this.newPrimaryKeys.Clear();
            IDataAccessLayerBase.IDataAccessObject objekte = this.getDataAccessObject("Etiketten");
            DataTable orignial = objekte.GetDaten(new string[] { PK_VerarbeitungsProduktZuVerarbeiter.ToString(), null });
            // Clone copies only the structure, so copy starts empty and holds just the new rows,
            // all in the Added state when objekte.Update receives them.
            DataTable copy = orignial.Clone();
            foreach (DataRow kop in orignial.Rows)
            {
                DataRow newRow = copy.NewRow();
                // The cloned values include the original PK_Etiketten, which the next lines still
                // need to read before it is replaced.
                newRow.ItemArray = kop.ItemArray.Clone() as object[];
                Guid newPrimaryKey = GuidEx.NewCombGuid();
                // This must come before the assignment below, because the key read here is still
                // the original's. Add throws if the read table holds the same key twice.
                this.newPrimaryKeys.Add(newRow.Field<Guid>("PK_Etiketten"), newPrimaryKey);
                newRow["PK_Etiketten"] = newPrimaryKey;
                // Only the key and the parent reference change; every other column keeps the
                // original label's value.
                newRow["FK_Verarbeitungsprodukt"] = PK_VerarbeitungsProduktZuVerarbeiterNew;
                copy.Rows.Add(newRow);
            }
            objekte.Update(copy);
            if (copyDocuments)
            {
                SourceSafer safer = new SourceSafer();
                ValnoVio.DocumentManager.DocumentManager dapper = new ValnoVio.DocumentManager.DocumentManager();
                foreach (Guid originial in this.newPrimaryKeys.Keys)
                {
                    // Only the tenth filter argument is set, to the original label's key, so
                    // DtSourceSaferFiles is reloaded with that one label's documents on every
                    // pass.
                    safer.GetDaten(null, null, null, null, null, null, null, null, null, originial.ToString(), null);


                    foreach (DataRow document in safer.DtSourceSaferFiles.Rows)
                    {
                        Guid newDocumentPK = document.Field<Guid>("PK_Document");
                        // Any Link value other than 1, including 0, makes a physical copy.
                        // Field<Int32> throws if Link is DBNull.
                        if (document.Field<Int32>("Link") != 1)
                        {
                            // Each document gets its own CopyItem with a fresh GUID, so transfers
                            // share no copy state.
                            Guid checkoutGuid = Guid.NewGuid();
                            CopyItem cheque = new CopyItem(checkoutGuid);
                            ValnoVio.DocumentManagerBase.Document gold = DocumentFactory.Create(newDocumentPK);
                            // The copy is attached to the new label, found by looking up the
                            // original label's key in newPrimaryKeys.
                            cheque.CopyObjects.Add(this.newPrimaryKeys[originial]);
                            cheque.CopyFilemanagerFormKey = (int)FilemanagerFormKey.filemanagerFormKeyVerarbeitungsprodukteZuLabels;
                            if (FK_Person.HasValue)
                            {
                                // Without a person, CopyPerson keeps whatever default CopyItem
                                // gives it.
                                cheque.CopyPerson = FK_Person.Value;
                            }
                            dapper.Transfer(ValnoVio.DocumentManagerBase.TransferArt.CopyDocument, document.Field<Guid>("PK_Document"), cheque, null, null, FilemanagerFormKey.filemanagerFormKeyVerarbeitungsprodukteZuLabels);
                        }
                        else
                        {
                            // Linked documents are not duplicated; the same document key is linked
                            // to the new label, and to the person when one is given.
                            this.AddDocumentGruppe(newDocumentPK, this.newPrimaryKeys[originial], FK_Person);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fügt Metainformationen in die Table VerarbeitungsproduktZuLabelsAssociation
        /// </summary>
        /// <param name="FK_Document"></param>
        /// <param name="FK_VerarbetingsProdukt"></param>
        /// <param name="FK_Person"></param>
        public void AddDocumentGruppe(Guid FK_Document, Guid FK_VerarbetingsProdukt, Guid? FK_Person = null)
        {
            // Builds a throwaway table with the DocumentGruppe columns and saves it in a single
            // Update call. It holds one row linking the document to the product key, plus a second
            // row linking it to the person when FK_Person is set.
            DataTable dataTableDocumentGruppe = new DataTable();
            dataTableDocumentGruppe.Columns.Add("PK_DocumentGruppe", typeof(Guid));
            dataTableDocumentGruppe.Columns.Add("FK_ObjektKey", typeof(Guid));
            dataTableDocumentGruppe.Columns.Add("FK_Objekt", typeof(Guid));
            dataTableDocumentGruppe.Columns.Add("FK_Document", typeof(Guid));
            dataTableDocumentGruppe.Columns.Add("Link", typeof(Boolean));
            dataTableDocumentGruppe.Columns.Add("Del", typeof(Boolean));
            dataTableDocumentGruppe.Columns.Add("Timestamp", typeof(DateTime));
            dataTableDocumentGruppe.Columns.Add("TimestampAnl", typeof(DateTime));

            DataRow rowDocGruppe = dataTableDocumentGruppe.NewRow();
            rowDocGruppe["PK_DocumentGruppe"] = Guid.NewGuid();
            // FK_ObjektKey and FK_Objekt receive the same key in both rows.
            rowDocGruppe["FK_ObjektKey"] = FK_VerarbetingsProdukt;
            rowDocGruppe["FK_Objekt"] = FK_VerarbetingsProdukt;
            rowDocGruppe["FK_Document"] = FK_Document;
            rowDocGruppe["TimeStampAnl"] = DateTime.Now;
            rowDocGruppe["TimeStamp"] = DateTime.Now;
            rowDocGruppe["Del"] = 0;
            // Link is set to 1 here, which is the value CopyLabelsToProduct treats as a link to
            // reuse rather than a document to copy.
            rowDocGruppe["Link"] = 1;
            dataTableDocumentGruppe.Rows.Add(rowDocGruppe);

            if (FK_Person.HasValue)
            {
                rowDocGruppe = dataTableDocumentGruppe.NewRow();
                rowDocGruppe["PK_DocumentGruppe"] = Guid.NewGuid();
                rowDocGruppe["FK_ObjektKey"] = FK_Person.Value;
                rowDocGruppe["FK_Objekt"] = FK_Person.Value;
                rowDocGruppe["FK_Document"] = FK_Document;
                rowDocGruppe["TimeStampAnl"] = DateTime.Now;
                rowDocGruppe["TimeStamp"] = DateTime.Now;
                rowDocGruppe["Del"] = 0;
                rowDocGruppe["Link"] = 1;
                dataTableDocumentGruppe.Rows.Add(rowDocGruppe);
            }


            IDataAccessLayerBase.IDataAccessObject objePersonLabels = this.getDataAccessObject("DocumentGruppe");
            objePersonLabels.Update(dataTableDocumentGruppe);

        }


        /// <summary>
        /// Does nothing; labels are read directly inside CopyLabelsToProduct.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
        }
    }
}
