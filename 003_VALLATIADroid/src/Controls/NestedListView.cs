/*
 * Makes a ListView measure tall enough for all its rows, so it can sit inside another scrolling
 * container. When the height spec is exact, the measured height is kept. Otherwise every adapter
 * item is inflated and measured, the item heights are summed with one divider per item, and the
 * total is capped when the spec is AtMost.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace VALLATIA.Droid.Controls
{
    [Register("VALLATIA.Droid.Controls.NestedListView")]
    public sealed class NestedListView : ListView
    {
        public NestedListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnMeasure(Int32 widthMeasureSpec, Int32 heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var totalHeight = 0;
            var specMode = View.MeasureSpec.GetMode(heightMeasureSpec);
            var specSize = View.MeasureSpec.GetSize(heightMeasureSpec);

            if (specMode == MeasureSpecMode.Exactly)
            {
                totalHeight = MeasuredHeight;
            }
            else
            {
                var listAdapter = this.Adapter;

                if (listAdapter != null && !listAdapter.IsEmpty)
                {
                    Int32 i;

                    for (i = 0; i < listAdapter.Count; i++)
                    {
                        // A fresh view is inflated for each item and no recycled view is passed,
                        // so this costs one GetView per row on every measure.
                        var listItem = listAdapter.GetView(i, null, this);
                        if (listItem is ViewGroup)
                        {
                            // Wrap-content parameters let a ViewGroup row report its natural
                            // height instead of reusing layout params built for some other parent.
                            listItem.LayoutParameters =
                                new AbsListView.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                                    ViewGroup.LayoutParams.WrapContent);
                        }

                        listItem.Measure(widthMeasureSpec, heightMeasureSpec);

                        totalHeight += listItem.MeasuredHeight;
                    }

                    // Here i equals the item count, so one divider is counted per row. For
                    // example, 3 rows of 50 with a divider of 2 give 156, which an AtMost limit of
                    // 120 cuts to 120.
                    totalHeight += DividerHeight * i;
                }

                if (specMode == MeasureSpecMode.AtMost && totalHeight > specSize)
                {
                    totalHeight = specSize;
                }
            }

            this.SetMeasuredDimension(base.MeasuredWidth, totalHeight);
        }
    }
}
