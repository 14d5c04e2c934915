using System.Collections.Generic;
using System.Linq;
using System.IO;
using CytaLin.Models.Logger.Helper;
using log4net;
using log4net.Appender;
using log4net.Core;

namespace CytaLin.Models.Logger.Appender
{
  /// <summary>
  /// Keeps the most recent logging events in memory so they can be returned as formatted text.
  /// </summary>
  public class Log4NetQueueAppender : AppenderSkeleton
  {
    protected FixedSizeQueue<LoggingEvent> _loggingEventsQueue;
    protected FixFlags m_fixFlags = FixFlags.All;

    /// <summary>
    /// Sets the <see cref="FixFlags"/> for this appender; if not specified 
    /// defaults to <see cref="FixFlags.All"/>; overrides <c>Fix</c> property; only those flags
    /// specified will be used when exporting the event data. Because
    /// this appender is buffered, exporting event data can be expensive and unnecessary
    /// for certain applications, solely logging to be displayed in a UI or web page.
    /// Specify and set value to FixFlags.None to prevent any exporting of event data or
    /// chose to export only time stamp or messages by setting value to
    /// <code>FixFlags.None | FixFlags.Message</code> or
    /// <code>FixFlags.None | FixFlags.TimeStamp</code> accordingly.
    /// You can also specify any combination of options provided by <code>FixFlags</code>.
    /// </summary>
    public virtual FixFlags Fix
    {
      get { return m_fixFlags; }
      set { m_fixFlags = value; }
    }

    public Log4NetQueueAppender(int limit = 50)
    {
      // The limit is fixed at construction; the default of 50 matches the logger default.
      this._loggingEventsQueue = new FixedSizeQueue<LoggingEvent>(limit);
    }

    public virtual LoggingEvent[] GetBufferedItems()
    {
      return _loggingEventsQueue.ToArray();
    }

    public virtual List<string> GetBufferedItemsAsStrings()
    {
      List<string> bufferedItemsStringList = new List<string>();
      var bufferedItems = this.GetBufferedItems();
      foreach (var bufferedLogLine in bufferedItems)
      {
        using (StringWriter stringWriter = new StringWriter())
        {
          // Events are formatted on read with the appender's Layout, so a Layout must be assigned
          // before calling this.
          this.Layout.Format(stringWriter, bufferedLogLine);
          bufferedItemsStringList.Add(stringWriter.ToString());
        }
      }

      return bufferedItemsStringList;
    }

    protected override void Append(LoggingEvent loggingEvent)
    {
      // The chosen fields are fixed at append time because buffered events are formatted later,
      // possibly on another thread, when volatile data such as the thread name or context would
      // otherwise differ.
      loggingEvent.Fix = this.Fix;
      this._loggingEventsQueue.Enqueue(loggingEvent);
    }
  }
}
