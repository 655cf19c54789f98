/*
 * Loads, extends and saves the per-person ignore list of sub-form validations. GetDaten merges the
 * ignore-list rows into DsDaten, AddToIgnoreList appends new rows to that same table in memory,
 * and Update writes the table back inside one transaction, so GetDaten has to run before the other
 * two.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib.PersonSubForm
{
    public class PersonSubFormValidierung : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public List<PersonValidationResult> Result { get; private set; }
        public PersonSubFormValidierung()
            : base()
        {
            this.Result = new List<PersonValidationResult>();
        }

        //Abfrage der Metadaten
        private static DataSet _dsMeta;
        public const string STR_PersonSubFormValidierung = "PersonValidierung";

        /// <summary>
        /// aktuelle Metadaten mit _DsMeta abgleichen und bei Änderungen verarbeiten. <br/>
        /// z.B. Fehlende Inhaltstabelle in _DsMeta anlegen.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get
            {
                // Backed by a static field, so the meta DataSet stored here is shared by every
                // instance of this class.
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Abfrage der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public DataTable DtPersonSubFormValidierung
        {
            get
            {
                return DsDaten.Tables[STR_PersonSubFormValidierung];
            }
        }

        /// <summary>
        /// Merges the ignore-list rows for the given parameters into DsDaten, then the class's meta
        /// tables; AddToIgnoreList and Update work on the table added here.
        /// </summary>
        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PersonSubFormValidierungZuPersonIgnoreList");
            DsDaten.Merge(dao.GetDaten(param));
            this.mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            try
            {
                BeginnTran();
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PersonSubFormValidierungZuPersonIgnoreList", true);
                dao.Update(DsDaten.Tables["PersonSubFormValidierungZuPersonIgnoreList"]);
                CommitTran();
            }
            catch(Exception)
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Adds one row per dictionary entry, each with a fresh primary key: the key becomes
        /// ValidierungText and the value FK_PersonSubFormValidierung. Rows stay in memory until
        /// Update runs. An empty dictionary adds nothing. Existing rows are not checked, so two
        /// calls with the same text add it twice.
        /// </summary>
        public void AddToIgnoreList(Guid PK_Person, Dictionary<string, Guid> items)
        {
            foreach (string validation in items.Keys)
            {
                DataRow dr = DsDaten.Tables["PersonSubFormValidierungZuPersonIgnoreList"].NewRow();
                dr["PK_PersonSubFormValidierungZuPersonIgnoreList"] = Guid.NewGuid();
                dr["FK_PersonSubFormValidierung"] = items[validation];
                dr["ValidierungText"] = validation;
                dr["FK_Person"] = PK_Person;
                DsDaten.Tables["PersonSubFormValidierungZuPersonIgnoreList"].Rows.Add(dr);
            }
        }

    }
}
