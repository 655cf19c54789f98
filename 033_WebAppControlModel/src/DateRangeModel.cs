/*
 * Binds a date range to two cells of the same row: the start date to DataAttribute and the end
 * date to DataAttributeDateTo. doDataBind reads both cells into DateFrom and DateTo, and also
 * copies the start into Value. doProcessPostback reads the posted plain and extended values
 * through DoReadPostData and writes them back. Both passes locate the row with getPosition, in
 * Rows when BindToTable is set and in DefaultView otherwise.
 */
using System;
using System.ComponentModel;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using WebApp.ControlModel.Interfaces;

namespace WebApp.ControlModel
{
   [Serializable]
   public class DateRangeModel : ControlModelBase
   {
        protected DateTime? _dateFrom;
        protected DateTime? _dateTo;
        private string dataAttributeDateTo;

        [DefaultValue(null)]
      [Browsable(false)]
      [Category("Data")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual DateTime? DateFrom
      {
            get { return this._dateFrom; }
            set
            {
                  this.SetField(ref this._dateFrom, value, "DateFrom");
            }
      }

      [DefaultValue(null)]
      [Browsable(false)]
      [Category("Data")]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual DateTime? DateTo
      {
            get { return this._dateTo; }
            set
            {
                  this.SetField(ref this._dateTo, value, "DateTo");
            }
      }

        [DefaultValue(null)]
        [Browsable(true)]
        [Category("DataBinding")]
        public string DataAttributeDateTo
        {
            get { return this.dataAttributeDateTo; }
            set { this.SetField<string>(ref this.dataAttributeDateTo, value, "DataAttributeDateTo"); }
        }


        /// <summary>
        /// The plain value is the start and the extended value is the end. Each is assigned only
        /// when present, so a missing part keeps its previous date. The unboxing casts throw if a
        /// posted value is neither a DateTime nor null.
        /// </summary>
        protected override void DoReadPostData(IWebAppSerializableData postData)
      {
         if (postData.hasValue)
            this.DateFrom = (DateTime?) postData.getValue();
         if (!postData.hasExtendedValue)
            return;
         this.DateTo = (DateTime?) postData.getExtendedValue();
      }

      protected override void doProcessPostback(DataSet dsDaten)
      {
         // Both column names and posted data are required; otherwise nothing is read or written.
         if (this.WebControl.PostData == null || string.IsNullOrEmpty(this.DataAttributeDateTo) || string.IsNullOrEmpty(this.DataAttribute))
            return;
         this.DoReadPostData(this.WebControl.PostData);
         DataTable dataTable = dsDaten.GetTable(this.DataObjekt);
         if (dataTable == null || !dataTable.CheckColumns(this.DataAttribute) || !dataTable.CheckColumns(this.DataAttributeDateTo))
            return;
         // Null, DateTime.MinValue and DateTime.MaxValue are all stored as DBNull. Example: an end
         // date posted as DateTime.MaxValue clears the DataAttributeDateTo cell.
         object obj1 = DBNull.Value;
         object obj2 = DBNull.Value;
         if (((object) this.DateFrom).IsNotNull() && this.DateFrom != DateTime.MinValue && this.DateFrom != DateTime.MaxValue)
            obj1 = (object) this.DateFrom;
         if (((object) this.DateTo).IsNotNull() && this.DateTo != DateTime.MinValue && this.DateTo != DateTime.MaxValue)
            obj2 = (object) this.DateTo;
         // With BindToTable the position indexes the raw Rows collection, ignoring the view's sort
         // and filter; otherwise it indexes the visible DefaultView row.
         if (this.BindToTable)
         {
            // Values are compared, so a cell that already holds the posted date is not written.
            if (!isSameValue(dataTable.Rows[this.getPosition(dataTable)][this.DataAttribute], obj1))
               dataTable.Rows[this.getPosition(dataTable)][this.DataAttribute] = obj1;
            if (isSameValue(dataTable.Rows[this.getPosition(dataTable)][this.DataAttributeDateTo], obj2))
               return;
            dataTable.Rows[this.getPosition(dataTable)][this.DataAttributeDateTo] = obj2;
         }
         else
         {
            if (!isSameValue(dataTable.DefaultView[this.getPosition(dataTable)][this.DataAttribute], obj1))
               dataTable.DefaultView[this.getPosition(dataTable)][this.DataAttribute] = obj1;
            if (!isSameValue(dataTable.DefaultView[this.getPosition(dataTable)][this.DataAttributeDateTo], obj2))
               dataTable.DefaultView[this.getPosition(dataTable)][this.DataAttributeDateTo] = obj2;
         }
      }

        protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
        {
            if (daten == null || string.IsNullOrEmpty(this.DataObjekt) || string.IsNullOrEmpty(this.DataAttribute) || (!daten.Tables.Contains(this.DataObjekt) || daten.Tables[this.DataObjekt].DefaultView.Count == 0))
                return;
            DataTable table = daten.Tables[this.DataObjekt];
            if (!table.Columns.Contains(this.DataAttribute))
                return;
            this.DataSource = table;
            // The cell is read with an "as" cast, so a DBNull cell gives a null DateFrom and a
            // null Value.
            this.Value = (object)(this.DateFrom = (this.BindToTable ? table.Rows[this.getPosition(table)][this.DataAttribute] : table.DefaultView[this.getPosition(table)][this.DataAttribute]) as DateTime?);
            // The end date is bound only when its column exists; otherwise DateTo keeps its
            // earlier value.
            if (!string.IsNullOrEmpty(this.DataAttribute) && !string.IsNullOrEmpty(this.DataAttributeDateTo) && table.Columns.Contains(this.DataAttributeDateTo))
               this.DateTo = (this.BindToTable ? table.Rows[base.getPosition(table)][this.DataAttributeDateTo] : table.DefaultView[base.getPosition(table)][this.DataAttributeDateTo]) as DateTime?;
        }
   }
}
