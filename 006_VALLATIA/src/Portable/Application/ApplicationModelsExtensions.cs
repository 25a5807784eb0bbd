using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;

namespace VALLATIA.Portable.Application
{
    public static class ApplicationModelsExtensions
    {
        /// <summary>
        /// How strictly a tool of a model is checked: a tool of a strict model needs its serial.
        /// </summary>
        public enum ModelType
        {
            Lax,
            Strict
        }

        /// <summary>
        /// Electronic tools are known to the server by their serial, so their models are strict;
        /// passive kits and models missing from the server's list are not.
        /// </summary>
        public static AsyncFlow<ModelType> GetModelTypeAsync(this IServerUtils utils, string model) =>
            utils.GetModelsCachedFlow().Select(models =>
                models.TryGetValue(model, out var details) && details.Type == Model.Tool.ModelType.ELECTRONIC
                    ? ModelType.Strict
                    : ModelType.Lax);
    }
}
