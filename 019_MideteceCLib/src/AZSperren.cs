/*
 * Keeps one lock-settings row per client in the "AZSperren" table. GetDatenOne(int, bool) reloads
 * the table only when that client has no row. If the reload still finds none, it adds a default
 * row in memory, then filters the default view to that client. GetCurrentRow reads that row back.
 * Update writes the whole table in one transaction. The meta DataSet is static, so every instance
 * of the class shares it.
 */
using System;
using System.Linq;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.Core;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class AZSperren : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static backing field: the override below points the base class's meta access at this one
        /// shared set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
        }

        public DataTable DtAZSperren => this.DsDaten.Tables["AZSperren"];

        /// <summary>
        /// Returns null when the table is not loaded or holds no row for the client; Select returns
        /// an empty array, so FirstOrDefault yields null rather than throwing.
        /// </summary>
        public DataRow GetCurrentRow(int fk_Mandant) => DtAZSperren?.Select($"FK_Mandant = {fk_Mandant}")?.FirstOrDefault();

        public void GetDatenOne(int fk_Mandant, bool all)
        {
            var dtAzSperren = this.DtAZSperren;

            var filter = $"FK_Mandant = {fk_Mandant}";
            // A reload happens only when the table is missing or lacks this client, so repeated
            // calls for a client already present do not hit the database.
            if (dtAzSperren == null || dtAzSperren.Select(filter).Length == 0)
            { dtAzSperren = addDsTable("AZSperren", "AZSperren",true,true, fk_Mandant.ToString(), all.ToString()); }
            // The default row is only added to the in-memory table in Added state; it reaches the
            // database only when Update runs.
            if (dtAzSperren != null && dtAzSperren.Select(filter).Length == 0) { addNewDS(dtAzSperren, fk_Mandant); }
            // The filter stays on the default view until it is changed, so bound views show only
            // this client's row.
            dtAzSperren.DefaultView.RowFilter = filter;
        }

        public void GetDatenOne(int fk_Mandant)
        {
            // Unlike the other overload, this one always fetches and hands the table to
            // addDsTable, even when a row for the client is already loaded.
            var dtAzSperren = this.getDataAccessObject("AZSperren").GetDaten(fk_Mandant.ToString());
            if (dtAzSperren.Rows.Count == 0) { addNewDS(dtAzSperren, fk_Mandant); }
            dtAzSperren = addDsTable(dtAzSperren);
        }

        private void addNewDS(DataTable dtAzSperren, int fk_Mandant)
        {
			// BeginLoadData turns off notifications, index upkeep and constraint checks while the
			// row is filled; EndLoadData turns them back on and checks the new row.
			dtAzSperren.BeginLoadData();
            var dr = dtAzSperren.NewRow();
			// Every column gets a fixed start value; new Guid(User) throws a FormatException
			// unless User is Guid text.
			dr["PK_AZSperren"] = GuidEx.NewCombGuid();
			dr["SperrDatum"] = DateTime.Today;
			dr["AutoSperre"] = 0;
			dr["AutoSperreTag"] = 15;
            dr["AufgesperrtMonat"] = 1;
			dr["AutoSperreTagVormonat"] = 1;
			dr["AutoSperreWirksamTag"] = 31;
			dr["AutoSperreWirksamVormonat"] = 1;
			dr["FK_Mandant"] = fk_Mandant;
			dr["FK_User"] = new Guid(User);
			dtAzSperren.Rows.Add(dr);
			dtAzSperren.EndLoadData();
        }

        void IDataLib.GetDaten(string[] param)
        {
            // Explicit interface member, so calls through IDataLib always throw; callers must use
            // a GetDatenOne overload instead.
            throw new NotImplementedException("use Typed Call");
        }

        public void Update()
        {
            var da = getDataAccessObject("AZSperren", true);
			try
			{
				this.BeginnTran();
				da.Update(this.DsDaten.Tables["AZSperren"]);
				this.CommitTran();
			}
			catch
			{
				// Any failure in begin, update or commit rolls back and rethrows, so no partial
				// save stays in the database.
				this.RollBackTran();
				throw;
			}
		}
	}
}
