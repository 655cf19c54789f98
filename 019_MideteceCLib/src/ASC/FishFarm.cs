using System;
using System.Data;
using Midetec.Core;
using IDataAccessLayerBase;

namespace Midetec.eCLib.ASC
{
    public class FishFarm : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Constructor
        #endregion

        /// <summary>
        /// These fields are static and can be changed, so assigning to them changes the table names
        /// for every instance.
        /// </summary>
        public static string DATATABLENAME = "FishFarm";
        public static string DATATABLENAMESPECIES = "ASCSpeciesToFarm";

        #region PublicProperty
        public Guid PK_CurrentRow = new Guid();

        /// <summary>
        /// Unlike the other classes, this is a per-instance auto-property, so each FishFarm keeps
        /// its own metadata.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get;
            set;
        }

        #endregion

        #region Methods
        #region PublicMethods
        /// <summary>
        /// Metadaten für Formularanlage bereit stellen
        /// </summary>
        /// <remarks>Datenanalyse, Formular-ID als Integer, DA-Methode zum Laden der Daten, Übergabeparameter und Bezeichnung des erzeugten DataSets als string[] im Aufruf</remarks>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            #region "ASCInfo"
            #region "Filter-Dropdown"
            IDataAccessObject dao;
            dao = getDataAccessObject("KulturStammSuche");
            // The search gets two null values and three "0" values. These are passed through to
            // KulturStammSuche unchanged.
            DataTable dt = dao.GetDaten(new string[] { null, null, "0", "0", "0" });

            dsMeta.Tables.Add(dt);

            #endregion
            #endregion
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="param">PK_Person als new string[]{Guid.ToString()}</param>
        public void GetDaten(string[] param)
        {
            // Anything other than exactly one valid Guid string is ignored without loading data.
            if (param.Length == 1 && CompareEx.IsGuid(param[0]))
                GetDaten(new Guid(param[0]));
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="fkPerson">FK_Person als Guid</param>
        public void GetDaten(Guid fkPerson)
        {
            FillDaten(DATATABLENAMESPECIES, fkPerson);
            // New species rows default to the given person, so rows added later belong to that
            // farm.
            Daten.Tables[DATATABLENAMESPECIES].Columns["FK_Person"].DefaultValue = fkPerson;

            // Metadata is merged last so the species table and its lookup table are in one set.
            Daten.Merge(MetaDaten);
        }

        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update()
        {
            // The access object is fetched outside the transaction, so only the update itself is
            // rolled back on failure.
            IDataAccessObject dao = getDataAccessObject(DATATABLENAMESPECIES, true);
            try
            {
                BeginnTran();

                dao.Update(Daten.Tables[DATATABLENAMESPECIES]);

                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }

        }
        #endregion
        #endregion
    }
}
