using System.Collections.Generic;

namespace WebApp.Interfaces
{
    /// <summary>
    /// Catalogue of shared icon instances. Each enum value maps to one static WebImagePath. Several
    /// fields point to the same sprite symbol, so different image types can render identically.
    /// </summary>
    public class WebImages
    {
        #region Statisch fields
        /// <summary>
        /// This is a const, so it is usable by the field initializers below regardless of their
        /// textual order.
        /// </summary>
        private const string _defaultImagePath = @"images/webImages/";

        /// <summary>
        /// Always reset to an empty list by the static constructor. Nothing in this class adds to
        /// it.
        /// </summary>
        public static List<WebImagePath> WebImageList = null;

        ////////// Basic Icons

        private static readonly WebImagePath _Null = new WebImagePath("");

        /// <summary>
        /// Replaced by svg 'Status_Red'
        /// </summary>
        private static readonly WebImagePath _statusColorRed = new WebImagePath("Status_Red");

        /// <summary>
        /// Replaced by svg 'Status_Green'
        /// </summary>
        private static readonly WebImagePath _statusColorGreen = new WebImagePath("Status_Green");

        /// <summary>
        /// Replaced by svg 'Status_Yellow'
        /// </summary>
        private static readonly WebImagePath _statusColorYellow = new WebImagePath("Status_Yellow");

        /// <summary>
        /// Replaced by: Status_Red
        /// </summary>
        private static readonly WebImagePath _statusRed = new WebImagePath("Status_Red");

        /// <summary>
        /// Replaced by: Status_Amber
        /// </summary>
        private static readonly WebImagePath _statusAmber = new WebImagePath("Status_Amber");

        /// <summary>
        /// Replaced by : Status_Black
        /// </summary>
        private static readonly WebImagePath _statusBlack = new WebImagePath("Status_Black");

        /// <summary>
        /// Replaced by: Status_Grey
        /// </summary>
        private static readonly WebImagePath _statusGrey = new WebImagePath("Status_Grey");

        /// <summary>
        /// Replaced by: Status_Green
        /// </summary>
        private static readonly WebImagePath _statusGreen = new WebImagePath("Status_Green");
 
        /// <summary>
        /// Replaced by: Status_White
        /// </summary>
        private static readonly WebImagePath _statusWhite = new WebImagePath("Status_White");

        /// <summary>
        /// Replaced by: File_Excel
        /// </summary>
        private static readonly WebImagePath _excelExport = new WebImagePath("File_Excel");

        /// <summary>
        /// Replaced by: File_Word
        /// </summary>
        private static readonly WebImagePath _wordExport = new WebImagePath("File_Word");

        /// <summary>
        /// Replaced by: File_PDF
        /// </summary>
        private static readonly WebImagePath _pdfExport = new WebImagePath("File_PDF");

        /// <summary>
        /// Replaced by : Message_Info
        /// </summary>
        private static readonly WebImagePath _info = new WebImagePath("Message_Info");

        /// <summary>
        /// Replaced by : Message_Error_red
        /// </summary>
        private static readonly WebImagePath _Error = new WebImagePath("Message_Error_red");

        /// <summary>
        /// Replaced by : Message_Error_blue
        /// </summary>
        private static readonly WebImagePath _ErrorBlue = new WebImagePath("Message_Error_blue");

        /// <summary>
        /// Replaced by: Inspection_Warning
        /// </summary>
        private static readonly WebImagePath _NotInspected = new WebImagePath("Inspection_Warning");

        /// <summary>
        /// Replaced by svg: Message_Warning_default
        /// </summary>
        private static readonly WebImagePath _Warning = new WebImagePath("Message_Warning_default");

        /// <summary>
        /// Replaced by svg: Message_Warning_yellow 
        /// </summary>
        private static readonly WebImagePath _WarningYellow = new WebImagePath("Message_Warning_yellow");

        /// <summary>
        /// Replaced by: Settings
        /// </summary>
        private static readonly WebImagePath _settings = new WebImagePath("Settings");

        /// <summary>
        /// Replaced by: Setting_Reset
        /// </summary>
        private static readonly WebImagePath _resetSettings = new WebImagePath("Setting_Reset");

        /// <summary>
        /// Replaced by: Setting_Save
        /// </summary>
        private static readonly WebImagePath _SaveDefaultSettings = new WebImagePath("Setting_Save");

        /// <summary>
        /// Replaced by: Setting_Delete
        /// </summary>
        private static readonly WebImagePath _DeleteDefaultSettings = new WebImagePath("Setting_Delete");

        /// <summary>
        /// Replaced by: Caret_Left
        /// </summary>
        private static readonly WebImagePath _caretLeft = new WebImagePath("Caret_Left");

        /// <summary>
        /// Replaced by: Caret_Right
        /// </summary>
        private static readonly WebImagePath _caretRight = new WebImagePath("Caret_Right");

