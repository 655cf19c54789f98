/*
 * Exception with an optional message that both procedure executors use to wrap their failures.
 */
using System;

namespace Midetec.eCLib.Reminder
{
  public class MethodProceduresExecutorException : Exception
  {
      public MethodProceduresExecutorException(){}
      public MethodProceduresExecutorException(string message) : base(message) { }
  }
}
