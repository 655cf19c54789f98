/*
 * Loads WorkflowSchritt rows for one workflow key through addDsTable and builds an in-memory
 * KoWFMultiAktion table, while the three properties read tables from DsDaten by name. The string[]
 * overload of GetDaten and Update are empty.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IBusinessLayerBase;
using System.Collections.Generic;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class WorkflowSchritt : eCDataLib, IDataLib
    {
        public DataTable DtWorkflowSchritt
        {
            get
            {
                return DsDaten.Tables["WorkflowSchritt"];
            }
        }
        public DataTable DtKoWFMultiAktion
        {
            get
            {
                return DsDaten.Tables["KoWFMultiAktion"];
            }
        }
        /// <summary>
        /// Returns null when DsDaten holds no WfAktion table.
        /// </summary>
        public DataTable DtWfAktion
        {
            get { return DsDaten.Tables["WfAktion"]; }
        }
        #region IDataLib Members

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }
        public void GetDaten(string[] param)
        {
        }
        public DataTable GetDaten(Guid PK_Workflow)
        {
            return this.addDsTable("WorkflowSchritt", PK_Workflow.ToString());
        }
        /// <summary>
        /// Any earlier KoWFMultiAktion table is dropped first, so each call starts empty and
        /// Tables.Add doesn't meet a duplicate name.
        /// </summary>
        public DataTable AddTempKoWFMultiAktionTable()
        {
            if (DsDaten.Tables.Contains("KoWFMultiAktion"))
                DsDaten.Tables.Remove("KoWFMultiAktion");
            DataTable dt = new DataTable("KoWFMultiAktion");
            DsDaten.Tables.Add(dt);
            dt.Columns.Add("PK_WfSchritt", typeof(Guid));
            dt.Columns.Add("CountOrders", typeof(int));
            dt.Columns.Add("WfSchritt", typeof(string));
            dt.Columns.Add("FK_WfAktionZuWfSchritt", typeof(Guid));
            dt.Columns.Add("FK_WfAktion", typeof(Guid));
            dt.Columns.Add("FK_WfUebergang", typeof(Guid));
            dt.Columns.Add("Procedure", typeof(string));
            dt.Columns.Add("Aktion", typeof(string));
            // Keyed by PK_WfSchritt: 'Pk_WfSchritt' finds that column through the case-insensitive
            // fallback of the column lookup. Adding a second row with the same step key throws a
            // ConstraintException.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["Pk_WfSchritt"] };
            return dt;
        }

        public void Update()
        {
        }
        #endregion

    }
}
