/*
 * Loads the FuttermittelHerstellerZuKunde rows for one Kunde and Art into DsDaten, with column
 * defaults preset for new rows, and saves them inside a transaction. The two convenience overloads
 * pack their arguments into the string array that GetDaten expects, and the meta set gets no
 * tables.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{

    public class FutterHerstellerZuKunde : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public FutterHerstellerZuKunde()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds;
            ds = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string fk_kunde, string art)
        {
            GetDaten(new string[] { fk_kunde, art });
        }
        /// <summary>
        /// von is sent as a short date and bis as a full date and time, both formatted with the
        /// current culture.
        /// </summary>
        public void GetDaten(string fk_kunde, string art, DateTime von, DateTime bis)
        {
            GetDaten(new string[] { fk_kunde, art, von.ToShortDateString(), bis.ToString() });
        }

        public void GetDaten(string[] param)
        {
            var ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject iData;
                iData = this.getDataAccessObject("FuttermittelHerstellerZuKunde");
                ds.Tables.Add(iData.GetDaten(param));

                DataTable dtData = ds.Tables["FuttermittelHerstellerZuKunde"];
                // param[0] and User must parse as GUID strings, or the Guid constructor throws,
                // and param needs at least two entries.
                dtData.Columns["FK_Kunde"].DefaultValue = new Guid(param[0]);
                // DefaultValue is a fixed value, so DatumVon and TimeStamp of rows added later
                // carry the load time, not their creation time.
                dtData.Columns["DatumVon"].DefaultValue = DateTime.Now;
                dtData.Columns["Art"].DefaultValue = param[1];
                dtData.Columns["FK_User"].DefaultValue = new Guid(User);
                dtData.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                dtData.Columns["Del"].DefaultValue = 0;

                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
                // Merge keeps the defaults of existing columns, so this load's defaults are copied.
                foreach (DataColumn col in dtData.Columns)
                    this.DsDaten.Tables["FuttermittelHerstellerZuKunde"].Columns[col.ColumnName].DefaultValue = col.DefaultValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject iData = this.getDataAccessObject("FuttermittelHerstellerZuKunde", true);

            try
            {

                this.BeginnTran();
                // The table is addressed by name here, not by position.
                iData.Update(this.DsDaten.Tables["FuttermittelHerstellerZuKunde"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
