/*
 * Property bag for one document job: keys, subject data, print, preview, save and send flags, a
 * parameter hashtable and a printer tray. Document reads and writes its flags here. Copy and Clone
 * each build a new instance field by field but carry over different fields. Neither copies
 * Verteiler, SaveAs or SendTo, so these are false in the new instance.
 */
using System;
using System.Collections;

namespace ValnoVio.DocumentManager.DocumentManagerPrint
{
	/// <summary>
	/// Zusammenfassung für DocumentPropertys.
	/// </summary>
	public class DocumentPropertys : ICloneable
	{

		/// <summary>
		/// Public field, copied by both Copy and Clone.
		/// </summary>
		public string Printer = null;
		private string _schacht = null;
		private bool _verteiler = false;
		private bool _saveAs = false;
		private bool _SendTo = false;

		public DocumentPropertys()
		{
		}

		private string PK_Document_;
		private string DocumentName_;
		private string DocumentGUIDName_;
		private string FK_Documente_;
		private string FK_Query_;
		private string FK_Vorlage_;
		/// <summary>
		/// Copy and Clone copy only the reference to this array, so the source and the copy share
		/// one array and element changes show in both.
		/// </summary>
		private string []PK_Person_;
		private string FK_Person1_;
		private string FK_Person2_;
		private string BetreffDatum_;
		private string Betreff_;
		private bool Drucken_=false;
		private bool DruckVorschau_=false;
		private bool InSourceSafer_=false;
		private bool InPostausgang_=false;
		private DocumentTypeEnum DocumentType_;
		private bool IsEditable_ = false;
		private bool UnattendedMode_ = false;
		/// <summary>
		/// ShowStatusInfo starts true, while every other flag here starts false.
		/// </summary>
		private bool ShowStatusInfo_ = true;
		private System.Collections.Hashtable _Parameter;
		/// <summary>
		/// Reached through the PK_Objekt property.
		/// </summary>
		private string[] FK_Objekt_;
		private string FK_SystemFileArt_;
		private string Art_;
		private string FK_Postausgang_;
		private string Vorlage_;
		private string DocumentBezeichnung_;
		
        public bool ShowStatusInfo
		{
			set
			{
				ShowStatusInfo_ = value;
			}
			get 
			{
				return ShowStatusInfo_;
			}
		}
		public string PK_Document
		{
			set
			{
				PK_Document_ = value;
			}
			get
			{
				return PK_Document_;
			}
		}
		public string FK_SystemFileArt
		{
			set
			{
				FK_SystemFileArt_ = value;
			}
			get
			{
				return FK_SystemFileArt_;
			}
		}
		public string Art
		{
			set
			{
				Art_ = value;
			}
			get
			{
				return Art_;
			}
		}
		public string Vorlage
		{
			set
			{
				Vorlage_ = value;
			}
			get
			{
				return Vorlage_;
			}
		}
		/// <summary>
		/// PK_Objekt reads and writes FK_Objekt_; there is no separate field for it.
		/// </summary>
		public string[] PK_Objekt
		{
			set
			{
				FK_Objekt_ = value;
			}
			get
			{
				return FK_Objekt_;
			}
		}
		public string DocumentName
		{
			set
			{
				DocumentName_ = value;
			}
			get
			{
				return DocumentName_;
			}
		}
		public string DocumentGUIDName
		{
			set
			{
				DocumentGUIDName_ = value;
			}
			get
			{
				return DocumentGUIDName_;
			}
		}
		public string FK_Documente
		{
			set
			{
				FK_Documente_ = value;
			}
			get
			{
				return FK_Documente_;
			}
		}
		public string FK_Query
		{
			set
			{
				FK_Query_ = value;
			}
			get
			{
				return FK_Query_;
			}
		}
		public string Betreff
		{
			set
			{
				Betreff_ = value;
			}
			get
			{
				return Betreff_;
			}
		}
		public DocumentTypeEnum DocumentType
		{
			set
			{
				DocumentType_ = value;
			}
			get
			{
				return DocumentType_;
			}
		}
		public string[] PK_Person
		{
			set
			{
				PK_Person_ = value;
			}
			get
			{
				return PK_Person_;
			}
		}
		public bool Drucken
		{
			set
			{
				Drucken_ = value;
			}
			get
			{
				return Drucken_;
			}
		}
		public bool DruckVorschau
		{
			set
			{
				DruckVorschau_ = value;
			}
			get
			{
				return DruckVorschau_;
			}
		}
		public bool InSourceSafer
		{
			set
			{
				InSourceSafer_ = value;
			}
			get
			{
				return InSourceSafer_;
			}
		}

