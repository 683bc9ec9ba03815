/*
 * Fetches one product with its units by id; the result may be null.
 */
using System.Threading.Tasks;
using Application.Common.Models;

namespace Application.Common.Services.ProductProfileManager
{
    public interface IProductProfileService
    {
        Task<ProductProfileDto?> GetProductAsync(int id);
    }
}
