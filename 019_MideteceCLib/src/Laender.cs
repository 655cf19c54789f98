/*
 * Maintains countries together with their STBundeslaender, STPlz and STLaenderZuRegion tables, all
 * held in DsDaten. GetDaten refreshes the Laender rows and, through GetBundeslaenderZuLand,
 * GetPlzZuLand and GetRegionZuLand, makes sure the other tables exist before tightening their null
 * rules. Those three methods narrow each table's DefaultView to one country by RowFilter. Update
 * saves in two separate transactions, and the meta lookups sit in a static field shared by every
 * instance.
 */
using System;
using System.Linq;
using System.Data;

namespace Midetec.eCLib
{
    public class Laender : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        
        public Laender()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("LaenderKontinent"));
                ds.Tables.Add(GetHilfsDatenLeer("LaenderKategorie"));
                ds.Tables.Add(GetHilfsDatenLeer("LaenderHemisphere"));
                ds.Tables.Add(GetHilfsDatenLeer("LaenderEinkommen"));
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            // Return Dataset
            DataSet ds = new DataSet();
            
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Laender");
                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("Plz");
                ds.Tables.Add(dao.GetDaten(param));
                // Only the Laender table is emptied; the other tables in DsDaten keep their rows.
                if (DsDaten.Tables.Contains("Laender")) DsDaten.Tables["Laender"].Clear();
                // These calls create STBundeslaender, STPlz and STLaenderZuRegion in DsDaten if
                // they are missing. The AllowDBNull lines below would fail on a missing table.
                GetBundeslaenderZuLand("");
                GetPlzZuLand("","");
                GetRegionZuLand(Guid.Empty);

                // From here on, rows with no PLZ or Ort, or with no FK_ISOCode or Bundesland, are
                // rejected when added or edited.
                DsDaten.Tables["STPlz"].Columns["PLZ"].AllowDBNull = false;
                DsDaten.Tables["STPlz"].Columns["Ort"].AllowDBNull = false;

                DsDaten.Tables["STBundeslaender"].Columns["FK_ISOCode"].AllowDBNull = false;
                DsDaten.Tables["STBundeslaender"].Columns["Bundesland"].AllowDBNull = false;

                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        /// <summary>
        /// Laender, STBundeslaender and STLaenderZuRegion are committed before STPlz is written in
        /// a second transaction. A failure while writing STPlz therefore cannot undo the first
        /// commit.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Laender", true);
            IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("STBundeslaender", true);
            IDataAccessLayerBase.IDataAccessObject dao3 = getDataAccessObject("STPlz", true);
            IDataAccessLayerBase.IDataAccessObject dao4 = getDataAccessObject("STLaenderZuRegion", true);
            try
            {

                BeginnTran();
                dao.Update(DsDaten.Tables["Laender"]);
                dao2.Update(DsDaten.Tables["STBundeslaender"]);
                dao4.Update(DsDaten.Tables["STLaenderZuRegion"]);
                CommitTran();

                BeginnTran();
                dao3.Update(DsDaten.Tables["STPlz"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }

        }
        /// <summary>
        /// An empty IsoCode or a missing table reloads all rows. The view then shows rows whose
        /// FK_ISOCode equals IsoCode or is an empty string; for example, "AT" gives
        /// "(FK_ISOCode='AT' or FK_ISOCode='')".
        /// </summary>
        public void GetBundeslaenderZuLand(string IsoCode)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("STBundeslaender");
            if (!DsDaten.Tables.Contains("STBundeslaender") || IsoCode == "")
            {
                DsDaten.Merge(dao.GetDaten());
            }
            DsDaten.Tables["STBundeslaender"].DefaultView.RowFilter = "(FK_ISOCode='" + IsoCode + "' or FK_ISOCode='" + string.Empty + "')";

        }

        /// <summary>
        /// STPlz is loaded only while absent from DsDaten. An empty BL picks rows without
        /// FK_STBundeslaender; otherwise ("CH", "7") gives "Staat = 'CH' and FK_STBundeslaender =
        /// '7'".
        /// </summary>
        public void GetPlzZuLand(string IsoCode, string BL)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("STPlz");
            if (!DsDaten.Tables.Contains("STPlz")) DsDaten.Merge(dao.GetDaten());
            string filter = "Staat = '"+IsoCode+"'";
            if (BL == "") filter += " and FK_STBundeslaender is null ";
            else filter += " and FK_STBundeslaender = '" + BL.ToString() + "'";
            DsDaten.Tables["STPlz"].DefaultView.RowFilter = filter;
            
        }
        /// <summary>
        /// Region rows are fetched per country and kept. If the table exists, a load happens only
        /// when no row matches the filter yet, and the result is merged into that table.
        /// </summary>
        public void GetRegionZuLand(Guid pk_STLaender)
        {
            string filter = "FK_STLaender = '"+pk_STLaender+"'";

            if (DsDaten.Tables.Contains("STLaenderZuRegion"))
            {
                if (DsDaten.Tables["StLaenderZuRegion"].Select(filter).Length == 0)
                    
                        DsDaten.Tables["STLaenderZuRegion"].Merge(
                        addDsTable("STLaenderZuRegion", "STLaenderZuRegion", true, true, new string[] { pk_STLaender.ToString() }));
                
            }
            else
                DsDaten.Merge(
                    addDsTable("STLaenderZuRegion", new string[] { pk_STLaender.ToString() }));
            DsDaten.Tables["StLaenderZuRegion"].DefaultView.RowFilter = filter;
        }
    }
}
