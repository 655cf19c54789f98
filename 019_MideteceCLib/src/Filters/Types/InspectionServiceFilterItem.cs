/*
 * Offers a choice of one or more inspection services, held as a Guid array, with up to three
 * dependent lists: certification statuses, inspection contract statuses and inspection kinds.
 * InitMetaData loads the services, narrows them by RestrictTo, ExcludeFrom and the free expression
 * InspectionServiceItemFilter, and then calls the refresh method of each list whose With flag is
 * set. Each refresh method removes its earlier table, reloads it and ties it to the current
 * service selection. GetParameters sends the service value first, then one named parameter for
 * each enabled list, taken from ValueKonZertStatus, ValueKontrollvertragStatus and
 * ValueKontrollArten.
 */
using System;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using Midetec.Core;

namespace Midetec.eCLib.Filters.Types
{
	/// <summary>
	/// eCS-Filteritem für cboDienstleistung
	/// </summary>
	[Filter("4CD64F10-806D-429B-BB74-67932F5F3269")]
	public class InspectionServiceFilterItem : FilterItemBase<Guid[]>
	{
		private const string STR_TableDienstleistungen = "hilDienstleistungen";
		private const string STR_TableKonZertStatus = "hilKonZertStatus";
		private const string STR_TableKontrollvertragStatus = "hilKontrollvertragStatus";
		private const string STR_TableKontrollArten = "hilISKontrollarten";

        /// <summary>
        /// This fixed key is sent as the KontrollArten parameter when no kind is selected, so that
        /// parameter always carries a value.
        /// </summary>
        public readonly Guid LeerKontrollArt = new(0, 0, 0, new byte[] { 0, 0, 0, 0, 0, 0, 0, 1 });

		public InspectionServiceFilterItem(FilterTemplateItem templateItem) : base(templateItem)
		{
		}

		public bool MandantenAbhaengig { get; set; }

		public bool IncludeMasterservice { get; set; }

		public Guid[] RestrictTo { get; set; }

		public Guid[] ExcludeFrom { get; set; }

		public bool NullAllowed { get; set; }

		public bool WithKonZertStatus { get; set; }

		public int? ValueKonZertStatus { get; set; }

		public bool WithKontrollvertragStatus { get; set; }

		public int? ValueKontrollvertragStatus { get; set; }

		public bool WithKontrollArt { get; set; }

		public Guid[] ValueKontrollArten { get; set; }

		public bool InspectionServiceMultiSelect { get; set; }

		public bool KontrollArtenFilterShowAllIfNull { get; set; }

		public bool KonZertStatusFilterShowAllIfNull { get; set; }

		public string InspectionServiceItemFilter { get; set; }

