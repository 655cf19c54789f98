/*
 * Gives access to the IModuleHost of the running application.
 */
using Ecert.Onsite.Core.Host;

namespace Ecert.Onsite.Core.Services
{
    public interface IHostProviderService
  {
      IModuleHost GetHost();
  }
}
