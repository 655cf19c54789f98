/*
 * A mutable parameter and state object for sanction and deadline management screens, carrying the
 * current context, filter values, grid mode and detail keys. The parameterless constructor sets
 * only the year range and a new deadline filter. The full constructor also fills the context keys,
 * the mode flags, the grid art, the time status and the deadline category. Every other member
 * keeps its type default until a caller sets it.
 */
using System;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib
{
    public class SanktionUndFristData
    {
		private int _FK_Menue;

		/// <summary>
		/// Here AllowEdit, Aktiv, showKontrollModus and MasterCLMode stay false, and
		/// FristenKategorie keeps the enum's default value.
		/// </summary>
		public SanktionUndFristData()
		{
			// Covers the previous and the current calendar year: for current year N, JahrVon is
			// N-1 and JahrBis is N, both as strings.
			JahrVon = (DateTime.Now.Year - 1).ToString();
			JahrBis = DateTime.Now.Year.ToString();

			bl_FristenFilter = new FristenFilter();
		}
		
			public SanktionUndFristData(string fk_KonZertSaison, string pk_Person,string pk_KonZertSammelauftrag,KontrollModusEnum kontrollModus, bool masterCLMode,int fk_Mandant,
                                        int fk_Menue = 0,
										SanktionUndFristenManagement.GridArtEnum art= SanktionUndFristenManagement.GridArtEnum.Infoportal,
										SanktionUndFristenManagement.TimeStatus ts = SanktionUndFristenManagement.TimeStatus.Alle,
										SanktionUndFristenManagement.FristenKategorie fristKat = SanktionUndFristenManagement.FristenKategorie.Abweichung,
                                        string[] fk_kontrolleCheckliste_filter = null)
		{
			FK_KonZertSaison = fk_KonZertSaison;
			FK_PersonKunde = pk_Person;
			PK_KonZertSammelauftrag = pk_KonZertSammelauftrag;
			// Both get the same mode, so KontrollModuOrig still holds the starting value after
			// KontrollModus is changed.
			KontrollModuOrig = KontrollModus = kontrollModus;
			AllowEdit = true;
			HistMode = false;
			Aktiv = true;

			// The assignment a few lines below overwrites this with ts, so the value that stays is
			// ts, which defaults to Alle.
			FK_TimeStatus = SanktionUndFristenManagement.TimeStatus.notSet;
			FK_Menue = fk_Menue;
			gridArt = art;

			showKontrollModus = true;
			MasterCLMode = masterCLMode;
			FK_Mandant = fk_Mandant;

			FK_TimeStatus = ts;

			JahrVon = (DateTime.Now.Year-1).ToString();
			JahrBis = DateTime.Now.Year.ToString();

			FristenKategorie = fristKat;

			// Null when not passed, which is the parameter's default.
			FK_KontrolleCheckliste_Filter = fk_kontrolleCheckliste_filter;

			bl_FristenFilter = new FristenFilter();
		}

		/// <summary>
		/// Only the full constructor can set this, since the setter is private.
		/// </summary>
		public SanktionUndFristenManagement.FristenKategorie FristenKategorie { get; private set; }

		public bool AllowEdit { get; set; }

		public bool HistMode { get; set; }

		public bool Aktiv { get; set; }

		/// <summary>
		/// Not set by either constructor, so both dates start as DateTime.MinValue.
		/// </summary>
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }
		public bool DateNoDateCheckbox { get; set; }

		public string JahrVon { get; set; }
		public string JahrBis { get; set; }

		public bool AllDataLoaded { get; set; }
		public SanktionUndFristenManagement.TimeStatus FK_TimeStatus { get; set; }
        public KontrollModusEnum KontrollModus { get; set; }
        public KontrollModusEnum KontrollModuOrig { get; set; }

		public bool showKontrollModus { get; set; }

		public string IsFrist { get; set; }
		public string FK_Verantwortlich { get; set; }
		public string FK_PersonKunde { get; set; }
		public string FK_KonZertSaison { get; set; }
		public string FK_Saison { get; set; }
		public int FK_FristStatus { get; set; }
		public string PK_KonZertSammelauftrag { get; set; }
		public Guid PK_FristenManagement { get; set; }
		public Guid[] PK_FristenManagementKorr { get; set; }
		public Guid[] PK_FristenManagementLoadFilter { get; set; }
        public string[] FK_KontrolleCheckliste_Filter { get; set; }

        /// <summary>
        /// A plain wrapper around _FK_Menue with no extra logic; the full constructor sets it to 0
        /// unless a menu id is passed.
        /// </summary>
        public int FK_Menue
		{
			get
			{
				return _FK_Menue;
			}
			set
			{
				_FK_Menue = value;
			}
		}
		public int[] FK_MenueExecInKundenportal { get; set; }


		public string AlleVonHauptVerantwortlichen { get; set; }
		public string FK_Konzertdienstleistung { get; set; }
		public string Kunde { get; set; }
		public Guid FK_SanktionsstufenModell { get; set; }
		public Guid FK_Sanktionsstufe { get; set; }

		public string KontrollNummer { get; set; }

		public SanktionUndFristenManagement.GridArtEnum gridArt { get; set; }

		public Guid Detail_PK_Frist { get; set; }
		public Guid Detail_FK_Koncheckzupersonzulieferant { get; set; }
		public Guid Detail_fk_PersonMeldungsempfaenger { get; set; }

		/// <summary>
		/// Each constructor creates a fresh filter, so it is non-null until a caller assigns
		/// another one.
		/// </summary>
		public FristenFilter bl_FristenFilter { get; set; }

		public IDataLib SF_BL_Duengemittel { get; set; }
		public IDataLib SF_BL_Felder { get; set; }

		public bool MasterCLMode { get; set; }

		public int FK_Mandant { get; set; }

        public string PK_AuditProject { get; set; }

		public string[] FK_Posteintrag { get; set; }

		public string[] FK_PosteintragPersonen { get; set; }
        public string[] FK_PersonMultiple { get; set; }

		public string SearchFilter { get; set; }
	}

}
