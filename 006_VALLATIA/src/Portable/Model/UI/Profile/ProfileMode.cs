using System;

namespace VALLATIA.Portable.Model.UI.Profile
{
  /// <summary>
  /// The modes of the profile page, as bit flags: a state has one mode, a field lists the modes in
  /// which it is shown or mandatory.
  /// </summary>
  [Flags]
  public enum ProfileMode
  {
    None = 0,
    Nothing = None,
    Normal = 1,
    Edit = 2,
    Registration = 4,
    MissingData = 8,
    Saving = 16,
    View = 32,
    Register = 64,
    PasswordChange = 128,
    ModelVersionUpdate = 256,
    All = Normal | Edit | Registration | MissingData | Saving | View | Register | PasswordChange | ModelVersionUpdate,
  }
}