        /// <summary>
        /// Replaced by: Caret_Up
        /// </summary>
        private static readonly WebImagePath _caretUp = new WebImagePath("Caret_Up");

        /// <summary>
        /// Replaced by: Caret_Down
        /// </summary>
        private static readonly WebImagePath _caretDown = new WebImagePath("Caret_Down");

        /// <summary>
        /// Replaced by: Arrow_East_blue
        /// </summary>
        private static readonly WebImagePath _Next = new WebImagePath("Arrow_East_blue");

        /// <summary>
        /// Replaced by: Arrow_West_blue
        /// </summary>
        private static readonly WebImagePath _Previous = new WebImagePath("Arrow_West_blue");

        /// <summary>
        /// Replaced by: Arrow_South_blue
        /// </summary>
        private static readonly WebImagePath _Down = new WebImagePath("Arrow_South_blue");

        /// <summary>
        /// Replaced by: Arrow_North_blue
        /// </summary>
        private static readonly WebImagePath _Up = new WebImagePath("Arrow_North_blue");

        /// <summary>
        /// Replaced by: Arrow_East_grey
        /// </summary>
        private static readonly WebImagePath _Next_grey = new WebImagePath("Arrow_East_grey");

        /// <summary>
        /// Replaced by: Arrow_West_grey
        /// </summary>
        private static readonly WebImagePath _Previous_grey = new WebImagePath("Arrow_West_grey");

        /// <summary>
        /// Replaced by: Arrow_South_grey
        /// </summary>
        private static readonly WebImagePath _Down_grey = new WebImagePath("Arrow_South_grey");

        /// <summary>
        /// Replaced by:Arrow_North_grey
        /// </summary>
        private static readonly WebImagePath _Up_grey = new WebImagePath("Arrow_North_grey");

        /// <summary>
        /// Replaced by: Arrow_North_grey
        /// </summary>
        private static readonly WebImagePath _arrowNorthGrey = new WebImagePath("Arrow_North_grey");

        /// <summary>
        /// Replaced by: Arrow_South_grey
        /// </summary>
        private static readonly WebImagePath _arrowSouthGrey = new WebImagePath("Arrow_South_grey");

        /// <summary>
        /// Replaced by: Arrow_West_grey
        /// </summary>
        private static readonly WebImagePath _arrowWestGrey = new WebImagePath("Arrow_West_grey");

        /// <summary>
        /// Replaced by: Arrow_East_grey
        /// </summary>
        private static readonly WebImagePath _arrowEastGrey = new WebImagePath("Arrow_East_grey");

        /// <summary>
        /// Replaced by: Arrow_North_blue
        /// </summary>
        private static readonly WebImagePath _arrowNorthBlue = new WebImagePath("Arrow_North_blue");

        /// <summary>
        /// Replaced by: Arrow_South_blue
        /// </summary>
        private static readonly WebImagePath _arrowSouthBlue = new WebImagePath("Arrow_South_blue");

        /// <summary>
        /// Replaced by: Arrow_West_blue
        /// </summary>
        private static readonly WebImagePath _arrowWestBlue = new WebImagePath("Arrow_West_blue");

        /// <summary>
        /// Replaced by: Arrow_East_blue
        /// </summary>
        private static readonly WebImagePath _arrowEastBlue = new WebImagePath("Arrow_East_blue");

        /// <summary>
        /// Replaced by: Arrow_North_red
        /// </summary>
        private static readonly WebImagePath _arrowNorthRed = new WebImagePath("Arrow_North_red");

        /// <summary>
        /// Replaced by: Arrow_South_red
        /// </summary>
        private static readonly WebImagePath _arrowSouthRed = new WebImagePath("Arrow_South_red");

        /// <summary>
        /// Replaced by: Arrow_West_red
        /// </summary>
        private static readonly WebImagePath _arrowWestRed = new WebImagePath("Arrow_West_red");

        /// <summary>
        /// Replaced by: Arrow_East_red
        /// </summary>
        private static readonly WebImagePath _arrowEastRed = new WebImagePath("Arrow_East_red");

        /// <summary>
        /// Replaced by: Arrow_North_green
        /// </summary>
        private static readonly WebImagePath _arrowNorthGreen = new WebImagePath("Arrow_North_green");

        /// <summary>
        /// Replaced by: Arrow_South_green
        /// </summary>
        private static readonly WebImagePath _arrowSouthGreen = new WebImagePath("Arrow_South_green");

        /// <summary>
        /// Replaced by: Arrow_West_green
        /// </summary>
        private static readonly WebImagePath _arrowWestGreen = new WebImagePath("Arrow_West_green");

        /// <summary>
        /// Replaced by: Arrow_East_green
        /// </summary>
        private static readonly WebImagePath _arrowEastGreen = new WebImagePath("Arrow_East_green");

