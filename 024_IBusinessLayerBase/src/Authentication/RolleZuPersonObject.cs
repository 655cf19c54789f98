/*
 * Mutable value type holding a role's Guid key, name and parent user Guid.
 */
using System;

namespace IBusinessLayerBase.Authentication {
	public struct RolleZuPersonObject {
		public Guid PkRolleGuid { get; set; }
		public string Bezeichnung { get; set; }
		public Guid FkUserParent { get; set; }
	}
}
