/*
 * Manages a person's language settings and the language lookup tables behind them. GetMetaDaten
 * fills a shared static metadata set with five tables. Four come from the system language list,
 * and one of those gets an extra "nothing selected" row. The fifth lists the installed Windows
 * cultures. GetDaten(PK_Person, modus) loads the person's settings into DsDaten as the
 * CultureSelection table, and Update saves that table in a transaction, so a load must come before
 * it.
 */
using System;
using System.Data;
using System.Globalization;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Allgemein
{
    using Midetec.eCDal;

    using IDataAccessLayerBase;

    public class CultureSelection : eCDataLib, IDataLib
    {
        public const String TABLE_NAME = "CultureSelection";

        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public CultureSelection()
        { }

        /// <summary>
        /// Takes an existing DataSet as Daten instead of loading one.
        /// </summary>
        public CultureSelection(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }

        public DataTable DtCultureSelection
        {
            get
            {
                return DsDaten.Tables[CultureSelection.TABLE_NAME];
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataTable hilSpracheAlle = this.GetAlleSprachen("Sprache");  //kommt vom Kern
            // Copy duplicates both structure and rows. Clone below copies structure only, so the
            // system table starts empty and is filled from the cultures.
            DataTable hilSpracheDatenAlle = hilSpracheAlle.Copy();
            DataTable hilSpracheUIAlle = hilSpracheAlle.Copy();
            DataTable hilSpracheSpellCheckAlle = hilSpracheAlle.Copy();

            DataTable hilSpracheSystemAlle = hilSpracheAlle.Clone();
            DataTable hilSpracheAll = hilSpracheAlle.Copy();

            // Only hilSpracheAll gets the "nothing selected" row; the other copies keep just the
            // loaded languages.
            this.InsertRowForNothingSelected(hilSpracheAll);


            // The table loaded from the core is itself renamed to hilSpracheDaten.
            hilSpracheAlle.TableName = "hilSpracheDaten";
            hilSpracheUIAlle.TableName = "hilSpracheUI";
            hilSpracheSpellCheckAlle.TableName = "hilSpracheSpellCheck";
            hilSpracheSystemAlle.TableName = "hilSpracheSystem";
            hilSpracheAll.TableName = "hilSpracheAll";

            // Culture keys count down from -1: the first culture gets -1, the third -3. Sprache
            // holds the upper-cased culture name.
            int i = -1;
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures))
            {
                DataRow r = hilSpracheSystemAlle.NewRow();
                r["Sprache"] = culture.Name.ToUpper();
                r["PK_Sprache"] = i;
                r["DisplayName"] = culture.EnglishName;
                hilSpracheSystemAlle.Rows.Add(r);
                i--;
            }
            // Marks the generated rows as unchanged, so they do not appear as pending inserts.
            hilSpracheSystemAlle.AcceptChanges();


            DsMeta.Tables.Add(hilSpracheAlle);
            DsMeta.Tables.Add(hilSpracheUIAlle);
            DsMeta.Tables.Add(hilSpracheSpellCheckAlle);
            DsMeta.Tables.Add(hilSpracheSystemAlle);
            DsMeta.Tables.Add(hilSpracheAll);
        }

        public void GetDaten(String PK_Person, String modus)
        {
            IDataAccessObject daten = this.getDataAccessObject("PersonSprachEinstellung");
            DataTable personSprache = daten.GetDaten(PK_Person);
            // Renamed before the merge so the rows land in the CultureSelection table that
            // DtCultureSelection and Update use.
            personSprache.TableName = TABLE_NAME;
            this.DsDaten.Merge(personSprache);

            if (ApplicationSettings.IsWebApp)
            {//um nach GetDaten KeyFields korrigiert zu haben, immer auch Metadaten mergen
                mergeMetadatenToDsDaten();
            }
        }

        public void GetDaten(System.String[] param)
        {
        }

        public void Update()
        {
            try
            {
                // The object name matches the one GetDaten reads from, so saving goes back to the
                // same source.
                IDataAccessObject daten = this.getDataAccessObject("PersonSprachEinstellung", true);

                this.BeginnTran();

                daten.Update(DsDaten.Tables[TABLE_NAME]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