        /// <summary>
        /// Replaced by: Paging_Next_grey
        /// </summary>
        private static readonly WebImagePath _Paging_Next = new WebImagePath("Paging_Next_grey");

        /// <summary>
        /// Replaced by: Paging_Prev_grey
        /// </summary>
        private static readonly WebImagePath _Paging_Previous = new WebImagePath("Paging_Prev_grey");

        /// <summary>
        /// Replaced by: Paging_Last_grey
        /// </summary>
        private static readonly WebImagePath _Paging_Last = new WebImagePath("Paging_Last_grey");

        /// <summary>
        /// Replaced by: Paging_First_grey
        /// </summary>
        private static readonly WebImagePath _Paging_First = new WebImagePath("Paging_First_grey");

        /// <summary>
        /// Replaced by: File_Add
        /// </summary>
        private static readonly WebImagePath _addFile = new WebImagePath("File_Add");

        /// <summary>
        /// Replaced by: File_Edit
        /// </summary>
        private static readonly WebImagePath _edit = new WebImagePath("File_Edit");

        /// <summary>
        /// Replaced by: File_Edit
        /// </summary>
        private static readonly WebImagePath _new24DocumentEdit = new WebImagePath("File_Edit");

         /// <summary>
        /// Replaced by: File_Edit
        /// </summary>
        private static readonly WebImagePath _old24DocumentEdit = new WebImagePath("File_Edit");

        /// <summary>
        /// Replaced by: File_Edit
        /// </summary>
        private static readonly WebImagePath _editFile = new WebImagePath("File_Edit");

        /// <summary>
        /// Replaced by: File_Reject
        /// </summary>
        private static readonly WebImagePath _rejectFile = new WebImagePath("File_Reject");

        /// <summary>
        /// Replaced by: File_Accept
        /// </summary>
        private static readonly WebImagePath _acceptFile = new WebImagePath("File_Accept");

        /// <summary>
        /// Replaced by: File_Preview
        /// </summary>
        private static readonly WebImagePath _Preview_Invoice = new WebImagePath("File_Preview");

        /// <summary>
        /// Replaced by: File_Preview1
        /// </summary>
        private static readonly WebImagePath _File_Preview1 = new WebImagePath("File_Preview1");

        /// <summary>
        /// Replaced by: File_Reset
        /// </summary>
        private static readonly WebImagePath _Reset_Invoice = new WebImagePath("File_Reset");

        /// <summary>
        /// Replaced by: File_Accept
        /// </summary>
        private static readonly WebImagePath _Finish_Invoice = new WebImagePath("File_Accept");

        /// <summary>
        /// Replaced by: File_History
        /// </summary>
        private static readonly WebImagePath _DocumentHistory = new WebImagePath("File_History");
        
        /// <summary>
        /// Replaced by: File_Transfer
        /// </summary>
        private static readonly WebImagePath _DocumentTransfer = new WebImagePath("File_Transfer");

        /// <summary>
        /// Replaced by: File_Expenses
        /// </summary>
        private static readonly WebImagePath _Expenses = new WebImagePath(@"File_Expenses");

        /// <summary>
        /// Replaced by: File_Copy1
        /// </summary>
        private static readonly WebImagePath _Copy = new WebImagePath("File_Copy1");

        /// <summary>
        /// Replaced by: File_View
        /// </summary>
        private static readonly WebImagePath _view = new WebImagePath("File_View");

        /// <summary>
        /// Replaced by: File_Cluster
        /// </summary>
        private static readonly WebImagePath _Cluster_Files = new WebImagePath("File_Cluster");

        /// <summary>
        /// Replaced by: File_Add1
        /// </summary>
        private static readonly WebImagePath _new = new WebImagePath("File_Add1");

        /// <summary>
        /// Replaced by: Note
        /// </summary>
        private static readonly WebImagePath _note = new WebImagePath("Note");

        /// <summary>
        /// Replaced by: Note_Ok
        /// </summary>
        private static readonly WebImagePath _NoteOk = new WebImagePath("Note_Ok");

        /// <summary>
        /// Replaced by: Note_Not_Certified
        /// </summary>
        private static readonly WebImagePath _NoteNotCertified = new WebImagePath("Note_Not_Certified");

        /// <summary>
        /// Replaced by: Folder
        /// </summary>
        private static readonly WebImagePath _Folder = new WebImagePath("Folder");

        /// <summary>
        /// Replaced by: Folder_Out
        /// </summary>
        private static readonly WebImagePath _Folder_Out = new WebImagePath("Folder_Out");

        /// <summary>
        /// Replaced by: Lock_Closed
        /// </summary>
        private static readonly WebImagePath _Lock_closed = new WebImagePath("Lock_Closed");

        /// <summary>
        /// Replaced by: Lock_Open
        /// </summary>
        private static readonly WebImagePath _Lock_open = new WebImagePath("Lock_Open");

