/*
 * Extends Command with a CommandContext and an Available flag whose changes are announced through
 * AvailableChanged.
 */
using System;

namespace Ecert.Onsite.Core.Commands
{
    public abstract class ContextualCommand : Command
  {
      private bool m_available;

      /// <summary>
      /// Tritt auf, wenn ein Command verfügbar ist.
      /// </summary>
      public event EventHandler AvailableChanged;

      public CommandContext Context
      {
          get;
          set;
      }

      public bool Available
      { 	
          get
          {
              return m_available;
          }
          set
          {
              // Setting the same value again raises nothing, so listeners see only real
              // transitions.
              if (m_available != value)
              {
                  m_available = value;
                  // Without subscribers the event field is null, so raising is skipped.
                  if (AvailableChanged != null)
                  {
                      AvailableChanged(this, EventArgs.Empty);
                  }
              }
          }
      }
  }
}
