/*
 * Creates pending person records, each under a freshly generated key and tied to an owning person,
 * and saves the table in a transaction. The type-based constructor picks which language set is
 * loaded: the examiner search for exam supervision, the trainer search otherwise.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib.ZertAuftrag
{
    public class PendingOrbisPerson : eCDataLib, IDataLib
    {

        public const string _PendingOrbisPerson = "PendingOrbisPerson";
        public const string _ZertTrainerSuche = "ZertTrainerSuche";
        public const string _ZertPrueferSuche = "ZertPrueferSuche";

        public ZertObjektTypen Typ { get; private set; }

        private static DataSet _dsMeta;

        public PendingOrbisPerson(ZertObjektTypen typ)
        {
            Typ = typ;
            // PruefungsAufsicht loads the examiner-search language set. Trainer and every other
            // type fall through to the trainer search.
            switch (Typ)
            {
                case ZertObjektTypen.PruefungsAufsicht:
                    AddLanguage(_ZertPrueferSuche);
                    break;
                case ZertObjektTypen.Trainer:
                default:
                    AddLanguage(_ZertTrainerSuche);
                    break;
            }
        }

        /// <summary>
        /// This constructor reuses an existing data set, and it sets neither Typ nor a language
        /// set.
        /// </summary>
        public PendingOrbisPerson(DataSet daten)
        {
            DsDaten = daten;
        }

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
            DataSet dsMeta = DsMeta = new DataSet();

        }

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {

        }

        #endregion


        public void Update()
        {
            // The save runs inside a transaction. Any failure rolls it back and rethrows.
            IDataAccessObject da = getDataAccessObject(_PendingOrbisPerson, true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables[_PendingOrbisPerson]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }

        public Guid NewPendingOrbisPerson(Guid fk_PersonOwner)
        {
            Guid newPending = Guid.NewGuid();
            // Loads the table with the new key as its parameter, then adds a row under that same
            // key. The key is returned so the caller can refer to the record before Update saves
            // it.
            DataTable dt = addDsTable(_PendingOrbisPerson, newPending.ToString());
            DataRow row = dt.NewRow();
            row["PK_PendingOrbisPerson"] = newPending;
            row["FK_PersonOwner"] = fk_PersonOwner;
            dt.Rows.Add(row);
            mergeMetadatenToDsDaten();
            return newPending;
        }
    }
}
