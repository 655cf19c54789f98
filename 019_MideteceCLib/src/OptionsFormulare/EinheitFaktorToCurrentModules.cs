/*
 * Converts values between unit factors and supplies display formats and short names for them.
 * GetMetaDaten loads all factors into one meta table. DtEinheiten copies one unit type's rows into
 * its own table and caches it in a static dictionary, and Calc and FK_EinheitFaktorDefault read
 * through that cache. FormatEinheit and BezKurz look factors up in the full meta table, and both
 * the meta DataSet and the cache are static, shared by every instance.
 */
using System;
using System.Collections.Generic;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.Core;

namespace Midetec.eCLib.OptionsFormulare
{
    public class EinheitFaktorToCurrentModules : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        public const string STR_EinheitArt = "EinheitArt";
        public const string STR_EinheitFaktor = "EinheitFaktor";

        /// <summary>
        /// A cached table stays once built, and GetMetaDaten does not clear it, so it keeps the
        /// rows the meta table held when that type was first requested.
        /// </summary>
        private static Dictionary<int, DataTable> _EinheitenTables = new Dictionary<int, DataTable>();


        #region constructor
        public EinheitFaktorToCurrentModules()
            : base()
        {
        }
        #endregion

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(FillDatenTable("EinheitFaktorToCurrentModules", "EinheitFaktorToCurrentModules", new string[] { "0" }));
        }

        #region public methodes
        public DataTable DtEinheiten(int fk_EinheitArt)
        {
            if (!_EinheitenTables.ContainsKey(fk_EinheitArt))
            {
                // Clone copies the schema including the primary key, which Rows.Find in Calc
                // relies on.
                DataTable dtEinheiten = DsMeta.Tables["EinheitFaktorToCurrentModules"].Clone();

                foreach (DataRow dr in DsMeta.Tables["EinheitFaktorToCurrentModules"].Select("fk_EinheitArt = " + fk_EinheitArt.ToString()))
                {
                    dtEinheiten.ImportRow(dr);
                }
                _EinheitenTables.Add(fk_EinheitArt, dtEinheiten);
            }
            return _EinheitenTables[fk_EinheitArt];
        }

        /// <summary>
        /// Berechnet den Wert in der Einheit des "neuen" Formulars (Soll), als Bspl:
        /// Wert eingegeben in EUR und will das Ergebnis in Mio (soll) haben.
        /// WICHTIG!! Es wird auf die Rundungen abgestimmt!!
        /// </summary>
        /// <param name="wert">eingegebener Wert</param>
        /// <param name="fk_EinheitArt"></param>
        /// <param name="fk_einheitVon">(Formular) EinheitFaktor in der der wert eingegeben wurde. Bspl: EUR</param>
        /// <param name="fk_einheitNach">(Formular) EinheitFaktor in der der wert zu berechen ist. Bspl: Mio</param>
        /// <returns></returns>
        public decimal Calc(decimal wert, int fk_EinheitArt, int fk_einheitVon, int fk_einheitNach)
        {
            DataTable Einheiten = DtEinheiten(fk_EinheitArt);
            DataRow von = Einheiten.Rows.Find(fk_einheitVon);
            DataRow nach = Einheiten.Rows.Find(fk_einheitNach);
            // Returns 0 when either factor is not in that unit type's table.
            if (von != null && nach != null)
            {
                // Example: 2,500,000 entered in a factor of 1 with a target factor of 1,000,000
                // and 2 digits gives 2.5. The product is computed in double; a zero target factor
                // or a result outside decimal range makes Convert.ToDecimal throw, and Math.Round
                // rounds midpoints to even.
                double vFaktor = (double)von["Faktor"];
                double nFaktor = (double)nach["Faktor"];
                int rundungStellen = (int)nach["RundungStellen"];

                // Einheiten sind auf einander abgestimmt
                return Math.Round(Convert.ToDecimal(Convert.ToDouble(wert) * vFaktor / nFaktor), rundungStellen);
            }
            else
                return 0;
        }

        public int FK_EinheitFaktorDefault(int fk_EinheitArt)
        {
            // Returns -1 when the type has no IsDefault row; BezKurz then gives an empty string
            // and FormatEinheit its fallback, unless a factor with key -1 exists.
            if (DtEinheiten(fk_EinheitArt).Select("IsDefault=true").Length > 0)
                return (int)DtEinheiten(fk_EinheitArt).Select("IsDefault=true")[0]["PK_EinheitFaktor"];
            else
                return -1;
        }

        public string FormatEinheit(int fK_EinheitFaktor)
        {
            DataRow dr = DsMeta.Tables["EinheitFaktorToCurrentModules"].Rows.Find(fK_EinheitFaktor);
            if (dr != null)
            {
                // The decimal part is '#' repeated RundungStellen minus one times followed by one
                // '0': 0 digits give "#,##0", 1 gives "#,##0.0", 3 give "#,##0.##0".
                string s = "#,##0";
                int RundungStellen = (int)dr["RundungStellen"];
                if (RundungStellen > 0)
                {
                    s += ".";
                    for (int i = 1; i < RundungStellen; i++)
                        s += "#";
                    s += "0";
                }
                return s;
            }
            else
                return "#,##0.#0";
        }

        public string BezKurz(int fK_EinheitFaktor)
        {
            DataRow dr = DsMeta.Tables["EinheitFaktorToCurrentModules"].Rows.Find(fK_EinheitFaktor);
            if (dr != null)
            {
                return ConvertEx.ToString(dr["BezeichnungKurz"]);
            }
            else
                return "";
        }

        public string BezKurzDefaultEinheit(int fk_einheitArt)
        {
            return BezKurz(FK_EinheitFaktorDefault(fk_einheitArt));
        }

        public string FormatDefaultEinheit(int fk_einheitArt)
        {
            return FormatEinheit(FK_EinheitFaktorDefault(fk_einheitArt));
        }




        public decimal CalcToDefault(decimal wert, int fk_EinheitArt, int fk_einheitVon)
        {
            return 0;
        }

        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Updates daten to the dataBase
        /// </summary>
        public void Update()
        {
        }
        #endregion
    }
}
