/*
 * Binds the controls of a form or container to a data object by walking the control tree and
 * looking up each control's exact type in a static table of binding methods. The data object and
 * member come either from the control's configured object properties or from its name. Most
 * binding methods add a WinForms Binding, which the manager collects. Unbind, reached directly or
 * through Dispose and the form's FormClosed handler, removes exactly those collected bindings.
 * FinishEditing uses the same list to commit a pending edit.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Ecert.Onsite.UI.Controls;

namespace Ecert.Onsite.UI.DataBinder
{
  public class DataBindingsManager : System.IDisposable
  {
    private delegate System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> BindingMethod(System.Windows.Forms.Control c, object ds);
    private Control hostControl;
    private Form hostForm;
    /// <summary>
    /// Bindings from every BindForm or BindControl call on this instance accumulate here until
    /// Unbind clears them. FinishEditing and Unbind work only on this list.
    /// </summary>
    private System.Collections.Generic.List<System.Windows.Forms.Binding> bindingList;
    /// <summary>
    /// Shared by all instances and filled once in the static constructor. Lookups use the control's
    /// exact runtime type, so a subclass of a registered control gets no binding method, though its
    /// children are still visited.
    /// </summary>
    private static System.Collections.Generic.Dictionary<System.Type, BindingMethod> bindings;

    public DataBindingsManager()
    {
      bindingList = new List<Binding>();
    }

    static DataBindingsManager()
    {
      bindings = new Dictionary<System.Type, BindingMethod>();
      // Form and MidetecPanel map to methods that yield nothing; their children are reached by
      // bindControl's recursion either way.
      bindings.Add(typeof(Form), bindForm);
      bindings.Add(typeof(MidetecTextBox), bindTextBox);
      bindings.Add(typeof(MidetecCheckBox), bindCheckBox);
      bindings.Add(typeof(MidetecComboBox), bindComboBox);
      bindings.Add(typeof(ECFlexGrid), bindFlexGrid);
      bindings.Add(typeof(MidetecDateTimePicker), bindDateTimePicker);
      bindings.Add(typeof(NullableDateTimePicker), bindNullableDateTimePicker);
      bindings.Add(typeof(MidetecPanel), bindPanel);
    }

    public void BindForm(System.Windows.Forms.Form frm, object ds, params string[] ignoreControls)
    {
      frm.FormClosed += new FormClosedEventHandler(frm_FormClosed);
      hostForm = frm;
      BindControl(frm, ds,ignoreControls);
    }

    public void BindControl(System.Windows.Forms.Control ctl, object ds, params string[] ignoreControls)
    {
      hostControl = ctl;
      // bindControl is an iterator, so no control is bound until AddRange enumerates it here.
      bindingList.AddRange(bindControl(ctl, ds,new System.Collections.Generic.List<string>(ignoreControls)));
    }

    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindControl(System.Windows.Forms.Control c, object ds,System.Collections.Generic.List<string> ignoreControls)
    {
      System.Type t = c.GetType();
      // Names are compared exactly. An ignored control's children are skipped as well, since the
      // recursion sits inside this check.
      if (!ignoreControls.Contains(c.Name))
      {
        if (bindings.ContainsKey(t))
        {
          foreach (System.Windows.Forms.Binding b in bindings[t](c, ds))
          {
            yield return b;
          }
        }
        foreach (Control con in c.Controls)
        {
          foreach (System.Windows.Forms.Binding b in bindControl(con, ds,ignoreControls))
          {
            yield return b;
          }
        }
      }
    }

    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindPanel(System.Windows.Forms.Control pnl, object ds)
    {
      yield break;
    }

    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindForm(System.Windows.Forms.Control frm, object ds)
    {
      yield break;
    }

    #region Controls nach Namen ermitteln und binden
    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindNullableDateTimePicker(System.Windows.Forms.Control ndtp, object ds)
    {
      string objectName = string.Empty;
      string attributeName = string.Empty;

      if (getAttribute(ndtp, new string[] { "dtp" }, out objectName, out attributeName))
        return bind(ndtp, "ValueOrNull", ds, objectName, attributeName);

      return new System.Windows.Forms.Binding[] { };
    }

    /// <summary>
    /// Returns true with object and attribute names in two cases. The first is when the control
    /// implements IHaveObjectProperties and reports itself configured. The second is when its name
    /// is longer than three characters, starts with a prefix (case-insensitive), and the rest
    /// splits at the first underscore into two parts. For example, "txtKunde_Name" gives object
    /// "Kunde" and attribute "Name", and "txtKunde_Adr_Ort" gives "Kunde" and "Adr_Ort".
    /// </summary>
    private static bool getAttribute(System.Windows.Forms.Control c, string[] prefixes, out string objectName, out string attributeName)
    {
      ValnoVio.eCInterfaces.Controls.IHaveObjectProperties ctl = c as ValnoVio.eCInterfaces.Controls.IHaveObjectProperties;
      bool foundBinding = false;

      string attributeCs = null;
      string objectNameCs = null;

      if (ctl != null && ctl.ObjektProperties.isConfigured())
      {
        objectNameCs = ctl.ObjektProperties.ObjektName;
        attributeCs = ctl.ObjektProperties.Attribut;
        foundBinding = true;
      }
      else
      {
        string name = c.Name;
        if (name != null && name.Length > 3 && prefixes != null && prefixes.Length > 0)
        {
          for (int i = 0; i < prefixes.Length; i++)
          {
            if (name.StartsWith(prefixes[i], System.StringComparison.InvariantCultureIgnoreCase))
            {
              string[] strings = name.Substring(prefixes[i].Length).Split("_".ToCharArray(), 2, System.StringSplitOptions.RemoveEmptyEntries);
              if (strings.Length == 2)
              {
                objectNameCs = strings[0];
                attributeCs = strings[1];
                foundBinding = true;
              }
              else if (c is ECFlexGrid && strings.Length == 1)
              {
                objectNameCs = strings[0];
                attributeCs = strings[0];
                foundBinding = true;
              }
            }
          }
        }
      }
      attributeName = attributeCs;
      objectName = objectNameCs;
      return foundBinding;
    }

    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindDateTimePicker(System.Windows.Forms.Control dtp, object ds)
    {
      string objectName = string.Empty;
      string attributeName = string.Empty;
      if (getAttribute(dtp, new string[] { "dtp" }, out objectName, out attributeName))
        return bind(dtp, "DBValue", ds, objectName, attributeName);
      return new System.Windows.Forms.Binding[] { };
    }

    /// <summary>
    /// Grids get no Binding: the resolved object is assigned to DataSource directly and nothing is
    /// returned. As a result, Unbind leaves the grid's DataSource in place.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindFlexGrid(System.Windows.Forms.Control c, object ds)
    {
      string objectName = string.Empty;
      string attributeName = string.Empty;
      if (getAttribute(c, new string[] { "grd" }, out objectName, out attributeName))
      {
        // For a DataSet this is the DefaultView of the table named objectName, and null is
        // assigned when no such table exists.
        object control = getDataSourceObject(ds, objectName, null);
        ((ECFlexGrid)c).DataSource = control;
        return new System.Windows.Forms.Binding[] { };
      }
      return new System.Windows.Forms.Binding[] { };
    }

    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindComboBox(System.Windows.Forms.Control c, object ds)
    {
      MidetecComboBox iComboBox = c as MidetecComboBox;
      // The item list is loaded from DataItemMember first, so the SelectedValue binding added
      // below has items to match. A null result leaves the existing DataSource untouched.
      if (iComboBox != null && !string.IsNullOrEmpty(iComboBox.DataItemMember))
      {
        object dataItems = getDataSourceObject(ds, iComboBox.DataItemMember, null);
        if (dataItems != null)
        {
          iComboBox.DataSource = dataItems;
        }
      }

      string objectName = string.Empty;
      string attributeName = string.Empty;
      if (getAttribute(c, new string[] { "cmb" }, out objectName, out attributeName))
      {
        return bind(c, "SelectedValue", ds, objectName, attributeName);
      }
      return new System.Windows.Forms.Binding[] { };
    }

    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindCheckBox(System.Windows.Forms.Control c, object ds)
    {
      string objectName = string.Empty;
      string attributeName = string.Empty;
      if (getAttribute(c, new string[] { "chk" }, out objectName, out attributeName))
      {
        return bind(c, "Checked", ds, objectName, attributeName);
      }
      return new System.Windows.Forms.Binding[] { };
    }

    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bindTextBox(System.Windows.Forms.Control c, object ds)
    {
      string objectName = string.Empty;
      string attributeName = string.Empty;
      if (getAttribute(c, new string[] { "txt" }, out objectName, out attributeName))
      {
        return bind(c, "Text", ds, objectName, attributeName);
      }
      return new System.Windows.Forms.Binding[] { };
    }

    /// <summary>
    /// Yields at most one binding. It yields none when the data object resolves to null, and none
    /// when DataBindings.Add throws, for example because the control lacks the property or the
    /// member is not found. Such failures are dropped silently.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Binding> bind(System.Windows.Forms.Control ctl, string bindingName, object ds, string objectName, string attributeName)
    {
      object ctrl = getDataSourceObject(ds, objectName, attributeName);
      if (ctrl != null)
      {
        Binding bind = new Binding(bindingName, ctrl, attributeName);
        try
        {
          ctl.DataBindings.Add(bind);
        }
        catch
        {
          bind = null;
        }
        if (bind != null)
        {
          yield return bind;
        }
      }
    }

    /// <summary>
    /// Resolves the object a control binds to, checking types in this order; attributeName is not
    /// consulted. A DataSet yields the DefaultView of the table named objectName, or null if there
    /// is none. A DataTable yields its DefaultView. A DataView, a DataRow or any other IEnumerable
    /// (a string included) comes back as is.
    /// </summary>
    private static object getDataSourceObject(object ds, string objectName, string attributeName)
    {

    if (ds == null || ds == System.DBNull.Value)
    {
        return null;
    }

    if (ds is System.Data.DataSet)
      {
        System.Data.DataSet dSet = (System.Data.DataSet)ds;
        if (dSet.Tables.Contains(objectName))
        {
          return  dSet.Tables[objectName].DefaultView;
        }
        return null;
      }

      if (ds is System.Data.DataTable)
      {
        System.Data.DataTable dTable = ds as System.Data.DataTable;
        return dTable.DefaultView;
      }

      if (ds is System.Data.DataView)
      {
        return ds as System.Data.DataView;

      }

      if (ds is System.Data.DataRow)
      {
        return ds as System.Data.DataRow;
      }

      if (ds is System.Collections.IEnumerable)
      {
        return ds;
      }

    

      // Any other object is searched for a public property named objectName, and that property's
      // value is returned. When the property is missing or unreadable, or its getter throws, the
      // object itself is returned.
      System.Reflection.PropertyInfo pi = ds.GetType().GetProperty(objectName);

      
      if (pi != null && pi.CanRead)
      {
        try
        {
          return pi.GetValue(ds, null);
        }
        catch
        {
        }
      }
      return ds;
    }
    #endregion

    /// <summary>
    /// Detaches itself first so the form no longer refers to this manager, then removes all
    /// bindings.
    /// </summary>
    void frm_FormClosed(object sender, FormClosedEventArgs e)
    {
      ((Form)sender).FormClosed -= (frm_FormClosed);
      Dispose();
    }

    #region IDisposable Members

    public void Dispose()
    {
      this.Unbind();
    }

    #endregion

    #region Erweiterte Methoden

    /// <summary>
    /// Commits a pending edit in the focused bound control. Focus moves to the next bound control
    /// and back, so the control loses focus and its validation pushes the value under the default
    /// OnValidation update mode. When the focused control is the last entry, focus doesn't move and
    /// nothing is committed this way.
    /// </summary>
    public void FinishEditing()
    {
			Control parentControl = null;

      for (int i = 0; i < bindingList.Count; i++)
      {
        parentControl = bindingList[i].Control;
        if (bindingList[i].Control.Focused)
        {
					Control control = bindingList[i].Control;
					if (parentControl != control)
					{
						parentControl.Focus();
					}
					else if (bindingList.Count > i + 1)
					{
						bindingList[i + 1].Control.Focus();
					}

					control.Focus();
							break;
        }
      }
    }

    /// <summary>
    /// Removes every collected binding from its control and empties the list. A second call finds
    /// an empty list and does nothing.
    /// </summary>
    public void Unbind()
    {
      hostControl = null;
      hostControl = null;
      for (int i = 0; i < bindingList.Count; i++)
      {

        if (bindingList[i].Control != null)
        {
          bindingList[i].Control.DataBindings.Remove(bindingList[i]);
        }
        bindingList[i] = null;
      }
      bindingList.Clear();
    }

    #endregion
  }
}
