/*
 * Runs one batch of queued certificate work: pending entries are loaded through the stored
 * procedure named in the job settings, then each row is handled by its ActionFlag. An "A" row
 * creates a certificate record and its documents through the passed report and QR-code delegates,
 * and a "D" row deletes a printed certificate. Each handled row, whether it succeeds or fails, is
 * reported back through the settings procedure name plus "Done". A progress line for each step is
 * collected into msg.
 */
using Midetec.eCLib.Allgemein.Logging;
using Midetec.Core.Diagnostics;
using System;
using System.Text;
using System.Web;
using System.Data;
using Midetec.ActiveDirectoryAccessClient;
using ValnoVio.Shared;
using System.Linq;

namespace Midetec.eCLib.Reminder
{
	public class CertificateGenJob : BaseTimerJob
	{
		private CertificateGen objUploadCertGen;

		public CertificateGenJob(ReminderSettingsInfo data)
			: base(data)
		{
			objUploadCertGen = new CertificateGen();
		}

		/// <summary>
		/// Returns false only when the pending list cannot be loaded. Failures on single rows are
		/// recorded against their entry, and the method still returns true. msg stays null when no
		/// row produced any text.
		/// </summary>
		public bool doJob(Func<Zertifizierung.GeneratePDFArgs, Guid> reportCreationFunction, Action<Guid> generateQRCode, out string msg)
		{
			Log.InfoFormat("Start {0}", new LogData { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } }, Data.Bezeichnung);
			msg = null;

			DataTable dtUploadedCertGen = null;
			try
			{
				dtUploadedCertGen = objUploadCertGen.GetPendingUploads(Data.ExecProcedure);
			}
			catch (Exception e)
			{
				msg = "Failed to load pending uploads. " + e.Message;
				return false;
			}

			StringBuilder sb = new StringBuilder();
			
			using (var createdGenerateCertTable = dtUploadedCertGen)
			{

				foreach (DataRow resUploads in createdGenerateCertTable.Rows)
				{
					// PK_Entry is read outside the try so that the catch below can still mark this
					// entry as failed.
					Guid PK_Entry = (Guid)resUploads["PK_Entry"];
					string actionFlag = resUploads["ActionFlag"].ToString();

					try
					{
						// Rows whose flag is neither "A" nor "D" pass through untouched and are
						// not marked finished.
						if (actionFlag == "A")
						{
							sb.AppendLine("Processing upload " + PK_Entry.ToString());

							// Field not-null checker
							foreach (String collName in new string[] { "FK_ZertAuftrag", "FK_Kunde",
																 "FK_Person", "FK_KonzertSaison", "FK_KonzertDienstleistung", "FK_VerarbeitungsproduktZuVerarbeiter", "FK_KontrollStelle", "Sprache" })
								if (resUploads.IsNull(collName))
									throw new Exception("Field " + collName + " cannot be null");

							var creatorPerson = resUploads["sprache"].ToString();

							DateTime? validTo = null;
							DateTime? issueDate = null;

							Guid orderNo = (Guid)resUploads["FK_ZertAuftrag"];
							Guid customer = (Guid)resUploads["FK_Kunde"];
							Guid creator = (Guid)resUploads["FK_Person"];
							Guid season = (Guid)resUploads["FK_KonzertSaison"];
							Guid certificateNr = Guid.Empty;

							// The column holds keys joined by "|", and empty pieces are dropped,
							// so "a||b" yields two keys. Text that is not a GUID makes Guid.Parse
							// throw, which marks the entry failed.
							Guid[] dienstleistung = resUploads["FK_KonzertDienstleistung"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(s => Guid.Parse(s)).ToArray();
							Guid controlPerson = (Guid)resUploads["FK_KontrollStelle"];
							Guid productNr = (Guid)resUploads["FK_VerarbeitungsproduktZuVerarbeiter"];

							if (!resUploads.IsNull("ValidUntil"))
								validTo = (DateTime)resUploads["ValidUntil"];
							if (!resUploads.IsNull("IssueDate"))
								issueDate = (DateTime)resUploads["IssueDate"];

							sb.AppendLine("Creating certificate for product " + productNr.ToString());
							// CreateCertificate returns the key of the new certificate, and the
							// document step and the finish call below both use that key.
							var certificationId = objUploadCertGen.CreateCertificate(creatorPerson, orderNo, customer, controlPerson, season, certificateNr, dienstleistung, productNr,
																		 validTo, issueDate);

							sb.AppendLine("Creating certificate pdf");
							Zertifizierung zertifizierung = new Zertifizierung();

							try
							{
								// The decision callback always answers Ja. A DocusignException is
								// caught and ignored, so the entry still goes on to be marked
								// finished.
								zertifizierung.CreateZertifikatDokumente(creator, certificationId, generateQRCode, reportCreationFunction, () => Zertifizierung.WebZertErstellenEntscheidung.Ja);
							}
							catch (ValnoVio.ExternalSignature.DocuSign.DocusignException)
							{
							}
							
							sb.AppendLine("CertGen done " + PK_Entry.ToString());
							// With an ExecProcedure of "P", the finish call goes to "PDone". The
							// "A" path stores the created certificate key, and the "D" path passes
							// Guid.Empty instead.
							objUploadCertGen.SetCertGenFinished(Data.ExecProcedure + "Done", PK_Entry, true, null, certificationId);
						}

						if (actionFlag == "D")
						{
							sb.AppendLine("Dropping certificate for " + PK_Entry.ToString());

							Guid FK_ZertifizierungDruck = (Guid)resUploads["FK_ZertifizierungDruck"];
							objUploadCertGen.DeleteZertifizierungDruck(FK_ZertifizierungDruck);

							sb.AppendLine("CertGen done " + PK_Entry.ToString());
							objUploadCertGen.SetCertGenFinished(Data.ExecProcedure + "Done", PK_Entry, true, null, Guid.Empty);
						}
					}
					catch (Exception e)
					{
						// The full exception text, stack included, is stored with the entry, while
						// msg gets only the message.
						objUploadCertGen.SetCertGenFinished(Data.ExecProcedure + "Done", PK_Entry, false, e.ToString(), Guid.Empty);

						sb.AppendLine("CertGen error " + PK_Entry.ToString() + ": " + e.Message);
					}
				}
			}
			if (sb.Length > 0)
				msg = sb.ToString();

			GC.Collect();

			return true;
		}
	}
}
