/*
 * Loads everything attached to one organ into DsDaten and writes it back. GetDaten pulls a fixed
 * list of link tables, each through a data-access object given the caller's Sprache and User, and
 * gives most of them an FK_Organ default so new rows point at the organ being edited. Lookup
 * tables live in the static _dsMeta, shared by every Organ instance. Update writes the tables back
 * in one transaction and includes KontrolldienstleistungZuOrgan, which here only LoadKDLZuOrgan or
 * GetDatenMitSaison adds, so one of those runs before Update.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using System;
using System.Data;

namespace Midetec.eCLib.Zertifikate
{
	/// <summary>
	/// Summary description for Organ.
	/// </summary>
    public class Organ : eCDataLib, IDataLib
    {
        #region Members
        /// <summary>
        /// Key of the shared entry in LocObjectStore; with the organ kind appended it also names
        /// the per-kind entry, e.g. OrganArt.Kontrollor gives "OrganKontrollor".
        /// </summary>
        public const string _Organ = "Organ";
        /// <summary>
        /// Static, so one set of lookup tables serves all Organ instances, and a GetMetaDaten call
        /// on any instance replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion

        /// <summary>
        /// Set once by the constructor; GetDaten uses it to pick the LocObjectStore entry that
        /// receives the shared Organ data.
        /// </summary>
        public OrganArt _organArt { get; private set; }

        public Organ(OrganArt organArt)
        {
            _organArt = organArt;
        }

        #region MetaDaten
        override protected DataSet _DsMeta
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

            // A new DataSet replaces any earlier metadata on each call, so the tables added below
            // make up the whole lookup set.
            DataSet ds = this.DsMeta = new DataSet();

            ds.Tables.Add(GetHilfsDaten("Schulung", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("AusbildungErlangtDurch", eCDataLib.StDeletedRow.Show));

            ds.Tables.Add(GetSTPlz("STPlz"));
            ds.Tables.Add(GetBezirk("Bezirk"));
            ds.Tables.Add(GetBundeslaender("Bundesland"));
            ds.Tables.Add(GetHilfsDaten("NegativerKontrollgrund", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetAlleLaenderZuAdresse("Laender"));
        }
        #endregion

        public Guid PK_Organ { get; private set; }

        #region IDataLib Members 

		/// <summary>
		/// Empty: a caller going through IDataLib loads nothing, so the typed GetDaten overload is
		/// the one that fills DsDaten.
		/// </summary>
		void IDataLib.GetDaten(string[] param)
		{

        }

        public void GetDaten(Guid pk_Organ, Guid FK_Kontrollor)
        {
            PK_Organ = pk_Organ;
            // Copies the shared entry into the one for this organ kind (for OrganArt.Reviewer,
            // "Organ" into "OrganReviewer"), passing false as Merge's second argument.
            this.LocObjectStore[_Organ + _organArt].Merge(this.LocObjectStore[_Organ], false);

            // This table is read through an inline DAO without Sprache or User being set, unlike
            // the tables below; Update still writes it back with the others.
            setFK_OrganDefault(pk_Organ, addDsTable(getDataAccessObject("KontrollartenNotZuOrgan").GetDaten(new string[] { pk_Organ.ToString() })));

            DataTable dt;
            IDataAccessObject dao;

            dao = getDataAccessObject("KontrollZeitZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            // New time-window rows start at 00:00 to 00:00 with Monday to Saturday set to 1; no
            // default is given here for any other day column.
            dt = setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString() })));
            dt.Columns["UhrzeitVon"].DefaultValue = "00:00";
            dt.Columns["UhrzeitBis"].DefaultValue = "00:00";
            dt.Columns["Mo"].DefaultValue = 1;
            dt.Columns["Di"].DefaultValue = 1;
            dt.Columns["Mi"].DefaultValue = 1;
            dt.Columns["Do"].DefaultValue = 1;
            dt.Columns["Fr"].DefaultValue = 1;
            dt.Columns["Sa"].DefaultValue = 1;

            dao = getDataAccessObject("KontrollStelleZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            dt = setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString() })));
            // Each row created through NewRow gets its own FK_KontrollStelle from Guid.NewGuid().
            dt.TableNewRow += (sender, e) => e.Row["FK_KontrollStelle"] = Guid.NewGuid();

            dao = getDataAccessObject("AusbildungZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString() })));

            dao = getDataAccessObject("SpezialgebietZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString(), "Spezialgebiet" })));

            dao = getDataAccessObject("SpracheZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString(), "Sprache" })));

            dao = getDataAccessObject("WarengruppeZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString() })));

            dao = getDataAccessObject("NegListePersonZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString() })));
            // New negative-list entries start with a null Ende.
            DsDaten.Tables["NegListePersonZuOrgan"].Columns["Ende"].DefaultValue = DBNull.Value;

            dao = getDataAccessObject("KulturkategorienZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString(), "Kulturkategorien" })));

            dao = getDataAccessObject("TiergattungZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString(), "Tiergattung" })));

			// Group links come through the GruppeZuOrgan class, scoped by the client of
			// Ticket.User, not through a plain DAO, and get no FK_Organ default.
			GruppeZuOrgan prein = new GruppeZuOrgan();
            prein.GetDaten(new string[] { pk_Organ.ToString(), Ticket.User.FK_Client.ToString() });
            // Copy is needed because a DataTable can belong to only one DataSet, and the original
            // still sits in prein.DsDaten.
            DataTable dtGruppeZuOrgan = prein.DsDaten.Tables[0].Copy();
            addDsTable(dtGruppeZuOrgan);

            dao = getDataAccessObject("KontrollergebnisZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString(), "Kontrollergebnis" })));

            addDsTable("OrganZuLandKategorie", new string[] { pk_Organ.ToString() });

            // Called with Guid.Empty so the table exists before any KDL is chosen, since Update
            // writes it in every run; later calls with a real KDL id add its rows on demand.
            GetWarengruppeZuKonzertdienstleistungzuOrgan(Guid.Empty);

            // One source, two tables: the "1","0" arguments fill GebietBevorzugt and "0","1" fill
            // GebietEingeschraenkt, both for the given FK_Kontrollor.
            RegisterAutoSetPK(addDsTable("KontrollorZuGebiet", "GebietBevorzugt", true, new string[] { FK_Kontrollor.ToString(), "1", "0" }));
            RegisterAutoSetPK(addDsTable("KontrollorZuGebiet", "GebietEingeschraenkt", true, new string[] { FK_Kontrollor.ToString(), "0", "1" }));

            // Defaults mirror the load arguments, so a new row in either table carries that
            // table's flags and FK_Kontrollor.
            DsDaten.Tables["GebietBevorzugt"].Columns["FK_Kontrollor"].DefaultValue = FK_Kontrollor;
            DsDaten.Tables["GebietBevorzugt"].Columns["Bevorzugt"].DefaultValue = true;
            DsDaten.Tables["GebietBevorzugt"].Columns["Eingeschraenkt"].DefaultValue = false;

            DsDaten.Tables["GebietEingeschraenkt"].Columns["FK_Kontrollor"].DefaultValue = FK_Kontrollor;
            DsDaten.Tables["GebietEingeschraenkt"].Columns["Bevorzugt"].DefaultValue = false;
            DsDaten.Tables["GebietEingeschraenkt"].Columns["Eingeschraenkt"].DefaultValue = true;

            // History is taken for the season in Midetec.eCLib.User, not for a season passed in.
            GetHistory(pk_Organ.ToString(), Midetec.eCLib.User.FK_KonzertSaisonGuid.ToString());

            // Called last, after all tables above are in DsDaten.
            mergeMetadatenToDsDaten();
		}

        /// <summary>
        /// The table is read with the organ and season keys and a null middle argument;
        /// GetKonzertdienstleistungzuOrganHistory later narrows only its view.
        /// </summary>
        public void GetHistory(string PK_Organ, string FK_konzertsaison)
        {
            addDsTable("KonzertdienstleistungzuOrganHistory", "KonzertdienstleistungzuOrganHistory", true, false, new string[] { PK_Organ, null, FK_konzertsaison });
        }

        /// <summary>
        /// Unlike GetDaten, both the KDL table and its history use the season passed in.
        /// </summary>
        public void GetDatenMitSaison(Guid pk_Organ, Guid fk_KonZertSaison, bool selbstAusfkunft)
        {
            LoadKDLZuOrgan(pk_Organ, fk_KonZertSaison, selbstAusfkunft);
            GetHistory(pk_Organ.ToString(), fk_KonZertSaison.ToString());
        }

        public void LoadKDLZuOrgan(Guid pk_Organ, Guid fk_KonZertSaison, bool selbstAusfkunft)
        {
            DataTable dt;
            IDataAccessObject dao = getDataAccessObject("KontrolldienstleistungZuOrgan");
            dao.Sprache = this.Sprache;
            dao.User = User;
            // The flag becomes "1" or "0" as the third query argument.
            dt = setFK_OrganDefault(pk_Organ, addDsTable(dao.GetDaten(new string[] { pk_Organ.ToString(), fk_KonZertSaison.ToString(), selbstAusfkunft ? "1" : "0" })));
            // New KDL rows default to the season they were loaded for.
            dt.Columns["FK_Konzertsaison"].DefaultValue = fk_KonZertSaison;
        }


        /// <summary>
        /// Returns the same table so calls can chain on addDsTable; a table without an FK_Organ
        /// column makes the indexer return null and this throws NullReferenceException.
        /// </summary>
        static private DataTable setFK_OrganDefault(Guid pk_Organ, DataTable dt)
        { 
            dt.Columns["FK_Organ"].DefaultValue = pk_Organ;
            return dt;
        }

        /// <summary>
        /// Filtert die History nach Konzertdienstleistung
        /// </summary>
        /// <param name="FK_KonZertdienstleistung">ID der Konzertdienstleistung nach der gefiltert werden soll</param>
        public void GetKonzertdienstleistungzuOrganHistory(string FK_KonZertdienstleistung)
        {
            // Sets only the default view's filter; the rows stay in the table and Update still
            // writes all of them. Example: id abc gives FK_KonZertdienstleistung = 'abc'.
            DsDaten.Tables["KonzertdienstleistungzuOrganHistory"].DefaultView.RowFilter = "FK_KonZertdienstleistung = '" + FK_KonZertdienstleistung + "'";
        }

        /// <summary>
        /// Filtert die Warengruppen nach KDL
        /// </summary>
        /// <param name="PK_KdlZuOrgan">ID der KDL</param>
        public void GetWarengruppeZuKonzertdienstleistungzuOrgan(Guid PK_KdlZuOrgan)
        {
            // Guid formats with hyphens, e.g. FK_KdlZuOrgan =
            // '1b4e28ba-2fa1-11d2-883f-0016d3cca427'; the same text serves as Select filter and
            // view filter.
            string filter = "FK_KdlZuOrgan = '" + PK_KdlZuOrgan + "'";


			if (DsDaten.Tables.Contains("WarengruppeZuKonzertdienstleistungzuOrgan"))
			{
				// Once the table exists, the empty Guid never triggers a fetch.
				if (PK_KdlZuOrgan != Guid.Empty)
				{

					// Rows already present for this KDL mean it was fetched before; a KDL with no
					// stored rows is fetched again on each call.
					DataRow[] rows = DsDaten.Tables["WarengruppeZuKonzertdienstleistungzuOrgan"].Select(filter);

					//Daten schon geladen? Dann nicht erneut laden
					if (rows.Length == 0)
					{
						IDataAccessObject dao = getDataAccessObject("WarengruppeZuKonzertdienstleistungzuOrgan");

						DsDaten.Tables["WarengruppeZuKonzertdienstleistungzuOrgan"].Merge(dao.GetDaten(new string[] { PK_KdlZuOrgan.ToString() }));
					}
				}
			}
			else
			{
				// The first call creates the table with the given id as its only query argument;
				// from GetDaten this is Guid.Empty.
				addDsTable("WarengruppeZuKonzertdienstleistungzuOrgan", new string[] { PK_KdlZuOrgan.ToString() });
			}

            // Set on every path, so the view shows only this KDL's rows whether they were just
            // fetched, already present or absent.
            DsDaten.Tables["WarengruppeZuKonzertdienstleistungzuOrgan"].DefaultView.RowFilter = filter;
        }


		/// <summary>
		/// All DAOs are fetched first, then the tables are written in the fixed order below and
		/// committed together; any exception rolls back and is rethrown with throw;, keeping its
		/// stack trace.
		/// </summary>
		public void Update()
		{
			try
			{
				IDataAccessObject daoAusbildungZuOrgan = getDataAccessObject("AusbildungZuOrgan", true);

				IDataAccessObject daoSpezialgebietZuOrgan = getDataAccessObject("SpezialgebietZuOrgan", true);

				IDataAccessObject daoSpracheZuOrgan = getDataAccessObject("SpracheZuOrgan", true);

				IDataAccessObject daoWarengruppeZuOrgan = getDataAccessObject("WarengruppeZuOrgan", true);

				IDataAccessObject daoKontrolldienstleistungZuOrgan = getDataAccessObject("KontrolldienstleistungZuOrgan", true);

				IDataAccessObject daoNegListePersonZuOrgan = getDataAccessObject("NegListePersonZuOrgan", true);

                IDataAccessObject daoKontrollZeitZuOrgan = getDataAccessObject("KontrollZeitZuOrgan", true);

                IDataAccessObject daoKulturkategorienZuOrgan = getDataAccessObject("KulturkategorienZuOrgan", true);

                IDataAccessObject daoTiergattungZuOrgan = getDataAccessObject("TiergattungZuOrgan", true);

                IDataAccessObject daoGruppeZuOrgan = getDataAccessObject("GruppeZuOrgan", true);

                IDataAccessObject daoKontrollergebnisZuOrgan = getDataAccessObject("KontrollergebnisZuOrgan", true);

                IDataAccessObject daoKontrollStelleZuOrgan = getDataAccessObject("KontrollStelleZuOrgan", true);

				IDataAccessObject daoOrganZuLandKategorie = getDataAccessObject("OrganZuLandKategorie", true);

				IDataAccessObject daoWarengruppeZuKonzertdienstleistungzuOrgan = getDataAccessObject("WarengruppeZuKonzertdienstleistungzuOrgan", true);

                // Two DAOs for the same source, one per table name, because GebietBevorzugt and
                // GebietEingeschraenkt are held as separate tables.
                IDataAccessObject dao = getDataAccessObject("KontrollorZuGebiet", true);

                IDataAccessObject daoEingeschraenkt = getDataAccessObject("KontrollorZuGebiet", true);

                IDataAccessObject daoKontrollartenNotZuOrgan = getDataAccessObject("KontrollartenNotZuOrgan", true);

				BeginnTran();

				daoAusbildungZuOrgan.Update(DsDaten.Tables["AusbildungZuOrgan"]);

				daoSpezialgebietZuOrgan.Update(DsDaten.Tables["SpezialgebietZuOrgan"]);

				daoSpracheZuOrgan.Update(DsDaten.Tables["SpracheZuOrgan"]);

				daoWarengruppeZuOrgan.Update(DsDaten.Tables["WarengruppeZuOrgan"]);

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

				daoWarengruppeZuKonzertdienstleistungzuOrgan.Update(DsDaten.Tables["WarengruppeZuKonzertdienstleistungzuOrgan"]);

                dao.Update(DsDaten.Tables["GebietBevorzugt"]);

                daoEingeschraenkt.Update(DsDaten.Tables["GebietEingeschraenkt"]);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

        #endregion 

        /// <summary>
        /// The member name is what GetDaten appends to "Organ" for its LocObjectStore key.
        /// </summary>
        public enum OrganArt { Reviewer, BackOffice, Kontrollor, Zertifizierer };
	}
}