		public bool SaveAs
		{
			set
			{
				_saveAs = value;
			}
			get
			{
				return _saveAs;
			}
		}
		public bool SendTo
		{
			set
			{
				_SendTo = value;
			}
			get
			{
				return _SendTo;
			}
		}

		public bool InPostausgang
		{
			set
			{
				InPostausgang_ = value;
			}
			get
			{
				return InPostausgang_;
			}
		}

		public bool Verteiler
		{
			set
			{
				this._verteiler = value;
			}
			get
			{
				return this._verteiler;
			}
		}

		public bool IsEditable
		{
			set 
			{ 
				IsEditable_ = value;
			}
			get 
			{ 
				return IsEditable_;
			}
		}

		public bool UnAttendedMode
		{
			get
			{
				return UnattendedMode_;
			}
			set
			{
				UnattendedMode_ = value;
			}
		}


		public string FK_Postausgang
		{
			set
			{
				FK_Postausgang_ = value;
			}
			get
			{
				return FK_Postausgang_;
			}
		}


		public string FK_Vorlage
		{
			set
			{
				FK_Vorlage_ = value;
			}
			get
			{
				return FK_Vorlage_;
			}
		}


		public string FK_Person1
		{
			set
			{
				FK_Person1_ = value;
			}
			get
			{
				return FK_Person1_;
			}
		}
		public string FK_Person2
		{
			set
			{
				FK_Person2_ = value;
			}
			get
			{
				return FK_Person2_;
			}
		}
		public string BetreffDatum
		{
			set
			{
				BetreffDatum_ = value;
			}
			get
			{
				return BetreffDatum_;
			}
		}


