using System;
using System.Runtime.Serialization;

namespace WebApp.Interfaces
{
    /// <summary>
    /// Auswählbare Toolbarbuttons für eine Detailseite
    /// </summary>
    [DataContract]
    [Flags]
    public enum PageButtonsEnum
    {
        /// <summary>
        /// Nichts selektiert
        /// </summary>
        [EnumMember]
        Null = 0,
        /// <summary>
        /// OK Button (und Bestätigung)
        /// </summary>
        [EnumMember]
        OK = 1,
        /// <summary>
        /// Abbrechen Button (und Bestätigung)...
        /// </summary>
        [EnumMember]
        Abbrechen = 2,
        /// <summary>
        /// Übernehmen (blättert zurück, speichert keine Anwendungsdaten)Button...
        /// </summary>
        [EnumMember]
        Uebernehmen = 4,
        /// <summary>
        /// Button zum Löschen einer Anwendungseinheit...
        /// </summary>
        [EnumMember]
        Loeschen = 8,
        /// <summary>
        /// Neu Button
        /// </summary>
        [EnumMember]
        Neu = 16,
        /// <summary>
        /// Speichern Button (IO jedoch Seite bleibt in dynamischer Sicht)
        /// </summary>
        [EnumMember]
        Speichern = 32,
        /// <summary>
        /// Speichern Button (Anwendungsdaten werden IO und dieses Fenster wird verlassen)...
        /// </summary>
        [EnumMember]
        SpeichernUnter = 64,
        /// <summary>
        /// Suchen Button (auf suchenden Seiten)...
        /// </summary>
        [EnumMember]
        Suchen = 128,
        /// <summary>
        /// Selektiert Button (auf suchenden Seiten)...
        /// </summary>
        [EnumMember]
        Selektiert = 256,
        /// <summary>
        /// Druck Button
        /// </summary>
        [EnumMember]
        Druck = 512,
        /// <summary>
        /// Excel Export Button (auf suchenden Seiten)...
        /// </summary>
        [EnumMember]
        Excel = 1024,
        /// <summary>
        /// Storno Button
        /// </summary>
        [EnumMember]
        Storno = 2048,
        /// <summary>
        /// Seite im Status Locked anzeigen, Ansicht muss aktualisiert werden...
        /// </summary>
        [EnumMember]
        Lock = 4096,
        /// <summary>
        /// Chronologisch letzte Seite anzeigen... (z. B. aus der Bestätigungsseite heraus)...
        /// </summary>
        [EnumMember]
        Zurueck = 8192,
        /// <summary>
        /// Vorwärts Funktion
        /// </summary>
        [EnumMember]
        Vor = 16384,
        /// <summary>
        /// Fertigstellengsbutton
        /// </summary>
        [EnumMember]
        Fertigstellen = 32768,
        /// <summary>
        /// Zustand des Popups nach der Rückkehr...
        /// </summary>
        [EnumMember]
        DialogClosed = 65536,
        /// <summary>
        /// zurücksetzen der einschränkenden Eingaben...
        /// </summary>
        [EnumMember]
        ResetFilter = 131072,
        /// <summary>
        /// Values continue the single-bit sequence; each new button must take the next free power
        /// of two or combinations collide.
        /// </summary>
        [EnumMember]
        Feedback = 262144,
        [EnumMember]
        Edit = 524288,
        [EnumMember]
        CustomButton = 1048576, //Benutzerdefinierter Button
        /// <summary>
        /// LookupButton and LookupButtonDel are separate bits so both may be set together.
        /// </summary>
        [EnumMember]
        LookupButton = 2097152,
        [EnumMember]
        LookupButtonDel = 4194304,
        [EnumMember]
        JavascriptTrigger = 8388608,
        /// <summary>
        /// Help and HelpAdmin are separate bits, 16777216 and 134217728.
        /// </summary>
        [EnumMember]
        Help = 16777216,
        //zusatzbuttons
        [EnumMember]
        InfoButton = 33554432,

        [EnumMember]
        Grid = 67108864,
        [EnumMember]
        HelpAdmin = 134217728,
        /// <summary>
        /// 268435456 is bit 28; with int as base type, bits 29 to 31 remain, bit 31 giving a
        /// negative value.
        /// </summary>
        [EnumMember]
        CustomFieldFeedback = 268435456,
        [EnumMember]
        Laden = 536870912,
        /// <summary>
        /// Blättern zum vorigen/nächsten Datensatz (commandValue Prev/Next)
        /// </summary>
        [EnumMember]
        Navigation = 1073741824,
        /// <summary>
        /// Alle Buttons
        /// </summary>
        /// <summary>
        /// Sent by the grid when a cell click starts a request (the sign bit, the last free one).
        /// </summary>
        [EnumMember]
        AutoRequestAfterCellClicked = -2147483648,
        [EnumMember]
        MaskAllButtons = -1,
        //alte Namen, die die Controls verwenden
        Custom = CustomButton,
        TBBCUSTOM = CustomButton,
        Lookup = LookupButton,
        DeleteKo = LookupButtonDel,
        NeuSpeichern = SpeichernUnter,
        Search = Suchen,
        Print = Druck,
        TBBGRIDEXCEL = Excel,
        UndoFilter = ResetFilter,
        /// <summary>
        /// The combined members have no EnumMember, so they are not part of the data contract;
        /// callers should send their parts as flags. OKUebernehmen is 1 | 4 = 5.
        /// </summary>
        OKUebernehmen = 1 | 4,
        OKAbbrechenUebernehmen = 1 | 2 | 4,
        /// <summary>
        /// 8192 | 16384 | 2 = 24578; adding Fertigstellen gives 57346.
        /// </summary>
        ZurueckVorAbbrechen = 8192 | 16384 | 2,
        ZurueckVorAbbrechenFertigstellen = 8192 | 16384 | 2 | 32768,
        /// <summary>
        /// Adds Uebernehmen (4) to the wizard set: 57350.
        /// </summary>
        ZurueckVorAbbrechenUebernehmenFertigstellen = 8192 | 16384 | 2 | 4 | 32768,
    }
}
