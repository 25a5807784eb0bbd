/*
 * Bit flags for the two profile sections; All is both, 3.
 */
using System;

namespace VALLATIA.Cloning.Model.Profile
{
  [Flags]
  public enum ProfileSection
  {
    MyData = 1,
    MyProducts = 2,
    All = MyData | MyProducts,
  }
}
