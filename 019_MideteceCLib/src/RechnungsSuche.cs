/*
 * Searches invoices and changes their billing state. The search takes one of two paths, regular
 * client or Infoportal, chosen at construction. Lookup tables for invoice states, payment states
 * and years go into a static meta set that every instance shares, and search results land in the
 * RECHNUNGSSUCHE table of DsDaten. Each state change hands its rows to its own data access object
 * between BeginnTran and CommitTran, and rolls back and rethrows on any exception. Update writes
 * the RECHNUNGSSUCHE table back, so GetDaten has to load it first.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.ProzedurAdapter;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using BusinessLayerBase.PA;
using System.Collections.Generic;

namespace Midetec.eCLib
{
	public class RechnungsSuche : eCDataLib, IDataLib
	{
		/// <summary>
		/// Set once by the constructor. In GetDaten it decides whether the search goes through the
		/// RECHNUNGSSUCHE data access object or through an Infoportal procedure adapter.
		/// </summary>
		private bool RequestedFromInfoportal;
		/// <summary>
		/// Each member's integer value is sent as the first search parameter, so the order matters:
		/// Konto is 0, ReadyForInvoicing 7 and NichtBezahlt 10. Inserting or reordering members
		/// changes what the query receives. A new member also needs a case in the Infoportal switch
		/// in GetDaten, or that path throws.
		/// </summary>
		public enum StatusFilter
		{
			Konto,
			Bearbeitung,
			Erledigt,
			ZertFertig,
			FremdSystem,
			KoFertig,
			BetriebsdatenImport,
            ReadyForInvoicing,
			SubInvoicesBearbeitung,
            SubInvoicesFertig,
            NichtBezahlt
		}
        public const string RECHNUNGSSUCHE = "RechnungsSuche";
		/// <summary>
		/// Static, so all RechnungsSuche instances share one meta set, and each GetMetaDaten call
		/// replaces it for all of them.
		/// </summary>
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public RechnungsSuche(bool RequestedFromInfoportal)
		{
			this.RequestedFromInfoportal = RequestedFromInfoportal;
		}


		public override void GetMetaDaten()
		{
			DataSet ds;

			DsMeta = new DataSet();
			ds = DsMeta;

            ds.Tables.Add(GetRechnungsStati());
            // Sprachunabhängiger Leereintrag wird hier entfernt.
            ds.Tables["hilStatiRechnung"].Rows[0].Delete();
            // Delete on an unchanged row only marks it as deleted. AcceptChanges then removes it
            // from the table, so no deleted row is carried along.
            ds.Tables["hilStatiRechnung"].AcceptChanges();
			ds.Tables.Add(GetHilfsDaten("PaymentStatus", eCDataLib.StDeletedRow.Show));

			// Liste der verfügbaren Jahre
			IDataAccessObject JahrDAO;
			DataTable dtJahr;
            JahrDAO = getDataAccessObject("ReJahr");
            // The year query is called with a one-element array whose only entry is null.
            dtJahr = JahrDAO.GetDaten(new string[1]);
			dtJahr.TableName = "Jahr";
			ds.Tables.Add(dtJahr);

		}
		public DataTable DtRechnungSuche
		{
			get
			{
				// Returns null until GetDaten has put the search table into DsDaten.
				if (DsDaten.Tables.Contains(RECHNUNGSSUCHE))
					return DsDaten.Tables[RECHNUNGSSUCHE];

				return null;
			}
		}

        /// <summary>
        /// The key is passed in its string form, and the result goes straight to the caller without
        /// being added to DsDaten.
        /// </summary>
        public DataTable GetSendInvoiceRechnung(Guid PK_Rechnung)
		{
            IDataAccessObject rechnungDAO;
            rechnungDAO = getDataAccessObject("SendInvoiceRechnung");
            return rechnungDAO.GetDaten(PK_Rechnung.ToString());
		}

        /// <summary>
        /// Same pattern as GetSendInvoiceRechnung: the rows are returned directly and not stored in
        /// DsDaten.
        /// </summary>
        public DataTable GetSendInvoiceRechnungRecipients(Guid PK_Rechnung)
        {
            IDataAccessObject rechnungDAO;
            rechnungDAO = getDataAccessObject("SendInvoiceRechnungRecipients");
            return rechnungDAO.GetDaten(PK_Rechnung.ToString());
        }

		private DataTable GetRechnungsStati()
		{
			DataTable dt = new DataTable();

			IDataAccessObject DAO;
            // Language and user are handed to the object before the query runs, so it uses the
            // caller's current values.
            DAO = getDataAccessObject("Get_RechnungsStati");
            DAO.Sprache = Sprache;
            DAO.User = User;
			dt = DAO.GetDaten();

			// The name has to match, because GetMetaDaten looks the table up as hilStatiRechnung
			// right after adding it.
			dt.TableName = "hilStatiRechnung";

			return dt;

		}

		public void ReAbschliessen(DataRow dr)
		{
            IDataAccessObject rechnungDAO;
            // The single row is wrapped in an array for Update. If anything fails, RollBackTran
            // runs and the bare throw rethrows the exception with its original stack trace.
            rechnungDAO = getDataAccessObject("RechnungAbschliessen", true);

			try
			{
				BeginnTran();

                rechnungDAO.Update(new DataRow[] { dr });

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

		/// <summary>
		/// Buchung zurück auf Zertifizierung
		/// </summary>
		public void KontoZurueckAufZertifizierung(DataRow[] drKontoZuZertifizierung)
		{
            IDataAccessObject rechnungDAO;
            rechnungDAO = getDataAccessObject("KontoZuZertifizierung", true);

			try
			{
				BeginnTran();
				rechnungDAO.Update(drKontoZuZertifizierung);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

		/// <summary>
		/// Zertifizierung ohne Verrechnung
		/// </summary>
		public void ZertifizierungOhneVerrechnung(DataRow[] drZertifizierungOhneVerrechnung)
		{
            IDataAccessObject rechnungDAO;
            rechnungDAO = getDataAccessObject("ZertifizierungOhneVerrechnung", true);

			try
			{
				BeginnTran();

				rechnungDAO.Update(drZertifizierungOhneVerrechnung);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

		/// <summary>
		/// Zertifizierung auf Konto buchen
		/// </summary>
		public void ZertifizierungAufKontobuchen(DataRow[] drZertifizierungAufKontobuchen)
		{
			// A null array does nothing, not even open a transaction. An empty array still opens
			// and commits one.
			if (drZertifizierungAufKontobuchen != null)
			{
				for (int count = 0; count < drZertifizierungAufKontobuchen.Length; count++)
				{
					// BeginEdit followed by EndEdit closes any edit still open on the row, so its
					// proposed values become the current version before Update reads the rows.
					drZertifizierungAufKontobuchen[count].BeginEdit();
					drZertifizierungAufKontobuchen[count].EndEdit();
				}

                IDataAccessObject rechnungDAO;
                rechnungDAO = getDataAccessObject("ZertifizierungAufKontobuchen", true);

				try
				{
					BeginnTran();

					rechnungDAO.Update(drZertifizierungAufKontobuchen);

					CommitTran();
				}
				catch
				{
					RollBackTran();
					throw;
				}
			}
		}

		public void StornoRechnung(DataRow[] drStorno)
		{

			IDataAccessObject rechnungDAO;
            rechnungDAO = getDataAccessObject("RechnungStorno", true);

			try
			{
				BeginnTran();

				rechnungDAO.Update(drStorno);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

		/// <summary>
		/// Calls through the IDataLib interface do nothing. Results are loaded only by the typed
		/// GetDaten overload below.
		/// </summary>
		void IDataLib.GetDaten(string[] param)
		{
		}
		/// <summary>
		/// Loads the search result into DsDaten under RECHNUNGSSUCHE. Empty Guid filters are sent
		/// as null, flags as "1" or "0", and every other value as its string form. The parameter
		/// lists are positional, so their order must match what the called query expects.
		/// </summary>
		public void GetDaten(StatusFilter fk_Status, int herkunft, string reNr,
			string kunde, Guid fk_RechnungVorlage, Int32 fk_Gruppe, Guid fk_Artikel,
			Guid fk_Kontrollstelle, Guid fk_KonZertdienstleistung,
			string DatumVon, string DatumBis, int Jahr, bool IsRechnung, bool IsGutschrift, bool IsStorno,
			int fk_Verrechnungsstatus, Guid FK_Rabattartikel, int fk_Mandant, int fk_rechnungsart)
		{
            if (!RequestedFromInfoportal)
            {
                // On the regular path all 19 values go to GetDatenSuche in a fixed order. This
                // includes the Rabattartikel key, which the Infoportal lists pass only for
                // BetriebsdatenImport.
                DataTable datenRechnung = getDataAccessObject(RECHNUNGSSUCHE).GetDatenSuche(((int)fk_Status).ToString(),
                    herkunft.ToString(), reNr,
                    kunde,
                    fk_RechnungVorlage == Guid.Empty ? null : fk_RechnungVorlage.ToString(),
                    fk_Gruppe.ToString(),
                    fk_Artikel == Guid.Empty ? null : fk_Artikel.ToString(),
                    fk_Kontrollstelle == Guid.Empty ? null : fk_Kontrollstelle.ToString(),
                    fk_KonZertdienstleistung == Guid.Empty ? null : fk_KonZertdienstleistung.ToString(),
                    DatumVon, DatumBis, Jahr.ToString(),
                    IsRechnung ? "1" : "0",
                    IsGutschrift ? "1" : "0",
                    IsStorno ? "1" : "0",
                    fk_Verrechnungsstatus.ToString(),
                    FK_Rabattartikel == Guid.Empty ? null : FK_Rabattartikel.ToString(),
                    fk_Mandant.ToString(),
                    fk_rechnungsart.ToString());
                addDsTable(datenRechnung);
            }
            // Infoportal
            else
            {
                try
                {
                    // Standard stays in place for the Bearbeitung, Erledigt, SubInvoices and
                    // NichtBezahlt group, which is the only group that does not set its own
                    // variant.
                    Midetec.eCLib.ProzedurAdapter.ProzedurAdapterAuspraegung adapterPara = ProzedurAdapterAuspraegung.Standard;
                    string[] param = null;

                    string statusFilter = ((int)fk_Status).ToString();
                    // Each group gets its own adapter variant and its own parameter list. Konto
                    // sends 9 values, the Bearbeitung group 18, the ZertFertig group 8 and
                    // BetriebsdatenImport 7, so an added value must be placed to fit the variant
                    // it goes to.
                    switch (fk_Status)
                    {
                        case StatusFilter.Konto:
                            adapterPara = Midetec.eCLib.ProzedurAdapter.ProzedurAdapterAuspraegung.VerrKonto;
                            param = new string[]{statusFilter,
                           herkunft.ToString(),
                           kunde,
                           fk_Gruppe.ToString(),
                           fk_Artikel == Guid.Empty ? null : fk_Artikel.ToString(),
                           fk_Kontrollstelle == Guid.Empty ? null : fk_Kontrollstelle.ToString(),
                           fk_KonZertdienstleistung == Guid.Empty ? null : fk_KonZertdienstleistung.ToString(),
                           fk_Verrechnungsstatus.ToString(),
                           fk_Mandant.ToString()};
                            break;
                        case StatusFilter.Bearbeitung:
                        case StatusFilter.Erledigt:
                        case StatusFilter.SubInvoicesBearbeitung:
                        case StatusFilter.SubInvoicesFertig:
                        case StatusFilter.NichtBezahlt:
                            param = new string[]{statusFilter,
                           herkunft.ToString(),
                           reNr,
                           kunde,
                           fk_RechnungVorlage == Guid.Empty ? null : fk_RechnungVorlage.ToString(),
                           fk_Gruppe.ToString(),
                           fk_Artikel == Guid.Empty ? null : fk_Artikel.ToString(),
                           fk_Kontrollstelle == Guid.Empty ? null : fk_Kontrollstelle.ToString(),
                           fk_KonZertdienstleistung == Guid.Empty ? null : fk_KonZertdienstleistung.ToString(),
                           DatumVon, DatumBis, Jahr.ToString(),
                           IsRechnung ? "1" : "0",
                           IsGutschrift ? "1" : "0",
                           IsStorno ? "1" : "0",
                           fk_Verrechnungsstatus.ToString(),
                           fk_Mandant.ToString(),
                           fk_rechnungsart.ToString()};
                            break;
                        case StatusFilter.ZertFertig:
                        case StatusFilter.FremdSystem:
                        case StatusFilter.KoFertig:
                        case StatusFilter.ReadyForInvoicing:
                            adapterPara = Midetec.eCLib.ProzedurAdapter.ProzedurAdapterAuspraegung.VerrKontrolle;
                            param = new string[]{statusFilter,
                           herkunft.ToString(),
                           kunde,
                           fk_Gruppe.ToString(),
                           fk_Kontrollstelle == Guid.Empty ? null : fk_Kontrollstelle.ToString(),
                           fk_KonZertdienstleistung == Guid.Empty ? null : fk_KonZertdienstleistung.ToString(),
                           Jahr.ToString(),
                           fk_Mandant.ToString()};
                            break;
                        case StatusFilter.BetriebsdatenImport:
                            adapterPara = Midetec.eCLib.ProzedurAdapter.ProzedurAdapterAuspraegung.VerrImport;
                            param = new string[]{statusFilter,
                           kunde,
                           fk_Gruppe.ToString(),
                           fk_Kontrollstelle == Guid.Empty ? null : fk_Kontrollstelle.ToString(),
                           Jahr.ToString(),
                           fk_Verrechnungsstatus.ToString(),
                           FK_Rabattartikel == Guid.Empty ? null : FK_Rabattartikel.ToString()};
                            break;
                        // Every current StatusFilter member has a case. This branch is reached
                        // only by an integer cast to StatusFilter that matches no member, or by a
                        // member added without a case.
                        default:
                            throw new Exception("RechnungsSuche.Getdate(): Prozedur-adapter-ausprägung für Status " + fk_Status + " nicht implementiert!");
                    }

                    // The adapter is picked by module, category and the variant chosen above. The
                    // cast fails with InvalidCastException if the returned adapter is not a
                    // DataAccessBaseObject.
                    DataAccessProzedurAdapter adapter = getProzedurAdapter(Midetec.eCLib.ProzedurAdapter.ProzedurAdapterModul.Infoportal,
                        Midetec.eCLib.ProzedurAdapter.ProzedurAdapterKategorie.Verrechnung,
                        adapterPara);
                    // RECHNUNGSSUCHE is passed along with the parameters. The lines below and
                    // Update expect the result to end up under that name in DsDaten.
                    DataTable dtProzedurAdapter = ((DataAccessBaseObject)adapter).GetDaten(param, RECHNUNGSSUCHE);

                    addDsTable(dtProzedurAdapter);

                    /*
                     * Spalten in diesem neuen Datentabelle behalten
                     * 
                     * sonst gibt es Probleme, wenn man weitere Spalten im original Datentabelle reinnimmt
                     *  - z.B. Spalten: Fehler_Count, Fehlermeldung, Faelschung_oCRBetrieb.
                    */
                    List<string> columnNames = new List<string>();
                    // Column names are collected first and removed in a second loop, because
                    // removing from Columns while enumerating it would break the foreach. For
                    // example, if the stored table holds A, B and C and the adapter returned A and
                    // B, only C is removed.
                    foreach (DataColumn dc in DsDaten.Tables[RECHNUNGSSUCHE].Columns)
                    {
                        if (!(dtProzedurAdapter.Columns.Contains(dc.ColumnName)))
                        {
                            columnNames.Add(dc.ColumnName);
                        }                        
                    }

                    foreach (string columnName in columnNames)
                    {
                        DsDaten.Tables[RECHNUNGSSUCHE].Columns.Remove(columnName);
                    }


                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            
		}

		/// <summary>
		/// Writes every pending change of the search table in one transaction. The table must have
		/// been loaded by GetDaten beforehand.
		/// </summary>
		public void Update()
		{
			IDataAccessObject rechnungDAO;
            rechnungDAO = getDataAccessObject(RECHNUNGSSUCHE, true);

			try
			{
				BeginnTran();

                rechnungDAO.Update(DsDaten.Tables[RECHNUNGSSUCHE]);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}

		}
	}
}
