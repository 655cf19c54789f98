/*
 * Binds a button's value to one column of a named table in the data set, and writes the posted
 * value back on postback. Binding reads the cell at the current position in the table's default
 * view, and postback hands the new value on to doValuePostback.
 */
using System;
using System.ComponentModel;
using System.Data;
using Midetec.Core.Data;
using IBusinessLayerBase;

namespace WebApp.ControlModel
{
    [Serializable]
    public class ButtonContextModel : ControlModelBase
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        private string selectedItem;

        public string SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
        {
            if (daten == null || string.IsNullOrEmpty(DataObjekt) || string.IsNullOrEmpty(DataAttribute))
            {
                return;
            }
            // An empty default view has no row to read, so binding is skipped.
            if (daten.Tables.Contains(DataObjekt) && daten.Tables[DataObjekt].DefaultView.Count > 0)
            {
                DataTable dtTabelle = daten.Tables[DataObjekt];
                if (!dtTabelle.Columns.Contains(DataAttribute))
                {return;}
                DataSource = dtTabelle;
                // The index indexes DefaultView, so the view's filter and sort order decide which
                // row is read.
                Value = dtTabelle.DefaultView[getPosition(dtTabelle)][DataAttribute];
                getPosition(dtTabelle);
            }
        }

        protected override void doProcessPostback(DataSet daten)
        {
            // Without posted data the previously bound Value is kept.
            if (WebControl.PostData == null)
                return;
            
            Value = WebControl.PostData.getValue();
            doValuePostback(daten);
        }
    }
}
