/*
 * Debug-only named timers, each pairing a Stopwatch with a StringWriter in two dictionaries keyed
 * by the timer name. Calls to these methods are kept only when the calling code is compiled with
 * the DEBUG symbol. The order is: initTimer, then any number of startTimer and stopTimer pairs
 * that each append a label and the elapsed milliseconds, then endTimer.
 */
using System;
using System          .Collections.Generic;
using System          .Diagnostics;
using System          .Runtime  .CompilerServices;
using System          .IO;

namespace Jalranix.ZALRERIO
{
  public class ItDebug
  {
    /// <summary>
    /// No Asserts are shown. No Failures are posted by our code. All Errors are resolved using the 
    /// "Delete Elements" method, if available, or with the standard resolver otherwise. All Warnings will be disabled.
    /// </summary>
    [System.ComponentModel.Description( "No Asserts are shown. No Failures are posted by our code. All Errors are resolved using the 'Delete Elements' method, if available, or with the standard resolver otherwise. All Warnings will be disabled." )]
    public static bool deactivateAllMessages = false;

    /// <summary>
    /// Only once the 1st assertion failed is shwing an error
    /// </summary>
    public static bool ignoreFutureAsserts { get; set; }

    static private readonly Dictionary<string, System.Diagnostics.Stopwatch> timers = new Dictionary<string, System.Diagnostics.Stopwatch>();
    static private readonly Dictionary<string, StringWriter> writers = new Dictionary<string, StringWriter>();

    [Conditional( "DEBUG" )]
    public static void startTimer( string timerName, string name )
    {
      // The dictionaries are indexed directly, so a name not registered through initTimer throws
      // KeyNotFoundException.
      System.Diagnostics.Stopwatch sw = timers[timerName];
      StringWriter sWriter = writers[timerName];
      sWriter.Write(name + ": ");
      sw.Start();
    }
    [Conditional( "DEBUG" )]
    public static void stopTimer( string timerName )
    {
      System.Diagnostics.Stopwatch sw = timers[timerName];
      sw.Stop();
      StringWriter sWriter = writers[timerName];
      sWriter.WriteLine( sw.ElapsedMilliseconds.ToString() + " ms" );
      // Reset zeroes the elapsed time, so the next start measures a fresh interval instead of
      // adding to this one.
      sw.Reset();
    }
    [Conditional( "DEBUG" )]
    public static void initTimer( string timerName )
    {
      // Dictionary.Add throws ArgumentException for a name already in use, so a name can only be
      // reused after endTimer.
      timers.Add( timerName, new System.Diagnostics.Stopwatch() );
      writers.Add( timerName, new StringWriter() );
    }

    [Conditional( "DEBUG" )]
    public static void endTimer( string timerName, FileInfo file = null )
    {
      StringWriter sWriter = writers[timerName];

      // The entries are removed before the file write, so the name is free again even if writing
      // fails; without a file the collected text is discarded.
      writers.Remove( timerName );
      timers.Remove( timerName );

      string text = timerName + ": " + sWriter.ToString();
      try
      {
        if ( file != null )
        {
          if ( !file.Exists ) file.Create().Close();
          StreamWriter sw = file.AppendText();
          sw.WriteLine( text );
          sw.Close();
        }
      }
      catch (Exception e)
      {
        // Any exception from creating or appending to the file is swallowed, and the method
        // returns quietly.
        e.unused();
        return;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void assert( bool condition, string msg = "Failure in: " )
    {
    }
  }
}
