/*
 * Bit flags for profile modes; the composite members are unions of the single bits.
 */
using System;

namespace VALLATIA.Cloning.Model.Profile
{
  [Flags]
  public enum ProfileMode
  {
    None = 0,
    Normal = 1,
    Editing = 2,
    RegistrationNext = 4,
    RegistrationSave = 8,
    MissingData = 16,
    Registration = RegistrationNext | RegistrationSave,
    /// <summary>
    /// Registered is 19 and has neither registration bit.
    /// </summary>
    Registered = Normal | Editing | MissingData,
    NotNormal = Editing | Registration | MissingData,
    All = Normal | NotNormal,
  }
}