		public override void InitMetaData(FilterMetaData metaData)
		{
			base.InitMetaData(metaData);

			var objFilterData = new FilterData();

			// The three flags are passed straight to the data layer, which decides how they shape
			// the result.
			var dt = objFilterData.GetMetaDataDienstleistungen(NullAllowed, MandantenAbhaengig, IncludeMasterservice);
			dt.TableName = STR_TableDienstleistungen;
			
			if (RestrictTo != null)
			{
				var strwhere = String.Join(" or ", RestrictTo.Select(r => string.Format("PK_KonZertDienstleistung = '{0}'", r)).ToArray());
				dt = (FilterTableToTable(dt, strwhere));
				dt.TableName = STR_TableDienstleistungen;
			}

			if (ExcludeFrom != null)
			{
				// Each excluded key adds a "<> 'key'" clause joined by and, so a row survives only
				// if it matches none of them. For example, {x, y} gives "PK_KonZertDienstleistung
				// <> 'x'  and PK_KonZertDienstleistung  <> 'y' ".
				var strwhere = String.Join(" and ", ExcludeFrom.Select(r => string.Format("PK_KonZertDienstleistung  <> '{0}' ", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableDienstleistungen;
			}

			if (InspectionServiceItemFilter != null)
			{
				// The configured expression is applied verbatim after RestrictTo and ExcludeFrom,
				// so it can only narrow the list further.
				dt = FilterTableToTable(dt, InspectionServiceItemFilter);
				dt.TableName = STR_TableDienstleistungen;
			}

			AddMetaDataTable(dt);

			// Each dependent list is built only when it is enabled, and only after the service
			// table has been registered.
			if (WithKonZertStatus)
				RefreshMetaDataKonZertStatus(objFilterData);

			if (WithKontrollvertragStatus)
				RefreshMetaDataKontrollvertragStatus(objFilterData);

			if (WithKontrollArt)
				RefreshMetaDataKontrollArt(objFilterData);
		}

		public void RefreshMetaDataKontrollvertragStatus(FilterData objFilterData)
		{
            // Removes the table from an earlier call from the business object's data set, so the
            // method can be called again and register the rebuilt table under the same name. The
            // other two refresh methods do the same.
            if (DT_KontrollvertragStatus != null && this.MetaData.BusinessObject.DsDaten.Tables.Contains(DT_KontrollvertragStatus.TableName)) this.MetaData.BusinessObject.DsDaten.Tables.Remove(DT_KontrollvertragStatus.TableName);
            // A null argument is allowed, in which case a new FilterData is created.
            objFilterData ??= new FilterData();

			var dt = objFilterData.GetMetaDataVertragsstatusZuDienstleistungen();
			dt.TableName = STR_TableKontrollvertragStatus;

			if (RestrictTo != null)
			{
				var strwhere = String.Join(" or ", RestrictTo.Select(r => string.Format("FK_KonZertDienstleistung = '{0}'", r)).ToArray());
				dt = (FilterTableToTable(dt, strwhere));
				dt.TableName = STR_TableKontrollvertragStatus;
			}

			if (ExcludeFrom != null)
			{
				var strwhere = String.Join(" and ", ExcludeFrom.Select(r => string.Format("FK_KonZertDienstleistung <> '{0}' ", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableKontrollvertragStatus;
			}

			// Keeps only the contract statuses of the selected services. The restriction and
			// exclusion above apply the same service keys to FK_KonZertDienstleistung.
			if (Value != null && Value.Length > 0)
			{
				var strwhere = String.Join(" or ", Value.Select(r => string.Format("FK_KonZertDienstleistung = '{0}'", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableKontrollvertragStatus;
			}

			// Unlike the other two lists, this one has no show-all setting, so it stays empty
			// until a service is selected.
			if (Value == null || Value.Length == 0)
				dt.Clear();

			AddMetaDataTable(dt);
		}

		public void RefreshMetaDataKonZertStatus(FilterData objFilterData)
		{
            if (DT_KonZertStatus != null && this.MetaData.BusinessObject.DsDaten.Tables.Contains(DT_KonZertStatus.TableName)) this.MetaData.BusinessObject.DsDaten.Tables.Remove(DT_KonZertStatus.TableName);
            objFilterData ??= new FilterData();

			var dt = objFilterData.GetMetaDataKonZertStatusAlle(NullAllowed);
			dt.TableName = STR_TableKonZertStatus;

			if (RestrictTo != null)
			{
				var strwhere = String.Join(" or ", RestrictTo.Select(r => string.Format("FK_KonZertDienstleistung = '{0}'", r)).ToArray());
				dt = (FilterTableToTable(dt, strwhere));
				dt.TableName = STR_TableKonZertStatus;
			}

			if (ExcludeFrom != null)
			{
				var strwhere = String.Join(" and ", ExcludeFrom.Select(r => string.Format("FK_KonZertDienstleistung <> '{0}' ", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableKonZertStatus;
			}

			if (Value != null && Value.Length > 0)
			{
				var strwhere = String.Join(" or ", Value.Select(r => string.Format("FK_KonZertDienstleistung = '{0}'", r)).ToArray());
				dt = FilterTableToTable(dt, strwhere);
				dt.TableName = STR_TableKonZertStatus;
			}

			// KonZertStatusFilterShowAllIfNull keeps every remaining status visible while no
			// service is chosen. Otherwise the registered table has no rows.
			if (!KonZertStatusFilterShowAllIfNull && (Value == null || Value.Length == 0))
				dt.Clear();

			AddMetaDataTable(dt);
		}

		public void RefreshMetaDataKontrollArt(FilterData objFilterData)
		{
            if (DT_KontrollArten != null && this.MetaData.BusinessObject.DsDaten.Tables.Contains(DT_KontrollArten.TableName)) this.MetaData.BusinessObject.DsDaten.Tables.Remove(DT_KontrollArten.TableName);
            objFilterData ??= new FilterData();

			// The selected service keys are passed as one string with no separator, so two keys
			// give their two text forms back to back, and an empty selection gives an empty
			// string. RestrictTo and ExcludeFrom are not applied to this list.
			var dt = objFilterData.GetMetaDataKontrollArten(false, Value != null ? String.Join("", Value) : string.Empty);
			dt.TableName = STR_TableKontrollArten;

			// Without KontrollArtenFilterShowAllIfNull, the kinds list stays empty while no
			// service is selected.
			if (!KontrollArtenFilterShowAllIfNull && (Value == null || Value.Length == 0))
				dt.Clear();

			AddMetaDataTable(dt);
		}

		protected override string[] DerivedProperties
		{
			get
			{
				return new[] { "MandantenAbhaengig", "RestrictTo", "ExcludeFrom", "NullAllowed", "WithKonZertStatus", "WithKontrollvertragStatus", "WithKontrollArt", 
							   "KontrollArtenFilterShowAllIfNull", "KonZertStatusFilterShowAllIfNull", "InspectionServiceMultiSelect", "InspectionServiceItemFilter", "IncludeMasterservice" };
			}
		}

		protected override void LoadDataValues()
		{
			base.LoadDataValues();

			// MandantenAbhaengig and NullAllowed default to true, every other flag defaults to
			// false, and every value defaults to null.
			MandantenAbhaengig = GetValue("MandantenAbhaengig", true);
			IncludeMasterservice = GetValue("IncludeMasterservice", false);
			RestrictTo = GetValue<Guid[]>("RestrictTo", null);
			ExcludeFrom = GetValue<Guid[]>("ExcludeFrom", null);
			WithKonZertStatus = GetValue<bool>("WithKonZertStatus", false);
			WithKontrollvertragStatus = GetValue<bool>("WithKontrollvertragStatus", false);
			WithKontrollArt = GetValue<bool>("WithKontrollArt", false);
			NullAllowed = GetValue<bool>("NullAllowed", true);
			ValueKonZertStatus = GetValue<int?>("ValueKonZertStatus", null);
			ValueKontrollvertragStatus = GetValue<int?>("ValueKontrollvertragStatus", null);
			ValueKontrollArten = GetValue<Guid[]>("ValueKontrollArten", null);
			InspectionServiceItemFilter = GetValue<string>("InspectionServiceItemFilter", null);
			InspectionServiceMultiSelect = GetValue<bool>("InspectionServiceMultiSelect", false);
			KontrollArtenFilterShowAllIfNull = GetValue<bool>("KontrollArtenFilterShowAllIfNull", false);
			KonZertStatusFilterShowAllIfNull = GetValue<bool>("KonZertStatusFilterShowAllIfNull", false);
		}

		protected override void SaveDataValues()
		{
			base.SaveDataValues();

			SetValue("MandantenAbhaengig", MandantenAbhaengig);
			SetValue("IncludeMasterservice", IncludeMasterservice);
			SetValue("WithKonZertStatus", WithKonZertStatus);
			SetValue("WithKontrollvertragStatus", WithKontrollvertragStatus);
			SetValue("WithKontrollArt", WithKontrollArt);
			SetValue("RestrictTo", RestrictTo);
			SetValue("ExcludeFrom", ExcludeFrom);
			SetValue("NullAllowed", NullAllowed);
			SetValue("ValueKonZertStatus", ValueKonZertStatus);
			SetValue("ValueKontrollvertragStatus", ValueKontrollvertragStatus);
			SetValue("ValueKontrollArten", ValueKontrollArten);
			SetValue("InspectionServiceMultiSelect", InspectionServiceMultiSelect);
			SetValue("InspectionServiceItemFilter", InspectionServiceItemFilter);
			SetValue("KontrollArtenFilterShowAllIfNull", KontrollArtenFilterShowAllIfNull);
			SetValue("KonZertStatusFilterShowAllIfNull", KonZertStatusFilterShowAllIfNull);
		}

		[Browsable(false)]
		public DataTable DT_Dienstleistungen
		{
			get
			{
				return GetMetaDataTable(STR_TableDienstleistungen);
			}
		}

		[Browsable(false)]
		public DataTable DT_KonZertStatus
		{
			get
			{
				return GetMetaDataTable(STR_TableKonZertStatus);
			}
		}

		[Browsable(false)]
		public DataTable DT_KontrollArten
		{
			get
			{
				return GetMetaDataTable(STR_TableKontrollArten);
			}
		}

		[Browsable(false)]
		public DataTable DT_KontrollvertragStatus
		{
			get
			{
				return GetMetaDataTable(STR_TableKontrollvertragStatus);
			}
		}

		public override FilterParameter[] GetParameters()
		{
			var parameters = new List<FilterParameter>();
			// The service value comes first and is unnamed. It is null when HasValue reports no
			// selection.
			parameters.Add(new FilterParameter(!HasValue() ? null : GetParamValue()));

			// Named parameters follow in a fixed order, each only when its list is enabled, so
			// there are between zero and three of them after the service value.
			if (WithKonZertStatus)
				parameters.Add(new FilterParameter("KonZertStatus", ValueKonZertStatus));

			if (WithKontrollvertragStatus)
				parameters.Add(new FilterParameter("KontrollvertragStatus", ValueKontrollvertragStatus));

			if (WithKontrollArt)
			{
                var auswahlStr = new List<string>();

				if (ValueKontrollArten != null)
					foreach (var k in ValueKontrollArten)
						auswahlStr.Add(k.ToType<string>());

				// Selected kinds are pipe-joined, so {k1, k2} gives "k1|k2". An empty or null
				// selection sends LeerKontrollArt instead.
				parameters.Add(new FilterParameter("KontrollArten", auswahlStr.Count > 0 ? string.Join("|", auswahlStr) : LeerKontrollArt.ToString()));
			}

			return parameters.ToArray();
		}
	}
}
