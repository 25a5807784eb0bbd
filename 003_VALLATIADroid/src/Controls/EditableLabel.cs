using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid.Controls
{
    [Register("VALLATIA.Droid.Controls.EditableLabel")]
    public sealed class EditableLabel : RelativeLayout, IEditable
    {
        private Drawable defaultBackground;
        private EditText editText;
        private TextView textView;
        private Func<string, string> typeFilter;
        private readonly List<EventHandler> textChangedListeners = new List<EventHandler>();

        public IObservableProperty<bool> Editable { get; } = new ObservableProperty<bool>(false);

        public EditableLabel(Context context)
            : base(context)
        {
            Initialize(context, null);
        }

        public EditableLabel(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public EditableLabel(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        public event EventHandler Enter;
        public event EventHandler Next;
        public event EventHandler TextChanged {
            add => textChangedListeners.Add(value);
            remove => textChangedListeners.RemoveAll(v => v == value);
        }
        public IObservableProperty<string> Text { get; private set; }
        public override int Baseline {
            get {
                return textView.Visibility != ViewStates.Visible ? editText.Baseline : textView.Baseline;
            }
        }

        public void Red()
        {
            editText.SetBackgroundResource(Resource.Drawable.BackgroundRed);
        }

        public void ResetBackground()
        {
            editText.Background = defaultBackground;
        }

        public void ResetTextChanged()
        {
            textChangedListeners.Clear();
        }

        private void Initialize(Context context, IAttributeSet attrs)
        {
            var inflater = LayoutInflater.From(context);
            inflater.Inflate(Resource.Layout.editable_label, this);

            typeFilter = s => s;

            textView = FindViewById<TextView>(Resource.Id.AltTextView);
            editText = FindViewById<EditText>(Resource.Id.AltEditText);

            Text = ObservableProperty.Create(
                () => editText.Text,
                value => editText.Text = textView.Text = value,
                h => TextChanged += h,
                h => TextChanged -= h
                );

            defaultBackground = editText.Background;

            editText.TextChanged += new EventHandler<TextChangedEventArgs>((sender, e) => {
                textView.Text = editText.Text;
                ResetBackground();
                OnTextChanged();
            }).SafeWrap();
            editText.EditorAction += (sender, e) => {
                e.Handled = true;
                switch (e.ActionId) {
                    case ImeAction.Next:
                        Next?.Invoke(this, EventArgs.Empty);
                        break;
                    case ImeAction.Done:
                        Enter?.Invoke(this, EventArgs.Empty);
                        break;
                    default:
                        e.Handled = false;
                        break;
                }
            };
            editText.SetMaxLines(1);

            Editable.Not().Link(textView.VisibleObservable());
            Editable.Link(editText.VisibleObservable());

            if (attrs == null)
                return;
            var arr = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.EditableLabel, 0, 0);
            try {
                editText.Text = arr.GetString(Resource.Styleable.EditableLabel_text) ?? string.Empty;

                var type = arr.GetString(Resource.Styleable.EditableLabel_type) ?? string.Empty;
                if (string.IsNullOrWhiteSpace(type))
                    return;
                switch (type) {
                    case "email":
                        editText.InputType = InputTypes.TextVariationEmailAddress;
                        break;
                    case "password":
                        editText.InputType = InputTypes.TextVariationPassword;
                        editText.TransformationMethod = new Android.Text.Method.PasswordTransformationMethod();
                        break;
                    case "number":
                        editText.InputType = InputTypes.ClassNumber;
                        typeFilter = s => s.Where(char.IsDigit);
                        break;
                    case "serial":
                        editText.InputType = InputTypes.ClassNumber;
                        editText.SetFilters(new[] { new InputFilterLengthFilter(11) });
                        typeFilter = s => s.Transform(c => c.Where(char.IsDigit).Take(11));
                        break;
                    case "phone":
                        editText.InputType = InputTypes.ClassPhone;
                        typeFilter = s => s.Where(c => char.IsDigit(c) || c == '+' || c == '-' || c == '(' || c == ')' || c == ' ');
                        break;
                }
            }
            finally {
                arr.Recycle();
                arr.Dispose();
            }
        }

        private void OnTextChanged()
        {
            var transformed = typeFilter(editText.Text);
            if (transformed != editText.Text) {
                editText.Text = transformed;
                return;
            }
            foreach (var listener in textChangedListeners.ToList().Where(listener => listener != null)) {
                listener(this, EventArgs.Empty);
            }
        }
    }
}
