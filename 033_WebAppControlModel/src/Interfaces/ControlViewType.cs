using System.Runtime.Serialization;

namespace WebApp.ControlModel.Interfaces
{
    /// <summary>
    /// Numbering starts at controller = 1 and the rest follow in order. Inserting or reordering
    /// members shifts every later value.
    /// </summary>
    [DataContract]
    public enum ControlViewType
    {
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
        [EnumMember]
        btc
    }
}
