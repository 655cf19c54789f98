/*
 * Defines the action types a server-side Ajax response sends to the client. Each class passes an
 * action name to the AjaxResponseAction base, sets its own SortIndex and exposes its payload as
 * DataMember properties under fixed JSON names. The SortIndex values, from lowest, are: alert 2;
 * chart, info and clearing the message stack 3; grid row 22; toolbar 25; dialog 50; dirty flag 90;
 * context menu 91; confirm, message box and the Uebernehmen marker 100; closing a dialog 200.
 * Going by the comments beside them, a higher value runs later.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using WebApp.ControlModel;
using WebApp.Interfaces.LookUpParam;

namespace WebApp.KnockoutControls.Protokoll
{
    // For changes see the corresponding javascript file
    public class AjaxUpdateGridRowAction : AjaxResponseAction
    {
        /// <summary>
        /// The row arrives as ready JSON text with the row's key as "pk"; editCell and
        /// editCellRowPK are optional and default to null.
        /// </summary>
        public AjaxUpdateGridRowAction(string gridClientId, Guid pk, string gridData, string EditCell = null, string EditCellRowPK = null)
            : base("updateGridRow")
        {
            this.GridId = gridClientId;
            this.GridData = gridData;
            // 22 places the row update before the toolbar refresh at 25.
            this.SortIndex = 22;
            this.ColPK = pk;
            this.EditCell = EditCell;
            this.EditCellRowPK = EditCellRowPK;
        }

        [DataMember(IsRequired = true, Name = "gridId")]
        public string GridId { get; set; }

        [DataMember(IsRequired = true, Name = "pk")]
        public Guid ColPK { get; set; }

        [DataMember(IsRequired = true, Name = "gridData")]
        public string GridData { get; set; }

        [DataMember(IsRequired = false, Name = "editCell")]
        public string EditCell { get; set; }

        [DataMember(IsRequired = false, Name = "editCellRowPK")]
        public string EditCellRowPK { get; set; }
    }

    // For changes see the corresponding javascript file
    [DataContract(IsReference = false)]
    public class AjaxUpdateChartAction : AjaxResponseAction
    {
        /// <summary>
        /// categoryData is optional and defaults to null, while div and chartData are required
        /// members.
        /// </summary>
        public AjaxUpdateChartAction(string div, string data, string categoryData = null)
            : base("updateChart")
        {
            this.Div = div;
            this.ChartData = data;
            this.CategoryData = categoryData;
            this.SortIndex = 3;
        }

        [DataMember(IsRequired = true, Name = "chartData")]
        public string ChartData { get; set; }

        [DataMember(IsRequired = false, Name = "categoryData")]
        public string CategoryData { get; set; }

        [DataMember(IsRequired = true, Name = "div")]
        public string Div { get; set; }
    }

    [DataContract(IsReference = false)]
    public class AjaxUpdateToolbarAction : AjaxResponseAction
    {
        public AjaxUpdateToolbarAction(string toolbarData, string toolbarId)
            : base("updateToolbarSource")
        {
            this.ToolbarData = toolbarData;
            this.ToolbarId = toolbarId;
            this.SortIndex = 25; // order after gridrow update
        }

        [DataMember(IsRequired = true, Name = "toolbarData")]
        public string ToolbarData { get; set; }

        [DataMember(IsRequired = true, Name = "toolbarId")]
        public string ToolbarId { get; set; }
    }

    [DataContract(IsReference = false)]
    public class AjaxShowAlertAction : AjaxResponseAction
    {
        /// <summary>
        /// The text is sent as given, without the HTML encoding that AjaxShowInfoAction applies.
        /// </summary>
        public AjaxShowAlertAction(string alertText)
            : base("showAlert")
        {
            this.AlertText = alertText;
            this.SortIndex = 2;
        }

        [DataMember(IsRequired = true, Name = "alertText")]
        public string AlertText { get; set; }
    }
    [DataContract(IsReference = false)]
    public class AjaxShowInfoAction : AjaxResponseAction
    {
        public AjaxShowInfoAction(string infoText, string popUpTitle)
            : base("showInfo")
        {
            // The text is HTML-encoded first, so any markup in it is shown as text, and each line
            // break gets a <br> after it; the <br> tags and the anchors added below are then the
            // only markup.
            infoText = System.Net.WebUtility.HtmlEncode(infoText).Replace("\n", "\n<br>");

            // Splitting on single spaces only means words joined by a line break stay one token,
            // and String.Join puts the same single spaces back.
            string[] words = infoText.Split(' ');
            string mailPattern = @"^(?=.*@)(?=.*\.).*$";
            string hrefPattern = @"^(?=(www\.|http(s?):\/\/))(?=.*\.).*$";
            var regMail = new System.Text.RegularExpressions.Regex(mailPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var regHREF = new System.Text.RegularExpressions.Regex(hrefPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            for (int i = 0; i < words.Length; i++)
            {
                // Only matching words are replaced, each by an anchor built from the trimmed word;
                // all other words keep their original text.
                var word = words[i].Trim();
                // Links are tested before mail, so a word that matches both becomes a web link.
                if (regHREF.IsMatch(word))
                {
                    if (Uri.IsWellFormedUriString(word, UriKind.Absolute))
                    {
                        words[i] = word.Replace(word, String.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", word, word));
                    }
                    else
                    {
                        words[i] = word.Replace(word, String.Format("<a href=\"http://{0}\" target=\"_blank\">{1}</a>", word, word));
                    }
                }
                else if (regMail.IsMatch(word))
                {
                    words[i] = word.Replace(word, String.Format("<a href=\"mailto:{0}\" target=\"_blank\">{1}</a>", word, word));
                }
            }
            infoText = String.Join(" ", words);

            this.InfoText = infoText;
            this.PopUpTitle = popUpTitle;
            this.SortIndex = 3;
        }

        [DataMember(IsRequired = true, Name = "infoText")]
        public string InfoText { get; set; }

        [DataMember(IsRequired = true, Name = "popUpTitle")]
        public string PopUpTitle { get; set; }
    }

    [DataContract(IsReference = false)]
    public class AjaxClearMessageStackAction : AjaxResponseAction
    {
        /// <summary>
        /// Carries no payload of its own, only the action name and its SortIndex.
        /// </summary>
        public AjaxClearMessageStackAction()
            : base("clearMessageStack")
        {
            this.SortIndex = 3;
        }
    }

    [DataContract(IsReference = false)]
    public class AjaxConfirmAction : AjaxResponseAction
    {
        public AjaxConfirmAction(string msg)
            : base("doConfirm")
        {
            Message = msg;
            this.SortIndex = 100; // should be last
        }

        [DataMember(IsRequired = true, Name = "msg")]
        public string Message { get; set; }

        /// <summary>
        /// Not set by the constructor, so it is false unless the caller sets it afterwards.
        /// </summary>
        [DataMember(IsRequired = true, Name = "postbackWhenNotConfirmed")]
        public bool PostbackWhenNotConfirmed { get; set; }
    }

    [DataContract(IsReference = false)]
    public class AjaxMessageboxAction : AjaxResponseAction
    {
        public AjaxMessageboxAction(string msg)
            : base("openMessagebox")
        {
            Message = msg;
            this.SortIndex = 100; // should be last
            this.Buttons = AjaxResponse.MessageboxButtons.YesNoCancel;
        }

        [DataMember(IsRequired = true, Name = "msg")]
        public string Message { get; set; }

        /// <summary>
        /// Buttons itself is kept out of the JSON and sent through Btns as the enum member's name;
        /// a value that is not a defined member gives null.
        /// </summary>
        [JsonIgnore]
        public AjaxResponse.MessageboxButtons Buttons { get; set; }

        [DataMember(IsRequired = true, Name = "btns")]
        string Btns { get { return Enum.GetName(typeof(AjaxResponse.MessageboxButtons), Buttons);} }
    }

    // For changes see the corresponding javascript file
    [DataContract(IsReference = false)]
    public class AjaxShowDialogAction : AjaxResponseAction
    {
        public AjaxShowDialogAction(string url, string title, int width = 900, int height = 500, bool fullHeight = false,
                                    bool fullWidth = false, string dialogname = null, bool ensureDataStorage = true, bool openHidden = false, bool closeParentOnX = false, 
                                    bool callParentOnXIfPageButtonUebernehmenUsed = false, bool callOnDialogClosedAfterDialogWasClosed = false,
                                    string dialogClass = "")
            : base("showDialog")
        {
            this.Url = url;
            this.Width = width;
            this.Height = height;
            // A null or empty title is replaced by a single space, so "title" never goes out
            // empty.
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }
            else
            {
                this.Title = " ";
            }
            this.FullHeight = fullHeight;
            this.FullWidth = fullWidth;
            this.SortIndex = 50; // should be before others but not too early
            this.Dialogname = dialogname;
            this.EnsureDataStorage = ensureDataStorage;
            this.OpenHidden = openHidden;
            this.CloseParentOnX = closeParentOnX;
            this.CallParentOnXIfPageButtonUebernehmenUsed = callParentOnXIfPageButtonUebernehmenUsed;
            this.CallOnDialogClosedAfterDialogWasClosed = callOnDialogClosedAfterDialogWasClosed;
            this.DialogClass = dialogClass;
        }

        [DataMember(IsRequired = true, Name = "url")]
        public string Url { get; set; }

        [DataMember(IsRequired = true, Name = "width")]
        public int Width { get; set; }

        [DataMember(IsRequired = true, Name = "height")]
        public int Height { get; set; }

        [DataMember(IsRequired = true, Name = "fullHeight")]
        public bool FullHeight { get; set; }

        [DataMember(IsRequired = true, Name = "fullWidth")]
        public bool FullWidth { get; set; }
        
        [DataMember(IsRequired = true, Name = "title")]
        public string Title { get; set; }

        [DataMember(IsRequired = false, Name = "dialogClass")]
        public string DialogClass { get; set; }

        [DataMember(IsRequired = true, Name = "dialogname")]
        public string Dialogname { get; set; }

        [DataMember(IsRequired = true, Name = "ensureDataStorage")]
        public bool EnsureDataStorage { get; set; }

        /// <summary>
        /// CloseOnLostFocus is not a constructor parameter, so it stays false, and is left out of
        /// the JSON, unless it is set afterwards; the other optional flags below are likewise
        /// omitted while false.
        /// </summary>
        [DataMember(IsRequired = false, Name = "closeOnLostFocus", EmitDefaultValue = false)]
        public bool CloseOnLostFocus { get; set; }

        [DataMember(IsRequired = false, Name = "openHidden", EmitDefaultValue = false)]
        public bool OpenHidden { get; set; }

        [DataMember(IsRequired = false, Name = "closeParentOnX", EmitDefaultValue = false)]
        public bool CloseParentOnX { get; set; }

        [DataMember(IsRequired = false, Name = "callParentOnXIfPageButtonUebernehmenUsed", EmitDefaultValue = false)]
        public bool CallParentOnXIfPageButtonUebernehmenUsed { get; set; }

        [DataMember(IsRequired = false, Name = "callOnDialogClosedAfterDialogWasClosed", EmitDefaultValue = false)]
        public bool CallOnDialogClosedAfterDialogWasClosed { get; set; }
    }

    // For changes see the corresponding javascript file
    public class AjaxSetDirtyAction : AjaxResponseAction
    {
        public AjaxSetDirtyAction(bool isDirty, string controlId = null) : base("setDirty")
        {
            this.IsDirty = isDirty;
            this.ControlId = controlId;
            this.SortIndex = 90;
        }

        /// <summary>
        /// isDirty is written whether true or false, while controlID is left out while null.
        /// </summary>
        [DataMember(IsRequired = false, Name = "isDirty", EmitDefaultValue = true)]
        public bool IsDirty { get; set; }

        [DataMember(IsRequired = false, Name = "controlID", EmitDefaultValue = false)]
        public string ControlId { get; set; }
    }

    [DataContract(IsReference = false)]
    public class AjaxCloseDialogAction : AjaxResponseAction
    {
        public AjaxCloseDialogAction(string url, bool callParent = false, string resultStr = null, string objectKeyName = null, ILookUpParameter lp = null)
            : base("closeDialog")
        {
            this.Url = url; 
            this.ResultString = resultStr;
            this.CallParent = callParent;
            this.ObjectKeyName = objectKeyName;
            // StorageKey is taken from the lookup parameter only when one is given; otherwise it
            // stays null and is left out of the JSON.
            if(lp != null)
            {
                this.StorageKey = lp.StorageKey;
            }
            this.SortIndex = 200; // has to be at end becouse after it is called the parent could not have to be valid
        }

        [DataMember(IsRequired = true, Name = "url")]
        public string Url { get; set; }

        [DataMember(IsRequired = false, Name = "callParent", EmitDefaultValue = true)]
        public bool CallParent { get; set; }

        [DataMember(IsRequired = false, Name = "resultString", EmitDefaultValue = false)]
        public string ResultString { get; set; }

        [DataMember(IsRequired = false, Name = "objectKeyName", EmitDefaultValue = false)]
        public string ObjectKeyName { get; set; }

        [DataMember(IsRequired = false, Name = "storageKey", EmitDefaultValue = false)]
        public string StorageKey { get; set; }
    }

    [DataContract(IsReference = false)]
    public class UpdateContextMenueAction : AjaxResponseAction
    {
        public UpdateContextMenueAction(string controlID, List<Guid> selectedKeys
            , List<KoToolbarButton> buttons)
            : base("updateContextMenueItems")
        {
            this.ControlID = controlID;
            // The key and button lists are stored as the same list objects that were passed in,
            // not copies.
            this.SelectedKeys = selectedKeys;
            this.ToolbarButtons = buttons;
            this.SortIndex = 91;
        }

        [DataMember(IsRequired = true, Name = "buttons")]
        public List<KoToolbarButton> ToolbarButtons { get; set; }

        [DataMember(IsRequired = true, Name = "keyArr")]
        public List<Guid> SelectedKeys { get; set; }

        [DataMember(IsRequired = true, Name = "controlID")]
        public string ControlID { get; set; }
    }

    [DataContract(IsReference = false)]
    public class AjaxSetUebernehmenHitAction : AjaxResponseAction
    {
        /// <summary>
        /// Carries no payload of its own; it only sends the action name with SortIndex 100.
        /// </summary>
        public AjaxSetUebernehmenHitAction()
            : base("setPageButtonUebernehmenAsHit")
        {
            this.SortIndex = 100;
        }
    }
}
