/*
 * Builds signing requests and posts them to an HTTP signing endpoint. CreateMessage or
 * CreateMessageWithSize fills a request. SignFile then attaches the file content, sends the
 * request as JSON and deserializes the reply into a DocuSignResponse. Each constructor call adds a
 * certificate check to the process-wide ServicePointManager callback, which every HttpWebRequest
 * in the process shares.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace ValnoVio.ExternalSignature.DocuSign {
	public class DocumentSigner {
		public DocumentSigner() {
			// Delegate.Combine appends to any existing callback, so each new instance adds another
			// copy, and the last delegate invoked decides the result.
			ServicePointManager.ServerCertificateValidationCallback = (System.Net.Security.RemoteCertificateValidationCallback)Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback, new System.Net.Security.RemoteCertificateValidationCallback(ValidateRemoteCertificate));
		}

		public DocuSignRequest CreateMessage(string username, string password, string reason) {
			var request = new DocuSignRequest {
				Username = username,
				Password = password,
				Reason = reason
			};

			return request;
		}

		public DocuSignRequest CreateMessageWithSize(string username, string password, string reason, int width, int height) {
			var request = new DocuSignRequest {
				Username = username,
				Password = password,
				Reason = reason,
				Width = width,
				Height = height
			};

			return request;
		}

		public DocuSignResponse SignFile(string fileContent, DocuSignRequest request, string endpoint) {
			HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(endpoint);
			httpRequest.ContentType = "application/json";
			httpRequest.Method = "POST";

			using (StreamWriter streamWriter = new StreamWriter(httpRequest.GetRequestStream())) {
				// FileData is written onto the caller's request object, so it keeps the content
				// after the call.
				request.FileData = fileContent;
				streamWriter.Write(JsonConvert.SerializeObject(request));
				streamWriter.Flush();
				streamWriter.Close();
			}

			// GetResponse throws WebException on error HTTP statuses, so only success bodies reach
			// deserialization here.
			using (var httpResponse = httpRequest.GetResponse() as HttpWebResponse) {
				using (var streamReader = new StreamReader(httpResponse.GetResponseStream())) {
					var json = streamReader.ReadToEnd();
					return JsonConvert.DeserializeObject<DocuSignResponse>(json);
				}
			}
		}

		private static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors policyErrors) {
			// A server certificate is accepted only when no SSL policy errors were reported.
			return policyErrors == System.Net.Security.SslPolicyErrors.None;
		}
	}
}
