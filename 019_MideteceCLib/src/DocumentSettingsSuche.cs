/*
 * Serves a document search. GetMetaDaten builds a document type lookup headed by a placeholder
 * row. GetDaten loads the search table for the given parameters into DsDaten together with the
 * metadata. Update writes the first table of DsDaten back inside a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
    public class DocumentSettingsSuche : eCDataLib, IDataLib
    {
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

        public DocumentSettingsSuche()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsmeta = DsMeta;
            try
            {
                dsmeta.Tables.Add(GetDocumentArt("hilDocumentArt"));
                
                // The placeholder row, with PK_ST and Code set to 0 and the text "---", requires
                // the document type table to have those three columns, or the indexers throw
                // ArgumentException. InsertAt 0 places it before the loaded types in row order.
                DataRow dr = dsmeta.Tables["hilDocumentArt"].NewRow();
                dr["PK_ST"] = 0;
                dr["Code"] = 0;
                dr["Bezeichnung"] = "---";

                dsmeta.Tables["hilDocumentArt"].Rows.InsertAt(dr, 0);
                
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("DocumentSettingsSuche");

                ds.Tables.Add(dao.GetDaten(param));                
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception e)
            {
                throw e;
            }
        }


        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("DocumentSettingsSuche", true);
            try
            {
                BeginnTran();
                // After GetDaten on a set without tables, index 0 is the DocumentSettingsSuche
                // table.
                dao.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        private DataTable GetDocumentArt(string tblName)
        {
            DataTable hilDocumentArt = new DataTable(tblName);

            // Reads all document types with an empty parameter list and renames the result to the
            // requested table name.
            IDataAccessObject dao = getDataAccessObject("DocumentArt");

            hilDocumentArt = dao.GetDaten(new string[] { });
            hilDocumentArt.TableName = tblName;

            return hilDocumentArt;

        }

    }
}
