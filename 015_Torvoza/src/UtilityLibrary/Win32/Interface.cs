using System;

namespace UtilityLibrary.Win32
{
	#region WindowMessageValues
	/// @brief 
	/// Windows keeps its own array of message strings that are given as 
	/// a resource to user32.dll.  To get the message string, a program
	/// must specify a message ID (WM_[*]) and the module name.  This enumeration
	/// gets the module name.  Use these as parameters for FORMAT_MESSAGE_FROM_HMODULE
	/// calls to FormatMessage
	[Flags]
	public enum WinMessageResourceValues
	{
		KERNEL = 1,
		USER = 2,
		WININET = 4,
		/// <summary>
		/// 1 | 2 = 3. Test membership with a mask or HasFlag, not with equality.
		/// </summary>
		USER_AND_KERNEL = KERNEL | USER
	}
	#endregion 

	#region CursorType
	/// <summary>
	/// The cursor types supported by the windows API.
	/// </summary>
	public enum CursorType : uint
	{
		/// <summary>
		/// Pass these as the resource ID to LoadCursor with a null instance handle to get the
		/// system cursor.
		/// </summary>
		IDC_ARROW       = 32512, //Standard arrow cursor
		IDC_IBEAM       = 32513, //I-beam cursor
		IDC_WAIT        = 32514, //Hourglass cursor
		IDC_CROSS       = 32515, //Crosshair cursor
		IDC_UPARROW     = 32516, //Up arrow cursor
		
		/// <summary>
		/// 32640 and 32641 are values of their own, not aliases of the replacements named
		/// alongside.
		/// </summary>
		IDC_SIZE        = 32640, //OBSOLETE: use IDC_SIZEALL
		IDC_ICON        = 32641, //OBSOLETE: use IDC_ARROW
		IDC_SIZENWSE    = 32642, //Two-pointed arrow pointing northwest and southeast	
		IDC_SIZENESW    = 32643, //Two-pointed arrow pointing northeast and southwest	
		IDC_SIZEWE      = 32644, //Two-pointed arrow pointing west and east
		IDC_SIZENS      = 32645, //Two-pointed arrow pointing north and south
		IDC_SIZEALL     = 32646, //Four-pointed arrow pointing north, south, east, and west 
		IDC_NO          = 32648, //Slashed circle cursor 
		IDC_HAND        = 32649, //Hand cursor 
		IDC_APPSTARTING = 32650, //Arrow and hourglass cursor 
		IDC_HELP        = 32651, //Arrow and question mark cursor 
	}
	#endregion

	#region BrowseInfoFlag
	/// <summary>
	/// Specifies the type of directory to be included in a dialog box and other
	/// browsing characteristics.
	/// </summary>
	[Flags]
	public enum BrowseInfoFlag
	{
		/// <summary>
		/// Only returns file system directories. If the user selects folders that
		/// are not part of the file system, the OK button is grayed.
		/// </summary>
		BIF_RETURNONLYFSDIRS = 0x00000001,
		/// <summary>
		/// Does not include network folders below the domain level in the tree view control
		/// </summary>
		BIF_DONTGOBELOWDOMAIN = 0x00000002,
		/// <summary>
		/// Adds a status area to the dialog, and the callback can set its text.
		/// </summary>
		BIF_STATUSTEXT = 0x00000004,
		/// <summary>
		/// Only returns file system ancestors. If the user selects anything other than a
		/// file system ancestor, the OK button is grayed.
		/// </summary>
		BIF_RETURNFSANCESTORS = 0x00000008,
		/// <summary>
		/// Adds an edit control where the user can type the item name.
		/// </summary>
		BIF_EDITBOX = 0x00000010,
		/// <summary>
		/// Validate the contents of the edit box
		/// </summary>
		BIF_VALIDATE = 0x00000020,
		/// <summary>
		/// Version 5.0. Use the new user interface, including an edit box.
		/// Applications that use the new user interface must have the
		/// OLE initialized on the calling thread.
		/// </summary>
		BIF_NEWDIALOGSTYLE = 0x00000040,
		/// <summary>
		/// Version 5.0. Use the new user interface, including an edit box.
		/// Applications that use the new user interface must have the
		/// OLE initialized on the calling thread.
		/// </summary>
		BIF_USENEWUI = BIF_NEWDIALOGSTYLE | BIF_EDITBOX,
		BIF_BROWSEINCLUDEURLS = 0x00000080,
		BIF_UAHINT = 0x00000100,
		BIF_NONEWFOLDERBUTTON = 0x00000200,
		BIF_NOTRANSLATETARGETS = 0x00000400,
		BIF_BROWSEFORCOMPUTER = 0x00001000,
		BIF_BROWSEFORPRINTER = 0x00002000,
		BIF_BROWSEINCLUDEFILES = 0x00004000,
		BIF_SHAREABLE = 0x00008000
	}
	#endregion
}
