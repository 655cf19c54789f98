/*
 * Hands out one module host: the instance given to the internal constructor is stored, and every
 * GetHost call returns that same reference.
 */
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.Modules.Base.ServiceImpl {
	public class HostProviderService : IHostProviderService {

		#region Variables
		private Core.Host.IModuleHost m_host;
		#endregion

		#region Constructor
		internal HostProviderService(Core.Host.IModuleHost host) {
			m_host = host;
		}
		#endregion

		#region Interface methods
		/// <summary>
		/// Gets the currently active module host
		/// </summary>
		/// <returns>Module host.</returns>
		public Core.Host.IModuleHost GetHost() {
			return m_host;
		}
		#endregion
	}
}
