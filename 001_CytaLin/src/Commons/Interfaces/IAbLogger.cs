/*
 * Defines the logging backend contract used by Log and implemented by Log4Net: a start, stop and
 * relock lifecycle, status properties, a buffer of recent lines, and a Debug to Fatal pair of
 * writers that take an optional exception.
 */
using System;
using System.Collections.Generic;
using AlbeLix.Models;
using CytaLin.Commons.Enumerations;

namespace CytaLin.Commons.Interfaces
{
  internal interface IAbLogger
  {
    string Target { get; }
    
    Type CallingType { get; set; }

    CytaLinStatus Status { get; }
    
    bool IsUnlocked { get; }
    bool IsInitialized { get; }

    /// <summary>
    /// A value of -1 for either maximum keeps the implementation's own rotation defaults.
    /// </summary>
    void Startup(AppInformation appInformation, CytaLinLevel cytaLinLevel = CytaLinLevel.INFO, Object target = null, int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1);
    void Shutdown();
    void Unlock();
    void Lock();
    
    List<string> FetchBufferedLogItems();
    
    void Debug(Object message);
    void Debug(Object message, Exception exception);
    void Info(Object message);
    void Info(Object message, Exception exception);
    void Warn(Object message);
    void Warn(Object message, Exception exception);
    void Error(Object message);
    void Error(Object message, Exception exception);
    void Fatal(Object message);
    void Fatal(Object message, Exception exception);

    }
}
