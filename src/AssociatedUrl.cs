/*
 * Holds the fixed addresses of the associate calls as compile-time constants. Being const, their
 * values are copied into every assembly that uses them, so changing one means rebuilding that code
 * too.
 */
namespace MeldeTia
{
    /// <summary>
    /// Addresses of the associates' part of the API.
    /// </summary>
    public static class AssociatedUrl
    {
        public const string loginAssociated = "https://api.services.example/prod/Associated/loginAssociated";
        public const string getAssociated = "https://api.services.example/prod/Associated/getAssociated";
        public const string getAssociatedDistanceAll = "https://api.services.example/prod/Associated/getAssociatedDistanceAll";
        public const string getAssociatedDistance = "https://api.services.example/prod/Associated/getAssociatedDistance";
        public const string updateAssociated = "https://api.services.example/prod/Associated/updateAssociated";
    }
}
