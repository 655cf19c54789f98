// Stand-in for Infragistics' tools collections (Infragistics is not available here): the manager's
// root tools, or the tool instances of a toolbar or popup menu, in order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinToolbars
{
    public class ToolsCollection : IEnumerable<ToolBase>
    {
        readonly List<ToolBase> m_tools = new List<ToolBase>();

        internal event EventHandler Changed;

        public int Count
        {
            get { return m_tools.Count; }
        }

        public ToolBase this[int index]
        {
            get { return m_tools[index]; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key.
        /// </summary>
        public ToolBase this[string key]
        {
            get
            {
                ToolBase tool = Find(key);
                if (tool == null)
                    throw new KeyNotFoundException("No tool with the key '" + key + "'.");
                return tool;
            }
        }

        public bool Exists(string key)
        {
            return Find(key) != null;
        }

        public int Add(ToolBase tool)
        {
            m_tools.Add(tool);
            OnChanged();
            return m_tools.Count - 1;
        }

        public void AddRange(ToolBase[] tools)
        {
            m_tools.AddRange(tools);
            OnChanged();
        }

        /// <summary>
        /// Adds an instance of the root tool with this key.
        /// </summary>
        public ToolBase AddTool(string key)
        {
            return InsertTool(m_tools.Count, key);
        }

        public ToolBase InsertTool(int index, string key)
        {
            ToolBase tool = new ButtonTool(key);
            m_tools.Insert(index, tool);
            OnChanged();
            return tool;
        }

        public void Remove(ToolBase tool)
        {
            m_tools.Remove(tool);
            OnChanged();
        }

        internal ToolBase Find(string key)
        {
            return m_tools.Find(t => string.Equals(t.Key, key, StringComparison.Ordinal));
        }

        void OnChanged()
        {
            if (this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }

        public IEnumerator<ToolBase> GetEnumerator()
        {
            return m_tools.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
