/*
 * Loads a control-order file record with its file-type rows, creating the top record when none
 * exists, and saves both tables in one transaction. Lookup tables are built into a metadata set
 * held in a static field, so all instances share it. The StZuStFilter table from that set feeds a
 * per-instance cache that maps each grouping key to its file-type keys. GetDaten must run before
 * Update, since Update writes the tables GetDaten adds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KontrollAuftragFile:eCDataLib,IDataLib
    {
        #region Methoden und Properties
        public const string STR_KontrollAuftragFile = "KontrollAuftragFile";
        public const string STR_KontrollAuftragFileType = "KontrollAuftragFileType";
        /// <summary>
        /// Static, so metadata loaded by one instance serves every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;

        public KontrollAuftragFile()
            :base()
        {
        }

      
        #region eCLib Basis
        protected override DataSet _DsMeta
        {
            get { return  _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DataSet ds = new DataSet();
            DsMeta = ds;
            ds.Tables.Add(this.GetHilfsDatenLeer("Systemfilekategorien", eCDataLib.StDeletedRow.Show));
            //Beguetachtungszeitraum
            ds.Tables.Add(this.GetHilfsDatenLeer("EinheitGueltigkeitZertifikat", eCDataLib.StDeletedRow.Show));
            //DocumentWebStatus
            ds.Tables.Add(this.GetHilfsDatenLeer("DocumentWebStatus", eCDataLib.StDeletedRow.Show));
            //FiletypeGrouping
            ds.Tables.Add(this.GetHilfsDatenLeer("FiletypeGrouping", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(this.getDataAccessObject("DocumentVorlagen").GetDaten());
            ds.Tables["DocumentVorlagen"].DefaultView.Sort = "DocumentName";

            ds.Tables.Add(this.getDataAccessObject("WorkflowSchritt").GetDaten(new string[] { "770A1D19-3C89-4C92-BECD-072AB9B5599D" }));
            // A nothing-selected row is added, and the view filter then shows only rows keyed by
            // the fixed step or by Guid.Empty.
            this.InsertRowForNothingSelected(ds.Tables["WorkflowSchritt"]);
            ds.Tables["WorkflowSchritt"].DefaultView.RowFilter = String.Format("PK_WorkflowSchritt = 'F1F5F31F-A218-49FB-95B5-F7F6C141B74F' or PK_WorkflowSchritt =  '{0}'", Guid.Empty);

            ds.Tables.Add(this.getDataAccessObject("StZuStFilter").GetDaten(new string[] { "94" }));
        }

        public DataTable DtStZuStFilter { get { return DsMetaDaten.Tables["StZuStFilter"]; } }

        /// <summary>
        /// Built on the first GetFileTypesPerGrouping call and never rebuilt, so later changes to
        /// the StZuStFilter table do not reach it.
        /// </summary>
        private System.Collections.Generic.Dictionary<int,List<int>> dictStZuStFilter;
        public List<int> GetFileTypesPerGrouping(int fk_Grouping)
        {
            if (dictStZuStFilter == null)
            {
                System.Collections.Generic.Dictionary<int, List<int>> d = new System.Collections.Generic.Dictionary<int, List<int>>();
                DataRow[] drArr = this.DtStZuStFilter.Select();
                for (int i = 0; i < drArr.Length; i++)
                {
                    int FK_Grouping, FK_ST;
                    FK_Grouping = drArr[i].FieldI<int>("FK_Grouping", 0);
                    FK_ST = drArr[i].FieldI<int>("FK_ST", 0);
                    // Both keys are read with default 0, so rows without a usable value are
                    // skipped, as are negative keys. A type already listed for a grouping is not
                    // added twice. For rows (3,7), (3,7), (3,9) the entry for grouping 3 is [7,
                    // 9].
                    if (FK_Grouping > 0 && FK_ST > 0)
                    {
                        List<int> li=new List<int>();
                        if (d.ContainsKey(FK_Grouping))
                        {
                            li = d[FK_Grouping];
                        }
                        else
                        {
                            d[FK_Grouping] = li = new List<int>();
                        }
                        if (!li.Contains(FK_ST)) li.Add(FK_ST);
                    }
                }
                this.dictStZuStFilter = d;
            }
            // The cached list itself is returned, not a copy, and an unknown grouping yields a new
            // empty list.
            if (this.dictStZuStFilter.ContainsKey(fk_Grouping))
                return this.dictStZuStFilter[fk_Grouping];
            else
                return new List<int>(0);
        }
        #endregion

        #region Web 
        public void GetDaten(string[] param)
        {
 
        }
        public void GetDaten()
        {
            DataTable dtTopFile = this.addDsTable(STR_KontrollAuftragFile, STR_KontrollAuftragFile, true);
            DataTable dtStFile = this.addDsTable(STR_KontrollAuftragFileType, STR_KontrollAuftragFileType, true);
            RegisterAutoSetPK(dtStFile);
            // Makes sure a top record exists, so that row 0 read below is present. A new one gets
            // a fresh key, an empty workflow step and CheckOutOffline false.
            if (dtTopFile.Rows.Count == 0)
            {
                DataRow newRow = dtTopFile.NewRow();
                newRow["PK_KontrollauftragFile"] = GuidEx.NewCombGuid();
                newRow["FK_WorkflowSchritt"] = Guid.Empty;
                newRow["CheckOutOffline"] = false;//CheckOutOffline should not be NULL--in webtop-aufloesung may be NULL!!
                dtTopFile.Rows.Add(newRow);
            }
            // New file-type rows default to the first top record's key, which attaches them to it,
            // and their three lookup keys default to 0.
            dtStFile.Columns["FK_KontrollauftragFile"].DefaultValue = dtTopFile.Rows[0]["PK_KontrollauftragFile"];
            dtStFile.Columns["FK_SystemFileArt"].DefaultValue = 0;
            dtStFile.Columns["FK_Perioden"].DefaultValue = 0;
            dtStFile.Columns["FK_FileTypeGrouping"].DefaultValue = 0;
        }


        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(STR_KontrollAuftragFile, true);
            IDataAccessLayerBase.IDataAccessObject daoST = getDataAccessObject(STR_KontrollAuftragFileType, true);
            try
            {
                // The top record is written before the file-type rows that point to it, both in
                // one transaction. Any failure rolls back both and throws again.
                BeginnTran();
                dao.Update(this.DsDaten.Tables[STR_KontrollAuftragFile]);
                daoST.Update(this.DsDaten.Tables[STR_KontrollAuftragFileType]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
