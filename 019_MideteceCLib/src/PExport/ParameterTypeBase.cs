/*
 * Holds the four facts that every parameter kind passes up from its constructor: a numeric id, a
 * display name, an SQL column type fragment and the CLR type. It also maps an id back to a fresh
 * kind object. Callers holding only a stored id get a kind object from GetExportParameterType.
 * They then use it through IParameterTypBase for checking, converting and formatting values.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class ParameterTypeBase
    {
        /// <summary>
        /// The numbers are the ids that each subclass hands to the constructor and the values that
        /// GetExportParameterType accepts.
        /// </summary>
        public enum ParameterTypes
        {
            Text = 1,
            JaNein = 2,
            Datum = 3,
            Dezimal = 4,
            GanzZahl = 5,
            Saison = 6,
            Key = 7,
            WerteListe = 8,
            KDL = 9,
            Masterservice = 10,
            Kontrollstelle = 11,
            Nummerart = 12,
            Sprache = 13
        }

        private int _parTypId;
        private string _parTypName;
        private string _sqlTypeStr;
        private Type _type;

        public ParameterTypeBase(int parTypID, string parTypName, string sqlTypeStr, Type type)
        {
            _parTypId = parTypID;
            _parTypName = parTypName;
            _sqlTypeStr = sqlTypeStr;
            _type = type;
        }

        public int ParameterTypID
        {
            get { return _parTypId; }
        }

        public string ParameterTypName
        {
            get { return _parTypName; }
        }

        /// <summary>
        /// Returns the fragment exactly as the subclass passed it, e.g. "decimal(18,0)" for
        /// DecimalBase.
        /// </summary>
        public string GetSQLTypeAsString()
        {
            return _sqlTypeStr;
        }

        public Type GetParameterType()
        {
            return _type;
        }

        /// <summary>
        /// Casting an int to the enum never fails, so any id outside 1 to 13, such as 0, falls to
        /// default and returns null. Each call builds a new object.
        /// </summary>
        public static IParameterTypBase GetExportParameterType(int id)
        {
            switch ((ParameterTypeBase.ParameterTypes) id)
            {
                case ParameterTypes.Text:
                    return new TextBase();
                case ParameterTypes.JaNein:
                    return new JaNeinBase();
                case ParameterTypes.Datum:
                    return new DatumBase();
                case ParameterTypes.Dezimal:
                    return new DecimalBase();
                case ParameterTypes.GanzZahl:
                    return new GanzZahlBase();
                case ParameterTypes.Saison:
                    return new SaisonBase();
                case ParameterTypes.Key:
                    return new KeyBase();
                case ParameterTypes.WerteListe:
                    return new WerteListeBase();
                case ParameterTypes.KDL:
                    return new KDLBase();
                case ParameterTypes.Masterservice:
                    return new MasterserviceBase();
                case ParameterTypes.Kontrollstelle:
                    return new KontrollstelleBase();
                case ParameterTypes.Nummerart:
                    return new NummerartBase();
                case ParameterTypes.Sprache:
                    return new SpracheBase();
                default:
                    return null;
            }
        }
    }
}
