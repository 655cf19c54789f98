/*
 * Declares the nested settings class and the option enums of the NigGrid control.
 */
using System;
using System.ComponentModel.Design;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Midetec.Core.Data;
using Newtonsoft.Json;
using WebApp.ControlModel;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.WebPageFramework;
using ControlCollection = System.Web.UI.ControlCollection;

namespace WebApp.KnockoutControls
{
    public partial class NigGrid : KoBaseControl<GridModel,KoValidator>, INControl
    {
        #region inner classes

        internal partial class NigColumnUserSetting
        {
            protected NigColumnUserSetting(bool visible, int reihung, int width,
                                         bool locked, bool isSet = true)
            {
                IsSet = isSet;
                IsVisible = visible;
                Reihung = reihung;
                Width = width;
                Locked = locked;
            }
            /// <summary>
            /// Orders settings by Reihung alone; equal Reihung values compare as 0.
            /// </summary>
            public int CompareTo(NigColumnUserSetting other)
            {
                return Reihung.CompareTo(other.Reihung);
            }

        }
        #endregion
        #region public Enums
        public enum AutoImportEnum
        {
            None,
            All,
            NoFK
        }
        public enum GridButtonsTarget
        {
            FirstPanel,
            PanelByID,
            /// <summary>
            /// The explicit value 3 leaves 2 unassigned, so the stored numeric values are 0, 1 or
            /// 3.
            /// </summary>
            KeinButtons = 3
        }
        /// <summary>
        /// Bit values are Grid = 2, Excel = 4 and All = 6, with value 1 unused; when both bits may
        /// be set, test with (value &amp; RenderType.Excel) != 0 rather than with equality.
        /// </summary>
        [Flags]
        public enum RenderType
        {
            Null = 0,
            Grid = 1 << 1,
            Excel = 1 << 2,
            All = Grid + Excel
        }
        public enum VirtualizationModeEnum
        {
            Fixed,
            Continuous
        }
        #endregion

    }
}
