/*
 * An exception type carrying a PkDocument value, error and detail messages, and a
 * DocuSignResponse.
 */
using System;

namespace ValnoVio.ExternalSignature.DocuSign {

	public class DocusignException : Exception {
		public string PkDocument { get; set; }
		public string ErrorMessage { get; set; }
		public string DetailMessage { get; set; }
		public DocuSignResponse ReposnseObject { get; set; }
	}
}
