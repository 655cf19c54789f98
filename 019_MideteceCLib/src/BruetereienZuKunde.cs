/*
 * Loads a customer's hatchery assignments into "BruetereienZuKunde" and saves them in one
 * transaction. The two convenience overloads build the parameter array, with the customer id
 * always first. GetDaten sets column defaults so that newly added rows are already filled in. It
 * then replaces DsDaten and copies those defaults across, because Merge does not carry them over.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Brueterein Filterung nach Kundenstamm
    /// </summary>
    public class BruetereienZuKunde : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string fk_kunde)
        {
            this.GetDaten(new string[] { fk_kunde });
        }

        public void GetDaten(string fk_kunde, DateTime von, DateTime bis)
        {
            // Both dates are turned into text using the current culture before they go to the data
            // access object.
            this.GetDaten(new string[] { fk_kunde, von.ToShortDateString(), bis.ToString() });
        }

        public void GetDaten(string[] param)
        {
            var newData = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject da;

                da = this.getDataAccessObject("BruetereienZuKunde");
                
                // 1
                newData.Tables.Add(da.GetDaten(param));

                // DefaultValues
                var dt = newData.Tables["BruetereienZuKunde"];
                // param[0] must be Guid text, or a FormatException is thrown before DsDaten is
                // touched.
                dt.Columns["FK_Kunde"].DefaultValue = new Guid(param[0]);
                // DateTime.Now is read once per load. A row added an hour after loading at 09:00
                // still gets 09:00 in DatumVon and TimeStamp.
                dt.Columns["DatumVon"].DefaultValue = DateTime.Now;
                // User must also be Guid text for this default.
                dt.Columns["FK_User"].DefaultValue = new Guid(this.User);
                dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                dt.Columns["Del"].DefaultValue = 0;

                // Clearing first drops rows from any earlier customer, so only this customer's
                // assignments stay loaded.
                this.DsDaten.Clear();
                this.DsDaten.Merge(newData);
                // Merge keeps the defaults of existing columns, so this load's defaults are copied.
                foreach (DataColumn col in dt.Columns)
                    this.DsDaten.Tables["BruetereienZuKunde"].Columns[col.ColumnName].DefaultValue = col.DefaultValue;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            var da = getDataAccessObject("BruetereienZuKunde", true);
            try
            {
                this.BeginnTran();
                // Rows added through the defaults above are inserted here along with any edits and
                // deletions.
                da.Update(this.DsDaten.Tables["BruetereienZuKunde"]);
                this.CommitTran();
            }
            catch (Exception e)
            { 
                // The rollback undoes all writes from this save when any one of them fails.
                this.RollBackTran();
                throw e;
            }
        }
    }
}
