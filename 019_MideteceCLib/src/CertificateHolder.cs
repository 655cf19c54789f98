/*
 * Loads and saves records through the data-access object named "Auftrag". Meta data holds one
 * empty "Auftragsstatus" helper table, with deleted rows shown. GetDaten replaces the rows in
 * DsDaten but does not merge the meta tables. Update writes back whatever table sits at index 0 of
 * DsDaten.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class CertificateHolder : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public CertificateHolder() { }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("Auftragsstatus", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception e)
            { throw e; }
        }
        public void GetDaten(string[] param)
        {
            DataSet daten = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("Auftrag");
                daten.Tables.Add(daoDaten.GetDaten(param));
                // Clear removes rows from every table but keeps the tables themselves, so the
                // merged table lands in the existing one of the same name.
                DsDaten.Clear();
                DsDaten.Merge(daten);
            }
            catch (Exception e)
            { throw e; }
        }
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("Auftrag", true);
                BeginnTran();
                // Relies on the fetched table being the first table in DsDaten; any table added
                // ahead of it would be saved instead.
                daoDaten.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception e)
            { RollBackTran(); throw e; }
        }
    }
}
