/*
 * Holds one process-wide IVisualize in a static field so any code can reach the same visualizer.
 * Registering again replaces the previous one. Until something is registered the getter returns
 * null and SetDisplayMode does nothing, so callers can use CheckGlobalDocumentManagerVisualizer to
 * test for that first.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public static class GlobalDocumentManagerVisualizerSink
    {
        static IVisualize globalDocumentManagerVisualizer = null;

        public static void RegisterGlobalDocumentManagerVisualizer(IVisualize globalVisualize)
        {
            globalDocumentManagerVisualizer = globalVisualize;
        }

        public static bool CheckGlobalDocumentManagerVisualizer()
        {
            if (globalDocumentManagerVisualizer != null)
                return true;
            else
                return false;
        }

        public static IVisualize GetGlobalDocumentManagerVisualizer()
        {
            return globalDocumentManagerVisualizer;
        }

        public static void SetDisplayMode(DeactivationMode deactivationMode)
        {
            if (globalDocumentManagerVisualizer != null)
                globalDocumentManagerVisualizer.SetDisplayMode(deactivationMode);
        }
    }
}
