/*
 * Keeps per-session tickets and per-context key/value maps in memory, both in concurrent
 * dictionaries so many requests can use one shared instance. A ticket is added once per session ID
 * and removed on logout. Context values are grouped under a context key, with "GLOBAL" reserved
 * for application-wide objects. Readers going through GetContext get a snapshot copy, while
 * writers and removers work on the stored dictionary under a lock on it.
 */
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace BusinessLayerBase
{
    public class StateService : IStateService
    {
        public const string GlobalKeyName = "GLOBAL";

        private readonly ConcurrentDictionary<string, ITicketLight> _dict = new ConcurrentDictionary<string, ITicketLight>();
        private readonly ConcurrentDictionary<string, Dictionary<string,object>> _stringDict = new ConcurrentDictionary<string, Dictionary<string, object>>();

        internal StateService() { }

        #region Ticket View

        public ITicketLight GetTicket(string sessionID)
        {
            ITicketLight outVar = null;
            // The null check comes first because ConcurrentDictionary rejects null keys.
            if (sessionID != null && _dict.TryGetValue(sessionID, out outVar))
            {
                return outVar; // ticket
            }
            else
            {
                return null;
            }
        }

        public bool PushTicket(string sessionID, ITicketLight ticket)
        {
            if (sessionID != null)
            {
                // TryAdd never replaces a ticket: a second push for the same session ID returns
                // false and keeps the first ticket.
                return _dict.TryAdd(sessionID, ticket);
            }
            else
            {
                return false;
            }
        }

        #endregion Ticket View


        #region Cleanup
        /// <summary>
        /// Diese Methode sollte auschliesslich beim Abmelden/Ausloggen vom Nutzer/im Browser vom WEB aufgerufen werden.
        /// </summary>
        /// <param name="sessionID">guid needed as sessionid</param>
        public ITicketLight CleanupTicket(string sessionID)
        {
            ITicketLight outVar = null;
            // Returns the removed ticket, or null when none was stored; sessionID must not be null
            // because TryRemove rejects null keys.
            _dict.TryRemove(sessionID, out outVar);
            return outVar;
        }

        /// <summary>
        /// Nur Clean Up fuer Status im StateService
        /// Die anderen dürfen erst wenn ganze Nutzer/Browser gelöscht ist
        /// </summary>
        public void CleanupContext(string contextKey)
        {
        }
        #endregion Cleanup



        #region Context API
        public Dictionary<string, object> GetContext(string contextKey)
        {
            return GetContext(contextKey, true);
        }
        private Dictionary<string, object> GetContext(string contextKey, bool returnCopy)
        {
            Dictionary<string, object> contextObjects = null;
            if (!string.IsNullOrEmpty(contextKey) && _stringDict.TryGetValue(contextKey, out contextObjects))
            {
                // The copy is built under the context's lock, so it is never taken while
                // SetContextDetail or RemoveContextDetail are changing that dictionary.
                if (returnCopy)
                    lock (contextObjects) return contextObjects.ToDictionary(entry => entry.Key, entry => entry.Value);
                else
                    return contextObjects;
            }
            else
            {
                // An empty or unknown key yields a new empty dictionary that is not stored.
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Nur einzelnenes Wert im der bestimmter Context lesen.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="contextKey"></param>
        /// <param name="detailKey"></param>
        /// <returns></returns>
        public T GetContextDetail<T>(string contextKey, string detailKey)
        {
            object tempObject = null;
            var context = GetContext(contextKey);
            lock (context)
            {
                // A missing detail gives default(T); a stored value of another type makes the cast
                // throw InvalidCastException.
                if (context.TryGetValue(detailKey, out tempObject))
                    return (T)tempObject;
                return default(T);
            }
        }
        public void SetContextDetail(string contextKey, string detailKey, object value)
        {
            // Gets the stored dictionary itself, or a new one when the key is unknown.
            var context = GetContext(contextKey, false);

            if (!_stringDict.ContainsKey(contextKey))
            {
                // If another thread added the key first, TryAdd fails and the winner's dictionary
                // is used, so both writes land in the same context.
                if(!_stringDict.TryAdd(contextKey, context))
                {
                    context = _stringDict[contextKey];
                }
            }

            lock (context)
            {
                context[detailKey] = value;
            }
        }

        /// <summary>
        /// Returns true only when the context exists and held the detail; contextKey must not be
        /// null.
        /// </summary>
        public bool RemoveContextDetail(string contextKey, string detailKey)
        {
            if (!_stringDict.ContainsKey(contextKey))
                return false;

            var context = GetContext(contextKey, false);
            if (context == null)
                return false;

            if (context.ContainsKey(detailKey))
            {
                lock (context)
                {
                    context.Remove(detailKey);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// GLOBAL Object zu getting
        /// </summary>
        public T GetGlobalObject<T>(string key)
        {
            return GetContextDetail<T>(GlobalKeyName, key);
        }

        /// <summary>
        /// GLOBAL Object zu setzen.
        /// </summary>
        public void SetGlobalObject(string key, object value)
        {
            SetContextDetail(GlobalKeyName, key, value);
        }
        #endregion Context
    }
}
