namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
	/// <summary>
	/// Zusammenfassung für DocumentFactory.
	/// </summary>
	public class DocumentFactory
	{

		/// <summary>
		/// Das erstellte Objekt wird in documentType angelegt und
		/// dann als document instantiiert
		/// </summary>
		public static Document Create(DocumentTypeEnum documentType)
		{
			// Only Word and PDF have their own classes; form letters, RTF and all other types fall
			// back to DefaultDocument, which prints through the shell.
			switch(documentType)
			{	
				case DocumentTypeEnum.MicrosoftWord:
					return new WordDocument();
				case DocumentTypeEnum.PDF:
					return new PdfDocument();
				default:
					return new DefaultDocument();
			}
		}
	}
}