        /// <summary>
        /// Replaced by: Certificate
        /// </summary>
        private static readonly WebImagePath _Certificate = new WebImagePath("Certificate");

        /// <summary>
        /// Replaced by: Certificate_Delete
        /// </summary>
        private static readonly WebImagePath _Delete_Certificate = new WebImagePath("Certificate_Delete");

        /// <summary>
        /// Replaced by: Certificate_Edit
        /// </summary>
        private static readonly WebImagePath _Edit_Certificate = new WebImagePath("Certificate_Edit");

        /// <summary>
        /// Replaced by: Certificate_Ok
        /// </summary>
        private static readonly WebImagePath _Ok_Certificate = new WebImagePath("Certificate_Ok");

        /// <summary>
        /// Replaced by: Certificate_TakeOver
        /// </summary>
        private static readonly WebImagePath _TakeOver_Certificate = new WebImagePath("Certificate_TakeOver");

        /// <summary>
        /// Replaced by: Certificate_Preview
        /// </summary>
        private static readonly WebImagePath _Preview_Certificate = new WebImagePath("Certificate_Preview");

        /// <summary>
        /// Replaced by: Process_Step_1
        /// </summary>
        private static readonly WebImagePath _progressStep1 = new WebImagePath(@"Process_Step_1");

        /// <summary>
        /// Replaced by: Process_Step_2
        /// </summary>
        private static readonly WebImagePath _progressStep2 = new WebImagePath(@"Process_Step_2");

        /// <summary>
        /// Replaced by: Process_Step_3
        /// </summary>
        private static readonly WebImagePath _progressStep3 = new WebImagePath(@"Process_Step_3");

        /// <summary>
        /// Replaced by: Process_Step_4
        /// </summary>
        private static readonly WebImagePath _progressStep4 = new WebImagePath(@"Process_Step_4");

        /// <summary>
        /// Replaced by: User_Contact2
        /// </summary>
        private static readonly WebImagePath _User = new WebImagePath("User_Contact2");

        /// <summary>
        /// Replaced by: User_Open
        /// </summary>
        private static readonly WebImagePath _User_Open = new WebImagePath("User_Open");

        /// <summary>
        /// Replaced by: User_Add
        /// </summary>
        private static readonly WebImagePath _Add_User = new WebImagePath("User_Add");

        /// <summary>
        /// Replaced by: User_Remove
        /// </summary>
        private static readonly WebImagePath _PersonRemove = new WebImagePath("User_Remove");

        /// <summary>
        /// Replaced by: User_Information
        /// </summary>
        private static readonly WebImagePath _ContactInfo = new WebImagePath("User_Information");

        /// <summary>
        /// Replaced by: User_Edit
        /// </summary>
        private static readonly WebImagePath _User_Edit = new WebImagePath("User_Edit");

        /// <summary>
        /// Replaced by: Attachment
        /// </summary>
        private static readonly WebImagePath _Attachment = new WebImagePath("Attachment");

        /// <summary>
        /// Replaced by: Attachment_Exists
        /// </summary>
        private static readonly WebImagePath _AttachmentAvailable = new WebImagePath("Attachment_Exists");

        /// <summary>
        /// Replaced by: Attachment_Undo
        /// </summary>
        private static readonly WebImagePath _FileLink = new WebImagePath("Attachment_Undo");

        /// <summary>
        /// Replaced by: Save
        /// </summary>
        private static readonly WebImagePath _save = new WebImagePath("Save");

        /// <summary>
        /// Replaced by: Upload_Submit
        /// </summary>
        private static readonly WebImagePath _Submit = new WebImagePath("Upload_Submit");

        /// <summary>
        /// Replaced by: Download
        /// </summary>
        private static readonly WebImagePath _download = new WebImagePath("Download");

        /// <summary>
        /// Replaced by: Print
        /// </summary>
        private static readonly WebImagePath _print = new WebImagePath("Print");

        /// <summary>
        /// Replaced by: Refresh
        /// </summary>
        private static readonly WebImagePath _refresh = new WebImagePath("Refresh");

        /// <summary>
        /// Sprite symbol Request_blue.
        /// </summary>
        private static readonly WebImagePath _RequestBlue = new WebImagePath("Request_blue");

        /// <summary>
        /// Replaced by: World
        /// </summary>
        private static readonly WebImagePath _World = new WebImagePath("World");

        /// <summary>
        /// Replaced by: World_Blue
        /// </summary>
        private static readonly WebImagePath _openLink = new WebImagePath("World_Blue");

        /// <summary>
        /// Replaced by: Filter_Reset
        /// </summary>
        private static readonly WebImagePath _resetFilter = new WebImagePath("Filter_Reset");

