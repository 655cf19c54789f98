/*
 * Creates inspection pages on demand from a text key, caches each page under that key, and shows
 * one page at a time inside a container control. ShowPage is the entry point. It saves the
 * settings of the current page and hides it. Then it reuses a cached page, or builds a new one
 * through CreateForm and prepares it. CurrentForm and CurrentKey record the visible page. Remove
 * clears them when that page goes, and Dispose empties the cache, after which lookups and ShowPage
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Modules.InspectionOrder.Documents;
using Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Styles;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	/// <summary>
	/// Fabrik zum Erstellen von InspectionPageBase
	/// </summary>
	public class InspectionFormFactory : IDisposable
	{
		/// <summary>
		/// Keys are compared case-sensitively here, while CreateForm matches them lowercased, so
		/// "Notizen" and "notizen" get two separate cached pages.
		/// </summary>
		private readonly Dictionary<string, InspectionPageBase> formContainer = new Dictionary<string, InspectionPageBase>();

		/// <summary>
		/// Gibt die aktuell angezeigte Form zurück
		/// </summary>
		public InspectionPageBase CurrentForm { get; private set; }

		public string CurrentKey { get; private set; }

		/// <summary>
		/// Gibt das zugehörige Panel zurück.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public InspectionPageBase GetPageControl(string key)
		{
			// A null result, after Dispose or for an unknown key, is what makes ShowPage build a
			// new page.
			if (!IsDisposed && formContainer.ContainsKey(key))
				return formContainer[key];
			else
				return null;
		}

		/// <summary>
		/// Returns a list of all InspectionPages of type T that are maintained by the factory
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public IEnumerable<T> GetPages<T>() where T : InspectionPageBase
		{
			foreach (var page in this.formContainer.Values)
			{
				// The comparison is on the exact type, so pages of types derived from T are
				// skipped. The iterator is lazy, so changing the cache while enumerating throws
				// InvalidOperationException.
				if (page.GetType() != typeof(T) || page.IsDisposed)
					continue;
				yield return (T)page;
			}
		}

		/// <summary>
		/// Zeigt den mit dem Key verknüften Panel an.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="pageContainer"></param>
		/// <param name="inspectionOrder"></param>
		/// <param name="isNew"></param>
		public InspectionPageBase ShowPage(string key, Control pageContainer, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, out bool isNew)
		{
			if (IsDisposed)
			{
				isNew = false;
				return null;
			}

			var page = GetPageControl(key);
			// Asking for the current key again returns that page as it is, without saving settings
			// or binding data again.
			if (key == this.CurrentKey)
			{
				isNew = false;
				return this.CurrentForm;
			}

			if (CurrentForm != null)
			{
				// The outgoing page's settings are saved before it is hidden; a cached page shown
				// again later does not reload them, because only new pages call LoadSettings.
				SettingsManager.SaveSettings(this.CurrentForm);
				CurrentForm.Visible = false;
			}

			if (page == null)
			{
				page = this.CreateForm(key, inspectionOrder);
				if (page != null)
				{
					page.Dock = DockStyle.Fill;
					pageContainer.Controls.Add(page);

					//Set correct style/color rules
					StyleManager.ApplyStyle(page);

					// DataBind must run before SetEditMode, because the base CanEdit reads
					// InspectionOrder, which DataBind sets; the other way round it would
					// dereference null.
					page.DataBind(inspectionOrder);
					page.Localize();
					page.Activate();
					page.SetEditMode();

					SettingsManager.LoadSettings(page);
					page.RefreshSettings();

					// FindForm finds a form only because the page was added to pageContainer
					// above; if that container is not on an OfflineFormBase, spell checking is
					// skipped.
					var form = page.FindForm() as OfflineFormBase;
					if (form != null)
					{
						form.ActivateSpellChecking(page, true);
					}

					isNew = true;

					CurrentKey = key;
					CurrentForm = page;
					page.Activate();
					page.Visible = true;
					page.BringToFront();

					return page;
				}
			}
			else if (page != null)
			{
				// A cached page is shown without DataBind, so it keeps the order it was first
				// bound to and the inspectionOrder argument is not used on this path.
				page.Activate();
				page.Visible = true;
				page.BringToFront();
				CurrentForm = page;
			}

			// When CreateForm returns null no page is shown, so neither the key nor the hidden
			// previous page stays recorded as current and a later request tries again.
			CurrentKey = page != null ? key : null;
			if (page == null)
				CurrentForm = null;
			isNew = false;
			return page;
		}

		/// <summary>
		/// Erstellt eine neue Seite
		/// </summary>
		/// <param name="key"></param>
		/// <param name="inspectionOrder"></param>
		public InspectionPageBase CreateForm(string key, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			InspectionPageBase page = null;

			// The key is lowercased with the current culture before matching, for example
			// "Notizen" becomes "notizen" and gives a MemosPage; an unknown key returns null and
			// caches nothing.
			switch (key.ToLower())
			{
				case "einstiegsseite":
					page = new EntrancePageWithMemoNotification();
					break;
				case "checkliste":
					page = new KonZertChecklistPage();
					break;
				case "checklistscoring":
					page = new ScoringPage();
					break;
				case "ifs_rating":
					page = new IFSRatingSuchePage();
					break;
				case "grasp erfüllungsgrad":
					page = new ErfGradGRASPPage();
					break;
				case "historische sanktionen u. fristen":
					page = new SanctionDeadlinePage("SanktionUndFristenManagementHistFrist");
					break;
				case "sanktions u. fristenmanagement":
					page = new SanctionDeadlinePage("SanktionUndFristenManagement");
					break;
				case "validierung":
					page = new ValidationPage();
					break;
				case "dokumente":
					{
						var personId = inspectionOrder.m_DataStorage.PK_Person;

						page = new Modules.InspectionOrder.Documents.Documents(inspectionOrder.m_DataStorage.PK_KonZertSammelAuftrag, personId, DocumentMode.Standard, 33, 0);
						break;
					}
				case "notizen":
					page = new MemosPage(inspectionOrder.m_DataStorage.PK_Person, inspectionOrder);
					break;
				case "preferred times":
					page = new CustomerInspectionTimesPage();
					break;
				case "dokumenteperson":
					{
						var personId = inspectionOrder.m_DataStorage.PK_Person;
						var kzaId = inspectionOrder.m_DataStorage.PK_KonZertSammelAuftrag;
						page = new Documents.Documents(Guid.Empty, personId, kzaId, DocumentMode.ReadOnly, 34, -1);
						break;
					}
				case "dokumente verknüpft":
					{
						var personId = inspectionOrder.m_DataStorage.PK_Person;

						page = new Documents.Documents(inspectionOrder.m_DataStorage.PK_KonZertSammelAuftrag, personId, DocumentMode.ReadOnly, 33, 1);
						break;
					}
				case "split documents":
					{
						var personId = inspectionOrder.m_DataStorage.PK_Person;

						page = new DocumentsSplit(inspectionOrder.m_DataStorage.PK_KonZertSammelAuftrag, personId);
						break;
					}
				case "dienstleistung prüfen":
					page = new CheckservicePage();
					break;
				case "allgemeine betriebsangaben":
					// Returning here skips the Add below, so nothing is cached and a later request
					// builds the page once both tables are present.
					if (inspectionOrder.m_DataStorage.Dt_AllgemeineBetriebsAngaben == null || 
						inspectionOrder.m_DataStorage.Dt_STAllgemeineBetriebsAngaben == null)
						return null;
					page = new GeneralCompanyDataPage();
					break;
				case "status / journal":
					page = new FinishPage();
					break;
				case "nummern":
					page = new NumberPage();
					break;
				case "customfields":
					page = new CustomFieldPage();
					break;
				case "kzaprodukte":
					page = new KzaProduktePage();
					break;
				case "azkontrolle":
					page = new AZPage();
					break;
				case "produktionsstätten zu auftrag":
					page = new AssignedFacilitiesPage(inspectionOrder);
					break;
				default:
					return null;
			}
			if (page != null)
			{
				// Dictionary.Add throws ArgumentException for a key already present; ShowPage
				// calls CreateForm only after the lookup found nothing, but calling CreateForm
				// directly twice with the same key fails.
				formContainer.Add(key, page);
			}
			return page;
		}

		/// <summary>
		/// Entfernt eine Form aus dem Container.
		/// </summary>
		/// <param name="key"></param>
		public void Remove(string key)
		{
			if (formContainer == null || !formContainer.ContainsKey(key))
				return;
			else
			{
				// The page is taken out of the cache before it is disposed, so a later ShowPage
				// for this key creates a fresh page.
				var page = formContainer[key];
				formContainer.Remove(key);
				
				if(CurrentForm != null && CurrentForm.Name == page.Name)
				{
					CurrentForm = null;
					CurrentKey = null;
				}

				page.Dispose();
			}
		}

		/// <summary>
		/// Gibt zurück ob diese Instanz gedisposed ist.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Gibt alle Form Resourcen frei.
		/// </summary>
		public void Dispose()
		{
			// Afterwards GetPageControl and ShowPage return null and GetPages yields nothing.
			CurrentForm = null;
			formContainer.Clear();
			IsDisposed = true;
		}
	}
}
