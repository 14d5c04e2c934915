namespace CytaLin.Commons.Enumerations
{
  /// <summary>
  /// Log levels in rising severity; a message is written when its level is at or above the filter.
  /// </summary>
  public enum CytaLinLevel
  {
    DEBUG,
    INFO,
    WARN,
    ERROR,
    FATAL
  }
}
