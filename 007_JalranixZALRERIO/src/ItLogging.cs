/*
 * Static logger shared across the process through the fields log, logger and Filename. Every print
 * and printException first calls checkLogger, which opens the default log file when nothing usable
 * is open and falls back to the console if that fails. It then writes through an
 * IndentedTextWriter and calls closeDefaultLog. Objects are turned into text by the first
 * registered ItPrinter whose supports accepts them.
 */
using System;
using System          .CodeDom.Compiler;
using System          .Collections.Generic;
using System          .IO;
using System          .Windows.Forms;
using System          .Diagnostics;

namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// Static file logger; each print opens the default log, writes and closes it again.
  /// </summary>
  public class ItLogging
  {
    public static string Filename { get; internal set; }
    static StreamWriter log;
    static IndentedTextWriter logger;

    /// <summary>
    /// Logging failures go to the console, because the log file is what failed.
    /// </summary>
    static void panic(Exception e)
    {
      Console.WriteLine("Could not write in Logfile");
      Console.WriteLine(e.Message);
      Console.WriteLine(e.StackTrace);

      Console.Out.Flush();
    }

    /// <summary>
    /// Setting a writer turns on AutoFlush and wraps it in an IndentedTextWriter with two spaces
    /// per level; setting null drops the wrapper too, so the next checkLogger reopens the default
    /// log.
    /// </summary>
    public static StreamWriter Log
    { 
      get 
      { 
        return log; 
      }
      set 
      {
        log = value;
        if (log != null)
        {
          log.AutoFlush = true;
          logger = new IndentedTextWriter(value, "  ");
        }
        else
          logger = null;
      }
    }

    /// <summary>
    /// Writes the method name of each frame of the current stack, innermost first; unlike print, it
    /// does not call closeDefaultLog afterwards.
    /// </summary>
    public static void printStackTrace()
    {
      try
      {
        checkLogger();

        StackTrace st = new StackTrace();
        StackFrame[] frames = st.GetFrames();

        foreach (StackFrame frame in frames)
        {
          logger.WriteLine(frame.GetMethod().Name);
        }

        logger.Flush();
      }
      catch (Exception e)
      {
        panic(e);
      }
    }

    public static void print(string s)
    {
      checkLogger();
      print(s, logger.Indent);
    }

    public static void print(string s, int indent)
    {
      checkLogger();

      // The indent applies only to this line and is restored afterwards, even after a failed
      // write, so the callers' nesting is unaffected.
      int oldValue = logger.Indent;
      logger.Indent = indent;

      try
      {
        logger.WriteLine(s);
        logger.Flush();
      }
      catch (Exception e)
      {
        panic(e);
      }
      logger.Indent = oldValue;
      closeDefaultLog();
    }

    /// <summary>
    /// The default log file is closed after every write, so the next call reopens it through
    /// checkLogger; a writer assigned through Log stays open.
    /// </summary>
    private static void closeDefaultLog()
    {
      FileStream fs = log == null ? null : log.BaseStream as FileStream;
      if (fs != null && Filename != null && fs.Name == Path.GetFullPath(Filename))
        Close();
    }

    public static void printException( Exception exception )
    {
      checkLogger();
      printException( exception, logger.Indent );
    }

    public static void printException( Exception exception, int indent )
    {
      checkLogger();

      int oldValue = logger.Indent;
      logger.Indent = indent;

      try
      {
        logger.WriteLine( exception.Message );
        logger.WriteLine( exception.StackTrace );

        if ( exception.InnerException != null )
        {
          // The recursive call closes the default log itself; checkLogger reopens it for the
          // final Flush here.
          closeDefaultLog();
          printException( exception.InnerException, indent + 1 );
          checkLogger();
        }

        logger.Flush();
        logger.Indent = oldValue;

      }
      catch ( Exception e )
      {
        panic( e );
      }
      closeDefaultLog();
    }

    private static void checkLogger()
    {
      // Three stages: open the default log if there is no writer, open it again if the stream is
      // gone, and reopen Filename for appending if the stream can no longer be written.
      if ( logger == null )
      {
        defaultLogging();
        if ( logger == null )
        {
          logger = new IndentedTextWriter( Console.Out );
        }
      }

      if ( log == null || log.BaseStream == null)
      {
        defaultLogging();
        if (logger == null)
          logger = new IndentedTextWriter(Console.Out);
      }

      if ( log != null && !log.BaseStream.CanWrite )
      {
        try
        {
          FileInfo fi = new FileInfo(Filename);
          if ( fi.Exists )
            Log = fi.AppendText();
          else
            Log = fi.CreateText();
        }
        catch (Exception e)
        {
          // If Filename is null or the file cannot be opened, logging falls back to the console
          // and Filename is cleared.
          panic(e);                
          log = null;
          logger = new IndentedTextWriter(Console.Out);
          Filename = null;
          // no logging possible
        }
      }
    }

    public static void defaultLogging()
    {
      string sCommon = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      // The path lies under the common application data folder, so every user on the machine
      // writes to the same file.
      Filename = sCommon + "\\Autodesk\\default.log";
      FileInfo file = new FileInfo(Filename);
      try
      {
        if (file.Exists)
        {
          // 1024*1024*2 is 2,097,152 bytes; a larger file is deleted and started fresh instead of
          // appended to.
          if (file.Length > 1024*1024*2)        // allow logfiles only without 2 MB
          {
            file.Delete();
            Log = file.CreateText();
          }
          else
          {
            Log = file.AppendText();
          }
        }
        else
        {
          Log = file.CreateText();
        }
      }
      catch (Exception e)
      {
        panic(e);
      }
    }

    public static void Close()
    {
      if (log != null)
      try
      {
        // Closing the indenting wrapper also closes the underlying writer. The fields are cleared
        // only if both closes succeed, and any exception is swallowed.
        logger.Close();
        log.Close();
        log = null;
        logger = null;
      }
      catch (Exception e)
      {
        var t = e.GetType();
      }
    }

    private static List<ItPrinter> printers = new List<ItPrinter>();

    public static void registerPrinter(ItPrinter printer)
    {
      // Duplicates are found through ItPrinter.Equals, so a second printer with the same GUID is
      // ignored; registration order decides which printer findPrinter tries first.
      if (!printers.Contains(printer))
      {
        printers.Add(printer);
      }
    }

    public static void print(object objToPrint)
    {
      checkLogger();
      print(objToPrint, logger.Indent);
    }

    public static void print(object objToPrint, int indent)
    {
      // findPrinter never returns null, because it falls back to ItDefaultPrinter.Instance.
      var printer = findPrinter(objToPrint);
      print(printer.toString(objToPrint), indent);
    }

    public static ItPrinter findPrinter(object objToPrint)
    {
      foreach (ItPrinter printer in printers)
      {
        if (printer.supports(objToPrint))
        {
          return printer;
        }
      }
      return ItDefaultPrinter.Instance;
    }

    public static void flush()
    {
      // Nothing is open after a print, which closes the default log, so there is nothing to flush.
      if (logger != null)
        logger.Flush();
    }
  }
}
