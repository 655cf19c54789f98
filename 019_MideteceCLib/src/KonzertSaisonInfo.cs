/*
 * Holds the dates and flags of one concert season, read from the "hilKonzertsaison" metadata table
 * that a Start instance supplies. Every constructor first sets MinValue dates and an empty marker,
 * then takes a key from the user's chosen season, a Guid, a string or a DataRow. readRow fills the
 * fields and clears the marker only when a matching row exists. Static members build infos for the
 * current or chosen season, list all seasons sorted by start date and ask Start for the season
 * before. A static constructor forwards the User class's season-change event to this class's own
 * event, except in web apps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib

{
    public class KonzertSaisonInfo : IComparable<KonzertSaisonInfo>
    {
        private Guid _PK_KonzertSaison;
        private String _Bezeichnung;
        private DateTime _Von;
        private DateTime _Bis;
        private DateTime _FinanzJahrVon;
        private DateTime _FinanzJahrBis;
        private DateTime _ZertGueltigBis;
        private Boolean _Aktuell;
        private Boolean _IsUsed;
        private Int32 _Reihung;

        /// <summary>
        /// Stays true until readRow finds a row, so a key with no matching season yields an object
        /// of default values for which IsEmpty returns true.
        /// </summary>
        private Boolean _Empty ;

        public static event User.KonzertSaisonChangedEventHandler KonzertSaisonChanged;

        /// <summary>
        /// Runs once before the type is first used; in a web app there is no subscription, so
        /// KonzertSaisonChanged is not raised through this path.
        /// </summary>
        static KonzertSaisonInfo()
        {
            if (!ApplicationSettings.IsWebApp)
                User.KonzertSaisonChanged += new User.KonzertSaisonChangedEventHandler(StaticUser_KonzertSaisonChanged);
        }


        /// <summary>
        /// The flag argument is not read; the object keeps all defaults and does no lookup, which
        /// is what the Empty property hands out.
        /// </summary>
        private KonzertSaisonInfo(Boolean Empty) 
        {
            _Bezeichnung = String.Empty;
            _Von = DateTime.MinValue.Date;
            _Bis = DateTime.MinValue.Date;
            _FinanzJahrVon = DateTime.MinValue.Date;
            _FinanzJahrBis = DateTime.MinValue.Date;
            _ZertGueltigBis = DateTime.MinValue.Date;
            _Aktuell = false;
            _IsUsed = false;
            _Reihung = 0;
            _Empty = true;
        }

        public KonzertSaisonInfo()
        {
            _Bezeichnung = String.Empty;
            _Von = DateTime.MinValue.Date;
            _Bis = DateTime.MinValue.Date;
            _FinanzJahrVon = DateTime.MinValue.Date;
            _FinanzJahrBis = DateTime.MinValue.Date;
            _ZertGueltigBis = DateTime.MinValue.Date;
            _Aktuell = false;
            _IsUsed = false;
            _Reihung = 0;
            _Empty = true;
            // The key comes from the season set on User; if AllSaisons has no row for it, every
            // field keeps its default and IsEmpty stays true.
            _PK_KonzertSaison = User.FK_KonzertSaisonGuid;
            ReadInfoToSaison();
        }

        public KonzertSaisonInfo(Guid PK_KonzertSaison)
        {
            _Bezeichnung = String.Empty;
            _Von = DateTime.MinValue.Date;
            _Bis = DateTime.MinValue.Date;
            _FinanzJahrVon = DateTime.MinValue.Date;
            _FinanzJahrBis = DateTime.MinValue.Date;
            _ZertGueltigBis = DateTime.MinValue.Date;
            _Aktuell = false;
            _IsUsed = false;
            _Reihung = 0;
            _Empty = true;
            _PK_KonzertSaison = PK_KonzertSaison;
            ReadInfoToSaison();
        }


        public KonzertSaisonInfo(String PK_KonzertSaison)
        {
            _Bezeichnung = String.Empty;
            _Von = DateTime.MinValue.Date;
            _Bis = DateTime.MinValue.Date;
            _FinanzJahrVon = DateTime.MinValue.Date;
            _FinanzJahrBis = DateTime.MinValue.Date;
            _ZertGueltigBis = DateTime.MinValue.Date;
            _Aktuell = false;
            _IsUsed = false;
            _Reihung = 0;
            _Empty = true;
            // new Guid(string) throws a FormatException for text that is not a GUID and an
            // ArgumentNullException for null.
            _PK_KonzertSaison = new Guid(PK_KonzertSaison);
            ReadInfoToSaison();
        }

        /// <summary>
        /// Ermöglicht die Erzeugung von KonzertSaisonInfo Objekt für Recordings im
        /// ClassLibe, die schon mit einem DataSetzusammen Arbeiten, also um nicht
        /// immer erst die SaisonInfo ueber die PK_KonzertSaison Guid aus der DAl binden 
        /// zumüssen, übergibt man gleich die Datarow mit den zusätzlicnen Informationen
        /// 
        /// </summary>
        /// <param name="dr"></param>
        private KonzertSaisonInfo(DataRow dr)
        {
            _Bezeichnung = String.Empty;
            _Von = DateTime.MinValue.Date;
            _Bis = DateTime.MinValue.Date;
            _FinanzJahrVon = DateTime.MinValue.Date;
            _FinanzJahrBis = DateTime.MinValue.Date;
            _ZertGueltigBis = DateTime.MinValue.Date;
            _Aktuell = false;
            _IsUsed = false;
            _Reihung = 0;
            _Empty = true;
            // The row must carry a non-null key, since Field<Guid> cannot return DBNull for a
            // value type and throws.
            _PK_KonzertSaison = dr.Field<Guid>("PK_KonzertSaison");
            // Reads the given row directly, so it avoids the table copy that ReadInfoToSaison pays
            // for through AllSaisons.
            readRow(dr);
        }

        /// <summary>
        /// Liefert saisoninformationen der Vorsaison
        /// </summary>
        /// <returns></returns>
        public KonzertSaisonInfo GetSaisonVorJahr()
        {
            Start start = new Start();
            return start.GetSaisonVorJahr(_PK_KonzertSaison);
        }


        private void ReadInfoToSaison()
        {
            DataTable saisonTable = AllSaisons;
            if (saisonTable != null)
            {
                if (saisonTable.PrimaryKey.Length == 0)
                {
                    saisonTable.PrimaryKey = new DataColumn[] { saisonTable.Columns["PK_KonzertSaison"] };
                }

                // Rows.Find searches by the primary key and returns null when the key is absent;
                // readRow then leaves the object empty.
                DataRow drSaisonFound = saisonTable.Rows.Find(this._PK_KonzertSaison);
                readRow(drSaisonFound);
            }
        }

        private void readRow(DataRow drSaisonFound)
        {
            if (drSaisonFound != null)
            {
                _Bezeichnung = drSaisonFound["Bezeichnung"].ToString();
                _Von = drSaisonFound.FieldI<DateTime>("Von", DateTime.MinValue.Date);
                _Bis = drSaisonFound.FieldI<DateTime>("Bis", DateTime.MinValue.Date);
                // The fallback here is the _Von value read just above, so these reads must stay
                // after the reads of Von and Bis.
                _FinanzJahrVon = drSaisonFound.FieldI<DateTime>("FinanzJahrVon", _Von);
                // A missing financial-year end falls back to the season end Bis.
                _FinanzJahrBis = drSaisonFound.FieldI<DateTime>("FinanzJahrBis", _Bis);
                _ZertGueltigBis = drSaisonFound.FieldI<DateTime>("ZertGueltigBis", DateTime.MinValue.Date);
                // Convert.ToBoolean throws an InvalidCastException on DBNull, so Aktuell, IsUsed
                // and Reihung must be filled in every season row; the stored _Aktuell only feeds
                // ToString and the check below.
                _Aktuell = Convert.ToBoolean(drSaisonFound["Aktuell"]);
                _IsUsed = Convert.ToBoolean(drSaisonFound["IsUsed"]);
                _Reihung = Convert.ToInt32(drSaisonFound["Reihung"]);
                CertificationDenorm = drSaisonFound.FieldI<Boolean>("CertificationDenorm", false);
                AnzeigeZertifikateWebPortal = drSaisonFound.FieldI<Boolean>("AnzeigeZertifikateWebPortal", false);
                // TrackCertfificationData is read only for rows whose stored Aktuell flag is false
                // and whose table has that column; otherwise it stays false.
                if(!_Aktuell && drSaisonFound.Table.Columns.Contains("TrackCertfificationData"))
                {
                    TrackCertfificationData= drSaisonFound.FieldI<Boolean>("TrackCertfificationData", false);
                }
                _Empty = false;
            }
        }

        public static KonzertSaisonInfo Empty
        {
            // Each access returns a new object, so test for emptiness with IsEmpty rather than by
            // comparing references.
            get { return new KonzertSaisonInfo(true); }
        }

        public static KonzertSaisonInfo AktuelleKonzertSaison
        {
            // Each access builds a new instance and repeats the full lookup for the user's current
            // season.
            get { return new KonzertSaisonInfo(User.AktuelleKonzertSaison); }
        }

        /// <summary>
        ///  Liefert saisoninformationen der Vorsaison
        /// </summary>
        /// <param name="PK_Saison"></param>
        /// <returns></returns>
        public static KonzertSaisonInfo GetSaisonVorJahr(Guid PK_Saison)
        {
            Start start = new Start();
            return start.GetSaisonVorJahr(PK_Saison);
        }

        /// <summary>
        ///  Liefert saisoninformationen der Vorsaison der aktuellen Saison
        /// </summary>
        /// <returns></returns>
        public static KonzertSaisonInfo GetSaisonVorJahrAktSaison()
        {
            Start start = new Start();
            return start.GetSaisonVorJahr(Guid.Empty);
        }


        public static KonzertSaisonInfo EingestellteKonzertSaison
        {
            // Reads User.FK_KonzertSaisonGuid on each access, so the result follows any change to
            // the chosen season.
            get { return new KonzertSaisonInfo(); }
        }

        public static Boolean IsAktuelleSaison(Guid PK_KonzertSaison)
        {
            return PK_KonzertSaison == new Guid(User.AktuelleKonzertSaison);
        }

        /// <summary>
        /// Liefert alle Saisons, ohne Filter
        /// zb für die Laufzeitsteuerung der konzessionierten Betriebsmittel
        /// </summary>
        /// <returns></returns>
        public static DataTable AllSaisons
        {
            get
            {
                Start start = new Start();
                // Copy keeps the PrimaryKey assignment and any later edits away from Start's
                // metadata table, at the cost of copying every season on each access.
                DataTable dt = start.DsMetaDaten.Tables["hilKonzertsaison"].Copy();
                dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_KonzertSaison"] };
                return dt;
            }
        }

        public static KonzertSaisonInfo[] AlleSaisonInfos
        {
            get
            {
                List<KonzertSaisonInfo> saisonInfos = new List<KonzertSaisonInfo>();
                Start start = new Start();
                // Unlike AllSaisons, this reads the metadata rows directly without copying and
                // passes each one to the DataRow constructor.
                DataTable saisonTable = start.DsMetaDaten.Tables["hilKonzertsaison"];
                foreach (DataRow dr in saisonTable.Rows)
                {
                    saisonInfos.Add(new KonzertSaisonInfo(dr));
                }
                // Sort uses the CompareTo below, so seasons come out in ascending order of their
                // raw Von value; seasons with equal Von have no set order.
                saisonInfos.Sort();
                return saisonInfos.ToArray();
            }
        }

        public static void ReloadSaisons()
        {
        }

        public static Boolean IsTrackCertfificationData()
        {
            // Returns true on the first season that has the flag set; each AlleSaisonInfos access
            // builds a new sorted array from the metadata table.
            for (int i = 0; i < KonzertSaisonInfo.AlleSaisonInfos.Length; i++)
            {
                if(KonzertSaisonInfo.AlleSaisonInfos[i].TrackCertfificationData) return true;
            }
            return false;
        }
 
        #region public Member
        public Guid PK_KonzertSaison
        {
            get { return _PK_KonzertSaison; }
            private set { _PK_KonzertSaison = value; }
        }

        public String Bezeichnung
        {
            get { return _Bezeichnung; }
            private set { _Bezeichnung = value; }
        }

        public DateTime Von
        {
            get { return _Von.Date; }
            private set { _Von = value; }
        }

        public DateTime Bis
        {
            get { return _Bis.Date; }
            private set { _Bis = value; }
        }

        public DateTime FinanzJahrVon
        {
            get { return _FinanzJahrVon.Date; }
            private set { _FinanzJahrVon = value; }
        }

        public DateTime FinanzJahrBis
        {
            get { return _FinanzJahrBis.Date; }
            private set { _FinanzJahrBis = value; }
        }

        /// <summary>
        /// Ist die Checkliste denormalisiert
        /// </summary>
        public Boolean CertificationDenorm { get; private set; }

       public Boolean AnzeigeZertifikateWebPortal{ get;  set; }


       public Boolean TrackCertfificationData { get; private set; }

       public DateTime ZertGueltigBis
        {
            get { return _ZertGueltigBis.Date; }
            private set { _ZertGueltigBis = value; }
        }

        public Boolean Aktuell
        {
            // Computed on each read by comparing the key with the user's current season, so it can
            // differ from the stored _Aktuell that ToString prints.
            get { return _PK_KonzertSaison == new Guid(User.AktuelleKonzertSaison); }
        }

        public Boolean IsUsed
        {
            get { return _IsUsed; }
            private set { _IsUsed = value; }
        }

        public Int32 Reihung
        {
            get { return _Reihung; }
            private set { _Reihung = value; }
        }
        #endregion public Member

        public override string ToString()
        {
            if (_Empty) return base.ToString() + " [ Empty ]";
            else return base.ToString() + " [ Saison = " + _Bezeichnung + ", Aktuell = " + _Aktuell + ", Used = " + _IsUsed + " ]";
        }

        public Boolean IsEmpty()
        {
            return _Empty;
        }

        #region EreignisHandler
        /// <summary>
        /// Relays the User event to subscribers of this class's static event and does nothing when
        /// there are none.
        /// </summary>
        static private void StaticUser_KonzertSaisonChanged(KonzertSaisonInfo SaisonInfo)
        {
            if (KonzertSaisonChanged != null)
                KonzertSaisonChanged(SaisonInfo);
        }
        #endregion EreignisHandler

        int IComparable<KonzertSaisonInfo>.CompareTo(KonzertSaisonInfo other)
        {
            // Orders by the unrounded _Von; empty infos keep MinValue and sort first, and a null
            // other throws a NullReferenceException.
            return _Von.CompareTo(other._Von);
        }
    }
}
