/*
 * Stages a multi-assignment session on the server, keyed by a Guid that each instance creates
 * once. GetInputs bulk-inserts the chosen Duengemittelstamm keys and then loads the
 * InputsMultiAssignment table for that key. AddPerson bulk-inserts person keys under the same key.
 * GetDaten loads the person data and their input-status rows and links the two through PK_Person.
 * Update writes the assignment and person tables in one transaction, and DeleteID loads the
 * InputsMultiAssignmentDeleteIDs table with the same key as its only parameter.
 */
using System;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;
namespace Midetec.eCLib
{
    #region eine handgeschriebene IDataLib

    public class InputsKDLMultiAssignment : eCDataLib
                                        , IDataLib
                                         
    {
        #region class specifics

        /// <summary>
        /// Set once in the constructor and sent as the first parameter of every bulk insert and
        /// every table load, so all calls on one instance work on the same staged rows.
        /// </summary>
        public Guid ID { get; private set; }

        /// <summary>
        /// Static, so every instance of this class shares one meta DataSet through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;

        #region DataLib Methoden

        protected override DataSet _DsMeta
        {
            get
            {
                return InputsKDLMultiAssignment._dsMeta;
            }
            set
            {
                InputsKDLMultiAssignment._dsMeta = value;
            }
        }
	
        public InputsKDLMultiAssignment() : base()
        {
            this.ID = Guid.NewGuid();
        }

        #region Meta

        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();
        }

        #endregion Meta

        #region Daten

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Input-status rows already held are cleared before the reload. The three flags reach the
        /// server as Boolean.ToString text, e.g. "True" or "False".
        /// </summary>
        public void GetDaten(Boolean AddOrUpdate =false, Boolean Add = false, Boolean AddSkipExisting = false)
        {
            if (DsDaten.Tables.Contains("InputsMultiAssignmentInputStatusData"))
            {
                DsDaten.Tables["InputsMultiAssignmentInputStatusData"].Clear();
            }
            // Parameter order is fixed: session ID, current concert season key, AddOrUpdate, Add,
            // AddSkipExisting.
            string[] param = new string[5] { ID.ToString(),
                                             KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison.ToString(),
                                             AddOrUpdate.ToString(),
                                             Add.ToString(),
                                             AddSkipExisting.ToString()
                                            };
            DataTable dt = this.addDsTable("InputsMultiAssignmentPersonData", param);
            DataTable InputStatusDT = this.addDsTable("InputsMultiAssignmentInputStatusData", param);
            // The relation is added only on the first load, because adding a second relation with
            // the same name would throw. It links each person row to its input-status rows by
            // PK_Person.
            if (dt.ChildRelations.Count == 0)
                dt.ChildRelations.Add(dt.TableName + "Rel", dt.Columns["PK_Person"], InputStatusDT.Columns["PK_Person"]);

        }

        #endregion Daten

        #region update

        /// <summary>
        /// The assignment table is written before the person data, both inside one transaction. If
        /// either write fails, both are rolled back and the exception is rethrown.
        /// </summary>
        public void Update()
        {
            IDataAccessObject data;

            data = this.getDataAccessObject("InputsMultiAssignment", true);
            IDataAccessObject data2;
            data2 = this.getDataAccessObject("InputsMultiAssignmentPersonData", true);
            try
            {
                this.BeginnTran();

                data.Update(this.DsDaten.Tables["InputsMultiAssignment"]);
                data2.Update(this.DsDaten.Tables["InputsMultiAssignmentPersonData"]);

                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }

        }

        #endregion update
        #endregion DataLib Methoden

        /// <summary>
        /// Each key becomes one row (ID, key). LoadDataRow with true accepts the row, leaving it
        /// Unchanged. The load after the bulk insert sees the inserted keys. An empty array inserts
        /// nothing but still loads the table.
        /// </summary>
        public void GetInputs(Guid[] PK_DuegemittelStammListe)
        {
            DataTable dt = new DataTable("InputsMultiAssignmentBulk");
            dt.Columns.Add(new DataColumn("ID", typeof(Guid)));
            dt.Columns.Add(new DataColumn("PK_Duengemittelstamm", typeof(Guid)));
            foreach (Guid PK_DuegemittelStamm in PK_DuegemittelStammListe)
            {
                dt.LoadDataRow(new object[] { ID, PK_DuegemittelStamm }, true);
            }
            this.BulkInsert(dt, "InputsMultiAssignmentBulk",false);
           
            this.addDsTable("InputsMultiAssignment", new string[] { this.ID.ToString() });
        }

        /// <summary>
        /// Same pattern as GetInputs, but nothing is reloaded here. The new persons show up in
        /// DsDaten only after a later GetDaten.
        /// </summary>
        public void AddPerson(Guid[] PK_Person)
        {
            DataTable dt = new DataTable("InputsMultiAssignmentPersonBulk");
            dt.Columns.Add(new DataColumn("ID", typeof(Guid)));
            dt.Columns.Add(new DataColumn("PK_Person", typeof(Guid)));
            foreach (var pk in PK_Person)
            {
                dt.LoadDataRow(new object[] { ID, pk }, true);
            }
            this.BulkInsert(dt, "InputsMultiAssignmentPersonBulk", false);

        }
        public void DeleteID()
        {
            DataTable dt = this.addDsTable("InputsMultiAssignmentDeleteIDs", new string[] { this.ID.ToString() });
        }
        #endregion class specifics
    }

    #endregion eine handgeschriebene IDataLib

}
