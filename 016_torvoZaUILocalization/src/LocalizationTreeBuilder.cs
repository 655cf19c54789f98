using System.Collections.Generic;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// Builds the <see cref="LocalizationTree"/> of a UI object.
    /// </summary>
    public abstract class LocalizationTreeBuilder
    {
        static readonly List<ICustomControlHandler> s_uiObjectHandlers = new List<ICustomControlHandler>();

        /// <summary>
        /// Gets the handlers registered for UI objects the builders cannot walk themselves; the first
        /// one that accepts an object's type builds its item. Shared by all builders.
        /// </summary>
        public static List<ICustomControlHandler> UIObjectHandlers
        {
            get { return s_uiObjectHandlers; }
        }

        /// <summary>
        /// Builds the tree for the specified object.
        /// </summary>
        public abstract LocalizationTree BuildTree(object control);

        /// <summary>
        /// Adds the item of the specified object, and of its children, below parent.
        /// </summary>
        public abstract void Process(LocalizationTree tree, LocalizationTreeItemContainer parent, object source);
    }
}
