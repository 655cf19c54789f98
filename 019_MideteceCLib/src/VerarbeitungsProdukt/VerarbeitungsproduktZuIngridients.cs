/*
 * Copies the ingredient rows of one record to another, giving each copy a new comb Guid and the
 * new parent key. Each old key is recorded against its new key in newPrimaryKeys. When
 * copyDocuments is set, the documents of each source ingredient are carried over to its copy.
 * Non-link documents are copied through the document manager, while linked ones get new link rows
 * from AddDocumentGruppe, optionally for a person too.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.VerarbeitungsProdukt
{
    public class VerarbeitungsproduktZuIngridients : eCDataLib, IDataLib
    {

        /// <summary>
        /// Maps each source ingredient key to the key of its copy. The map is cleared at the start
        /// of each call, so it holds only the keys of the current copy.
        /// </summary>
        private Dictionary<Guid, Guid> newPrimaryKeys = new Dictionary<Guid, Guid>();

        public void CopyIngridientsToProduct(Guid PK_VerarbeitungsProduktZuVerarbeiter, Guid PK_VerarbeitungsProduktZuVerarbeiterNew, Guid? FK_Person = null, bool copyDocuments = false)
        {
            // One data access object both reads the source rows and inserts the copies.
            IDataAccessLayerBase.IDataAccessObject DAO = getDataAccessObject("VerarbeitungsproduktZuIngredients");
            DataTable data = DAO.GetDaten(PK_VerarbeitungsProduktZuVerarbeiter.ToString());
            newPrimaryKeys.Clear();

            // Clone copies only the schema, so the source rows stay unchanged and each copy is a
            // new Added row.
            DataTable newData = data.Clone();
            foreach (DataRow row in data.Rows)
            {
                DataRow newRow = newData.NewRow();
                // All values are copied first, then the key and the parent key are overwritten.
                newRow.ItemArray = (object[])row.ItemArray.Clone();
                Guid newId = Core.GuidEx.NewCombGuid();
                // Dictionary.Add throws on a repeated source key, so each source key must be
                // unique.
                newPrimaryKeys.Add(row.Field<Guid>("PK_VerarbeitungsproduktZuIngredients"), newId);
                newRow["PK_VerarbeitungsproduktZuIngredients"] = newId;
                newRow["FK_VerarbeitungproduktZuVerarbeiter"] = PK_VerarbeitungsProduktZuVerarbeiterNew;
                newData.Rows.Add(newRow);
            }
            // The copy runs without a transaction. Document copying starts only after the rows are
            // written.
            DAO.Update(newData);

            if (copyDocuments == true)
            {

                SourceSafer ss = new SourceSafer();
                ValnoVio.DocumentManager.DocumentManager dm = new ValnoVio.DocumentManager.DocumentManager();

                foreach (Guid pkIngridients in newPrimaryKeys.Keys)
                {
                    // Documents are looked up by the source ingredient key, while copies and links
                    // point to the new key from the map.
                    ss.GetDaten(null, null, null, null, null, null, null, null, null, pkIngridients.ToString(), null, null,
                     false,
                     null,
                     null,
                     null,
                     null,
                     null,
                     (DocumentManagerBase.FilemanagerFormKey)127,
                     false,
                     false,
                     null,
                     null,
                     null);

                    foreach (DataRow dr in ss.DtSourceSaferFiles.Rows)
                    {
                        Guid refDoc = dr.Field<Guid>("PK_Document");
                        // Link must be a non-null int. A value other than 1 copies the document
                        // itself, and 1 only adds link rows to the same document.
                        if (dr.Field<int>("Link") != 1)
                        {
                            Guid copyId = Guid.NewGuid();
                            ValnoVio.DocumentManagerBase.CopyItem ci = new ValnoVio.DocumentManagerBase.CopyItem(copyId);
                            ValnoVio.DocumentManagerBase.Document doc = ValnoVio.DocumentManager.DocumentFactory.Create(refDoc, unchecked((DocumentManagerBase.FilemanagerFormKey)(-1)));

                            // The new ingredient key is the target object. The same form key value
                            // is used for lookup, copy item and transfer.
                            ci.CopyObjects.Add(newPrimaryKeys[pkIngridients]);
                            ci.CopyFilemanagerFormKey = 127;
                            if (FK_Person.HasValue)
                            {
                                ci.CopyPerson = FK_Person.Value;
                            }
                            dm.Transfer(ValnoVio.DocumentManagerBase.TransferArt.Copy
                                , dr.Field<Guid>("PK_Document")
                                , ci
                                , null
                                , null
                                , (DocumentManagerBase.FilemanagerFormKey)127);
                        }
                        else
                        {
                            AddDocumentGruppe(refDoc, newPrimaryKeys[pkIngridients], FK_Person);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a table with one link row for the object key, plus a second one for the person
        /// when one is given. Both rows use the same value for FK_ObjektKey and FK_Objekt and are
        /// written together in a single update.
        /// </summary>
        public void AddDocumentGruppe(System.Guid FK_Document, System.Guid FK_VerarbetingsProdukt, System.Guid? FK_Person = null)
        {
            DataTable table = new DataTable();
            table.Columns.Add("PK_DocumentGruppe", typeof(Guid));
            table.Columns.Add("FK_ObjektKey", typeof(Guid));
            table.Columns.Add("FK_Objekt", typeof(Guid));
            table.Columns.Add("FK_Document", typeof(Guid));
            table.Columns.Add("Link", typeof(bool));
            table.Columns.Add("Del", typeof(bool));
            table.Columns.Add("Timestamp", typeof(DateTime));
            table.Columns.Add("TimestampAnl", typeof(DateTime));
            DataRow newRow = table.NewRow();
            newRow["PK_DocumentGruppe"] = Guid.NewGuid();
            newRow["FK_ObjektKey"] = FK_VerarbetingsProdukt;
            newRow["FK_Objekt"] = FK_VerarbetingsProdukt;
            newRow["FK_Document"] = FK_Document;
            // DataRow falls back to a case-insensitive column name match, so these names reach the
            // Timestamp columns.
            newRow["TimeStampAnl"] = DateTime.Now;
            newRow["TimeStamp"] = DateTime.Now;
            newRow["Del"] = 0;
            newRow["Link"] = 1;
            table.Rows.Add(newRow);

            if (FK_Person.HasValue)
            {
                newRow = table.NewRow();
                newRow["PK_DocumentGruppe"] = Guid.NewGuid();
                newRow["FK_ObjektKey"] = FK_Person.Value;
                newRow["FK_Objekt"] = FK_Person.Value;
                newRow["FK_Document"] = FK_Document;
                newRow["TimeStampAnl"] = DateTime.Now;
                newRow["TimeStamp"] = DateTime.Now;
                newRow["Del"] = 0;
                newRow["Link"] = 1;
                table.Rows.Add(newRow);
            }
            IDataAccessObject DAO = getDataAccessObject("DocumentGruppe");
            DAO.Update(table);
        }



        #region not implemented

        public void GetDaten(string[] param)
        {
            throw new NotImplementedException();
        }

        public void Update()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
