using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Midetec.eCLib.PExport
{
    /// <summary>
    /// Das Grundgerüst für die Exporter.
    /// </summary>
    public abstract class ExportsBase : IExportBase
    {
        #region Base Variables

        /// <summary>
        /// Die DataTable welche die Daten enthaelt welche exportiert werden sollen.
        /// </summary>
        private DataTable _dtFlatExportTable = null;
        /// <summary>
        /// Ob der Export abgebrochen werden soll.
        /// </summary>
        protected bool Abort = false;
        /// <summary>
        /// Enthaelt die Eigenschaften für diesen Export
        /// Ebenfalls Versions, Maxstep... und FK_Personen nach dem FlatExportTable.
        /// </summary>
        protected ExportPropertiesBase properties = null;
        /// <summary>
        /// Magic-Step bezieht sich immer auf das FlatExportTable
        /// </summary>
        protected int MaxSteps = 0;
        /// <summary>
        /// Der Schritt des Fortschritts
        /// </summary>
        protected int ActStep = 0;
        /// <summary>
        /// Das DataSet mit den Daten.
        /// </summary>
        protected DataSet ExportDaten = null;
        /// <summary>
        /// Ob die original Spaltennamen geschrieben werden sollen.
        /// </summary>
        protected const bool WriteOrgColumnNames = false;
        /// <summary>
        /// Ob die Personen-Nummer zu schreiben ist indicator.
        /// </summary>
        protected const bool WritePK = false;
        /// <summary>
        /// The options per table to export.
        /// </summary>
		public Dictionary<string, TableOptions> TableOptions { get; private set; }

        #endregion

        #region Privat.
        // ID des Export
        private int _exPossId = -1;
        // Name der Exportmöglichkeit
        private string _exPosName = String.Empty;
        // Der Dateifilter
        private string _dateiFilter = String.Empty;
        // Die default Dateiendung
        private string _defExtention = String.Empty;
        /// <summary>
        /// Kann der Exporter auch SetOptions.
        /// </summary>
        protected Boolean _canSetOptions = false;
        #endregion

        /// <summary>
        /// Inizializiert einen Standard-Exporter
        /// </summary>
        /// <param name="possibilityID">Die ID des Exports</param>
        /// <param name="possibilityName">Der Name des Exports</param>
        /// <param name="dateiFilter">Der Filter welche Dateien sichtbar sind</param>
        /// <param name="defExtention">Die Standard Endung</param>
        protected ExportsBase(int possibilityID, string possibilityName, string dateiFilter, string defExtention)
        {
            _exPossId = possibilityID;
            _exPosName = possibilityName;
            _dateiFilter = dateiFilter;
            _defExtention = defExtention;
            this.TableOptions = new Dictionary<string, TableOptions>();
        }

        #region IExportBase Members

        /// <summary>
        /// Die Exporteigenschaften, welche von der aufrufenden Klasse initialisiert werden.
        /// </summary>
        public ExportPropertiesBase Properties
        {
            get { return properties; }
            // Setting properties applies their ExportOptions at once; a null value throws here.
            set { properties = value; SetOptions(properties.ExportOptions); }
        }
        /// <summary>
        /// Liefert den zu erreichenden Maximum-Step für den Fortschrittsbalken
        /// </summary>
        public int ExportMaxSteps
        {
            get
            {
                // Recomputed on every read.
                GetMaxSteps();
                return MaxSteps;
            }
        }
        /// <summary>
        /// Liefert den aktuellen Step des Exports.
        /// </summary>
        public int ExportActStep
        {
            get { return ActStep; }
        }
        /// <summary>
        /// Liefert die DataSet welche exportiert werden sollen.
        /// </summary>
        public DataSet ExportData
        {
            get { return ExportDaten; }
            set { ExportDaten = value; }
        }
        /// <summary>
        /// Die DataTable welche die Daten enthaelt welche exportiert werden sollen
        /// Wenn dieser Table nicht vorhanden ist, müssen die Unterklassen entweder dafür sorgen dass die Property 
        /// erzeugt (erzeugen der DataTable im Set von ExportData) wird (setzen der PrimaryKeys und dann FlatExportTable = table)
        /// oder dass kein FlatExportTable gebraucht wird. Dazu muss entweder die Property überschrieben werden oder direkt das Datenfeld
        /// gesetzen werden.
        /// </summary>

        public DataTable FlatExportTable
        {
            get { return _dtFlatExportTable; }
            set { _dtFlatExportTable = value; }
        }

        /// <summary>
        /// Die ID der Exportmöglichkeit.
        /// </summary>
        public int ExportPossibilitieID
        {
            get { return _exPossId; }
        }
        /// <summary>
        /// Der Name der Exportmöglichkeit.
        /// </summary>
        public string ExportPossibilitieName
        {
            get { return _exPosName; }
        }
        /// <summary>
        /// Der Dateifilter welcher von dieser Exportmöglichkeit unterstützt wird.
        /// </summary>
        public string DateiFilter
        {
            get { return _dateiFilter; }
        }
        /// <summary>
        /// Die Standarddateiendung für die Exportdateien.
        /// </summary>
        public string DateiDefaultExt
        {
            get { return _defExtention; }
        }

        /// <summary>
        /// Der Abbruch des Exports.
        /// </summary>
        public void ExportAbort()
        {
            // Only sets the flag; the export loops check it between rows and steps.
            Abort = true;
        }

        /// <summary>
        /// Kann der Exporter auch SetOptions.
        /// </summary>
        public Boolean CanSetOptions
        {
            get { return _canSetOptions; }
        }

		/// <summary>
		/// Gets a value indicating whether the exporter supports exporting to tabs.
		/// </summary>
		public virtual bool SupportsTabs
		{
			get { return false; }
		}

		/// <summary>
		/// Setzt die Export-Optionen.
		/// </summary>
		/// <param name="Options">Die Optionen</param>
		/// <remarks>Die Methode muss von der Unterklasse implementiert werden.</remarks>
		public abstract void SetOptions(object Options);

		/// <summary>
		/// Startet den Export der Daten
		/// Dabei wird in eine bekannte Datei gespeichert.
		/// </summary>
		/// <remarks>Die Methode muss von der Unterklasse implementiert werden.</remarks>
		public abstract void ExportStart();

		/// <summary>
		/// Startet den Export der Daten.
		/// Dabei muss die Datei nicht angegeben werden sie wird in den Stream geschrieben.
		/// </summary>
		/// <param name="stream">Der Stream wo die Daten hineingeschrieben werden.</param>
		/// <remarks>Die Methode muss von der Unterklasse implementiert werden.</remarks>
		public abstract void ExportStart(Stream stream);

		/// <summary>
		/// Liefert die Optionen welche der Exporter im Moment benutzt
		/// </summary>
		/// <returns>Eine Struktur oder ein Hashtable mit den Optionen.</returns>
		/// <remarks>Die Methode muss von der Unterklasse implementiert werden.</remarks>
		public abstract object GetOptions();
		#endregion

		#region zum Erben
		/// <summary>
		/// Berechnet MaxSteps aus den Zeilen des FlatExportTable bzw. der Tabellen von ExportData.
		/// </summary>
		protected void GetMaxSteps()
		{
			MaxSteps = 0;
			if (FlatExportTable != null) // Wenn das FlatExportTable schon da ist.
				MaxSteps = FlatExportTable.Rows.Count;
			else if (ExportDaten != null && ExportDaten.Tables.Count > 0) // nicht getestet
			{
				foreach (DataTable dt in ExportData.Tables)
				{
					// Adds a table's row count only when it is larger than the running total. For
					// example, tables of 5 and 3 rows give 5, not 8.
					if (dt.Rows.Count > MaxSteps)
						MaxSteps += dt.Rows.Count;
				}
			}
			else
			{
				MaxSteps = 0;
			}
			return;
		}

        /// <summary>
        /// Löst den Event-Fehler aus falls er einen Handler hat.
        /// </summary>
        /// <param name="e">Die aufgetretene Exception</param>
        /// <param name="val">Die Durchlauf des Exports soll nicht weiter gemacht werden.</param>
        protected void raiseExportError(Exception e, bool val)
        {
            //fires event onlu if it has a handler
            if (ExportError != null)
                ExportError(e, val);
        }
        /// <summary>
        /// Löst das Event Export Ende aus falls es einen Handler gibt.
        /// </summary>
        protected void raiseExportComplete()
        {
            if (ExportComplete != null)
                ExportComplete(this, new EventArgs());
        }

        /// <summary>
        /// Setzt den ActStep ohne Message.
        /// </summary>
        /// <remarks>Varianten</remarks>
        protected void Step()
        {
            Step(null);
        }

        /// <summary>
        /// Setzt den ActStep und löst den Step-Event-Handler mit der Message aus falls einer vorhanden ist.
        /// </summary>
        /// <param name="toDo">Die Message.</param>
        protected void Step(string toDo)
        {
            // Steps outnumber rows because setup and formatting also step, so ActStep can pass
            // MaxSteps.
            ActStep++;
            if (ExportStep != null)
                ExportStep(MaxSteps, ActStep, toDo);
        }
        #endregion


        #region IExportBase Members
        /// <summary>
        /// Der Delegat für den Export-Step-Handler.
        /// </summary>
        /// <param name="iMaxAnzahl">Die Maximalanzahl der Zeilen im Export</param>
        /// <param name="iAktAnzahl">Die aktuelle Anzahl der geschriebenen Zeilen</param>
        /// <param name="toDoString">ein Anzeigestring</param>
        public event ExporterBase.EventHandlerExportStep ExportStep;

        /// <summary>
        /// Der Event-Handler welcher auslöst sobald der Export durch ist.
        /// </summary>
        public event EventHandler ExportComplete;

        /// <summary>
        /// Der Event welcher auslöst sobald der Export einen Fehler hat.
        /// </summary>
        public event ExporterBase.EventHandlerExportError ExportError;
        #endregion

    }
}
