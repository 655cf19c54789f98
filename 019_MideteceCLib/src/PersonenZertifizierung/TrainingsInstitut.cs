/*
 * Manages an institute's assignments of persons, as trainers or as exam supervisors depending on
 * Typ, together with the time periods of each assignment. GetDaten and
 * GetZertTrainingsInstitutZuTrainer load the assignment table for one institute and set column
 * defaults for new rows. They then call SetToTrainer, which loads period rows for the first
 * assignment and filters the view to them. addPerson, delPerson and SetInstitutZuPersonInaktiv
 * change assignments, and Update writes both tables in one transaction. Table names switch with
 * Typ, but the data access keys stay the trainer constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using Midetec.eCLib.ZertAuftrag;

namespace Midetec.eCLib.PersonenZertifizierung
{
    public class TrainingsInstitut : eCDataLib, IDataLib
    {
        public const string _PruefungsInstitut = "PruefungsInstitut";
        public const string _PruefungsInstitutZuPruefer = "PruefungsInstitutZuPruefer";
        public const string _PruefungsInstitutZuPrueferZeitraum = "PruefungsInstitutZuPrueferZeitraum";
        public const string _TrainingsInstitut = "TrainingsInstitut";
        public const string _ZertTrainingsInstitutZuTrainer = "ZertTrainingsInstitutZuTrainer";
        public const string _ZertTrainingsInstitutZuTrainerZeitraum = "ZertTrainingsInstitutZuTrainerZeitraum";
        public const string _ZertauftragZuPersonDeAktivieren = "ZertauftragZuPersonDeAktivieren";
        public const string _ZertauftragZuPrueferDeAktivieren = "ZertauftragZuPrueferDeAktivieren";


        private static DataSet _dsMeta;
        public TrainingsInstitut(ZertObjektTypen typ) :
            base()
        {
            Typ = typ;
            // Only Trainer and PruefungsAufsicht register language entries. Any other type gets
            // none here.
            ZInfo = ZertObjektInfo.Create(typ);
            switch (typ)
            {
                case ZertObjektTypen.Trainer:
                    AddLanguage(_TrainingsInstitut, _ZertTrainingsInstitutZuTrainer, _ZertTrainingsInstitutZuTrainerZeitraum, _ZertauftragZuPersonDeAktivieren);
                    break;
                case ZertObjektTypen.PruefungsAufsicht:
                    AddLanguage(_PruefungsInstitut, _PruefungsInstitutZuPruefer, _PruefungsInstitutZuPrueferZeitraum, _ZertauftragZuPrueferDeAktivieren);
                    break;
            }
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
        public ZertObjektInfo ZInfo { get; private set; }

        public Guid PK_PersonInstitut { get; private set; }
        public Guid PK_InstitutZuPerson { get; private set; }


        /// <summary>
        /// Returns the trainer assignment table name for every Typ except PruefungsAufsicht, which
        /// gets the supervisor table name.
        /// </summary>
        public string getTableName()
        {
            string tableName = _ZertTrainingsInstitutZuTrainer;
            switch (Typ)
            {
                case ZertObjektTypen.PruefungsAufsicht:
                    tableName = _PruefungsInstitutZuPruefer;
                    break;
            }
            return tableName;
        }
        public DataTable DtInstitutZuPerson
        {
            get
            {
                return DsDaten.Tables[getTableName()];
            }
        }
        public DataTable DtInstitutZuPersonZeitraum
        {
            get
            {
                // Same selection as getTableName, applied to the period tables. The property
                // returns null until a period table has been loaded.
                string table = _ZertTrainingsInstitutZuTrainerZeitraum;
                switch (Typ)
                {
                    case ZertObjektTypen.PruefungsAufsicht:
                        table = _PruefungsInstitutZuPrueferZeitraum;
                        break;
                }

                return DsDaten.Tables[table]; 
            }
        }

        void IDataLib.GetDaten(string[] param)
        {
            // param[0] must be a Guid string. An empty array or an unparsable value throws before
            // any data is loaded.
            GetDaten(new Guid(param[0]));
        }
        public void GetDaten(Guid pk_PersonInstitut)
        {
            GetZertTrainingsInstitutZuTrainer(pk_PersonInstitut);
            mergeMetadatenToDsDaten();
        }
        public DataTable GetZertTrainingsInstitutZuTrainer(Guid pk_PersonInstitut)
        {
            // Remembers which institute was loaded last.
            PK_PersonInstitut = pk_PersonInstitut;

            string table = _ZertTrainingsInstitutZuTrainer;

            switch (Typ)
            {
                case  ZertObjektTypen.Trainer:
                    break;
                case ZertObjektTypen.PruefungsAufsicht:
                    table = _PruefungsInstitutZuPruefer;
                    break;
            }

            // The access key is always the trainer constant. The parameters are the institute id
            // and Typ as an int string.
            DataTable dt = addDsTable(_ZertTrainingsInstitutZuTrainer, table, true, pk_PersonInstitut.ToString(), ((int)Typ).ToString());
            // These defaults make rows created later, for example by addPerson, belong to this
            // institute and type and start as active.
            dt.Columns["FK_PersonInstitut"].DefaultValue = pk_PersonInstitut;
            dt.Columns["FK_ZertObjektType"].DefaultValue = (int)Typ;
            dt.Columns["Inaktiv"].DefaultValue = false;

            // The first assignment row becomes the selected one. With no rows, Guid.Empty is
            // passed and no period rows are fetched for it.
            Guid pk = Guid.Empty;
            if (dt.Rows.Count > 0)
                pk = dt.Rows[0].Field<Guid>("PK_ZertTrainingsInstitutZuTrainer");

            SetToTrainer(pk);

            return dt;
        }

        public DataTable SetToTrainer(Guid pk_TrainingsInstitutZuTrainer)
        {
            // dt is null when the period table has not been loaded yet.
            DataTable dt = DtInstitutZuPersonZeitraum;
            bool isNew = dt == null;
            // Builds the filter for this assignment. It is used both to test whether period rows
            // are already loaded and as the view's row filter.
            string filter = string.Format("FK_ZertTrainingsInstitutZuTrainer = '{0}'", pk_TrainingsInstitutZuTrainer);


            string table = _ZertTrainingsInstitutZuTrainerZeitraum;
            switch (Typ)
            {
                case ZertObjektTypen.PruefungsAufsicht:
                    table = _PruefungsInstitutZuPrueferZeitraum;
                    break;
            }
            // The period table is fetched when it does not exist yet, or when a non-empty
            // assignment key has no period rows loaded. For example, after switching from
            // assignment A to B with only A's periods present, Select returns 0 rows, so B's
            // periods are fetched. With Guid.Empty and an existing table, nothing is fetched and
            // the filter matches no rows.
            if (isNew || (pk_TrainingsInstitutZuTrainer != Guid.Empty && dt.Select(filter).Length == 0))
            {
                dt = RegisterAutoSetPK(addDsTable(_ZertTrainingsInstitutZuTrainerZeitraum,
                                                  table, true, true, pk_TrainingsInstitutZuTrainer.ToString()));
            }
            // The selected assignment is stored even when no fetch happened.
            PK_InstitutZuPerson = pk_TrainingsInstitutZuTrainer;
            // New period rows default to the selected assignment. The RowFilter limits only
            // DefaultView, so dt.Rows still holds every period row loaded so far.
            dt.Columns["FK_ZertTrainingsInstitutZuTrainer"].DefaultValue = pk_TrainingsInstitutZuTrainer;
            dt.DefaultView.RowFilter = filter;
            return dt;
        }
 
        /// <summary>
        /// Clearing the period rows first makes SetToTrainer find none for the first assignment, so
        /// that assignment's periods are reloaded. If the institute has no assignments, the table
        /// simply stays empty.
        /// </summary>
        public void refresh(Guid pk_PersonTrainingsInstitut)
        {
            if (DtInstitutZuPersonZeitraum != null)
                DtInstitutZuPersonZeitraum.Clear();

            GetZertTrainingsInstitutZuTrainer(pk_PersonTrainingsInstitut);
        }

        public void SetInstitutZuPersonInaktiv(Guid pk_InstitutZuPerson, DateTime gueltigBis, DateTime gueltigSeit, bool setInaktiv, DataTable dtPersonZert)
        {
            // Rows.Find needs a primary key on the assignment table, and pk_InstitutZuPerson must
            // be among the loaded rows for the assignments below to work.
            var row = DtInstitutZuPerson.Rows.Find(pk_InstitutZuPerson);
            row["Inaktiv"] = setInaktiv;

            // Deactivating stores only the date part of gueltigBis as InaktivSeit and clears
            // ReAktiviertSeit. Reactivating clears InaktivSeit and stores the date of gueltigSeit
            // instead.
            if (setInaktiv)
            {
                row["InaktivSeit"] = gueltigBis.Date;
                row["ReAktiviertSeit"] = DBNull.Value;
            }
            else
            {
                row["InaktivSeit"] = DBNull.Value;
                row["ReAktiviertSeit"] = gueltigSeit.Date;
            }

            IDataAccessObject inZuPers = getDataAccessObject("ZertInstitutZuPersonDeAktivieren", true);
            IDataAccessObject daZert = getDataAccessObject("InstitutZuPersonZertifizierung", true);
            try
            {
                BeginnTran();
                // Only this single row is written. Other pending changes in the assignment table
                // stay unsaved until Update.
                inZuPers.Update(new[] { row });

                // Only rows at FK_Ebene 2 whose state is ModifiedCurrent are saved, in the same
                // transaction as the assignment row. The update call is skipped when no row
                // matches.
                var rows = dtPersonZert.Select("FK_Ebene = 2", "", DataViewRowState.ModifiedCurrent);
                if(rows.Length > 0)
                    daZert.Update(rows);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void Update()
        {

            // Both access objects use the trainer keys regardless of Typ, while the tables passed
            // to them are the ones selected by Typ.
            IDataAccessObject DaTrainer = getDataAccessObject(TrainingsInstitut._ZertTrainingsInstitutZuTrainer, true);
            IDataAccessObject DaZeitraum = getDataAccessObject(TrainingsInstitut._ZertTrainingsInstitutZuTrainerZeitraum, true);
            try
            {
                // Assignments and periods are written in one transaction, assignments first. A
                // failure in either update rolls both back before the exception is rethrown.
                BeginnTran();

                // A table that was never loaded is null and is skipped instead of passed to the
                // access object.
                if (DtInstitutZuPerson != null)
                {
                    DaTrainer.Update(DtInstitutZuPerson);
                }
                    

                if (DtInstitutZuPersonZeitraum != null)
                    DaZeitraum.Update(DtInstitutZuPersonZeitraum);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }

        /// <summary>
        /// Adds a new row to the DtInstitutZuPerson if person does not exist
        /// </summary>
        /// <param name="fk_Person">Guid of Person</param>
        /// <param name="values">Dictonary with fieldname and value</param>
        /// <returns></returns>
        public DataRow addPerson(Guid fk_Person, IDictionary<string, object> values)
        {
            DataTable dt = DtInstitutZuPerson;
            // Returns null when no assignment table is loaded. An existing row for the person is
            // returned unchanged, and the supplied values are then ignored.
            if (dt == null) return null;
            DataRow[] rows = dt.Select(string.Format("FK_PersonTrainer = '{0}'", fk_Person));
            if (rows.Length == 0)
            {
                DataRow newDataRow = newRow(dt);
                newDataRow["FK_PersonTrainer"] = fk_Person;
                // Only dictionary entries whose key exactly matches a column name are copied.
                // Other keys are ignored.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    string colName = dt.Columns[i].ColumnName;
                    if (values.ContainsKey(colName))
                        newDataRow[colName] = values[colName];
                }
                return newDataRow;
            }
            else
                return rows[0];
        }
        /// <summary>
        /// Marks the row as Deleted so Update removes it from the database. Returns false when the
        /// table is not loaded or the key is not found.
        /// </summary>
        public bool delPerson(Guid pk_InstitutZuPerson)
        {
            DataTable dt = DtInstitutZuPerson;
            if (dt != null)
            {
                DataRow row = dt.Rows.Find(pk_InstitutZuPerson);
                if (row != null)
                {
                    row.Delete();
                    return true;
                }
            }
            return false;
        }


        public DataTable checkTrainingsInstitutZuTrainerDel(Guid[] pk_InstitutZuTrainer)
        {
            // Queries the deletion check once per assignment key and combines the results into one
            // table. An empty key array returns null.
            IDataAccessObject iDA = getDataAccessObject("CheckInstitutZuPersonDel");
            string[] param;
            switch (Typ)
            {
                case ZertObjektTypen.PruefungsAufsicht:
                    // The third parameter names a detail view that depends on Typ. Slot 0 is
                    // overwritten with each key inside the loop.
                    param = new string[] { null, ((int)Typ).ToString(), "PruefungsAufsichtDetail" }; break;
                case ZertObjektTypen.Trainer:
                default:
                    param = new string[] { null, ((int)Typ).ToString(), "TrainerDetail" }; break;
            }
            DataTable dt = null;
            for (int i = 0; i < pk_InstitutZuTrainer.Length; i++)
            {
                param[0] = pk_InstitutZuTrainer[i].ToString();
                if (dt == null)
                {
                    dt = iDA.GetDaten(param);
                }
                else
                {
                    // The first result becomes the accumulating table. Each later result is merged
                    // into it and then disposed.
                    using (DataTable dt_temp = iDA.GetDaten(param))
                    {
                        dt.Merge(dt_temp);
                    }
                }
            }

            return dt;
        }

    }
}
