/*
 * Defines a column that groups other columns under one multi-column header. The group list is
 * created once and exposed get-only, so markup fills it in place. It is serialized as a data
 * member and as "group" in JSON.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;
using Newtonsoft.Json;

#endregion

namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnMultiHeaderColumnsGroup : NigColumn {
    private readonly List<NigColumn> _columnGroup = new List<NigColumn>();

    /// <summary>
    /// ColumnGroup
    /// </summary>
    [Bindable(true)]
    [Category("NigGrid")]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [TemplateContainer(typeof (NigColumn))]
    [DataMember]
    [JsonProperty("group")]
    [Description("alle Colums die zusammengefügt werden ")]
    public List<NigColumn> ColumnGroup {
      get {
        return _columnGroup;
      }
    }
  }
}
