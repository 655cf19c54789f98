/*
 * Loads the transaction certificate overview and saves flag changes on its rows. GetMetaDaten
 * builds combo sources (template languages, KDLs, seller and buyer countries) in a metadata set
 * that all instances share. GetDaten loads the overview table, plus an amount table when Modus is
 * "ARM". FinishTCDruck and DeleteTCDruck find a row by key, set flags and call Update, which
 * writes the whole overview table in one transaction.
 */
using Midetec.Core;
using Midetec.DataServices;
using DataRow = System.Data.DataRow;
using System;
using System.Data;
using System.Windows.Forms;

namespace Midetec.eCLib.Zertifikate
{
    public class TransactionCertificateOverview : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;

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

        public enum Documentart { Document = 0, WebDocument = 1, DuplicateDoc = 2 }
        public enum ModifyArt { Deaktivieren = 0, DeleteDefinitiv = 1, Reactivate = 2 }
        public string Modus { get; set; }

        /// <summary>
        /// Modus must be set before GetDaten, which checks it for "ARM"; null means the default
        /// mode.
        /// </summary>
        public bool IsDefault
        {
            get { return (Modus == null); }
        }

        public bool IsARMCertificate
        {
            get { return (Modus == "ARM"); }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            try
            {
                ds.Tables.Add(GetSprache("VorlageSprache"));
                InsertRowForNothingSelected(ds.Tables["hilVorlageSprache"]);
                ds.Tables.Add(GetAlleKonZertDienstleistungen("Konzertdienstleistungen", true, false, true, true));
                ds.Tables.Add(GetAlleLaender("LaenderSeller", true));
                ds.Tables.Add(GetAlleLaender("LaenderBuyer", true));
            }
            catch (Exception ex)
            {
                throw ex;
            }




        }

        public void GetDaten(string[] param)
        {
            addDsTable("TransactionCertificateOverview", param);
            // In ARM mode a second table is loaded with no parameters.
            if (this.Modus == "ARM") addDsTable("TransactionCertificateAmountOverview");
        }

        public void Update()
        {
            try
            {
                this.BeginnTran();
                IDataAccessLayerBase.IDataAccessObject oIDA = getDataAccessObject("TransactionCertificateOverview", true);
                oIDA.Update(DsDaten.Tables["TransactionCertificateOverview"]);
                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }


        public void FinishTCDruck(Guid pk)
        {
            DataRow dr = this.DsDaten.Tables["TransactionCertificateOverview"].Rows.Find(pk);
            // An unknown key returns silently, and nothing is saved.
            if (dr == null) return;
            dr["Finish"] = true;
            
            // Update writes every pending change in the overview table, not just this row.
            this.Update();
        }

        public void DeleteTCDruck(Guid PK, ModifyArt delart)
        {
            DataRow dr = this.DsDaten.Tables["TransactionCertificateOverview"].Rows.Find(PK);
            if (dr == null) return;
            // Reactivate clears Del, and both other modes set it. DeleteDefinitiv also sets
            // IsDeleted; Reactivate leaves IsDeleted unchanged.
            dr["Del"] = (delart == ModifyArt.Reactivate) ? false:true;
            if (delart == ModifyArt.DeleteDefinitiv) dr["IsDeleted"] = true;

            this.Update();
        }

    }
}
