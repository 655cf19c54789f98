/*
 * Pairs an asynchronous operation's result with the name of a result file.
 */
using System;

namespace Ecert.Onsite.Core.Services.Reporting
{
	public class ReportHandle
	{
		public IAsyncResult AsyncResult { get; set; }
		public String ResultFile { get; set; }
	}
}
