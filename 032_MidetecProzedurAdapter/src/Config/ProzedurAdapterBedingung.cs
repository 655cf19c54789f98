using System;
using System.Data;
using Midetec.Core;

namespace Midetec.ProzedurAdapter.Config
{
    /// <summary>
    /// Kapselt die Informationen, die zum Herausfinden einer angingten Zieldatenbank notwendig sind.
    /// </summary>
    public class ProzedurAdapterBedingung : IComparable<ProzedurAdapterBedingung>
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        public Guid PK_ProzedurAdapterBedingung { get; private set; }
        /// <summary>
        /// Interner Code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Bezeichnung
        /// </summary>
        public string Bezeichnung { get; set; }
        /// <summary>
        /// <i>true</i> wenn der Parameterwert zu prüfen ist.
        /// 
        /// </summary>
        public bool IsParameter { get; set; }
        /// <summary>
        /// <i>true</i> wenn ein Systemsetting zu prüfen ist.
        /// </summary>
        public bool IsSystemSetting { get; set; }
        /// <summary>
        /// <i>true</i> wenn ein Modulcode zu prüfen ist.
        /// </summary>
        public bool IsModul { get; set; }
        /// <summary>
        /// <i>true</i> wenn ein Rigcht zu prüfen ist.
        /// </summary>
        public bool IsRight { get; set; }
        /// <summary>
        /// Der aktuelle Key, auf dem die Überprüfung stattfinden soll.
        /// </summary>
        public string BedingungKey { get; set; }
        /// <summary>
        /// <i>true</i> wenn der Schlüssel nicht im übergebenen Parameter nicht enthalten oder NULL ist.
        /// </summary>
        public bool TrueIFValueIsNull { get; private set; }
        /// <summary>
        /// <i>true</i> wenn der Schlüssel im übergebenen Parameter enthalten und nicht NULL ist.
        /// </summary>
        public bool TrueIFValueIsNotNull { get; private set; }
        /// <summary>
        /// Ein Filter auf übergeben Wert, dass der Wert dem Wert entsprechn muss. Übrigens case-Insemsitice.
        /// </summary>
        public string MatchValue { get; set; }

        /// <summary>
        /// When true, MatchValue only needs to occur inside the value instead of being equal to it,
        /// ignoring case.
        /// </summary>
        public bool MatchValueTrueIfContains { get; set; }
        
        /// <summary>
        /// Not read or set by the code in this class.
        /// </summary>
        public string MatchOp { get; set; }
        /// <summary>
        /// Umkehrung des Filters mit MatchValue..
        /// </summary>
        public bool MatchValueIsNot { get; private set; }
        /// <summary>
        /// Beziechnung gibt an, ob die Regel aktiviert ist.
        /// </summary>
        public bool Aktiv { get; set; }

        public ProzedurAdapterBedingung()
        {
        }

        public ProzedurAdapterBedingung(bool aktiv, string bezeichnung, bool isParam, string bedingungKey, string matchValue)
        {
            this.Aktiv = aktiv;
            this.Bezeichnung = bezeichnung;
            this.IsParameter = isParam;
            this.BedingungKey = bedingungKey;
            // Without a match value, a parameter condition is true whenever the value is present.
            if (!string.IsNullOrWhiteSpace(matchValue))
                MatchValue = matchValue;
            else
                TrueIFValueIsNotNull = isParam;
        }

        public ProzedurAdapterBedingung(DataRow dr)
        {
            PK_ProzedurAdapterBedingung = dr.Field<Guid>("PK_ProzedurAdapterBedingung");
            Code = dr["Code"].ToString();
            Bezeichnung = dr["Bezeichnung"].ToString();
            IsParameter = dr.Field<bool>("IsParameter");
            IsSystemSetting = dr.Field<bool>("IsSystemSetting");
            IsModul = dr.Field<bool>("IsModul");
            IsRight = dr.Field<bool>("IsRight");
            BedingungKey = dr["BedingungKey"].ToString();
            TrueIFValueIsNull = dr.Field<bool>("TrueIFValueIsNull");
            TrueIFValueIsNotNull = dr.Field<bool>("TrueIFValueIsNotNull");
            // DBNull becomes an empty string, which IsMatching treats as having no match value.
            MatchValue = dr["MatchValue"].ToString();
            MatchValueIsNot = dr.Field<bool>("MatchValueIsNot");
            MatchValueTrueIfContains = dr.Field<bool>("MatchValueTrueIfContains");
        }

        /// <summary>
        /// Vereinheitlicht den Key, indiem das @ Prefix abrgeschnitten wird.
        /// </summary>
        /// <returns>Normalisierte Key-Angabe</returns>
        public string GetKey()
        {
            // Normalised like the parameter keys in ExecDataLoad, e.g. "@PK_User" becomes
            // "pk_user".
            return BedingungKey.ToLower().TrimStart('@');
        }

        #region IComparable<ProzedurAdapterBedingung> Member


        /// <summary>
        /// Diese Methode dient zum sortieren.
        /// </summary>
        /// <param name="other">Object Typ ProzedurAadapterBedinung.</param>
        /// <returns>
        /// <i>-1</i> wenn other größer als das Objekt selbst ist.
        /// <i>0</i> wenn beide gleich sind.
        /// <i>1</i> wenn other kleiner als das aktuelle Objekt ist.
        /// </returns>
        public int CompareTo(ProzedurAdapterBedingung other)
        {
            // Ordinal order is not used: string.CompareTo is culture-sensitive, and a null Code
            // throws.
            return Code.CompareTo(other.Code);
        }

        #endregion IComparable<ProzedurAdapterBedingung> Member

        /// <summary>
        /// Diese Methode prüft, ob die Bedingung zutrifft.
        /// </summary>
        /// <param name="p">Der zu prüfende Parameterwert.</param>
        /// <returns>true, wenn die Bedingung zutrifft.</returns>
        internal bool IsMatching(object p)
        {
            var isNullOrDBNull = p==null || p == DBNull.Value;
            if (!isNullOrDBNull)
            {
                var st = p.ToString();
                // Whitespace strings and the empty GUID also count as no value.
                isNullOrDBNull = string.IsNullOrWhiteSpace(st) || st == "00000000-0000-0000-0000-000000000000";
            }                

            bool ret = false;

            if (!isNullOrDBNull && !string.IsNullOrEmpty(MatchValue))
            {
                if (MatchValueTrueIfContains)
                {
                    ret = p.ToString().ToLowerInvariant().Contains(MatchValue.ToLowerInvariant());
                }
                else
                {
                    ret = p.ToString().ToLowerInvariant() == MatchValue.ToLowerInvariant();
                }
                if (!ret)
                {
                    // Lets bit flags in MatchValue match bools: a value true matches "1" and false
                    // matches "0".
                    switch (p.ToString().ToLowerInvariant())
                    {
                        case "true":
                            ret = MatchValue == "1";
                            break;

                        case "false":
                            ret = MatchValue == "0";
                            break;

                        default:
                            break;
                    }
                }

                // The inversion applies only when a value and a MatchValue are present; null
                // values fall through to the null rules below.
                if (MatchValueIsNot)
                    ret = !ret;
            }
            else
            {
                if (TrueIFValueIsNotNull && !isNullOrDBNull)
                    ret = true;
                else if (TrueIFValueIsNull & isNullOrDBNull)
                    ret = true;

            }

            return ret;
        }
    }
}
