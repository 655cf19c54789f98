using System;
using System.Collections.Generic;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet PersonSubForms
    /// </summary>
    public class PersonSubFormEinstellungen :
        eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches DataSet für Metadaten der Klasse
        /// </summary>
        private static System.Data.DataSet _dsMeta;
       
        /// <summary>
        /// These names serve both as table names in DsDaten and as data access object keys.
        /// </summary>
        public const string STR_PersonSubFormValidierung = "PersonSubFormValidierung";
        public const string STR_PersonSubFormValidierungZuModul = "PersonSubFormValidierungZuModul";

        public const string STR_PersonSubFormZuModule = "PersonSubFormZuModule";
        private const string STR_PersonSubForm = "PersonSubForm";
        private const string STR_PersonSubFormZuRolle = "PersonSubFormZuRolle";
        private const string STR_PersonSubFormZuGruppe = "PersonSubFormZuGruppe";
        private const string STR_PersonSubFormLoc = "PersonSubFormLoc";


        protected override System.Data.DataSet _DsMeta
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

        /// <summary>
        /// Alle hinzugefügten Sturarttabellen
        /// </summary>
        private System.Collections.Generic.List<string> StArtTables = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Konstruktor
        /// </summary>
        public PersonSubFormEinstellungen()
        {

        }

        /// <summary>
        /// Neuer Primarykey der PersonSubform für bestehenden Datensatz
        /// </summary>
        public Guid PK_PersonSubForm
        {
            get;
            private set;
        }

        /// <summary>
        /// Stammtabelle der Personsubform Validierung
        /// </summary>
        public System.Data.DataTable DtPersonSubformValidierung
        {
            get
            {
                return this.DsDaten.Tables[STR_PersonSubFormValidierung];

            }
        }

        /// <summary>
        /// Subtabelle von PersonSubformValidierung zum verbinden mit Modulen
        /// </summary>
        public System.Data.DataTable DtPersonSubFormValidierungZuModul
        {
            get
            {
                return this.DsDaten.Tables[STR_PersonSubFormValidierungZuModul];
            }
        }
         /// <summary>
        /// Lädt alle benötigten Hilfsdaten für Auswahllisten
        /// in die statische Klasseneigenschaft _DsMeta
        /// </summary>
        public override void GetMetaDaten()
        {
            // Constraints stay off because related tables arrive through separate loads and may
            // briefly lack their parent rows.
            System.Data.DataSet ds = DsMeta = new System.Data.DataSet();
            //Relationen erfordern mehrere GetDaten Aufrufe, daher keine Constraints erzwingen
            ds.EnforceConstraints = false;



            //Katagorisierung               
            ds.Tables.Add(GetHilfsDaten("KategorisierungNotizen", StDeletedRow.Show));
        }
        /// <summary>
        /// Tabellenadapter mit PersonSubForm aufrufen
        /// </summary>
        public void GetDaten()
		{
            // Passes a single null parameter to the array overload.
            this.GetDaten(new string[1]);
		}

        /// <summary>
        /// lädt die PersonSubForms und die Module in das DataSet
        /// </summary>
        /// <param name="param">string[] mit den Parametern für den Datenzugriff</param>
        public void GetDaten(string[] param)
        {
            // Loads the master table with the caller's parameters and the Module table without any
            // parameters.
            addDsTable(PersonSubFormEinstellungen.STR_PersonSubForm, param);

            addDsTable("Module");
            
        }

        /// <summary>
        /// Setzt unmittelbare Abhängigkeiten von PersonSubform wie SubformZuModule, PersonSubformZuRolle
        /// Für Bestehenden oder neuen Datensatz
        /// </summary>
        /// <param name="pk_PersonSubForm"></param>
		public void setToPersonSubForm(Guid pk_PersonSubForm,bool isNotInGroup)
		{
            // Abhängigkeiten von PersonSubForm        
            PK_PersonSubForm = pk_PersonSubForm;
			// Each sub-table is loaded, or reused, for this form key. Afterwards its default view
			// is filtered to the key.
			this.GetPersonSubFormZuModule(pk_PersonSubForm);
            this.GetPersonSubFormZuRolle(pk_PersonSubForm);
            // For a form outside any group, the group table is loaded and filtered by Guid.Empty
            // instead of the form key.
            if (isNotInGroup)
                GetPersonSubFormZuGruppe(Guid.Empty);
            else
			    this.GetPersonSubFormZuGruppe(pk_PersonSubForm);
			this.GetPersonSubFormLoc(pk_PersonSubForm);
            this.getPersonSubFormValidierung(pk_PersonSubForm);
            // The StArt table name is passed in and also recorded for Update.
            this.GetPersonSubFormPersonSubFormZuStArt(pk_PersonSubForm, 3059592, "PersonSubFormZuPersonenarten");

		}

        /// <summary>
        /// Fügt nach GetDaten() die Subtabelle PersonSubformZuModule an
        /// </summary>
        /// <param name="pk_PersonSubForm"></param>
		private void GetPersonSubFormZuModule(Guid pk_PersonSubForm)
		{
            string tablename = STR_PersonSubFormZuModule;
            string filter = String.Format("FK_PersonSubForm = '{0}'",pk_PersonSubForm.ToString());
			System.Data.DataTable dt = this.DsDaten.Tables[tablename];
			// The table is loaded only if it is missing or holds no row for this key. Rows already
			// present, including unsaved edits, are reused when switching back to a form.
			if (dt == null || dt.Select(filter).Length == 0) 
			{
                dt = this.addDsTable(tablename, PersonSubFormEinstellungen.STR_PersonSubFormZuModule, true, true, new string[1]
						   {
							   pk_PersonSubForm.ToString()
						   });
			}
            // The default view shows only this form's rows. The column default makes newly added
            // rows point to this form.
            dt.DefaultView.RowFilter = filter;
			dt.Columns["FK_PersonSubForm"].DefaultValue = pk_PersonSubForm;
		}

        /// <summary>
        /// Fügt nach GetDaten() die Subtabelle PersonSubformZuRolle an
        /// </summary>
        /// <param name="pk_PersonSubForm"></param>
		private void GetPersonSubFormZuRolle(Guid pk_PersonSubForm)
		{
            string tablename = STR_PersonSubFormZuRolle;
            string filter = String.Format("FK_PersonSubForm = '{0}'",pk_PersonSubForm.ToString());
			System.Data.DataTable dt = this.DsDaten.Tables[tablename];
			if (dt == null || dt.Select(filter).Length == 0) 
			{
                dt = this.addDsTable(tablename, PersonSubFormEinstellungen.STR_PersonSubFormZuRolle, true, true, new string[1]
						   {
							   pk_PersonSubForm.ToString()
						   });
			}
            dt.DefaultView.RowFilter = filter;
			dt.Columns["FK_PersonSubForm"].DefaultValue = pk_PersonSubForm;
		}

        /// <summary>
        /// Fügt nach GetDaten() die Subtabelle PersonSubformZuGruppe an
        /// </summary>
        /// <param name="pk_PersonSubForm"></param>
		private void GetPersonSubFormZuGruppe(Guid pk_PersonSubForm)
		{
            string tablename = STR_PersonSubFormZuGruppe;
            string filter = String.Format("FK_PersonSubForm = '{0}'",pk_PersonSubForm.ToString());
			System.Data.DataTable dt = this.DsDaten.Tables[tablename];
			if (dt == null || dt.Select(filter).Length == 0) 
			{
                dt = this.addDsTable(tablename, PersonSubFormEinstellungen.STR_PersonSubFormZuGruppe, true, true, new string[1]
						   {
                               pk_PersonSubForm.ToString()
						   });
			}
            dt.DefaultView.RowFilter = filter;
			dt.Columns["FK_PersonSubForm"].DefaultValue = pk_PersonSubForm;
		}

        /// <summary>
        /// Fügt nach GetDaten() die Subtabelle PersonSubformZuLoc an
        /// </summary>
        /// <param name="pk_PersonSubForm"></param>
		private void GetPersonSubFormLoc(Guid pk_PersonSubForm)
		{
            string tablename = STR_PersonSubFormLoc;
            string filter = String.Format("FK_PersonSubForm = '{0}'", pk_PersonSubForm.ToString());
			System.Data.DataTable dt = this.DsDaten.Tables[tablename];
			if (dt == null || dt.Select(filter).Length == 0) 
			{
                dt = this.addDsTable(tablename, PersonSubFormEinstellungen.STR_PersonSubFormLoc, true, true, new string[1]
						   {
							   pk_PersonSubForm.ToString()
						   });
			}
            dt.DefaultView.RowFilter = filter;
			dt.Columns["FK_PersonSubForm"].DefaultValue = pk_PersonSubForm;
		}


        private void getPersonSubFormValidierung(Guid pk_PersonSubForm)
        {
            //Validerungstab an personsubform dran hängen            
            string tablename = STR_PersonSubFormValidierung;
            string filter = String.Format("FK_PersonSubForm = '{0}'",pk_PersonSubForm.ToString());
            System.Data.DataTable dt = this.DsDaten.Tables[tablename];
            if (dt == null || dt.Select(filter).Length == 0) 
            {                
                dt = this.addDsTable(tablename, STR_PersonSubFormValidierung, true, true, new string[1]
						   {
                               pk_PersonSubForm.ToString()
						   });
            }
            dt.DefaultView.RowFilter = filter;
            dt.Columns["FK_PersonSubForm"].DefaultValue = pk_PersonSubForm;
            // Stays Guid.Empty when the form has no validation row yet, instead of failing on an
            // empty view.
            Guid pk_PersonsubformValidierung = Guid.Empty;
            if (dt.DefaultView.Count > 0)
            {
                //Wenn noch kein Datensatz vorhanden ist Fehlermeldung abwenden
                if (dt.DefaultView.Count > 0) pk_PersonsubformValidierung = (Guid)dt.DefaultView[0]["PK_PersonSubFormValidierung"];
            }                        
            // The module is passed as Guid.Empty with module filtering switched on.
            this.getPersonSubFormValidierungZuModul(pk_PersonsubformValidierung, Guid.Empty, true);


        }
        /// <summary>
        /// Nimmt die Subtabelle zur Validierung auf ziehot alle oder falls Modul vorhanden, nur Datensätze dessen Filterbedingung aufzufinden ist
        /// </summary>
        /// <param name="pk_PersonSubFormValidierung">Primarykey der Mastertabelle</param>
        /// <param name="pk_Modul">Einzelwert zum Filtern nach Modul</param>
        public void getPersonSubFormValidierungZuModul(Guid pk_PersonSubFormValidierung,Guid pk_Modul,bool filterNachModulen)
        {
            string tablename = STR_PersonSubFormValidierungZuModul;
            System.Data.DataTable dt = this.DsDaten.Tables[tablename];
            string filter = String.Format("FK_ID = '{0}'",pk_PersonSubFormValidierung);
            // If the table already exists and the validation key is empty, nothing is loaded and only the
            // filter is reset. If the table does not exist yet, it is loaded even with empty keys.
            if (dt != null && pk_PersonSubFormValidierung == Guid.Empty)
            { }
            else if (dt == null || dt.Select(filter).Length == 0) 
            {
                // The first parameter is the module key, or null when filtering by module is off.
                // The second is the validation key.
                dt = this.addDsTable(tablename, STR_PersonSubFormValidierungZuModul, true, true, new string[2]
						   {
							   (filterNachModulen)? pk_Modul.ToString() : null,         
                               pk_PersonSubFormValidierung.ToString()
						   });
            }
            dt.DefaultView.RowFilter = filter;
        }
        /// <summary>
        /// Fügt nach GetDaten() die Subtabelle PersonSubformZustart an
        /// </summary>
        /// <param name="pk_PersonSubForm"></param>
		private void GetPersonSubFormPersonSubFormZuStArt(Guid pk_PersonSubForm, int FK_STart, string tablename)
		{
            // Every name is recorded for Update, which saves each listed table through the
            // PersonSubFormZuStArt data access object.
            StArtTables.Add(tablename);
            if(String.IsNullOrEmpty(tablename))
                 return;


            // Example: "FK_PersonSubform = '<guid>' and FK_STArt = '<number>'", with the guid in
            // its default hyphenated form.
            string filter = "FK_PersonSubform = '" + pk_PersonSubForm + "' and FK_STArt = '" + FK_STart + "'" ;
            System.Data.DataRow[] drs = null;
            if (this.DsDaten.Tables.Contains(tablename))
                drs = this.DsDaten.Tables[tablename].Select(filter);
            
            // Loads from the database only when the table is missing or has no rows for this form
            // and type.
            if (drs== null || drs.Length == 0)
                addDsTable("PersonSubFormZuStArt", tablename, true, true, new string[2]{ 
                                                                                       pk_PersonSubForm.ToString(), 
                                                                                       FK_STart.ToString() });
            this.DsDaten.Tables[tablename].DefaultView.RowFilter = filter;

		}
        
        /// <summary>
        /// übergibt in das DataSet enthaltenen Tabellen zum Speichern an die DataAccessLayer
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject DaoPersonSubForm = getDataAccessObject(STR_PersonSubForm,true);
                IDataAccessObject DaoPersonSubFormZuGruppe = getDataAccessObject(STR_PersonSubFormZuGruppe,true);
                IDataAccessObject DaoPersonSubFormZuModule = getDataAccessObject(STR_PersonSubFormZuModule,true);
                IDataAccessObject DaoPersonSubFormLoc = getDataAccessObject(STR_PersonSubFormLoc,true);
                IDataAccessObject DaoPersonSubFormZuRolle = getDataAccessObject(STR_PersonSubFormZuRolle,true);

                IDataAccessObject DaoPersonSubFormValidierung = getDataAccessObject(STR_PersonSubFormValidierung,true);
                IDataAccessObject DaoPersonSubFormValidierungZuModule = getDataAccessObject(STR_PersonSubFormValidierungZuModul,true);

                // All tables are written in one transaction. StArt tables go first, then the
                // master form, then its group, module, loc and role children, then validation
                // before its module links.
                this.BeginnTran();
                foreach (string t in this.StArtTables)
                {
                    // A separate data access object is fetched for each recorded StArt table.
                    IDataAccessObject dao = getDataAccessObject("PersonSubFormZuStArt");
                    dao.Update(this.DsDaten.Tables[t]);
                }
                
                DaoPersonSubForm.Update(this.DsDaten.Tables[PersonSubFormEinstellungen.STR_PersonSubForm]);
                DaoPersonSubFormZuGruppe.Update(this.DsDaten.Tables[PersonSubFormEinstellungen.STR_PersonSubFormZuGruppe]);
                DaoPersonSubFormZuModule.Update(this.DsDaten.Tables[PersonSubFormEinstellungen.STR_PersonSubFormZuModule]);
                DaoPersonSubFormLoc.Update(this.DsDaten.Tables[PersonSubFormEinstellungen.STR_PersonSubFormLoc]);
                DaoPersonSubFormZuRolle.Update(this.DsDaten.Tables[PersonSubFormEinstellungen.STR_PersonSubFormZuRolle]);
                
                // The typed properties resolve to the same table names as the constants above.
                DaoPersonSubFormValidierung.Update(this.DtPersonSubformValidierung);
                DaoPersonSubFormValidierungZuModule.Update(this.DtPersonSubFormValidierungZuModul);
                
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }

        }
    }
}
