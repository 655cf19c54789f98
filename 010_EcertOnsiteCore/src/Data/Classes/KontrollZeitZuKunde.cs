/*
 * Wraps one DataRow describing a schedule: an optional date range, a time window, seven boolean
 * flags and a free-text note. Every property reads and writes the column of the same name and
 * raises PropertyChanged after a write. The constructor fills a row that has no key yet with
 * defaults. Unlike KontrollZeitZuEinstiegsSeite, it sets the times and flags through the property
 * setters, so those defaults also pass through SetValue and OnPropertyChanged.
 */
using System;
using System.Data;
using System.ComponentModel;

using Midetec.Core;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class KontrollZeitZuKunde
        : DataRowContainer, INotifyPropertyChanged
    {
        public KontrollZeitZuKunde(DataRow row)
            : base(row)
        {
            // Only a row without a key is initialised; an existing row keeps its stored values,
            // and a null row is passed to the base unchanged.
            if (row != null && row.IsNull("PK_KontrollZeitZuKunde"))
            {
                row["PK_KontrollZeitZuKunde"] = GuidEx.NewCombGuid();
                // Del and Timestamp have no properties in this class, so they are written straight
                // to the row.
                row["Del"] = false;
                row["Timestamp"] = DateTime.Now;
                // Both times start at midnight on 1900-01-01, so a new row's window runs from
                // 00:00 to 00:00.
                UhrzeitVon = new DateTime(1900,1,1,0,0,0);
                UhrzeitBis = new DateTime(1900, 1, 1, 0, 0, 0);
                // Six of the seven flags start true and So starts false.
                Mo = true;
                Di = true;
                Mi = true;
                Do = true;
                Fr = true;
                Sa = true;
                So = false;
            }
        }

        public DateTime? DatumVon
        {
            // Nullable, so an unset DatumVon reads as null rather than as a date. No order between
            // DatumVon and DatumBis is checked here.
            get { return GetValue<DateTime?>("DatumVon",null); }
            set
            {
                SetValue<DateTime?>("DatumVon", value, true);
                OnPropertyChanged("DatumVon");
            }
        }

        public DateTime? DatumBis
        {
            get { return GetValue<DateTime?>("DatumBis", null); }
            set
            {
                SetValue<DateTime?>("DatumBis", value, true);
                OnPropertyChanged("DatumBis");
            }
        }

        public DateTime UhrzeitVon
        {
            // A missing value reads as today at midnight, not as the 1900-01-01 value the
            // constructor writes for new rows.
            get { return GetValue<DateTime>("UhrzeitVon", DateTime.Today); }
            set
            {
                SetValue<DateTime>("UhrzeitVon", value, true);
                OnPropertyChanged("UhrzeitVon");
            }
        }

        public DateTime UhrzeitBis
        {
            get { return GetValue<DateTime>("UhrzeitBis", DateTime.Today); }
            set
            {
                SetValue<DateTime>("UhrzeitBis", value, true);
                OnPropertyChanged("UhrzeitBis");
            }
        }

        public Boolean Mo
        {
            // A missing value reads as false, so a stored row without this flag counts as unset.
            get { return GetValue<Boolean>("Mo", false); }
            set
            {
                SetValue<Boolean>("Mo", value, true);
                OnPropertyChanged("Mo");
            }
        }

        public Boolean Di
        {
            get { return GetValue<Boolean>("Di", false); }
            set
            {
                SetValue<Boolean>("Di", value, true);
                OnPropertyChanged("Di");
            }
        }

        public Boolean Mi
        {
            get { return GetValue<Boolean>("Mi", false); }
            set
            {
                SetValue<Boolean>("Mi", value, true);
                OnPropertyChanged("Mi");
            }
        }

        public Boolean Do
        {
            get { return GetValue<Boolean>("Do", false); }
            set
            {
                SetValue<Boolean>("Do", value, true);
                OnPropertyChanged("Do");
            }
        }

        public Boolean Fr
        {
            get { return GetValue<Boolean>("Fr", false); }
            set
            {
                SetValue<Boolean>("Fr", value, true);
                OnPropertyChanged("Fr");
            }
        }

        public Boolean Sa
        {
            get { return GetValue<Boolean>("Sa", false); }
            set
            {
                SetValue<Boolean>("Sa", value, true);
                OnPropertyChanged("Sa");
            }
        }

        public Boolean So
        {
            get { return GetValue<Boolean>("So", false); }
            set
            {
                SetValue<Boolean>("So", value, true);
                OnPropertyChanged("So");
            }
        }

        public string Anmerkung
        {
            // An empty column reads as an empty string, never as null.
            get { return GetValue<string>("Anmerkung", ""); }
            set
            {
                SetValue<String>("Anmerkung", value, true);
                OnPropertyChanged("Anmerkung");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The constructor calls setters before any handler can be attached, so without this
            // check those calls would throw.
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
