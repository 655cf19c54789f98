/*
 * Builds a tree of data models behind web controls, where each node is both a list of child nodes
 * and a node itself, linked upward through ParentModelNode. CheckModelViewComposition builds that
 * tree by walking the control hierarchy. LocSecBind then pushes localisation and security
 * attributes down the tree, and DataBind copies values from a DataSet row into each node. On a
 * request, SpreadSerializableData or PostBackData carries posted values and validation results
 * back up the tree. Each node reads and writes the row whose index is kept in the table's
 * "Position" extended property, so every node bound to one table shares that row; property setters
 * go through SetField, which raises PropertyChanged only on a real change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web.UI;

using WebApp.ControlModel.Interfaces;
using ValnoVio.eCInterfaces.Validation;
using Midetec.Core;
using Midetec.Core.Data;

namespace WebApp.ControlModel
{
	/// <summary>
	/// Subclasses supply doProcessPostback and doDataBind. WebControl must be set, which
	/// CheckModelViewComposition does, before postback, serialization or getAttribute run, because
	/// they dereference it without a null check.
	/// </summary>
	[Serializable]
	public abstract class ControlModelBase : List<IWebAppControlModelNode>, IWebAppControlModelNode
	{
		#region MetaDataSource
		/// <summary>
		/// Only subclasses can assign DataSource; Dispose sets it back to null.
		/// </summary>
		private DataTable _DataSource = null;
		/// <summary>
		/// Created empty by the constructor and set to null by Dispose, so MetaDataSource returns
		/// null after disposal.
		/// </summary>
		private Dictionary<string, DataTable> _MetaDataSource = null;
		public DataTable DataSource
		{
			get { return _DataSource; }
			protected set { _DataSource = value; }
		}

		public Dictionary<string, DataTable> MetaDataSource
		{
			get { return _MetaDataSource; }
		}
		#endregion
		#region Controlling
		public const string _AutoRequestAfterValueChangedKey = "AutoRequestAfterValueChanged";
		/// <summary>
		/// Nodes start visible and enabled; doLocSecBind overwrites both flags when a matching
		/// localisation attribute is found.
		/// </summary>
		public ControlModelBase()
		{
			LocVisible = true;
			LocEnabled = true;
			_MetaDataSource = new Dictionary<string, DataTable>();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false),System.ComponentModel.DefaultValue(true)]
		public bool LocVisible { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false), System.ComponentModel.DefaultValue(true)]
		public bool LocEnabled { get; protected set; }

		[System.ComponentModel.DefaultValue(false)]
		public AutoPostBackValue AutoRequestAfterValueChanged
		{
			get;
			set;
		}

		public bool AutoRequestDelayed { get; set; }
		#endregion
		#region LocalizationSecurity
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false)]
		public bool LocSecDone
		{
			get;
			protected set;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false)]
		public bool LocSecFound
		{
			get;
			protected set;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false)]
		public string LocSecDoneObjekt
		{
			get;
			protected set;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false)]
		public string LocSecDoneAttribute
		{
			get;
			protected set;
		}
		#endregion

		#region IWebAppControlModelNode-Members
		private IWebAppControlModelNode parentModelNode;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false)]
		public bool isRoot { get { return parentModelNode == null || parentModelNode == this; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false)]
		public bool Initialized { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Browsable(false),
		   System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never),
		   System.ComponentModel.ReadOnly(true)]
		public IWebAppControlModelNode ParentModelNode { get { return parentModelNode; } set { parentModelNode = value; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWebAppControlModelView WebControl { get; set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.ReadOnly(true)]
		public string Key { get { if (WebControl != null) return WebControl.ClientID; else return null; } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.ReadOnly(true)]
		public string CompositeKey
		{
			// Keys are joined with dots from the top down, so a node keyed "txtName" under a
			// parent whose composite key is "pnl.frm" gives "pnl.frm.txtName". A parent with a
			// null composite key is skipped, and the node then returns only its own Key.
			get
			{
				var key = Key;
				if (parentModelNode != null && parentModelNode.CompositeKey != null && parentModelNode != this)
					key = string.Format("{0}.{1}", parentModelNode.CompositeKey, key);
				return key;
			}
		}

		#region IDisposable Members
		public bool isDisposed { get; protected set; }
		/// <summary>
		/// The parent and view are detached first, and each child is disposed before Clear removes
		/// it; afterwards Initialized is false, isDisposed is true and the data references are
		/// dropped.
		/// </summary>
		public virtual void Dispose()
		{
			parentModelNode = null;
			WebControl = null;

			for (int i = 0; i < Count; i++)
				this[i].Dispose();

			Initialized = false;

			Clear();
			isDisposed = true;

			this.DataSource = null;
			this.MetaDataSource.Clear();
			this._MetaDataSource = null;
		}

		#endregion
		#endregion
		#region Properties for serialization (with Help)
		private TrackDirtyEnum _trackDirty;
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("DataBinding")]
		public TrackDirtyEnum TrackDirty
		{
			get { return _trackDirty; }
			set { SetField(ref _trackDirty, value, "TrackDirty"); }
		}
		/// <summary>
		/// TrackDirtyEnum.True always tracks; IfDataObjectIsSet tracks only when DataObjekt is
		/// non-blank or the node is a ModelContainer; any other value gives false.
		/// </summary>
		public bool IsTrackDirty()
		{
			switch (_trackDirty)
			{
				case TrackDirtyEnum.True:
					return true;

				case TrackDirtyEnum.IfDataObjectIsSet:
					return (!string.IsNullOrWhiteSpace(dataObjekt) || this is ModelContainer);
			}
			return false;
		}
		/// <summary>
		/// When true, the parent's DataBind and LocSecBind skip this node, so it has to be bound
		/// separately.
		/// </summary>
		public bool IDoMyOwnBinding { get; set; }

		/// <summary>
		/// Selects whether the Position index is applied to dt.Rows in raw row order or to
		/// dt.DefaultView in the view's sorted and filtered order, both when reading in
		/// doValueDatabind and when writing in doValuePostback.
		/// </summary>
		private bool _BindToTable = false;
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("DataBinding")]
		public bool BindToTable
		{
			get { return _BindToTable; }
			set { SetField(ref _BindToTable, value, "BindToTable"); }
		}


		private string dataObjekt;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("DataBinding")]
		public string DataObjekt
		{
			get
			{
				return dataObjekt;
			}
			set
			{
				SetField(ref dataObjekt, value, "DataObjekt");
			}
		}

		private string dataAttribute;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("DataBinding")]
		public string DataAttribute
		{
			get
			{
				return dataAttribute;
			}
			set
			{
				SetField(ref dataAttribute, value, "DataAttribute");
			}
		}

		/// <summary>
		/// When true (the default), a blank LocObjekt or LocObjektModus is taken from the parent
		/// node instead.
		/// </summary>
		private bool locObjektVonParentwennLeer = true;
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("MetaData")]
		public bool LocObjektVonParentwennLeer
		{
			get
			{
				return locObjektVonParentwennLeer;
			}
			set
			{
				SetField(ref locObjektVonParentwennLeer, value, "LocObjektVonParentwennLeer");
			}
		}

		private string locObjekt;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("MetaData")]
		public string LocObjekt
		{
			get
			{
				// If the parent is also a ControlModelBase, its getter applies the same fallback,
				// so a blank value resolves to the nearest ancestor that has one.
				if (locObjektVonParentwennLeer && string.IsNullOrWhiteSpace(locObjekt) && parentModelNode != null)
					return parentModelNode.LocObjekt;
				return locObjekt;
			}
			set
			{
				SetField(ref locObjekt, value, "LocObjekt");
			}
		}

		private string locObjektModus;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("MetaData")]
		public string LocObjektModus
		{
			get
			{
				if (locObjektVonParentwennLeer && string.IsNullOrWhiteSpace(locObjektModus) && parentModelNode != null)
					return parentModelNode.LocObjektModus;

				return locObjektModus;
			}
			set
			{
				SetField(ref locObjektModus, value, "LocObjektModus");
			}
		}

		/// <summary>
		/// Unlike LocObjekt, LocAttribute never inherits from the parent; getAttribute tries it
		/// before every other candidate.
		/// </summary>
		private string locAttribute;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("MetaData")]
		public string LocAttribute
		{
			get
			{
				return locAttribute;
			}
			set
			{
				SetField(ref locAttribute, value, "LocAttribute");
			}
		}

		/// <summary>
		/// getAttribute tries this name last, after LocAttribute, DataAttribute and the control ID.
		/// </summary>
		private string fallBackLocAttribute;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("MetaData")]
		public string FallBackLocAttribute
		{
			get
			{
				return fallBackLocAttribute;
			}
			set
			{
				SetField(ref fallBackLocAttribute, value, "DefaultLocAttribute");
			}
		}

		private string text;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Display")]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				SetField(ref text, value, "Text");
			}
		}

		private string helpText;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Display")]
		public string HelpText
		{
			get
			{
				return helpText;
			}
			set
			{
				SetField(ref helpText, value, "HelpText");
			}
		}

		private string toolTip;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Display")]
		public string ToolTip
		{
			get
			{
				return toolTip;
			}
			set
			{
				SetField(ref toolTip, value, "ToolTip");
			}
		}

		/// <summary>
		/// doValuePostback rewrites this field directly when it corrects line breaks, so that
		/// change raises no PropertyChanged.
		/// </summary>
		protected object value = null;
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object Value
		{
			get
			{
				return value;
			}
			set
			{
				SetField(ref this.value, value, "Value");
			}
		}
		#endregion
		#region Help

		/// <summary>
		/// The row index lives on the table itself, so every node bound to this table reads and
		/// writes the same row.
		/// </summary>
		protected void setPosition(DataTable dt, int pos)
		{
			dt.ExtendedProperties["Position"] = pos;
		}

		/// <summary>
		/// A posted value equals the stored one when CompareEx.IsEqual says so (null and DBNull
		/// alike, numbers by value) or both give the same text, e.g. a Guid key posted as its text.
		/// </summary>
		protected static bool isSameValue(object stored, object posted)
		{
			return stored.IsEqual(posted) || (stored.IsNotNull() && posted.IsNotNull()
				&& Convert.ToString(stored, System.Globalization.CultureInfo.InvariantCulture) == Convert.ToString(posted, System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Returns 0 for a null table or for one with no stored position, so binding uses the first
		/// row by default.
		/// </summary>
		protected int getPosition(DataTable dt)
		{
			if (dt == null || !dt.ExtendedProperties.Contains("Position"))
				return 0;

			return System.Convert.ToInt32(dt.ExtendedProperties["Position"]);
		}

		#endregion
		#region PostBackData

		public IValidationResults PostBackData(DataSet daten)
		{
			return ProcessPostBack(daten);
		}

		/// <summary>
		/// The node's own view is validated first, and a null result becomes an empty
		/// ValidationResults. The subclass's doProcessPostback runs only when the view holds posted
		/// data. Each child's results are then appended. WebControl must not be null here.
		/// </summary>
		internal IValidationResults ProcessPostBack(DataSet daten)
		{
			// read perform self validation
			IValidationResults RetVal = WebControl.Validator.Validate();
			if (RetVal == null)
				RetVal = new ValidationResults();

			// results and RetVal are the same object, so the children's results accumulate in the
			// collection that holds this node's own validation.
			IValidationResults results = RetVal;
			if (WebControl.PostData != null)
				doProcessPostback(daten);

			// do postback for each child model control
			for (int i = 0; i < Count; i++)
				results.AddRange(this[i].PostBackData(daten));

			return results;
		}

		protected abstract void doProcessPostback(DataSet daten);

		/// <summary>
		/// Writes Value into the DataAttribute column of the row at the table's position. It does
		/// nothing when the table or the column is missing, and it always returns null.
		/// </summary>
		internal object doValuePostback(DataSet dsDaten)
		{
			// do valuesetting directly from dataobject and attribute
			DataTable dt = dsDaten.GetTable(this.DataObjekt);
			if (dt != null && dt.CheckColumns(this.DataAttribute))
			{
				// A null Value, or a JValue wrapping null, is written as DBNull.Value so that the
				// column receives a database null.
				object setVal = DBNull.Value;

				// check first if Value is not null
				if (value.IsNotNull())
				{
					// #3071
					// exclude NewtonSoft.Json.Linq.JValue that has a null Value inside
					if (value.GetType() == typeof(Newtonsoft.Json.Linq.JValue) && ((Newtonsoft.Json.Linq.JValue)value).Value == null)
						setVal = DBNull.Value;
					else
					{
						// #3071
						// correct LineBreaks (convert windows style to unix style line break)
						if (value is string)
						{
							// The corrected text is stored back into the value field, so later
							// reads of Value see the converted line breaks.
							string text = value.ToString();
							value = text.CorrectLineBreaks();
						}
									
						setVal = value;
					}
				}

				// The cell is assigned only when isSameValue reports a difference; an unchanged
				// posted value causes no write to the row.
				if (this.BindToTable)
				{
					if (!isSameValue(dt.Rows[getPosition(dt)][this.DataAttribute], setVal))
						dt.Rows[getPosition(dt)][this.DataAttribute] = setVal;
				}
				else
				{
					if (!isSameValue(dt.DefaultView[getPosition(dt)][this.DataAttribute], setVal))
						dt.DefaultView[getPosition(dt)][this.DataAttribute] = setVal;
				}
			}

			return null;
		}

		#endregion
		#region LocBinding
		/// <summary>
		/// A non-blank LocObjekt or LocObjektModus on this node replaces the names passed in, and
		/// the replaced names are handed on to the children. For example, a container with
		/// LocObjekt "Order" binds its children under "Order" whatever name its caller passed. When
		/// the store has no entry for the name and mode, only the object and attribute names are
		/// recorded, and only if none were recorded before.
		/// </summary>
		public void LocSecBind(IBusinessLayerBase.ILocObjectStore locObjects, string objectName, string modus)
		{
			if (!string.IsNullOrWhiteSpace(locObjekt))
				objectName = locObjekt;

			if (!string.IsNullOrEmpty(locObjektModus))
				modus = locObjektModus;

			// With a blank object name this node looks nothing up, but its children are still
			// visited and may use their own LocObjekt.
			if (!string.IsNullOrWhiteSpace(objectName))
			{
				var locObj = locObjects[objectName, modus];
				if (locObj != null)
				{
					LocSecDoneObjekt = objectName;
					doLocSecBind(locObj, locObjects, objectName, modus);
				}
				else
				{
					IBusinessLayerBase.ILocAttribute lo = null;
					if (string.IsNullOrEmpty(LocSecDoneObjekt))
						LocSecDoneObjekt = objectName;
					if (string.IsNullOrEmpty(LocSecDoneAttribute))
						LocSecDoneAttribute = getAttribute(null, ref lo);
				}
			}
			for (int i = 0; i < Count; i++)
			{
				if (!this[i].IDoMyOwnBinding)
					this[i].LocSecBind(locObjects, objectName, modus);
			}
			// LocSecDone is set even when no localisation object was found.
			this.LocSecDone = true;
		}

		#endregion
		#region IWebAppControlModelNode-Members 2

		/// <summary>
		/// Runs lazily, so Initialized becomes true only once a caller has enumerated to the end.
		/// Each control that implements IWebAppControlModelView becomes a node: its model is linked
		/// to the view and validator, added to parentNode if not already there, and given that
		/// parent. Any other control is passed through, and its children are searched with the same
		/// parentNode.
		/// </summary>
		IEnumerable<IWebAppControlModelNode> IWebAppControlModelNode.CheckModelViewComposition(Control parent, IWebAppControlModelNode parentNode)
		{
			IEnumerable controls;
			if (parent is IWebAppControlModelView)
				controls = ((IWebAppControlModelView)parent).GetControls();
			else
				controls = parent.Controls;

			// walk through all controls in this container
			foreach (Control c in controls)
			{
				IWebAppControlModelView webControl = c as IWebAppControlModelView;
				if (webControl != null)
				{
					var newNode = webControl.Model;

					newNode.WebControl = webControl;
					webControl.Validator.WebControl = webControl;
					if (!parentNode.Contains(newNode))
						parentNode.Add(webControl.Model);
					newNode.ParentModelNode = parentNode;
					yield return newNode;
					// Runs when the caller asks for the next item. It drops children left from an
					// earlier composition, so the recursion below adds back only the child
					// controls found now.
					newNode.Clear();
					foreach (var node in webControl.Model.CheckModelViewComposition(c, webControl.Model))
						yield return node;
				}
				else
				{
					foreach (var node in ((IWebAppControlModelNode)this).CheckModelViewComposition(c, parentNode))
						yield return node;
				}
			}

			Initialized = true;
		}

		/// <summary>
		/// Copies visibility, enablement and texts from the matching attribute and sets
		/// LocSecFound. Without a match, only the attribute name that getAttribute settled on is
		/// recorded.
		/// </summary>
		protected virtual void doLocSecBind(IBusinessLayerBase.ILocObject locObj, IBusinessLayerBase.ILocObjectStore locObjects, string objectName, string modus)
		{
			IBusinessLayerBase.ILocAttribute lo = null;
			var locAttrib = getAttribute(locObj, ref lo);
			if (lo != null)
			{
				this.LocVisible = lo.Visible;
				this.LocEnabled = lo.Enabled;
				this.Text = lo.Text;
				this.HelpText = lo.Hilfe;
				this.ToolTip = lo.ToolTip;
				this.LocSecDoneAttribute = lo.Name;
				this.LocSecFound = true;
			}
			else
				this.LocSecDoneAttribute = locAttrib;
		}

		public string GetLocAttribute()
		{
			IBusinessLayerBase.ILocAttribute lo = null;
			return getAttribute(null, ref lo);
		}

		/// <summary>
		/// Tries, in order, LocAttribute, DataAttribute, the control ID and FallBackLocAttribute,
		/// each only while lo is still null, and passes any attribute found back through lo. When
		/// locObj is null no lookup runs, so lo stays null and the last non-empty candidate is
		/// returned.
		/// </summary>
		protected string getAttribute(IBusinessLayerBase.ILocObject locObj, ref IBusinessLayerBase.ILocAttribute lo)
		{
			string usedAttrib = null;

			if (!string.IsNullOrWhiteSpace(LocAttribute))
			{
				if (locObj != null)
					lo = locObj.TryGet(LocAttribute);
				usedAttrib = LocAttribute;
			}
			
			if (lo == null &&
				!string.IsNullOrWhiteSpace(DataAttribute))
			{
				if (locObj != null)
					lo = locObj.TryGet(DataAttribute);
				usedAttrib = DataAttribute;
			}

			if (lo == null && !string.IsNullOrEmpty(WebControl.ID))
			{
				var hc = WebControl.ID;
				// The first three characters of the ID are dropped, so "txtName" gives "Name"; IDs
				// of three characters or fewer and grd views keep the whole ID.
				if (hc.Length > 3 && WebControl.ViewType != ControlViewType.grd)
					hc = hc.Substring(3);

				if (locObj != null)
					lo = locObj.TryGet(hc);

				usedAttrib = hc;
			}

			if (lo == null && !string.IsNullOrWhiteSpace(FallBackLocAttribute))
			{
				if (locObj != null)
					lo = locObj.TryGet(FallBackLocAttribute);
				usedAttrib = FallBackLocAttribute;
			}

			return usedAttrib;
		}

		#endregion
		#region DataBinding
		/// <summary>
		/// The subclass binds first, then the view binds, and then each child binds unless it does
		/// its own binding.
		/// </summary>
		public void DataBind(DataSet dsDaten, DataSet dsMetaDaten)
		{
			doDataBind(dsDaten, dsMetaDaten);

			if (WebControl != null)
				WebControl.ViewDataBind(dsDaten, dsMetaDaten);

			for (int i = 0; i < Count; i++)
			{
				if (!this[i].IDoMyOwnBinding)
					this[i].DataBind(dsDaten, dsMetaDaten);
			}
		}

		protected abstract void doDataBind(DataSet dsDaten, DataSet dsMetaDaten);

		/// <summary>
		/// Reads the cell at the table's position from Rows or DefaultView, with null as the
		/// default, and assigns it through Value so that PropertyChanged fires. When the table or
		/// column is missing it returns null and leaves Value unchanged.
		/// </summary>
		internal object doValueDatabind(DataSet dsDaten)
		{
			DataTable dt = dsDaten.GetTable(this.DataObjekt);
			object val = null;

			if (dt != null && dt.CheckColumns(this.DataAttribute))
			{
				if (this.BindToTable)
					Value = val = dt.FieldWithCheck<object>(this.DataAttribute, getPosition(dt), null);
				else
					Value = val = dt.DefaultView.FieldWithCheck<object>(this.DataAttribute, getPosition(dt), null);
			}

			return val;
		}

		#endregion
		#region IDataConnector Members

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Compares with the type's default equality comparer and raises PropertyChanged under the
		/// given name only on a change. Setting Text to the string it already holds returns false
		/// and raises nothing.
		/// </summary>
		protected bool SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;

			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}
		#endregion

		/// <summary>
		/// Goes through the Value setter, so PropertyChanged fires when a value was set; subclasses
		/// can override this to reset more.
		/// </summary>
		public virtual void ResetToDefaultValue()
		{
			Value = null;
		}

		/// <summary>
		/// A node is collected when its view is visible or may be made visible on the client, or
		/// when it is a tab whose ControlVisible is true. Children are added only when the view
		/// produced data; otherwise null is returned, and the parent passes that null to
		/// AddSerializableData.
		/// </summary>
		public IWebAppSerializableData CollectSerializableData(IWebAppSerializableDataEventArgs eventArgs)
		{
			IWebAppSerializableData retVal = null;
			if (this.WebControl.Visible || this.WebControl.AllowUIsetVisible)
			{
				retVal = this.WebControl.CreateSerializableData(eventArgs);
				if (retVal != null)
				{
					for (int i = 0; i < Count; i++)
						retVal.AddSerializableData(this[i].CollectSerializableData(eventArgs));
				}
			}
			else if(this.WebControl.ViewType == ControlViewType.tab && this.WebControl.ControlVisible)
			{
				//Tab im Model, aber unsichtbar
				retVal = this.WebControl.CreateSerializableData(eventArgs);
				if (retVal != null)
				{
					for (int i = 0; i < Count; i++)
						retVal.AddSerializableData(this[i].CollectSerializableData(eventArgs));
				}
			}
			return retVal;
		}

		/// <summary>
		/// This node's data is found by ClientID inside its parent's data. The value is read, the
		/// view validated and the posted data stored on the view. Each child then searches inside
		/// this node's data, and non-null child results are merged. Null is returned when nothing
		/// was posted or nothing produced results.
		/// </summary>
		public IValidationResults SpreadSerializableData(IWebAppSerializableData dataParent)
		{
			if (dataParent == null) return null;

			var postData = dataParent.FindSerializableData(this.WebControl.ClientID);
			IValidationResults retVal = null;
			if (postData != null)
			{
				DoReadPostData(postData);

				retVal = this.WebControl.Validator.Validate();
				this.WebControl.PostData = postData;

				for (int i = 0; i < Count; i++)
				{
					var valRes = this[i].SpreadSerializableData(postData);
					if (valRes != null)
					{
						if (retVal == null)
							retVal = new ValidationResults();
						retVal.AddRange(valRes);
					}
				}
			}
			else
			{
				//Skip validation if there's no PostData, because it should never called to validate from root.
				//It will be called on the first non-root container with PostedData, but this container should be valid because it wasn't visible to the user.
				//There is no mandatory behaviour to check first Data in Root-Container, if there isn't something serialized in the first place.
				//It's just a wrong situation but no failed validation
			}
			// Assigned even when null, which replaces any results the view held before.
			this.WebControl.ValidationResults = retVal;
			return retVal;
		}

		/// <summary>
		/// Only data that carries a value replaces Value, so an absent value leaves the current one
		/// in place.
		/// </summary>
		protected virtual void DoReadPostData(IWebAppSerializableData postData)
		{
			if (postData.hasValue)
				this.Value = postData.getValue();
		}

		/// <summary>
		/// Yields nearest matches first and lazily: the node itself, optionally its descendants,
		/// then at each level up to the root the siblings of the path, optionally with their
		/// descendants. Ancestors on the path are never tested, because each level excludes the
		/// node it came from.
		/// </summary>
		public IEnumerable<IWebAppControlModelNode> FindNearestNodes(Predicate<IWebAppControlModelNode> check, bool includeChildNodes, bool indludeSiblingChildNodes)
		{
			if (check(this))
				yield return this;

			if (includeChildNodes)
			{
				foreach (var item in findChildNodes(check, this, false))
					yield return item;
			}

			foreach (var item in getNearestParent(check, ParentModelNode, this, indludeSiblingChildNodes))
				yield return item;
		}

		/// <summary>
		/// Findes all childnodes and gives the result.
		/// </summary>
		/// <param name="check">Check function to find a node</param>
		/// <param name="skipChildrenOfInvalidNodes">if true, skips childnodes of nodes that don't match the check condition</param>
		/// <returns>nodes matching the check condition, all children are iterated</returns>
		public IEnumerable<IWebAppControlModelNode> GetChildNodes(Predicate<IWebAppControlModelNode> check, bool skipChildrenOfInvalidNodes)
		{
			foreach (var item in findChildNodes(check, this, skipChildrenOfInvalidNodes))
				yield return item;
		}

		/// <summary>
		/// All direct children of a node are tested before any is descended into. skip records the
		/// indexes that failed, so with skipChildrenOfInvalidNodes their subtrees are not searched.
		/// </summary>
		private IEnumerable<IWebAppControlModelNode> findChildNodes(Predicate<IWebAppControlModelNode> check, IWebAppControlModelNode parent, bool skipChildrenOfInvalidNodes)
		{
			List<int> skip = new List<int>();
			for (int i = 0; i < parent.Count; i++)
			{
				if (check(parent[i]))
					yield return parent[i];
				else
					skip.Add(i);
			}
			for (int i = 0; i < parent.Count; i++)
			{
				if (!skipChildrenOfInvalidNodes || !skip.Contains(i))
				{
					foreach (var item in findChildNodes(check, parent[i], skipChildrenOfInvalidNodes))
						yield return item;
				}
			}
		}

		/// <summary>
		/// Tests every child of parent except the branch the search came from, then optionally
		/// their subtrees, then repeats one level up with parent as the excluded branch, until a
		/// null parent ends the walk.
		/// </summary>
		private IEnumerable<IWebAppControlModelNode> getNearestParent(Predicate<IWebAppControlModelNode> check, IWebAppControlModelNode parent, IWebAppControlModelNode except, bool includeChilren)
		{
			if (parent != null)
			{
				for (int i = 0; i < parent.Count; i++)
				{
					if (parent[i] != except)
					{
						if (check(parent[i]))
							yield return parent[i];
					}
				}
				if (includeChilren)
				{
					for (int i = 0; i < parent.Count; i++)
					{
						if (parent[i] != except)
						{
							foreach (var item in findChildNodes(check, parent[i], false))
								yield return item;
						}
					}
				}
				foreach (var item in getNearestParent(check, parent.ParentModelNode, parent, includeChilren))
					yield return item;
			}
		}

	}
	
	/// <summary>
	/// Every hook is empty, so this node does no posting or binding of its own. With doLocSecBind
	/// empty, Text and the other texts are never localised and LocSecFound stays false, though
	/// LocSecBind still records the object name.
	/// </summary>
	public class CustomFieldModel : ControlModelBase
	{
		protected override void doProcessPostback(DataSet daten)
		{
		}

		protected override void doLocSecBind(IBusinessLayerBase.ILocObject locObj, IBusinessLayerBase.ILocObjectStore locObjects, string objectName, string modus)
		{
		}

		protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
		{
		}
	}
}
