/*
 * A control model that holds one value. On postback the value is read from the posted data. On
 * binding it is read from the DataAttribute column of the DataObjekt table, at the row that
 * getPosition gives. An optional placeholder text can be named as a "Table.Column" path. The
 * setter splits that path, and each bind reads the column from the first row of its table.
 */
using System;
using System.Data;
using IBusinessLayerBase;
using Newtonsoft.Json;

namespace WebApp.ControlModel
{
	/// <summary>
	/// Kontrollklasse zum Anzeigen von nur einem Wert
	/// </summary>
	[Serializable]
    public class SingleValue : ControlModelBase
	{
		public string DataPlaceholderText
		{
			get { return dataPlaceHolderText; }
			// Splits like the numeric unit paths: "T.C" gives table T and column C, and a path
			// without a dot leaves the column empty.
			set
			{
				dataPlaceHolderText = value;
				string[] sp = dataPlaceHolderText.Split('.');
				tblPlaceHolderText = sp[0];
				colPlaceHolderText = sp.Length == 2 ? sp[1] : string.Join(".", sp, 1, sp.Length - 1);
			}
		}

        protected override void doProcessPostback(DataSet daten)
        {
            if (WebControl.PostData == null)
                return;
            Value = WebControl.PostData.getValue();
            doValuePostback(daten);
        }
		private string dataPlaceHolderText;
		private string tblPlaceHolderText;
		private string colPlaceHolderText;
		protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
		{
			if (daten == null || string.IsNullOrEmpty(DataObjekt) || string.IsNullOrEmpty(DataAttribute))
				return;

			// The placeholder is read from row 0, not from the current position. If the
			// placeholder table is missing, the previous text is kept.
			if (!string.IsNullOrEmpty(tblPlaceHolderText) && daten.Tables.Contains(tblPlaceHolderText))
			{
				DataTable dt = daten.Tables[tblPlaceHolderText];
				if (!string.IsNullOrEmpty(colPlaceHolderText) && daten.Tables[tblPlaceHolderText].Columns.Contains(colPlaceHolderText) && dt.DefaultView.Count > 0)
				{
					object o = dt.DefaultView[0][colPlaceHolderText];
					if (o != null && o != DBNull.Value && !string.IsNullOrEmpty(o.ToString()))
					{
						// Only the text is stored here, so the table and column that were set up
						// stay for a later bind.
						dataPlaceHolderText = o.ToString();
					}
					else
					{
						// An empty or null cell, or a missing column or row, clears the
						// placeholder to "".
						dataPlaceHolderText = "";
					}
				}
				else
				{
					dataPlaceHolderText = "";
				}
			}
			if (!daten.Tables.Contains(DataObjekt) || daten.Tables[DataObjekt].DefaultView.Count == 0)
				return;
			DataTable datatable = daten.Tables[DataObjekt];
			if (!datatable.Columns.Contains(DataAttribute))
				return;

			DataSource = datatable;
			// The cell is stored as is, so a null cell gives DBNull.Value here, not null.
			Value = datatable.DefaultView[getPosition(datatable)][DataAttribute];

			int i = getPosition(datatable);
		}
	}
}
