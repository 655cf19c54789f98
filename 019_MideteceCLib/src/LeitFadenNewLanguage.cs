/*
 * Adds one language assignment row to a guideline. The name overload resolves the language in the
 * full language list. The other overload loads the LeitfadenSprache table, appends a row with a
 * new key and saves it in a transaction. The constructor loads no metadata.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    // CLib-Leitfaden

    public class LeitFadenNewLanguage : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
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
        public LeitFadenNewLanguage()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces DsDaten with a new DataSet holding only the LeitfadenSprache result, instead of
        /// clearing and merging.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dal2 = getDataAccessObject("LeitfadenSprache");
                ds.Tables.Add(dal2.GetDaten(param));

                // Daten dem Zwischenspeicher verfügbar machem
                DsDaten = ds;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("LeitfadenSprache",true);

            try
            {
                BeginnTran();
                dal.Update(DsDaten.Tables["LeitfadenSprache"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Loading with Guid.Empty and the filter "1" provides the table and its columns for the
        /// new row, which Update then saves.
        /// </summary>
        public void AddNewLanguage(Guid PK_Leitfaden, int FK_Sprache, string Sprache)
        {
            //PK_Leitfaden,filter
            GetDaten(new string[] { Guid.Empty.ToString(), "1" });

            DataRow dr = DsDaten.Tables["LeitfadenSprache"].NewRow();
            dr["PK_LeitfadenSprache"] = System.Guid.NewGuid();
            dr["FK_Leitfaden"] = PK_Leitfaden;
            dr["FK_Sprache"] = FK_Sprache;
            dr["SpracheX"] = Sprache;
            DsDaten.Tables["LeitfadenSprache"].Rows.Add(dr);
            Update();
        }
        /// <summary>
        /// Tries an exact match on the Sprache column first, then any entry containing the name's
        /// first two characters, and takes the first row found. For example, "de-CH" with no exact
        /// entry becomes Sprache like '*de*'. In that fallback, a name shorter than two characters
        /// makes Substring throw, and no match at all throws "Language not found!".
        /// </summary>
        public void AddNewLanguage(Guid PK_Leitfaden, string Sprache)
        {
            var dt = GetAlleSprachen("Sprache");
            System.Data.DataRow[] drSprache = dt.Select("Sprache = '" + Sprache + "'");
            if(drSprache.Length == 0)
                drSprache = dt.Select(string.Format("Sprache like '*{0}*'", Sprache.Substring(0, 2)));

            if(drSprache!=null && drSprache.Length > 0)
                AddNewLanguage(PK_Leitfaden, (int)drSprache[0]["PK_Sprache"], drSprache[0]["Sprache"].ToString());
            else
                throw new Exception("Language not found!");
        }

    }
}
