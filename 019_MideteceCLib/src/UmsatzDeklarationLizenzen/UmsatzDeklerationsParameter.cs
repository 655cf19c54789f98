/*
 * Carries the fixed keys, status and language of one licence-fee declaration, plus four settable
 * flags. It also derives from the processing status how far a form may be edited. The constructor
 * fixes the readonly fields, and each of the two properties maps BearbeitungsStaus to an
 * UmsatzdeklarationEdit value every time it is read.
 */
using System;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
	public class UmsatzDeklerationsParameter
	{
		public readonly Guid PK_UmsatzDeklarationLizenzGebuehr;
		public readonly Guid FK_UmsatzDeklaration;
		public readonly Guid Saison;
		public readonly string SaisonText;
		public readonly Guid FK_Person;
		public readonly UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus BearbeitungsStaus;
		public readonly bool IsNew;
		public readonly string Sprache;

		public UmsatzDeklerationsParameter(Guid pk_UmsatzDeklarationLizenzGebuehr, Guid fk_UmsatzDeklaration, Guid saison, string saisonText, Guid fk_Person, UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus bearbeitungsStaus, bool isNew, string sprache)
		{
			PK_UmsatzDeklarationLizenzGebuehr = pk_UmsatzDeklarationLizenzGebuehr;
			FK_UmsatzDeklaration = fk_UmsatzDeklaration;
			Saison = saison;
			SaisonText = saisonText;
			FK_Person = fk_Person;
			BearbeitungsStaus = bearbeitungsStaus;
			IsNew = isNew;
			Sprache = sprache;
		}

		/// <summary>
		/// Plain settable flags that the constructor does not set, so they start as false.
		/// </summary>
		public bool Tiered { get; set; }
		public bool Reaarranging { get; set; }
		public bool ProductsUnlocked { get; set; }
		public bool TurnoverUnlocked { get; set; }

		/// <summary>
		/// Freigegeben, VerrechnetGebucht and ErledigtohneVerrechnung make the form read-only, and
		/// every other status allows editing.
		/// </summary>
		public UmsatzdeklarationEdit FormIsReadOnly
		{
			get
			{
					if (BearbeitungsStaus == Midetec.eCLib.UmsatzDeklarationLizenzen.UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.Freigegeben || BearbeitungsStaus == Midetec.eCLib.UmsatzDeklarationLizenzen.UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.VerrechnetGebucht || BearbeitungsStaus == UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.ErledigtohneVerrechnung)
						return UmsatzdeklarationEdit.ReadOnly;
					else
						return UmsatzdeklarationEdit.AllowEdit;
			}
		}

		/// <summary>
		/// Variant with three outcomes: DokumentErhalten and InBearbeitung allow editing, and the
		/// three statuses that lock FormIsReadOnly allow only selected fields. Any other status is
		/// read-only, the opposite default of FormIsReadOnly.
		/// </summary>
		public UmsatzdeklarationEdit FormIsReadOnlyMSC
		{
			get
			{
					if (BearbeitungsStaus == UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.DokumentErhalten || BearbeitungsStaus == UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.InBearbeitung)
						return UmsatzdeklarationEdit.AllowEdit;
					else if (BearbeitungsStaus == Midetec.eCLib.UmsatzDeklarationLizenzen.UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.Freigegeben || BearbeitungsStaus == Midetec.eCLib.UmsatzDeklarationLizenzen.UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.VerrechnetGebucht || BearbeitungsStaus == UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus.ErledigtohneVerrechnung)
						return UmsatzdeklarationEdit.OnlySelectedFields;
					else
						return UmsatzdeklarationEdit.ReadOnly;
			}
		}
	}
}
