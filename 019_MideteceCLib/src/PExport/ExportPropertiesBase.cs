using System;
using System.Collections.Generic;
using System.IO;
using Midetec.Core;

namespace Midetec.eCLib.PExport 
{
	/// <summary>
	/// Class ExportPropertiesBase
	/// Definiert die Schnittstelle für eine Exportinstanz
	/// </summary>
	public class ExportPropertiesBase
	{
		public ExportPropertiesBase()
		{
		}

		private System.Guid pk_exportuser = Guid.Empty;
		private string name = string.Empty;
		private string fullfilename = string.Empty;
		private int exporttypeid = 1;
		/// <summary>
		/// Parameter and FK_Personen start as null, not as empty arrays, so readers must check for
		/// null.
		/// </summary>
		private ExportParameterBase [] parameter = null;
		private string [] fk_personen = null;
		private object exportoptions = null;
		private bool standalone = false;

		private FileInfo file = null;

        /// <summary>
        /// PrimaryKey
        /// </summary>
        public System.Guid PK_ExportUser
		{ 
			get { return pk_exportuser; }
			set { pk_exportuser = value; }
		}

		/// <summary>
		/// Anzeige-Name
		/// </summary>
		public string Name
		{ 
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// FileInfo-Instanz für den Dateinamen
		/// </summary>
		public System.IO.FileInfo File
		{ 
			get { return file; }
		}

		/// <summary>
		/// Dateiname (Volle Pfadangabe), in dem der Export gespeichert werden soll.
		/// </summary>
		public string FullFileName
		{ 
			// File stays null until FullFileName is set, so reading this first throws a
			// NullReferenceException.
			get { return file.FullName; }
			// Each set replaces File with a new FileInfo. FileInfo throws on a null or empty path,
			// and the previous File is then kept.
			set { file = new FileInfo(value); }
		}

		/// <summary>
		/// Typ des Exports (siehe auch Konstanten in ExportTypeBase)
		/// </summary>
		public int ExportTypeID
		{ 
			get { return exporttypeid; }
			set { exporttypeid = value; }
		}

		/// <summary>
		/// Zusatzparameter
		/// </summary>
		public Dictionary<string, object> AdditionalParameters => this._ap;

		/// <summary>
		/// Created once per instance and never replaced. Callers change the entries through the
		/// returned reference.
		/// </summary>
		private Dictionary<string, object> _ap = new Dictionary<string, object>();

		/// <summary>
		/// Exportparameter
		/// </summary>
		public ExportParameterBase [] Parameter
		{ 
			get { return parameter; }
			set { parameter = value; }
		}

		/// <summary>
		/// Array von Personen Primary Keys, für die gefiltert werden soll
		/// </summary>
		public string [] FK_Personen 
		{ 
			get { return fk_personen; }
			set { fk_personen = value; }
		}

		/// <summary>
		/// Exportoptionen
		/// </summary>
		public object ExportOptions 
		{ 
			get { return exportoptions; }
			set { exportoptions = value; }
		}

		/// <summary>
		/// Steuert, ob eine einfache (true) oder eine komplexe (false) DataTable exportiert werden soll
		/// </summary>
		public bool StandAlone 
		{ 
			get { return standalone; }
			set { standalone = value; }
		}

        public string SortColumn { get; set; }
	}
}
