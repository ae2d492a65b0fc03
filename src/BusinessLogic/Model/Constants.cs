namespace MeldeTia.BusinessLogic.Model
{
    /// <summary>
    /// Addresses of the saved cards' part of the API.
    /// </summary>
    public static class Constants
    {
        public const string apicardGetAll = "https://api.services.example/prod/Card/getCards";
        public const string apicardInsert = "https://api.services.example/prod/Card/insertCard";
        public const string apicardUpdate = "https://api.services.example/prod/Card/updateCard";
    }
}
