using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Wizard;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Data layer for a person's QS standard certifications and their history; it also takes part
    /// in the wizard, where saving calls the parameterless Update.
    /// </summary>
    public class QSStandards : eCDataLib, IDataLib, IWizardLogik
    {
        public const string _QSStandard = "QSStandard";
        public const string _QSStandards = "QSStandards";
        public const string _QSStandardsHistory = "QSStandardsHistory";

        /// <summary>
        /// Static, so every instance shares the same metadata set, and GetMetaDaten replaces it for
        /// all of them.
        /// </summary>
        private static DataSet _dsMeta;
        public DataTable DtQsStandards => DsDaten.Tables[_QSStandards];

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public QSStandards() { }

        /// <summary>
        /// Konstruktor mit Dataset als Parameter.
        /// Wird aus dem Service aufgerufen.
        /// </summary>
        /// <param name="daten">Daten aus der Datenbank.</param>
        public QSStandards(DataSet daten) : this() => this.Daten = daten;


        /// <summary>
        /// das Meta-Daten Dataset
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        /// <summary>
        /// Holt die Meta Daten
        /// </summary>
        public override void GetMetaDaten()
        {
            // The new set is assigned to DsMeta first, so the lookup tables added next land in the
            // shared metadata.
            DataSet dsTmp = this.DsMeta = new DataSet();
            dsTmp.Tables.Add(GetHilfsDaten("ExterneKontrollstelle", StDeletedRow.Show));
            dsTmp.Tables.Add(GetHilfsDaten("Systemfilekategorien", StDeletedRow.Show));
        }


        /// <summary>
        /// Liefert alle Daten für das Weblayer.
        /// </summary>
        /// <param name="param"></param>
        void IDataLib.GetDaten(string[] param)
        {
        }


        /// <summary>
        /// Alle QS-Standards aus der Datenbank holen. 
        /// </summary>
        /// <param name="fk_Person"></param>
        public void GetDaten(Guid fk_Person) => GetDaten(fk_Person, Guid.Empty);

        /// <summary>
        /// An empty pk_QSStandards is still passed on to the procedure as the all-zero Guid string.
        /// </summary>
        public void GetDaten(Guid fk_Person, Guid pk_QSStandards)
        {
            // Constraints stay off while rows and metadata are merged, so partial loads don't
            // throw; turning them back on validates the combined set and throws if it is
            // inconsistent.
            DsDaten.EnforceConstraints = false;

            // für Webapplikationen spezifische Prozedur
            if(IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                addDsTable(_QSStandards, _QSStandards, true, fk_Person.ToString(), pk_QSStandards.ToString());
            else
                addDsTable(_QSStandards, _QSStandard, true, fk_Person.ToString(), pk_QSStandards.ToString());
           
            mergeMetadatenToDsDaten();
            DsDaten.EnforceConstraints = true;
        }

        /// <summary>
        /// History eines QS-Standards aus der Datenbank holen. 
        /// </summary>
        /// <param name="idQSStandards"></param>
        public void GetHistoryDaten(Guid idQSStandards)
        {
            addDsTable(_QSStandardsHistory, _QSStandardsHistory, true, idQSStandards.ToString());
        }


        /// <summary>
        /// Datenbankupdate anstossen.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Zertifizierung der ausgewählten Zeile setzen bzw. löschen.
        /// </summary>
        public void update(Guid pk, bool del)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(_QSStandards, true);

                BeginnTran();

                string tablename = _QSStandards;
                // The table name here must match the one GetDaten used: client apps read the table
                // named QSStandard, the others QSStandards.
                if (IDataAccessLayerBase.ApplicationSettings.IsClientApp) tablename = _QSStandard;

                // Find needs a primary key on the table, and it returns null for an unknown pk, so
                // the next line throws and the transaction is rolled back.
                DataRow r = DsDaten.Tables[tablename].Rows.Find(pk);
                r["Zertifiziert"] = !del;
                // Removing a certification also clears its remark, validity date and inspection
                // body, so no stale details remain on an uncertified row.
                if (del)
                {
                    r["Anmerkung"] = DBNull.Value;
                    r["ZertifikatGueltigBis"] = DBNull.Value;
                    r["FK_STExtKontrollstelle"] = DBNull.Value;
                }

                da.Update(DsDaten.Tables[tablename]);

                CommitTran();
            }
            catch (Exception exc)
            {
                RollBackTran();
                // Rethrowing with throw exc resets the stack trace to this method.
                throw exc;
            }
        }
        void IWizardLogik.LoadData(Guid pk_Wizard, Guid fk_Objekt)
        {            
        }

        bool IWizardLogik.SaveData(WizardItem item)
        {
            Update();
            return true;
        }
    }
}
