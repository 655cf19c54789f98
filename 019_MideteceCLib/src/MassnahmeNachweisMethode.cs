/*
 * Loads the table named by NachweisMethode, either by two keys and a control mode or by a raw
 * parameter array. It merges the empty metadata set in and saves that table in a transaction.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System.Data;

    public class MassnahmeNachweisMethode : eCDataLib ,IDataLib
    {
        private static DataSet _dsMeta;

        /// <summary>
        /// This constant is both the data access object key and the DsDaten table name, so the two
        /// must match.
        /// </summary>
        public const string NachweisMethode = "KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod";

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

        public override void GetMetaDaten()
        {
            DataSet _dsMeta = DsMeta = new DataSet();
        }

        public MassnahmeNachweisMethode() : base()
        {
        }

        public System.Data.DataSet GetDaten(string fk_KontrolleCheckListeZuAbweichungMassnahme, string fk_CheckListeZuAbweichungMassnahme, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum modus)
        {
            // The mode is passed as its integer value in text form, so a member whose value is 2
            // is sent as "2".
            addDsTable(NachweisMethode, fk_KontrolleCheckListeZuAbweichungMassnahme, fk_CheckListeZuAbweichungMassnahme, ((int)modus).ToString());
            mergeMetadatenToDsDaten();
            // Returns DsDaten, the same set that Update writes from.
            return DsDaten;
        }
        public void GetDaten(string[] param)
        {
            addDsTable(NachweisMethode, param);
            mergeMetadatenToDsDaten();        
        }

        public void Update()
        {
            var daoNachweisMethode = getDataAccessObject(NachweisMethode, true);
            
            try
            {
                BeginnTran();

                daoNachweisMethode.Update(DsDaten.Tables[NachweisMethode]);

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
