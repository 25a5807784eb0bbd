using VALLATIA.DroidLibrary;

namespace VALLATIA.Droid.Pages
{
    /// <summary>
    /// The pages that read and write a key, with the title given.
    /// </summary>
    public sealed class KeyFragment : MainFragment
    {
        private readonly int titleId;

        public KeyFragment(int titleId) : base(null, null)
        {
            this.titleId = titleId;
        }

        public override string Title => Activity.GetString(titleId);
    }
}
