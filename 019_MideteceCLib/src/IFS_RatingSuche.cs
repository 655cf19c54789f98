/*
 * Loads the rating search for a customer or for a collective order, and filters out declinations
 * and stages on request. On the desktop the flat result is split into one table per level, each
 * related to the level above it. In the web app only a row filter is applied to the flat table.
 * Earlier level tables are cleared before each new load or filter, and the filter text is returned
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Midetec.eCLib {

	/// <summary>
	/// IFS_RatingSuche LIB
	/// </summary>
	public class IFS_RatingSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
        #region consts
        public const string _IFSRatingSuche = "IFSRatingSuche";
        public const string _IFS_RatingSuche = "IFS_RatingSuche";
        public const string _IFS_RatingSucheGrouped = "IFS_RatingSucheGrouped";
        #endregion

        /// <summary>
        /// The metadata dataset is static, so every instance shares the one that the latest
        /// GetMetaDaten call created.
        /// </summary>
        private static new DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
        }

        #region properties
        public DataTable DtIFS_RatingSuche { get { return DsDaten.Tables[_IFSRatingSuche]; } }
        #endregion

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param) { }

        /// <summary>
        /// hole die Daten vom Kunden
        /// </summary>
        /// <param name="pk_Kunde"></param>
        /// <param name="kontrollModus"></param>
        public string GetDatenKunde(Guid pk_Kunde, int kontrollModus, bool hideDeclination, bool hideStage)
        {
            // Both parameters go to the query as strings. The loaded table is reached afterwards
            // through DtIFS_RatingSuche.
            DataTable dtIFS_RatingSuche = addDsTable(_IFS_RatingSucheGrouped, _IFSRatingSuche, true, false, new string[] { pk_Kunde.ToString(), kontrollModus.ToString() });

            string filter = string.Empty;
            // Hiding declinations also hides stages. For example, true and false give
            // "isDeclination = 0 and isStage = 0", false and true give "isStage = 0", and false
            // and false give an empty filter that shows everything.
            if (hideDeclination) filter = "isDeclination = 0 and isStage = 0";
            else if (hideStage) filter = "isStage = 0";
            dtIFS_RatingSuche.DefaultView.RowFilter = filter;
            // The filter is applied again through the property, and its text is returned to the
            // caller.
            return FilterDatenKunde(hideDeclination, hideStage);
        }

        public string FilterDatenKunde(bool hideDeclination, bool hideStage)
        {
            string filter = string.Empty;
            if (hideDeclination) filter = "isDeclination = 0 and isStage = 0";
            else if (hideStage) filter = "isStage = 0";
            DtIFS_RatingSuche.DefaultView.RowFilter = filter;
            return filter;
        }

        /// <summary>
        /// Hole die Daten über den Sammelauftrag
        /// </summary>
        /// <param name="pk_KonZertSammelAuftrag">der primary key der KonZertSammelAuftrag</param>
        /// <param name="kontrollModus">der Kontroll Modus</param>
        /// <returns>Filter</returns>
        public string GetDaten(Guid pk_KonZertSammelAuftrag, int kontrollModus, bool hideDeclination, bool hideStage)
		{
            //alte Einträge löschen
            if (DtIFS_RatingSuche != null) ClearEbenendChildTable(DtIFS_RatingSuche.TableName, 2);


            DataTable dtIFS_RatingSuche = addDsTable(_IFS_RatingSuche, _IFSRatingSuche, true, false, new string[] { pk_KonZertSammelAuftrag.ToString(), kontrollModus.ToString() });

            string filter = string.Empty;
            if (hideDeclination) filter = "isDeclination = 0 and isStage = 0";
            else if (hideStage) filter = "isStage = 0";
            if (!ApplicationSettings.IsWebApp)
            {
                // CreateEbeneChildTable is a lazy iterator. Enumerating it through AddRange is
                // what actually creates and fills the level tables.
                List<DataTable> x = new List<DataTable>();
                x.AddRange(
                        CreateTree(dtIFS_RatingSuche, "FK_IFS_RatingPrev", "PK_IFS_Rating", filter)
                    );
            }
            else
            {
                dtIFS_RatingSuche.DefaultView.RowFilter = filter;
            }
            return filter;
		}

        public string FilterDaten(bool hideDeclination, bool hideStage)
        {
            //alte Einträge löschen
            if (DtIFS_RatingSuche != null) ClearEbenendChildTable(DtIFS_RatingSuche.TableName, 2);


            string filter = string.Empty;
            if (hideDeclination) filter = "isDeclination = 0 and isStage = 0";
            else if (hideStage) filter = "isStage = 0";
            if (!ApplicationSettings.IsWebApp)
            {
                List<DataTable> x = new List<DataTable>();
                x.AddRange(
                        CreateTree(DtIFS_RatingSuche, "FK_IFS_RatingPrev", "PK_IFS_Rating", filter)
                    );
            }
            else
            {
                DtIFS_RatingSuche.DefaultView.RowFilter = filter;
            }
            return filter;
        }

		/// <summary>
		/// Erstelle den Baum aus den in DtIFS_Rating vorhandenen Daten.
		/// </summary>
		/// <param name="dtIFS_Rating"></param>
		/// <param name="fk_VorgaengerColName"></param>
		/// <param name="pkColName"></param>
		/// <returns></returns>
		protected IEnumerable<DataTable> CreateTree(DataTable dtIFS_Rating, string fk_VorgaengerColName, string pkColName, string filterEx)
		{
            string tableName = dtIFS_Rating.TableName;

            // Filtern nach den Datensätzen (Bewertungskriterien) die auch anzuzeigen sind.
            string filter = "isStore = 1";
            // This filter acts only on the root view. The Select calls in CreateEbeneChildTable
            // read the root table directly and do not use it.
            dtIFS_Rating.DefaultView.RowFilter = filter;

			//Erstelle die Knoten
			var kktdts = new List<DataTable>(
				CreateEbeneChildTable(dtIFS_Rating, dtIFS_Rating, 2, fk_VorgaengerColName, pkColName, filterEx));

		    return kktdts;
		}

        /// <summary>
        /// Erstellt je Ebene eine Tabelle mit Relation zur Tabelle der Vorgängerebene.
        /// </summary>
        private IEnumerable<DataTable> CreateEbeneChildTable(DataTable dtRoot, DataTable dtVorgaenger, int ebene, string fk_VorgaengerColName, string pkColName, string filterEx)
        {
            // Hole Datensätze der aktuellen Ebene
            string tn = String.Format("{0}{1}", dtRoot.TableName, ebene);
            string filter = String.Format("Ebene = {0}", ebene);
            // The caller's filter is ANDed onto the level condition. For example, level 3 with the
            // filter "isStage = 0" gives "Ebene = 3 and (isStage = 0)".
            if (!string.IsNullOrEmpty(filterEx)) filter = string.Format("{0} and ({1})", filter, filterEx);
            DataRow[] rows = dtRoot.Select(filter);
            // The recursion ends at the first level with no matching rows, so a gap at one level
            // stops all the deeper levels.
            if (rows.Length != 0)
            {
                // Relation
                DataTable dt = DsDaten.Tables[tn];
                if (dt == null)
                {
                    // A level table is a schema copy of the root, named after the root plus the
                    // level number, such as IFSRatingSuche2. It is created once and reused on
                    // later builds.
                    dt = dtRoot.Clone();
                    dt.TableName = tn;
                    dt = addDsTable(dt);
                }
                //füge datensätze hinzu
                for (int i = 0; i < rows.Length; i++)
                {
                    // ImportRow copies each row into the level table, so the root table keeps its
                    // own rows.
                    dt.ImportRow(rows[i]);
                }

                // A relation is added only when the table one level up has none yet. It links that
                // table's primary key column to the previous-level foreign key of this level, and
                // level 2 hangs under the root table itself.
                if (dtVorgaenger.ChildRelations.Count == 0)
                    dtVorgaenger.ChildRelations.Add(
                        new DataRelation(
                            dtVorgaenger.TableName + "Rel",
                            dtVorgaenger.Columns[pkColName],
                            dt.Columns[fk_VorgaengerColName]));

                yield return dt;

                foreach (DataTable dtchild in CreateEbeneChildTable(dtRoot, dt, ebene + 1, fk_VorgaengerColName, pkColName, filterEx))
                {
                    yield return dtchild;
                }
            }
        }

        private void ClearEbenendChildTable(string tableName, int ebene)
        {
            string tn = String.Format("{0}{1}", tableName, ebene);
            DataTable dt = DsDaten.Tables[tn];
            if (dt != null)
            {
                // Relations are removed before the rows are cleared, and deeper levels are cleared
                // first. Clearing stops at the first level table that does not exist.
                dt.ChildRelations.Clear();

                ClearEbenendChildTable(tableName, ebene + 1);
                dt.Clear();
            }
        }


		public void Update()
		{
		}
	}
}
