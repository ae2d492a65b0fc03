/*
 * Data record for one service offered under a category, produced when GetCategoryServices
 * deserializes the getCategory response. Json.NET fills each property by matching JSON member
 * names, so renaming a property changes which JSON field it receives unless it is mapped
 * otherwise.
 */
#region Usings
#endregion

namespace MeldeTia
{
    public class CategoryService
    {
        #region Properties
        public int idCatService
        {
            get;
            set;
        }

        public int idCat
        {
            get;
            set;
        }

        public string descCategory
        {
            get;
            set;
        }

        public string serviceName
        {
            get;
            set;
        }

        public int estimatedTime
        {
            get;
            set;
        }

        public string description
        {
            get;
            set;
        }

        public int priceTotal
        {
            get;
            set;
        }

        public int priceGDLK
        {
            get;
            set;
        }

        public int isFree
        {
            get;
            set;
        }
        #endregion
    }
}
