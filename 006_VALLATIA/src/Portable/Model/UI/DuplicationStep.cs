namespace VALLATIA.Portable.Model.UI
{
  /// <summary>
  /// The steps of writing a key, as the write page shows them.
  /// </summary>
  public enum DuplicationStep
  {
    Step_Writing_PleaseTouch,
    Step_Writing_RequestServerCode,
    Step_Writing_GenerateWriteCode,
    Writing,
    Completed
  }
}
