/*
 * Plain data holders for deadline management templates. A container keeps a list of template
 * items, each bundling a template row, its text rows and a set of Guids. A separate apply info
 * type copies key values out of a DataRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Midetec.eCLib
{
	public class FristenManagementTemplateData
	{
		public FristenManagementTemplateData()
		{
			Items = new List<FristenManagementTemplateItem>();
		}

		/// <summary>
		/// Created in the constructor and only privately settable, so callers add to this list
		/// rather than replace it.
		/// </summary>
		public List<FristenManagementTemplateItem> Items { get; private set; }
	}

	public class FristenManagementTemplateApplyInfo
	{
		public Guid PK_FristenManagement { get; set; }
		public string FK_KZA { get; set; }
		public string FK_KonzertSaison { get; set; }
		public string FK_Person { get; set; }

		/// <summary>
		/// PK_Fristenmanagement is optional: a row whose table lacks that column gets Guid.Empty. A
		/// DBNull FK_KonzertSammelauftrag becomes a null FK_KZA, whereas DBNull in FK_KonzertSaison
		/// or FK_Person turns into an empty string through ToString.
		/// </summary>
		public static FristenManagementTemplateApplyInfo FromRow(DataRow row)
		{
			return new FristenManagementTemplateApplyInfo
			       	{
			       		PK_FristenManagement = row.Table.Columns.Contains("PK_Fristenmanagement") ? (Guid)row["PK_Fristenmanagement"] : Guid.Empty,
			       		FK_KZA = row.IsNull("FK_KonzertSammelauftrag") ? null : row["FK_KonzertSammelauftrag"].ToString(),
						FK_KonzertSaison = row["FK_KonzertSaison"].ToString(),
						FK_Person = row["FK_Person"].ToString()
			       	};
		}
	}

	public class FristenManagementTemplateItem
	{
		public System.Data.DataRow TemplateRow { get; set; }
		public System.Data.DataRow[] TemplateTextRows { get; set; }
		public Guid[] TemplateKdls { get; set; }
		public Guid PkFristenmanagementTemplate { get; set; }
	}
}
