/*
 * Searches persons for suppliers. It loads lookup metadata (groups, countries, operating status,
 * services), runs a parameterized search into the NordetiaPersonSuche table and merges the
 * metadata into the result. getDatenFilter fills the filter tables used before a search, and one
 * method returns a context table without storing it. _DsMeta is an instance auto-property here, so
 * the metadata belongs to each instance.
 */
using System;
using System.Data;
using System.Globalization;

using DataAccessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Windows.Forms;
using Midetec.ActiveDirectoryAccess;

namespace Midetec.eCLib.Nordetia
{
     /// <summary>
     /// Personensuche für Lieferanten.
     /// </summary>
    public class NordetiaPersonSuche : eCDataLib, IDataLib
    {
        /// <summary>
        /// Auto-property: unlike the static fields in the other classes, each instance keeps its
        /// own metadata.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get;
            set;
        }

        #region Properties
        /// <summary>
        /// Liefert die Tabelle der Personensuche.
        /// </summary>
        public DataTable DtPersonenSuche
        {
            // Null until a search has filled the table.
            get { return this.DsDaten.Tables["NordetiaPersonSuche"]; }
        }
        #endregion



        /// <summary>
        /// Constructor Initialisierung der Klasse.
        /// </summary>
        public NordetiaPersonSuche()
        {
            
        }

        /// <summary>
        /// Konstruktor mit Übernahme derr Daten
        /// </summary>
        /// <param name="daten"></param>
        public NordetiaPersonSuche(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }

        /// <summary>
        /// Laden von MetaDaten
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet mdr = this.DsMeta;
            mdr.Tables.Add(this.GetAlleGruppen("Gruppe"));
            mdr.Tables.Add(this.GetLaender("StLaender"));
            // The key on the first column of hilStLaender allows lookups by key and lets merges
            // update rows instead of appending them.
            mdr.Tables["hilStLaender"].PrimaryKey = new DataColumn[] { mdr.Tables["hilStLaender"].Columns[0] };
            mdr.Tables.Add(this.GetHilfsDaten("Betriebsstatus", eCDataLib.StDeletedRow.Show));
            mdr.Tables.Add(this.GetAlleKonZertDienstleistungen("Konzertdienstleistung"));
        }

        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Suchen in den Metadaten der Liste PersonenSuche
        /// </summary>
        /// <param name="name">Suchename</param>
        /// <param name="fkdirektlieferant">Direktlieferant(Gruppe)</param>
        /// <param name="fkgruppe">Gruoppe</param>
        /// <param name="fkdetailgruppe">Deatilgruppe</param>
        /// <param name="fkdienstleistung">Dienstleistung</param>
        /// <param name="land">Land</param>
        public void GetDatenSuche(string name = null, Guid fkdirektlieferant = default(Guid), int fkgruppe = 0, int fkdetailgruppe = 0, 
            Guid fkdienstleistung = default(Guid), string land = null)
        {
            // Every search reloads all metadata first, so each call also runs the lookup queries.
            this.GetMetaDaten();
            // Defaults become "00000000-0000-0000-0000-000000000000" for the Guids and "0" for the
            // ints. The ints are formatted with the invariant culture; a null name or country is
            // passed as null.
            this.FillDaten("NordetiaPersonSuche", new string[] { name, fkdirektlieferant.ToString(), fkgruppe.ToString(CultureInfo.InvariantCulture),
                fkdetailgruppe.ToString(CultureInfo.InvariantCulture), fkdienstleistung.ToString(), land },
                BusinessLayerBase.BusinessBaseObject.SearchMethod.Standard);
            // Merging puts the lookup tables into the same set as the search result.
            this.DsDaten.Merge(DsMetaDaten);
        }

        public DataTable GetDatenPersonInContextKonCheckZuPersonZuLieferant(Guid personContext, Guid pkUserLogin = new Guid())
        {
            IDataAccessObject dao = this.getDataAccessObject("PersonInContextKonCheckZuPersonZuLieferant");
            // With the default pkUserLogin, new Guid() equals Guid.Empty. The table is returned to
            // the caller and not stored in DsDaten.
            DataTable dt = dao.GetDaten(new string[] { personContext.ToString(), pkUserLogin.ToString() }); ;

            return dt;
        }

        // Befüllen der Filter vor der Suche 
        public void getDatenFilter( string pkPerson)
        {
            // Each FillDaten call loads into the target table named in its last argument, which
            // the filter controls read.
            this.FillDaten("GruppeZuPersonSystem", new string[] { "3019669" }, BusinessLayerBase.BusinessBaseObject.SearchMethod.SpRoutine, "Direktlieferant");
            this.FillDaten("PersonSucheHauptGruppen", new string[] {"0", "-1"}, BusinessLayerBase.BusinessBaseObject.SearchMethod.Standard, "HauptGruppen");
            // Only the view is limited to the three listed group keys; the table keeps all rows.
            this.DsDaten.Tables["HauptGruppen"].DefaultView.RowFilter = "PK_Gruppe in (61,75,1030666)";
            this.FillDaten("DetailGruppenSuche", new string[] { }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Standard, "DetailGruppen");
            // No target name is given, unlike the calls above.
            this.FillDaten("NordetiaConformationCheck", new string[] { }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Standard);
            // Merges the metadata, so the filter tables and the lookups end up in one data set.
            this.DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            
        }

    }
    

}
