/*
 * Lists orders of one docType for the current user and deletes one by id, answering with a
 * DeleteOrderResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Common.Models;

namespace Application.Common.Services.OrdersListPageManager
{
    public interface IOrdersListPageService
    {
        Task<List<OrderListItemDto>> GetOrdersAsync(string docType, int currentUserId);
        Task<DeleteOrderResult> DeleteOrderAsync(string docType, int id, int currentUserId);
    }
}
