/*
 * The JSON body that SignFile sends: credentials, file content, reason and signature field.
 */
using Newtonsoft.Json;

namespace ValnoVio.ExternalSignature.DocuSign {
	public class DocuSignRequest {
		public string Username { get; set; }
		public string Password { get; set; }
		public string FileData { get; set; }
		public string Reason { get; set; }
		public string SignFieldData { get; set; } = "__Signature_1";
		/// <summary>
		/// Width and Height keep these defaults unless CreateMessageWithSize sets them.
		/// </summary>
		public int Width { get; set; } = 55;
		public int Height { get; set; } = 12;
	}
}
