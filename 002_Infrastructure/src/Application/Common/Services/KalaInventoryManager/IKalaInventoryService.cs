/*
 * Reads goods categories and the goods inventory for a groupKalaId that may be null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Common.Models;

namespace Application.Common.Services.KalaInventoryManager
{
    public interface IKalaInventoryService
    {
        Task<List<KalaInventoryCategoryDto>> GetCategoriesAsync();
        Task<List<KalaInventoryItemDto>> GetKalaInventoryAsync(int? groupKalaId);
    }
}
