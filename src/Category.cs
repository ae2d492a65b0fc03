/*
 * Plain data record for one category, filled by Json.NET from the categories endpoint; list rows
 * display its description property.
 */
#region Usings
#endregion

namespace MeldeTia
{
    public class Category
    {
        #region Properties
        public int idCategory
        {
            get;
            set;
        }

        public string description
        {
            get;
            set;
        }

        public int status
        {
            get;
            set;
        }
        #endregion
    }
}
