/*
 * Loads and saves per-language description texts, keeping one DataTable per form/item pair under
 * the name "form_item". GetDaten fetches a pair only once, recording it in the loaded map, then
 * filters that table to the selected language and adds a row when that language has none. Update
 * writes back every table recorded in loaded inside one transaction. Subclasses call GetDaten for
 * their own description texts and reuse BuildTableName for their own tables.
 */
namespace Midetec.eCLib.Samples {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;
	using Midetec.Core.Data;
	using System.Diagnostics;

	/// <summary>
	/// dataaccessobject SampleDescription für TD_SampleDescription
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 06.12.2013
	/// </remarks>
	public class SampleDescription : eCDataLib, IDataLib {
		/// <summary>
		/// dataaccessobject SampleDescription für TD_SampleDescription
		/// </summary>
		public const string _SampleDescription = "SampleDescription";

		#region private static fields

		private static DataSet _dsMeta;

		#endregion


		#region abstract methods overriden

		/// <summary>
		/// DataSet used for communication with informix database; defined for caching with static!
		/// </summary>
		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
		/// <summary>
		/// Loads meta data used for communication with database; defined overriden for caching with static!
		/// </summary>
		/// <remarks>
		/// Meta data may be put in Singleton. Caching for performance increase. 
		/// </remarks>
		public override void GetMetaDaten() {
			DataSet newDs = this.DsMeta = new DataSet();

			// Language list kept in the statically cached metadata set, shared by all instances.
			newDs.Tables.Add(GetAlleSprachen("Sprache", false));
		}

		#endregion

		public System.Data.DataTable DtSampleDescription { get { return DsDaten.Tables[_SampleDescription]; } }



		void IDataLib.GetDaten(string[] param) {
		}

		public void GetDaten(string form, string item, string spracheSel) {
			bool loadData = false;
			string tableName = BuildTableName(form, item);
			var table = DsDaten.Tables[tableName];
			// Loads if the table is absent or the form was never recorded; otherwise only if this
			// item is not yet listed for the form.
			if((table==null) || !loaded.ContainsKey(form)) {
				loadData = true;
			}
			else {
				loadData = !loaded[form].Contains(item);
			}

			if(loadData) {
				// The query is made under the SampleDescription name with form and item as
				// parameters, but the result is stored under the form_item table name.
				table = addDsTable(_SampleDescription, tableName, true, true, form, item);
				if(!loaded.ContainsKey(form)) {
					loaded.Add(form, new List<string>());
				}
				loaded[form].Add(item);
			}

			// The filter stays on the table's DefaultView after the call, so callers see only the
			// selected language.
			table.DefaultView.RowFilter = String.Format("SpracheSel = '{0}'", spracheSel);
			// If no row exists for the language, one is added, copying the text of the first
			// Standard row. For example, with only a German standard row, selecting another
			// language adds a copy of the German text with Standard false; with no standard row,
			// the fixed text is used and the new row becomes the standard.
			if(table.DefaultView.Count == 0) {
				DataRow[] drStandard = table.Select("Standard = 1");
				string standardText = "Hier könnte Ihre Werbung stehen";
				if(drStandard.Length > 0) {
					standardText = (string)drStandard[0][_SampleDescription];
				}
				var d = new Dictionary<string, object>() {
					{ "PK_SampleDescription", GuidEx.NewCombGuid() },
					{ "Form", form },
					{ "Item", item },
					{ _SampleDescription, standardText },
					{ "SpracheSel", spracheSel },
					{ "Standard", drStandard.Length == 0 },
				};
				table.AddRow(d);

			}
		}

		/// <summary>
		/// Per instance, unlike the static metadata, and the only record Update uses to find tables
		/// to save.
		/// </summary>
		private Dictionary<string, List<string>> loaded = new Dictionary<string, List<string>>();

		/// <summary>
		/// For example, "KoDialogSample" and "Dialog" give "KoDialogSample_Dialog".
		/// </summary>
		public string BuildTableName(string form, string item) {
			return String.Format("{0}_{1}", form, item);
		}

		public void Update() {
			var dao = getDataAccessObject(_SampleDescription, true);
			try {
				BeginnTran();

				foreach(string form in loaded.Keys) {
					foreach(string item in loaded[form]) {
						// Built with the same format as BuildTableName; both must stay in step or
						// tables are not found.
						string tableName = String.Format("{0}_{1}", form, item);
						var table = DsDaten.Tables[tableName];
						if(table == null)
							Debug.Fail("Table should be loaded but is not");
						else
							dao.Update(table);
					}
				}

				CommitTran();
			} catch {
				RollBackTran();
				throw;
			}
		}
	}
}
