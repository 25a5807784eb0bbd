using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Controls;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.Controller.Controls;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Droid.Controls
{
    [Register("VALLATIA.Droid.Controls.HoldenCommodoreData")]
    public sealed class HoldenCommodoreData : LinearLayout, IHoldenCommodoreData
    {
        private HoldenCommodoreDataController controller;
        private View view;
        private readonly List<INumberPicker> keyCodePickers = new List<INumberPicker>();

        public HoldenCommodoreData(Context context) : base(context)
        {
            Visible = this.VisibleObservable();
            Initialize(context);
        }

        public HoldenCommodoreData(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Visible = this.VisibleObservable();
            Initialize(context);
        }

        public HoldenCommodoreData(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Visible = this.VisibleObservable();
            Initialize(context);
        }

        public IReadOnlyList<INumberPicker> KeyCodePickers {
            get {
                return keyCodePickers;
            }
        }

        public INumberPicker KeyPositionPicker { get; private set; }

        public IToggleButton NewRadioButton { get; private set; }

        public IClickable OkButton { get; private set; }

        public IToggleButton OldRadioButton { get; private set; }

        public IObservableProperty<bool> Visible { get; }

        /// <summary>Код системы</summary>
        public int Code
        {
            get {
                return controller.Code;
            }
        }

        public void Initialize(int initialKeyPosition, int initialCode)
        {
            controller = new HoldenCommodoreDataController(this, initialKeyPosition, initialCode);
        }

        private void Initialize(Context context)
        {
            var inflater = LayoutInflater.From(context);
            view = inflater.Inflate(Resource.Layout.holden_commodore_data, this);

            foreach (var id in new[] {
                                         Resource.Id.KeyNumberPicker1,
                                         Resource.Id.KeyNumberPicker2,
                                         Resource.Id.KeyNumberPicker3,
                                         Resource.Id.KeyNumberPicker4,
                                         Resource.Id.KeyNumberPicker5,
                                         Resource.Id.KeyNumberPicker6
                                     })
                keyCodePickers.Add(WrapPicker(id));
            KeyPositionPicker = WrapPicker(Resource.Id.KeyPositionNumberPicker);

            NewRadioButton = WrapRadio(Resource.Id.NewRadioButton);
            OldRadioButton = WrapRadio(Resource.Id.OldRadioButton);

            OkButton = WrapButton(Resource.Id.OkButton);
        }

        private IButton WrapButton(int id)
        {
            return new MyButton(view.FindViewById<Button>(id));
        }

        private INumberPicker WrapPicker(int id)
        {
            return new My.MyNumberPicker(view.FindViewById<OldNumberPicker>(id));
        }

        private IToggleButton WrapRadio(int id)
        {
            return new MyRadioButton(view.FindViewById<RadioButton>(id));
        }
    }
}
