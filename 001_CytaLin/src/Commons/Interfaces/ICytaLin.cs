using System;
using System.Collections.Generic;
using CytaLin.Commons.Enumerations;

namespace CytaLin.Commons.Interfaces
{
  /// <summary>
  /// Public logging contract that the applications hold; Log is its implementation.
  /// </summary>
  public interface ICytaLin
  {
    bool IsInitialized { get; }
    string Target { get; }
    bool IsUnlocked { get; }
    CytaLinStatus Status { get; }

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
