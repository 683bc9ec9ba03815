/*
 * Reads for the invoice page: all categories, and products for a groupKalaId that may be null, for
 * the current user.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Common.Models;

namespace Application.Common.Services.InvoicePageManager
{
    public interface IInvoicePageService
    {
        Task<List<CategoryListItemDto>> GetCategoriesAsync();
        Task<List<ProductListItemDto>> GetProductsAsync(int? groupKalaId, int currentUserId);
    }
}
