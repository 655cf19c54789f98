/*
 * Contract keyed by strings: light tickets per session ID, a dictionary of details per context
 * key, and global objects by key. Typed getters return the stored value as T, and the Cleanup and
 * Remove members take entries away.
 */
using System.Collections.Generic;
using IBusinessLayerBase.Authentication;

namespace IBusinessLayerBase {
	public interface IStateService {
		bool PushTicket(string sessionID, ITicketLight ticket);
		ITicketLight GetTicket(string sessionID);

		ITicketLight CleanupTicket(string sessionID);

		Dictionary<string, object> GetContext(string contextKey);
		void CleanupContext(string contextKey);

		T GetContextDetail<T>(string contextKey, string detailKey);
		void SetContextDetail(string contextKey, string detailKey, object value);
		bool RemoveContextDetail(string contextKey, string detailKey);

		T GetGlobalObject<T>(string key);
		void SetGlobalObject(string key, object value);
	}
}
