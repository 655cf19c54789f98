/*
 * A dialog that shows a DataTable in an editable flex grid and closes with OK only after its
 * not-null checks pass. The constructor binds the table, formats the grid and localizes the column
 * captions, then marks the form initialized. From then on, setting DisallowEditCols or
 * InvisibleColumns changes the grid at once. Rows the user adds get a temporary key, the values
 * from NewRowDefaultValues, and a first DataMap key in any lookup column still empty. OK and
 * double-click close with DialogResult.OK; Cancel closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

using Ecert.Onsite;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core;
using Ecert.Onsite.UI.Controls;

using Midetec.Core;
using Ecert.Onsite.UI;

namespace Ecert.Onsite.Modules.InspectionOrder
{
	public partial class frmFlexGridEdit : Form
	{
		public class HilfsDatenInfo
		{
			public readonly string TableName;
			public readonly string KeyCol_Name;
			public readonly string ValueCol_Name;
			public readonly bool useNullValue;
			public readonly bool isDistinctValue;

			public HilfsDatenInfo(string tableName, string keyCol, string valueCol, bool nullValue, bool isDistinct)
			{
				TableName = tableName;
				KeyCol_Name = keyCol;
				ValueCol_Name = valueCol;
				useNullValue = nullValue;
				isDistinctValue = isDistinct;
			}

			public HilfsDatenInfo(string tableName, string keyCol, string valueCol, bool nullValue)
				:this(tableName, keyCol, valueCol, nullValue, false)
			{}

			/// <summary>
			/// Through the constructor chain, the key column is "PK_ST", the value column is
			/// "Bezeichnung", nullValue is true and isDistinct is false.
			/// </summary>
			public HilfsDatenInfo(string tableName)
				:
				this(tableName, "PK_ST", "Bezeichnung", true)
			{}

		}

		public class MehrSprachigkeitInfo : IDisposable 
		{
			public readonly int LocalisierungseintragArt;
			public readonly string ColName;
			public readonly string KeyColName;

			public MehrSprachigkeitInfo(int localisierungseintragArt, string colName, string keyColName)
			{
				this.LocalisierungseintragArt = localisierungseintragArt;
				this.ColName = colName;
				this.KeyColName = keyColName;
			}

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}

		/// <summary>
		/// The constructor sets this to an empty array. The setter may later store null, which its
		/// loop skips.
		/// </summary>
		private string[] _disAllowEditCols = null;
		private bool _isInitalized = false;
		private bool _closeWithDoubleClick;
		private	string[] _InvisibleColumns;

		private const string LNG = "FlexGridEdit";

        /// <summary>
        /// Save automatically / not auto save
        /// </summary>
        public bool _SaveImmidiatly = true;

        /// <summary>
        /// save changes 
        /// </summary>
        public bool _Save = true;


		/// <summary>
		/// InitializeComponent must run first so that the grid exists. The collections are created
		/// before InitForm so that later handlers can read them.
		/// </summary>
		public frmFlexGridEdit(DataTable dt, string objectName): base()
		{
			InitializeComponent();

			NewRowDefaultValues = new Dictionary<string, object>();
			NotNullColumns = new List<string>();
			_disAllowEditCols = new string[]{};

			_isInitalized = false;
			InitForm(dt, objectName);
		}

		/// <summary>
		/// _isInitalized turns true only after binding, formatting and localizing. This lets the
		/// property setters know that the grid already has its columns.
		/// </summary>
		public void InitForm(DataTable dt, string ObjectName)
		{
			initObjFlexGrid(dt);
			FormatGrid();
			LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject(ObjectName);
			LocalizationHelper.Localize(grdFlexGridEdit, localizedObject);
			_isInitalized = true;
		}


		private void initObjFlexGrid(DataTable dt)
		{
			grdFlexGridEdit.DataSource = dt;
		}


		public bool CloseWithDoubleClick
		{
			get
			{
				return _closeWithDoubleClick;
			}
			set
			{
				_closeWithDoubleClick = value;
			}
		}

		public Dictionary<string,object> NewRowDefaultValues { get; private set; }

		public List<string> NotNullColumns { get; private set; }

		public ECFlexGrid Grid
		{
			get
			{
				return this.grdFlexGridEdit;
			}
		}

		/// <summary>
		/// Only names the grid contains are set read-only; other names are ignored. Columns
		/// disabled by an earlier value are not re-enabled.
		/// </summary>
		public	string[] DisallowEditCols
		{
            get
			{
				return _disAllowEditCols;
			}
			set
			{
				_disAllowEditCols = value;

                if (_isInitalized && _disAllowEditCols != null)
				{
					for (int i = 0; i < _disAllowEditCols.Length; i++)
					{
						if (grdFlexGridEdit.Cols.Contains(_disAllowEditCols[i]))
						{
							grdFlexGridEdit.Cols[_disAllowEditCols[i]].AllowEditing = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// This property can only be set. Once initialized, the listed columns are hidden at once.
		/// </summary>
		public	string[] InvisibleColumns
		{
			set
			{
				_InvisibleColumns = value;

				if (_isInitalized)
					grdFlexGridEdit.SetColsVisible(false, _InvisibleColumns);
			}
		}

        public bool IsInitialized
        {
            get
            {
                return _isInitalized;
            }
        }

        /// <summary>
        /// Setting true shows every button, including Apply after ApplyVisible = false.
        /// </summary>
        public bool ButtonsVisible
        {
            get
            {
                return pnlButtons.Visible;
            }
            set
            {
                pnlButtons.Visible = value;
                foreach (Control c in pnlButtons.Controls)
                {
                    c.Visible = value;
                }
            }
        }

        public bool ApplyVisible
        {
            get
            {
                return btnFlexGridEdit_Apply.Visible;
            }
            set
            {
                btnFlexGridEdit_Apply.Visible = value;
            }
        }
		
		private void FormatGrid() 
		{
			ECFlexGrid objGrid = grdFlexGridEdit;
			objGrid.SetKeyColsVisible(false);
			objGrid.AllowDelete = false;
			objGrid.AllowAddNew = false;
			objGrid.SetColsAllowEdit(false, _disAllowEditCols);
			objGrid.SetColsVisible(false, _InvisibleColumns);
			objGrid.ExtendLastCol = true;
			objGrid.AutoSizeCols();
		
			// With zero fixed columns, the grid shows no row-header column, so the first data
			// column sits at index 0.
			objGrid.Cols.Fixed = 0;

			grdFlexGridEdit.AfterAddRow += new RowColEventHandler(grdFlexGridEdit_AfterAddRow);
		}



		// sets the default Value for the new added Rows
		private void grdFlexGridEdit_AfterAddRow(object sender, RowColEventArgs e)
		{
			// The DataTable is found from either a DataTable or a DataView source; with neither,
			// the row gets no key or defaults.
			C1FlexGrid grd = sender as C1FlexGrid;

			DataTable dt = grd.DataSource as DataTable;
			if (dt == null)
			{
				DataView dv = grd.DataSource as DataView;
				if (dv != null)
				{
					dt = dv.Table;
				}
			}

			if (dt == null)
			{
				return;
			}
	
			//set a temp PK for a new row
			string IdCol = dt.PrimaryKey[0].ColumnName;
			// dt.PrimaryKey[0] needs a primary key of at least one column. An Int32 key gets the
			// negative row count: with 1 fixed row and 5 data rows, that is -6. Any other key type
			// gets a new Guid.
			if (grd.Cols[IdCol].DataType == typeof(System.Int32))
			{
				grd[e.Row, dt.PrimaryKey[0].ColumnName] = (-grd.Rows.Count);
			}
			else
			{
				grd[e.Row, dt.PrimaryKey[0].ColumnName] = Guid.NewGuid();
			}

			// A default is written only where the cell is still null or DBNull, so values already
			// in the cell stay.
			foreach (string key in NewRowDefaultValues.Keys)
			{
				if (grd.Cols.Contains(key))
				{
					if (grd[e.Row, key] == null || grd[e.Row, key] ==  DBNull.Value )
					{
						grd[e.Row, key] = NewRowDefaultValues[key];
					}
				}
			}

			// Each lookup column still empty takes the first key its DataMap lists; the break
			// stops after that one key.
			foreach(Column col in grd.Cols)
			{
				if ((col.DataMap != null) && CompareEx.IsNull(grd[e.Row, col.Index]))
				{
					foreach(object val in col.DataMap.Keys)
					{
						grd[e.Row, col.Index] = val;
						break;
					}
				}
			}
		}



		// OK button event handler
		private void btnFlexGridEdit_OK_Click(object sender, System.EventArgs e)
		{
			// If validation fails while saving immediately, the dialog stays open. Otherwise it
			// saves and closes with OK.
			if (_SaveImmidiatly && !checkDataValid())
			{
				return;
			}
			SaveForm(false);
			accept();
		}


		// Cancel button event handler
		private void btnFlexGridEdit_Cancel_Click(object sender, System.EventArgs e)
		{
			decline();
		}


		// Apply button event handler
		private void btnFlexGridEdit_Apply_Click(object sender, System.EventArgs e)
		{
			// The designer gives this button DialogResult.OK, so on a modal dialog the click also
			// closes the form.
			SaveForm(true);
		}

		private	void accept()
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private	void decline()
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// The Apply flag is not read. checkDataValid runs only while _SaveImmidiatly is true.
		/// </summary>
		public	 void SaveForm(bool Apply)
		{
			if(_SaveImmidiatly && checkDataValid())
			{
			}
		}


		/// <summary>
		/// The check covers only added and modified rows, not deleted ones. A source with no table
		/// passes as valid.
		/// </summary>
		private bool checkDataValid()
		{
			DataTable dt = grdFlexGridEdit.DataSource as DataTable;
			if (dt == null)
			{
				DataView dv = grdFlexGridEdit.DataSource as DataView;
				if (dv != null)
				{
					dt = dv.Table;
				}
			}

			if (dt != null)
			{
				DataRow[] rows;
				rows = dt.Select("", "", 	DataViewRowState.Added 
					| DataViewRowState.ModifiedCurrent 
					| DataViewRowState.ModifiedOriginal);

				string errorMsg = "Field {0} must not be empty";
				for (int i = 0; i < NotNullColumns.Count; i++)
				{
					string colName = NotNullColumns[i];
					// A listed column the table lacks is removed from NotNullColumns for good. i--
					// keeps the index on the entry that moved into this slot.
					if (!dt.Columns.Contains(colName))
					{
						NotNullColumns.Remove(colName);
						i--;
						continue;
					}

					for (int j = 0; j < rows.Length; j++)
					{
						// The check stops at the first null or empty-string value, shows the grid
						// caption of that column, and returns false.
						if (CompareEx.IsNull(rows[j][colName]) 
							|| string.IsNullOrEmpty(rows[j][colName].ToString())
							)
						{
							MessageBox.Show(string.Format(errorMsg, grdFlexGridEdit.Cols[colName].Caption),
								System.Windows.Forms.Application.ProductName,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return false;
						}
					}
				}
			}

			return true;
		}


		private void grdFlexGridEdit_DoubleClick(object sender, System.EventArgs e)
		{
			// Rows below Rows.Fixed are header rows. With one fixed row, a double-click while Row
			// is 0 does nothing.
			if (_closeWithDoubleClick && grdFlexGridEdit.Row >= grdFlexGridEdit.Rows.Fixed)
			{
				accept();
			}
		}
	}
}
