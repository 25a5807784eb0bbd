/*
 * A spinner adapter whose first entry can never be picked. IsEnabled rejects position 0, and
 * AreAllItemsEnabled reports false so the list honours that.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace VALLATIA.Droid.Controls
{
    internal sealed class WithDefaultAdapter : ArrayAdapter<String>
    {
        public WithDefaultAdapter(Context context)
            : base(context, Resource.Layout.spinnerlayout, Android.Resource.Id.Text1)
        {
            this.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerItem);
        }

        public override Boolean AreAllItemsEnabled()
        {
            return false;
        }

        public override Boolean IsEnabled(Int32 position)
        {
            return position > 0;
        }
    }
}
