/*
 * Wraps a data row describing a stored document file and exposes each column as a typed property
 * through the base container's GetValue and SetValue, with a fallback value chosen per column. The
 * PhysicalCoordinationStatus column is stored as an enum name, and its setter keeps a translated
 * companion column in step and raises PhysicalCoordinationStatusChanged. When a DocumentBase
 * document is attached through Document_, that document's status and ready events drive these
 * columns, so transfer progress reported there appears in the row. HashCode keeps bytes as Base64
 * text, and HashGenerator computes MD5 bytes for a file on disk.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Core.Services;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ValnoVio.Shared;
using Ecert.Onsite.Core.Properties;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Core.Data.Classes
{
	public class Document : ValnoVio.Shared.DataRowContainer
	{
		/// <summary>
		/// Localizer for status names; while it is null, the raw enum name is also used as the
		/// translated text.
		/// </summary>
		LocalizedObject localizedPhysicalCoordinationStatusObject = null;
		/// <summary>
		/// Own reference to the constructor's row, so AcceptChanges and RejectChanges act on the
		/// DataRow directly.
		/// </summary>
		System.Data.DataRow dataRow;

		public event EventHandler<PhysicalCoordinationStatusEventArgs> PhysicalCoordinationStatusChanged;

		public LocalizedObject LocalizedPhysicalCoordinationStatusObject
		{
			get { return this.localizedPhysicalCoordinationStatusObject; }
			set { this.localizedPhysicalCoordinationStatusObject = value; }
		}

		/// <summary>
		/// Commits every pending edit made through the setters; after this, RejectChanges can no
		/// longer revert those edits.
		/// </summary>
		public void AcceptChanges()
		{
			this.dataRow.AcceptChanges();
		}

		public void RejectChanges()
		{
			this.dataRow.RejectChanges();
		}

		public Document(System.Data.DataRow row)
			: base(row)
		{
			// Starts as an empty list so callers can add groups without a null check; the list is
			// not stored in the row.
			DocumentGruppe_ = new List<DocumentGruppe>();
			this.dataRow = row;
		}

		public System.Guid ID
		{
			get { return GetValue<System.Guid>("PK_Document", System.Guid.Empty); }
			set { SetValue<System.Guid>("PK_Document", value, true); }
		}

		public System.Guid ObjektId
		{
			get { return GetValue<System.Guid>("FK_Objekt", System.Guid.Empty); }
			set { SetValue<System.Guid>("FK_Objekt", value, true); }
		}

		public System.Guid PersonId
		{
			get { return GetValue<System.Guid>("FK_Person", System.Guid.Empty); }
			set { SetValue<System.Guid>("FK_Person", value, true); }
		}

		public string Name
		{
			get { return GetValue<string>("Filename", string.Empty); }
			set { SetValue<string>("Filename", value, true); }
		}

		public string Subject
		{
			get { return GetValue<string>("Betreff", string.Empty); }
			set { SetValue<string>("Betreff", value, true); }
		}

		public System.Guid ParentId
		{
			get { return GetValue<System.Guid>("FK_DocumentParent", System.Guid.Empty); }
			set { SetValue<System.Guid>("FK_DocumentParent", value, true); }
		}

		public System.DateTime TimeStamp
		{
			get { return GetValue<System.DateTime>("TimeStamp", System.DateTime.MinValue); }
			set { SetValue<System.DateTime>("TimeStamp", value, true); }
		}

		public System.DateTime Aenderungsdatum
		{
			get { return GetValue<System.DateTime>("Aenderungsdatum", System.DateTime.MinValue); }
			set { SetValue<System.DateTime>("Aenderungsdatum", value, true); }
		}

		public string Ersteller
		{
			get { return GetValue<string>("Ersteller", string.Empty); }
			set { SetValue<string>("Ersteller", value, true); }
		}

		public string Anmerkung
		{
			get { return GetValue<string>("Anmerkung", string.Empty); }
			set { SetValue<string>("Anmerkung", value, true); }
		}

		/// <summary>
		/// Read as int and widened to Int64; the setter's cast keeps only the low 32 bits in the
		/// default unchecked context, so 3,000,000,000 is stored as -1,294,967,296.
		/// </summary>
		public Int64 Length
		{
			get { return GetValue<int>("Filesize", 0); }
			set { SetValue<int>("Filesize", (int)value, true); }
		}

		public int Systemfileart
		{
			get { return GetValue<int>("Systemfileart", 0); }
			set { SetValue<int>("Systemfileart", value, true); }
		}

        /// <summary>
        /// to check the file is Operator Summery or not
        /// </summary> 
        public bool IsOperatorSummary
        {
            get { return GetValue<bool>("IsOperatorSummary", false); }
            set { SetValue<bool>("IsOperatorSummary", value, true); }
        }
		public string EncryptedPK
		{
			get { return GetValue<string>("EncryptedPK", string.Empty); }
			set { SetValue<string>("EncryptedPK", value, true); }
		}

		public byte[] Icon
		{
			get { return GetValue<byte[]>("Icon", null); }
			set { SetValue<byte[]>("Icon", value, true); }
		}

		public AccessMode AccessMode
		{
			// An empty column reads as AccessMode value 3, cast directly from the int.
			get { return (AccessMode)GetValue<int>("AccessMode", 3); }
			set { SetValue<int>("AccessMode", (int)value, true); }
		}

		public int CheckedOut
		{
			get { return GetValue<int>("CheckedOut", 0); }
			set { SetValue<int>("CheckedOut", value, true); }
		}

		public int DocumentWebStatus
		{
			get { return GetValue<int>("DocumentWebStatus", 0); }
			set { SetValue<int>("DocumentWebStatus", value, true); }
		}

		public int Dokumentpruefstatus
		{
			get { return GetValue<int>("Dokumentpruefstatus", 0); }
			set { SetValue<int>("Dokumentpruefstatus", value, true); }
		}

		public string Filemanagerform
		{
			get { return GetValue<string>("Filemanagerform", string.Empty); }
			set { SetValue<string>("Filemanagerform", value, true); }
		}

		public int Link
		{
			get { return GetValue<int>("Link", 0); }
			set { SetValue<int>("Link", value, true); }
		}

		public string LinkedPerson
		{
			get { return GetValue<string>("LinkedPerson", string.Empty); }
			set { SetValue<string>("LinkedPerson", value, true); }
		}

		public System.DateTime BetreffDatum
		{
			// The fallback is evaluated on each read, so an empty column reports whatever today's
			// date is at that moment.
			get { return GetValue<System.DateTime>("BetreffDatum", System.DateTime.Now.Date); }
			set { SetValue<System.DateTime>("BetreffDatum", value, true); }
		}

		public decimal KB
		{
			get { return GetValue<decimal>("KB", 0); }
			set { SetValue<decimal>("KB", value, true); }
		}

		public byte[] HashCode
		{
			get
			{
				// A null stored value reads as empty; a non-Base64 stored value falls to the ASCII
				// branch, so a hash written as plain text by other code still yields bytes; the
				// setter always writes Base64, so values set here come back through the first branch.
				string hash = GetValue<string>("HashCode", null) ?? string.Empty;
				if (IsBase64(hash))
				{
					return Convert.FromBase64String(hash);
				}
				else
					return new ASCIIEncoding().GetBytes(hash);
			}
			set
			{
				// Convert.ToBase64String throws on a null array, so clearing the column has to go
				// through HashCodeString instead.
				string hash = Convert.ToBase64String(value);
				SetValue<string>("HashCode", hash, true);
			}
		}
        /// <summary>
        /// Requires a non-null string, which HashCode guarantees by substituting empty. Lengths
        /// that are not a multiple of 4 after removing spaces are rejected, so "abc" gives false;
        /// otherwise a real decode decides. An empty string passes and decodes to an empty array. A
        /// 32-character hex string uses only Base64 characters, so it also passes and decodes to 24
        /// bytes.
        /// </summary>
        public bool IsBase64(string base64String)
        {
           
                // Convert.FromBase64String must have a multiple of 4 length 
                if (base64String.Replace(" ", "").Length % 4 != 0)
                {
                    return false;
                }

                try
                {
                    Convert.FromBase64String(base64String);
                    return true;
                }
                // Handle the exception 
                catch
                {
                }
                return false;
          
        }
		/// <summary>
		/// Same column as HashCode but raw text, with no Base64 conversion in either direction.
		/// </summary>
		public string HashCodeString
		{
			get { return GetValue<string>("HashCode", null); }
			set { SetValue<string>("HashCode", value, true); }
		}

		public Int64 TransferPositionInDocument
		{
			get { return GetValue<Int64>("TransferPositionInDocument", 0); }
			set { SetValue<Int64>("TransferPositionInDocument", value, true); }
		}

		public bool Ready
		{
			get { return GetValue<bool>("Ready", false); }
			set { SetValue<bool>("Ready", value, true); }
		}

		public string ContentType
		{
			get { return GetValue<string>("ContentType", string.Empty); }
			set { SetValue<string>("ContentType", value, true); }
		}

		public bool Added
		{
			get { return GetValue<bool>("Added", false); }
			set { SetValue<bool>("Added", value, true); }
		}

		public bool HasLocalChanges
		{
			get { return GetValue<bool>("HasLocalChanges", false); }
			set { SetValue<bool>("HasLocalChanges", value, true); }
		}

		public bool NoCheckin
		{
			get { return GetValue<bool>("NoCheckin", false); }
			set { SetValue<bool>("NoCheckin", value, true); }
		}

		public int FilemangerFormKey
		{
			// An empty column reads as -1 here, unlike the 0 fallback of the other int columns.
			get { return GetValue<int>("FilemangerFormKey", -1); }
			set { SetValue<int>("FilemangerFormKey", value, true); }
		}

		public string LfdNr
		{
			get { return GetValue<string>("LfdNr", string.Empty); }
			set { SetValue<string>("LfdNr", value, true); ; }
		}

		public bool Disabled
		{
			get { return GetValue<bool>("Disabled", false); }
			set { SetValue<bool>("Disabled", value, true); }
		}

		public System.Guid FK_DocumentHistory
		{
			get { return GetValue<System.Guid>("FK_DocumentHistory", System.Guid.Empty); }
			set { SetValue<System.Guid>("FK_DocumentHistory", value, true); }
		}

		/// <summary>
		/// Held only on this object, not in the row, so row-level accept or reject does not touch
		/// it.
		/// </summary>
		public string LocalPath
		{
			get;
			set;
		}

		/// <summary>
		/// An empty column means the file is not local. Otherwise Enum.Parse converts the stored
		/// name, and text that is neither a member name nor a number throws ArgumentException.
		/// </summary>
		public PhysicalCoordinationStatus PhysicalCoordinationStatus_
		{
			get
			{
				string physicalCoordinationStatus = GetValue<string>("PhysicalCoordinationStatus", string.Empty);

				if (physicalCoordinationStatus == string.Empty)
				{
					return PhysicalCoordinationStatus.NotLocalExist;
				}
				return (PhysicalCoordinationStatus)Enum.Parse(typeof(PhysicalCoordinationStatus), physicalCoordinationStatus);
			}

			// Writes the name, then the translated column, then raises the event, so handlers see
			// both columns already updated; the event fires even when the value is unchanged.
			set
			{
				string physicalCoordinationStatus = Enum.GetName(typeof(PhysicalCoordinationStatus), value);
				SetValue<string>("PhysicalCoordinationStatus", physicalCoordinationStatus, true);

				if (this.localizedPhysicalCoordinationStatusObject != null)
				{
					// The untranslated name is passed as the second argument alongside the lookup
					// key.
					string translatedPhysicalCoordinationStatus = this.localizedPhysicalCoordinationStatusObject.GetText(physicalCoordinationStatus, physicalCoordinationStatus);
					SetValue<string>("PhysicalCoordinationStatusTranslated", translatedPhysicalCoordinationStatus, true);
				}
				else
				{
					// Without a localizer the translated column gets the same text as the status
					// column.
					SetValue<string>("PhysicalCoordinationStatusTranslated", physicalCoordinationStatus, true);
				}

				if (this.PhysicalCoordinationStatusChanged != null)
				{
					this.PhysicalCoordinationStatusChanged(this, new PhysicalCoordinationStatusEventArgs { PhysicalCoordinationStatus_ = value });
				}
			}
		}

		/// <summary>
		/// Computed at read time from the current localizer rather than read from the stored
		/// translated column, so the two can differ if the localizer changes after a status is set.
		/// An empty status is returned as empty text without a localizer, not as NotLocalExist.
		/// </summary>
		public string PhysicalCoordinationStatusTranslated
		{
			get
			{
				string physicalCoordinationStatus = GetValue<string>("PhysicalCoordinationStatus", string.Empty);

				if (this.localizedPhysicalCoordinationStatusObject != null)
				{
					return this.localizedPhysicalCoordinationStatusObject.GetText(physicalCoordinationStatus, physicalCoordinationStatus);
				}

				return physicalCoordinationStatus;
			}
		}

		public bool PhysicalAvailable
		{
			get { return GetValue<bool>("PhysicalAvailable", false); }
			set { SetValue<bool>("PhysicalAvailable", value, true); }
		}

		public OrderItem OrderItem_
		{
			get;
			set;
		}

		private Ecert.Onsite.DocumentBase.Document document_;

		public Ecert.Onsite.DocumentBase.Document Document_
		{
			get { return this.document_; }
			// The value must be non-null, because its events are subscribed immediately; each
			// assignment adds another pair of handlers.
			set
			{
				this.document_ = value;
				this.document_.documentEvent.StatusChanged += new EventHandler<StatusEventArgs>(documentEvent_StatusChanged);
				this.document_.documentEvent.ReadyChanged += new EventHandler<StatusReadyEventArgs>(documentEvent_ReadyChanged);
			}
		}

		/// <summary>
		/// Mirrors the attached document's ready flag into PhysicalAvailable.
		/// </summary>
		private void documentEvent_ReadyChanged(object sender, StatusReadyEventArgs e)
		{
			if (e.Ready)
			{
				PhysicalAvailable = true;
			}
			else
			{
				PhysicalAvailable = false;
			}
		}

		/// <summary>
		/// Direct or indirect download requests map to Downloading, and upload requests to
		/// Uploading. A finished transfer in either direction means the file is now local; every
		/// other status maps to NotLocalExist. Each branch goes through the property setter, so the
		/// translated column and the change event follow.
		/// </summary>
		private void documentEvent_StatusChanged(object sender, StatusEventArgs e)
		{
			if (e.Status_ == Status.indirectDownloadRequested || e.Status_ == Status.downloadRequested)
			{
				PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.Downloading;
			}
			else if (e.Status_ == Status.indirectUploadRequested || e.Status_ == Status.uploadRequested)
			{
				PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.Uploading;
			}
			else if (e.Status_ == Status.downloadFinished || e.Status_ == Status.uploadFinished)
			{
				PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.LocalExist;
			}
			else
			{
				PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.NotLocalExist;
			}
		}

		public List<DocumentGruppe> DocumentGruppe_
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Carries the newly assigned status to PhysicalCoordinationStatusChanged handlers.
	/// </summary>
	public class PhysicalCoordinationStatusEventArgs : EventArgs
	{
		public PhysicalCoordinationStatus PhysicalCoordinationStatus_
		{
			get;
			set;
		}
	}

	public static class HashGenerator
	{
	  /// <summary>
	  /// Reads the whole file through a stream that the using block closes even if hashing throws,
	  /// and returns the 16-byte MD5 digest; a missing file throws from File.OpenRead.
	  /// </summary>
	  public static byte[] CalculateHash(FileInfo fileInfo)
	  {
	    using (var stream = File.OpenRead(fileInfo.FullName))
	    {

	      var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
	      return md5.ComputeHash(stream);
	    }
	  }
	  /// <summary>
	  /// Same computation as the FileInfo overload; only FullName is taken from the IFileInfo.
	  /// </summary>
	  public static byte[] CalculateHash(IFileInfo fileInfo)
	  {
	    using (var stream = File.OpenRead(fileInfo.FullName))
	    {

	      var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
	      return md5.ComputeHash(stream);
	    }
	  }
	}
}
