namespace ValnoVio.DocumentManager.DocumentManagerPrint
{

	/// <summary>
	/// Art der Dokument-Quelle
	/// </summary>
	public enum DocumentSourceEnum
	{
		/// <summary>
		/// Where a document is saved from or to.
		/// </summary>
		FileSystem,
		SourceSafe
	}

	/// <summary>
	/// Art des Dokumentes
	/// </summary>
	public enum DocumentTypeEnum
	{
		/// <summary>
		/// Only MicrosoftWord and PDF have dedicated printing classes.
		/// </summary>
		MicrosoftWord,
		MicrosoftWordFormLetter,
		PDF,
		RTF,
		CrystalReport,
		DefaultDocument,
		/// <summary>
		/// The names the document manager (PrintDocumentFactory) uses; an image prints through
		/// the shell like every type without its own class.
		/// </summary>
		Pdf = PDF,
		Msword = MicrosoftWord,
		Image = DefaultDocument
	}

}
