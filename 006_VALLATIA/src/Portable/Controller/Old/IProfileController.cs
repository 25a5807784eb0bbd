namespace VALLATIA.Portable.Controller.Old
{
    /// <summary>
    /// The controller of a profile page, which may hold unsaved changes.
    /// </summary>
    public interface IProfileController
    {
        bool HasPendingChanges { get; }
    }
}
