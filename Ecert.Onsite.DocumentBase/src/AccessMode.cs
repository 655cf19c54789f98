namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// Right on a document, as the server's RechtDR / AccessMode column carries it (0 to 3, the
    /// highest right wins). The grids map 0 forbidden, 1 view, 2 edit, 3 sign. The other names are
    /// the spellings the forms use for the same levels.
    /// </summary>
    public enum AccessMode
    {
        Forbidden = 0,
        NoneDocPage = 0,

        Visible = 1,
        SendDocPage = 1,

        ReadWrite = 2,
        Edit = 2,
        Editable = 2,
        ShowDocPage = 2,

        SignEdit = 3,
        SignDocPage = 3,

        /// <summary>
        /// Set by the document forms when no file category grants a right. It has a value of its
        /// own because both forms key their image maps on it beside the four levels above.
        /// </summary>
        ReadOnly = 4,
        Readonly = ReadOnly
    }
}
