namespace WebApp.ControlModel
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using WebApp.ControlModel.Interfaces;
	using Midetec.Core;
	using Midetec.Core.Data;

	/// <summary>
	/// Databinded Date- und Timepickermodel
	/// </summary>
	[Serializable]
	public class DateTimeModel : ControlModelBase
	{
		private DatePickerMode _dateTimeMode;
		private string timeAttribute;

		protected object timeValue;

		/// <summary>
		/// New pickers start in date-only mode; setting the mode through the property also runs the
		/// auto-request rule below.
		/// </summary>
		public DateTimeModel() => this.DateTimeModus = DatePickerMode.Date;

		[DefaultValue(DatePickerMode.Date)]
		public DatePickerMode DateTimeModus
		{
			get { return this._dateTimeMode; }
			set
			{
				this._dateTimeMode = value;
				// bei datetime: auto post delayed einschalten
				if (this._dateTimeMode.HasFlag(DatePickerMode.Time)) this.AutoRequestDelayed = true;
			}
		}

		/// <summary>
		/// Gibt oder legt die Spalte für die Uhrzeit in einem DataSet fest.
		/// </summary>
		[DefaultValue((string)null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string TimeAttribute
		{
			get { return this.timeAttribute; }
			set { this.SetField(ref this.timeAttribute, value); }
		}

		/// <summary>
		/// zeit des datetimepickers
		/// </summary>
		/// <value>The time value.</value>
		[DefaultValue((string)null)]
		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object TimeValue
		{
			get { return this.timeValue; }
			set { this.SetField(ref this.timeValue, value); }
		}

		/// <summary>
		/// Datum des datetimepickers
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime? Date
		{
			get
			{
				object val = this.Value;
				if (val == null || val == DBNull.Value)
					return null;
				else
				{
					var result = Convert.ToDateTime(val);
					// DateTime.MinValue counts as no date, so a stored MinValue reads back as null
					// rather than 0001-01-01.
					return result == DateTime.MinValue ? (DateTime?)null : result;
				}
			}
			set
			{
				// Null and DateTime.MinValue are both stored as null, which keeps Value free of
				// the MinValue placeholder.
				if (!value.HasValue || value == DateTime.MinValue)
				{
					this.Value = null;
					return;
				}

				this.Value = value;
			}
		}

		/// <summary>
		/// Zeit des datetimepickers
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime? Time
		{
			get
			{
				object val = this.TimeValue;
				if (val == null || val == DBNull.Value)
					return null;
				else
				{
					var result = Convert.ToDateTime(val);
					return result == DateTime.MinValue ? (DateTime?)null : result;
				}
			}
			set
			{
				if (!value.HasValue || value == DateTime.MinValue)
				{
					this.TimeValue = null;
					return;
				}

				// The whole DateTime is kept here; only its TimeOfDay is used when the parts are
				// combined.
				this.TimeValue = value;
			}
		}

		/// <summary>
		/// Datum und Zeit des datetimepickers
		/// </summary>
		public DateTime? DateAndTime
		{
			get
			{
				DateTime pvDateTime = DateTime.MinValue;
				DateTime? pvDate = this.Date;
				DateTime? pvTime = this.Time;
				if (pvDate.HasValue) pvDateTime = pvDate.Value.Date;
				// With a time but no date there is no combined value, so null is returned.
				if (!pvDate.HasValue) return null;
				if (pvTime.HasValue) pvDateTime = pvDateTime.Add(pvTime.Value.TimeOfDay);
				// invalid
				if (pvDateTime == DateTime.MinValue) return null;
				// Date 2024-03-05 and time 1900-01-01 14:30 combine to 2024-03-05 14:30.
				return pvDateTime;
			}
			set
			{
				if (!value.HasValue)
				{
					this.Date = null;
					this.Time = null;
					return;
				}

				// The date part is stripped to midnight, while the full value goes to Time, whose
				// getter keeps its time of day.
				this.Date = value.Value.Date;
				this.Time = value;
			}
		}


		/// <summary>
		/// Verarbeitung des Postbacks.
		/// </summary>
		/// <param name="dsDaten">Dataset in das die vom Postback neu übermittelten Werte übernommen werden sollen.</param>
		protected override void doProcessPostback(DataSet dsDaten)
		{
			if (this.WebControl.PostData == null) return;
			// Value and TimeValue must be set before dsDaten is touched, because Date and Time
			// below read them.
			this.Value = this.WebControl.PostData.getValue();
			this.TimeValue = this.WebControl.PostData.getExtendedValue();
			DataTable dt = dsDaten.GetTable(this.DataObjekt);
			if (dt != null)
			{
				object pvDate = this.Date.HasValue ? (object)this.Date.Value : DBNull.Value;
				// aktivieren des Zeit trackings!	
				object pvTime = this.Time.HasValue ? (object)this.Time.Value : DBNull.Value;
				// Only an exact DateTime mode writes the combined value to both columns; other
				// flag mixes write date and time apart.
				if (this.DateTimeModus == DatePickerMode.DateTime)
				{
					DateTime? pvDateAndTime = this.DateAndTime;
					if (pvDateAndTime.HasValue) pvDate = pvTime = pvDateAndTime.Value;
				}
				if (this.DateTimeModus.HasFlag(DatePickerMode.Date))
				{
					if (string.IsNullOrEmpty(this.DataAttribute) == false && dt.Columns.Contains(this.DataAttribute))
					{
						// set value
						if (BindToTable)
							dt.Rows[this.getPosition(dt)].SetFieldI(this.DataAttribute, pvDate);
						else
							dt.DefaultView[this.getPosition(dt)].SetFieldI(this.DataAttribute, pvDate);
					}
				}

				// A time column equal to DataAttribute is skipped, so a shared column keeps the
				// date-only value just written.
				if (this.DateTimeModus.HasFlag(DatePickerMode.Time) &&
					 string.IsNullOrEmpty(this.TimeAttribute) == false &&
					 this.TimeAttribute != this.DataAttribute &&
					 dt.Columns.Contains(this.TimeAttribute))
				{
					// set value
					if (BindToTable)
						dt.Rows[this.getPosition(dt)].SetFieldI(this.TimeAttribute, pvTime);
					else
						dt.DefaultView[this.getPosition(dt)].SetFieldI(this.TimeAttribute, pvTime);
				}
			}
		}

		/// <summary>
		/// Verarbeitung der Werte zur Verwendung auf der grafischen Oberfläche.
		/// </summary>
		/// <param name="daten">Dataset aus dem die Werte zur Anzeige gewonnen werden sollen.</param>
		protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
		{
			if (daten != null && !String.IsNullOrEmpty(this.DataObjekt))
			{
				if (!String.IsNullOrEmpty(this.DataAttribute) || !String.IsNullOrEmpty(this.TimeAttribute))
				{

					var dt = daten.Tables[this.DataObjekt];
					if (dt != null)
					{
						this.DataSource = dt;

						// Position is checked against DefaultView.Count even when BindToTable
						// reads dt.Rows by the same index.
						int pos = this.getPosition(dt);
						if (pos >= 0 && pos < dt.DefaultView.Count)
						{
							if (this.DateTimeModus.HasFlag(DatePickerMode.Date) &&
								  !String.IsNullOrEmpty(this.DataAttribute) &&
								  dt.Columns.Contains(this.DataAttribute))
							{
								if (BindToTable)
									this.Value = dt.Rows[this.getPosition(dt)][this.DataAttribute];
								else
									this.Value = dt.DefaultView[this.getPosition(dt)][this.DataAttribute];
							}
							if (this.DateTimeModus.HasFlag(DatePickerMode.Time))
							{
								var timeAttrib = this.TimeAttribute;
								// With no TimeAttribute the time is read from the date column, so
								// one DateTime column can feed both parts.
								if (String.IsNullOrEmpty(timeAttrib)) timeAttrib = this.DataAttribute;

								if (!String.IsNullOrEmpty(timeAttrib) && dt.Columns.Contains(timeAttrib))
								{
									if (BindToTable)
										this.TimeValue = dt.Rows[this.getPosition(dt)][timeAttrib];
									else
										this.TimeValue = dt.DefaultView[this.getPosition(dt)][timeAttrib];
								}
							}
						}
					}
				}
			}
		}
	} // end of class
} // end of namespace
