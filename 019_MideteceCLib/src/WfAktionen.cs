/*
 * Loads the workflow actions available for a workflow instance and menu entry, either as a
 * DataTable or as sorted entries. GetDaten first loads the instance row, then the actions, and
 * then merges metadata into DsDaten. LoadAktionen stores the actions under TableName. The table
 * and array variants filter on KontextMenue unless all actions are requested or a custom filter is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using System.Diagnostics;

namespace Midetec.eCLib
{
    public class WfAktionen : eCDataLib, IDataLib 
    {
        #region Variablen
        public const string _WfAktionen = "WfAktionen";

        private static DataSet _dsMeta;
        #endregion
        /// <summary>
        /// An empty name trips the assert in debug builds; otherwise it falls back to WfAktionen,
        /// so TableName is never left null or empty.
        /// </summary>
        public WfAktionen(string tableName)
        {
            Debug.Assert(!String.IsNullOrEmpty(tableName));
            if (String.IsNullOrEmpty(tableName)) tableName = _WfAktionen;
            CheckLanguage(tableName, _WfAktionen);
            TableName = tableName;
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public Guid FK_WfInstanz { get; private set; }
        public int FK_MenueEintrag { get; private set; }
        public string TableName { get; private set; }

        /// <summary>
        /// Returns null until a load has added a table named TableName to DsDaten.
        /// </summary>
        public DataTable DtWfAktionen { get { return DsDaten.Tables[TableName]; } }

        #region IDataLib Member

        /// <summary>
        /// The interface entry point does nothing; callers load data through the typed GetDaten
        /// overload instead.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion


        public DataTable GetDaten(Guid fk_WfInstanz, int fK_MenueEintrag, bool ohneRechte)
        {
            this.FK_WfInstanz = fk_WfInstanz;
            this.FK_MenueEintrag = fK_MenueEintrag;

            addDsTable(getDataAccessObject(BusinessBaseObject.DALName.SqlDAL, "WfInstanz").GetDaten(new string[] { fk_WfInstanz.ToString() }));
            DataTable dt = LoadAktionen(fk_WfInstanz, fK_MenueEintrag, ohneRechte);
            mergeMetadatenToDsDaten();
            return dt;
        }

        public DataTable LoadAktionen(Guid fk_WfInstanz, int fK_MenueEintrag, bool ohneRechte)
        {
            // Parameters are the instance key, the menu entry (sent as null when it is 0) and the
            // rights flag as "1" or "0". For example, (g, 0, true) becomes {g, null, "1"}.
            DataTable dt = addDsTable(_WfAktionen, TableName, true, new string[] { fk_WfInstanz.ToString(), fK_MenueEintrag == 0 ? null : fK_MenueEintrag.ToString(), ohneRechte ? "1" : "0" });
            return dt;
        }
        /// <summary>
        /// Get Datatable with Actions.
        /// </summary>
        /// <param name="alle">True = no filter for 'KontextMenue==false'</param>
        public DataTable GetAktionenTable(Guid fk_WfInstanz, int fK_MenueEintrag, bool alle = false, string customFilter = null)
        {
            // The alle flag is also passed through as ohneRechte, so requesting all actions also
            // asks for them without rights filtering.
            var dt = LoadAktionen(fk_WfInstanz, fK_MenueEintrag, alle);
            List<WfAktionEintrag> lst = new List<WfAktionEintrag>();
            string select;
            if (alle) select = string.Empty;
            else select = "KontextMenue = 1";
            // A custom filter replaces the KontextMenue filter instead of being combined with it.
            if (customFilter != null) select = customFilter;
            dt.DefaultView.RowFilter = select;
            // ToTable returns a new table holding only the filtered rows; the filter remains on
            // the loaded table's DefaultView.
            return dt.DefaultView.ToTable();
        }
        /// <summary>
        /// Gets actions.
        /// </summary>
        /// <param name="alle">True = no filter for 'KontextMenue==false'</param>
        public WfAktionEintrag[] GetAktionen(Guid fk_WfInstanz, int fK_MenueEintrag, bool alle = false, string customFilter = null)
        {
            // Uses the full GetDaten path, so the instance row and metadata are reloaded with the
            // actions.
            DataTable dt = GetDaten(fk_WfInstanz, fK_MenueEintrag, alle);
            List<WfAktionEintrag> lst = new List<WfAktionEintrag>();
            string select;
            if (alle) select = string.Empty;
            else select = "KontextMenue = 1";
            if (customFilter != null) select = customFilter;
            DataRow[] rows = dt.Select(select);
            for (int i = 0; i < rows.Length; i++)
            {
                lst.Add(new WfAktionEintrag(rows[i]));
            }
            // Sorting and Distinct rely on the ordering and equality that WfAktionEintrag gets
            // from its base type.
            lst.Sort();
            return lst.Distinct().ToArray();
        }

        public void Update()
        {
        }


    }
}
