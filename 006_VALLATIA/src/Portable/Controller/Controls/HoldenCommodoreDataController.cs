/*
 * Binds a view's digit pickers and key-position picker to one decimal code. The constructor wires
 * the key-type radio buttons first, then limits the position picker to 0–7, then gives the first
 * digit picker the range 0–1 and every later one 0–9 before writing the initial code. Code is read
 * by folding the digits left to right in base 10 and written by splitting the value from the last
 * picker backwards. Each picker change that makes the code exceed 131071 writes 131071 back into
 * the pickers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.Portable.Controller.Controls
{
    public sealed class HoldenCommodoreDataController
    {
        private readonly int initialKeyPosition;
        private readonly IHoldenCommodoreData view;

        public HoldenCommodoreDataController(IHoldenCommodoreData view, int initialKeyPosition, int initialCode)
        {
            this.view = view;
            this.initialKeyPosition = initialKeyPosition;
            SetupKeyType();
            SetupKeyPosition(initialKeyPosition);
            SetupKeyCode(initialCode);
        }

        public int Code
        {
            get
            {
                const int radix = 10;
                // Example with pickers 1, 3, 1: ((0·10+1)·10+3)·10+1 = 131.
                return KeyCodePickers.Aggregate(0, (x, picker) => (x * radix) + picker.Value);
            }
            private set
            {
                int codeTemp = value;
                // Fills from the least significant digit, so 131 with six pickers gives
                // 0,0,0,1,3,1; digits beyond the picker count are dropped.
                for (int index = KeyCodePickers.Count - 1; index >= 0; index--)
                {
                    KeyCodePickers[index].Value = codeTemp % 10;
                    codeTemp /= 10;
                }
            }
        }

        private IReadOnlyList<INumberPicker> KeyCodePickers => view.KeyCodePickers;

        private void PickerValueChanged(object sender, EventArgs e)
        {
            // Setting Code rewrites every picker, so this handler can run again; on that pass Code
            // equals 131071 and nothing more is written.
            if (Code > 131071) Code = 131071;
        }

        private void SetupKeyCode(int initialCode)
        {
            SetupKeyCodePicker(KeyCodePickers[0], max: 1);
            foreach (var picker in KeyCodePickers.Skip(1)) SetupKeyCodePicker(picker);
            // Runs after the change handlers are attached, so an initial code above 131071 can be
            // clamped by them.
            Code = initialCode;
        }

        private void SetupKeyCodePicker(INumberPicker picker, int min = 0, int max = 9)
        {
            picker.MinValue = min;
            picker.MaxValue = max;
            picker.ValueChanged += PickerValueChanged;
        }

        private void SetupKeyPosition(int keyPosition)
        {
            view.KeyPositionPicker.MinValue = 0;
            view.KeyPositionPicker.MaxValue = 7;
            view.KeyPositionPicker.Value = keyPosition;
        }

        private void SetupKeyType()
        {
            view.OldRadioButton.Click += (sender, args) =>
            {
                view.KeyPositionPicker.Enabled.Value = false;
                // Choosing Old locks the picker and restores the position passed to the
                // constructor.
                view.KeyPositionPicker.Value = initialKeyPosition;
            };
            view.NewRadioButton.Click += (sender, args) =>
            {
                view.KeyPositionPicker.Enabled.Value = true;
            };
        }
    }
}
