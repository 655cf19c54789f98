/*
 * Maintains number types (NummerArt rows) together with their group links and alternative codes in
 * DsDaten, and saves them back. GetMetaDaten fills the lookup tables. GetDaten loads the three
 * data tables, sets column defaults and merges the metadata in. GetNummerZuGruppe and
 * GetAlternativerCodeZuNummer then fetch the child rows of one number type on demand and narrow
 * the default views to it. Update writes everything in two transactions.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class NummerArt : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        /// <summary>
        /// Static, so the metadata reached through _DsMeta is one DataSet shared by every NummerArt
        /// instance; setting it in one instance sets it for all.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return NummerArt._dsMeta; }
            set { NummerArt._dsMeta = value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Constructors
        public NummerArt()
            : base()
        {

        }
        #endregion        
        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DsMeta.Tables.Add(GetHilfsDaten("NummerFormat", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("CodeArt", StDeletedRow.Show));

            // In a web app the group rows and the hilNrKreis table are never loaded, so DsMeta
            // lacks them there.
            if (!ApplicationSettings.IsWebApp)
            {
                // Only groups with PK_Gruppe above 0 are kept, and they are merged in Bezeichnung
                // order into a table named after their source table.
                DataRow[] dr = GetAlleGruppen("Gruppen").Select("PK_Gruppe > 0", "Bezeichnung");
                DsMeta.Merge(dr);

                DataTable dt = GetAlleNrKreisArt(3054405, false, false);
                dt.TableName = "hilNrKreis";
                DsMeta.Tables.Add(dt);
            }
        }
        #endregion
        #region GetDaten

        /// <summary>
        /// Clears the rows of DsDaten and fetches the three tables. The defaults are then set on
        /// DsDaten's own tables, so new rows get MeinMandant and EditableInKoWF true, FK_NrKreis
        /// Guid.Empty, an empty Anmerkung and Table "NummerArt". param only selects the group
        /// links. The code table is first fetched for Guid.Empty, and further rows arrive through
        /// GetAlternativerCodeZuNummer.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            IDataAccessObject NummerArt = getDataAccessObject("NummerArt");
            IDataAccessObject NummerZuGruppe = getDataAccessObject("NummerZuGruppe");
            IDataAccessObject AlterNativerCodeZuTable = getDataAccessObject("AlterNativerCodeZuTable");

            DsDaten.Merge(RegisterAutoSetPK(NummerArt.GetDaten(new string[2] { "0", "1" })));
            DsDaten.Merge(NummerZuGruppe.GetDaten(param));
            DsDaten.Merge(AlterNativerCodeZuTable.GetDaten(new string[1] { Guid.Empty.ToString() }));

            DsDaten.Tables["NummerArt"].Columns["Bezeichnung"].AllowDBNull = false;
            DsDaten.Tables["NummerArt"].Columns["MeinMandant"].DefaultValue = true;
            DsDaten.Tables["NummerArt"].Columns["FK_NrKreis"].DefaultValue = Guid.Empty;
            DsDaten.Tables["NummerArt"].Columns["EditableInKoWF"].DefaultValue = true;
            DsDaten.Tables["NummerZuGruppe"].Columns["Anmerkung"].DefaultValue = string.Empty;
            DsDaten.Tables["AlterNativerCodeZuTable"].Columns["Table"].DefaultValue = "NummerArt";

            DsDaten.Tables["NummerArt"].Columns["Del"].DefaultValue = 0;
            // New rows get Del 0. Rows with any other Del value stay in the table and still go to
            // Update, but the default view hides them.
            DsDaten.Tables["NummerArt"].DefaultView.RowFilter = "Del = 0";

            // Merge copies rows into DsDaten's own NummerArt table instead of adding the fetched
            // table, so the registration is repeated on the table DsDaten holds.
            RegisterAutoSetPK(DsDaten.Tables["NummerArt"]);

            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Fetches group links only when no current row for pkNa is in memory, so unsaved edits are
        /// kept. Select sees only current rows, so a number type whose links were all deleted in
        /// memory is fetched again. The view is narrowed to pkNa either way.
        /// </summary>
        public void GetNummerZuGruppe(string pkNa)
        {
            IDataAccessObject NummerZuGruppe = getDataAccessObject("NummerZuGruppe");

            DataRow[] dr = DsDaten.Tables["NummerZuGruppe"].Select("FK_NummerArt = '" + pkNa + "'");
            if (dr.Length == 0)
                DsDaten.Merge(NummerZuGruppe.GetDaten(new string[1] { pkNa }));

            DsDaten.Tables["NummerZuGruppe"].DefaultView.RowFilter = "FK_NummerArt = '" + pkNa + "'";
        }

        /// <summary>
        /// Same on-demand pattern as GetNummerZuGruppe, matched on FK.
        /// </summary>
        public void GetAlternativerCodeZuNummer(string pkNa)
        {
            IDataAccessObject AlterNativerCodeZuTable = getDataAccessObject("AlterNativerCodeZuTable");

            DataRow[] dr = DsDaten.Tables["AlterNativerCodeZuTable"].Select("FK = '" + pkNa + "'");
            if (dr.Length == 0)
                DsDaten.Merge(AlterNativerCodeZuTable.GetDaten(new string[1] { pkNa }));

            DsDaten.Tables["AlterNativerCodeZuTable"].DefaultView.RowFilter = "FK = '" + pkNa + "'";
        }

        #endregion
        #region ReorganizeNummerZuGruppe
        public void ReorganizeNummerZuGruppe()
        {
            ExecuteProcedurNonQuery("eCert_NummerZuGruppe@Reorg", new ProzedurParameter[0], 0);
        }
        #endregion
        #region Update
        public void Update()
        {
            try
            {
                IDataAccessObject NummerArt = getDataAccessObject("NummerArt", true);
                IDataAccessObject NummerZuGruppe = getDataAccessObject("NummerZuGruppe", true);
                IDataAccessObject AlterNativerCodeZuTable = getDataAccessObject("AlterNativerCodeZuTable", true);

                BeginnTran();

                // NummerArt and the code table are committed before the group links are written in
                // a second transaction. If the links fail, only that second transaction is rolled
                // back and the first stays saved.
                NummerArt.Update(DsDaten.Tables["NummerArt"]);
                AlterNativerCodeZuTable.Update(DsDaten.Tables["AlterNativerCodeZuTable"]);

                CommitTran();

                BeginnTran();

                NummerZuGruppe.Update(DsDaten.Tables["NummerZuGruppe"]); 

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
