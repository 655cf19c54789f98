/*
 * Loads the data behind the quick field entry. GetMetaDaten fills the metadata set with the
 * KonZertSaison table and the options table. GetDatenFelderSchnellEingabe then copies the single
 * options row into a dictionary and reloads the entry table for one Landwirt and KonZertSaison
 * key. It also sets the column defaults and null rules that rows added afterwards follow.
 * GetMetaDaten must run first, because the load reads the options table from the metadata set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib.FelderKulturen
{
	/// <summary>
	/// Field overview with options for the quick field entry.
	/// </summary>
	public class FieldOverwiew : eCDataLib, IDataLib
	{
        /// <summary>
        /// Static backing store behind _DsMeta, so every instance of this class shares one metadata
        /// set, and reloading it in one instance replaces it for all.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return FieldOverwiew._dsMeta; }
            set { FieldOverwiew._dsMeta = value; }
        }

        /// <summary>
        /// Defaults to the time the instance is created. Its string form is passed as the fourth
        /// query parameter, and a null value becomes an empty string.
        /// </summary>
        private System.DateTime? _ZertTimeStamp = DateTime.Now;
        public System.DateTime? ZertTimeStamp
        {
            get { return _ZertTimeStamp;}
            set { _ZertTimeStamp = value;}
        }
        private Dictionary<string, object> _options;

        /// <summary>
        /// Loads the MetaDaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetKonZertSaison("KonZertSaison"));

            IDataAccessLayerBase.IDataAccessObject daoOption = getDataAccessObject("FelderKulturenOptions");
            DsMeta.Merge(daoOption.GetDaten());
        }

        public void GetDaten(string[]param)
        {
        }

        /// <summary>
        /// Get the Options
        /// </summary>
        public Dictionary<string, object> Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Get the Options and reassign to array for easy quering
        /// </summary>
        private void setGetOptions()
        {
            // The dictionary is built only when the options table holds exactly one row. Otherwise
            // _options keeps its previous value, which is null until a first successful build.
            if (DsMeta.Tables["FelderKulturenOptions"].Rows.Count == 1)
            {
                DataRow dr = DsMeta.Tables["FelderKulturenOptions"].Rows[0];
                _options = new Dictionary<string, object>();

                foreach (System.Data.DataColumn col in DsMeta.Tables["FelderKulturenOptions"].Columns)
                {
                    _options.Add(col.ColumnName, dr[col.ColumnName]);
                }
            }
        }

        /// <summary>
        /// Get the Data for the quick field entry
        /// </summary>
        /// <param name="pk_Landwirt"></param>
        /// <param name="fk_KonZertSaison"></param>
        public void GetDatenFelderSchnellEingabe(Guid pk_Landwirt, Guid fk_KonZertSaison)
        {
            setGetOptions();
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FelderKulturenFelderSchnellEingabe");
            if (DsDaten.Tables.Contains("FelderKulturenFelderSchnellEingabe"))
                DsDaten.Tables["FelderKulturenFelderSchnellEingabe"].Clear();
            // Clearing first stops rows from an earlier load for other keys from staying beside
            // the new ones after Merge.
            DsDaten.Merge(dao.GetDaten(new string[]{pk_Landwirt.ToString(), fk_KonZertSaison.ToString(), "0", _ZertTimeStamp.ToString()}));
            DataTable dtDaten = DsDaten.Tables["FelderKulturenFelderSchnellEingabe"];
            // Defaults set here apply only to rows added after this point. FK_Zone takes the first
            // Landwirt row's zone when that table came back with rows.
            if (DsDaten.Tables.Contains("Landwirt") && DsDaten.Tables["Landwirt"].Rows.Count > 0)
                dtDaten.Columns["FK_Zone"].DefaultValue = DsDaten.Tables["Landwirt"].Rows[0]["FK_Zone"];
            dtDaten.Columns["Flaeche1"].DefaultValue = 0;
            dtDaten.Columns["Flaeche2"].DefaultValue = 0;
            dtDaten.Columns["Flaeche3"].DefaultValue = 0;
            dtDaten.Columns["Flaeche"].DefaultValue = 0;
            dtDaten.Columns["FK_Kultur"].AllowDBNull = true;
            dtDaten.Columns["Code"].AllowDBNull = true;
            dtDaten.Columns["FK_FeldStueck"].AllowDBNull = false;
            dtDaten.Columns["HarvestIncluded"].DefaultValue = false;
            dtDaten.Columns["ProductHandling"].DefaultValue = false;
            dtDaten.Columns["ParallelProduction"].DefaultValue = false;
            dtDaten.Columns["ParallelOwnership"].DefaultValue = false;
            
        }
        #region IDataLib Members

        void IDataLib.Update()
        {
            
        }

        #endregion

    }
}
