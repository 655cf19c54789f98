/*
 * Collects links between documents and an object in an in-memory DocumentGruppe table and saves
 * them in one transaction; it also runs two document operations directly through a stored
 * procedure and a data access object. Init creates the table, so it must run before
 * AddDocumentGruppeFromTable or Update, which both use it. Each added row gets a new key, the
 * given object, object key and link flag, and the current time in both timestamps.
 */
using System;
using Midetec.Core;
using System.Data;
using System.Security;

namespace Midetec.eCLib
{
    public class SourceSaferFileLinker: eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public void GetDaten(string[] param)
        {
        }
        DataTable DT_DocumentGruppe { get; set; }

        private readonly SourceSafer sourceSafer = new SourceSafer();


        public void Init()
        {
            DT_DocumentGruppe=new DataTable();
            DT_DocumentGruppe.Columns.Add("PK_DocumentGruppe", typeof(Guid));
            DT_DocumentGruppe.Columns.Add("FK_ObjektKey", typeof(Guid));
            DT_DocumentGruppe.Columns.Add("FK_Objekt", typeof(Guid));
            DT_DocumentGruppe.Columns.Add("FK_Document", typeof(Guid));
            DT_DocumentGruppe.Columns.Add("Link", typeof(bool));
            DT_DocumentGruppe.Columns.Add("Del", typeof(bool));
            DT_DocumentGruppe.Columns.Add("Timestamp", typeof(DateTime));
            DT_DocumentGruppe.Columns.Add("TimestampAnl", typeof(DateTime));
            DsDaten.Tables.Add(DT_DocumentGruppe);
        }

        private void AddDocumentGruppe(Guid FK_Document, Guid FK_Objekt, Guid FK_ObjektKey, bool isLink)
        {
            DataRow row;
            row = DT_DocumentGruppe.NewRow();
            row["PK_DocumentGruppe"] = Guid.NewGuid();
            row["FK_ObjektKey"] = FK_ObjektKey;
            row["FK_Objekt"] = FK_Objekt;
            row["FK_Document"] = FK_Document;
            row["Link"] = isLink;
            row["TimestampAnl"] = DateTime.Now;
            row["Timestamp"] = DateTime.Now;
            row["Del"] = 0;
            DT_DocumentGruppe.Rows.Add(row);
        }

        public void AddDocumentGruppeFromTable(DataTable dtFiles, string FK_DocumentColumn, Guid FK_Objekt, Guid FK_ObjektKey, bool isLink)
        {
            // dtFiles must hold a Guid in FK_DocumentColumn in every row; one DocumentGruppe row
            // is added per file row, all for the same object and key.
            foreach(DataRow row in dtFiles.Rows)
            {
                AddDocumentGruppe((Guid)row[FK_DocumentColumn], FK_Objekt, FK_ObjektKey, isLink);
            }
        }

        public void UpdatePostausgangDokumente(Guid PK_Postausgang)
        {            
            // Passes the Postausgang key and the key of the current user taken from the business
            // ticket.
            ExecuteProcedurNonQuery("eCert_PostausgangDokumenteReorg@Upd",
                new IDataAccessLayerBase.ProzedurParameter[]
                {
                    new IDataAccessLayerBase.ProzedurParameter("@PK_Postausgang", PK_Postausgang),
                    new IDataAccessLayerBase.ProzedurParameter("@FK_User", BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_User)
                }, 300);
        }

        public void ClearLinkedDocuments(Guid FK_Vorlagen, Guid FK_Objekt)
        {
            var dao = getDataAccessObject("DocumentObjectClear");

            var dt = new DataTable();
            dt.Columns.Add("FK_Vorlagen", typeof(Guid));
            dt.Columns.Add("FK_Objekt", typeof(Guid));
            // SetAdded after loading marks the row Added, so the DocumentObjectClear data access
            // object handles it as an insert that carries the two keys.
            dt.LoadDataRow(new object[] { FK_Vorlagen, FK_Objekt }, true).SetAdded();
            dao.Update(dt);
        }

        public
        void Update()
        {
            var daoGroup = getDataAccessObject("DocumentGruppe", true);

            try
            {
                // The save runs in a transaction; on any failure it is rolled back and the
                // exception is thrown again.
                BeginnTran();

                daoGroup.Update(DT_DocumentGruppe);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
