/*
 * Filter item whose value is a set of inspection type keys. InitMetaData loads the selectable
 * types, optionally limited by the KonZertDienstleistungen keys. It drops the LeerKontrollArt row
 * in web apps, narrows the list to RestrictTo when that is set, and stores the result as metadata
 * under a fixed table name. LoadDataValues and SaveDataValues move both key arrays to and from
 * stored values. GetParameters turns the selection into one pipe-separated parameter.
 */
using Midetec.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.Filters.Types
{
    [Filter("E3E649DA-C320-48E9-A9F8-DA22A9CBBD12")]
    public class InspectionTypesFilterItem : FilterItemBase<Guid[]>
    {
        private const string STR_TableInspectionTypes = "hilInspectionTypes";

        /// <summary>
        /// Key that is removed from the choice list in web apps and sent as the parameter when
        /// nothing is selected.
        /// </summary>
        public readonly Guid LeerKontrollArt = new Guid("00000000-0000-0000-0000-000000000001");
        
        public InspectionTypesFilterItem(FilterTemplateItem templateItem) : base(templateItem)
        {
        }

        /// <summary>
        /// Get or set the Nutzung für Konzert
        /// </summary>
        public Guid[] KonZertDienstleistungen { get; set; }        
        /// <summary>
        /// Einschränkungen für die Drop-down Werte
        /// </summary>
        public Guid[] RestrictTo { get; set; }

        /// <summary>
        /// Initialisert die Filtervalues im Metadata
        /// </summary>
        /// <param name="metaData"></param>
        public override void InitMetaData(FilterMetaData metaData)
        {
            base.InitMetaData(metaData);

            FilterData cFilterData = new FilterData();

            string strKonZertDienstleistungen = string.Empty;

            // With no keys set, an empty string is passed. Otherwise the keys are concatenated
            // without a separator.
            if (KonZertDienstleistungen != null)
                strKonZertDienstleistungen = string.Join("", KonZertDienstleistungen);

            DataTable dtWF = cFilterData.GetMetaDataKontrollArten(false, strKonZertDienstleistungen);
            dtWF.TableName = STR_TableInspectionTypes;

            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                // Rows.Find looks up by primary key, so the returned table needs a primary key for
                // this lookup.
                DataRow drLeer = dtWF.Rows.Find(LeerKontrollArt);
                if(drLeer != null)
                {
                    dtWF.Rows.Remove(drLeer);
                    dtWF.AcceptChanges();
                }
            }

            if (RestrictTo != null)
            {
                // Builds an OR expression, e.g. "PK_KontrollArten = 'a' or PK_KontrollArten = 'b'". An
                // empty RestrictTo yields an empty filter string.
                string strFilter = string.Join(" or ", RestrictTo.Select(r => string.Format("PK_KontrollArten = '{0}'", r)).ToArray());
                // The filtered result is renamed so DT_Kontrollarten still finds it under the
                // constant table name.
                dtWF = FilterTableToTable(dtWF, strFilter);
                dtWF.TableName = STR_TableInspectionTypes;
            }

            AddMetaDataTable(dtWF);
        }

        protected override string[] DerivedProperties
        {
            get
            {
                return new string[] { "RestrictTo" };
            }
        }

        protected override void LoadDataValues()
        {
            base.LoadDataValues();
            
            RestrictTo = this.GetValue<Guid[]>("RestrictTo", default(Guid[]));
            KonZertDienstleistungen = this.GetValue<Guid[]>("KonZertDienstleistungen", default(Guid[]));
        }

        protected override void SaveDataValues()
        {
            base.SaveDataValues();

            this.SetValue<Guid[]>("RestrictTo", RestrictTo);
            this.SetValue<Guid[]>("KonZertDienstleistungen", KonZertDienstleistungen);
        }

        public override FilterParameter[] GetParameters()
        {
            List<FilterParameter> list = new List<FilterParameter>();
            List<string> listValue = new List<string>();            
            if(Value != null)
                foreach(var item in Value as System.Collections.IEnumerable)
                    listValue.Add(item.ToType<string>());
            // Example: two selected keys a and b give the single parameter "a|b". A null or empty
            // selection gives the LeerKontrollArt key instead.
            list.Add(new FilterParameter(listValue.Count > 0 ? string.Join("|", listValue) :  LeerKontrollArt.ToString()));
            return list.ToArray();
        }

        [System.ComponentModel.Browsable(false)]
        public DataTable DT_Kontrollarten { get { return this.GetMetaDataTable(STR_TableInspectionTypes); } }
    }
}
