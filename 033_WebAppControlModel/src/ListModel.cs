namespace WebApp.ControlModel
{
	using Midetec.Core.Data;
	using IBusinessLayerBase;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Runtime.Serialization;

	/// <summary>
	/// Databinded contol for selecting one item from a list
	/// </summary>
	[Serializable]
	public class ListModel : ListModelBase<ListListItem>
	{
		#region Members

		private string _valueMember;
		private string _displayMember;
		private string _cssClassMember;

		#endregion Members

		#region Properties

		/// <summary>
		/// Specifies the property to display in the list
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string ValueMember
		{
			get { return this._valueMember; }
			set { this.SetField(ref this._valueMember, value); }
		}

		/// <summary>
		/// Returns the value of items
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DisplayMember
		{
			get { return this._displayMember; }
			set { this.SetField(ref this._displayMember, value); }
		}

		/// <summary>
		/// Returns the CSS class name of items
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string CssClassMember
		{
			get { return this._cssClassMember; }
			set { this.SetField(ref this._cssClassMember, value); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Items come from the table cached under DataItemObjekt by doDataBind; with no cache entry
		/// the list is empty.
		/// </summary>
		public override IEnumerable<ListListItem> GetItems()
		{
			var objname = this.DataItemObjekt;
			if (String.IsNullOrEmpty(objname) || !MetaDataSource.ContainsKey(objname)) yield break;
			var dt = MetaDataSource[objname];
			// This writes the sort back onto the shared view when it has none, so later readers of
			// that view see it sorted by DisplayMember.
			if (String.IsNullOrEmpty(dt.DefaultView.Sort)) dt.DefaultView.Sort = this.DisplayMember;
			var flt = dt.DefaultView.RowFilter;
			// BindItemsToTable ignores the view's row filter and lists every current row.
			if (this.BindItemsToTable) flt = null;
			var srt = dt.DefaultView.Sort;
			if (String.IsNullOrEmpty(srt)) srt = this.DisplayMember;
			var qres = dt.Select(flt, srt, DataViewRowState.CurrentRows);
			for (int i = 0; i < qres.Length; i++)
				yield return this.CreateListListItem(qres[i]);
		}

		private ListListItem CreateListListItem(DataRow row)
		{
			// The CSS column may be missing; the value then falls back to null, while ValueMember
			// and DisplayMember must exist.
			return new ListListItem(row[this.ValueMember], row.Field<string>(this.DisplayMember), row.FieldI<string>(this.CssClassMember, (string)null));
		}

		/// <summary>
		/// Verarbeitung des Postbacks.
		/// </summary>
		/// <param name="daten">Dataset in das die vom Postback neu übermittelten Werte übernommen werden sollen.</param>
		protected override void doProcessPostback(DataSet daten)
		{
			// kann nicht per Databind zurückgeschrieben werden
		}

		protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
		{
			// Only DisplayMember is checked here, though CreateListListItem also reads
			// ValueMember.
			var dtItems = dsDaten.GetTable(this.DataItemObjekt, dsMetaDaten);
			if (dtItems != null && dtItems.CheckColumns(this.DisplayMember))
			{
				// The first table cached for a name is kept; later binds do not replace it.
				if (MetaDataSource.ContainsKey(DataItemObjekt) == false)
					MetaDataSource.Add(DataItemObjekt, dtItems);
			}
		}

		#endregion Methods // Methods

	} // end of class

	/// <summary>
	/// Short JSON member names k, v and css keep the item list small on the wire.
	/// </summary>
	[DataContract]
	public class ListListItem
	{
		public ListListItem(object key, string text, string css)
		{
			this.Key = key;
			this.Text = text;
			this.Css = css;
		}

		/// <summary>
		/// Schlüssel des Items
		/// </summary>
		[DataMember(Name = "k", EmitDefaultValue = true)]
		public object Key { get; set; }

		/// <summary>
		/// Anzuzeigender Text
		/// </summary>
		[DataMember(Name = "v", EmitDefaultValue = true)]
		public string Text { get; set; }

		/// <summary>
		/// Css-Class für das Item
		/// </summary>
		[DataMember(EmitDefaultValue = true, Name = "css")]
		public string Css { get; set; }
	}
} // end of namespace
