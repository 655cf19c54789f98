/*
 * Abstract base for what Command.Execute returns, with settable cancel and success flags, an
 * exception and an IAsyncResult.
 */
using System;

namespace Ecert.Onsite.Core.Commands
{
    /// <summary>
    /// Ergebnis eines Command-Verlaufs.
    /// </summary>
    public abstract class CommandResult
  {
      public bool Canceled
      {
          get;
          set;
      }

      public bool Success
      {
          get;
          set;
      }

      public Exception Exception
      {
          get;
          set;
      }

      public IAsyncResult AsyncResult
      {
          get;
          set;
      }
  }
}
