/*
 * Builds a single-choice filter on an inspection body whose selected key can be tied to the
 * logged-in person. When FkPersonCbIsLoginUserDependent is set and the user lacks the rights
 * checked by ChangingKontrollstelleAllowedAdminRollen, the FK_Kontrollstelle getter derives the
 * key from the login, and InitMetaData loads no choice table. Otherwise the list is loaded,
 * optionally narrowed by RestrictTo, and the stored key is used as it is. LoadDataValues and
 * SaveDataValues move the settings and the key through the base item's value store, and
 * GetParameters passes the key on as a single parameter.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using Midetec.ActiveDirectoryAccess;

namespace Midetec.eCLib.Filters.Types
{
	/// <summary>
	/// eCS-Filteritem für cboKontrollstelle
	/// </summary>
	[Filter("9686A8F4-998F-49E0-B6C1-4452EAE3EE58")]
	public class CertificationBodyFilterItem : FilterInstanceItem
	{
		private const string STR_TableKontrollstellen = "hilKontrollstellen";

		public const string RolleKontrollStelleFilterEditieren="724B56E9-FC5A-402D-8002-26490C8DC029";
		private Guid? _fKKontrollstelle;
		/// <summary>
		/// Caches the rights check for this instance. Null means it has not been evaluated yet.
		/// </summary>
		private bool? _changingKontrollstelleAllowedAdminRollen = null;

		public CertificationBodyFilterItem(FilterTemplateItem templateItem) : base(templateItem)
		{
		}

		public bool FkPersonCbIsLoginUserDependent { get; set; }

		public Guid RolleKontrollstelleWechselAllowed { get; set; }

		public Guid? FK_Kontrollstelle
		{
			get
			{
				// Outside configuration mode, each read of the login-dependent path recomputes the
				// key and overwrites the field, so any key set earlier is replaced. SaveDataValues
				// and GetParameters both read through here.
				if (!IsInClientPropertyConfigMode) 
				{ 
					if (FkPersonCbIsLoginUserDependent && !ChangingKontrollstelleAllowedAdminRollen())
					{
						var personGuid=Guid.NewGuid();

						if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
						{ 
							// The out argument overwrites the random start value, so the web
							// branch yields either Empty or the person found for group 71.
							BusinessBaseObject.Ticket.User.IsUserInGruppeConformation(71, out personGuid);
                        }
                        else
						{ 
							if (BusinessBaseObject.Ticket.User.IsInGruppe(71))
								personGuid = new Guid(BusinessBaseObject.Ticket.User.PK_Person);
						}

                        // When no person is found, a fresh random Guid is used instead of null, so
                        // the key returned on this path is never null or Empty.
                        if (personGuid == Guid.Empty)
							_fKKontrollstelle = Guid.NewGuid();
						else
							_fKKontrollstelle=(new FacilitySealUse()).GetKontrollstelleZuPerson(personGuid);

                        if (_fKKontrollstelle == null || _fKKontrollstelle == Guid.Empty)
							_fKKontrollstelle = Guid.NewGuid();
					}
					return _fKKontrollstelle;
				}
				else 
				{ 
					return _fKKontrollstelle;
				}
			}
			set { _fKKontrollstelle = value; }
		}

		public bool ChangingKontrollstelleAllowedAdminRollen()
		{
			if (!_changingKontrollstelleAllowedAdminRollen.HasValue)
			{ 
				// If no role is configured (Guid.Empty), the constant
				// RolleKontrollStelleFilterEditieren role is used instead.
				Guid rolleChangingDisableRecht = (RolleKontrollstelleWechselAllowed == Guid.Empty) ? new Guid(RolleKontrollStelleFilterEditieren) : RolleKontrollstelleWechselAllowed;
				// This is computed only once, so changing RolleKontrollstelleWechselAllowed later
				// does not affect the cached result.
				_changingKontrollstelleAllowedAdminRollen = BusinessBaseObject.Ticket.User.IsSystemAdmin || BusinessBaseObject.Ticket.User.IsInRolle(rolleChangingDisableRecht.ToString()) || BusinessBaseObject.Ticket.User.IsInRolle(Midetec.eCLib.User.RolleAdministrator);
			}
			return _changingKontrollstelleAllowedAdminRollen.GetValueOrDefault();
		}

		public Guid[] RestrictTo { get; set; }

		public override void InitMetaData(FilterMetaData metaData)
		{
			base.InitMetaData(metaData);

			var objFilterData = new FilterData();

			// If this table is not loaded, nothing is offered for choice, which matches the getter
			// deriving the key from the login.
			if (!FkPersonCbIsLoginUserDependent || (ChangingKontrollstelleAllowedAdminRollen()))		
			{
				var dt = objFilterData.GetMetaDataKontrollstellen(true);
				dt.TableName = STR_TableKontrollstellen;

				// For example, RestrictTo {a, b} gives "PK_Kontrollstelle = 'a' or
				// PK_Kontrollstelle = 'b'". The result is renamed again so that DT_Kontrollstellen
				// can find it by name.
				if (RestrictTo != null)
				{
					// As in the other filters, the keys are quoted in the expression.
					var strwhere = String.Join(" or ", RestrictTo.Select(r => string.Format("PK_Kontrollstelle = '{0}'", r)).ToArray());
					dt = (FilterTableToTable(dt, strwhere));
					dt.TableName = STR_TableKontrollstellen;
				}

				AddMetaDataTable(dt);
			}
		}

		protected override string[] DerivedProperties
		{
			get
			{
				return new[] { "RestrictTo", "FkPersonCbIsLoginUserDependent", "RolleKontrollstelleWechselAllowed" };
			}
		}

		protected override void LoadDataValues()
		{
			RestrictTo = GetValue<Guid[]>("RestrictTo", null);
			FK_Kontrollstelle = GetValue<Guid?>("FK_Kontrollstelle", null);
			// The login dependency is on by default when nothing is stored.
			FkPersonCbIsLoginUserDependent = GetValue("FkPersonCbIsLoginUserDependent", true);
			RolleKontrollstelleWechselAllowed = GetValue("RolleKontrollstelleWechselAllowed", Guid.Empty);
		}

		protected override void SaveDataValues()
		{
			SetValue("RestrictTo", RestrictTo);
			// This reads through the getter, so on the login-dependent path the derived key is
			// what gets stored.
			SetValue("FK_Kontrollstelle", FK_Kontrollstelle);
			SetValue("FkPersonCbIsLoginUserDependent", FkPersonCbIsLoginUserDependent);
			SetValue("RolleKontrollstelleWechselAllowed", RolleKontrollstelleWechselAllowed);
		}

		[Browsable(false)]
		public DataTable DT_Kontrollstellen
		{
			get
			{
				return GetMetaDataTable(STR_TableKontrollstellen);
			}
		}

		public override FilterParameter[] GetParameters()
		{
			// Both branches yield FK_Kontrollstelle, so the single parameter is simply the
			// getter's result.
			return new[] { new FilterParameter(FK_Kontrollstelle != null ? FK_Kontrollstelle : null) };
		}
	}
}
