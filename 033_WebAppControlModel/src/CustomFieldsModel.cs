/*
 * Binds a custom-field set, stored as XML plus optional GUID IDs in columns of one data row, and
 * writes posted answers back into that same row. On data binding, LoadFieldSet finds the
 * DataObjekt table, picks the current row through getRow and deserializes the field-set and
 * result-set XML into FieldSet. On postback, doProcessPostback first loads the set if FieldSet is
 * still null. It then matches each posted child to a result by its GUID key, stores the value
 * according to the control type and re-serializes the result set into the row. FieldSet is the
 * state the two passes share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.Shared.CustomFields;
using WebApp.ControlModel.Interfaces;

namespace WebApp.ControlModel
{
    public class CustomFieldsModel : ControlModelBase
    {
        public CustomFieldsModel()
        { }

        [DefaultValue(null)]
        public string RowFilter { get; set; }
        [DefaultValue(null)]
        public string IDFieldSetColName { get; set; }
        [DefaultValue(null)]
        public string FieldSetColName { get; set; }
        [DefaultValue(null)]
        public string IDResultSetColName { get; set; }
        [DefaultValue(null)]
        public string ResultSetColName { get; set; }
        [DefaultValue(null)]
        public string isValidColName { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomFieldSet FieldSet { get; set; }

        protected override void doDataBind(DataSet dsDaten, DataSet dsMetaDaten)
        {
            LoadFieldSet(dsDaten);
        }

        /// <summary>
        /// The position comes from getPosition. With a RowFilter it indexes the filtered rows
        /// first. If no filter is set, or the position lies outside the filtered rows, it falls
        /// back to the same index in DefaultView. Example: position 2 with a filter matching two
        /// rows falls through to DefaultView[2], and gives null if the view has two rows or fewer.
        /// </summary>
        private DataRow getRow(DataTable dt)
        {
            int iPosition = getPosition(dt);
            if (!string.IsNullOrEmpty(RowFilter))
            {
                DataRow[] rows = dt.Select(RowFilter);
                if (iPosition >= 0 && iPosition < rows.Length)
                {
                    return rows[iPosition];
                }
            }
            if (iPosition >=0 && iPosition < dt.DefaultView.Count)
            {
                return dt.DefaultView[iPosition].Row;
            }
            return null;
        }

    private bool LoadFieldSet(DataSet dsDaten)
      {
         DataTable dt = dsDaten.GetTable(this.DataObjekt);
         // Both XML columns are required, while the ID columns are optional and leave their GUID
         // at Guid.Empty when absent.
         if (dt == null || !dt.CheckColumns(this.FieldSetColName, this.ResultSetColName))
            return false;
         DataRow row = this.getRow(dt);
         if (row != null)
         {
            Guid guid1 = Guid.Empty;
            if (dt.CheckColumns(this.IDFieldSetColName))
               guid1 = row.FieldI<Guid>(this.IDFieldSetColName);
            Guid guid2 = Guid.Empty;
            if (!string.IsNullOrEmpty(this.IDResultSetColName) && dt.CheckColumns(this.IDResultSetColName))
               guid2 = row.FieldI<Guid>(this.IDResultSetColName);
            string fieldSetXML = row.FieldI<string>(this.FieldSetColName);
            string resultSetXML = row.FieldI<string>(this.ResultSetColName);
            CustomFieldSet customFieldSet;
            if (CustomFieldFactory.DeSerialize(guid1, fieldSetXML, guid2, resultSetXML, out customFieldSet))
            {
               this.FieldSet = customFieldSet;
               // The row state is captured before the result-set ID is written. A row that was
               // Unchanged is then accepted again, so that write does not show up as a pending
               // edit; a WriteResultSetToRow that follows still modifies the row.
               DataRowState rowState = row.RowState;
               CustomFieldResultSet resultSet = customFieldSet.GetResultSet();
               // The result-set ID is written back only when the row had none and the column
               // exists, so the row is linked to the result set just created.
               if (!string.IsNullOrEmpty(this.IDResultSetColName) && guid2 == Guid.Empty && dt.CheckColumns(this.IDResultSetColName))
                  row.SetFieldI(this.IDResultSetColName, (object) resultSet.IDCustomFieldResultSet, true);
               if (rowState == DataRowState.Unchanged)
                  row.AcceptChanges();
               if (resultSet.IsCreatedNew)
                  CustomFieldFactory.WriteResultSetToRow(resultSet, row, this.IDResultSetColName, this.ResultSetColName, this.isValidColName);
               return true;
            }
         }
         return false;
      }

      protected override void doProcessPostback(DataSet daten)
      {
         // A null FieldSet means binding did not load one, so loading is retried here; if it fails
         // again, the postback is ignored.
         if (this.FieldSet == null && !this.LoadFieldSet(daten))
            return;
         IWebAppSerializableData postData = this.WebControl.PostData;
         CustomFieldResultSet resultSet = this.FieldSet.GetResultSet();
         if (resultSet != null && postData != null)
         {
            foreach (KeyValuePair<string, IWebAppSerializableData> child in postData.Children)
            {
               string key = child.Key;
               // Posted child keys are GUID strings naming results; children without a matching
               // result are skipped.
               CustomFieldResult result = resultSet.FindResult(key.GuidFromString());
               if (result != null)
                  this.doProcessPostbackDetail(result, child.Value);
            }
            // After every posted value is stored, the whole result set is serialized back into the
            // current row, which needs the ResultSetColName column.
            DataTable dt = daten.GetTable(this.DataObjekt);
            if (dt != null && dt.CheckColumns(this.ResultSetColName))
            {
               DataRow row = this.getRow(dt);
               if (row != null)
                  CustomFieldFactory.WriteResultSetToRow(resultSet, row, this.IDResultSetColName, this.ResultSetColName, this.isValidColName);
            }
         }
      }

      /// <summary>
      /// Picks between the plain and the extended posted value: dtp uses the extended value only
      /// for time results, grd uses it in every case, and all other types, unknown ones included,
      /// use the plain value.
      /// </summary>
      private void doProcessPostbackDetail(CustomFieldResult res, IWebAppSerializableData data)
      {
         if (res == null || data == null)
            return;
         switch (data.Info.ControlType)
         {
            case ControlViewType.txt:
            case ControlViewType.drp:
            case ControlViewType.chk:
            case ControlViewType.rdb:
            case ControlViewType.sugtxt:
            case ControlViewType.num:
            case ControlViewType.lkp:
            case ControlViewType.multidrp:
            case ControlViewType.drap:
            case ControlViewType.rte:
            case ControlViewType.sfu:
            case ControlViewType.cal:
               res.SetResult(data.getValue());
               break;
            case ControlViewType.dtp:
               if (res is CustomFieldResult_Time)
               {
                  res.SetResult(data.getExtendedValue());
                  break;
               }
               res.SetResult(data.getValue());
               break;
            case ControlViewType.grd:
               res.SetResult(data.getExtendedValue());
               break;
            default:
               res.SetResult(data.getValue());
               break;
         }
      }
   }
}
