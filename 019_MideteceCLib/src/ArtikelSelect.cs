/*
 * Runs the article search for selection lists. GetMetaDaten loads the ArtikelSelect lookup into
 * the static DsMeta. GetDaten packs its filter arguments into a string array for the ArtikelSuche
 * query, whose result is kept as ArtikelSelect, and DtArtikelSelect returns that table from
 * DsDaten.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class ArtikelSelect : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Public

        /// <summary>
        /// Fragt DataMetaDaten ab
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            dsMeta.Tables.Add(GetHilfsDaten("ArtikelSelect", StDeletedRow.Show));
        }

        /// <summary>
        ///Konstruktor
        /// </summary>
        public ArtikelSelect()
        {
        }

        /// <summary>
        /// Return DataTable
        /// </summary>
        public DataTable DtArtikelSelect
        {
            get
            {
                // Returns null until GetDaten has loaded the table, because the name indexer of
                // DataTableCollection returns null for an unknown name.
                return DsDaten.Tables["ArtikelSelect"];
            }
        }

	    public void GetDaten(string filterText, bool inaktiv, string fk_ReVorlage, string fk_BerechnungsArt, int fk_Mandant, bool eingangsrechnung, Guid FK_kza, Guid FK_PersonKo, int modus, bool InspectionService = false, string waehrung = null, string land = null, string bundesland = null, string FK_Person = null)
        { 
            DataTable tmpDs;
            // The array fixes the positions the search receives. inaktiv becomes "1" or "0", the
            // other bools "True" or "False", Guids and numbers their ToString text, and omitted
            // optional arguments go in as null entries.
            tmpDs = addDsTable("ArtikelSuche","ArtikelSelect",
                                                        true, new[] {
                                                        filterText, 
                                                        (inaktiv ? "1" : "0"), 
                                                        fk_ReVorlage, 
                                                        fk_BerechnungsArt, 
                                                        fk_Mandant.ToString(),
                                                        eingangsrechnung.ToString(),
                                                        FK_kza.ToString(),
                                                        FK_PersonKo.ToString(),
                                                        modus.ToString(),
                                                        InspectionService.ToString(),
                                                        waehrung,
                                                        land,  // PK_Land
                                                        bundesland, // StBlId
                                                        FK_Person, // Fk_Person
                                                        });
        }
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Aktualisiert die Datenbank
        /// </summary> 
        public void Update()
        {
        }
        #endregion
    }


}
