/*
 * A Click event plus CallClick, which takes no arguments.
 */
using System;

namespace VALLATIA.Portable.View.Controls
{
  public interface IClickable
  {
    event EventHandler Click;

    void CallClick();
  }
}
