/*
 * Keeps the KontrollAuftragsChecksCustom table in DsDaten: GetDaten loads it, Update writes its
 * changes inside a transaction, and ResetData sets Aktiv to false on every row, saves, and
 * reloads. The metadata set stays empty.
 */
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;

using BusinessLayerBase;
using DataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class KontrollAuftragsChecksCustom : eCDataLib, IDataLib
    {


        #region Tabellenvariablen
        public const string _KontrollAuftragsChecksCustom = "KontrollAuftragsChecksCustom";
        #endregion

        #region Membervariablen
        #region _DsMeta-Slot
        /// <summary>
        /// Static: one metadata set for all instances.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        #endregion
        #endregion



        #region virtuelle Überschreibungen
        public override void GetMetaDaten()
        {
            var ds = this.DsMeta = new DataSet();
        }

        public DataTable DtKontrollAuftragsChecksCustom
        {
            get { return DsDaten.Tables[_KontrollAuftragsChecksCustom]; }
        }

        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        #region Lese-Methoden
        public void GetDaten()
        {
            var dt = addDsTable(_KontrollAuftragsChecksCustom);
        }
        #endregion


        public void ResetData()
        {
            DataTable dt = this.DtKontrollAuftragsChecksCustom;
            foreach (DataRow dr in dt.Select())
            {
                dr.SetFieldI("Aktiv", false, true);
            }
            // Saving before reloading means the reload returns the rows as just written.
            Update();
            GetDaten();
        }


        #region Schreib-Methoden
        /// <summary>schreibt den DsDatenFin (DataSet mit der Tabelle der gelesenen Daten) in die DB</summary>
        public void Update()
        {
            var objKontrollAuftragsChecksCustom = getDataAccessObject(_KontrollAuftragsChecksCustom, true);

            try
            {
                BeginnTran();
                objKontrollAuftragsChecksCustom.Update(DtKontrollAuftragsChecksCustom);
                CommitTran();
            }
            catch
            {
                // Any failure rolls the transaction back and rethrows the original exception with
                // its stack trace.
                RollBackTran();
                throw;
            }
        }
        #endregion



    }


}
