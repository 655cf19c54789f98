/*
 * Loads the web grid settings table into DsDaten with no parameters. It also keeps a lookup list
 * of grid editing modes in metadata that is static and shared by every instance.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.OptionsFormulare
{
    public class SystemGridSettingsWeb : eCDataLib, IDataLib
    {
        public const string _SystemGridSettingsWeb = "SystemGridSettingsWeb";

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta  = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("GridEinstellungenWebEditingMode",
                    eCDataLib.StDeletedRow.Show));
            }
            catch (Exception err) { throw err; }
        }

        public DataTable Dt_SystemGridSettingsWeb
        {
            get { return DsDaten.Tables[_SystemGridSettingsWeb]; }
        }


        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Adds the SystemGridSettingsWeb table without parameters. Dt_SystemGridSettingsWeb reads
        /// that table afterwards.
        /// </summary>
        public void GetDaten()
        {
            DataTable dtSystemGridSettingsWeb = addDsTable(_SystemGridSettingsWeb);
        }

        public void Update()
        {
        }


        #endregion

    }
}
