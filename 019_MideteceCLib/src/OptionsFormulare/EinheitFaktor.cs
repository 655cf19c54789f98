/*
 * Edits unit types (EinheitArt) and their unit factors (EinheitFaktor) and saves both. GetDaten
 * loads types and factors and narrows the factor table to the first type. setToEinheitArt switches
 * that narrowing, loads missing factors on demand and sets the type key as the default for new
 * factor rows. addEinheitArt and addEinheitFaktor create rows with temporary negative keys, and
 * Update writes types then factors in one transaction.
 */
using System;
using System.Collections.Generic;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib.OptionsFormulare
{
    public class EinheitFaktor : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the meta DataSet with the EinheitsType lookup is shared by every instance.
        /// </summary>
        private static DataSet _dsMeta;



        public EinheitFaktor()
            : base()
        {
        }

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
           
            ds.Tables.Add(GetHilfsDatenLeer("EinheitsType", eCDataLib.StDeletedRow.Show));
          
        }


        #region Properties
        public const string STR_EinheitArt = "EinheitArt";
        public const string STR_EinheitFaktor = "EinheitFaktor";

        public DataTable DtEinheitFaktor
        {
            get { return DsDaten.Tables[STR_EinheitFaktor]; }
        }

        public DataTable DtEinheitArt
        {
            get { return DsDaten.Tables[STR_EinheitArt]; }
        }
        #endregion


        #region public methodes
        /// <param name="param">param[0] = PK_EinheitArt, param[1] = FK_module</param>
        public void GetDaten(string[] param)
        {
            DataTable dtEA = addDsTable(STR_EinheitArt, param);
            addDsTable(STR_EinheitFaktor);
            // With no unit type loaded, the factor table is left unfiltered.
            if (dtEA.Rows.Count > 0)
                setToEinheitArt((int)dtEA.Rows[0]["PK_EinheitArt"]);
            mergeMetadatenToDsDaten();
        }

        public DataTable setToEinheitArt(int fk_EinheitArt)
        {
            string f = string.Format("FK_Einheitart = {0}", fk_EinheitArt.ToString());
            DataTable dt = DtEinheitFaktor;

            // Factors are loaded only when the table is missing or holds none for this type, so
            // returning to a type already shown reuses its rows.
            if (dt == null || dt.Select(f).Length == 0)
            {
                dt = addDsTable(STR_EinheitFaktor, STR_EinheitFaktor, true, true, new string[1] { fk_EinheitArt.ToString() });
            }
            dt.DefaultView.RowFilter = f;
            // Factor rows created while this type is shown take FK_Einheitart from this default,
            // which addEinheitFaktor relies on.
            dt.Columns["FK_Einheitart"].DefaultValue = fk_EinheitArt;
            return dt;
        }

        /// <summary>
        /// Updates daten to the dataBase
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoEinheitenArt = getDataAccessObject(STR_EinheitArt, true);
            IDataAccessLayerBase.IDataAccessObject daoEinheitenFaktor = getDataAccessObject(STR_EinheitFaktor, true);
            try
            {
                BeginnTran();
                daoEinheitenArt.Update(DtEinheitArt);
                daoEinheitenFaktor.Update(DtEinheitFaktor);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


        public int addEinheitFaktor()
        {
            DataTable dt = DtEinheitFaktor;
            // Temporary keys count down below zero: with keys 4, -1 and -3 the minimum is -3 and
            // the new key is -4. With no negative key, or an empty table where MIN gives DBNull,
            // the key is -1.
            object oMin = dt.Compute("MIN(PK_EinheitFaktor)", string.Empty);
            int id = -1;
            if (oMin != null && oMin != DBNull.Value && (int)oMin < 0)
                id = (int)oMin - 1;

            DataRow newRow = dt.NewRow();
            newRow["PK_EinheitFaktor"] = id;
            newRow["Bezeichnung"] = "<--->";
            newRow["BezeichnungKurz"] = "<--->";
            newRow["Code"] = string.Empty;
            newRow["ExtId"] = string.Empty;
            newRow["Faktor"] = 1d;
            newRow["RundungStellen"] = 2;
            newRow["System"] = true;
            newRow["Aktiv"] = true;
            dt.Rows.Add(newRow);
            return id;
        }

        public void addEinheitArt()
        {
            DataTable dt = DtEinheitArt;
            object oMin = dt.Compute("MIN(PK_EinheitArt)", string.Empty);
            int id = -1;
            if (oMin != null && oMin != DBNull.Value && (int)oMin < 0)
                id = (int)oMin - 1;

            DataRow newRow = dt.NewRow();
            newRow["PK_Einheitart"] = id;
            newRow["Bezeichnung"] = "<--->";
            newRow["FK_StandardEinheitFaktor"] = 0;
            newRow["Standard"] = 0;
            newRow["Aktiv"] = true;
            dt.Rows.Add(newRow);
            // Switches the factor view to the new type; since no factor yet has its negative key,
            // this loads factors for it and makes it their default key.
            setToEinheitArt(id);
        }

        public string[] getEinheitFaktorComboString(int pk_EinheitArt)
        {
            // Returns "key|name" strings for active factors of the type, for example "12|kg" for a
            // factor with key 12 named kg.
            DataRow[] rows = DtEinheitFaktor.Select(string.Format("FK_EinheitArt = {0} and Aktiv = 1", pk_EinheitArt));
            List<string> l = new List<string>(rows.Length);

            for (int i = 0; i < rows.Length; i++)
            {
                l.Add(string.Format("{0}|{1}", rows[i]["PK_EinheitFaktor"], rows[i]["Bezeichnung"]));
            }
            return l.ToArray();
        }
        #endregion
    }
}
