/*
 * Backs an order search: GetDaten loads "AZAuftragSuche" rows into DsDaten with the caller's
 * parameters. GetMetaDaten replaces the metadata with a new set holding the table that
 * GetHilfsDatenLeer returns for "Auftragsstatus" with StDeletedRow.Show. Update begins and commits
 * a transaction without writing any table.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class AZAuftragSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public AZAuftragSuche()
        {
        }

        /// <summary>
        /// Static, so the metadata set is shared by every instance of this class.
        /// </summary>
        static DataSet _dsMeta;
        /// <summary>
        /// Metadaten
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

        #region Methoden

        /// <summary>
        /// Metadaten holen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dMeta = DsMeta;

            try
            {
                DataTable hilduration;
              
                #region Mappingvorschriften

                // Added under its own table name so lookups can find it in the metadata set.
                hilduration = this.GetHilfsDatenLeer("Auftragsstatus", eCDataLib.StDeletedRow.Show);
                dMeta.Tables.Add(hilduration);
                

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Daten holen
        /// </summary>
        public void GetDaten(string[] param)
        {
            try
            {
                this.addDsTable("AZAuftragSuche", param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updaten
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion

    }
}