		/// <summary>
		/// Null until a caller assigns a hashtable; this class never creates one.
		/// </summary>
		public System.Collections.Hashtable Parameter
		{
			set
			{
				_Parameter = value;
			}
			get
			{
				return _Parameter;
			}
		}
		public string DocumentBezeichnung
		{
			set
			{
				DocumentBezeichnung_ = value;
			}
			get
			{
				return DocumentBezeichnung_;
			}
		}
		/// <summary>
		/// Builds a new instance from the fields set below. DocumentBezeichnung, Verteiler, SaveAs
		/// and SendTo are not copied, so they keep their defaults (null or false).
		/// </summary>
		public DocumentPropertys Copy()
		{
			DocumentPropertys tmp = new DocumentPropertys();
			tmp.PK_Document_ = this.PK_Document_;
			tmp.DocumentName_ = this.DocumentName_;
			tmp.DocumentGUIDName_ = this.DocumentGUIDName_;
			tmp.FK_Documente_ = this.FK_Documente_;
			tmp.FK_Query_ = this.FK_Query_;
			// Reference copy: the person key array is shared with the source.
			tmp.PK_Person_ = this.PK_Person_;
			tmp.FK_Person1_ = this.FK_Person1_;
			tmp.FK_Person2_ = this.FK_Person2_;
			tmp.BetreffDatum_ = this.BetreffDatum_;
			tmp.Betreff_ = this.Betreff_;
			tmp.Drucken_ = this.Drucken_;
			tmp.DruckVorschau_ = this.DruckVorschau_;
			tmp.InSourceSafer_ = this.InSourceSafer_;
			tmp.InPostausgang_ = this.InPostausgang_;
			tmp.DocumentType_ = this.DocumentType_;
			// A null Parameter stays null; otherwise the hashtable is cloned shallowly, so values stored in
			// it are shared.
			tmp.Parameter = this.Parameter == null ? null : (Hashtable)this.Parameter.Clone();
			// FK_Objekt_ gets its own array, so replacing an element in the copy leaves the source
			// unchanged.
			if (this.FK_Objekt_ == null)
				tmp.FK_Objekt_ = null;
			else
				tmp.FK_Objekt_ = (string[])this.FK_Objekt_.Clone();
			tmp.FK_SystemFileArt_ = this.FK_SystemFileArt_;
			tmp.FK_Postausgang_ = this.FK_Postausgang_;
			tmp.Printer = this.Printer;
			// These setters only assign the fields, with the same effect as the direct field
			// copies above.
			tmp.ShowStatusInfo = this.ShowStatusInfo_;
			tmp.UnAttendedMode = this.UnattendedMode_;
			tmp.FK_Vorlage = this.FK_Vorlage_;
			tmp.IsEditable = this.IsEditable_;
			tmp.Art = this.Art_;
			tmp.Vorlage = this.Vorlage_;
			tmp.Schacht = this._schacht;
			return tmp;
		}
		public string Schacht
		{
			get
			{
				return this._schacht;
			}
			set
			{
				this._schacht=value;
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Same field copy as Copy, plus DocumentBezeichnung. It returns object, so callers cast to
		/// DocumentPropertys.
		/// </summary>
		public object Clone()
		{
			DocumentPropertys tmp = new DocumentPropertys();
			tmp.PK_Document_ = this.PK_Document_;
			tmp.DocumentName_ = this.DocumentName_;
			tmp.DocumentGUIDName_ = this.DocumentGUIDName_;
			tmp.FK_Documente_ = this.FK_Documente_;
			tmp.FK_Query_ = this.FK_Query_;
			// As in Copy, the person key array is shared rather than cloned.
			tmp.PK_Person_ = this.PK_Person_;
			tmp.FK_Person1_ = this.FK_Person1_;
			tmp.FK_Person2_ = this.FK_Person2_;
			tmp.BetreffDatum_ = this.BetreffDatum_;
			tmp.Betreff_ = this.Betreff_;
			tmp.Drucken_ = this.Drucken_;
			tmp.DruckVorschau_ = this.DruckVorschau_;
			tmp.InSourceSafer_ = this.InSourceSafer_;
			tmp.InPostausgang_ = this.InPostausgang_;
			tmp.DocumentType_ = this.DocumentType_;
			// Same shallow hashtable clone as in Copy, and a null Parameter stays null in the
			// same way.
			tmp.Parameter = this.Parameter == null ? null : (Hashtable)this.Parameter.Clone();
			if (this.FK_Objekt_ == null)
                tmp.FK_Objekt_ = null;
			else
                tmp.FK_Objekt_ = (string[])this.FK_Objekt_.Clone();
			tmp.FK_SystemFileArt_ = this.FK_SystemFileArt_;
			tmp.FK_Postausgang_ = this.FK_Postausgang_;
			tmp.Printer = this.Printer;
			tmp.ShowStatusInfo = this.ShowStatusInfo_;
			tmp.UnAttendedMode = this.UnattendedMode_;
			tmp.FK_Vorlage = this.FK_Vorlage_;
			tmp.IsEditable = this.IsEditable_;
			tmp.Art = this.Art_;
			tmp.Vorlage = this.Vorlage_;
			tmp.Schacht = this._schacht;
            // This is the only field Clone copies that Copy does not.
            tmp.DocumentBezeichnung = this.DocumentBezeichnung_;

			return tmp;
		}
		#endregion
	}
}
