/*
 * Runs the workflow validations configured for one fk_konzertSammelauftrag key and gathers their
 * results into a KontrollValidationReturn. GetValidations fetches the list of validation rows. For
 * each row, the data-access object named in its Validation column is queried, and the result table
 * goes to KontrollValidationReturn.addResult. The accumulated table is then added to DsDaten with
 * addDsTable. The two validata methods differ in how they pick rows: by an optional list of menu
 * texts, or by a single ItemName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{

    public class KontrollWorkflowValidation : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances of this class share one metadata set.
        /// </summary>
        private static DataSet _dsMeta = null;

        public const string _KZAValidatinos = "KZAValidatinos";
        public const string _KontrollWorkFlowValidation = "KontrollWorkFlowValidation";
   
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }


        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public DataTable DtValidation { get { return DsDaten.Tables[_KontrollWorkFlowValidation]; } }
        /// <summary>
        /// GetDistinctErrorItemNames reads its errors from here, so the caller must set this first;
        /// while it is null that method returns an empty dictionary.
        /// </summary>
        public KontrollValidationReturn KontrollValidationReturnTemp { get; set; }
        public KontrollValidationReturn validataKonZertSammelAuftrag(Guid fk_konzertSammelauftrag, KontrollModusEnum modus, KontrollValidationReturn ret, Guid fk_wfAktionzuWfSchritt, Guid fk_WfstatuszuWfSchritt, bool quickEntry = false, bool inspectionAssignment = false, bool finishInvoice = false, List<string> filterForms = null, string FK_Key=null)
	    {

		    // Passing in an existing return object lets several validation runs add to one result
		    // list and one table.
		    if(ret == null)
			    ret = new KontrollValidationReturn();

		    new CustomFields().ValidateCustomFieldResultsByKZA(fk_konzertSammelauftrag);

		    var dt = GetValidations(fk_konzertSammelauftrag, modus, fk_wfAktionzuWfSchritt, fk_WfstatuszuWfSchritt, finishInvoice);

		    foreach (DataRow dr in dt.Rows)
		    {
			    // MenueText is upper-cased before the lookup, so entries in filterForms must be
			    // upper case to match; a null list keeps every row.
			    if(filterForms != null && !filterForms.Contains(Convert.ToString(dr["MenueText"]).ToUpper()))
			    {
				    continue;
			    }

			    // Each validation query gets three values: FK_Key when given, otherwise the
			    // fk_konzertSammelauftrag key; the modus as an integer; and the row's
			    // PK_KonZertWorkFlowValidation.
			    var dataTmp = getDataAccessObject((string) dr["Validation"]).GetDaten(new string[] { string.IsNullOrEmpty(FK_Key) ? fk_konzertSammelauftrag.ToString() : FK_Key, ((int)modus).ToString(), Convert.ToString(dr["PK_KonZertWorkFlowValidation"]) });
			    ret.addResult(dataTmp, dr, fk_konzertSammelauftrag);
		    }
		    addDsTable(ret.Source);

		   return ret;
    }

        public KontrollValidationReturn validataKonZertSammelAuftragSingleMenu(string validationItemName, Guid fk_konzertSammelauftrag, KontrollModusEnum modus, Guid fk_wfAktionzuWfSchritt, Guid fk_WfstatuszuWfSchritt, KontrollValidationReturn ret, bool quickEntry = false, bool inspectionAssignment = false, bool finishInvoice = false, string FK_Key = null)
        {
            
            if (ret == null)
                ret = new KontrollValidationReturn();
            // Custom field results are validated only when the requested item is CHECKLISTE or
            // CUSTOMFIELDS.
            if(validationItemName == "CHECKLISTE" || validationItemName == "CUSTOMFIELDS") new CustomFields().ValidateCustomFieldResultsByKZA(fk_konzertSammelauftrag);
            var dt = GetValidations(fk_konzertSammelauftrag, modus, fk_wfAktionzuWfSchritt, fk_WfstatuszuWfSchritt, quickEntry, inspectionAssignment, finishInvoice);
            // Only validation rows whose ItemName equals validationItemName are run. If none
            // match, no results are added, but ret.Source is still added to DsDaten.
            foreach (DataRow dr in dt.Select("ItemName = '" + validationItemName + "'"))
            {
                
                var dataTmp = getDataAccessObject((string)dr["Validation"]).GetDaten(new string[] { string.IsNullOrEmpty(FK_Key) ? fk_konzertSammelauftrag.ToString() : FK_Key, ((int)modus).ToString(), Convert.ToString(dr["PK_KonZertWorkFlowValidation"]) });
                ret.addResult(dataTmp, dr, fk_konzertSammelauftrag);
            }
            addDsTable(ret.Source);
            return ret;
        }

        public DataTable GetValidations(Guid fk_konzertSammelauftrag, KontrollModusEnum modus, Guid fk_wfAktionzuWfSchritt, Guid fk_WfstatuszuWfSchritt, bool quickEntry=false, bool inspectionAssignment = false, bool finishInvoice = false)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(_KZAValidatinos);
            // Eight values in fixed order: the key, the modus as an integer, the web-app setting,
            // the quick entry, inspection assignment and finish invoice flags (each "1" or "0"),
            // then the two workflow keys.
            return da.GetDaten(new string[] { fk_konzertSammelauftrag.ToString(), ((int)modus).ToString(), IDataAccessLayerBase.ApplicationSettings.IsWebApp ? "1" : "0"
                                                                                , quickEntry ? "1" : "0", inspectionAssignment ? "1" : "0", finishInvoice ? "1" : "0"
                                                                                , fk_wfAktionzuWfSchritt.ToString(), fk_WfstatuszuWfSchritt.ToString() });
        }

		public Dictionary<string, string> GetDistinctErrorItemNames()
		{
			var names = new Dictionary<string, string>();

			if (KontrollValidationReturnTemp != null)
			{
				foreach (KontrollWorkflowError error in KontrollValidationReturnTemp)
				{
					// Keys are lower-cased, so section keys that differ only in case collapse into
					// one entry, and the Form of the first such error is kept.
					string SectionKey = error.Source.SectionKey.ToLowerInvariant();
					if (!names.ContainsKey(SectionKey))
						names.Add(SectionKey, error.Source.Form);
				}
			}

			return names;
		}

	    public void GetDaten(string[] param)
        {
            // The param array is not used; this only calls mergeMetadatenToDsDaten.
            mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            
        }

        public Tuple<string,string,string> GetValidationTextUsersAreEditingChecklist()
        {
            FillDaten("KonZertWorkFlowValidation_UsersAreEditingChecklistWeb", new string[] { }, BusinessBaseObject.SearchMethod.GetDaten);
            // Reads the first row only; if the fill returns no rows, indexing Rows[0] throws.
            DataRow editValidation = base.Daten.Tables["KonZertWorkFlowValidation_UsersAreEditingChecklistWeb"].Rows[0];
            string menueText = editValidation.FieldI<string>("MenueText");
            string menueBez = editValidation.FieldI<string>("MenueBezeichnung");
            string valiText = editValidation.FieldI<string>("ValidationText");
            // Item1 is MenueText, Item2 is MenueBezeichnung and Item3 is ValidationText, the order
            // in which AddUsersAreEditingOrderResult reads them.
            return Tuple.Create<string, string, string>(menueText, menueBez, valiText);
        }
	}
}
