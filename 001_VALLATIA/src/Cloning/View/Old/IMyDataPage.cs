/*
 * Controls of the user-data page, which IProfilePage exposes as MyData; besides the named fields,
 * three read-only dictionaries reach check boxes, combo boxes and editable labels by string key.
 */
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using System.Collections.Generic;

namespace VALLATIA.Portable.View.Old
{
  public interface IMyDataPage : IPage
  {
    IReadOnlyDictionary<string, ICheckBox> CheckBoxList { get; }

    IReadOnlyDictionary<string, IComboBox> ComboBoxList { get; }

    IEditableLabel ConfirmPassword { get; }

    ILabel ConfirmPasswordLabel { get; }

    IReadOnlyDictionary<string, IEditableLabel> EditableLabelList { get; }

    ILabel Email { get; }

    IEditableLabel EmailEditableLabel { get; }

    IComboBox NationsComboBox { get; }

    ICheckBox NewsletterCheckBox { get; }

    IEditableLabel OldPassword { get; }

    ILabel OldPasswordLabel { get; }

    IEditableLabel Password { get; }

    ILabel PasswordLabel { get; }

    ICheckBox PrivacyCheckBox { get; }

    /// <summary>
    /// PrivacyText is write-only, so the page takes the text but cannot report it back.
    /// </summary>
    string PrivacyText { set; }

    IComboBox WhoamiComboBox { get; }

    void Invalidate();
  }
}
