/*
 * Carries a download instruction for the client under the action name "downloadFile": the file
 * URL, whether to show a wait cursor, and an optional iframe id.
 */
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Protokoll
{
	[DataContract(IsReference = false)]
	public class AjaxDownLoadFileAction : AjaxResponseAction
    {
		public AjaxDownLoadFileAction(string url, bool showWaitCursor, string iframeId)
			: base("downloadFile")
		{
			FileUrl = url;
			// Index 90 orders the download after model and grid updates (20 to 22) and before
			// default-index actions (99) and redirects (100).
			SortIndex = 90;
		    ShowWaitCursor = showWaitCursor;
		    IframeId = iframeId;
		}

		[DataMember(Name = "fileUrl", IsRequired = true)]
		public string FileUrl { get; set; }

        [DataMember(Name = "showWaitCursor", IsRequired = true)]
        public bool ShowWaitCursor { get; set; }

       [DataMember(Name = "iframeId", IsRequired = true)]
        public string IframeId { get; set; }

        public bool Show { get; set; }

    }
}
