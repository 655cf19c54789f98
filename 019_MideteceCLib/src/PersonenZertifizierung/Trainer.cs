/*
 * Loads the link rows between a person and an institute, reading trainer links or exam-supervisor
 * links depending on the Typ fixed at construction. GetDaten picks the table name from Typ,
 * fetches through addDsTable under the trainer access key, passing the id and the numeric type,
 * and then merges metadata into DsDaten. DtZertTrainerZuTrainingsInstitut repeats the same choice
 * of table name to return the loaded table. Metadata is an empty DataSet held in a static field
 * shared by all instances.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.ZertAuftrag;
using IDataAccessLayerBase;

namespace Midetec.eCLib.PersonenZertifizierung
{
    public class Trainer : eCDataLib, IDataLib
    {
        /// <summary>
        /// These constants serve both as the data access key and as the DsDaten table name,
        /// depending on where they are used.
        /// </summary>
        public const string _ZertTrainerZuTrainingsInstitut = "ZertTrainerZuTrainingsInstitut";
        public const string _PrueferZuPruefungsInstitut = "PrueferZuPruefungsInstitut";
        
        private static DataSet _dsMeta;
        public Trainer(ZertObjektTypen typ) :
            base()
        {
            Typ = typ;
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DataSet dsMetaDaten = DsMeta = new DataSet();
        }


        public ZertObjektTypen Typ { get; private set; }

        public DataTable DtZertTrainerZuTrainingsInstitut
        {
            get {
                string table;
                // Only PruefungsAufsicht selects the supervisor table. Trainer and every other
                // type value fall through to the trainer table name.
                switch (Typ)
                {
                    case ZertObjektTypen.PruefungsAufsicht:
                        table = _PrueferZuPruefungsInstitut;
                        break;
                    case ZertObjektTypen.Trainer:
                    default:
                        table = _ZertTrainerZuTrainingsInstitut;
                        break;
                }
                // The DataTableCollection indexer returns null when no table with that name is in
                // DsDaten, for example before GetDaten has run.
                return DsDaten.Tables[table]; 
            }
        }

        /// <summary>
        /// The interface version does nothing. Data is loaded only through the Guid overload below.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }
        public void GetDaten(Guid fk_ZertTrainerZuTrainingsInstitut)
        {
            string table;
            switch (Typ)
            {
                case ZertObjektTypen.PruefungsAufsicht:
                    table = _PrueferZuPruefungsInstitut;break;
                case ZertObjektTypen.Trainer:
                default:
                    table = _ZertTrainerZuTrainingsInstitut;
                    break;
            }

            // The access key is always the trainer constant while the table name varies with Typ.
            // The second parameter is Typ cast to int and written as a string.
            DataTable dt = addDsTable(_ZertTrainerZuTrainingsInstitut, table, true, fk_ZertTrainerZuTrainingsInstitut.ToString(), ((int)Typ).ToString());
            mergeMetadatenToDsDaten();

        }

        public void Update()
        {
        }

    }
}
