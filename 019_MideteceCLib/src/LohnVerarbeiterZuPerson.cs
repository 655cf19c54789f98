/*
 * Loads LohnVerarbeiterZuPerson rows and LohnverarbeiterZuAktivitaet rows into DsDaten and saves
 * back only the second table. GetDaten has to run first so that Update finds that table.
 */
using System;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class LohnVerarbeiterZuPerson : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public LohnVerarbeiterZuPerson()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("Lohnverarbeitungsschritt", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("FilterAktiv", true, StDeletedRow.Show));

        }
        public void GetDaten(string[] param)
        {
            // Clearing removes the old rows but keeps the tables, so each call shows only the
            // current result.
            DsDaten.Clear();

            IDataAccessObject dao = getDataAccessObject("LohnVerarbeiterZuPerson");
            IDataAccessObject dao2 = getDataAccessObject("LohnverarbeiterZuAktivitaet");

            DsDaten.Merge(dao.GetDaten(param));
            // The second query gets only the first parameter, while the first query gets the whole
            // array, so param needs at least one element.
            DsDaten.Merge(dao2.GetDaten(new string[] { param[0].ToString() }));
            DsDaten.Merge(DsMetaDaten);
        }
        public void Update()
        {
            try
            {
                BeginnTran();
                // The data access object is fetched after BeginnTran inside the try, so a failure
                // here is rolled back too. The LohnVerarbeiterZuPerson rows are not passed to any
                // Update call.
                IDataAccessObject dao2 = getDataAccessObject("LohnverarbeiterZuAktivitaet", true);
                dao2.Update(this.DsDaten.Tables["LohnverarbeiterZuAktivitaet"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }    
        }
    }
}
