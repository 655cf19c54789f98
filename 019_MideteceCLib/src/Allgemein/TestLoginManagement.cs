/*
 * Manages "TestLogin" records: GetDaten fills the table through FillDaten for a primary key, and
 * NewData loads with a freshly generated Guid and then appends a row through newRow. Update writes
 * DtTestLogin back. Metadata holds the "TestLoginType" helper table in a static field shared by
 * all instances.
 */
using System;
using System.Data;

namespace Midetec.eCLib.Allgemein
{
    public class TestLoginManagement : eCDataLib
    {
        public const string DataTableName = "TestLogin";


        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet _ds = DsMeta = new DataSet();

            var hilfsdaten = GetHilfsDaten("TestLoginType", eCDataLib.StDeletedRow.Show);
            _ds.Tables.Add(hilfsdaten);
        }

        /// <summary>
        /// Returns null instead of throwing when the table is not loaded yet, so Update and the
        /// newRow call rely on GetDaten having created it.
        /// </summary>
        public DataTable DtTestLogin { get => Daten.Tables.Contains(DataTableName) ? Daten.Tables[DataTableName] : null; }

        public void NewData()
        {
            GetDaten(Guid.NewGuid());
            newRow(DtTestLogin);
        }

        public void GetDaten(Guid pk = default(Guid))
        {
            FillDaten(DataTableName, pk);
        }

        public void Update()
        {
            var _da = getDataAccessObject(DataTableName, true);
            _da.Update(DtTestLogin);
        }
    }
}
