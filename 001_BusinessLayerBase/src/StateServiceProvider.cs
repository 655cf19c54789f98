/*
 * Creates one StateService when the class is initialized and returns that same instance to every
 * caller.
 */
using IBusinessLayerBase;

namespace BusinessLayerBase
{
    public class StateServiceProvider
    {
        private static readonly IStateService instanz = new StateService();

        public static IStateService Instanz
        {
            get
            {
                return instanz;
            }
        }
    }
}