        /// <summary>
        /// Replaced by: Font_Increase
        /// </summary>
        private static readonly WebImagePath _IncreaseFont = new WebImagePath("Font_Increase");

        /// <summary>
        /// Replaced by: Font_Decrease
        /// </summary>
        private static readonly WebImagePath _DecreaseFont = new WebImagePath("Font_Decrease");

        /// <summary>
        /// Replaced by: Undo
        /// </summary>
        private static readonly WebImagePath _Undo = new WebImagePath("Undo");

        /// <summary>
        /// Replaced by: Add
        /// </summary>
        private static readonly WebImagePath _Add = new WebImagePath("Add");

        /// <summary>
        /// Replaced by: Edit
        /// </summary>
        private static readonly WebImagePath _EditHighlighted = new WebImagePath("Edit");

        /// <summary>
        /// Replaced by: Inactive
        /// </summary>
        private static readonly WebImagePath _Inactive = new WebImagePath("Inactive");

        /// <summary>
        /// Replaced by: Trash
        /// </summary>
        private static readonly WebImagePath _Trash = new WebImagePath("Trash");


        /// <summary>
        /// Replaced by: Check_blue
        /// </summary>
        private static readonly WebImagePath _new24Check2 = new WebImagePath(@"Check_blue");

        /// <summary>
        /// Replaced by: Check_blue
        /// </summary>
        private static readonly WebImagePath _old24Check2 = new WebImagePath(@"Check_blue");

        /// <summary>
        /// Replaced by: Check_blue
        /// </summary>
        private static readonly WebImagePath _readyToSend = new WebImagePath("Check_blue");

        /// <summary>
        /// Replaced by: Check_grey_dark
        /// </summary>
        private static readonly WebImagePath _CheckDarkGray = new WebImagePath("Check_grey_dark");

        /// <summary>
        /// Replaced by: Check_green
        /// </summary>
        private static readonly WebImagePath _CheckGreen = new WebImagePath("Check_green");

        /// <summary>
        /// Replaced by: Close_red
        /// </summary>
        private static readonly WebImagePath _CloseRed = new WebImagePath("Close_red");

        /// <summary>
        /// Replaced by: Close_blue
        /// </summary>
        private static readonly WebImagePath _close = new WebImagePath("Close_blue");

        /// <summary>
        /// Replaced by: Zoom_In
        /// </summary>
        private static readonly WebImagePath _ZoomIn = new WebImagePath("Zoom_In");

        /// <summary>
        /// Replaced by: Zoom_Out
        /// </summary>
        private static readonly WebImagePath _ZoomOut = new WebImagePath("Zoom_Out");

        /// <summary>
        /// Replaced by: Zoom_Fit
        /// </summary>
        private static readonly WebImagePath _ZoomToFit = new WebImagePath("Zoom_Fit");

        /// <summary>
        /// Replaced by: Focus_Open
        /// </summary>
        private static readonly WebImagePath _Open_Focussed = new WebImagePath("Focus_Open");

        /// <summary>
        /// Replaced by: Focus_Close
        /// </summary>
        private static readonly WebImagePath _Close_Focussed = new WebImagePath("Focus_Close");

        /// <summary>
        /// Replaced by: Focus
        /// </summary>
        private static readonly WebImagePath _focus = new WebImagePath("Focus");

        /// <summary>
        /// Replaced by Cal_Edit
        /// </summary>
        private static readonly WebImagePath _Extend_Deadline = new WebImagePath("Cal_Edit");


        /// <summary>
        /// Replaced by: Show_ActiveInactive
        /// </summary>
        private static readonly WebImagePath _Show_ActiveInactive = new WebImagePath("Show_ActiveInactive");

        /// <summary>
        /// Replaced by: Visibility_Show_grey
        /// </summary>
        private static readonly WebImagePath _Show = new WebImagePath("Visibility_Show_grey");

        /// <summary>
        /// Replaced by: Visibility_Hide
        /// </summary>
        private static readonly WebImagePath _Hide = new WebImagePath("Visibility_Hide");

        /// <summary>
        /// Replaced by: Return_Files
        /// </summary>
        private static readonly WebImagePath _Return_Files = new WebImagePath("Return_Files");

        /// <summary>
        /// Replaced by: Return_Goods
        /// </summary>
        private static readonly WebImagePath _returnGoods = new WebImagePath("Return_Goods");

        /// <summary>
        /// Replaced by: Import_File
        /// </summary>
        private static readonly WebImagePath _importFile = new WebImagePath("Import_File");

        /// <summary>
        /// Replaced by: In_Progress
        /// </summary>
        private static readonly WebImagePath _inProgress = new WebImagePath("In_Progress");

        /// <summary>
        /// Replaced by: Queue
        /// </summary>
        private static readonly WebImagePath _queue = new WebImagePath("Queue");

        /// <summary>
        /// Replaced by: Mail
        /// </summary>
        private static readonly WebImagePath _Mail = new WebImagePath("Mail");

