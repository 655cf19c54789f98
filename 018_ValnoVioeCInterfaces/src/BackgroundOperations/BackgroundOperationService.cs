/*
 * Keeps one shared registry of background operations, plus a keyed string table. Create builds an
 * operation, links it to the shared instance, routes its Started and Finished events through
 * static handlers to the service's Queued and Finished events, and adds it to the list.
 * GetOperations returns a sorted copy of that list, which the counting, clearing and pending-check
 * members read instead of the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ValnoVio.eCInterfaces.BackgroundOperations
{
    public class BackgroundOperationService : IDisposable
    {
        /// <summary>
        /// Created lazily by the Instance getter on first access.
        /// </summary>
        private static BackgroundOperationService _instance = null;
        private Dictionary<string, string> textList = new Dictionary<string, string>();
        /// <summary>
        /// The synchronized wrapper locks each Add, Remove and ToArray call separately.
        /// </summary>
        private ArrayList m_operations = ArrayList.Synchronized(new ArrayList());

        public BackgroundOperationService()
        { }

        public static BackgroundOperationService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BackgroundOperationService();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Removing first lets a repeated key replace its text, so the last value wins, where a
        /// plain Add would throw on a duplicate key.
        /// </summary>
        public void AddString(string key, string text)
        {
            if (textList.ContainsKey(key))
            {
                textList.Remove(key);
            }
            textList.Add(key, text);
        }

        /// <param name="key">key to get</param>
        /// <param name="defaultValue">default value if key not found</param>
        public string GetString(string key, string defaultValue)
        {
            if (textList.ContainsKey(key))
            {
                return textList[key];
            }
            return defaultValue;
        }

        public event EventHandler BackgroundOperationQueued;

        public event EventHandler BackgroundOperationFinished;

        public static BackgroundOperation Create(string name)
        {
            return Create<BackgroundOperation>(name);
        }

        /// <summary>
        /// The operation is registered on the shared instance before it is returned, so it appears
        /// in GetOperations even if it never starts.
        /// </summary>
        public static T Create<T>(string name) where T : BackgroundOperation, new()
        {
            T op = new T();
            op.Name = name;

            if (Instance == null)
                op.Service = new BackgroundOperationService();
            else
                op.Service = Instance;

            // Both handlers are static and look up Instance at event time, so Started raises
            // BackgroundOperationQueued and Finished raises BackgroundOperationFinished on the
            // shared service.
            op.Finished += new EventHandler(operation_Finished);
            op.Started += new EventHandler(operation_Started);

            BackgroundOperationService.Instance.m_operations.Add(op);
            
            return op;
        }

        public void ClearOperations()
        {
            // Looping over the snapshot from GetOperations lets items be removed from m_operations
            // without breaking the enumeration; running operations stay.
            foreach (BackgroundOperation op in GetOperations())
            {
                if (op.IsRunning == false)
                    m_operations.Remove(op);
            }
        }

        public void ClearHistoryOperations()
        {
            foreach (BackgroundOperation op in GetOperations())
            {
                if (op.IsRunning == false)
                {
                    // An operation that ended 6 minutes ago is removed, while one that ended 4
                    // minutes ago is kept.
                    if ((DateTime.Now.Subtract(op.EndTime).TotalMinutes > 5))
                        m_operations.Remove(op);
                }
            }
        }

        public int CountRunningOperations
        {
            get
            {
                return GetOperations().Where(o => o.IsRunning).Count();
            }
        }

        public BackgroundOperation[] GetOperations()
        {
            // Copies the list to a typed array and sorts it by StartTime, newest first.
            return ((BackgroundOperation[])m_operations.ToArray(typeof(BackgroundOperation))).OrderByDescending(op => op.StartTime).ToArray();
        }

        private static void operation_Started(object sender, EventArgs e)
        {
            BackgroundOperationService.Instance.OnBackgroundOperationQueued(sender);
        }

        internal void OnBackgroundOperationQueued(object sender)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (BackgroundOperationQueued != null)
                BackgroundOperationQueued(sender, EventArgs.Empty);
        }

        internal void OnBackgroundOperationFinished(object sender)
        {
            if (BackgroundOperationFinished != null)
                BackgroundOperationFinished(sender, EventArgs.Empty);
        }

        private static void operation_Finished(object sender, EventArgs e)
        {
            BackgroundOperationService.Instance.OnBackgroundOperationFinished(sender);
        }

        /// <summary>
        /// Operations are checked newest first, and at most one per call gets IsNew cleared and a
        /// queued event. For example, with new running operations 5 s and 2 s old, only the 5 s one
        /// qualifies, since the 3-second threshold excludes the other.
        /// </summary>
        private void CheckPendingOperations(object o)
        {
            IEnumerable<BackgroundOperation> ops = GetOperations().Where(op => op.IsNew && op.IsRunning);
            bool firstNewShow = false;
            foreach (BackgroundOperation op in ops)
            {
                if (op.IsRunning == false && op.IsNew)
                    op.IsNew = false;

                if (firstNewShow == false)
                {
                    if (op.GetDuration().TotalSeconds > 3)
                    {
                        op.IsNew = false;
                        OnBackgroundOperationQueued(op);
                        firstNewShow = true;
                    }
                }
            }
        }

        public void Dispose() { }
    }
}
