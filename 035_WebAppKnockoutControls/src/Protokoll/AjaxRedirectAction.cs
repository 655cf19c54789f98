/*
 * Tells the client to navigate to GotoUrl; sort index 100 places it after every lower-indexed
 * action in the same response.
 */
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Protokoll
{
	[DataContract(IsReference = false)]
	public class AjaxRedirectAction : AjaxResponseAction
    {
		public AjaxRedirectAction(string url)
			: base("redirect")
		{
			GotoUrl = url;
			SortIndex = 100;
		}

		[DataMember(Name = "gotoUrl", IsRequired = true)]
		public string GotoUrl { get; set; }
	}
}
