/*
 * Loads release master data for one person and one release product, together with lookup tables
 * for release category, release kind and branch versions. GetMetaDaten fills a meta DataSet shared
 * by the whole class. GetDaten adds the release rows with two status columns, plus an empty
 * in-memory table for script files. Both tables are then reached through the Dt properties.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
namespace Midetec.eCLib.Branches
{
    public class ReleaseStammdaten : eCDataLib,IDataLib
    {
        public enum ExportMode : int
        {
            SingleFile = 0,
            ForEachVersion = 1,
            ForEachEntry = 2
        }

        public const string _ReleaseStammdaten = "ReleaseStammdaten";

        /// <summary>
        /// Static, so every instance of this class shares one meta DataSet through _DsMeta.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get => ReleaseStammdaten._dsMeta;
            set => ReleaseStammdaten._dsMeta = value;
        }
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDaten("ReleaseKategorie", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ReleasestammdatenArt", eCDataLib.StDeletedRow.Show));
            // Branch versions come from the "Branches" data access object and are loaded with an
            // empty parameter list.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Branches");
            ds.Tables.Add(dao.GetDaten(new string[0], "hilBranchversionen"));
        }
        public DataTable DtReleaseStammdaten => DsDaten.Tables[_ReleaseStammdaten];
        public DataTable DtReleaseScriptFiles => DsDaten.Tables["ReleaseScriptFiles"];
        /// <summary>
        /// Explicit interface member with an empty body, so a call through IDataLib loads nothing;
        /// data is loaded by the typed overload below.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }
        /// <summary>
        /// hol daten für einen PersonKST
        /// </summary>
        /// <param name="fk_Person"></param>
        /// <param name="fk_ReleaseProdukt"></param>
        public void GetDaten(Guid fk_Person, int fk_ReleaseProdukt = 3068108)
        {
            // The person and product ids are passed as strings, in this order, to addDsTable.
            // Executed (default false) and Error are then added as status columns on the client
            // side.
            DataTable dt = addDsTable(_ReleaseStammdaten, fk_Person.ToString(), fk_ReleaseProdukt.ToString());
            dt.AddColumn<bool>("Executed", false);
            dt.AddColumn("Error", typeof(string));

            // The script file table is built in memory, not loaded, and starts with no rows.
            // AcceptChanges leaves it with no pending changes before it is added to DsDaten.
            DataTable scrips = new DataTable("ReleaseScriptFiles");
            scrips.AddColumn("FileName", typeof(string));
            scrips.AddColumn("SQLScript", typeof(string));
            scrips.AddColumn<bool>("Executed", false);
            scrips.AddColumn("Error", typeof(string));
            scrips.AcceptChanges();
            addDsTable(scrips);
        }
        public void Update()
        {

        }
    }
}
