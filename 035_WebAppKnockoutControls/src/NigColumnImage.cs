/*
 * Describes a grid column that shows images. Both constructors set a 16x16 size, the Image type
 * and no filtering. The column also holds its own image list, an alternate-title column name and
 * an Excel export flag.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;

#endregion


namespace WebApp.KnockoutControls {
  [Serializable, DataContract, ParseChildren(true), PersistChildren(false)]
#pragma warning disable 618
  public class NigColumnImage : NigColumn {
    #region Enum

    /// <summary>
    /// Each fixed size's value is its pixel edge length, so 24 means 24x24. Custom is -1, which
    /// keeps it apart from every real size.
    /// </summary>
    public enum ColImageSize {
      [EnumMember] _16x16 = 16,
      [EnumMember] _24x24 = 24,
      [EnumMember] _32x32 = 32,
      [EnumMember] Custom = -1
    }

    #endregion Enum

    /// <summary>
    /// The list is created with the column and exposed get-only, so inner-property markup fills
    /// this instance instead of replacing it.
    /// </summary>
    private ColumnImageList _ImageList = new ColumnImageList();

    public NigColumnImage()
      : this(null, null) {
      ImageSize = ColImageSize._16x16;
      Type = TypeEnum.Image;
      Filtering = false;
    }

    public NigColumnImage(string title, string columnName, TypeStatus status = TypeStatus.Visible,
                          ColumnAlignment alignment = ColumnAlignment.Center,
                          System.Web.UI.WebControls.Unit width = new System.Web.UI.WebControls.Unit(),
                          string dataType = null)
      : base(title, columnName, status, alignment, width, dataType) {
      ImageSize = ColImageSize._16x16;
      Type = TypeEnum.Image;
      Filtering = false;
    }

    /// <summary>
    /// This default matches what both constructors assign, so the designer treats 16x16 as
    /// unchanged.
    /// </summary>
    [Bindable(true), Category("NigGrid"), DefaultValue(ColImageSize._16x16)]
    public ColImageSize ImageSize { get; set; }

    [Category("NigGrid"), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof (NigColumn))]
    public ColumnImageList ImageList { get { return _ImageList; } }

    [Bindable(true), Category("NigGrid"), DefaultValue(null)]
    public string TitleAltColumn { get; set; }

    public bool ExportValueToExcel { get; set; }
  }
}
