/*
 * Fetches the category list and, for a given category id, its services, both wrapped in
 * OperResult.
 */
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace MeldeTia

{
	public interface ICategoryServices
	{
		Task<OperResult<List<Category>>> GetCategories();

		Task<OperResult<List<CategoryService>>> GetCategoryServices(int idCat);
	}
}
