/*
 * A mutable ARGB color held in four public bytes.
 */
using System;

namespace VALLATIA.Portable.Model.UI
{
  public struct Color
  {
    public Byte A, R, G, B;
  }
}
