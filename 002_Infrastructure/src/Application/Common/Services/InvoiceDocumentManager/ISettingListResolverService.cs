/*
 * Resolves per-user settings keyed by kSetProperties, goods units and their ratios, the latest
 * financial year, and the enabled list of type T for a user and SourceApplication. Most answers
 * are nullable, so callers must handle a missing setting, unit or ratio; only
 * GetLatestFinancialYearIdAsync returns a plain int.
 */
using System.Threading.Tasks;
using Application.Common.Models;
using Application.Common.Services.DefHelperManager;

namespace Application.Common.Services.InvoiceDocumentManager
{
    public interface ISettingListResolverService
    {
        Task<int?> GetDefaultSettingListIdAsync(string kSetProperties, int userId);
        Task<string?> GetSettingItemValueAsync(string kSetProperties, int userId);
        Task<int?> GetDefaultUnitIdAsync(int kalaId);
        Task<int?> ResolveUnitIdAsync(int? requestedUnitId, int kalaId);
        Task<int> GetLatestFinancialYearIdAsync();
        Task<FinancialYearItemDto?> GetLatestFinancialYearAsync();
        Task<decimal?> GetUnitRatioAsync(int unitId);
        Task<int?> GetEnabledListIdAsync<T>(int userId, SourceApplication source);
    }
}
