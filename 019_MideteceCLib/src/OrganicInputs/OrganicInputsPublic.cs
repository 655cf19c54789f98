/*
 * Loads read-only product search and detail data into Daten and keeps lookup tables in a meta
 * DataSet that every instance shares through a static field. GetMetaDaten fills that meta set with
 * two helper tables, the product tree both whole and cut to level 1, and a service table limited
 * to rows flagged MeinMandant and ShowInWeb. Both load methods merge the meta tables into Daten
 * after filling. The detail load then uses the whole tree to derive the Hauptkategorie text.
 * GetDaten and Update throw, so only the search and key-based loads work.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using Midetec.Core;
using System.Windows.Forms;

namespace Midetec.eCLib.OrganicInputs
{
    public class OrganicInputsPublic : eCDataLib, IDataLib
    {
        public enum OIClients
        {
            FIBLCH = 2, 
            FIBLDE = 3,
            WelvoVia = 4
        }

        public static string OBJECTNAME = "OrganicInputsPublic";

        public static string DATATABLENAME = "OIVerarbeitungsproduktPublic";
        public static string DATATABLENAMEKDL = "OIVerarbeitungsproduktKDLPublic";
        private static DataSet _dsMeta;

        public OrganicInputsPublic()
        {
        }

        /// <summary>
        /// konstruireren eines Objektes mit gültigen Daten
        /// </summary>
        /// <param name="daten"></param>
        public OrganicInputsPublic(DataSet daten)
            : this()
        {
            Daten = daten;
        }

        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDatenLeer("YesNo", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("ProduktDetailEinsatzBereichZS", StDeletedRow.Show));
            IDataAccessLayerBase.IDataAccessObject objDataAccess = getDataAccessObject("ProdukstammTree");
            DataTable dt = objDataAccess.GetDaten(new string[] {ProduktStamm.PK_BetriebsmittelRoot.ToString() });

            // The unfiltered copy keeps every tree level under its own name, so setKategorie can
            // later find any row in it and follow FK_Vorgaenger upward.
            DataTable newDT = dt.Copy();
            newDT.TableName = "ProdukstammTreeSubkategorie";
            DsMeta.Tables.Add(newDT);

            // Keeps level-1 rows except one fixed row. ToTable returns a new table, which is then
            // keyed on its first column so rows can be found by key.
            dt.DefaultView.RowFilter = "Ebene = 1 and PK_Produktstamm <> 'E7FAC9DC-30D9-420B-ABD0-EC2356A0E883'";
            dt = dt.DefaultView.ToTable();
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            DsMeta.Tables.Add(dt);

            // liest alle KDL-Dienstleistungen auch mandantenübergreifend
            DataTable dtKDL = GetAlleKonZertDienstleistungen("AlleKonZertDienstleistungen", true, false, true, false);   // #5169

            dtKDL.DefaultView.RowFilter = "MeinMandant = 1 and ShowInWeb = 1";
            dtKDL = dtKDL.DefaultView.ToTable();
            dtKDL.PrimaryKey = new DataColumn[] { dtKDL.Columns[0] };

            dtKDL.Columns.Add("BezeichnungLang", typeof(string));

            foreach (DataRow dr in dtKDL.Rows)
            {
                // Verordnung is used unless it is empty or DBNull, which ToString turns into "",
                // and then Bezeichnung is used. For example, an empty Verordnung with Bezeichnung
                // "X" gives "X".
                dr["BezeichnungLang"] = dr["Verordnung"].ToString() == "" ? dr["Bezeichnung"].ToString() : dr["Verordnung"].ToString();
            }

            DsMeta.Tables.Add(dtKDL);
        }

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public void getDatenSuche(string handelsbezeichnung, Guid fkKategorie, Guid fkSubkategorie, Guid fkKDL, string anbieter, int biozertifiziert, 
            int fkAnwendungsgebiet, string kategorieFilter, string subKategorieFilter)
        {
            string biozertifizeitTrueFalse = null;

            // A value of 0 or below leaves the parameter null, meaning no filter. A value of 1
            // gives "1", and any other positive value, such as 2, gives "0".
            if (biozertifiziert > 0)
                biozertifizeitTrueFalse = biozertifiziert == 1 ? "1" : "0";

            this.FillDaten(DATATABLENAME, new string[] { 
                handelsbezeichnung,
                ConvertEx.ToString(fkKategorie),
                ConvertEx.ToString(fkSubkategorie),
                ConvertEx.ToString(fkKDL), // #5017
                anbieter,
                biozertifizeitTrueFalse, // blank für alle; 1 (true) für true, 0 (false) für false
                fkAnwendungsgebiet.ToString(),
                kategorieFilter
                , subKategorieFilter
            }, SearchMethod.Search);

            Daten.Merge(MetaDaten);

            LoadEinstellung("Reportpfad");
        }

        public void getDaten(Guid pkVerarbeitungsproduktZuVerarbeiter)
        {
            this.FillDaten(DATATABLENAME, pkVerarbeitungsproduktZuVerarbeiter, SearchMethod.WithParameter);

            // FK_Saison of the first loaded row becomes the second parameter of the service query.
            // When no row was loaded it is null.
            var fk = Daten.Tables[DATATABLENAME].Rows.Count > 0 ? TB.toGuid(Daten.Tables[DATATABLENAME].Rows[0]["FK_Saison"]).ToString() : null;

            this.FillDaten(DATATABLENAMEKDL, new string[]
            {
                pkVerarbeitungsproduktZuVerarbeiter.ToString(),
                fk
            }, SearchMethod.WithParameter);

            this.FillDaten("ProduktStammZuVerProduktZuVerarbeiter", pkVerarbeitungsproduktZuVerarbeiter, SearchMethod.WithParameter);

            // This merge must run before setKategorie, which reads ProdukstammTreeSubkategorie
            // from Daten and not from the meta set.
            Daten.Merge(MetaDaten);

            if (Daten.Tables[DATATABLENAME].Rows.Count > 0)
                Daten.Tables[DATATABLENAME].Rows[0]["Hauptkategorie"] = setKategorie();
        }

        /// <summary>
        /// Joins the distinct level-1 names of all assigned products. For example, products under
        /// A, B and A again build "A, B, ", and Trim strips commas and spaces at both ends to give
        /// "A, B".
        /// </summary>
        private string setKategorie()
        {
            string kategorien = "";

            foreach (DataRow dr in Daten.Tables["ProduktStammZuVerProduktZuVerarbeiter"].Rows)
            {
                string kat = setKategorie(TB.toGuid(dr["FK_ProduktStamm"]));

                // Repeats are found by substring search on the text joined so far. Null or empty
                // names are skipped.
                if (!string.IsNullOrEmpty(kat) && kategorien.IndexOf(kat) == -1)
                    kategorien += kat + ", ";
            }

            return kategorien.Trim(", ".ToCharArray());
        }

        /// <summary>
        /// Climbs from the given row through FK_Vorgaenger until it reaches level 1 and returns
        /// that row's BezeichnungLoc. A level-0 row or a key not in the table gives null, and a
        /// level-3 row recurses twice. Rows.Find needs a primary key on that table.
        /// </summary>
        private string setKategorie(Guid fkKategorie)
        {
            DataRow drKat = Daten.Tables["ProdukstammTreeSubkategorie"].Rows.Find(fkKategorie);

            if (drKat == null)
                return null;

            Guid vorgaenger = TB.toGuid(drKat["FK_Vorgaenger"]);

            if ((int)drKat["Ebene"] == 1)
                return (string)drKat["BezeichnungLoc"];
            else if ((int)drKat["Ebene"] == 0)
                return null;
            else
                return setKategorie(vorgaenger);
        }

        public void Update()
        {
            throw new NotSupportedException();
        }
    }
}
