/*
 * Kinds of view control, each name marked as a data-contract enum member. The short names set the
 * numbers, the long names reuse those numbers as aliases, and kinds with no short name take fixed
 * numbers from 30 up. Because aliases share values, code that compares or switches on the value
 * sees KoDropDown, DropDownList and KoControlSelect as the same kind as drp.
 */
using System.Runtime.Serialization;

namespace WebApp.ControlModel.Interfaces
{
    [DataContract]
    public enum ControlViewType
    {
        /// <summary>
        /// controller is pinned to 1 and each short name below counts up by one from the one
        /// before, so page is 2, pnl 3 and txt 4; inserting or reordering a short name shifts every
        /// later number and every alias that points at it.
        /// </summary>
        [EnumMember]
        controller = 1,
        [EnumMember]
        page,
        [EnumMember]
        pnl,
        [EnumMember]
        txt,
        [EnumMember]
        drp,
        [EnumMember]
        dtp,
        [EnumMember]
        chk,
        [EnumMember]
        rdb,
        [EnumMember]
        lbl,
        [EnumMember]
        btn,
        [EnumMember]
        sugtxt,
        [EnumMember]
        num,
        [EnumMember]
        grd,
        [EnumMember]
        lkp,
        [EnumMember]
        menu,
        [EnumMember]
        title,
        [EnumMember]
        submenu,
        [EnumMember]
        img,
        [EnumMember]
        ulol,
        [EnumMember]
        multidrp,
        [EnumMember]
        drap,
        [EnumMember]
        tbc,
        [EnumMember]
        tab,
        [EnumMember]
        rte,
        [EnumMember]
        tpl,
        [EnumMember]
        sfu,
        [EnumMember]
        cal,
        [EnumMember]
        cfs,
        /// <summary>
        /// btc is the last implicitly numbered member and lands on 29, just below ContainerControl
        /// at 30; another short name added after it would get 30 and silently share
        /// ContainerControl's value.
        /// </summary>
        [EnumMember]
        btc,
        // Long names the controls use for the kinds above.
        [EnumMember]
        Button = btn,
        /// <summary>
        /// KoButtonContext equals btc, 29; like every alias here it has no number of its own, so
        /// which name Enum.ToString prints for a shared value is not fixed.
        /// </summary>
        [EnumMember]
        KoButtonContext = btc,
        [EnumMember]
        KoCalendar = cal,
        [EnumMember]
        KoCheckboxForm = chk,
        [EnumMember]
        CustomCheckbox = chk,
        [EnumMember]
        DateRange = drap,
        [EnumMember]
        KoDateVonBis = drap,
        [EnumMember]
        DateTimePicker = dtp,
        [EnumMember]
        KoDate = dtp,
        [EnumMember]
        KnockoutDatePicker = dtp,
        [EnumMember]
        DropDownList = drp,
        [EnumMember]
        KoDropDown = drp,
        [EnumMember]
        GridTable = grd,
        [EnumMember]
        KnockoutList = ulol,
        [EnumMember]
        KnockoutListTemplate = tpl,
        [EnumMember]
        KnockoutLookUp = lkp,
        [EnumMember]
        LookupList = lkp,
        [EnumMember]
        KoCustomFields = cfs,
        [EnumMember]
        KoImage = img,
        [EnumMember]
        KoLabel = lbl,
        [EnumMember]
        CustomLabel = lbl,
        [EnumMember]
        KoMainMenu = menu,
        [EnumMember]
        KoMainTitle = title,
        [EnumMember]
        KoMultiDropDown = multidrp,
        [EnumMember]
        MultipleSelectBox = multidrp,
        [EnumMember]
        KoPanel = pnl,
        [EnumMember]
        PanelView = pnl,
        [EnumMember]
        KoSubMenu = submenu,
        [EnumMember]
        KoTabControl = tbc,
        [EnumMember]
        KoTabPage = tab,
        [EnumMember]
        NumericTextBox = num,
        [EnumMember]
        CustomNumerical_Decimal = num,
        [EnumMember]
        SpinEdit = num,
        [EnumMember]
        RadioButton = rdb,
        [EnumMember]
        RichText = rte,
        [EnumMember]
        SingleFileUpload = sfu,
        [EnumMember]
        TextBox = txt,
        // Kinds without a short name.
        [EnumMember]
        ContainerControl = 30,
        /// <summary>
        /// ContainerGroup through ValueViewer continue one by one from ContainerControl's 30,
        /// ending at 40.
        /// </summary>
        [EnumMember]
        ContainerGroup = 31,
        [EnumMember]
        ContainerTPL = 32,
        [EnumMember]
        CustomManagement = 33,
        [EnumMember]
        CustomMatrix = 34,
        [EnumMember]
        EditFrameless = 35,
        [EnumMember]
        JSAndHTML = 36,
        [EnumMember]
        Link = 37,
        [EnumMember]
        MultiList = 38,
        [EnumMember]
        Popup = 39,
        [EnumMember]
        ValueViewer = 40,
        // Names the custom-field preview (ValnoVio.Shared.Controls) reads back; the ones the custom-field
        // generator also writes stand for those kinds, the others are kinds of their own.
        [EnumMember]
        KoControlSection = cfs,
        /// <summary>
        /// KoControlSelect is drp, 5, so the preview's select and the dropdown kinds compare equal.
        /// </summary>
        [EnumMember]
        KoControlSelect = drp,
        [EnumMember]
        KoControlCheckbox = chk,
        [EnumMember]
        KoControlText = txt,
        [EnumMember]
        KoControlRadios = rdb,
        [EnumMember]
        KoControlNumeric = num,
        [EnumMember]
        KoControlButton = btn,
        [EnumMember]
        KoControlDate = dtp,
        /// <summary>
        /// KoControlTextarea starts the preview's own kinds at 41, right after ValueViewer's 40;
        /// the following ones run up to KoControlTime at 48.
        /// </summary>
        [EnumMember]
        KoControlTextarea = 41,
        [EnumMember]
        KoControlMultiText = 42,
        [EnumMember]
        KoControlMultiDate = 43,
        [EnumMember]
        KoControlGridText = 44,
        [EnumMember]
        KoControlGridNumeric = 45,
        [EnumMember]
        KoControlGridDate = 46,
        [EnumMember]
        KoControlGridTime = 47,
        [EnumMember]
        KoControlTime = 48
    }
}
