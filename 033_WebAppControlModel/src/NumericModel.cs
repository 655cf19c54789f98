/*
 * A numeric single-value control that adds unit information: a factor, a unit text and a number of
 * decimal places. Each of these can be set directly, or named as a "Table.Column" path that
 * binding then reads from the data set. doDataBind first binds the main value through the base
 * class. It then overwrites each unit value from the row at the current position of that unit's
 * own table. MinValue and MaxValue are only stored here.
 */
using IBusinessLayerBase;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Midetec.Core;

namespace WebApp.ControlModel
{
    public class NumericModel : SingleValue
    {
        /// <summary>
        /// These hold the raw "Table.Column" paths. The setters below split each path into the
        /// table and column fields that doDataBind reads.
        /// </summary>
        private string _dataEhFaktor, _dataEhText, _dataEhStellen;
        private string _tblEhFaktor, _tblEhText, _tblEhStellen;
        private string _colEhFaktor, _colEhText, _colEhStellen;

        #region Public Properties
        public string DataEhFaktor
        {
            get { return _dataEhFaktor; }
            set
            {
                _dataEhFaktor = value;
                // The text before the first dot is the table and the rest is the column. "T.C"
                // gives T and C, and "T.A.B" gives T and "A.B". With no dot, Join over zero parts
                // gives an empty column, so binding skips that unit.
                string[] sp = _dataEhFaktor.Split('.');
                _tblEhFaktor = sp[0];
                _colEhFaktor = sp.Length == 2 ? sp[1] : string.Join(".", sp, 1, sp.Length - 1);
            }
        }

        public string DataEhText
        {
            get { return _dataEhText; }
            set
            {
                _dataEhText = value;
                string[] sp = _dataEhText.Split('.');
                _tblEhText = sp[0];
                _colEhText = sp.Length == 2 ? sp[1] : string.Join(".", sp, 1, sp.Length - 1);
            }
        }

        public string DataEhStellen
        {
            get { return _dataEhStellen; }
            set
            {
                _dataEhStellen = value;
                string[] sp = _dataEhStellen.Split('.');
                _tblEhStellen = sp[0];
                _colEhStellen = sp.Length == 2 ? sp[1] : string.Join(".", sp, 1, sp.Length - 1);
            }
        }

        public int EhStellen { get; set; }
        /// <summary>
        /// When no unit table supplies a value, the factor is 1 and the text is empty.
        /// </summary>
        private decimal _ehFaktor = 1;
        public decimal EhFaktor
        {
            get { return _ehFaktor; }
            set { _ehFaktor = value; }
        }
        private string _ehText = "";
        public string EhText
        {
            get { return _ehText; }
            set { _ehText = value; }
        }

        public decimal? MinValue { get; set; }
        public decimal? MaxValue { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The factor, the text and the decimal places are read from the row of their own table at
        /// its current position.
        /// </summary>
        protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
        {
            // If the main value cannot be bound, the method returns early and none of the unit
            // values are refreshed either.
            if (daten == null || string.IsNullOrEmpty(DataObjekt) || string.IsNullOrEmpty(DataAttribute))
                return;
            if (!daten.Tables.Contains(DataObjekt) || daten.Tables[DataObjekt].DefaultView.Count == 0)
                return;
            DataTable dt = daten.Tables[DataObjekt];
            if (!dt.Columns.Contains(DataAttribute))
                return;
            // The base bind also loads the placeholder text and sets Value and DataSource.
            base.doDataBind(daten, dsMetaDaten);

            // Each unit column uses the position of its own table.

            if (!string.IsNullOrEmpty(_tblEhStellen) && daten.Tables.Contains(_tblEhStellen) && !string.IsNullOrEmpty(_colEhStellen) && daten.Tables[_tblEhStellen].Columns.Contains(_colEhStellen) && daten.Tables[_tblEhStellen].DefaultView.Count > 0)
            {
                object o = daten.Tables[_tblEhStellen].DefaultView[getPosition(daten.Tables[_tblEhStellen])][_colEhStellen];
                // A value that cannot be converted, such as DBNull or non-numeric text, throws;
                // the exception is swallowed and the previous EhStellen stays.
                try
                {
                    EhStellen = Convert.ToInt32(o);
                }
                catch { }
            }
            if (!string.IsNullOrEmpty(_tblEhFaktor) && daten.Tables.Contains(_tblEhFaktor) && !string.IsNullOrEmpty(_colEhFaktor)
                && daten.Tables[_tblEhFaktor].Columns.Contains(_colEhFaktor) && daten.Tables[_tblEhFaktor].DefaultView.Count > 0)
            {
                object o = daten.Tables[_tblEhFaktor].DefaultView[getPosition(daten.Tables[_tblEhFaktor])][_colEhFaktor];
                try
                {
                    EhFaktor = Convert.ToDecimal(o);
                }
                catch { }
            }
            if (!string.IsNullOrEmpty(_tblEhText) && daten.Tables.Contains(_tblEhText) && !string.IsNullOrEmpty(_colEhText) && daten.Tables[_tblEhText].Columns.Contains(_colEhText) && daten.Tables[_tblEhText].DefaultView.Count > 0)
            {
                object o = daten.Tables[_tblEhText].DefaultView[getPosition(daten.Tables[_tblEhText])][_colEhText];
                // A null, DBNull or empty text keeps the current EhText, which is "" unless
                // something set it earlier.
                if (o != null && o != DBNull.Value && !string.IsNullOrEmpty(o.ToString()))
                {
                    EhText = o.ToString();
                }
            }
        }



        #endregion
    }
}
