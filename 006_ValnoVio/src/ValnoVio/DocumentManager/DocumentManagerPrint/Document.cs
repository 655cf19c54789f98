/*
 * Base class for printable documents. Execute reads the flag properties and calls the virtual
 * Print, Preview, PreviewEdit, Save and Send hooks, which do nothing here until a subclass
 * overrides them. Most flag properties store nothing themselves and forward to docPropertys. The
 * constructor does not create docPropertys, so a caller must assign it before those properties are
 * read or written. The constructor does create DocPrinterSettings.
 */
using System.Globalization;
using System.Windows.Forms;

namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
	/// <summary>
	/// Zusammenfassung für Document.
	/// </summary>
	public abstract class Document
	{
	
		private string DocumentPath_ = "";
		public DocumentPrinterSettings DocPrinterSettings;
		public DocumentPropertys docPropertys;
		public string PK_Document
		{
			get
			{
				return _pk_document;
			}
			set
			{
				_pk_document = value;
			}
		}
		public DocumentTypeEnum DocumentType;
		public bool Drucken
		{
			get
			{
				return docPropertys.Drucken;
			}
			set
			{
				docPropertys.Drucken=value;
			}
		}

		public bool DruckVorschau
		{
			get
			{
				return docPropertys.DruckVorschau;
			}
			set
			{
				docPropertys.DruckVorschau=value;
			}
		}
		public bool InSourceSafer
		{
			get
			{
				return docPropertys.InSourceSafer;
			}
			set
			{
				docPropertys.InSourceSafer=value;
			}
		}

		public bool Verteiler
		{
			get
			{
				return docPropertys.Verteiler;
			}
			set
			{
				docPropertys.Verteiler=value;
			}
		}
		public bool InPostausgang
		{
			get
			{
				return docPropertys.InPostausgang;
			}
			set
			{
				docPropertys.InPostausgang=value;
			}
		}
		public bool IsEditable
		{
			get 
			{ 
				return docPropertys.IsEditable; 
			}
			set 
			{ 
				docPropertys.IsEditable=value; 
			} 
		}
		public string DocumentPath
		{
			get
			{
				return DocumentPath_;
			}
			set
			{
				DocumentPath_ = value;
			}
		}
		public enum formarten
		{
			drucken,
			vorschau,
			insourcesafer,
			inpostausgang
		}

		private string _pk_document = null;
		/// <summary>
		/// SaveAs keeps its own field and also writes through to docPropertys. The getter reads
		/// only the local field, so a change made directly on docPropertys.SaveAs is not seen here.
		/// </summary>
		private bool _saveAs = false;
		public bool SaveAs
		{
			get
			{
				return _saveAs;
			}
			set
			{
				this._saveAs = value;
				docPropertys.SaveAs = value;
			}
		}
		public CultureInfo Sprache;
        public string Person;
        public string DocumentName;
        public string DocumentID;

		public Document()
		{
			DocPrinterSettings = new DocumentPrinterSettings();
		}


		/// <summary>
		/// Precedence runs Drucken, then DruckVorschau, then SaveAs, and only one branch runs.
		/// Saving and sending follow only after printing or in the last branch, so preview and
		/// SaveAs never save or send. SaveAs reuses PrintInstance.
		/// </summary>
		public virtual void Execute()
		{
			if(this.Drucken)
			{
				this.PrintInstance();
				if(this.InSourceSafer)
				{
					this.SaveInstance();
				}
				if(this.InPostausgang)
				{
					this.SendInstance();
				}
			}
			// Vorschau (Office)
			else if(this.DruckVorschau)
			{
				if(this.IsEditable) this.PreviewEditInstance();
				else this.PreviewInstance();
			}
			else if (this.SaveAs)
			{
				this.PrintInstance();
			}
			// kein Drucken gewünscht
			else
			{
				if(this.InSourceSafer)
				{
					this.SaveInstance();
				}
				if(this.InPostausgang)
				{
					this.SendInstance();
				}
			}
		}
	
		// Funktionen	
		public virtual void PreviewInstance(){}
		public virtual void PreviewInstance(bool saveInstances){}
		public virtual void PreviewEditInstance(){}
		public virtual void SaveInstance(bool queue){}
		/// <summary>
		/// Passes false for queue to the overridable overload.
		/// </summary>
		public void SaveInstance()
		{
			this.SaveInstance(false);
		}
		public virtual void SendInstance(){}
		public virtual void PrintInstance(){}
		public virtual void PrintAndSaveInstance(){}
		public virtual void PrintInstance(bool saveInstances){}

		protected Form BuildForm(formarten Art)
		{
			return null;
		}

		public virtual void Save(string FileName, DocumentSourceEnum documentSource, DocumentTypeEnum documentType)
		{
		}
	}
}
