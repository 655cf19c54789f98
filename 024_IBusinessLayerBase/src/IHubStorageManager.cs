/*
 * Single-member contract that takes a session ID to log out from all hubs.
 */
namespace IBusinessLayerBase {
    public interface IHubStorageManager {

        void LogoutUserSessionFromAllHubs(string sessionId);

    }
}
