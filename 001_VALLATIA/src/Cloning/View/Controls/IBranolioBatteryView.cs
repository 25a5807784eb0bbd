/*
 * Editable view of a tool's battery: two toggles answer whether there is one, and the label and
 * data rows can be shown or hidden.
 */
using System;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Cloning.View.Controls
{
  public interface IBranolioBatteryView : IEditable
  {
    IComboBox ModelComboBox { get; }

    IVisible BatteryLabelRow { get; }

    IToggleButton HasBattery { get; }

    IToggleButton HasntBattery { get; }

    IVisible BatteryDataRow { get; }

    IComboBox BatteryModelComboBox { get; }

    IEditableLabel BatterySerialLabel { get; }

    IEnabled BatteryDeleteButton { get; }

    String BatterySerial { get; }
  }
}
