/*
 * Loads, links and saves one Zertifizierer record and its many link tables through data access
 * objects from the base class. GetMetaDaten fills a static lookup DataSet that all instances
 * share. GetDaten gathers the record and its link tables into a temporary DataSet and relates them
 * by FK_Organ. It then clears and refills DsDaten with that data, the meta data and the history
 * rows. Update writes the tables back in one transaction, rolling back and rethrowing on any
 * failure, and GetKonzertdienstleistungzuOrganHistory only filters history rows that GetDaten has
 * already loaded.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
	public class Zertifizierer : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every instance sees the same lookup tables, and a GetMetaDaten call on any
        /// instance replaces them for all others.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Points the base class's meta property at the static field above instead of per-instance
        /// storage.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Zertifizierer()
		{
		}

        public override void GetMetaDaten()
        {
            // Starts from a new DataSet on each call, because adding a second table with a name
            // already present in one DataSet throws a DuplicateNameException.
            DsMeta = new DataSet();

            DataSet meta = DsMeta;

            meta.Tables.Add(GetHilfsDaten("Schulung", StDeletedRow.Show));

            meta.Tables.Add(GetHilfsDaten("AusbildungErlangtDurch", StDeletedRow.Show));

            meta.Tables.Add(GetSTPlz("STPlz"));

            meta.Tables.Add(GetBezirk("Bezirk"));

            meta.Tables.Add(GetBundeslaender("Bundesland"));

            meta.Tables.Add(GetHilfsDaten("NegativerKontrollgrund", StDeletedRow.Show));

            meta.Tables.Add(GetHilfsDatenLeer("AusbildungZuOrganFunktion", StDeletedRow.Show));
            
            meta.Tables.Add(GetHilfsDatenLeer("AusbildungZuOrganStatus", StDeletedRow.Show));

            // The client key comes from the static member of the User type, not from the instance
            // User property set on the data access objects elsewhere.
            meta.Tables.Add(GetAlleKonZertDienstleistungen("Dienstleistung", true, true, true, true, Midetec.eCLib.User.FK_Client));
        }


		/// <summary>
		/// Loads the KontrolldienstleistungZuOrgan rows for param[0] and param[1] with a fixed
		/// third argument "0". It merges them into ds when one is given, otherwise into DsDaten, so
		/// param must have at least two elements.
		/// </summary>
		public void GetDatenKDLZuOrgan(String[] param, DataSet ds)
		{
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KontrolldienstleistungZuOrgan");
			dao.Sprache = base.Sprache;
			dao.User = User;

			// Runs even when the rows go to ds. Merge matches rows by primary key and never
			// deletes, so without this Clear the rows of a previously loaded record would stay in
			// DsDaten next to the new ones.
			if (DsDaten.Tables.Contains("KontrolldienstleistungZuOrgan"))
				DsDaten.Tables["KontrolldienstleistungZuOrgan"].Clear();

			if (ds != null)
				ds.Merge(dao.GetDaten(new string[] {param[0],param[1],"0"})); 
			else
				DsDaten.Merge(dao.GetDaten(new string[] {param[0],param[1],"0"}));
		}


        /// <summary>
        /// param[0] is the organ key passed to every data access object, and param[1] goes to the
        /// KDL and history loads. KontrollZeitZuOrgan and KontrollStelleZuOrgan receive the whole
        /// array.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsTemp = new DataSet();

            // Unlike the link-table objects below, this one and the KontrollartenNotZuOrgan object
            // get no Sprache or User before their GetDaten calls.
            IDataAccessLayerBase.IDataAccessObject daoZertifizierer = this.getDataAccessObject("Zertifizierer");
            IDataAccessLayerBase.IDataAccessObject daoTerritorialeAusbildungZuOrgan = this.getDataAccessObject("AusbildungZuOrgan");
            daoTerritorialeAusbildungZuOrgan.Sprache = base.Sprache;
            daoTerritorialeAusbildungZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoSpezialgebietZuOrgan = this.getDataAccessObject("SpezialgebietZuOrgan");
			daoSpezialgebietZuOrgan.Sprache = base.Sprache;
			daoSpezialgebietZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoKulturkategorieZuOrgan = this.getDataAccessObject("KulturkategorienZuOrgan");
            daoKulturkategorieZuOrgan.Sprache = base.Sprache;
            daoKulturkategorieZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoTiergattungZuOrgan = this.getDataAccessObject("TiergattungZuOrgan");
            daoTiergattungZuOrgan.Sprache = base.Sprache;
            daoTiergattungZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoSpracheZuOrgan = this.getDataAccessObject("SpracheZuOrgan");
			daoSpracheZuOrgan.Sprache = base.Sprache;
			daoSpracheZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoWarenGruppeZuOrgan = this.getDataAccessObject("WarengruppeZuOrgan");
			daoWarenGruppeZuOrgan.Sprache = base.Sprache;
			daoWarenGruppeZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoNegListePersonZuOrgan = this.getDataAccessObject("NegListePersonZuOrgan");
            daoNegListePersonZuOrgan.Sprache = base.Sprache;
            daoNegListePersonZuOrgan.User = User;

            IDataAccessLayerBase.IDataAccessObject daoKontrollZeitZuOrgan = this.getDataAccessObject("KontrollZeitZuOrgan");
            daoKontrollZeitZuOrgan.Sprache = base.Sprache;
            daoKontrollZeitZuOrgan.User = User;

            IDataAccessLayerBase.IDataAccessObject daoGruppeZuOrgan = this.getDataAccessObject("GruppeZuOrgan");
            daoGruppeZuOrgan.Sprache = base.Sprache;
            daoGruppeZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoKontrollergebnisZuOrgan = this.getDataAccessObject("KontrollergebnisZuOrgan");
            daoKontrollergebnisZuOrgan.Sprache = base.Sprache;
            daoKontrollergebnisZuOrgan.User = User;
            IDataAccessLayerBase.IDataAccessObject daoKontrollStelleZuOrgan = this.getDataAccessObject("KontrollStelleZuOrgan");
            daoKontrollStelleZuOrgan.Sprache = base.Sprache;
            daoKontrollStelleZuOrgan.User = User;

            IDataAccessLayerBase.IDataAccessObject daoKontrollartenNotZuOrgan = this.getDataAccessObject("KontrollartenNotZuOrgan");
            // Tables.Add throws if a returned table already belongs to another DataSet or repeats
            // a name already in dsTemp. The names must also match those used in the relations
            // below, where a missing table gives a NullReferenceException.
            dsTemp.Tables.Add(daoKontrollartenNotZuOrgan.GetDaten(new string[] { param[0] }));
            dsTemp.Tables.Add(daoZertifizierer.GetDaten(new string[] { param[0] }));
            string FK_Organ = null;
            // Throws an IndexOutOfRangeException when no Zertifizierer row exists for param[0].
            // The loads after this line therefore never run for an unknown key.
            FK_Organ = dsTemp.Tables["Zertifizierer"].Rows[0]["PK_Zertifizierer"].ToString();
            dsTemp.Tables.Add(daoTerritorialeAusbildungZuOrgan.GetDaten(new string[]{param[0]}));
            dsTemp.Tables.Add(daoSpezialgebietZuOrgan.GetDaten(new string[] { param[0], "Spezialgebiet", Midetec.eCLib.User.FK_Client.ToString() }));
            dsTemp.Tables.Add(daoSpracheZuOrgan.GetDaten(new string[] { param[0], "Sprache" }));
            dsTemp.Tables.Add(daoWarenGruppeZuOrgan.GetDaten(new string[]{param[0]}));
            // The KDL rows enter dsTemp through Merge rather than Tables.Add, and this call also
            // empties the KDL table already held in DsDaten.
            GetDatenKDLZuOrgan(param, dsTemp);
            dsTemp.Tables.Add(daoNegListePersonZuOrgan.GetDaten(new string[]{param[0]}));
            dsTemp.Tables.Add(daoKontrollZeitZuOrgan.GetDaten(param));
            dsTemp.Tables.Add(daoKulturkategorieZuOrgan.GetDaten(new string[] { param[0], "Kulturkategorien" }));
            dsTemp.Tables.Add(daoTiergattungZuOrgan.GetDaten(new string[] { param[0], "Tiergattung" }));
            dsTemp.Tables.Add(daoGruppeZuOrgan.GetDaten(new string[]{param[0]}));
            dsTemp.Tables.Add(daoKontrollergebnisZuOrgan.GetDaten(new string[] { param[0], "Kontrollergebnis" }));
            dsTemp.Tables.Add(daoKontrollStelleZuOrgan.GetDaten(param));


            dsTemp.Tables.Add(FillDatenTable("OrganZuLandKategorie", param[0]));

            //DataRelation 
            dsTemp.Relations.Add("ZertifiziererAusbildungZuOrgan", 
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["AusbildungZuOrgan"].Columns["FK_Organ"],
                        false);

            // Each relation links Zertifizierer.FK_Organ to the child's FK_Organ with
            // createConstraints false, so no unique or foreign key constraint is created. Child
            // rows without a matching parent are accepted, and the relations serve only for
            // navigation such as GetChildRows.
            dsTemp.Relations.Add("ZertifiziererSpezialgebietZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["SpezialgebietZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("ZertifiziererSpracheZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["SpracheZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("ZertifiziererWarengruppeZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["WarengruppeZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("ZertifiziererKontrolldienstleistungZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["KontrolldienstleistungZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("ZertifiziererNegListePersonZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["NegListePersonZuOrgan"].Columns["FK_Organ"],
                        false);

            // This relation shares its name with its child table, as KontrollergebnisZuOrgan and
            // KontrollStelleZuOrgan do below. Relation names and table names are kept in separate
            // collections, so the names don't clash.
            dsTemp.Relations.Add("KontrollZeitZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["KontrollZeitZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("ZertifiziererKulturkategorienZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["KulturkategorienZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("ZertifiziererTiergattungZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["TiergattungZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("ZertifiziererGruppeZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["GruppeZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("KontrollergebnisZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["KontrollergebnisZuOrgan"].Columns["FK_Organ"],
                        false);

            dsTemp.Relations.Add("KontrollStelleZuOrgan",
                        dsTemp.Tables["Zertifizierer"].Columns["FK_Organ"],
                        dsTemp.Tables["KontrollStelleZuOrgan"].Columns["FK_Organ"],
                        false);
            // Constraints stay off while tables are half cleared and half merged. Setting the flag
            // back to true in finally checks every row and throws a ConstraintException if any
            // constraint fails.
            DsDaten.EnforceConstraints = false;
            try
            {
                // Walks from the last table down to index 1, so the table at index 0 is never
                // cleared. With five tables, i runs 5, 4, 3, 2 and clears indexes 4 to 1.
                for (int i = DsDaten.Tables.Count; i > 1; i--)
                {
                    DataTable tbl = DsDaten.Tables[i - 1];
                    tbl.Clear();
                }

                // The history table is loaded straight into DsDaten, after the clear loop, so
                // that the loop cannot clear it wherever it sits.
                GetHistoryDaten(param[0], param[1]);
                // Tables that already exist are matched by name and their rows by primary key.
                // Tables and relations missing from DsDaten are added from dsTemp.
                DsDaten.Merge(dsTemp);
                // Merged last, so the lookup tables sit in DsDaten next to the record data for
                // binding.
                DsDaten.Merge(this.DsMetaDaten);
            }
            finally
            {
                DsDaten.EnforceConstraints = true;
            }
        }

        public void GetHistoryDaten(string PK_Organ, string FK_Konzertsaison)
        {
            // Passes the organ key, a null middle argument and the FK_Konzertsaison value as the
            // query parameters.
            addDsTable("KonzertdienstleistungzuOrganHistory", "KonzertdienstleistungzuOrganHistory", true, false, new string[] { PK_Organ, null, FK_Konzertsaison });
        }
        public void GetKonzertdienstleistungzuOrganHistory(string FK_KonZertdienstleistung)
        {
            // The table must already be in DsDaten from GetDaten, or this line throws a
            // NullReferenceException. Single quotes are doubled so the key stays a string literal
            // in the filter expression: a'b becomes FK_KonZertdienstleistung = 'a''b'. A null key
            // filters on the empty string.
            DsDaten.Tables["KonzertdienstleistungzuOrganHistory"].DefaultView.RowFilter = "FK_KonZertdienstleistung = '" + (FK_KonZertdienstleistung ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Writes back every loaded table except the history and meta tables, each through its own
        /// data access object.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoZertifizierer = this.getDataAccessObject("Zertifizierer", true);
                IDataAccessLayerBase.IDataAccessObject daoTerritorialeAusbildungZuOrgan = this.getDataAccessObject("AusbildungZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoSpezialgebietZuOrgan = this.getDataAccessObject("SpezialgebietZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoSpracheZuOrgan = this.getDataAccessObject("SpracheZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoWarenGruppeZuOrgan = this.getDataAccessObject("WarengruppeZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoKontrolldienstleistungZuOrgan = this.getDataAccessObject("KontrolldienstleistungZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoNegListePersonZuOrgan = this.getDataAccessObject("NegListePersonZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoKontrollZeitZuOrgan = this.getDataAccessObject("KontrollZeitZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoKulturkategorienZuOrgan = this.getDataAccessObject("KulturkategorienZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoTiergattungZuOrgan = this.getDataAccessObject("TiergattungZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoGruppeZuOrgan = this.getDataAccessObject("GruppeZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoKontrollergebnisZuOrgan = this.getDataAccessObject("KontrollergebnisZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoKontrollStelleZuOrgan = this.getDataAccessObject("KontrollStelleZuOrgan", true);
                IDataAccessLayerBase.IDataAccessObject daoOrganZuLandKategorie = this.getDataAccessObject("OrganZuLandKategorie", true);
                IDataAccessLayerBase.IDataAccessObject daoKontrollartenNotZuOrgan = this.getDataAccessObject("KontrollartenNotZuOrgan", true);
				// Starts the transaction only after all data access objects exist. Zertifizierer
				// is written first and its link tables after it.
				BeginnTran();                
                daoZertifizierer.Update(DsDaten.Tables["Zertifizierer"]);
                daoTerritorialeAusbildungZuOrgan.Update(DsDaten.Tables["AusbildungZuOrgan"]);
                daoSpezialgebietZuOrgan.Update(DsDaten.Tables["SpezialgebietZuOrgan"]);
                daoSpracheZuOrgan.Update(DsDaten.Tables["SpracheZuOrgan"]);
                daoWarenGruppeZuOrgan.Update(DsDaten.Tables["WarengruppeZuOrgan"]);
                daoKontrolldienstleistungZuOrgan.Update(DsDaten.Tables["KontrolldienstleistungZuOrgan"]);
                daoNegListePersonZuOrgan.Update(DsDaten.Tables["NegListePersonZuOrgan"]);
                daoKontrollZeitZuOrgan.Update(DsDaten.Tables["KontrollZeitZuOrgan"]);
                daoKulturkategorienZuOrgan.Update(DsDaten.Tables["KulturkategorienZuOrgan"]);
                daoTiergattungZuOrgan.Update(DsDaten.Tables["TiergattungZuOrgan"]);
                daoGruppeZuOrgan.Update(DsDaten.Tables["GruppeZuOrgan"]);
                daoKontrollergebnisZuOrgan.Update(DsDaten.Tables["KontrollergebnisZuOrgan"]);
                daoKontrollStelleZuOrgan.Update(DsDaten.Tables["KontrollStelleZuOrgan"]);
                daoKontrollartenNotZuOrgan.Update(DsDaten.Tables["KontrollartenNotZuOrgan"]);
                daoOrganZuLandKategorie.Update(DsDaten.Tables["OrganZuLandKategorie"]);
                                
				// Reached only when all fifteen Update calls succeed, so the tables are committed
				// together or not at all.
				CommitTran();
			
			}
			catch
			{
				RollBackTran();
				// A bare throw keeps the original exception and its stack trace after the
				// rollback.
				throw ;
			}
        }
	}
}
