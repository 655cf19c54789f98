/*
 * Wraps one DataRow with Adresse columns in typed properties, each reading and writing the column
 * whose name equals the property name through the FieldI and SetFieldI extensions. No value is
 * cached: every get and set goes straight to Row, so changes made through this wrapper or directly
 * on the row are seen by both at once. Most properties are nullable; PK_Adresse and TimeStampAnl
 * are not, and their getters pass default(Guid) and default(DateTime) where the others pass null.
 * SetAdressArt is the one method beyond plain access, storing an Adressart value as its integer in
 * FK_Adressart.
 */
using System;
using System.Data;
using Midetec.Core.Data;
using static System.String;
using static Midetec.eCLib.Adresse;

namespace Midetec.eCLib.TypedObjects.DataRows
{
    /// <summary>
    /// Holds no data of its own, so several wrappers can share one DataRow and any of them can be
    /// dropped without touching the row.
    /// </summary>
    public class AdresseRow : IDisposable
    {
        /// <summary>
        /// Row wrapped by this object
        /// </summary>
        public DataRow Row { get; private set; }

        /// <summary>
        /// The row is stored as given, with no check here for null or for which columns its table
        /// has; whatever happens for a missing column happens inside FieldI or SetFieldI when a
        /// property that uses it is accessed.
        /// </summary>
        public AdresseRow(DataRow row) { Row = row; }

        /// <summary>
        /// Does nothing: the wrapped DataRow is neither disposed nor detached, so a using block
        /// around this wrapper leaves the row and its table unchanged.
        /// </summary>
        public void Dispose() { }


        public Guid PK_Adresse
        {
            // The second argument is default(Guid), which is Guid.Empty and not null, because this
            // key property is not nullable; the nullable properties pass null of their own type
            // instead.
            get => Row.FieldI("PK_Adresse", default(Guid));
            // Writes go to the same column name the getter reads; renaming the property does not
            // rename the column, so the two strings in each property must stay identical to the
            // table's column name.
            set => Row.SetFieldI("PK_Adresse", value);
        }

        public Guid? FK_Person
        {
            get => Row.FieldI("FK_Person", default(Guid?));
            set => Row.SetFieldI("FK_Person", value);
        }

        public Guid? FK_AdresseFremd
        {
            get => Row.FieldI("FK_AdresseFremd", default(Guid?));
            set => Row.SetFieldI("FK_AdresseFremd", value);
        }

        public Guid? FK_PersonFremd
        {
            get => Row.FieldI("FK_PersonFremd", default(Guid?));
            set => Row.SetFieldI("FK_PersonFremd", value);
        }

        public string Bezeichnung
        {
            get => Row.FieldI("Bezeichnung", default(string));
            set => Row.SetFieldI("Bezeichnung", value);
        }

        public int? FK_Adressart
        {
            get => Row.FieldI("FK_Adressart", default(int?));
            set => Row.SetFieldI("FK_Adressart", value);
        }

        public string Strasse
        {
            get => Row.FieldI("Strasse", default(string));
            set => Row.SetFieldI("Strasse", value);
        }

        public string Strasse2
        {
            get => Row.FieldI("Strasse2", default(string));
            set => Row.SetFieldI("Strasse2", value);
        }

        public int? PK_PLZ
        {
            get => Row.FieldI("PK_PLZ", default(int?));
            set => Row.SetFieldI("PK_PLZ", value);
        }

        public string PLZ
        {
            get => Row.FieldI("PLZ", default(string));
            set => Row.SetFieldI("PLZ", value);
        }

        public int? INECode
        {
            get => Row.FieldI("INECode", default(int?));
            set => Row.SetFieldI("INECode", value);
        }

        public string Ort
        {
            get => Row.FieldI("Ort", default(string));
            set => Row.SetFieldI("Ort", value);
        }

        public string Gemeinde
        {
            get => Row.FieldI("Gemeinde", default(string));
            set => Row.SetFieldI("Gemeinde", value);
        }

        public string Bezirk
        {
            get => Row.FieldI("Bezirk", default(string));
            set => Row.SetFieldI("Bezirk", value);
        }

        public string Bundesland
        {
            get => Row.FieldI("Bundesland", default(string));
            set => Row.SetFieldI("Bundesland", value);
        }

        public int? FK_STRegion
        {
            get => Row.FieldI("FK_STRegion", default(int?));
            set => Row.SetFieldI("FK_STRegion", value);
        }

        public string Wegbeschreibung
        {
            get => Row.FieldI("Wegbeschreibung", default(string));
            set => Row.SetFieldI("Wegbeschreibung", value);
        }

