/*
 * Runs the Landwirt search and supplies the lookup tables for its filter fields. GetMetaDaten
 * builds a static meta set, shared by all instances, from groups, contract types, intermediaries,
 * inspection results and person groups. Several of these tables get a leading "---" row.
 * fillBerater and fillStallSystem reload dependent lists on demand, into DsMetaDaten and into
 * DsStallSystemFilter, while GetDaten replaces DsDaten with the search result.
 */
using System;
using System.Linq;
using System.Data;

namespace Midetec.eCLib
{
    public class LandwirtSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        /// <summary>
        /// Belongs to each instance, unlike the static meta set, and is filled only by
        /// fillStallSystem.
        /// </summary>
        public DataSet DsStallSystemFilter = new DataSet();
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public LandwirtSuche()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            try
            {
                // Rows with PK_Gruppe 0 are deleted from both group lists. AcceptChanges on the
                // first list removes them for good before the partner groups are merged into it.
                DataTable dtComplete = GetGruppen("0","Gruppe",false,"Cnf");
                DataRow[] dra;
                dra = dtComplete.Select("PK_Gruppe = 0");
                foreach (DataRow dr in dra) dr.Delete();
                dtComplete.AcceptChanges();

                DataTable dtPartner = GetGruppen("0", "Gruppe", false, "Cnp");
                dra = dtPartner.Select("PK_Gruppe = 0");
                foreach (DataRow dr in dra) dr.Delete();
                dtComplete.Merge(dtPartner);

                ds.Tables.Add(dtComplete);
                
                
                ds.Tables.Add(GetHilfsDatenLeer("Vertragsart",StDeletedRow.Show));

                // Merged under the name hilVertragsart, beside the Vertragsart table added above.
                DataTable vaKakinchen = GetHilfsDaten("VertragsartKaninchen", StDeletedRow.Show);
                vaKakinchen.TableName = "hilVertragsart";
                ds.Merge(vaKakinchen);

                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("VermittlerPerson");
                DataTable dt = dao.GetDatenSuche(new string[] { null });
                AddLeerItem(dt, "Name");
                dt.TableName = "hilVermittler";
                ds.Tables.Add(dt);


                // Fills hilBeraterZuVermittler for Guid.Empty into DsMetaDaten rather than into
                // ds.
                Guid pk = Guid.Empty;
                fillBerater(pk.ToString());
                
                ds.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", StDeletedRow.Show));


                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("KontrollErgebnisZuKdl");
                dt = dao2.GetDaten(new string[] { null, "Z" });
                dt.TableName = "hilKontrollergebnisZ";
                ds.Tables.Add(dt);

                // The "---" row is built by hand. dt is already in ds, so inserting at index 0
                // still puts the row first in that table. Columns from index 1 on are made
                // nullable and writable so the unset fields may stay DBNull.
                DataRow dr2 = dt.NewRow();
                dr2[0] = Guid.Empty;
                dr2[1] = 0;
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    dt.Columns[i].AllowDBNull = true;
                    dt.Columns[i].ReadOnly = false;
                }
                dr2["Bezeichnung"] = "---";
                dr2["KO"] = 0;
                dr2["ZE"] = 1;
                dt.Rows.InsertAt(dr2, 0);


                // Renamed after the "---" row is added, so the table enters ds as
                // AlleKontrollstellen2.
                DataTable dt2 = GetAlleKontrollstellen("AlleKontrollstellen");
                AddLeerItem(dt2, "Bezeichnung");
                dt2.TableName = "AlleKontrollstellen2";
                ds.Tables.Add(dt2);
                

                    IDataAccessLayerBase.IDataAccessObject dao5 = getDataAccessObject("PersonZuGruppeCmb");
                    DataTable dt3 = dao5.GetDaten(new string[] { "Tierarzt",null });
                    dt3.TableName = "hilTierarzt";
                    AddLeerItem(dt3, "Name");
                    ds.Tables.Add(dt3);

                    IDataAccessLayerBase.IDataAccessObject dao6 = getDataAccessObject("PersonZuGruppeCmb");
                    DataTable dt4 = dao6.GetDaten(new string[] { "Abferkelring",null });
                    dt4.TableName = "hilAbferkelring";
                    AddLeerItem(dt4, "Name");
                    ds.Tables.Add(dt4);



                ds.Tables.Add(GetHilfsDatenLeer("SGDStatus", StDeletedRow.Show));

                ds.Tables.Add(GetHilfsDatenLeer("ProduktionsformOELN", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("Abrechnungskreis", StDeletedRow.Show));


                IDataAccessLayerBase.IDataAccessObject dao7 = getDataAccessObject("SpracheUsed");
                DataTable dt5 = dao7.GetDaten(new string[] { null });
                dt5.TableName = "hilSpracheUsed";
                ds.Tables.Add(dt5);

                
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        /// <summary>
        /// Puts a placeholder row first. The rows are copied aside, dt is emptied, a row with
        /// Guid.Empty in column 0 and "---" in spalte is added, and the old rows are imported after
        /// it, so rows A, B become ---, A, B. Column 0 must accept a Guid.
        /// </summary>
        private void AddLeerItem(DataTable dt, string spalte)
        {
            DataTable dtTemp = dt.Copy();
            dt.Clear();
            DataRow dr = dt.NewRow();
            dr[0] = Guid.Empty;
            for(int i= 1; i<dt.Columns.Count;i++)
            {
                dt.Columns[i].AllowDBNull = true;
                dt.Columns[i].ReadOnly = false;
            }

            dr[spalte] = "---";
            
            dt.Rows.Add(dr);

            foreach (DataRow draRead in dtTemp.Rows)
                dt.ImportRow(draRead);

        }



        /// <summary>
        /// Reset drops every table and relation of DsDaten, so the merged search result becomes its
        /// only content.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Reset(); // Nur die Daten, MetaDaten müssen /dürfen nicht verloren gehen Fehler Contentview 
            DsDaten.Merge(getDataAccessObject("LandwirtSuche").GetDatenSuche(param));

        }



        public void Update()
        {
        }


        /// <summary>
        /// Replaces any earlier StallSystemFilter rows with those for fk_gruppe.
        /// </summary>
        public void fillStallSystem(string fk_gruppe)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("StallSystemFilter");
            DataTable dt = dao.GetDaten(new string[] { fk_gruppe });
            if(DsStallSystemFilter.Tables.Contains("StallSystemFilter"))DsStallSystemFilter.Tables["StallSystemFilter"].Clear();
            DsStallSystemFilter.Merge(dt);
        }

        /// <summary>
        /// The clear matches only if the access object names its table BeraterZuVermittler, which
        /// the hil prefix turns into hilBeraterZuVermittler. A "---" row on BeraterName is put
        /// first.
        /// </summary>
        public void fillBerater(string pk_Vermittler)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("BeraterZuVermittler");
            if (DsMetaDaten.Tables.Contains("hilBeraterZuVermittler")) DsMetaDaten.Tables["hilBeraterZuVermittler"].Clear();
            DataTable dt = dao.GetDatenSuche(new string[] { pk_Vermittler });
            dt.TableName = "hil" + dt.TableName;
            AddLeerItem(dt, "BeraterName");
            DsMetaDaten.Merge(dt);


        }



    }
}
