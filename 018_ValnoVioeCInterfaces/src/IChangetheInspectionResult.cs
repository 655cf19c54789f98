using ValnoVio.eCInterfaces.Navigation;

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Stellt ein Interface zur verfügung mit welchem man über die Frage eines Inspection Result Reload.
    /// </summary>
    public interface IChangetheInspectionResult : IBaseForm
    {
        /// <summary>
        /// Muss aufgerufen werden, um ein InspectionResultReload auszulösen
        /// </summary>
        bool InspectionResultReloadRequired{ get; set; }
    }
}
