namespace Midetec.eCLib.UploadExcel
{
    /// <summary>
    /// Class to handle the sending messagees
    /// </summary>
    public delegate void NewMessageEventHandler(
        object sender, NewUploadExcelDataEventArgs e);

    /// <summary>
    /// Same sender-and-arguments shape as NewMessageEventHandler, carrying
    /// UnhandledErrorExcelDataEventArgs instead.
    /// </summary>
    public delegate void UnhandledErrorEventHander(
        object sender, UnhandledErrorExcelDataEventArgs e);

}
