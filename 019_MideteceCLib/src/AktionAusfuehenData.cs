using System;
using System.Data;



namespace Midetec.eCLib
{
    /// <summary>
    /// Carries the row and the booking details handed to a procedure when a workflow action is
    /// carried out.
    /// </summary>
    public class AktionAusfuehenData
    {
        public AktionAusfuehenData(DataRow data)
        {
            Data = data;
        }
        private DateTime _BuchungsDatum;
        /// <summary>
        /// Der von einer Prozedur zu verwedende Datensatz.
        /// </summary>
        public DataRow Data { get; set; }
        /// <summary>
        /// Die Benutzerkennung des Benutzers-Person, der die WfAktion  ausführt.
        /// </summary>
        public Guid FK_Person { get; set; }
        /// <summary>
        /// Zu speichernden Anmerkungen.
        /// </summary>
        public string Anmerkung { get; set; }
        /// <summary>
        /// Buchungsdatum des WfZustand.
        /// </summary>
        public DateTime? BuchungsDatum 
        {
            get 
            {
                // DateTime.MinValue marks "no date", so a real MinValue date cannot be stored; it
                // reads back as null.
                if (_BuchungsDatum == DateTime.MinValue) return null;
                else return _BuchungsDatum;
            }
            set
            {
                if (value == null) _BuchungsDatum = DateTime.MinValue;
                else _BuchungsDatum = (DateTime)value;
            }
        }
    }
}
