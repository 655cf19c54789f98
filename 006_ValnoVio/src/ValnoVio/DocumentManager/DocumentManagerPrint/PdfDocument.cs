/*
 * A PDF document that prints through PrintCommands.Print, but only when DocumentType is PDF (Pdf
 * is the same value).
 */
using System.Windows.Forms;

namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
	/// <summary>
	/// Zusammenfassung für PdfDocument.
	/// </summary>
	public class PdfDocument : Document
	{
		public PdfDocument()
		{

		}


        /// <summary>
        /// Hides, not overrides, Document.Execute, so a call through a Document reference runs the
        /// base Execute.
        /// </summary>
        public void Execute()
        {
        }

		public override void PrintInstance()
		{
            if(this.DocumentType == DocumentTypeEnum.PDF)
            {
                this.PrintDocument();
            }
		}

        
		
		public void PrintDocument()
		{
            PrintCommands.Print(this);
		}
	}

}
