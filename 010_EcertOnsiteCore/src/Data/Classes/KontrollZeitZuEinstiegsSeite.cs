/*
 * Wraps one DataRow holding a time slot with a date, a start time, an end time, a description and
 * auditor names, and exposes its columns as properties that raise PropertyChanged after each
 * write. A row that has no primary key yet gets default values in the constructor. Dauer, Stunden
 * and Minuten are not read from their own columns but computed from ZeitVon and ZeitBis, so
 * setting either time also announces Stunden and Minuten as changed.
 */
using System;
using System.Data;
using System.ComponentModel;

using Midetec.Core;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Diese Klasse representiert einen Auditierung des eCert-Kontroll-Systems
    /// </summary>
    public class KontrollZeitZuEinstiegsSeite
        : DataRowContainer, INotifyPropertyChanged
    {
        public KontrollZeitZuEinstiegsSeite(DataRow row)
            : base(row)
        {
            // Defaults are filled only for a row that still lacks its key, so wrapping an existing
            // row leaves its stored values untouched; a null row skips this block.
            if (row != null && row.IsNull("PK_KontrollZeitZuEinstiegsSeite"))
            {
                row["PK_KontrollZeitZuEinstiegsSeite"] = GuidEx.NewCombGuid();
                // All three date columns start at midnight of the current day, so the computed
                // Dauer of a new row is 0 until a time is set.
                row["Datum"] = DateTime.Today;
                row["ZeitVon"] = DateTime.Today;
                row["ZeitBis"] = DateTime.Today;
                row["Dauer"] = 0;
                row["Stunden"] = 0;
                row["Minuten"] = 0;
                row["Beschreibung"] = string.Empty;
            }
        }

        /// <summary>
        /// Datum dieser Kontrolle
        /// </summary>
        public DateTime Datum
        {
            get { return GetValue<DateTime>("Datum", DateTime.Today); }
            set
            {
                SetValue<DateTime>("Datum", value, true);
                OnPropertyChanged("Datum");
            }
        }

        /// <summary>
        /// Uhrzeit am Einstiegsseite des Onsite-Auditors
        /// </summary>
        public DateTime ZeitVon
        {
            get { return GetValue<DateTime>("ZeitVon", DateTime.Today); }
            set
            {
                SetValue<DateTime>("ZeitVon", value, true);
                OnPropertyChanged("ZeitVon");
                // Stunden and Minuten are computed from the times, so bindings on them are told to
                // refresh here as well.
                OnPropertyChanged("Stunden");
                OnPropertyChanged("Minuten");
            }
        }

        /// <summary>
        /// Uhzeit am Ausstiegsseite des Onsite-Auditors
        /// </summary>
        public DateTime ZeitBis
        {
            get { return GetValue<DateTime>("ZeitBis", DateTime.Today); }
            set
            {
                SetValue<DateTime>("ZeitBis", value, true);
                OnPropertyChanged("ZeitBis");
                OnPropertyChanged("Stunden");
                OnPropertyChanged("Minuten");
            }
        }

        /// <summary>
        /// Dauer der Kontolle
        /// </summary>
        public Int32 Dauer
        {
            // Only the time-of-day parts count, so the dates inside ZeitVon and ZeitBis are
            // ignored; 08:15 to 10:40 gives 145 minutes. An end before the start, such as 23:00 to
            // 01:00, gives a negative span that Math.Max turns into 0. The cast truncates, so
            // 08:00:00 to 08:00:59 yields 0. The result stays below 1440.
            get { return Math.Max((Int32)(ZeitBis.TimeOfDay - ZeitVon.TimeOfDay).TotalMinutes, 0); }
            set
            {
                SetValue<Int32>("Dauer", value, true);
                OnPropertyChanged("Dauer");

            }
        }

        /// <summary>
        /// Stunden Anteil der Dauer
        /// </summary>
        public Int32 Stunden
        {
            get
            {
                // Whole hours of Dauer by integer division; 145 minutes gives 2, and since Dauer
                // is below 1440 this stays in 0 to 23.
                return Dauer / 60;
            }
            set
            {
                SetValue<Int32>("Stunden", value, true);
                OnPropertyChanged("Stunden");
            }
        }

        /// <summary>
        /// Minuten an der Dauer
        /// </summary>
        public Int32 Minuten
        {
            get
            {
                // Minutes left after the whole hours; 145 minutes gives 25. As Dauer is never
                // negative, this stays in 0 to 59.
                return Dauer % 60;
            }
            set
            {
                SetValue<Int32>("Minuten", value, true);
                OnPropertyChanged("Minuten");
            }
        }

        /// <summary>
        /// Anmerkung wenn nicht die Standard Beschreibung verwendet werden soll.
        /// </summary>
        public string Beschreibung
        {
            get { return GetValue<string>("Beschreibung", string.Empty); }
            set
            {
                SetValue<String>("Beschreibung", value, true);
                OnPropertyChanged("Beschreibung");
            }
        }

        /// <summary>
        /// Gibt die Namen der t&auml;tigen Auditors an.
        /// </summary>
        public string Auditors
        {
            get { return GetValue<string>("Auditors", string.Empty); }
            set
            {
                SetValue<String>("Auditors", value, true);
                OnPropertyChanged("Auditors");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Invoking the event with no handler attached would throw, so the null check lets
            // setters run on an object nobody listens to.
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
