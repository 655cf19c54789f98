/*
 * Applies localized captions, tooltips, visibility and enabled state from the registered
 * ILocalizationService to WinForms, C1 and Infragistics controls. The main Localize overload first
 * applies a localization tree built from the control. When no LocalizedObject is passed, it
 * derives one from the control's name, then updates the control according to its type. Containers,
 * tab pages and tiles are walked recursively. Children share the caller's object, except below a
 * top-level call, where each child resolves its own. Dock panes and toolbar tools use separate
 * methods that build dotted key paths from a manager name.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI.Controls;
using torvoZa.UI.Localization;
using torvoZa.UI.Localization.Windows;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.Misc;

#endregion

namespace Ecert.Onsite.UI {
	public static class LocalizationHelper {
		#region -- Public Methods --

    /// <summary>
    /// Uses an empty override mapping, so every attribute name is derived from control names.
    /// </summary>
    public static void Localize( Control control, LocalizedObject localizedObject ) {
      Localize( control, localizedObject, new Dictionary<string, string>());
    }
    /// <summary>
    /// Keys are fully lowercased: manager "dockMain" with pane key "Search" gives
    /// "dockmain.controlpanes.search.text". The pane's current text is the fallback when no entry
    /// exists.
    /// </summary>
    public static void LocalizeDockManager(UltraDockManager ultraDockManager, string ultraDockManagerName, LocalizedObject localizedObject) {

      foreach (DockableGroupPane pane in ultraDockManager.DockAreas) {
        foreach (DockablePaneBase paneBase in pane.Panes) {
          string key = paneBase.Key;
          string localizationKey = ultraDockManagerName.ToLower() + ".controlpanes." +
            key.ToLower() + ".text";
          paneBase.Text = localizedObject.GetText(localizationKey, paneBase.Text);
        }
      }

    }
    /// <summary>
    /// Unlike the dock pane keys, these keep their case, e.g. "tbMain.Tools.Save.Text". A caption
    /// is replaced only when a non-empty text is found, and visibility is only ever switched off,
    /// never back on.
    /// </summary>
    public static void LocalizeUltraToolbarManager(UltraToolbarsManager ultraToolbarsManager, string ultraToolbarsManagerName, LocalizedObject localizedObject) {

      foreach (ToolBase toolBase in ultraToolbarsManager.Tools) {
        string key = toolBase.Key;
        string localizationKey = ultraToolbarsManagerName + ".Tools." +
        key + ".Text";
        string localizationCaption = localizedObject.GetText(localizationKey, "");
        bool visible = localizedObject.GetVisible(localizationKey);
        if (!String.IsNullOrEmpty(localizationCaption))
          toolBase.SharedProps.Caption = localizedObject.GetText(localizationKey, "");
        if (visible == false)
          toolBase.SharedProps.Visible = visible;
      }

    }
    /// <summary>
    /// overrideMappings maps a control or column name to the attribute name to use instead of the
    /// derived one.
    /// </summary>
    public static void Localize(Control control, LocalizedObject localizedObject, Dictionary<string, string> overrideMappings) {
      // Without a localization service the method returns before touching the control or any of
      // its children.
      var m_UserService = ServiceManager.Current.GetService<ILocalizationService>();

      if (m_UserService == null) {
        return;
      }
      // The tree is disposed as soon as its data has been applied for the current UI culture.
      using (LocalizationTree tree = new WindowsLocalizationTreeBuilder().BuildTree(control)) {
        tree.Apply(m_UserService.Data, m_UserService.CurrentCultureUI.Name, overrideMappings);
      }

      bool isTopLevel = false;

      // A missing object marks a top-level call, and its object name comes from the control name
      // minus a three-character prefix, cut at the first underscore. "frmCustomer_Edit" gives
      // "Customer" and "frmOrders" gives "Orders". Names of three characters or fewer are used
      // whole.
      if (localizedObject == null) {
        isTopLevel = true;
        var currentObject = control.Name;
        if (currentObject.Length > 3) {

          if (currentObject.IndexOf("_") > 3)
          {
            currentObject = currentObject.Substring(3, currentObject.IndexOf("_") - 3);
          }
          else
          {
            currentObject = currentObject.Substring(3);
          }
        }

        localizedObject = m_UserService.GetObject(currentObject);
      }

      // A form's caption is looked up under the object's own name, keeping the current caption as
      // the fallback.
      if (control is Form) {
        ((Form) control).Text = localizedObject.GetText(localizedObject.Name, ((Form) control).Text);
      }

      if (control is Label
          || control is CheckBox
          || control is Button
          || control is TextBox
          || control is GroupBox
          || control is UltraGroupBox
          || control is DateTimePicker
          || control is ComboBox
          || control is NumericUpDown
          || control is CheckedListBox
          || control is MidetecTextBox) {

        // Removes "ObjectName_" from the control name: object "Customer" and control
        // "txtCustomer_Name" give "txtName", which then loses its prefix to become "Name".
        string attributeName = GetAttributeName(control, localizedObject);

				// An override is used as given and skips the prefix handling below.
				if (overrideMappings != null && overrideMappings.ContainsKey(control.Name)) {
					attributeName = overrideMappings[control.Name];
				} else if (attributeName.Length > 3) {
          // A ComboBox with a non-empty Tag takes its name from the tag instead. For object
          // "Customer", Tag "Customer_FK_Country" becomes "Country".
          if (control is ComboBox && control.Tag != null && control.Tag.ToString() != "") {
            attributeName = control.Tag.ToString().Replace(localizedObject.Name + "_", "");
            if (attributeName.StartsWith("FK_"))
            {
              attributeName = attributeName.Substring(3);
            }
          } else {
            attributeName = attributeName.Substring(3);
          }
				}

        LocalizedAttribute attribute = localizedObject[attributeName];

        // Attributes missing from the form's object are looked up in the shared "StandardMethoden"
        // object.
        if (attribute == null) {
          LocalizedObject standardMethods = m_UserService.GetObject("StandardMethoden");
          if (standardMethods != null) {
            attribute = standardMethods[attributeName];
          }
        }
        if (attribute != null) {
          // Of the listed control types, only labels, check boxes, group boxes and buttons get
          // their text replaced. The others receive only the tooltip, visibility and enabled
          // settings.
          if (control is Label) {
            // This check must come before the plain Label text assignment, since
            // MidetecHeadingLabel is also a Label.
            if (control is MidetecHeadingLabel) {
              ((Label)control).Text = attribute.Text.ToUpper();
            } else {
              ((Label)control).Text = attribute.Text;
            }
          }

          if (control is CheckBox) {
            ((CheckBox) control).Text = attribute.Text;
          }

          if (control is GroupBox) {
            ((GroupBox) control).Text = attribute.Text;
          }

          if (control is Button) {
            ((Button) control).Text = attribute.Text;
          }

          if (!String.IsNullOrEmpty(attribute.Tooltip)) {
            // Each call creates a new ToolTip component for the control.
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(control, attribute.Tooltip);
          }

          // Visible and Enabled are only ever set to false here, never restored to true.
          if (!attribute.Visible) {
            control.Visible = attribute.Visible;
          }

          if (!attribute.Enabled) {
            // Text boxes become read-only rather than disabled.
            if (control is TextBox) {
              ((TextBox) control).ReadOnly = !attribute.Enabled;
            } else {
              control.Enabled = attribute.Enabled;
            }
          }
        }

      }

      if (control is ECFlexGrid) {
        foreach (Column col in ((ECFlexGrid) control).Cols) {
          string mappedColumnName = col.Name;

					// The override is checked first. "FK_" is stripped only when the object has no
					// entry under the full column name.
					if (overrideMappings != null && overrideMappings.ContainsKey(col.Name)) {
						mappedColumnName = overrideMappings[col.Name];
					}

          if (!localizedObject.Contains(mappedColumnName) && mappedColumnName.StartsWith("FK_")) {
            mappedColumnName = mappedColumnName.Substring(3);
          }




          // Line breaks and colons are removed from the label text so it fits as a single-line
          // header.
          col.Caption = localizedObject.GetText(mappedColumnName, col.Caption).Replace("\r\n", "").Replace(":", "");
          if (localizedObject.GetVisible(mappedColumnName) == false) {
            col.Visible = false;
          }
          if (localizedObject.GetEnabled(mappedColumnName) == false) {
            col.AllowEditing = localizedObject.GetEnabled(mappedColumnName);
          }
        }

   

      }

      // Grid-wide texts such as the group-by prompt come from the shared
      // "ZendaTixltraGridDivTexte" object, not from the form's object.
      if (control is ECUltraGrid) {
        ECUltraGrid gr = (ECUltraGrid)control;

        // These texts are also copied into the grid's ZendaTixltraGridDivTexte collection by
        // attribute name.
        LocalizedObject localizedUltraGridString = m_UserService.GetObject("ZendaTixltraGridDivTexte");

        gr.DisplayLayout.GroupByBox.Prompt = localizedUltraGridString.GetText("GroupBy", gr.DisplayLayout.GroupByBox.Prompt);

        // Every attribute of that shared object is copied into the grid's text collection under
        // its attribute name.
        foreach (LocalizedAttribute localizedAttribute in localizedUltraGridString) {
          gr.ZendaTixltraGridDivTexte[localizedAttribute.Name] = localizedAttribute.Text;
        }

        foreach (UltraGridBand band in gr.DisplayLayout.Bands) {
          foreach (UltraGridColumn column in band.Columns) {
            string mappedColumnName = column.Key;
            // The order differs from the C1 grid: "FK_" is always stripped first, and an override
            // keyed by the raw column key then replaces the result.
            if (mappedColumnName.StartsWith("FK_")) {
              mappedColumnName = mappedColumnName.Substring(3);
            }
						if (overrideMappings != null && overrideMappings.ContainsKey(column.Key)) {
							mappedColumnName = overrideMappings[column.Key];
						}
            column.Header.Caption = localizedObject.GetText(mappedColumnName, column.Header.Caption).Replace("\r\n", "").Replace(":","");
            if (localizedObject.GetEnabled(mappedColumnName) == false) {
              column.CellActivation = Activation.Disabled;
            }
            // Hidden columns are also removed from the column chooser.
            if (localizedObject.GetVisible(mappedColumnName) == false) {
              column.Hidden = true;
              column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
            }
          }
        }
      }

      // For tab controls, Visible and Enabled are set in both directions from the control's own
      // name. Tab keys are looked up without "ControlName_".
      if (control is UltraTabControl) {
        control.Visible = localizedObject.GetVisible(control.Name);
        control.Enabled = localizedObject.GetEnabled(control.Name);
        foreach (UltraTab tab in ((UltraTabControl) control).Tabs) {
          tab.Text = localizedObject.GetText(tab.Key.Replace(control.Name + "_", ""), tab.Text);

          if (localizedObject.GetVisible(tab.Key.Replace(control.Name + "_", "")) == false) {
            tab.Visible = false;
          }

          if (localizedObject.GetEnabled(tab.Key.Replace(control.Name + "_", "")) == false) {
					  tab.Enabled = false;
          }
          // At top level each page gets null and so resolves its own object from its name.
          Localize(tab.TabPage, isTopLevel ? null : localizedObject, overrideMappings);
        }
      } else if (control is TabControl) {
        control.Visible = localizedObject.GetVisible(control.Name);
        control.Enabled = localizedObject.GetEnabled(control.Name);
        foreach (TabPage page in ((TabControl) control).TabPages) {
          // Uses the part of the name after the first underscore, or the whole name if there is
          // none. The name itself, not the current text, is the fallback caption.
          string name = page.Name.Substring(page.Name.IndexOf("_") + 1);
          page.Text = localizedObject.GetText(name, name);
          if (localizedObject.GetVisible(name) == false) {
            page.Visible = false;
          }
          if (localizedObject.GetEnabled(name) == false) {
            page.Enabled = false;
          }
          Localize(page, isTopLevel ? null : localizedObject, overrideMappings);
        }
      }
        else if (control is UltraTilePanel)
        {

            UltraTilePanel tilePanel = (UltraTilePanel)control;

            foreach (UltraTile tile in tilePanel.Tiles)
            {
                // Removes every occurrence of "utl" from the tile name, then wraps the caption in
                // span markup.
                string name = tile.Name.Replace("utl", String.Empty);
                tile.Caption = "<span>" + localizedObject.GetText(name, tile.Caption) + "</span>";

                // Only tiles that are currently visible can be hidden, so hidden tiles stay
                // hidden.
                if (tile.Visible == true)
                    tile.Visible = localizedObject.GetVisible(name);


                foreach (Control c in tile.Controls)
                {
                    Localize(c, isTopLevel ? null : localizedObject, overrideMappings);
                }
            }

            // Moves focus to a tile whose state is changing. Each call for this panel subscribes
            // another handler.
            tilePanel.TileStateChanging += new TileStateChangingEventHandler(delegate(Object sender, TileStateChangingEventArgs e) {
                e.Tile.Focus();
            });


        } else if (control is UltraExplorerBar) {
          UltraExplorerBar ex = ((UltraExplorerBar) control);
          foreach (UltraExplorerBarGroup exGrp in ex.Groups) {
            // Group and item keys are full paths, e.g. "ebNav.Groups.Main.Items.Open.Text".
            string name = control.Name + ".Groups." + exGrp.Key + ".Text";
            exGrp.Text = localizedObject.GetText(name, exGrp.Text);
            foreach (UltraExplorerBarItem exItm in exGrp.Items) {
              string itmName = control.Name + ".Groups." + exGrp.Key + ".Items." + exItm.Key + ".Text";
              exItm.Text = localizedObject.GetText(itmName, exItm.Text);
              if (exItm.Visible) {
                exItm.Visible = localizedObject.GetVisible(itmName);
              }
            }
          }
        } else if (control is ContextMenuStrip) {
          ContextMenuStrip cms = ((ContextMenuStrip) control);
          foreach (ToolStripItem item in cms.Items) {
            // Item keys keep their case. A tooltip is replaced only when the lookup returns a
            // non-empty value.
            string itemName = cms.Name + ".Items." + item.Name + ".Text";
            item.Text = localizedObject.GetText(itemName, item.Text);
            string tooltip = localizedObject.GetTooltip(itemName, item.ToolTipText);
            if (!String.IsNullOrEmpty(tooltip)) {
              item.ToolTipText = tooltip;
            }
            if (!localizedObject.GetVisible(itemName)) {
              item.Visible = localizedObject.GetVisible(itemName);
            }
          }
        } else if (control is ToolStrip) {
          // Only tooltips are set. The item name alone is tried first, then the path with a
          // lowercased strip name, with the item's text as the last fallback.
          ToolStrip ts = control as ToolStrip;
          foreach (ToolStripItem item in ts.Items) {
            string tsname = ts.Name.ToLower() + ".items." + item.Name + ".text";
            item.ToolTipText = localizedObject.GetTooltip(item.Name,"");
            if (String.IsNullOrEmpty(item.ToolTipText)) {
              item.ToolTipText = localizedObject.GetTooltip(tsname, item.Text);
            }
          }
        } else if (control.HasChildren) {
          // Clearing the object at top level makes each child derive its own object from its name.
          if (isTopLevel) {
            localizedObject = null;
          }
          foreach (Control c in control.Controls) {
            Localize(c, localizedObject, overrideMappings);
          }
        }

    }

    #endregion
    #region -- Private Methods --

    /// <summary>
    /// Returns the control name with every occurrence of "ObjectName_" removed.
    /// </summary>
    private static string GetAttributeName(Control control, LocalizedObject localizedObject) {
      return control.Name.Replace(localizedObject.Name + "_", "");
    }

    #endregion
  }

}
