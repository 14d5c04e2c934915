/*
 * Configures log4net's process-wide default repository with three appenders that share one pattern
 * layout: a log file that rolls by size, a trace output and a bounded in-memory queue. Startup
 * runs only from the NotInitialized or Shutdown state and hands off to StartupInternal, which
 * builds the appenders and sets the state to Started. Lock and Unlock rebuild the whole setup with
 * an exclusive or a minimal file lock, replaying the settings stored from the first start. Each
 * log method throws when the logger is not initialized and drops the message unless it is Started.
 * It then filters by the configured level, because the root logger accepts every level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;
using CytaLin.Models.Logger.Appender;

namespace CytaLin.Logger
{
  internal class Log4Net : IAbLogger
  {
    string _conversionPattern;
    int _bufferedLogItemsCount;
    /// <summary>
    /// These defaults apply when the maximums passed in are not positive.
    /// </summary>
    string _logFileSize = "1MB";
    int _numberOfBackups = 5;
    
    
    ILog _log;
    string _logFilePath;
    CytaLinLevel _currentLogLevel;
    RollingFileAppender _rollingFileAppender;
    TraceAppender _traceAppender;
    Log4NetQueueAppender _queueAppender;
    /// <summary>
    /// The state moves from NotInitialized to Starting to Started, then to ShuttingDown and
    /// Shutdown. Only Started lets messages through.
    /// </summary>
    CytaLinStatus _status;
    AppInformation _appInformation;
    FileAppender.LockingModelBase _lockingModel;
    
    /// <summary>
    /// These keep the raw startup arguments so Restart can rebuild the appenders with the same
    /// target and limits.
    /// </summary>
    object _currentTarget;
    int _maximumTargetCount;
    int _maximumTargetSize;
    bool _isUnlocked;
    
    public Type CallingType { get; set; }

    public bool IsUnlocked { get { return _isUnlocked; } }

    public CytaLinStatus Status
    {
      get { return _status; }
    }

    public bool IsInitialized {
      get
      {
        return _status != CytaLinStatus.NotInitialized && _status != CytaLinStatus.Shutdown;
      }
    }

    public string Target
    {
      get
      {
        return _logFilePath;
      }
    }


    public void Startup(AppInformation appInformation, CytaLinLevel cytaLinLevel = CytaLinLevel.INFO, Object target = null, int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1)
    {
      // A call made while Starting or Started is ignored, so a second set of appenders is never
      // added on top of the first.
      if (_status != CytaLinStatus.NotInitialized && _status != CytaLinStatus.Shutdown)
      {
        return;
      }
      _isUnlocked = false;
      _status = CytaLinStatus.Starting;
      StartupInternal(appInformation, new FileAppender.ExclusiveLock(), cytaLinLevel, target, bufferedLogItemsCount, maximumTargetCount, maximumTargetSize);
    }

    private void StartupInternal(AppInformation appInformation, FileAppender.LockingModelBase lockingModel, CytaLinLevel cytaLinLevel = CytaLinLevel.INFO, Object target = null, int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1)
    {
      _currentLogLevel = cytaLinLevel;

      _bufferedLogItemsCount = bufferedLogItemsCount;

      _appInformation = appInformation;
      
      // For example, a maximumTargetSize of 10 gives "10MB" and a maximumTargetCount of 3 keeps
      // three backups. A value of -1 keeps 1MB and five backups.
      _logFileSize = maximumTargetSize > 0 ? string.Format("{0}MB", maximumTargetSize) : _logFileSize;
      _numberOfBackups = maximumTargetCount > 0 ? maximumTargetCount : _numberOfBackups;
      _lockingModel = lockingModel;
      _maximumTargetCount = maximumTargetCount;
      _maximumTargetSize = maximumTargetSize;
      _currentTarget = target;
      
      // Set parameters
      if (target != null)
      {
        _logFilePath = target as string;
      }
      else
      {
        // Set log filename
        var logPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation);
        // The folder is not created here. The state is reset to NotInitialized before the throw,
        // so Startup can be called again.
        if (!Directory.Exists(logPath))
        {
          _status = CytaLinStatus.NotInitialized;
          throw new DirectoryNotFoundException(logPath);
        }
        _logFilePath = Path.Combine(logPath, "logfile.log");
      }

      // Because the default repository is shared across the process, these root appenders also
      // receive events from any other log4net logger in it.
      var loggerRepository = (Hierarchy)LogManager.GetRepository();
      _conversionPattern = "%date  [%-5level] [Thread: %thread] (%class.%method) - %message%newline";
      var logLayout = new PatternLayout
      {
        ConversionPattern = _conversionPattern
      };
      logLayout.ActivateOptions();

      _rollingFileAppender = new RollingFileAppender
      {
        AppendToFile = true,
        File = _logFilePath,
        Layout = logLayout,
        MaxSizeRollBackups = _numberOfBackups,
        MaximumFileSize = _logFileSize,
        RollingStyle = RollingFileAppender.RollingMode.Size,
        StaticLogFileName = true,
        // The locking model must be set before ActivateOptions opens the file, or the file stays
        // under the default exclusive lock.
        LockingModel = _lockingModel
      };
      _rollingFileAppender.ActivateOptions();
      // This is set after ActivateOptions.
      _rollingFileAppender.PreserveLogFileNameExtension = true;

      _traceAppender = new TraceAppender {Layout = logLayout};
      
      // The queue keeps only the newest bufferedLogItemsCount events for FetchBufferedLogItems.
      _queueAppender = new Log4NetQueueAppender(_bufferedLogItemsCount) { Layout = logLayout };
      

      loggerRepository.Root.AddAppender(_traceAppender);
      loggerRepository.Root.AddAppender(_rollingFileAppender);
      loggerRepository.Root.AddAppender(_queueAppender);
      // The root logger passes every level; the per-call checks against _currentLogLevel do the
      // filtering.
      loggerRepository.Root.Level = Level.All;
      loggerRepository.Configured = true;

      _log = LogManager.GetLogger("Log4Net");
      _status = CytaLinStatus.Started;
    }

    

    /// <summary>
    /// Removes all appenders from the shared root, closes the file and queue appenders, and shuts
    /// log4net down. Afterwards, log calls throw and FetchBufferedLogItems returns an empty list.
    /// </summary>
    public void Shutdown()
    {
      _status = CytaLinStatus.ShuttingDown;
      var loggerRepository = (Hierarchy)LogManager.GetRepository();
      loggerRepository.Root.RemoveAllAppenders();
      if (_rollingFileAppender != null)
      {
        _rollingFileAppender.Close();
        _rollingFileAppender = null;
      }
      
      if (_queueAppender != null)
      {
        _queueAppender.Close();
        _queueAppender = null;
      }
      
      LogManager.Shutdown();
      _status = CytaLinStatus.Shutdown;
    }

    public void Unlock()
    {
      this.Restart(new FileAppender.MinimalLock());
      _isUnlocked = true;
    }

    public void Lock()
    {
      this.Restart(new FileAppender.ExclusiveLock());
      _isUnlocked = false;
    }

    /// <summary>
    /// Does nothing unless the logger is Started. Otherwise a full Shutdown is followed by
    /// StartupInternal, so the buffered queue starts empty again, and calls from other threads
    /// during the restart either throw or are dropped.
    /// </summary>
    void Restart(FileAppender.LockingModelBase lockingModel)
    {
      if (!this.IsLoggerRunning())
      {
        return;
      }
      this.Shutdown();

      _lockingModel = lockingModel;

      _status = CytaLinStatus.Starting;
      this.StartupInternal(_appInformation, _lockingModel, _currentLogLevel, _currentTarget, _bufferedLogItemsCount,
        _maximumTargetCount, _maximumTargetSize);
    }

    /// <summary>
    /// Falls back to an empty list when there is no queue appender, as after Shutdown.
    /// </summary>
    public List<string> FetchBufferedLogItems()
    {
      var bufferedLogItems = new List<string>();

      if (_queueAppender != null) {
        bufferedLogItems = _queueAppender.GetBufferedItemsAsStrings();
      }

      return bufferedLogItems;
    }

    /// <summary>
    /// Each one-argument overload checks the state and then passes a null exception to its pair,
    /// which repeats the checks before applying the level filter.
    /// </summary>
    public void Debug(object message)
    {
      this.ThrowExceptionIfNotInitialized();

      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      this.Debug(message, null);
    }

    public void Debug(object message, Exception exception)
    {
      this.ThrowExceptionIfNotInitialized();

      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      // Relies on CytaLinLevel values increasing with severity, from DEBUG up to FATAL.
      if (_currentLogLevel <= CytaLinLevel.DEBUG)
        _log.Logger.Log(CallingType, Level.Debug, message, exception);
    }

    public void Info(object message)
    {
      this.ThrowExceptionIfNotInitialized();

      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      this.Info(message, null);
    }

    public void Info(object message, Exception exception)
    {
      this.ThrowExceptionIfNotInitialized();

      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      // For example, with the level set to WARN this message is dropped, while DEBUG or INFO lets
      // it through.
      if (_currentLogLevel <= CytaLinLevel.INFO)
        _log.Logger.Log(CallingType, Level.Info, message, exception);      
    }

    public void Warn(object message)
    {
      this.ThrowExceptionIfNotInitialized();
      
      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      this.Warn(message, null);
    }

    public void Warn(object message, Exception exception)
    {
      this.ThrowExceptionIfNotInitialized();
      
      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      if (_currentLogLevel <= CytaLinLevel.WARN)
        _log.Logger.Log(CallingType, Level.Warn, message, exception);      
    }

    public void Error(object message)
    {
      this.ThrowExceptionIfNotInitialized();
      
      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      this.Error(message, null);
    }

    public void Error(object message, Exception exception)
    {
      this.ThrowExceptionIfNotInitialized();
      
      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      if (_currentLogLevel <= CytaLinLevel.ERROR)
        _log.Logger.Log(CallingType, Level.Error, message, exception);
    }

    public void Fatal(object message)
    {
      this.ThrowExceptionIfNotInitialized();

      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      this.Fatal(message, null);
    }

    public void Fatal(object message, Exception exception)
    {
      this.ThrowExceptionIfNotInitialized();
      
      if (!this.IsLoggerRunning())
      {
        return;
      }
      
      if (_currentLogLevel <= CytaLinLevel.FATAL)
        _log.Logger.Log(CallingType, Level.Fatal, message, exception);
    }

    /// <summary>
    /// NotInitialized and Shutdown throw here. Starting and ShuttingDown pass this check and are
    /// then silenced by IsLoggerRunning.
    /// </summary>
    void ThrowExceptionIfNotInitialized()
    {
      if (_status == CytaLinStatus.Shutdown || _status == CytaLinStatus.NotInitialized)
      {
        throw new InvalidOperationException("Logger is not running.");
      }
    }

    public bool IsLoggerRunning()
    {
      return _status == CytaLinStatus.Started;
    }

  }
}
