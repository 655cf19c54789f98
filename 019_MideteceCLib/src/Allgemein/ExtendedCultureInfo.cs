/*
 * Builds a CultureInfo that pairs one culture's name with number and date formats taken from
 * another culture, and installs it on a thread as both CurrentCulture and CurrentUICulture. The
 * constructors fill three private format fields, and the overridden TextInfo, NumberFormat and
 * DateTimeFormat properties return those fields. Number separators can be replaced from the static
 * SpracheSeperatorInfoList, keyed by upper-case culture name. CompareInfo switches to a named
 * alternative when AlternativeCompareInfoLoader maps the culture name to one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ValnoVio.eCInterfaces.Controls;


namespace Midetec.eCLib.Allgemein
{
    public class ExtendedCultureInfo : CultureInfo
    {

        /// <summary>
        /// Public and static, so entries added here affect every instance built afterwards; it is a
        /// plain Dictionary without locking.
        /// </summary>
        public static Dictionary<string, SpracheCultureSeperatorInfo> SpracheSeperatorInfoList = new Dictionary<string, SpracheCultureSeperatorInfo>();

        private string alternativeCompareInfo;

        /// <summary>
        /// erzeugt ein x-IV CultureInfo Objekt, setzt es für CurrentCulture und aktualisiert CurrentUICulture.
        /// </summary>
        /// <param name="cultureDisplay">Kultur, welche für Anzeige bzw. UICulture genutzt werden soll.</param>
        /// <param name="cultureSystem">Kultur, welche für serverseitige Datenverarbeitung genutzt werden soll.</param>
        public static void UpdateThread(string cultureDisplay, string cultureSystem)
        {
            UpdateThread(Thread.CurrentThread, cultureDisplay, cultureSystem);
        }

        /// <summary>
        /// erzeugt ein x-IV CultureInfo Objekt, setzt es für CurrentCulture und aktualisiert CurrentUICulture.
        /// </summary>
        /// <param name="cultureDisplay">Kultur, welche für Anzeige bzw. UICulture genutzt werden soll.</param>
        /// <param name="cultureSystem">Kultur, welche für serverseitige Datenverarbeitung genutzt werden soll.</param>
        public static void UpdateThread(Thread thread, string cultureDisplay, string cultureSystem)
        {
            string _displayFormat = cultureDisplay;

            // "de-oi" in any letter case is replaced by "DE-DE". cultureDisplay becomes the
            // culture name, and cultureSystem supplies both the number and the date format.
            // Neither string may be null, because ToLower is called on both.
            if (cultureDisplay.ToLower() == "de-oi")
                _displayFormat = "DE-DE";

            if (cultureSystem.ToLower() == "de-oi")
                cultureSystem = "DE-DE";


            var culture = new ExtendedCultureInfo(_displayFormat, cultureSystem, cultureSystem);

            thread.CurrentCulture = culture;
            // The UI culture is the same instance, so it carries the same mixed formats.
            thread.CurrentUICulture = thread.CurrentCulture;
        }

        public ExtendedCultureInfo(string name) : base(name)
        {
            // Text handling is always the invariant culture's. Number and date formats start as
            // the base culture's and may be replaced by the chained constructors.
            m_textInfoEx = CultureInfo.InvariantCulture.TextInfo;
            m_numberInfoEx = base.NumberFormat;
            m_dateInfoEx = base.DateTimeFormat;

            // Load Alternative CompareInfo, which fix the problem of ignoring string case for culture de-DE-sort
            AlternativeCompareInfoLoader alternativeCompareInfoLoader = AlternativeCompareInfoLoader.CreateInstance();
            // Without an entry, alternativeCompareInfo stays null and CompareInfo falls back to
            // the base culture's.
            if (alternativeCompareInfoLoader.AlternativeCompareInfoDictionary.ContainsKey(name))
            {
                alternativeCompareInfo = alternativeCompareInfoLoader.AlternativeCompareInfoDictionary[name];
            }
        }

        public ExtendedCultureInfo(string name, string numberFormat) : this(name)
        {
            m_numberInfoEx = CheckSeperatorInfoList(new CultureInfo(numberFormat));
        }

        public ExtendedCultureInfo(string name, string numberFormat, string dateFormat) : this(name)
        {
            m_numberInfoEx = CheckSeperatorInfoList(new CultureInfo(numberFormat));
            m_dateInfoEx = new CultureInfo(dateFormat).DateTimeFormat;
        }

        private NumberFormatInfo CheckSeperatorInfoList(CultureInfo culture)
        {
            // Example: for numberFormat "de-CH" the lookup key is "DE-CH". If it is present, its
            // decimal and group separators overwrite those of the newly created culture, whose
            // NumberFormat is writable because the culture was just constructed.
            if (SpracheSeperatorInfoList.ContainsKey(culture.Name.ToUpper()))
            {
                SpracheCultureSeperatorInfo _info = SpracheSeperatorInfoList[culture.Name.ToUpper()];

                culture.NumberFormat.NumberDecimalSeparator = _info.NumericDecimalSeperator;
                culture.NumberFormat.NumberGroupSeparator = _info.NumericGroupSeperator;
            }

            return culture.NumberFormat;
        }

        public override DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                return m_dateInfoEx;
            }

            set
            {
                m_dateInfoEx = value;
            }
        }

        public override NumberFormatInfo NumberFormat
        {
            get
            {
                return m_numberInfoEx;
            }

            set
            {
                m_numberInfoEx = value;
            }
        }

        public override TextInfo TextInfo
        {
            get
            {
                return m_textInfoEx;
            }
        }

        public override CompareInfo CompareInfo
        {
            get
            {
                if (alternativeCompareInfo != null && alternativeCompareInfo != string.Empty)
                {
                    return CompareInfo.GetCompareInfo(alternativeCompareInfo);
                }
                else
                {
                    return base.CompareInfo;
                }
            }
        }

        private TextInfo m_textInfoEx;
        private NumberFormatInfo m_numberInfoEx;
        private DateTimeFormatInfo m_dateInfoEx;
    }
}
