/*
 * Writes exceptions or messages as error entries to System.Diagnostics.Trace, so they reach
 * whichever trace listeners are configured; a null exception throws.
 */
namespace Rendazo.Utils.Classes
{
  using System;
  using System.Diagnostics;

  public static class DefaultLogging
  {
    public static void Log(Exception exception)
    {
      Trace.TraceError(exception.ToString());
    }

    public static void LogExceptionMessage(string message)
    {
      Trace.TraceError(message);
    }
  }
}
