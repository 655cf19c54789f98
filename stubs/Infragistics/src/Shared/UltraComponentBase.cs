// Stand-in for Infragistics.Shared's UltraComponentBase (Infragistics is not available here): the
// base of the stand-in's non-visual managers; EndInit lets a manager build its controls once the
// designer code has set it up.
using System.ComponentModel;

namespace Infragistics.Shared
{
    public abstract class UltraComponentBase : Component, ISupportInitialize
    {
        protected UltraComponentBase()
        {
        }

        protected UltraComponentBase(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public bool UseAppStyling { get; set; }

        public void BeginInit()
        {
            this.Initializing = true;
        }

        public void EndInit()
        {
            this.Initializing = false;
            OnEndInit();
        }

        protected bool Initializing { get; private set; }

        protected virtual void OnEndInit()
        {
        }
    }
}
