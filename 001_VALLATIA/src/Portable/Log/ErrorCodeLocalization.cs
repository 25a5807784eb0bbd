using VALLATIA.Portable.Properties;

namespace VALLATIA.Portable.Log
{
  /// <summary>
  /// The text shown to the user for a logged error.
  /// </summary>
  public static class ErrorCodeLocalization
  {
    /// <summary>
    /// The message with its code, e.g. "Connection error (Error 65)"; custom and unlocalized
    /// errors are their message alone.
    /// </summary>
    public static string Format(ErrorCode code, string message)
    {
      if (code == ErrorCode.Custom || code == ErrorCode.Unlocalized)
        return message;
      var error = $"{Loc.Error} {(int)code}";
      return string.IsNullOrWhiteSpace(message) ? error : $"{message} ({error})";
    }
  }
}
