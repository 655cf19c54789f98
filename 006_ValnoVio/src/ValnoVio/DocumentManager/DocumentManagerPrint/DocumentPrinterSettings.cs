/*
 * Printer settings built on System.Drawing.Printing.PrinterSettings, with added string fields.
 * DruckerName and Schacht also push their values into the base class's PrinterName and default
 * paper source; the other properties only store values.
 */
using System.Drawing.Printing;
using ValnoVio.eCInterfaces;

namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
	/// <summary>
	/// Zusammenfassung für DocumentPrinterSettings.
	/// </summary>
	public class DocumentPrinterSettings : PrinterSettings
	{
		private bool useStandardPrinter_;
		private string Bezeichnung_;
		private string DruckerName_;
		private string Schacht_;
		private int SchachtNummer_;
		private string Kopien_;
		private string Querformat_;
		private string ExportFormat_;
		private bool PromptDialog_;

		public bool UseStandardPrinter
		{
			get
			{
				return this.useStandardPrinter_;
			}
			set
			{
				this.useStandardPrinter_ = value;
			}
		}

		public string Bezeichnung
		{
			get
			{
				return this.Bezeichnung_;
			}
			set
			{
				this.Bezeichnung_ = value;
			}
		}

		public string DruckerName
		{
			get
			{
				return DruckerName_;
			}
			set
			{
                // The name first goes through PrinterNameResolver. The resolved value is stored in
                // both DruckerName and the base PrinterName, so both read back the same value.
                value = PrinterNameResolver.ResolvePrinterName(value);

				this.DruckerName_ = value;
                this.PrinterName = value;
			}
		}

		public string Schacht
		{
			get
			{
				return this.Schacht_;
			}
			set
			{
                this.Schacht_ = value;
                // Writes the name onto the current PaperSource object of the default page
                // settings, instead of choosing one from the printer's source list.
                this.DefaultPageSettings.PaperSource.SourceName = value;
			}
		}

		public int SchachtNummer
		{
			get
			{
				return this.SchachtNummer_;
			}
			set
			{
				this.SchachtNummer_ = value;
			}
		}

		public string Kopien
		{
			get
			{
				return this.Kopien_;
			}
			set
			{
				// An empty string is ignored and keeps the previous value, but null is accepted.
				// The constructor's default is "1". Kopien is separate from the base Copies
				// property.
				if(value != "")
					this.Kopien_ = value;
			}
		}

		public string Querformat
		{
			get
			{
				return this.Querformat_;
			}
			set
			{
				this.Querformat_ = value;
			}
		}

		public string ExportFormat
		{
			get
			{
				return this.ExportFormat_;
			}
			set
			{
				this.ExportFormat_ = value;
			}
		}

		public bool PromptDialog
		{
			get
			{
				return this.PromptDialog_;
			}
			set
			{
				this.PromptDialog_ = value;
			}
		}

		public DocumentPrinterSettings()
		{
			this.Kopien_ = "1";
		}

		public void SavePrinterSettings(System.Guid pk_printerSetting)
		{

		}

	}
}
