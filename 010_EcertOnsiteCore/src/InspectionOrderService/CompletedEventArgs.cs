using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace Ecert.Onsite.Core.InspectionOrderService
{
    // Completion arguments named by the *CompletedEventHandler delegates of this service, in the form
    // wsdl.exe gives them: Result is the operation's return value, read after the call has completed.

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DocumentPartLengthCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DocumentPartLengthCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public int Result { get { this.RaiseExceptionIfNecessary(); return (int)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadDocumentCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadDocumentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadLocalizationCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadLocalizationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadOperatorSummaryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadOperatorSummaryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadOrder_MKIICompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadOrder_MKIICompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadOrderEndCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadOrderEndCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DownloadServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DownloadServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadReportCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadReportCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public byte[] Result { get { this.RaiseExceptionIfNecessary(); return (byte[])this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadReportsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadReportsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadSpellCheckDictionaryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadSpellCheckDictionaryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class DownloadSystemSettingsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal DownloadSystemSettingsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class EcertWebInspectionServiceConnectionExistsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal EcertWebInspectionServiceConnectionExistsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public EcertWebInspectionServiceConnectionResult Result { get { this.RaiseExceptionIfNecessary(); return (EcertWebInspectionServiceConnectionResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetDocumentInformationCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetDocumentInformationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DocumentInfoResult Result { get { this.RaiseExceptionIfNecessary(); return (DocumentInfoResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetDocumentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetDocumentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetFolderContentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetFolderContentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public FolderContentResult Result { get { this.RaiseExceptionIfNecessary(); return (FolderContentResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetInspectorsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetInspectorsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetOnlineReportsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetOnlineReportsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetOrdersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetOrdersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetPersonContactInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetPersonContactInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetPreLoginSettingsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetPreLoginSettingsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public PreLoginSettingsServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (PreLoginSettingsServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class GetVersionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal GetVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return (string)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class IsSessionValidCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal IsSessionValidCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public bool Result { get { this.RaiseExceptionIfNecessary(); return (bool)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class LoginCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal LoginCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public LoginServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (LoginServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class PrintOnlineReportCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal PrintOnlineReportCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public PrintReportResult Result { get { this.RaiseExceptionIfNecessary(); return (PrintReportResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class UploadDocumentCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal UploadDocumentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public DataServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (DataServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class UploadDocumentsEndSetOnlineCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal UploadDocumentsEndSetOnlineCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UploadServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (UploadServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class UploadOrderCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal UploadOrderCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UploadServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (UploadServiceResult)this.results[0]; } }
    }

    [GeneratedCode("System.Web.Services", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code")]
    public partial class UploadOrderEndCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;
        internal UploadOrderEndCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public UploadServiceResult Result { get { this.RaiseExceptionIfNecessary(); return (UploadServiceResult)this.results[0]; } }
    }
}
