/*
 * LinearLayout that makes its checkable children mutually exclusive, including ones nested inside
 * child layouts. Each view added through AddView is searched depth-first, and every ICheckable
 * found is recorded and given a handler. When an item becomes checked, the handler unchecks every
 * other recorded item.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace VALLATIA.Droid.Controls.My
{
    [Register("VALLATIA.Droid.Controls.My.MyRadioGroup")]
    public sealed class MyRadioGroup : LinearLayout
    {
        // хранит все необходимые радио элементы
        private readonly List<ICheckable> mCheckables = new List<ICheckable>();

        public MyRadioGroup(Context context) : base(context) { }
        public MyRadioGroup(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public MyRadioGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            // The base add runs first, then the new child is scanned for checkables.
            base.AddView(child, index, @params);

            ParseChild(child);
        }

        private void ParseChild(View child)
        {
            // достаем CheckBox в каком-нибудь родительском контроле или RadioButton
            if (!(child is ICheckable item))
            {
                // A non-checkable ViewGroup is searched further; a non-checkable leaf view is
                // ignored.
                if (child is ViewGroup group)
                    ParseChildren(group);

                return;
            }

            // храним элементы
            mCheckables.Add(item);

            // RadioButtons are handled on CheckedChange, other checkables on Click. Returning
            // early on uncheck stops the handler from reacting to the unchecks it causes, and a
            // state is written only when it differs, so no extra change events fire. Example: with
            // A checked, checking B sets A to false and leaves B true.
            void Handler(object sender, EventArgs e)
            {
                if (!item.Checked)
                    return;

                foreach (var checkable in mCheckables)
                {
                    var newState = checkable == child;
                    if (checkable.Checked != newState)
                        checkable.Checked = newState;
                }
            }

            // проверяем, является ли контрол аналогом RadioButton'a (выбран только во взаимоисключающем)
            if (child is RadioButton radioButton)
                radioButton.CheckedChange += (sender, e) => Handler(sender, e);
            else
                child.Click += (sender, e) => Handler(sender, e);
        }

        private void ParseChildren(ViewGroup child)
        {
            if (child is null)
                throw new ArgumentNullException(nameof(child));

            // Each grandchild goes back through ParseChild, so checkables are found at any nesting
            // depth.
            for (var i = 0; i < child.ChildCount; i++)
                ParseChild(child.GetChildAt(i));
        }
    }
}