        /// <summary>
        /// Replaced by: Mail_NewMessage
        /// </summary>
        private static readonly WebImagePath _Mail_NewMessage = new WebImagePath("Mail_NewMessage");

        /// <summary>
        /// One of the few non-sprite images. It is a PNG that is only available in 16x16 and 24x24.
        /// Its file name comes out as Merge_Checkpoint plus the size suffix.
        /// </summary>
        private static readonly WebImagePath _mergeCheckpoint = new WebImagePath("Merge_Checkpoint", _defaultImagePath, "png", WebImageSizeAvailable._16x16 | WebImageSizeAvailable._24x24, false);

        /// <summary>
        /// Replaced by: Checklist
        /// </summary>
        private static readonly WebImagePath _checklist = new WebImagePath("Checklist");

        /// <summary>
        /// Replaced by: Delete
        /// </summary>
        private static readonly WebImagePath _DeleteLkpBtn = new WebImagePath("Delete");

        /// <summary>
        /// Replaced by: Search
        /// </summary>
        private static readonly WebImagePath _search = new WebImagePath("Search");

        /// <summary>
        /// This is a PNG that is only available in 16x16 and 24x24, resolved through the
        /// size-suffix path rather than the sprite.
        /// </summary>
        private static readonly WebImagePath _Tags = new WebImagePath("Tags", _defaultImagePath, "png", WebImageSizeAvailable._16x16 | WebImageSizeAvailable._24x24, false);

        /// <summary>
        /// Replaced by: CFO_Certificate
        /// </summary>
        private static readonly WebImagePath _blueCircleC = new WebImagePath(@"CFO_Certificate");

        /// <summary>
        /// Replaced by: MSC_IGA
        /// </summary>
        private static readonly WebImagePath _blueCircleI = new WebImagePath(@"MSC_IGA");

        /// <summary>
        /// Replaced by: MSC_Group_Manager
        /// </summary>
        private static readonly WebImagePath _blueCircleG = new WebImagePath(@"MSC_Group_Manager");

        /// <summary>
        /// Replaced by: MSC_Multiside
        /// </summary>
        private static readonly WebImagePath _blueCircleM = new WebImagePath(@"MSC_Multiside");

        /// <summary>
        /// This is a PNG available in all sizes. Unlike the other blue circles, it is not taken
        /// from the sprite.
        /// </summary>
        private static readonly WebImagePath _blueCircleS = new WebImagePath(@"blueCircleS", _defaultImagePath, "png", WebImageSizeAvailable.All, false);

        #endregion

        /// <summary>
        /// Returns the same instance that getImagePath gives for WebImageTypes.Edit.
        /// </summary>
        public static WebImagePath Edit
        {
            get { return _edit; }
        }

        /// <summary>
        /// All static field initializers have already run when this body executes, so the icons
        /// exist before the list is created.
        /// </summary>
        static WebImages()
        {
           WebImageList = null;
           if (WebImageList == null)
            {
                WebImageList = new List<WebImagePath>();
            }
        }

