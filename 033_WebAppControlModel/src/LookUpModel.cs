namespace WebApp.ControlModel
{
    using Midetec.Core;
    using Midetec.Core.Data;
    using IBusinessLayerBase;
    using System;
    using System.ComponentModel;
    using System.Data;
    using Newtonsoft.Json.Linq;

	/// <summary>
	/// Databinded lookup model
	/// </summary>
	[Serializable]
	public class LookUpModel : ControlModelBase
	{
		#region Members

		private string _textAttribute;
		private bool _allowDelete = true;

		#endregion Members

		#region Properties

		/// <summary>
		/// returns the sring that shall be displayed
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string TextAttribute
		{
			get
			{
				return this._textAttribute;
			}
			set
			{
				this.SetField(ref this._textAttribute, value);
			}
		}

		/// <summary>
		/// Flag that indicates whether the item may be deleted
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Category("DataBinding")]
		public bool AllowDelete
		{
			get
			{
				// Deletion is only allowed while the set flag, the enabled state and the
				// localisation permission are all true.
				return this._allowDelete && this.LocEnabled && this.LocAllowDelete;
			}
			set
			{
				this._allowDelete = value;
			}
		}

		/// <summary>
		/// Flag that indicates whether the item may be deleted by localisation
		/// </summary>
		public bool LocAllowDelete
		{
			get
			{
				return this._locAllowDelete;
			}
			private set
			{
				this._locAllowDelete = value;
			}
		}

        public string DeleteToolTip { get; set; }

        private bool _locAllowDelete = true;

		private string _textValue;

		/// <summary>
		/// returns the sring that shall be displayed
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TextValue
		{
			get
			{
				return this._textValue;
			}
			set
			{
				this.SetField(ref this._textValue, value);
			}
		}

		#endregion Properties // Properties

		#region Methods

		/// <summary>
		/// Verarbeitung des Postbacks.
		/// </summary>
		protected override void doProcessPostback(DataSet daten)
		{
            if (WebControl.PostData == null) return;
            this.Value = WebControl.PostData.getValue();
			var dt = daten.GetTable(this.DataObjekt);
			// DBNull is the default, so a null or a JSON null from the client clears the column.
			object pvValue = DBNull.Value;
			if (dt != null && dt.CheckColumns(this.DataAttribute))
			{
				if (value.IsNotNull())
					if (value.GetType() != typeof(JValue) || ((JValue)value).Value != null)
						pvValue = value;
				if (BindToTable)
					// for not requesting data for each key stroke
					{
						// These are value compares, also across types (a Guid key posted as
						// text), so a value equal to the stored one is not written again.
						if (!isSameValue(dt.Rows[this.getPosition(dt)][this.DataAttribute], pvValue))
							dt.Rows[this.getPosition(dt)][this.DataAttribute] = pvValue; 
					}
					else if (!isSameValue(dt.DefaultView[this.getPosition(dt)][this.DataAttribute], pvValue))
							dt.DefaultView[this.getPosition(dt)][this.DataAttribute] = pvValue;
			}
			// übertragen des Textes wenn nicht zuvor der Primärschlüssel ungültig ist.
			object pvExtended =  WebControl.PostData.getExtendedValue();
			// The text is taken only when the key came out empty, so free text stands in for a
			// missing key.
			if (pvExtended != null && pvValue == DBNull.Value)
			{
				this.TextValue = pvExtended.ToString();
				if (dt != null && dt.CheckColumns(this.TextAttribute))
				{
					pvValue = DBNull.Value;
					if (pvExtended.IsNotNull())
						if (pvExtended.GetType() != typeof(JValue) || ((JValue)pvExtended).Value != null)
							pvValue = pvExtended;
					if (BindToTable)
						// for not requesting data for each key stroke
						{
							if(!isSameValue(dt.Rows[this.getPosition(dt)][this.TextAttribute], pvValue))
								dt.Rows[this.getPosition(dt)][this.TextAttribute] = pvValue;
						}
						else if (!isSameValue(dt.DefaultView[this.getPosition(dt)][this.TextAttribute], pvValue))
								dt.DefaultView[this.getPosition(dt)][this.TextAttribute] = pvValue;
				}
			}
		}

        protected override void doLocSecBind(ILocObject locObj, ILocObjectStore locObjects, string objectName, string modus)
        {
            base.doLocSecBind(locObj, locObjects, objectName, modus);
            ILocAttribute la = null;
            string neededSec = null;
            // The permission key is LocSecDoneAttribute plus "_Del", or else the control ID minus
            // its first three characters plus "_Del", e.g. "lkpCustomer" gives "Customer_Del".
            if (!string.IsNullOrEmpty(LocSecDoneAttribute)) neededSec = LocSecDoneAttribute + "_Del";
            else if (!String.IsNullOrEmpty(WebControl.ID))
            {
                var id = WebControl.ID;
                if (id.Length > 3) id = id.Substring(3);
                neededSec = id + "_Del";
            }
            if (!string.IsNullOrEmpty(neededSec)) la = locObj.TryGet(neededSec);
            // With no matching localisation entry, the earlier delete permission and tooltip stay
            // as they were.
            if (la != null) { _locAllowDelete = la.Visible && la.Enabled; DeleteToolTip = la.Text; }
        }

		protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
		{
			// Without a data table and a key column nothing is bound, and TextValue keeps its last
			// value.
			if (daten == null || String.IsNullOrEmpty(DataObjekt) || String.IsNullOrEmpty(DataAttribute)) return;
			if (!daten.Tables.Contains(this.DataObjekt)) return;
			var dt = daten.Tables[this.DataObjekt];
			if (!dt.Columns.Contains(this.DataAttribute))
				return;
			this.doValueDatabind(daten);
			var dtText = daten.GetTable(this.DataObjekt);
			if (dtText != null && dtText.CheckColumns(this.TextAttribute))
			{
				if (BindToTable)
					this.TextValue = dtText.FieldWithCheck<string>(this.TextAttribute, this.getPosition(dtText));
				else
					this.TextValue = dtText.DefaultView.FieldWithCheck<string>(this.TextAttribute, this.getPosition(dtText));
			}
		}

		#endregion Methods // Methods
	} // end of class
} // end of namespace
