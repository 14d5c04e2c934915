namespace CytaLin.Commons.Enumerations
{
  public enum CytaLinStatus
  {
    NotInitialized,
    Starting,
    Started,
    ShuttingDown,
    Shutdown
  }
}
