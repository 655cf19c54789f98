using System.ServiceModel;

namespace ValnoVio.eCInterfaces.DataContracts
{
    /// <summary>
    /// Interface definiert die Services für den eCertHost.
    /// </summary>
    [ServiceContract()]
    public interface IeCecertHostService
    {
        /// <summary>
        /// Prüft ob der eC-Timer gestartet ist.
        /// </summary>
        /// <returns>True wenn eC-Timer gestartet ist.</returns>
        [OperationContract()]
        bool isTimerServiceStarted();

        /// <summary>
        /// Startet den eC-Timer Service neu.
        /// </summary>
        [OperationContract()]
        void restartTimerService();

        /// <summary>
        /// Startet einen Timerjob.
        /// </summary>
        /// <param name="pk_ReminderSettings">PK_Einstellung vom Timerjob</param>
        [OperationContract()]
        string executeTimerJob( int pk_ReminderSettings );

        /// <summary>
        /// Startet einen Timerjob mit einem Key
        /// </summary>
        /// <param name="pk_ReminderSettings">PK_Einstellung vom Timerjob</param>
        /// <param name="pk">PK </param>
        [OperationContract()]
        string executeTimerJobKey( int pk_ReminderSettings, System.Guid pk );

        /// <summary>
        /// Prüft ob der EC Exchange Service gestartet ist.
        /// </summary>
        /// <returns>True wenn der eC Exchange gestartet ist.</returns>
        [OperationContract()]
        bool isExChangeServiceStarted();
        /// <summary>
        /// Startet den EC Exchange Service neu.
        /// </summary>
        [OperationContract()]
        void reStartExchangeService();

        /// <summary>
        /// Prüft ob der EC WordIntegration Service gestartet ist.
        /// </summary>
        /// <returns>True wenn der WordIntegration.</returns>
        [OperationContract()]
        bool isWordIntegrationServiceStarted();
        /// <summary>
        /// Startet den EC WordIntegration Service neu.
        /// </summary>
        [OperationContract()]
        void reStartWordIntegrationService();
    }
}
