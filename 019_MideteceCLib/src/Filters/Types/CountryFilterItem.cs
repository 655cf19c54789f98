/*
 * Offers a choice of countries, held as an array of ISO codes, and optionally a dependent list of
 * states. InitMetaData loads the countries and narrows them by RestrictTo and ExcludeFrom. When
 * WithStatesFilter is set, it also builds the state table through RefreshMetaDataState, which
 * applies the same narrowing on FK_ISOCode and then keeps only the states of the selected
 * countries. The selected states are kept in States, stored with the other settings, and sent by
 * GetParameters as a second, named parameter after the country value.
 */
using Midetec.Core;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace Midetec.eCLib.Filters.Types
{
	/// <summary>
	/// eCS-Filteritem für cboKonZertISO
	/// </summary>
	[Filter("87C45BAB-94C4-4BAC-86C2-CC322A3555D6")]
	public class CountryFilterItem : FilterItemBase<string[]>
	{
		private const string STR_TableCountry = "hilCountry";
		private const string STR_TableState = "hilState";

		public CountryFilterItem(FilterTemplateItem templateItem) : base(templateItem)
		{
		}

		public string[] RestrictTo { get; set; }

		public string[] ExcludeFrom { get; set; }

		public bool NullAllowed { get; set; }

		public bool SingleSelect { get; set; }
		public bool WithStatesFilter { get; set; }

		public bool StatesFilterShowAllIfNull { get; set; }

		public string[] States { get; set; }

		public override void InitMetaData(FilterMetaData metaData)
		{
			base.InitMetaData(metaData);

			var objFilterData = new FilterData();
			var dt = objFilterData.GetMetaDataCountry(NullAllowed);
			dt.TableName = STR_TableCountry;

			if (RestrictTo != null)
			{
				// RestrictTo keeps any listed code. For example, {"DE","AT"} gives "ISOCode = 'DE'
				// or ISOCode = 'AT'".
				var strwhere = String.Join(" or ", RestrictTo.Select(r => string.Format("ISOCode = '{0}'", r)).ToArray());
				dt = (FilterTableToTable(dt, strwhere));
				dt.TableName = STR_TableCountry;
			}

			if (ExcludeFrom != null)
			{
				// Each excluded code gets its own single-item not in clause, joined by and. For
				// example, {"CH"} gives "ISOCode not in ( 'CH' )".
				var strwhere = String.Join(" and ", ExcludeFrom.Select(r => string.Format("ISOCode not in ( '{0}' )", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableCountry;
			}

			AddMetaDataTable(dt);

			if (WithStatesFilter)
				RefreshMetaDataState(objFilterData);
		}

		public void RefreshMetaDataState(FilterData objFilterData)
		{
            // Removes the state table added by an earlier call from the business object's data
            // set. This lets the method run again and add a freshly built table under the same
            // name.
            if (DT_State != null && this.MetaData.BusinessObject.DsDaten.Tables.Contains(DT_State.TableName)) this.MetaData.BusinessObject.DsDaten.Tables.Remove(DT_State.TableName);
            // Callers may pass null, in which case a new FilterData is created.
            objFilterData ??= new FilterData();

			var dt = objFilterData.GetMetaDataState(NullAllowed);
			dt.TableName = STR_TableState;

			if (RestrictTo != null)
			{
				var strwhere = String.Join(" or ", RestrictTo.Select(r => string.Format("FK_ISOCode = '{0}'", r)).ToArray());
				dt = (FilterTableToTable(dt, strwhere));
				dt.TableName = STR_TableState;
			}

			if (ExcludeFrom != null)
			{
				var strwhere = String.Join(" and ", ExcludeFrom.Select(r => string.Format("FK_ISOCode not in ( '{0}' )", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableState;
			}

			// Narrows the states to the selected countries, so the list follows the country value.
			if (Value != null)
			{
				var strwhere = String.Join(" or ", Value.Select(r => string.Format("FK_ISOCode = '{0}'", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableState;
			}

			// With no country chosen, the table stays registered but has no rows, unless
			// StatesFilterShowAllIfNull asks to show every remaining state.
			if (!StatesFilterShowAllIfNull && (Value == null || Value.Length ==0))
				dt.Clear();

			AddMetaDataTable(dt);
		}

		protected override string[] DerivedProperties
		{
			get
			{
				return new[] { "RestrictTo", "ExcludeFrom", "NullAllowed", "SingleSelect", "WithStatesFilter", "StatesFilterShowAllIfNull" };
			}
		}

		protected override void LoadDataValues()
		{
			base.LoadDataValues();

			RestrictTo = GetValue<string[]>("RestrictTo", null);
			ExcludeFrom = GetValue<string[]>("ExcludeFrom", null);
			NullAllowed = GetValue("NullAllowed", true);
			SingleSelect = GetValue("SingleSelect", true);
			WithStatesFilter = GetValue("WithStatesFilter", false);
			StatesFilterShowAllIfNull = GetValue("StatesFilterShowAllIfNull", false);
			States = GetValue<string[]>("States", null);
		}

		protected override void SaveDataValues()
		{
			base.SaveDataValues();

			SetValue("RestrictTo", RestrictTo);
			SetValue("ExcludeFrom", ExcludeFrom);
			SetValue("NullAllowed", NullAllowed);
			SetValue("SingleSelect", SingleSelect);
			SetValue("WithStatesFilter", WithStatesFilter);
			SetValue("StatesFilterShowAllIfNull", StatesFilterShowAllIfNull);
			SetValue("States", States);
		}

		[Browsable(false)]
		public DataTable DT_Country
		{
			get
			{
				return GetMetaDataTable(STR_TableCountry);
			}
		}


		[Browsable(false)]
		public DataTable DT_State
		{
			get
			{
				return GetMetaDataTable(STR_TableState);
			}
		}

		public override FilterParameter[] GetParameters()
		{
			var auswahlStr = new List<string>();
			var parameters = new List<FilterParameter>();
			parameters.Add(new FilterParameter(!HasValue() ? null : GetParamValue()));

			if (States != null)
			{
				foreach (var k in States)
					auswahlStr.Add(k.ToType<string>());

				// The State parameter is added only when States is not null. For example,
				// {"BY","NW"} is sent as "BY|NW", and an empty array is sent as null.
				parameters.Add(new FilterParameter("State", auswahlStr.Count > 0 ? string.Join("|", auswahlStr) : null));
			}

			return parameters.ToArray();
		}
    }
}
