/*
 * Builds an empty result table, CorrespondenceResult, whose columns are PK_All plus the union of
 * two given column sets. It then registers that table in DsDaten. The IDataLib load and save
 * members have no body. Callers read the table through DtCorrespondenceResult after calling
 * GetDatenResult.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Post
{
	public class Correspondence : eCDataLib, IDataLib
    {
        private const string _CorrespondenceResult    = "CorrespondenceResult";

        public DataTable DtCorrespondenceResult
        {
            get { return DsDaten.Tables[_CorrespondenceResult]; }
        }

        public Guid PkAll { get; set; }

		#region IDataLib Members

		public void GetDaten(string[] param)
		{
		}

		public void Update()
		{
		}

        /// <summary>
        /// Columns are deduplicated by name, and incoming columns are added first, so an incoming
        /// column's type wins. For example, incoming {A, B} and outgoing {B, C} give PK_All, A, B
        /// with the incoming type, and C. Either collection may be null.
        /// </summary>
        public void GetDatenResult(
            System.Data.DataColumnCollection incoming,
            System.Data.DataColumnCollection outgoing
        )
        {
            DataTable dt = new DataTable(_CorrespondenceResult);
            dt.Columns.Add("PK_All", typeof(Guid));

            if (incoming != null)
            {
                foreach (DataColumn col in incoming)
                {
                    if (!dt.Columns.Contains(col.ColumnName))
                        dt.Columns.Add(col.ColumnName, col.DataType);
                }
            }
            if (outgoing != null)
            {
                foreach (DataColumn col in outgoing)
                {
                    if (!dt.Columns.Contains(col.ColumnName))
                        dt.Columns.Add(col.ColumnName, col.DataType);
                }
            }

            // The table has no rows at this point, so AcceptChanges leaves nothing pending.
            dt.AcceptChanges();

            // neue Tabelle im HS anmelden
            dt = addDsTable(
                dt,
                !IDataAccessLayerBase.ApplicationSettings.IsWebApp,
                false,
                false
            );
        }
		#endregion
	}
}
