/*
 * Win32 numeric constants grouped as enumerations for interop calls: window show states,
 * SetWindowPos flags, message IDs, and header, edit and common-control values, plus one sequential
 * struct. No member holds logic. Several names share a value as aliases, and some members are
 * computed from a base constant, so changing a base shifts every member derived from it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Automation;

namespace UtilityLibrary.Win32
{
	#region enums
	///<summary>
	/// Specifies how a window is shown.
	///</summary>
	public enum ShowConstant
	{
		/// <summary>
		/// Flags for ShowWindow
		/// </summary>
		HIDE = 0,
		/// <summary>
		/// SHOWNORMAL and NORMAL are both 1, as SHOWMAXIMIZED and MAXIMIZE are both 3; ToString on
		/// such a value may give either name.
		/// </summary>
		SHOWNORMAL = 1,
		NORMAL = 1,
		SHOWMINIMIZED = 2,
		SHOWMAXIMIZED = 3,
		MAXIMIZE = 3,
		SHOWNOACTIVATE = 4,
		SHOW = 5,
		MINIMIZE = 6,
		SHOWMINNOACTIVE = 7,
		SHOWNA = 8,
		RESTORE = 9,
		SHOWDEFAULT = 10, 
		FORCEMINIMIZE = 11,
		DESKTOP_ACTIVATE = 12 //Windows XP, Window 2000, Windows NT SP6 or greater, 
					 // and Windows 98 or greater.	
	}
	public enum BackgroundMode
	{
		/// <summary>
		/// Values start at 1, so default(BackgroundMode), which is 0, is not a named member.
		/// </summary>
		TRANSPARENT=1,
		OPAQUE=2
	}
	/// <summary>
	/// Backed by byte so a value fits a one-byte field in an interop struct.
	/// </summary>
	public enum AlphaFlags : byte
	{
		AC_SRC_OVER = 0x00,
		AC_SRC_ALPHA = 0x01
	}
	public enum ComboBoxMessages
	{
		CB_GETDROPPEDSTATE = 0x0157,
	}
    
	/// <summary>
	/// Each member is one bit meant to be OR'd; a combination such as NOSIZE | NOMOVE = 0x0003 has
	/// no name of its own.
	/// </summary>
	public enum SetWindowPosFlags
	{
		NOSIZE         = 0x0001,
		NOMOVE         = 0x0002,
		NOZORDER       = 0x0004,
		NOREDRAW       = 0x0008,
		NOACTIVATE     = 0x0010,
		DRAWFRAME      = 0x0020,
		/// <summary>
		/// DRAWFRAME and FRAMECHANGED are the same bit, 0x0020.
		/// </summary>
		FRAMECHANGED   = 0x0020,
		SHOWWINDOW     = 0x0040,
		HIDEWINDOW     = 0x0080,    
		NOCOPYBITS     = 0x0100,
		NOOWNERZORDER  = 0x0200,  
		NOSENDCHANGING = 0x0400,  
		DEFERERASE     = 0x2000
	}
	#region WindowMessageValues
	public enum WinMessageValues
	{
        #region Andere Werte
		WM_CREATE = 0x0001,
		WM_NCDESTROY = 0x0082,
		WM_ACTIVATE = 0x0006,
		WM_SETFOCUS = 0x0007,
		WM_KILLFOCUS = 0x0008,
		WM_PAINT = 0x000F,
		/// <summary>
		/// Computed from WM_PAINT: 0x000F + 0x710 = 0x071F.
		/// </summary>
		WMPT_QUERYDRAW = WM_PAINT + 0x710,
		WM_NOTIFY = 0x004E,
		WM_MOUSEMOVE = 0x0200,
		WM_LBUTTONDOWN = 0x0201,
		WM_LBUTTONUP = 0x0202,            
		WM_LBUTTONDBLCLK = 0x0203,
		WM_RBUTTONDOWN = 0x0204,
		WM_RBUTTONUP = 0x0205,
		WM_RBUTTONDBLCLK = 0x0206,
		WM_MBUTTONDOWN = 0x0207,
		WM_MBUTTONUP = 0x0208,
		WM_MBUTTONDBLCLK = 0x0209,
		WM_MOUSEWHEEL = 0x020A,
		WM_KEYDOWN = 0x0100,
		WM_CHAR = 0x0102,
		WM_SIZE = 0x0005,
		WM_SIZING = 0x0214,
		WM_TIMER = 0x0113,
		WM_USER = 0x0400,
		SBM_SETPOS = 0x00E0,  // not in win3.1
		WM_MOVE = 0x0003,
		WM_DESTROY = 0x0002,
		WM_CLOSE = 0x0010,
		WM_MOVING = 0x0216,
		WM_SYSKEYDOWN = 0x0104,
		WM_SYSKEYUP = 0x0105,
		WM_SYSCOMMAND = 0x0112,
		WM_GETMINMAXINFO = 0x0024,
		WM_DRAWITEM = 0x002B,
		WM_MEASUREITEM = 0x002C,
		WM_NCCALCSIZE = 0x0083,
		WM_MOUSELEAVE = 0x02A3,
        #endregion
		#region Spinner Control Notifications
		//Spinner Control Notifications
		UDN_FIRST    =  (-721),
		UDN_LAST     =  (-740),

		/// <summary>
		/// UDN_FIRST - 1 = -722. These codes count downward from UDN_FIRST, and UDN_LAST at -740
		/// closes the range.
		/// </summary>
		UDN_DELTAPOS =  (UDN_FIRST - 1),
        #endregion
	}   
	#endregion
    #region WindowMessageValues Ex
	///////////////////////
	// Header control Messages and Notifications
	///////////////////////
	public enum HeaderControlMessages
	{
		HDM_FIRST    = 0x1200,
		/// <summary>
		/// Each message is HDM_FIRST plus an offset, e.g. HDM_GETITEMRECT = 0x1200 + 7 = 0x1207 and
		/// HDM_ORDERTOINDEX = 0x120F.
		/// </summary>
		HDM_GETITEMRECT = HDM_FIRST + 7,
		HDM_HITTEST = HDM_FIRST + 6,
		HDM_SETIMAGELIST = HDM_FIRST + 8,
		HDM_GETITEMW = HDM_FIRST + 11,
		HDM_ORDERTOINDEX = HDM_FIRST + 15,
	}
	public enum HeaderControlNotifications
	{
		HDN_FIRST = -300,
		/// <summary>
		/// Offsets are subtracted: HDN_BEGINTRACKW = -300 - 26 = -326 and HDN_ITEMCLICKW = -322.
		/// </summary>
		HDN_BEGINTRACKW		=	(HDN_FIRST - 26),
		HDN_ENDTRACKW		=	(HDN_FIRST - 27),
		HDN_ITEMCLICKW		=	(HDN_FIRST - 22),
	}
	/////////////////////
	// Header control item flags
	/////////////////////
	public enum HeaderItemFlags
	{
		HDI_WIDTH         = 0x0001,
		/// <summary>
		/// HDI_HEIGHT shares bit 0x0001 with HDI_WIDTH, so the two cannot be told apart in a mask.
		/// </summary>
		HDI_HEIGHT        = HDI_WIDTH, //same as width
		HDI_TEXT          = 0x0002,
		HDI_FORMAT        = 0x0004,
		HDI_LPARAM        = 0x0008,
		HDI_BITMAP        = 0x0010,
		HDI_IMAGE         = 0x0020,
		HDI_DI_SETITEM    = 0x0040,
		HDI_ORDER         = 0x0080,
	}

	//////////////////////
	// Header HitTest Flags
	//////////////////////
	public enum HeaderControlHitTestFlags : uint
	{
		/// <summary>
		/// Each member is a distinct bit, so combined values are tested with &amp;, e.g. HHT_ABOVE
		/// | HHT_TOLEFT = 0x0900.
		/// </summary>
		HHT_NOWHERE		=	0x0001,
		HHT_ONHEADER	=	0x0002,
		HHT_ONDIVIDER	=	0x0004,
		HHT_ONDIVOPEN	=	0x0008,
		HHT_ABOVE		=	0x0100,
		HHT_BELOW		=	0x0200,
		HHT_TORIGHT		=	0x0400,
		HHT_TOLEFT		=	0x0800
	}
	#endregion
	#region EditControlMessages
	public enum EditControlMsg
	{
		EM_GETSEL               = 0x00B0,
		EM_SETSEL               = 0x00B1,
		EM_GETRECT              = 0x00B2,
		EM_SETRECT              = 0x00B3,
		EM_SETRECTNP            = 0x00B4,
		EM_SCROLL               = 0x00B5,
		EM_LINESCROLL           = 0x00B6,
		EM_SCROLLCARET          = 0x00B7,
		EM_GETMODIFY            = 0x00B8,
		EM_SETMODIFY            = 0x00B9,
		EM_GETLINECOUNT         = 0x00BA,
		EM_LINEINDEX            = 0x00BB,
		EM_SETHANDLE            = 0x00BC,
		EM_GETHANDLE            = 0x00BD,
		EM_GETTHUMB             = 0x00BE,
		EM_LINELENGTH           = 0x00C1,
		EM_REPLACESEL           = 0x00C2,
		EM_GETLINE              = 0x00C4,
		EM_LIMITTEXT            = 0x00C5,
		EM_CANUNDO              = 0x00C6,
		EM_UNDO                 = 0x00C7,
		EM_FMTLINES             = 0x00C8,
		EM_LINEFROMCHAR         = 0x00C9,
		EM_SETTABSTOPS          = 0x00CB,
		EM_SETPASSWORDCHAR      = 0x00CC,
		EM_EMPTYUNDOBUFFER      = 0x00CD,
		EM_GETFIRSTVISIBLELINE  = 0x00CE,
		EM_SETREADONLY          = 0x00CF,
		EM_SETWORDBREAKPROC     = 0x00D0,
		EM_GETWORDBREAKPROC     = 0x00D1,
		EM_GETPASSWORDCHAR      = 0x00D2,
		EM_SETMARGINS			= 0x00D3,
		/// <summary>
		/// From here on values are written in decimal: 212 = 0xD4 follows EM_SETMARGINS at 0xD3, up
		/// to 217 = 0xD9.
		/// </summary>
		EM_GETMARGINS = 212,
		EM_SETLIMITTEXT = 0x00C5,    /* EM_LIMITTEXT in Win32 */
		EM_GETLIMITTEXT = 213,
		EM_POSFROMCHAR = 214,
		EM_CHARFROMPOS = 215,
		EM_SETIMESTATUS  = 216,
		EM_GETIMESTATUS  = 217,
	}
	#endregion
	#region EditConrolNotify
	public enum EditConrolNotifyMsg
	{
		EN_SETFOCUS				= 0x0100,
		EN_KILLFOCUS			= 0x0200,
		EN_CHANGE				= 0x0300,
		EN_UPDATE				= 0x0400,
		EN_ERRSPACE				= 0x0500,
		EN_MAXTEXT				= 0x0501,
		EN_HSCROLL				= 0x0601,
		EN_VSCROLL				= 0x0602
	}
	#endregion
	#region EditControlSetMargin
	public enum EditControlSetMargin
	{
		EC_LEFTMARGIN    = 0x0001,
		EC_RIGHTMARGIN   = 0x0002,
		/// <summary>
		/// 0xffff is the whole low word, so it overlaps both margin bits above.
		/// </summary>
		EC_USEFONTINFO   = 0xffff
	}
	#endregion
	#region ActivateState
    /// <summary>
    /// Indicates whether a window is being activated or not
    /// </summary>
	public enum ActivateState
	{
		/// <summary>
		/// Implicit values 0, 1 and 2 in declaration order; reordering the members changes them.
		/// </summary>
		WA_INACTIVE,
		WA_ACTIVE,
		WA_CLICKACTIVE,
	}
	#endregion
	#region EditControlStyles
	public enum EditControlStyles
	{
		/// <summary>
		/// ES_LEFT is 0, so a style with neither ES_CENTER nor ES_RIGHT is left-aligned. The
		/// remaining members are distinct bits, and 512 is not used.
		/// </summary>
		ES_LEFT = 0,
		ES_CENTER = 1,
		ES_RIGHT = 2,
		ES_MULTILINE = 4,
		ES_UPPERCASE = 8,
		ES_LOWERCASE = 16,
		ES_PASSWORD = 32,
		ES_AUTOVSCROLL = 64,
		ES_AUTOHSCROLL = 128,
		ES_NOHIDESEL = 256,
		ES_OEMCONVERT = 1024,
		ES_READONLY = 2048,
		ES_WANTRETURN = 4096,
		ES_NUMBER = 8192,
	}
	#endregion
	#region CommonControlSetting
    #region CommonControlInit
	public enum CommonControlInitFlags
	{
		ICC_LISTVIEW_CLASSES  = 0x00000001,
		ICC_TREEVIEW_CLASSES  = 0x00000002,
		ICC_BAR_CLASSES       = 0x00000004, 
		ICC_TAB_CLASSES       = 0x00000008,    
		ICC_UPDOWN_CLASS      = 0x00000010, 
		ICC_PROGRESS_CLASS    = 0x00000020, 
		ICC_HOTKEY_CLASS      = 0x00000040, 
		ICC_ANIMATE_CLASS     = 0x00000080, 
		/// <summary>
		/// 0xFF is the OR of the eight flags above it, 0x01 through 0x80.
		/// </summary>
		ICC_WIN95_CLASSES     = 0x000000FF, 
		ICC_DATE_CLASSES      = 0x00000100, 
		ICC_USEREX_CLASSES    = 0x00000200, 
		ICC_COOL_CLASSES      = 0x00000400, 
		ICC_INTERNET_CLASSES  = 0x00000800, 
		ICC_PAGESCROLLER_CLASS = 0x00001000, 
		ICC_NATIVEFNTCTL_CLASS = 0x00002000,
	}
	#endregion
    #region CommonControlStyles

    /// @brief 
    /// 
    /// Styles common to more than one kind of Common Control

    public enum CommonControlStyles
    {
        CCS_TOP = 0x00000001,
        CCS_NOMOVEY = 0x00000002,
        /// <summary>
        /// CCS_BOTTOM (3) contains the bits of CCS_TOP (1) and CCS_NOMOVEY (2), so testing a style
        /// with &amp; CCS_TOP is true for bottom too; compare both low bits together.
        /// </summary>
        CCS_BOTTOM = 0x00000003,
        CCS_NORESIZE = 0x00000004,
        CCS_NOPARENTALIGN = 0x00000008,
        CCS_ADJUSTABLE = 0x00000020,
        CCS_NODIVIDER = 0x00000040,
        CCS_VERT = 0x00000080,
        /// <summary>
        /// CCS_LEFT = 0x80 | 0x01 = 0x81, CCS_RIGHT = 0x83 and CCS_NOMOVEX = 0x82.
        /// </summary>
        CCS_LEFT = (CCS_VERT | CCS_TOP),
        CCS_RIGHT = (CCS_VERT | CCS_BOTTOM),
        CCS_NOMOVEX = (CCS_VERT | CCS_NOMOVEY)
    }
	#endregion     
	#region DLLVERSIONINFO
	//header is "shlwapi.h"
	//minumum Internet Explore version 3 (4.70)
	[StructLayout(LayoutKind.Sequential)]
	public struct DLLVERSIONINFO
	{
		/// <summary>
		/// Five 4-byte ints in order give a 20-byte layout; DllGetVersion expects cbSize to hold
		/// that size before the call.
		/// </summary>
		public int cbSize;
		public int dwMajorVersion;
		public int dwMinorVersion;
		public int dwBuildNumber;
		public int dwPlatformID;
	}

	#endregion

    #endregion
    #endregion
}
