namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// Kind of transfer job an order item is. The name is part of the task file name
    /// ("&lt;ID&gt;_&lt;name&gt;.xml"); UploadWorker is the older spelling of Upload.
    /// </summary>
    public enum WorkerType
    {
        Undefined = 0,
        Download = 1,
        Upload = 2,
        UploadWorker = Upload,
        FileTransfer = 3,
        CorrespondenceCenterOffice = 4
    }
}
