using System.IO;

using System.Security.Cryptography.X509Certificates;
using DocumentManagerBase;


namespace ValnoVio.DocumentManagerBase
{
	#region DocumentStatus

	/// <summary>
	/// Enthält Status-Infomationen zu einem DocumentInstance
	/// </summary>
	public enum DocumentStatus
	{
		/// <summary>
		/// Das Dokument liegt aktuell in der DocumentManagerBase auf dem Server (CheckedIn)
		/// </summary>
		CheckedIn = 0,
		/// <summary>
		/// Das Dokument liegt aktuell nicht in der DocumentManagerBase auf dem Server (LocalAdded)
		/// </summary>
		LocalAdded = 1,
		/// <summary>
		/// Das Dokument liegt aktuell in der DocumentManagerBase aber befindet sich auf CheckedOut
		/// </summary>
		CheckedOut = 2,
		/// <summary>
		/// Explicit numbers keep each state's value fixed when members are added or reordered. A
		/// new state needs a number not yet used.
		/// </summary>
		CheckedOutFromDifferentUser = 3,

		CheckedOutExclusive = 4,

		// Further spellings of the states above (same value).
		Ok = CheckedIn,
		Normal = CheckedIn,
		Checkedout = CheckedOut,
		CHECKED_OUT = CheckedOut,

		/// <summary>
		/// Names the data objects (005) use: not checked out is CheckedIn, busy editing or locked
		/// is CheckedOut, an offline added document is LocalAdded.
		/// </summary>
		NotCheckedOut = CheckedIn,
		BusyEditing = CheckedOut,
		Locked = CheckedOut,
		OfflineCheckIn = LocalAdded,
		/// <summary>
		/// A checkout that RevokeCheckout may take back only for the same user and computer: the
		/// normal checkout.
		/// </summary>
		CheckedOutInRevokeState = CheckedOut,
		/// <summary>
		/// A copy just created, open to every user.
		/// </summary>
		NewOpen = 5,
		/// <summary>
		/// A checkout that any user may revoke or undo.
		/// </summary>
		CheckedOutInRevokeCheckedOutState = 6,
		/// <summary>
		/// Checked out by the migration; a history reset is allowed.
		/// </summary>
		CheckedOutForMigration = 7
	}

	#endregion

	#region ContentType

	/// <summary>
	/// Bestimmt, ob ein LocalPath oder ein Stream dem Dokument / der File zur Verfügung steht
	/// </summary>
	public enum ContentType
	{
		/// <summary>
		/// Pfad zum lokalen Verzeicnis des geladenen Dokuments liegt vor (DocumentDownloadFolder)
		/// </summary>
		LocalPath = 0,
		/// <summary>
		/// Stream von einem im SQL liegenden byte[][] liegt vor
		/// </summary>
		Stream = 1,

		// Further spellings of the kinds above (same value).
		File = LocalPath,
		LocalFile = LocalPath,
		InFileSystem = LocalPath,
		CTFile = LocalPath,
		ByteArray = Stream,
		CTByteArray = Stream
	}
	#endregion

	#region CompressionMode


	/// <summary>
	/// Bestimmt, ob und wie die Daten des InstanceData geZIPped werden
	/// </summary>
	public enum CompressionMode
	{
		/// <summary>
		/// Daten liegen noch nicht ZIPped vor
		/// </summary>
		None = 0,
		///<summary>
		///Daten liegen ZIP-File vor
		///</summary>
		Zip = 1
	}

	#endregion


	/// <summary>
	/// Definiert eine CustomPostActionDelegate Method
	/// </summary>
	/// <param name="transferItem">CustomPostActionDelegate Method</param>
	public delegate void CustomPostActionDelegate(TransferItem transferItem);


	#region CompensatingTransactionResult

	/// <summary>
	/// Das Gesamtergebnis nach BeginTansaction - EndTransaction.
	/// </summary>
	public enum CompensatingTransactionResult
	{
		/// <summary>
		/// Das ist der Normalfall.
		/// </summary>
		Commited = 0,
		/// <summary>
		/// Es wurde ein Compensation gemacht nach einem Abbruch, Compensation-Aktionen haben sauber funktioniert.
		/// </summary>
		Rollback = 1,
		/// <summary>
		/// Es wurde ein Compensation gemacht nach einem Abbruch, aber hier haben Fehler aufgetreten, die man abfangen mussste.
		/// </summary>
		RollbackError = 2,
		/// <summary>
		/// Es sind mehrere Fehler aufgetreten, man muesste die Fehler überprüfen.
		/// </summary>
		CheckError = 3,
		/// <summary>
		/// Der Vorgang ist in diesem Betrieb (z.B. offline) nicht vorgesehen.
		/// </summary>
		ConceptualError = 4,
		/// <summary>
		/// Der Vorgang wurde vor der Ausführung abgebrochen.
		/// </summary>
		ABBORTING = 5,
		/// <summary>
		/// Der Vorgang ist fehlgeschlagen, bevor eine Transaktion lief.
		/// </summary>
		CommitFailed = 6,
		/// <summary>
		/// Ein Fehler ist aufgetreten, es wurde nichts kompensiert.
		/// </summary>
		NotCompensated = 7,
		/// <summary>
		/// Es war keine Transaktion nötig.
		/// </summary>
		NotNeccessary = 8,
		/// <summary>
		/// Die Transaktion wurde nicht ausgeführt.
		/// </summary>
		CompensatingTransactionNotExecuted = 9,

		// Further spellings of the results above (same value).
		NoRollback = Commited,
		Ok = Commited,
		Success = Commited,
		CommitSuccessfull = Commited,
		CompensatingTransactionOk = Commited,
		RollbackOk = Rollback
	}
	#endregion


	#region DeactivationMode

	/// <summary>
	/// Bestimmt, ob die DocumentInstanceId im Backward Mapping ausgewechselt wird
	/// </summary>
	public enum DeactivationMode
	{
		/// <summary>
		/// Auswechslung nicht periodisch (DEFAULT)
		/// </summary>
		NoDeactivation = 0,
		/// <summary>
		/// Backward Table enthält ausgewechselte, DocumentInstanceIds
		/// </summary>
		PeriodicallyDeactivation = 1
	}
	#endregion

}
