/*
 * Exception with an optional message; adds nothing beyond Exception.
 */
using System;

namespace Midetec.eCLib.Reminder
{
  public class LoginException : Exception
  {
      public LoginException(){}

      public LoginException(string message) : base(message) { }
  }
}
