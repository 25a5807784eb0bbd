namespace VALLATIA.Portable.Model.UI
{
  /// <summary>
  /// The button pair shown with a question.
  /// </summary>
  public enum Question
  {
    YesNo,
    OkCancel,
    RetryAbort
  }
}
