/*
 * Immutable record of a group with an integer key, a Guid key, a display name and a parent user
 * Guid; the constructor sets each once, and only this class could change them.
 */
using System;

namespace IBusinessLayerBase.Authentication {
	public class GruppeZuPersonObject {
		public GruppeZuPersonObject(int pk_Gruppe, Guid pkGruppeGuid, string bezeichnung, Guid fkUserParent) {
			PkGruppe = pk_Gruppe;
			PkGruppeGuid = pkGruppeGuid;
			Bezeichnung = bezeichnung;
			FkUserParent = fkUserParent;
		}

		public int PkGruppe { get; private set; }
		public Guid PkGruppeGuid { get; private set; }
		public string Bezeichnung { get; private set; }
		public Guid FkUserParent { get; private set; }
	}
}
