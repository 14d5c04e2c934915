/*
 * Provides a public logging facade that creates a Log4Net backend in its constructor, starts it
 * and forwards calls to it. After startup the constructor writes a header with user, runtime, OS,
 * version and AppInformation details, and gathers the AppInformation values by reflection. Each
 * Debug to Fatal method catches exceptions from the backend and rethrows them only while a
 * debugger is attached. In a normal run, a call the backend rejects, such as one made after
 * Shutdown, is silently lost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;
using CytaLin.Logger;

namespace CytaLin
{
  public sealed class Log : ICytaLin
  {
    /// <summary>
    /// CallingType is set to Log, so log4net takes the frame that called into this facade as the
    /// %class.%method of each line.
    /// </summary>
    readonly IAbLogger _logger;
    /// <summary>
    /// Used only by LogAppInformation; it is null when the log was built from a target alone.
    /// </summary>
    readonly AppInformation _appInformation;
    

    public bool IsInitialized { get { return _logger != null && _logger.IsInitialized; } }
    
    public string Target { get {
      if (_logger != null) 
      { 
        return _logger.Target; 
      }
      return string.Empty; 
      } }

    public bool IsUnlocked { get {return _logger != null && _logger.IsUnlocked;} }
    public CytaLinStatus Status
    {
      get
      {
        if (_logger != null) { return _logger.Status; }
        return CytaLinStatus.NotInitialized;
      }
    }
    

    /// <summary>
    /// Throws ArgumentException when appInformation and target are both null. Exceptions from the
    /// backend's Startup also escape, for example DirectoryNotFoundException when there is no
    /// target and the app data folder is missing.
    /// </summary>
    public Log(AppInformation appInformation, string torteTroVersion, CytaLinLevel cytaLinLevel = CytaLinLevel.INFO, Object target = null, int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1)
    {
      _logger = new Log4Net{CallingType = typeof(Log)};
      
      if (appInformation == null && target == null)
      {
        throw new ArgumentException("Either _appInformation or target must be set to a value.");
      }
      _appInformation = appInformation;
      _logger.Startup(appInformation, cytaLinLevel, target, bufferedLogItemsCount, maximumTargetCount, maximumTargetSize);

      // The two header steps run in separate try blocks, so a failure in the first does not stop
      // the second. Each failure is reported through Error.
      try
      {
        LogSystemInformation();
      }
      catch (Exception ex)
      {
        try
        {
          this.Error(ex);
        }
        catch (Exception ex2)
        {
          if (Debugger.IsAttached)
            throw ex2;
        }
      }

      try
      {
        LogAppInformation(torteTroVersion);
      }
      catch (Exception ex)
      {
        try
        {
          this.Error(ex);
        }
        catch (Exception ex2)
        {
          if (Debugger.IsAttached)
            throw ex2;
        }
      }
    }

    public void Shutdown()
    {
      _logger.Shutdown();
    }

    public void Unlock()
    {
      _logger.Unlock();
    }

    public void Lock()
    {
      _logger.Lock();
    }

    /// <summary>
    /// All ten level methods follow this pattern. For example, the InvalidOperationException the
    /// backend throws after Shutdown is dropped here unless a debugger is attached.
    /// </summary>
    public void Debug(Object message)
    {
      try
      {
        _logger.Debug(message);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Debug(Object message, Exception exception)
    {
      try
      {
        _logger.Debug(message, exception);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Info(Object message)
    {
      try
      {
        _logger.Info(message);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Info(Object message, Exception exception)
    {
      try
      {
        _logger.Info(message, exception);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Warn(Object message)
    {
      try
      {
        _logger.Warn(message);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Warn(Object message, Exception exception)
    {
      try
      {
        _logger.Warn(message, exception);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Error(Object message)
    {
      try
      {
        _logger.Error(message);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Error(Object message, Exception exception)
    {
      try
      {
        _logger.Error(message, exception);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Fatal(Object message)
    {
      try
      {
        _logger.Fatal(message);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    public void Fatal(Object message, Exception exception)
    {
      try
      {
        _logger.Fatal(message, exception);
      }
      catch (Exception ex)
      {
        if (Debugger.IsAttached)
          throw ex;
      }
    }

    /// <summary>
    /// If reading a user name fails, an error is logged and the bitness, CLR version and OS lines
    /// are still written.
    /// </summary>
    private void LogSystemInformation()
    {
      // Get user information
      try
      {
        Info("Logged-In User: " + UserHelper.GetLoggedInUserName(false));
        Info("Context-User: " + UserHelper.GetUserName(false));
      }
      catch (Exception ex)
      {
        Error("Error while fetching User Information", ex);
      }

      // Other system information
      Info("Environment.Is64BitOperatingSystem: " +
           (Environment.Is64BitOperatingSystem ? "True" : "False"));
      Info("Environment.Is64BitProcess: " + (Environment.Is64BitProcess ? "True" : "False"));
      Info(".NET Runtime: " + Environment.Version);
      Info("OS: " + WindowsVersionHelper.VersionString);
    }

    /// <summary>
    /// Writes the version only when it is not blank, then one line per AppInformation property, the
    /// additional parameters, and process and directory details.
    /// </summary>
    private void LogAppInformation(string torteTroVersion)
    {
      if (!string.IsNullOrWhiteSpace(torteTroVersion))
      {
        Info("TorteTro-Version: " + torteTroVersion);
      }
      
      // A log built from a target alone skips the process name and directory lines as well.
      if (_appInformation == null)
      {
        return;
      }
      // Log other values of app information
      foreach (var str in GetPropertyLines(_appInformation))
      {
        Info(str);
      }
      // GetPropertyLines skips dictionaries, so the parameters are written here: a key k with
      // value v gives "AppInformation.AdditionalParameters.k: v".
      if (_appInformation.AdditionalParameters != null)
      {
        foreach (var parameter in _appInformation.AdditionalParameters)
        {
          Info("AppInformation.AdditionalParameters." + parameter.Key + ": " + parameter.Value);
        }
      }

      Info("Process Name: " + Process.GetCurrentProcess().ProcessName.Trim());
      Info("Current Working Directory: " + Directory.GetCurrentDirectory());
      Info("App Directory: " + ApplicationPathHelper.GetApplicationPath());
    }

    /// <summary>
    /// Yields "Type.Property: value" for each public instance property, with the parent name in
    /// front when one is given. A null value prints as empty text.
    /// </summary>
    IEnumerable<string> GetPropertyLines(object o, string parent = null)
    {
      var type = o.GetType();
      var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
      foreach (var propertyInfo in properties)
      {
        // A property whose type comes from a module other than System.Object's is expanded one
        // level down, prefixed only by the immediate container's type name. For example, a Bar
        // property inside AppInformation whose Baz is 3 gives "AppInformation.Bar.Baz: 3", and a
        // null value yields nothing.
        if (propertyInfo.PropertyType.Module != typeof(object).Module)
        {
          // A null nested value has nothing to descend into.
          var nested = propertyInfo.GetValue(o, null);
          if (nested == null)
            continue;
          foreach (var str in GetPropertyLines(nested, type.Name))
            yield return str;
        }
        else
        {
          // Generic dictionaries are left out here; LogAppInformation writes AdditionalParameters
          // itself.
          if (propertyInfo.PropertyType.Name.Equals("Dictionary`2") && propertyInfo.PropertyType.Namespace.Equals("System.Collections.Generic"))
          {
            continue;
          }
          var v = propertyInfo.GetValue(o, null);
          var s = v != null ? v.ToString() : "";
          var line = type.Name + "." + propertyInfo.Name + ": " + s;
          if (string.IsNullOrWhiteSpace(parent))
            yield return line;
          else
            yield return parent + "." + line;
        }
      }
    }

    public List<string> FetchBufferedLogItems()
    {
      return _logger.FetchBufferedLogItems();
    }
  }
}
