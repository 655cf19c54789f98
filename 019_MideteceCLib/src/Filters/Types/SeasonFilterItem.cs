/*
 * Offers a season choice, held as an optional Guid, and can add a current-season entry whose key
 * AktuelleSaison is resolved only when the parameters are built. InitMetaData loads and narrows
 * the seasons and appends that entry. LoadDataValues fills an empty value from the defaults in a
 * fixed order, and GetParameters replaces the marker with the user's current season key.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace Midetec.eCLib.Filters.Types
{
	/// <summary>
	/// eCS-Filteritem für cboKonZertSaison
	/// </summary>
	[Filter("23CCA080-A0BF-4108-B22C-2EEF41678DD6")]
	public class SeasonFilterItem : FilterItemBase<Guid?>
	{
		private const string STR_TableSeason = "hilKonZertSaison";

        /// <summary>
        /// Marker key for the extra current-season row. GetParameters swaps it for
        /// User.FK_KonzertSaisonGuid.
        /// </summary>
        public readonly Guid AktuelleSaison = new(0, 0, 0, new byte[] { 0, 0, 0, 0, 0, 0, 0, 1 });

		public SeasonFilterItem(FilterTemplateItem templateItem) : base(templateItem)
		{
		}

		public Guid[] RestrictTo { get; set; }

		public bool InitWithDefaultFkSaison { get; set; }

		//Feature 4687 / Beschluss einzeltermin/konzertkarte iconbasiert
		public bool WithUseDefaultFkSaison { get; set; }

		public bool InitWithUseDefaultFkSaison { get; set; }

		public bool NullAllowed { get; set; }

		public override void InitMetaData(FilterMetaData metaData)
		{
			base.InitMetaData(metaData);

			var objFilterData = new FilterData();
			var dt = objFilterData.GetMetaDataSaisonen(true);
			dt.TableName = STR_TableSeason;

			if (RestrictTo != null)
			{
				var strwhere = String.Join(" or ", RestrictTo.Select(r => string.Format("PK_KonZertSaison = '{0}'", r)).ToArray());
				dt = (FilterTableToTable(dt, strwhere));
				dt.TableName = STR_TableSeason;
			}

			//Feature 4687 / Beschluss einzeltermin/konzertkarte iconbasiert
			if (WithUseDefaultFkSaison)
			{
				// The row is appended after the RestrictTo filter, so the restriction cannot
				// remove it.
				DataRow dr = dt.NewRow();
				dr["PK_KonZertSaison"] = AktuelleSaison;
				dr["Bezeichnung"] = objFilterData.AttributBez("FilterSystem", "FilterSystemCurrentSeason", "[Current Season]");
				dt.Rows.Add(dr);
			}
			
			AddMetaDataTable(dt);
		}

		protected override string[] DerivedProperties
		{
			get
			{
				return new[] { "RestrictTo", "InitWithDefaultFkSaison", "NullAllowed", "WithUseDefaultFkSaison", "InitWithUseDefaultFkSaison" };
			}
		}

		protected override void LoadDataValues()
		{
			base.LoadDataValues();

			NullAllowed = GetValue("NullAllowed", true);
			RestrictTo = GetValue<Guid[]>("RestrictTo", null);
			InitWithDefaultFkSaison = GetValue("InitWithDefaultFkSaison", false);
			//Feature 4687 / Beschluss einzeltermin/konzertkarte iconbasiert
			WithUseDefaultFkSaison = GetValue<bool>("WithUseDefaultFkSaison", false);
			InitWithUseDefaultFkSaison = GetValue<bool>("InitWithUseDefaultFkSaison", true); // eben, weil IconBasierte ist der DEFAULT!

			//Feature 4687 / Beschluss einzeltermin/konzertkarte iconbasiert
			if (!IsInClientPropertyConfigMode)
			{
				// The order of these steps matters. The default season taken from DT_Seasons (the
				// table built in InitMetaData) takes precedence, and the second step also replaces
				// Guid.Empty when null is not allowed. The marker is set only if both earlier
				// steps left Value null.
				if (Value == null && InitWithDefaultFkSaison)
				{
					var objFilterData = new FilterData();
					Value = objFilterData.GetMetaDataDefaultSaison(DT_Seasons);
				}

				if ((Value == null || Value == Guid.Empty) && !NullAllowed)
				{
					var objFilterData = new FilterData();
					Value = objFilterData.GetMetaDataDefaultSaison(DT_Seasons);
				}

				if (Value == null && WithUseDefaultFkSaison && InitWithUseDefaultFkSaison)
				{
					Value = AktuelleSaison;
				}
			}
		}

		protected override void SaveDataValues()
		{
			base.SaveDataValues();
			SetValue("NullAllowed", NullAllowed);
			SetValue("RestrictTo", RestrictTo);
			SetValue("InitWithDefaultFkSaison", InitWithDefaultFkSaison);

			//Feature 4687 / Beschluss einzeltermin/konzertkarte iconbasiert
			SetValue("WithUseDefaultFkSaison", WithUseDefaultFkSaison);
			SetValue("InitWithUseDefaultFkSaison", InitWithUseDefaultFkSaison);
		}

		[Browsable(false)]
		public DataTable DT_Seasons
		{
			get
			{
				return GetMetaDataTable(STR_TableSeason);
			}
		}

		public override FilterParameter[] GetParameters()
		{
			var parameters = new List<FilterParameter>();

			// The marker is resolved only while WithUseDefaultFkSaison is on. Otherwise Value,
			// which may be null, is sent unchanged.
			if (Value.HasValue && Value.Value == AktuelleSaison && WithUseDefaultFkSaison)
				parameters.Add(new FilterParameter(User.FK_KonzertSaisonGuid));
			else
				parameters.Add(new FilterParameter(Value));

			return parameters.ToArray();
		}
	}
}
