/*
 * Abstract base for list-style control models; subclasses supply the items through GetItems, and
 * both data-binding settings here are stored through SetField.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace WebApp.ControlModel
{
    public abstract class ListModelBase<T> : ControlModelBase
    {
        public abstract IEnumerable<T> GetItems();

        /// <summary>
        /// When true, ListModel.GetItems ignores the default view's row filter and selects from all
        /// current rows of the item table.
        /// </summary>
        private Boolean _BindItemsToTable;
        [DefaultValue(false)]
        [Browsable(true)]
        [Category("DataBinding")]
        public Boolean BindItemsToTable
        {
            get { return this._BindItemsToTable; }
            set { this.SetField(ref this._BindItemsToTable, value); }
        }

		private string _dataItemObjekt;
		/// <summary>
		/// Returns the data source for the list
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[Category("DataBinding")]
		public string DataItemObjekt
		{
			get
			{
				return this._dataItemObjekt;
			}
			set
			{
				this.SetField(ref this._dataItemObjekt, value);
			}
		}
	}
}
