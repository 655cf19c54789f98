/*
 * The JSON reply that SignFile deserializes: a success flag, the signed document, messages, and a
 * nested cause with module and numeric codes.
 */
namespace ValnoVio.ExternalSignature.DocuSign {
	public class DocuSignResponse {
		public bool Success { get; set; }
		public string SignedDocument { get; set; }
		public string Message { get; set; }
		public string Error { get; set; }
		public DocuSignResponseInnerCause InnerCause { get; set; }
	}

	public class DocuSignResponseInnerCause {
		public string Message { get; set; }
		public string Module { get; set; }
		public int Code { get; set; }
		public int InnerCode { get; set; }
	}
}
