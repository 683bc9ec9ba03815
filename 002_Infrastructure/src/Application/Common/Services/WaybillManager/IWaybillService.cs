/*
 * Create, read, update and delete of waybills for the current user, each answer wrapped in
 * OperationResult; delete carries a plain object payload.
 */
using System.Threading.Tasks;
using Application.Common.Models;

namespace Application.Common.Services.WaybillManager
{
    public interface IWaybillService
    {
        Task<OperationResult<WaybillSubmitResultDto>> SubmitAsync(SubmitWaybillRequest request, int currentUserId);
        Task<OperationResult<WaybillDetailsDto>> GetByIdAsync(int id, int currentUserId);
        Task<OperationResult<WaybillUpdateResultDto>> UpdateAsync(UpdateWaybillRequest request, int currentUserId);
        Task<OperationResult<object>> DeleteAsync(int id, int currentUserId);
    }
}