        /// <summary>
        /// Gps and Gis positions are each held as six separate nullable integers, X and Y with
        /// Grad, Min and Sec parts, stored apart from the decimal Latitude, Longitude and Accuracy
        /// columns; nothing in this class keeps these groups in step.
        /// </summary>
        public int? GpsXGrad
        {
            get => Row.FieldI("GpsXGrad", default(int?));
            set => Row.SetFieldI("GpsXGrad", value);
        }

        public int? GpsXMin
        {
            get => Row.FieldI("GpsXMin", default(int?));
            set => Row.SetFieldI("GpsXMin", value);
        }

        public int? GpsXSec
        {
            get => Row.FieldI("GpsXSec", default(int?));
            set => Row.SetFieldI("GpsXSec", value);
        }

        public int? GpsYGrad
        {
            get => Row.FieldI("GpsYGrad", default(int?));
            set => Row.SetFieldI("GpsYGrad", value);
        }

        public int? GpsYMin
        {
            get => Row.FieldI("GpsYMin", default(int?));
            set => Row.SetFieldI("GpsYMin", value);
        }

        public int? GpsYSec
        {
            get => Row.FieldI("GpsYSec", default(int?));
            set => Row.SetFieldI("GpsYSec", value);
        }

        public int? GisXGrad
        {
            get => Row.FieldI("GisXGrad", default(int?));
            set => Row.SetFieldI("GisXGrad", value);
        }

        public int? GisXMin
        {
            get => Row.FieldI("GisXMin", default(int?));
            set => Row.SetFieldI("GisXMin", value);
        }

        public int? GisXSec
        {
            get => Row.FieldI("GisXSec", default(int?));
            set => Row.SetFieldI("GisXSec", value);
        }

        public int? GisYGrad
        {
            get => Row.FieldI("GisYGrad", default(int?));
            set => Row.SetFieldI("GisYGrad", value);
        }

        public int? GisYMin
        {
            get => Row.FieldI("GisYMin", default(int?));
            set => Row.SetFieldI("GisYMin", value);
        }

        public int? GisYSec
        {
            get => Row.FieldI("GisYSec", default(int?));
            set => Row.SetFieldI("GisYSec", value);
        }

        public bool? Standard
        {
            get => Row.FieldI("Standard", default(bool?));
            set => Row.SetFieldI("Standard", value);
        }

        public DateTime? TimeStamp
        {
            get => Row.FieldI("TimeStamp", default(DateTime?));
            set => Row.SetFieldI("TimeStamp", value);
        }

        public Guid? FK_User
        {
            get => Row.FieldI("FK_User", default(Guid?));
            set => Row.SetFieldI("FK_User", value);
        }

        public string ZuHanden
        {
            get => Row.FieldI("ZuHanden", default(string));
            set => Row.SetFieldI("ZuHanden", value);
        }

        public bool? ZH
        {
            get => Row.FieldI("ZH", default(bool?));
            set => Row.SetFieldI("ZH", value);
        }

        public string Land
        {
            get => Row.FieldI("Land", default(string));
            set => Row.SetFieldI("Land", value);
        }

        public bool? Del
        {
            get => Row.FieldI("Del", default(bool?));
            set => Row.SetFieldI("Del", value);
        }

        /// <summary>
        /// Like PK_Adresse, this property is not nullable and passes default(DateTime), which is
        /// DateTime.MinValue, where the nullable TimeStamp passes null.
        /// </summary>
        public DateTime TimeStampAnl
        {
            get => Row.FieldI("TimeStampAnl", default(DateTime));
            set => Row.SetFieldI("TimeStampAnl", value);
        }

        public Guid? FK_UserAnl
        {
            get => Row.FieldI("FK_UserAnl", default(Guid?));
            set => Row.SetFieldI("FK_UserAnl", value);
        }

        public int? FK_ZustellService
        {
            get => Row.FieldI("FK_ZustellService", default(int?));
            set => Row.SetFieldI("FK_ZustellService", value);
        }

        /// <summary>
        /// Nullable decimal columns; this wrapper applies no range check, so any value is handed
        /// straight to SetFieldI.
        /// </summary>
        public decimal? Latitude
        {
            get => Row.FieldI("Latitude", default(decimal?));
            set => Row.SetFieldI("Latitude", value);
        }

        public decimal? Longitude
        {
            get => Row.FieldI("Longitude", default(decimal?));
            set => Row.SetFieldI("Longitude", value);
        }

        public decimal? Accuracy
        {
            get => Row.FieldI("Accuracy", default(decimal?));
            set => Row.SetFieldI("Accuracy", value);
        }

        /// <summary>
        /// Casts the enum to int, so the column holds the number, not the name; reading it back
        /// means taking FK_Adressart and casting it to Adressart.
        /// </summary>
        public void SetAdressArt(Adressart art) { FK_Adressart = (int)art; }


    }
}
