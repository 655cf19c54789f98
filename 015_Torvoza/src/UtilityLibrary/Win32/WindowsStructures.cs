using System;
using System.Runtime.InteropServices;

namespace UtilityLibrary.Win32
{
	/// <summary>
	/// Sequential layout keeps the fields in declared order, which is the order the native side
	/// reads. Do not reorder the fields or change their types.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BITMAP
	{
		public int bmType;
		public int bmWidth;
		public int bmHeight;
		public int bmWidthBytes;
		public short bmPlanes;
		public short bmBitsPixel;
		public IntPtr bmBits;
	}

	/// <summary>
	/// In rich edit messages, cpMin 0 with cpMax -1 means the whole text.
	/// </summary>
	public struct CHARRANGE
	{
		public int cpMin;
		public int cpMax;
	}

	/// <summary>
	/// C# structs are laid out sequentially by default, so the field order here is the native
	/// order.
	/// </summary>
	public struct FORMATRANGE
	{
		public IntPtr hdc;
		public IntPtr hdcTarget;
		public RECT rc;
		public RECT rcPage;
		public CHARRANGE chrg;
	}

	/// <summary>
	/// Used with HDM_HITTEST: the caller sets pt, and the control fills flags with HHT_ values and
	/// iItem with the item hit.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HD_HITTESTINFO
	{
		public POINT pt;
		public uint flags;
		public int iItem;
	}

	/// <summary>
	/// The Ansi charset and LPStr strings pair this struct with the ANSI version of
	/// SHBrowseForFolder.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	public struct BROWSEINFO 
	{
		public IntPtr hwndOwner;            //Handle to the owner window for the dialog box.
		public IntPtr pidlRoot;             //Pointer to an item identifier list (ITEMIDLIST) specifying the location of the root
													 //folder. Only the specified folder and its subfolders appear in the dialog box.
													 //Note that if pidlRoot is NULL or points to an empty string, the dialog 
													 //box uses the Folder field of the registry key 'HKCU\Software\Microsoft\Windows\CurrentVersion\Explorer'.
		[MarshalAs(UnmanagedType.LPStr)] public string pszDisplayName;    //Address of a buffer that will receive the display name of the folder selected by the user.
		[MarshalAs(UnmanagedType.LPStr)] public string lpszTitle;         //Address of a null-terminated string that is displayed above the tree view control in the
													 //dialog box. This string can be used to specify instructions to the user.
		public uint ulFlags;                //Combination of BIF_ values that indicate the types of folders to be listed in the dialog
													 //box and other options for the dialog box.
		[MarshalAs(UnmanagedType.FunctionPtr)]public WindowsAPI.BrowseCallbackProc lpfn;             //Address of a BFFCALLBACK callback function that the dialog
													 //box calls when events occur. May be NULL (to designate no application-defined callback).
		public int lParam;                  //An application-defined value passed to the callback function.
		public int iImage;                  //Address of an integer variable whose value is set to the image associated with the selected folder.
	}
	/// <summary>
	/// The native order lists cy before cx and y before x. Keep it that way, or size and position
	/// are read crosswise.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CREATESTRUCT
	{
		IntPtr lpCreateParams; //pointer Points to data to be used for creating the window
		IntPtr hInstance;      //Instance handle for the new window owner (type = HANDLE)
		IntPtr hMenu;          //Menu handle for the new window or child window identifier
		IntPtr hwndParent;     //Parent or owner window handle
		int cy;                //height  of new window
		int cx;                //width  of new window
		int y;                //y cordinate of window
		int x;                  //x cordinate of window
		int style;          // window style 
		string lpszName;    // Pointer that equals a null-terminated string for the window name
		string lpszClass;   //Pointer that equals a null-terminated string for the class  
		uint dwExStyle;     // Extended window style 
	}
}
