/*
 * Builds the grid's toolbar buttons on a panel, derives client column types from the bound
 * DataTable, applies localization texts and visible/enabled rules to the grid and its columns, and
 * renders the grid. Rendering runs a fixed chain of preparation steps that append to one shared
 * script buffer, which is registered as a single script at the end. The last remote-paging options
 * and the selected primary keys are kept in a page data storage entry found through the "dtstrg"
 * query value and keyed by the model's composite key. Render reads those options back to restore
 * column filters and sort direction. LocSecBind stores LocSecMember when it is empty, and
 * LocIgGrid and the buttons' LocObjekt read it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Midetec.Core.Data;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.Interfaces;
using WebApp.Interfaces.Toolbar;
using WebApp.WebPageFramework;
using Midetec.Core;


/// <summary>
/// Diese Klasse stellt ein NiG Grid dar.
/// </summary>
/// 
namespace WebApp.KnockoutControls
{
    public partial class NigGrid : KoBaseControl<GridModel, WebApp.ControlModel.Validation.KoValidator>, INControl
    {
        /// <summary>
        /// Adds the Add, Delete, ResetFilter, Settings and Excel buttons to pnl.HeaderControls as
        /// the grid's settings allow. Each button is created only when no control with its ID
        /// exists yet, so repeated calls add no duplicates. After a button is added,
        /// pnl.ModelData.FetchControlModels(pnl) is called so the panel model picks up the new
        /// control.
        /// </summary>
        public void checkGridButtons(KoPanel pnl)
        {
            // The "StandardTexte" object supplies the captions for Add and Delete, with English
            // fallbacks when an entry is missing.
            ILocObject toolbar_loc = LocObjectStoreProvider.Instance["StandardTexte"];
            // Tracks whether Add or Delete was created, so the panel model is refreshed once for
            // both rather than once per button.
            bool modelChanged = false;

            // Add and Delete buttons exist only for an editable grid that is also enabled; the
            // other buttons below do not depend on this.
            if ((this.Type == GridModel.GridType.Edit) && this.Enabled)
            {
                string gridLocAttributeName = "";
                // Strips a leading "grd" for the button IDs. For example, ID "grdOrders" gives
                // "Orders" and then "btnOrdersAdd". An ID of exactly "grd" is kept whole because
                // its length is not above 3.
                if (((ID.StartsWith("grd")) && (ID.Length > 3))) gridLocAttributeName = ID.Substring(3);
                else gridLocAttributeName = ID;

                #region New Row
                // All three conditions must hold: adding rows is enabled, automatic requests for
                // adding are not Disabled, and adding is not configured to appear outside the
                // toolbar.
                if (EditingEnableAddRow && AutoRequestForRowAdding != AutoPostBackValue.Disabled && !EditingEnableAddRowNotAsToolbarbutton)
                {
                    // Add the New Row button.
                    string addRowBtnID = "btn" + gridLocAttributeName + "Add";

                    // TryGet returns null for a missing entry, so the literal "Add" stays as the
                    // caption.
                    ILocAttribute addRow = toolbar_loc.TryGet("GridAddRow");
                    string titel = "Add";
                    if (addRow != null)
                    {
                        titel = addRow.Text;
                    }
                    // The existence check keeps the button from being added twice when this method
                    // runs again for the same panel.
                    if (!ContainsControl(pnl.HeaderControls, addRowBtnID))
                    {
                        KoButton buttonAddRow = new KoButton()
                        {
                            ID = addRowBtnID,
                            ImageAndText = KoButton.ImageAndTextRelation.ImageOnly,
                            CommandValue = this.ID + ".Add",
                            Text = titel,
                            PageButtonType = PageButtonsEnum.TBBCUSTOM,
                            CssClass = "tbbNeu",
                            Behaviour = MultiToolbarButtonBehaviour.Standard,
                            AllowUIsetEnabled = true
                        };
                        // The fallback key "<gridID>._Add" is the same key LocSecBind checks to
                        // decide whether adding rows is allowed.
                        buttonAddRow.ModelData.FallBackLocAttribute = this.ID + "._Add";
                        buttonAddRow.ModelData.LocObjekt = LocSecMember;
                        buttonAddRow.Attributes.Add("data-grdId", this.ID);
                        // Builds the client call text. For ID "grdA", AutoRequestForRowAdding cast
                        // to int as 1, and AutoRequestAfterAddRow true, it yields
                        // "Nig.addRowButtonClick('grdA',1, true);".
                        buttonAddRow.Attributes.Add("data-call", string.Format("Nig.addRowButtonClick('{0}',{1}, {2});", this.ID, (int)this.AutoRequestForRowAdding, this.AutoRequestAfterAddRow ? "true":"false"));
                        pnl.HeaderControls.Add(buttonAddRow);
                        modelChanged = true;
                    }
                    // This check is repeated after the creation block, so the flag is set both
                    // when the button was just created and when it already existed.
                    if (ContainsControl(pnl.HeaderControls, addRowBtnID))
                    {
                        //Registrieren, daß LocalToolbar standardmässig im HeaderControls angelegt wurden
                        _addedAddButtonToPanelLocalToolbar = true;
                    }   
                }
                #endregion

                #region Delete Row
                // The Delete button also requires Selection to be on, not only
                // EditingEnableDeleteRow.
                if (EditingEnableDeleteRow && Selection)
                {
                    // Uses the same stripped name as Add. For example, "grdOrders" gives
                    // "btnOrdersDelete".
                    string deletBtnID = "btn" + gridLocAttributeName + "Delete";

                    ILocAttribute delRow = toolbar_loc.TryGet("GridDeleteRow");
                    string titel = "Delete";
                    if (delRow != null)
                    {
                        titel = delRow.Text;
                    }
                    if (!ContainsControl(pnl.HeaderControls, deletBtnID))
                    {
                        KoButton buttonDeleteRow = new KoButton()
                        {
                            ID = deletBtnID,
                            ImageAndText = KoButton.ImageAndTextRelation.ImageOnly,
                            CommandValue = this.ID + ".Delete",
                            Text = titel,
                            PageButtonType = PageButtonsEnum.TBBCUSTOM,
                            CssClass = "tbbGridFilesDel",
                            Behaviour = MultiToolbarButtonBehaviour.Standard,
                            AllowUIsetEnabled = true
                        };
                        // The Delete button starts disabled, unlike Add. AllowUIsetEnabled is set
                        // on it as well.
                        buttonDeleteRow.Enabled = false;
                        // "<gridID>._Del" matches the key LocSecBind reads when deciding whether
                        // deletion is allowed.
                        buttonDeleteRow.ModelData.FallBackLocAttribute = this.ID + "._Del";
                        buttonDeleteRow.ModelData.LocObjekt = LocSecMember;
                        buttonDeleteRow.Attributes.Add("data-grdId", this.ID);
                        buttonDeleteRow.Attributes.Add("data-call", string.Format("Nig.deleteRowsButtonClick('{0}',{1});", this.ID, this.AutoRequestAfterDelete ? "true" : "false"));
                        modelChanged = true;
                        pnl.HeaderControls.Add(buttonDeleteRow);
                    }
                    if (ContainsControl(pnl.HeaderControls, deletBtnID))
                    {
                        //Registrieren, daß LocalToolbar standardmässig im HeaderControls angelegt wurden
                        _addedDeletingButtonToPanelLocalToolbar = true;
                    }
                }
                #endregion
            }

            // One model refresh covers both Add and Delete. The later buttons refresh the model
            // individually.
            if (modelChanged)
            {
                pnl.ModelData.FetchControlModels(pnl);
            }

            //Search in Grid
            if (Filtering)
            {
                string mResetButtonID = "btn" + this.ID + "ResetFilter";
                // Replace removes every "grd" occurrence, not only a prefix. For example,
                // "grdOrders" gives "btngrdOrdersResetFilter" and then "btnOrdersResetFilter".
                mResetButtonID = mResetButtonID.Replace("grd", "");

                // These captions come from "StandardMethoden", not from "StandardTexte" as Add and
                // Delete do; the ?? supplies English text when the lookup returns null.
                string titel_reset = LocObjectStoreProvider.GetLocAttributeText("StandardMethoden", "ResetFilter") ?? "Reset Filter";

                if (!ContainsControl(pnl.HeaderControls, mResetButtonID))
                {
                    KoButton buttonResetFilter = new KoButton()
                    {
                        ID = mResetButtonID,
                        ImageAndText = KoButton.ImageAndTextRelation.ImageOnly,
                        CommandValue = this.ID + ".ResetFilter",
                        Text = titel_reset,
                        PageButtonType = PageButtonsEnum.TBBCUSTOM,
                        CssClass = "tbbResetFilter",
                        Behaviour = MultiToolbarButtonBehaviour.Standard
                    };

                    buttonResetFilter.ModelData.FallBackLocAttribute = "ResetFilter";
                    buttonResetFilter.ModelData.LocObjekt = LocSecMember;
                    buttonResetFilter.Attributes.Add("data-grdId", this.ID);
                    // The client call here is built by concatenation and passes the grid ID into
                    // Nig.clearAllFilter.
                    buttonResetFilter.Attributes.Add("data-call", "Nig.clearAllFilter(" + this.ID + ");");

                    pnl.HeaderControls.Add(buttonResetFilter);
                    // This refresh runs right after this single button is added.
                    pnl.ModelData.FetchControlModels(pnl);
                }
            }

            #region Grid Settings
            // The settings button appears only when the page implements IUserSettingProvider and
            // that provider returns a page key for UsrsettingsPage.
            if (UseUserSettings)
            {
                Guid userSettingPageKey = Guid.Empty;
                IUserSettingProvider settingProvider = this.Page as IUserSettingProvider;
                if (settingProvider != null)
                {
                    //Nach Pagekey suchen
                    if (settingProvider.getSettingsPageKey(UsrsettingsPage, out userSettingPageKey))
                    {
                        //Der Grid Settings Button wird eingehängt
                        string mSettingButtonID = "btn" + this.ID + "UserSettings";
                        // Same ID scheme as ResetFilter. For example, "grdOrders" gives
                        // "btnOrdersUserSettings".
                        mSettingButtonID = mSettingButtonID.Replace("grd", "");

                        string titel_setting_loc = LocObjectStoreProvider.GetLocAttributeText("StandardMethoden", "GridSettings") ?? "Column Settings";

                        // When the button already exists, nothing in this block runs, so
                        // _userEditingColumnSettingsAllowed and
                        // _addedSettingsButtonToPanelLocalToolbar are left as they were.
                        if (!ContainsControl(pnl.HeaderControls, mSettingButtonID))
                        {
                            KoButton buttonShowSettingProvider = new KoButton()
                            {
                                ID = mSettingButtonID,
                                ImageAndText = KoButton.ImageAndTextRelation.ImageOnly,
                                CommandValue = this.ID + ".Settings",
                                Text = titel_setting_loc,
                                PageButtonType = PageButtonsEnum.TBBCUSTOM,
                                CssClass = "tbbGridSettings",
                                Behaviour = MultiToolbarButtonBehaviour.Standard
                            };

                            buttonShowSettingProvider.ModelData.FallBackLocAttribute = "GridSettings";
                            buttonShowSettingProvider.ModelData.LocObjekt = LocSecMember;
                            buttonShowSettingProvider.Attributes.Add("data-grdId", this.ID);

                            //aktuelle Iframe-ID bekommen
                            string iframeId = null;
                            // Walks up the parent model nodes to the nearest ancestor whose
                            // control is a popup and an IVPage_All, and takes that control's ID.
                            // If no ancestor matches, iframeId stays null, and string.Format
                            // renders that slot as empty text.
                            IWebAppControlModelNode modeldata = this._model.ParentModelNode;
                            while (modeldata != null)
                            {
                                if ((modeldata.WebControl != null) && (modeldata.WebControl.ViewType == ControlViewType.Popup) && modeldata.WebControl is IVPage_All)
                                {
                                    iframeId = modeldata.WebControl.ID;
                                    break;
                                }
                                modeldata = modeldata.ParentModelNode;
                            }
                            // UsrsettingsFkt is filled with six values in this order: the settings
                            // page key, the grid ID, the provider's current path key, the grid ID
                            // again, the panel ID and the popup ID.
                            buttonShowSettingProvider.Attributes.Add("data-call", string.Format(UsrsettingsFkt, userSettingPageKey, this.ID, settingProvider.currentPathKey(), this.ID, pnl.ID, iframeId));
                            // The panel's ID is part of the client call, and the panel is set to
                            // render its client ID.
                            pnl.RenderClientID = true;

                            //Registrieren, daß Usersettings vorhanden sind
                            _userEditingColumnSettingsAllowed = true;
                            pnl.HeaderControls.Add(buttonShowSettingProvider);
                            pnl.ModelData.FetchControlModels(pnl);

                            //Button in die Panellocaltoolbar beim Gridrendern aufgenommen
                            _addedSettingsButtonToPanelLocalToolbar = true;
                        }
                    }
                }
            }
            #endregion


            #region Excel Export
            // The Excel button uses PageButtonsEnum.TBBGRIDEXCEL instead of TBBCUSTOM. It sets no
            // Behaviour and no data-call attribute.
            if (ExportExcel)
            {
                string mExcelExportButtonID = "btn" + this.ID + "ExcelExport";
                mExcelExportButtonID = mExcelExportButtonID.Replace("grd", "");

                if (!ContainsControl(pnl.HeaderControls, mExcelExportButtonID))
                {
                    // The caption is looked up only when the button is actually created.
                    string excelExport = LocObjectStoreProvider.GetLocAttributeText("StandardMethoden", "T.Excel") ?? "Export to Excel";

                    KoButton buttonGridExcelExport = new KoButton()
                    {
                        ID = mExcelExportButtonID,
                        ImageAndText = KoButton.ImageAndTextRelation.ImageOnly,
                        CommandValue = this.ID + ".Excel",
                        Text = excelExport,
                        CssClass = "tbbGridExcel",
                        PageButtonType = PageButtonsEnum.TBBGRIDEXCEL
                    };

                    buttonGridExcelExport.ModelData.FallBackLocAttribute = "T.Excel";
                    buttonGridExcelExport.ModelData.LocObjekt = LocSecMember;
                    buttonGridExcelExport.Attributes.Add("data-grdId", this.ID);

                    pnl.HeaderControls.Add(buttonGridExcelExport);
                    pnl.ModelData.FetchControlModels(pnl);
                }
            }
            #endregion
        }

        /// <summary>
        /// Setzt bei einer Zeile anhand des Spaltentyps den igGridType, igGridFormatter und igGridFormat.
        /// http://help.infragistics.com/Doc/IG/2013.2/CLR4.0/html/jQuery_How_To_Bind_to_the_Grid_CySD.htm
        /// </summary>
        /// <param name="dt">Tabelle</param>
        private void setDataTypeColumns(DataTable dt)
        {
            // Goes exactly one level into multi-header groups. The test uses GetType() equality,
            // so a subclass of the group type is handled as a plain column.
            foreach (NigColumn c in this.Columns)
            {
                if (c.GetType() == typeof(NigColumnMultiHeaderColumnsGroup))
                {
                    foreach (NigColumn c1 in ((NigColumnMultiHeaderColumnsGroup)c).ColumnGroup)
                    {
                        setDataTypeForColumn(c1, dt);
                    }
                }
                else
                {
                    setDataTypeForColumn(c, dt);
                }
            }
        }

        /// <summary>
        /// Fills in a client data type only when none was set and the table has a column of that
        /// name. Column types not listed below, such as long or float, leave DataType null.
        /// </summary>
        private void setDataTypeForColumn(NigColumn c, DataTable dt)
        {
            //nur wenn der Datentyp explizit nicht gesetzt wurde
            if (c.DataType == null)
            {
                //Tabelle enthält Spalte?
                if (c.ColumnName != null && dt.Columns.Contains(c.ColumnName))
                {
                    Type dtype = dt.Columns[c.ColumnName].DataType;

                    #region Bool
                    // Bool columns are shown as checkboxes without tooltips.
                    if (dtype == typeof(bool))
                        {
                            c.DataType = "bool";
                            c.Format = "checkbox";
                            c.Tooltips = false;
                        }
                    #endregion

                    #region Int oder double
                    else if (dtype == typeof(int) || dtype == typeof(double) || dtype == typeof(decimal) )
                        {
                            // Only int, double and decimal map to "number".
                            c.DataType = "number";
                        }
                    #endregion

                    #region Date
                    else if (dtype == typeof(DateTime))
                        {
                            // string.Format turns a null Format into "" before comparing with
                            // "time". Time-formatted DateTime columns get a plain date editor in
                            // edit mode, and all other DateTime columns get a datepicker with a
                            // dropdown button.
                            if (string.Format("{0}",c.Format) == "time" )
                            {
                                c.DataType = "date";
                                if (this.Type == GridModel.GridType.Edit)
                                {
                                    c.EditingType = NigColumnSetting.igGridEditorType.date;
                                }
                            }
                            else
                            {
                                c.DataType = "date";
                                if (this.Type == GridModel.GridType.Edit)
                                {
                                    c.EditingButton = "dropdown";
                                    c.EditingType = NigColumnSetting.igGridEditorType.datepicker;
                                }
                            }
                            c.Tooltips = false;

                            // Enforces a minimum width of 110. For example, a width of 80 becomes
                            // 110, and 150 is unchanged.
                            if (c.Width.Value < 110)
                            {
                                c.Width = 110;
                            }
                        }
                    #endregion Date
                        
                    #region DateTime
                    else if (dtype == typeof(TimeSpan))
                        {
                            // TimeSpan columns are sent as "date", with the format forced to
                            // "time" whatever was set before.
                            c.DataType = "date";
                            c.Format = "time"; 
                            if (this.Type == GridModel.GridType.Edit)
                            {
                                c.EditingType = NigColumnSetting.igGridEditorType.date; 
                            }
                            c.Tooltips = false;
                            if (c.Width.Value < 110)
                            {
                                c.Width = 110;
                            }
                        }
                    #endregion

                    #region String
                    else if (dtype == typeof(string))
                        {
                            // String columns get "string". Any column type not matched above keeps
                            // DataType null.
                            c.DataType = "string";
                        }
                    #endregion
                }
            }      
        }

    /// <summary>
    /// Liefert den aktuellen Text für "Sie haben keine Zeile zum Löschen ausgewählt" zurück.
    /// </summary>
    /// <returns>Die aktuell hinterlegte Meldung.</returns>
    public static string GetTextNoRowsSelected()
    {
      // TryGet returns null for a missing entry instead of throwing, and the English text is used
      // in that case.
      ILocAttribute att = LocObjectStoreProvider.Instance["StandardTexte"].TryGet("NoRowsSelected"); //Vermeiden einer Exception bei Verwendung mehrerer Grids
      if (att != null) return att.Text;

      return "Please select a row.";
    }

    /// <summary>
    /// Same lookup pattern as GetTextNoRowsSelected, using the "SearchResultInvalid" entry and its
    /// own English fallback.
    /// </summary>
    public static string GetTextSearchResultInvalid()
    {
        ILocAttribute att = LocObjectStoreProvider.Instance["StandardTexte"].TryGet("SearchResultInvalid"); //Vermeiden einer Exception bei Verwendung mehrerer Grids
        if (att != null) return att.Text;

        return "Your search result timed out. Please search again.";
    }

    /// <summary>
    /// Same lookup pattern, using the "NoRecords" entry with "No records found" as the fallback.
    /// </summary>
    public static string GetTextNoRecords()
    {
        ILocAttribute att = LocObjectStoreProvider.Instance["StandardTexte"].TryGet("NoRecords"); //Vermeiden einer Exception bei Verwendung mehrerer Grids
        if (att != null) return att.Text;

        return "No records found";
    }


    /// <summary>
    /// Bindet ein Grid an das LocObject.
    /// </summary>
    /// <param name="grid">Grid, welches gebunden werden soll.</param>
    /// <param name="objectName">Object, dessen Locattribute verwendet werden soll (z.B. aktuelle Seite).</param>
    public static void LocSecBind(NigGrid grid, string objectName, string modus, Page page)
    {

        // The grid's language is taken from the session ticket only when one exists; otherwise
        // _sprache keeps its current value.
        if (page.Page.Session["Ticket"] != null)
        {
            grid._sprache = ((ITicket)page.Page.Session["Ticket"]).Sprache;
        }

        // A preset LocSecMember overrides objectName for every lookup below. When LocSecMember is
        // empty, objectName is stored into it, so LocIgGrid and the toolbar buttons later use the
        // same object.
        if (!string.IsNullOrEmpty(grid.LocSecMember))
        {
            //Bestimmt einen bestimmten Gruppeneintrag für das Grid
            objectName = grid.LocSecMember;
        }
        else
        {
            //Bestimmt die Gruppe wie das gesamte Locazeugs davor war
            grid.LocSecMember = objectName;
        }

        //Das passende LocObject suchen
        ILocObject locObj = LocObjectStoreProvider.Instance[objectName, modus];

        // The entry named after the grid ID controls the grid as a whole.
        ILocAttribute loc = locObj.TryGet(grid.ID);
        if (loc != null)
        {
            // A hidden entry hides the grid and turns off add and delete, then returns early.
            // Labels, columns and the multi-select setup below are then not processed.
            if (!loc.Visible)
            {
                grid.Visible = false;
                grid.EditingEnableDeleteRow = false;
                grid.EditingEnableAddRow = false;
                return;
            }
            else if (!loc.Enabled)
            {
                //keine Eingabe erlaubt => Readonly
                grid.Type = GridModel.GridType.Readonly;
            }
            bool mustBeFilled = loc.Required;
            // The title is replaced only by non-blank text.
            if (!string.IsNullOrWhiteSpace(loc.Text))
                grid.Title = loc.Text;
        }

        // Looks up the grid-scoped "<gridID>._Del" key first and then the generic "Del" key. If
        // the entry found is either disabled or hidden, deletion is switched off.
        loc = locObj.TryGet(grid.ID + "._Del") ?? locObj.TryGet("Del");
        if (loc != null)
        {
            if (!loc.Enabled || !loc.Visible)
            {
                //nicht erlaubt => Readonly
                grid.EditingEnableDeleteRow = false;
            }
        }

        // Same rule for adding rows: "<gridID>._Add" first, then "Add".
        loc = locObj.TryGet(grid.ID + "._Add") ?? locObj.TryGet("Add");
        if (loc != null)
        {
            if (!loc.Enabled || !loc.Visible)
            {
                //nicht erlaubt => Readonly
                grid.EditingEnableAddRow = false;
            }
        }


        // Label texts are replaced only when their entries exist; otherwise the current values
        // stay.
        loc = locObj.TryGet("lbltreffer");
        if (loc != null)
        {
            grid._lbltreffer = loc.Text;
        }

        loc = locObj.TryGet("lblDelMsg");
        if (loc != null)
        {
            grid._lblDelMsg = loc.Text;
        }

        loc = locObj.TryGet("lblRequired");
        if (loc != null)
        {
            grid._lblRequired = loc.Text;
        }

        // LocIgGrid resolves grid.LocSecMember without the mode argument.
        LocIgGrid(grid);

        // The flag stays false until at least one column counts as shown, and the grid is hidden
        // at the end if it never became true.
        bool grdVisible = false;

        foreach (NigColumn col in grid.Columns)
        {
            // For a multi-select column without a DetailValueColumn, the name is derived from its
            // parent table. For example, a table named "Customer" gives "FK_Customer". The column
            // name is then computed from the detail table, the value column and the selection
            // column.
            if (col is NigColumnMultiSelect)
            {
                NigColumnMultiSelect mcol = (NigColumnMultiSelect)col;
                if (string.IsNullOrEmpty(mcol.DetailValueColumn))
                {
                    // The parent table is looked up with the default view of the model table named
                    // by DataObjekt.
                    DataTable detailTable = comboGetParentTableForGrid(grid
                                          , grid.ModelData.GridModelDataSet.Tables[grid.ModelData.DataObjekt].DefaultView
                                          , mcol
                                          , grid.ModelData);

                    mcol.DetailValueColumn = "FK_" + detailTable.TableName;
                }
                mcol.ColumnName = GridModel.getColumnNameForMultiSelect(mcol.DetailTable, mcol.DetailValueColumn, mcol.SelectionColumn);
            }
            else if(col is NigColumnMultiHeaderColumnsGroup)
            {
                // Members of a header group are localized one by one, and the flag is carried
                // through each call.
                foreach (NigColumn c in ((NigColumnMultiHeaderColumnsGroup)col).ColumnGroup)
                {
                    grdVisible = LocGridColumn(grid, objectName, modus, page, c, locObj, grdVisible);
                }
            }
            // This call sits outside the if/else, so it runs for every column: multi-select
            // columns after their name is set, and group columns after their members.
            grdVisible = LocGridColumn(grid, objectName, modus, page, col, locObj, grdVisible);
        }

        // Looks for a grid-scoped override keyed by the current label text. For example, grid
        // "grdA" and label text "Hits" give the key "grdA.Hits".
        loc = locObj.TryGet(grid.ID + "." + grid._lbltreffer);
        if (loc != null)
        {
            grid._lbltreffer = loc.Text;
        }

        //Wenn Grid Leer, dann soll es ausgeblendet werden
        if (!grdVisible )
        {
            grid.Visible = false;
        }
    }

    /// <summary>
    /// Localizes one column: title, status, required flag and help text. It returns the visibility
    /// flag it was given, set to true if this column counts as shown.
    /// </summary>
    private static bool LocGridColumn(NigGrid grid, string objectName, string modus, Page page, NigColumn column, ILocObject locObj, bool grdVisible)
    {
        string lCol = string.IsNullOrEmpty(column.LocAttribut) ? column.ColumnName : column.LocAttribut;
        // The lookup order is "<gridID>.<name>", then "<name>", then
        // "grd<FallBackLocAttribute>.<name>". For grid "grdA", column "Name" and fallback "B",
        // that is "grdA.Name", "Name", then "grdB.Name".
        ILocAttribute colLoc = locObj.TryGet(grid.ID + "." + lCol) ?? locObj.TryGet(lCol);

        //Das Fallback gilt für den gesamten Dialog
        if (colLoc == null && grid.ModelData != null && !string.IsNullOrEmpty(grid.ModelData.FallBackLocAttribute))
        {
            colLoc = locObj.TryGet(string.Format("grd{0}.{1}", grid.ModelData.FallBackLocAttribute, lCol));
        }

        // For Nr1 and Nr2 in any letter case, a found entry takes its text from the plain "<name>"
        // entry when that entry exists.
        if (colLoc != null && (lCol.Equals("Nr1", StringComparison.InvariantCultureIgnoreCase) || lCol.Equals("Nr2", StringComparison.InvariantCultureIgnoreCase)))
        {
            ILocAttribute colLoc_old = locObj.TryGet(lCol);
            if (colLoc_old != null)
            {
                colLoc.Text = colLoc_old.Text;
            }
        }


        if (grid.IsEditMode)
        {
            // In edit mode, records which object and attribute hold the column's text. The object
            // is "StandardMethoden" when the entry came from there. Without an entry, the
            // attribute is the grid-scoped name it would have had, for example "grdA.Name".
            string loc_object_name = colLoc == null || !colLoc.FromStandardMethoden ? objectName : "StandardMethoden";
            string loc_attribute_name = colLoc == null ? grid.ID + "." + lCol : colLoc.Name;

            // The key is "<gridID>_<ColumnName>" and the value is "object|attribute". For example,
            // "grdA_Name" maps to "Page1|grdA.Name".
            grid._editModeKeys[grid.ID + "_" + column.ColumnName] = string.Format("{0}|{1}", loc_object_name, loc_attribute_name);
        }

        // DisableAllColumns turns only Visible columns into Disabled and leaves RowEditColumn
        // editable. A hidden entry below can still change such a column to Hidden.
        if (grid.DisableAllColumns && column.Status == NigColumn.TypeStatus.Visible && column.ColumnName != grid.RowEditColumn)
        {
            column.Status = NigColumn.TypeStatus.Disabled;
        }

        if (colLoc != null)
        {
            // Colons are removed from the title. For example, "Name:" becomes "Name".
            column.Title = colLoc.Text.Replace(":", "");
            if (column.Title == ".") // "to" hat eigentlich keine Label, aber umgewandelter Doppelpunkt 
            {
                column.Title = "";
            }

            if (!colLoc.Visible)
            {
                // AdminHidden columns keep their status. Other columns hidden by their entry
                // become HiddenRequired when RequiredDataColumn is set, and Hidden otherwise.
                if (column.Status != NigColumn.TypeStatus.AdminHidden)
                {
                    if (column.RequiredDataColumn)
                    {
                        column.Status = NigColumn.TypeStatus.HiddenRequired;
                    }
                    else
                    {
                        column.Status = NigColumn.TypeStatus.Hidden;
                    }
                }
            }
            else if (!colLoc.Enabled && colLoc.Visible && column.Status == NigColumn.TypeStatus.Visible)
            {
                if (column.Status == NigColumn.TypeStatus.Visible)
                {
                    column.Status = NigColumn.TypeStatus.Disabled;
                }
            }

            // A Required entry can switch validation on but never switches it off.
            if (colLoc.Required)
            {
                column.Validation.Required = true;
            }

            // DisableHelp wins over the entry: any help is cleared even when the entry has help
            // text.
            if (column.DisableHelp)
            {
                column.HelpExist = false;
                column.HelpText = "";
            }
            else
            {
                column.HelpExist = colLoc.HelpExists;
                if (column.HelpExist)
                {
                    column.HelpText = colLoc.Hilfe;
                }
            }
        }
        else if (column.Title == null)
        {
            column.Title = column.ColumnName;
        }

        // Hidden, HiddenRequired and Disabled columns still count as shown; only NoRender and
        // AdminHidden do not, and in edit mode every column counts.
        if ((column.Status != NigColumn.TypeStatus.NoRender && column.Status != NigColumn.TypeStatus.AdminHidden) || grid.IsEditMode)
        {
            grdVisible = true;
        }
        // The flag is only ever set to true, so one shown column is enough to keep the grid
        // visible.
        return grdVisible;
    }

    /// <summary>
    /// Loads the grid's button and tooltip captions. The add-row label is looked up in the grid's
    /// own object first and then in "StandardTexte", while the other four come only from
    /// "StandardTexte"; a missing entry leaves its field unchanged.
    /// </summary>
    private static void LocIgGrid(NigGrid grid)
    {
        ILocObject locObj = LocObjectStoreProvider.Instance[grid.LocSecMember];
        ILocObject locStandard = LocObjectStoreProvider.Instance["StandardTexte"];

        ILocAttribute loc = locObj.TryGet("GridAddRow") ?? locStandard.TryGet("GridAddRow");
        if (loc != null)
        {
            grid._lbladdRowLabel = loc.Text;
        }

        loc = locStandard.TryGet("GridStartAddRow");
        if (loc != null)
        {
            grid._lbladdRowTooltip = loc.Text;
        }

        loc = locStandard.TryGet("GridDone");
        if (loc != null)
        {
            grid._lbldone = loc.Text;
        }

        loc = locStandard.TryGet("GridCancel");
        if (loc != null)
        {
            grid._lblcancel = loc.Text;
        }

        loc = locStandard.TryGet("GridDeleteRow");
        if (loc != null)
        {
            grid._lbldeleteRowTooltip = loc.Text;
        }
    }

    /// <summary>
    /// Bindet ein Grid an das LocObject.
    /// </summary>
    /// <param name="objectName">Object, dessen Locattribute verwendet werden soll (z.B. aktuelle Seite).</param>
    public void LocSecBind(string objectName, string modus)
    {
      // Uses this grid and its own Page.
      LocSecBind(this, objectName, modus, this.Page);
    }

    /// <summary>
    /// Copies the saved remote-paging filters and sort order back into the columns, so the UI shows
    /// the state that was used to fetch the data. Keys that match no column are ignored.
    /// </summary>
    private void ApplyFilteringSortingToGuiFromSavedRpoFromPds(GetDataSourceOptions rpo)
    {
        if (rpo == null)
            return;

        if (rpo.FilteringExpression != null)
        {
            foreach (KeyValuePair<string, NigFeatureFiltering.NigFilteringTypeWithExpression> col in rpo.FilteringExpression)
            {
                NigColumn column = this.Column(col.Key);

                if (column != null)
                {
                    // A null condition type becomes None.
                    column.FilteringDefaultExpressionsCondition = col.Value.ConditionType != null ? (NigFeatureFiltering.FilteringConditionTypeEnum)col.Value.ConditionType : NigFeatureFiltering.FilteringConditionTypeEnum.None;
                    column.FilteringDefaultExpressionsExpression = col.Value.Expression;
                }
            }
        }
        if (!String.IsNullOrEmpty(rpo.Orderby))
        {
            // Orderby must be exactly "<column> <direction>". "Name asc" gives ascending, and
            // "Name DESC" or any other second word gives descending. "Name" alone, or "A asc, B
            // desc" (four parts), is ignored.
            string[] aOrderBy = rpo.Orderby.Split(' ');
            if (aOrderBy.Length == 2)
            {
                NigColumn column = this.Column(aOrderBy[0]);
                if (column != null)
                {
                    column.SortingCurrentSortDirection = string.Equals(aOrderBy[1], "asc", StringComparison.InvariantCultureIgnoreCase)
                                                               ? NigFeatureSorting.SortingDirection.ascending
                                                               : NigFeatureSorting.SortingDirection.descending;
                }
            }
        }
    }

    protected override void Render(HtmlTextWriter writer)
    {
        //1) Nur Read only sinnvoll
        if (!Enabled)
        {
            // A disabled grid is always rendered read-only, and this is set before any preparation
            // step reads Type.
            Type = GridModel.GridType.Readonly;
        }

        //AufRendern?
        if (!this.Visible && !AllowUIsetVisible)
        {
            // Nothing is written at all, not even the placeholder, when the grid is hidden and
            // AllowUIsetVisible is off.
            return;
        }

        DataTable dt = _model.GridModelDataSet.GetTable(_model.DataObjekt);
        // Without a model table, the script steps are skipped, but the placeholder, the inputs and
        // the dummy table are still written.
        if (dt != null)
        {
            PrepareHighlightingOfSelectedRowByPds();

            //Zieldatensatzanzahl anhand der Grid-Einstellungen ermitteln
            SetPagingSizeFromSettings();

            int totalRecordsCount;
            // rpo may be null, when storage is off or no options were saved.
            GetDataSourceOptions rpo = GetSavedRpoFromPdsIfExists(); //falls letzte Pagingdaten noch im Gedächtniss sind dann kommen die automatisch zum Einsatz
            // Returns one page of filtered, sorted rows as a new table and sets totalRecordsCount.
            // The table is disposed when the block ends.
            using (DataTable filteredSortedPagedTable = GetFilteredAndSortedRowsMindingPageingAsDataTable(dt, out totalRecordsCount, rpo, true))
            {
                DataView dataView = filteredSortedPagedTable.DefaultView;
                // Runs after the rows are fetched with the same rpo, so the filters and sort shown
                // in the UI match the data.
                ApplyFilteringSortingToGuiFromSavedRpoFromPds(rpo);

                GroupColumnsTempAdd();
                //Prüfen, ob Spaltennamen geändert bzw. unzulässig sind
                checkColumnNames(filteredSortedPagedTable);
                // Every step below appends to this buffer. The data source and the build/settings
                // script are appended after all the column and row preparation.
                StringBuilder sJavascript = new StringBuilder();
                prepareNumericEhAndEdit(filteredSortedPagedTable, sJavascript);

                //Ist das Editiergrid und das Infragistics Hiding funktioniert dann nicht, in dem Fall wird das Gridhiding übernommen
                if (UseUserSettings)
                {
                    // With user settings on, the built-in column hiding is turned off.
                    Hiding = false;
                } 
                #region EnabledRowCondition
                renderEnabledRowCondition(dataView, sJavascript); 
                #endregion
                
                #region DeleteRowByCondition
                renderDeleteRowCondition(dataView, sJavascript);
                #endregion

                #region DisableColumnByCondition
                renderEnabledColConditions(dataView);
                #endregion

                #region EditableColumn
                prepareEditColumn(filteredSortedPagedTable); 
                #endregion

                #region InitialColumnsSettings
                applyUserSettings(filteredSortedPagedTable); 
                #endregion

                #region MultiSelect
                prepareMultiSelect(filteredSortedPagedTable);
                #endregion

                #region TreeExpandMulitpliedParent
                prepareTreeData(filteredSortedPagedTable, sJavascript); 
                #endregion

                #region RowHistory
                prepareRowHistoryCss(filteredSortedPagedTable); 
                #endregion

                #region combo
                renderingCombo(dataView, sJavascript);
                #endregion

                #region SelectionColumn
                // The selection column is added only when selection checkboxes are on.
                if (SelectionEnableCheckBoxes)
                {
                    renderSelectionCol(dataView);
                } 
                #endregion

                #region cssPostFix
                renderCssPostFix(dataView, sJavascript);
                #endregion

                #region ImageList
                prepareImageList(filteredSortedPagedTable); 
                #endregion

                #region updateFromOtherRowsValue
                renderingActionAfterCellChanged(sJavascript); 
                #endregion

                #region medrgecellcolumns/Grouping
                renderingCellMergeGroupingDetails(sJavascript); 
                #endregion

                #region EditableCell
                renderingEnabledCellsByDataTableCol(sJavascript); 
                #endregion

                #region additionalJS
                renderAdditionalSettings(sJavascript);
                #endregion

                #region helpEH
                renderingHelp(sJavascript); 
                #endregion

                #region GridMinHeigt
                prepareMinHeight(sJavascript);
                #endregion

                #region LineBreak&RowHeight
                PrepareLineBreakAndCellHeightLimiter();
                #endregion

                #region UsersettingsHidestate
                RenderStateSettingsIconTh(filteredSortedPagedTable, sJavascript); 
                #endregion

                #region Speziell für RemotePaging gilt, daß die Zieldatensatzanzahl
                //aus der Spalte für die Gesamtanzahl der Datenbankabfrage übernommen wird.
                if (totalRecordsCount > 0 && Paging && PagingRemote && !String.IsNullOrEmpty(DBPagingTotalCountColumn) && dt.Columns.Contains(DBPagingTotalCountColumn))
                {
                    totalRecordsCount = Convert.ToInt32(dt.Rows[0][DBPagingTotalCountColumn]);
                }
                #endregion

                #region json fuer das Grid
                //DataSource-Statements erzeugen
                buildJSONDataSource(dataView, sJavascript, totalRecordsCount); 
                #endregion

                #region grid build and settings
                renderBuildAndSettingScript(filteredSortedPagedTable, sJavascript); 
                #endregion
                // The whole accumulated script is registered once, after the build step.
                PageScriptStorage.registerScript(sJavascript.ToString());
            }
        }

        // These four outputs are written whenever the early return above did not happen, even when
        // there is no data table.
        renderPlaceHolder(writer);
        RenderInputTransaction(writer);
        RenderInputSearch(writer);
        renderTableDummy(writer);
    }

    /// <summary>
    /// If "Paging page size" was changed in the gid settings we go back to the its first page - but use the new size
    /// </summary>
    public void GridSettingsRefreshOverridePageSizeToRpoFromPdsIfExists()
    {
        // Saved options are a reference-type object held in page storage, so changing savedRpo
        // here changes the stored entry directly.
        GetDataSourceOptions savedRpo = null;
        savedRpo = GetSavedRpoFromPdsIfExists();

        if (savedRpo != null)
        {
            SetPagingSizeFromSettings();
            // Only a real change of page size resets paging. For example, saved size 20 with skip
            // 40 and a new size of 50 give size 50 and skip 0.
            if (savedRpo.PageSize != PagingPageSize)
            {
                savedRpo.PageSize = PagingPageSize;
                savedRpo.RowSkip = 0;
            }
        }
    }

    private GetDataSourceOptions GetSavedRpoFromPdsIfExists()
    {
        GetDataSourceOptions foundRpo = null;

        // DisableLastRemotePagingOptionsFromPds turns restoring off completely, so Render works
        // with null options.
        if (DisableLastRemotePagingOptionsFromPds)
            return null;

        //aktuell abgespeicherte Grid Remote Paging Einstellungen abholen
        IPageDataStorage pds = null;
        // The check looks for "dtstrg" anywhere in the raw query string text. The storage entry is
        // then taken from the page's Ticket under that query value, which requires the page to be
        // an IVController_All.
        if (Page.Request.QueryString.ToString().Contains("dtstrg"))
        {
            pds = ((IVController_All)Page).Ticket[Page.Request.QueryString["dtstrg"]] as IPageDataStorage;
        }
        // Returns null when the storage, its dictionary or this grid's composite-key entry is
        // missing.
        if (pds != null && pds.GridLastDatabindOptions != null && pds.GridLastDatabindOptions.ContainsKey(_model.CompositeKey))
        {
            foundRpo = pds.GridLastDatabindOptions[_model.CompositeKey] as GetDataSourceOptions;
        }
        return foundRpo;
    }
    private void SetSavedRpoToPds(GetDataSourceOptions rpo)
    {
        // Options are stored only for remote-paging Ajax calls. Null options, row-update responses
        // and the shared Default instance are skipped.
        if (
            rpo != null
            &&
            (rpo.IsAjaxResponseUpdateGridRow
              || rpo == GetDataSourceOptions.Default
              // wenn das Grid NICHT von sich aus per Ajax call aktuallisiert wird (z.B. nach hinzufügen, löschen, editieren einer Zeile),
              // soll folglich auch nicht der Pagingcache aktualistiert werden
              || !rpo.IsRemotePagingAjaxCall
            )
          )
        {
            return;
        }

        //aktuelle Remote Paging Einstellungen im Hauptgedächtniss festhalten
        IPageDataStorage pds = null;
        if (Page.Request.QueryString.ToString().Contains("dtstrg"))
        {
            pds = ((IVController_All)Page).Ticket[Page.Request.QueryString["dtstrg"]] as IPageDataStorage;
        }
        // The options are stored by reference under the composite key, replacing any earlier
        // entry, and the dictionary is created on first use.
        if (rpo != null && pds != null)
        {
            if (pds.GridLastDatabindOptions == null)
            {
                pds.GridLastDatabindOptions = new Dictionary<string, Object>();
            }
            pds.GridLastDatabindOptions[_model.CompositeKey] = rpo;
        }
    }

    /// <summary>
    /// Updates the stored list of selected primary keys for this grid in one of three modes: select
    /// all, deselect all, or per page. It then writes back to rpo the selected keys that are on the
    /// current page and the list of all keys on that page.
    /// </summary>
    private void SaveSelectionToRpo(GetDataSourceOptions rpo, DataTable dtview, DataTable dtoriginal)
    {
        IPageDataStorage pds = null;
        if (Page.Request.QueryString.ToString().Contains("dtstrg"))
        {
            pds = ((IVController_All)Page).Ticket[Page.Request.QueryString["dtstrg"]] as IPageDataStorage;
        }

        if (rpo != null && pds != null)
        {
            if (pds.GridSelectedPKs == null)
            {
                pds.GridSelectedPKs = new Dictionary<string, List<string>>();
            }
            if (!pds.GridSelectedPKs.ContainsKey(_model.CompositeKey))
            {
                pds.GridSelectedPKs[_model.CompositeKey] = new List<string>();
            }

            // Select-all mode applies only when the deselect flag is not also set; deselect wins
            // when both are true.
            if (rpo.GetOnlyAllPks && !rpo.DeselectOnlyAllPks)
            {
                // behehlfsmässig wird eine Spalte genommen wo wenigstens eine PK zu sein scheint
                DataColumn singlePrimaryKeyColumn = null;
                // The loop keeps the last primary-key column. A composite key therefore uses only
                // its last column, and a table without a key leaves the list empty.
                foreach (DataColumn pk in dtview.PrimaryKey)
                {
                    singlePrimaryKeyColumn = pk;
                }

                pds.GridSelectedPKs[_model.CompositeKey].Clear();
                if (singlePrimaryKeyColumn != null)
                {
                    //data view  und dessen rowfilter
                    DataView dt = dtoriginal.DefaultView;
                    // orgRowFilter is kept so the view's filter can be restored after the keys are
                    // read.
                    string orgRowFilter = dt.RowFilter;
                    string pkRowFilter = dt.RowFilter;

                    if (rpo != null && rpo != GetDataSourceOptions.Default)
                    {
                        // For non-default options, dt is replaced by the view returned for the
                        // combo remote-filtering columns.
                        dt = AddComboRemoteFilteringColumnsToCopiedDatatable(dt, rpo);
                    }

                    //nur wenn der Grid-Row-Filter oben nicht schon vertreten ist, dann
                    //für Pks anhand des kompletten Grid Filters aufbauen, sonst nur den
                    //einmalig existenten Grid-Row-Filter für PKs einsetzen
                    if (!String.IsNullOrEmpty(RowFilter) && !orgRowFilter.Contains(RowFilter))
                    {
                        // RowFilter is added only when its text is not already part of the view's
                        // filter; this is a plain substring test. For example, "Active = true" and
                        // "Type = 1" give "Active = true AND Type = 1".
                        pkRowFilter = !String.IsNullOrEmpty(orgRowFilter) ? orgRowFilter + " AND " + RowFilter : RowFilter;
                    }
                    //ist das Filtering bereits vorhanden?
                    if (!String.IsNullOrEmpty(rpo.Filter))
                    {
                        if (!String.IsNullOrEmpty(pkRowFilter))
                        {
                            // The Ajax filter is appended last. For example, the filter above plus
                            // "Name LIKE 'A%'" becomes "... and Name LIKE 'A%'".
                            pkRowFilter = pkRowFilter + " and " + rpo.Filter;
                        }
                        else
                        {
                            pkRowFilter = rpo.Filter;                            
                        }
                    }
                    // Rowfilter implantieren
                    dt.RowFilter = pkRowFilter;

                    // Stand der PK Liste aufbauen
                    pds.GridSelectedPKs[_model.CompositeKey].AddRange(dt.Cast<DataRowView>().Select(dr => dr[singlePrimaryKeyColumn.ColumnName].ToString()));
                    dt.RowFilter = orgRowFilter;
                }
            }
            else if (rpo.DeselectOnlyAllPks)
            {
                pds.GridSelectedPKs[_model.CompositeKey].Clear();
            }
            else
            {
                // alte Selektion entfernen (PKs), soweit die Grid-Selection stimmt
                if (
                     pds.GridSelectedPKs[_model.CompositeKey].Count > 0
                     && rpo != null
                     && rpo.GridCurrentPagePKs != null
                     && rpo.GridCurrentPagePKs.Length > 0)
                {
                    // Removes one stored occurrence of each key on the current page, then adds the
                    // keys selected on that page. For example, stored [1,2,5], page "1|2|3" and
                    // selected [2] give [5,2].
                    foreach (string gridCurrentPagePk in rpo.GridCurrentPagePKs.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        int indexRemove = pds.GridSelectedPKs[_model.CompositeKey].IndexOf(gridCurrentPagePk);
                        if (indexRemove >= 0)
                        {
                            pds.GridSelectedPKs[_model.CompositeKey].RemoveAt(indexRemove);
                        }
                    }
                }

                if (rpo != null && rpo.GridCurrentPageSelectedPKs != null)
                {
                    for (int i = 0; i < rpo.GridCurrentPageSelectedPKs.Count; i++)
                    {
                        #region Hinzufügen dediziert
                        pds.GridSelectedPKs[_model.CompositeKey].Add(rpo.GridCurrentPageSelectedPKs[i]);
                        #endregion
                    }
                }
            }

            #region daten checken
            // Keys of the rows in dtview, the current page.
            List<String> gridValues = dtview.GetListWithPKs<string>();
            List<String> nexttimecheck = new List<String>();
            // The stored list is copied before it is iterated.
            foreach (string foundPk in pds.GridSelectedPKs[_model.CompositeKey].ToList() /* because of foreach loop error only */)
            {
                if (gridValues.Contains(foundPk))
                {
                    nexttimecheck.Add(foundPk);
                }
            }
            // Only selected keys that are on the current page go back into rpo; the stored list
            // keeps selections from other pages.
            rpo.GridCurrentPageSelectedPKs = nexttimecheck;
            // The current page's keys are joined with "|", the same separator the per-page branch
            // splits on.
            rpo.GridCurrentPagePKs = string.Join("|", gridValues);
            #endregion
        }
    }

    /// <summary>
    /// Adds a hidden boolean column "SCB_Grid" to both the grid's columns and the data table when
    /// it is missing. It then sets it to true for rows whose key appears in SelectedItem.
    /// </summary>
    private void renderSelectionCol(DataView dataView)
    {
        string mSCBName = "SCB_Grid";

        //Hidden Spalte muss hinzugefügt werden
        if (!dataView.Table.Columns.Contains(mSCBName))
        {
            NigColumn col = new NigColumn();
            col.ColumnName = mSCBName;
            col.Status = NigColumn.TypeStatus.AdminHidden;
            this.Columns.Add(col);

            //Server Column Datenstruktur erzeugen
            DataColumn dtcol = new DataColumn(mSCBName, typeof(Boolean));
            // The new data column has no default value, so rows not marked below keep DBNull
            // rather than false.
            dataView.Table.Columns.Add(dtcol);
        }

        //Check what's already selected
        string selCodeLc = this.SelectedItem;
        foreach (DataRow dr in dataView.Table.Rows)
        {
            // Marking works only with exactly one primary-key column. Tables with no key or a
            // composite key get no rows checked.
            int PkTotal = dataView.Table.PrimaryKey.Length;
            // Matches whole keys in SelectedItem, split at "|". This applies only to single-key
            // tables.
            if (PkTotal == 1 && selCodeLc != null && selCodeLc.Split('|').Contains(dr[dataView.Table.PrimaryKey[0].ColumnName].ToString()))
            {
                dr[mSCBName] = true;
            }
        }
    }
    }
}
