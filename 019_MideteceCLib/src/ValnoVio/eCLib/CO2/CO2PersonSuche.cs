/*
 * Searches persons by key or by search key and checks whether a name/email pair already exists,
 * all through the CO2PersonSuche data access table. Results are merged into the shared Daten
 * dataset together with MetaDaten, whose metadata set GetMetaDaten leaves empty here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCDal;

namespace ValnoVio.eCLib.CO2
{
    public class CO2PersonSuche:Midetec.eCLib.eCDataLib,ValnoVio.eCInterfaces.IDataLib
    {
        public static string TABLENAME = "CO2PersonSuche";
        public static string TABLENAME_DUP = "CO2PersonSucheDup";
        
        #region IDataLib Members

        public CO2PersonSuche()
        {
          
        }

        public CO2PersonSuche(DataSet daten):this()
        {

            this.Daten = daten;
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        protected override DataSet _DsMeta
        {
            get;
            set;
        }

        public void GetDaten(string[] param)
        {
            FillDaten(CO2PersonSuche.TABLENAME, param, BusinessLayerBase.BusinessBaseObject.SearchMethod.byKey);
        }

        public void Update()
        {
        }

        #endregion

        public void GetDatenSuche(string[] param)
        {
            FillDaten(CO2PersonSuche.TABLENAME, param, BusinessLayerBase.BusinessBaseObject.SearchMethod.bySearchKey);
            Daten.Merge(MetaDaten);
        }


        /// <summary>
        /// Queries with a null first parameter plus name and email, renames the result to the Dup
        /// table and removes any earlier Dup table first, so old hits are not merged with new ones.
        /// Returns true when no row matched, meaning the pair is not yet stored.
        /// </summary>
        public bool CheckDuplicate(string name,string email)
        {

                DataTable dt = getDataAccessObject(CO2PersonSuche.TABLENAME).GetDaten(new string[]{null,name,email});
                dt.TableName = CO2PersonSuche.TABLENAME_DUP;
                if (base.Daten.Tables.Contains(CO2PersonSuche.TABLENAME_DUP))
                    base.Daten.Tables.Remove(CO2PersonSuche.TABLENAME_DUP);

                base.Daten.Merge(dt);
                Daten.Merge(MetaDaten);
                return dt.Rows.Count.Equals(0);
 
            
        }
    }
}
