using System;
using IDataAccessLayerBase;
using System.Security.Principal;

namespace IBusinessLayerBase.Authentication {
	/// <summary>
	/// A ticket given to an authenticated TN.
	/// </summary>
	public interface ITicket : IPrincipal {
		/// <summary>
		/// Gets or sets a value in the store of this ticket.
		/// </summary>
		object this[string key] { get; set; }

		/// <summary>
		/// Gets the localization store of this ticket.
		/// </summary>
		ILocObjectStore LocObjectStoreWeb { get; }

		/// <summary>
		/// Gets the TicketID.
		/// </summary>
		string TicketID { get; }

		/// <summary>
		/// Die User Entität
		/// </summary>
		IUser User { get; }

		/// <summary>
		/// Die Sprache des Users, wie wird sie dem User als Text angezeigt - ReadOnly
		/// </summary>
		// ReSharper disable once UnusedMemberInSuper.Global
		string Sprache { get; }

		/// <summary>
		/// Die Sprache des Tickets
		/// </summary>
		string TicketLanguage { get; }

		/// <summary>
		/// after Gruppenwechsel disgard PK_Context until the page is loaded again
		/// </summary>
		bool PkContextOff { get; set; }

		/// <summary>
		/// FK_Context, falls hinter Ticket liegt
		/// </summary>
		Guid PK_Context { get; set; }

		/// <summary>
		/// Restricted Ticket, entweder ist dieses an eine Seite gebunden oder liegt
		/// nicht im Programmpfad (Kategorie UserEinstellungen, Logon)
		/// </summary>
		bool Restricted { get; set; }

		/// <summary>
		/// Falls Ticket restricted, dann gilt die Seite wird hier gespeichert
		/// </summary>
		Guid RestrictedPage { get; set; }

		/// <summary>
		/// Der für das Ticket geltende Modus
		/// </summary>
		string Mode { get; set; }

		/// <summary>
		/// IP des Users
		/// </summary>
		string IP { get; }

		/// <summary>
		///  Counter für die anzahl der Verbindungen, falls es mehrere Datenquellen gibt. Es wird nur die Hauptquelle genutzt.
		/// </summary>
		int DTSCounter { get; set; }

		///<summary>
		///  für den SQL-Db- und HQL-NutriWeb-Service
		///  Selektiert die Datenquelle, die für dieses Ticket genutzt werden soll
		/// </summary>
		int ActiveDataStorage { get; set; }

		/// <summary>
		/// Gibt alle Systemeinstellungen in einem DataSet (GetColumnValues2) zurück
		/// </summary>
		ISystemEinstellungen SysEinstellungen { get; }

		void Log();

		void UpdateLog();
		void Reset();

		/// <summary>
		/// Unlike Log and Reset, this takes an optional session id. ITicket exposes no SessionID of
		/// its own; only ITicketLight carries one.
		/// </summary>
		int Kill(string urlNutriWeb = null, string sessionId=null);

		/// <summary>
		/// Returns whether the ticket is still valid.
		/// </summary>
		bool isValid();
	}
}