        /// <summary>
        /// Returns the shared instance, never a copy. Any WebImageTypes value not listed here
        /// returns null, so callers must handle null when new enum members are added.
        /// </summary>
        public static WebImagePath getImagePath(WebImageTypes imageType)
        {
            switch (imageType)
           {
                case WebImageTypes.Null:
                    return _Null;
                case WebImageTypes.ArrowNorthGrey:
                    return _arrowNorthGrey;
                case WebImageTypes.ArrowSouthGrey:
                    return _arrowSouthGrey;
                case WebImageTypes.ArrowWestGrey:
                    return _arrowWestGrey;
                case WebImageTypes.ArrowEastGrey:
                    return _arrowEastGrey;
                case WebImageTypes.ArrowNorthBlue:
                    return _arrowNorthBlue;
                case WebImageTypes.ArrowSouthBlue:
                    return _arrowSouthBlue;
                case WebImageTypes.ArrowWestBlue:
                    return _arrowWestBlue;
                case WebImageTypes.ArrowEastBlue:
                    return _arrowEastBlue;
                case WebImageTypes.ArrowNorthRed:
                    return _arrowNorthRed;
                case WebImageTypes.ArrowSouthRed:
                    return _arrowSouthRed;
                case WebImageTypes.ArrowWestRed:
                    return _arrowWestRed;
                case WebImageTypes.ArrowEastRed:
                    return _arrowEastRed;
                case WebImageTypes.ArrowNorthGreen:
                    return _arrowNorthGreen;
                case WebImageTypes.ArrowSouthGreen:
                    return _arrowSouthGreen;
                case WebImageTypes.ArrowWestGreen:
                    return _arrowWestGreen;
                case WebImageTypes.ArrowEastGreen:
                    return _arrowEastGreen;

                case WebImageTypes.Search:
                    return _search;
                case WebImageTypes.Attachment:
                    return _Attachment;
                case WebImageTypes.AttachmentAvailable:
                    return _AttachmentAvailable;
                case WebImageTypes.Expenses:
                    return _Expenses;
                case WebImageTypes.CaretLeft:
                    return _caretLeft;
                case WebImageTypes.CaretRight:
                    return _caretRight;
                case WebImageTypes.CaretUp:
                    return _caretUp;
                case WebImageTypes.CaretDown:
                    return _caretDown;
                case WebImageTypes.CheckDarkGray:
                    return _CheckDarkGray;

                case WebImageTypes.CheckGreen:
                    return _CheckGreen;
                case WebImageTypes.CloseRed:
                    return _CloseRed;

                case WebImageTypes.RequestBlue:
                    return _RequestBlue;

                case WebImageTypes.Paging_Next:
                    return _Paging_Next;
                case WebImageTypes.Paging_Previous:
                    return _Paging_Previous;

                case WebImageTypes.Paging_Last:
                    return _Paging_Last;

                case WebImageTypes.Paging_First:
                    return _Paging_First;
                case WebImageTypes.Next:
                    return _Next;
                case WebImageTypes.Previous:
                    return _Previous;
                case WebImageTypes.Up:
                    return _Up;
                case WebImageTypes.Down:
                    return _Down;
                case WebImageTypes.Next_grey:
                    return _Next_grey;
                case WebImageTypes.Previous_grey:
                    return _Previous_grey;
                case WebImageTypes.Up_grey:
                    return _Up_grey;
                case WebImageTypes.Down_grey:
                    return _Down_grey;

                case WebImageTypes.Submit:
                    return _Submit;
                case WebImageTypes.ContactInfo:
                    return _ContactInfo;
                case WebImageTypes.PersonRemove:
                    return _PersonRemove;
                case WebImageTypes.User:
                    return _User;
                case WebImageTypes.note:
                    return _note;
                case WebImageTypes.Cluster_Files:
                    return _Cluster_Files;
                case WebImageTypes.rejectFile:
                    return _rejectFile;
                case WebImageTypes.acceptFile:
                    return _acceptFile;
                case WebImageTypes.editFile:
                    return _editFile;
                case WebImageTypes.addFile:
                    return _addFile;
                case WebImageTypes.FilePreview1:
                    return _File_Preview1;

                case WebImageTypes.BlueCircleC:
                    return _blueCircleC;
                case WebImageTypes.BlueCircleG:
                    return _blueCircleG;
                case WebImageTypes.BlueCircleI:
                    return _blueCircleI;
                case WebImageTypes.BlueCircleM:
                    return _blueCircleM;
                case WebImageTypes.BlueCircleS:
                    return _blueCircleS;

                case WebImageTypes.Close:
                    return _close;
                case WebImageTypes.Download:
                    return _download;
                // File_Edit is also returned for Old24DocumentEdit and New24DocumentEdit. Those
                // cases use separate instances with the same symbol.
                case WebImageTypes.Edit:
                    return _edit;
                case WebImageTypes.ExcelExport:
                    return _excelExport;
                case WebImageTypes.WordExport:
                    return _wordExport;
                case WebImageTypes.PDFExport:
                    return _pdfExport;
                case WebImageTypes.Extend_Deadline:
                    return _Extend_Deadline;

                case WebImageTypes.Focus:
                    return _focus;

                case WebImageTypes.ImportFile:
                    return _importFile;
                case WebImageTypes.Info:
                    return _info;
                case WebImageTypes.Error:
                    return _Error;
                case WebImageTypes.ErrorBlue:
                    return _ErrorBlue;
                case WebImageTypes.Hide:
                    return _Hide;
                case WebImageTypes.Merge_Checkpoint:
                    return _mergeCheckpoint;
                case WebImageTypes.Checklist:
                    return _checklist;

                case WebImageTypes.NotInspected:
                    return _NotInspected;
                case WebImageTypes.New:
                    return _new;

                case WebImageTypes.OpenLink:
                    return _openLink;
                case WebImageTypes.Print:
                    return _print;

                case WebImageTypes.ReadyToSend:
                    return _readyToSend;
                case WebImageTypes.Refresh:
                    return _refresh;
                case WebImageTypes.ReturnFiles:
                    return _Return_Files;

                case WebImageTypes.ReturnGoods:
                    return _returnGoods;

                case WebImageTypes.ResetFilter:
                    return _resetFilter;

                case WebImageTypes.Show:
                    return _Show;
                case WebImageTypes.Save:
                    return _save;

                case WebImageTypes.Settings:
                    return _settings;
                case WebImageTypes.SettingsReset:
                    return _resetSettings;
                case WebImageTypes.SettingsDeleteDefault:
                    return _DeleteDefaultSettings;

                case WebImageTypes.SettingsSaveDefault:
                    return _SaveDefaultSettings;
                case WebImageTypes.StatusAmber:
                    return _statusAmber;
                case WebImageTypes.StatusGreen:
                    return _statusGreen;
                case WebImageTypes.StatusBlack:
                    return _statusBlack;
                case WebImageTypes.StatusGrey:
                    return _statusGrey;
                case WebImageTypes.StatusRed:
                    return _statusRed;
                case WebImageTypes.StatusWhite:
                    return _statusWhite;

                case WebImageTypes.ProgressStep1:
                    return _progressStep1;
                case WebImageTypes.ProgressStep2:
                    return _progressStep2;
                case WebImageTypes.ProgressStep3:
                    return _progressStep3;
                case WebImageTypes.ProgressStep4:
                    return _progressStep4;
                case WebImageTypes.InProgress:
                    return _inProgress;
                case WebImageTypes.Queue:
                    return _queue;
                case WebImageTypes.Mail:
                    return _Mail;
                case WebImageTypes.Mail_NewMessage:
                    return _Mail_NewMessage;
                case WebImageTypes.Old24DocumentEdit:
                    return _old24DocumentEdit;
                case WebImageTypes.Old24Check2:
                    return _old24Check2;
                case WebImageTypes.New24DocumentEdit:
                    return _new24DocumentEdit;
                case WebImageTypes.New24Check2:
                    return _new24Check2;
                case WebImageTypes.View:
                    return _view;
                case WebImageTypes.Warning:
                    return _Warning;
                case WebImageTypes.WarningYellow:
                    return _WarningYellow;
                case WebImageTypes.Copy:
                    return _Copy;
                case WebImageTypes.DocumentHistory:
                    return _DocumentHistory;
                case WebImageTypes.DocumentTransfer:
                    return _DocumentTransfer;
                case WebImageTypes.IncreaseFont:
                    return _IncreaseFont;
                case WebImageTypes.DecreaseFont:
                    return _DecreaseFont;
                case WebImageTypes.DeleteLookupBtn:
                    return _DeleteLkpBtn;
                case WebImageTypes.Add:
                    return _Add;
                case WebImageTypes.Add_User:
                    return _Add_User;
                case WebImageTypes.Edit_User:
                    return _User_Edit;
                case WebImageTypes.Open_User:
                    return _User_Open;
                case WebImageTypes.EditHighlighted:
                    return _EditHighlighted;
                case WebImageTypes.Inactive:
                    return _Inactive;
                case WebImageTypes.Trash:
                    return _Trash;
                case WebImageTypes.NoteOk:
                    return _NoteOk;
                case WebImageTypes.NoteNotCertified:
                    return _NoteNotCertified;
                case WebImageTypes.FileLink:
                    return _FileLink;
                case WebImageTypes.Folder:
                    return _Folder;
                case WebImageTypes.Folder_Out:
                    return _Folder_Out;
                case WebImageTypes.Lock_closed:
                    return _Lock_closed;
                case WebImageTypes.Lock_open:
                    return _Lock_open;

                case WebImageTypes.Preview_Invoice:
                    return _Preview_Invoice;
                case WebImageTypes.Finish_Invoice:
                    return _Finish_Invoice;
                case WebImageTypes.Reset_Invoice:
                    return _Reset_Invoice;
                case WebImageTypes.Certificate:
                    return _Certificate;

                case WebImageTypes.Edit_Certificate:
                    return _Edit_Certificate;

                case WebImageTypes.Delete_Certificate:
                    return _Delete_Certificate;

                case WebImageTypes.Ok_Certificate:
                    return _Ok_Certificate;

                case WebImageTypes.TakeOver_Certificate:
                    return _TakeOver_Certificate;

                case WebImageTypes.Preview_Certificate:
                    return _Preview_Certificate;

                case WebImageTypes.ZoomIn:
                    return _ZoomIn;

                case WebImageTypes.ZoomOut:
                    return _ZoomOut;

                case WebImageTypes.ZoomToFit:
                    return _ZoomToFit;

                case WebImageTypes.OpenFocussed:
                    return _Open_Focussed;

                case WebImageTypes.CloseFocussed:
                    return _Close_Focussed;

                case WebImageTypes.ShowActiveInactive:
                    return _Show_ActiveInactive;

                case WebImageTypes.StatusColorGreen:
                    return _statusColorGreen;

                case WebImageTypes.StatusColorYellow:
                    return _statusColorYellow;

                case WebImageTypes.StatusColorRed:
                    return _statusColorRed;

                case WebImageTypes.Undo:
                    return _Undo;

                case WebImageTypes.Tags:
                    return _Tags;

                case WebImageTypes.World:
                    return _World;

                // Unmapped types fall through to null instead of throwing.
                default:
                    return null;
            }
        }
    }
}
