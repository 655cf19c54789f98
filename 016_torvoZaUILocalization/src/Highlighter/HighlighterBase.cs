/*
 * Base for highlighters that mark a source object and later undo the mark; disposing unhighlights
 * first, then drops the source reference.
 */
using System;

namespace torvoZa.UI.Localization.Highlighter
{
    public abstract class HighlighterBase : IDisposable
    {
        public abstract void Highlight();

        public abstract void UnHighlight();

        public void Dispose()
        {
            // Runs before Source is cleared because subclasses read Source to restore it.
            this.UnHighlight();
            this.Source = null;
        }

        protected HighlighterBase(object source)
        {
            this.Source = source;
        }

        protected object Source { get; set; }
    }
}
