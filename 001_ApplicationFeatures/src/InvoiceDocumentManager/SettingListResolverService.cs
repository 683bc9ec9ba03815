/*
 * Resolves setting values, setting list IDs, default units, unit ratios and financial years by
 * querying views and tables through IQueryContext. Both setting lookups prefer a row belonging to
 * the user over a shared row whose UserID is null. GetEnabledListIdAsync builds its key and
 * delegates to GetDefaultSettingListIdAsync. ResolveUnitIdAsync falls back to
 * GetDefaultUnitIdAsync.
 */
using Application.Common.Services.DefHelperManager;
using Application.Common.Services.InvoiceDocumentManager;
using Domain.Entities.Views;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Application.Features.InvoiceDocumentManager;

public class SettingListResolverService : ISettingListResolverService
{
    private readonly IQueryContext _context;

    public SettingListResolverService(IQueryContext context)
    {
        _context = context;
    }
    /// <summary>
    /// Takes the lowest ListId for this key, the user's rows before the shared ones (UserID null).
    /// Returns null when neither exists.
    /// </summary>
    public async Task<int?> GetDefaultSettingListIdAsync(string kSetProperties, int userId)
        => (int?)await _context.Set<SettingListView>()
            .Where(s => s.KSetProperties == kSetProperties && (s.UserID == userId || s.UserID == null))
            .OrderBy(s => s.UserID == null)
            .ThenBy(s => s.ListId)
            .Select(s => (long?)s.ListId)
            .FirstOrDefaultAsync();

    /// <summary>
    /// Returns the user's PropertyValue if a user row exists, else the shared row's, else an empty
    /// string; a matching row whose value is null returns null without trying the fallback.
    /// </summary>
    public async Task<string?> GetSettingItemValueAsync(string kSetProperties, int userId)
    {
        var setting = await _context.Set<SettingView>()
            .Where(s => s.KSetProperties == kSetProperties && s.UserID == userId)
            .FirstOrDefaultAsync();

        if (setting != null)
            return setting.PropertyValue;
        

        var defaultSetting = await _context.Set<SettingView>()
            .Where(s => s.KSetProperties == kSetProperties && s.UserID == null)
            .FirstOrDefaultAsync();

        return defaultSetting != null ? defaultSetting.PropertyValue : "";
    }


    /// <summary>
    /// The lowest list id enabled for this user and program under the setting key named after T
    /// and the program (for example "KPriceTypesWeb"); the user's rows win over the shared rows.
    /// Returns null when neither exists.
    /// </summary>
    public Task<int?> GetEnabledListIdAsync<T>(int userId, SourceApplication source)
        => GetDefaultSettingListIdAsync(typeof(T).Name + source, userId);

    /// <summary>
    /// The selected type is a plain int, so when the item has no default unit the awaited result is
    /// 0, not null.
    /// </summary>
    public async Task<int?> GetDefaultUnitIdAsync(int kalaId)
        => await _context.Set<KalaUnitView>()
            .Where(k => k.KalaID == kalaId && k.IsDefultUnit == 1)
            .Select(k => (int)k.UnitID)
            .FirstOrDefaultAsync();

    public async Task<int?> ResolveUnitIdAsync(int? requestedUnitId, int kalaId)
    {
        // The pattern is false for null, zero and negatives: a requested 5 returns 5, while 0 or
        // null returns the item's default unit, which may itself be 0.
        if (requestedUnitId is > 0)
            return requestedUnitId;

        return await GetDefaultUnitIdAsync(kalaId);
    }

    /// <summary>
    /// MaxAsync over a non-nullable int throws when the FinancialYear set has no rows.
    /// </summary>
    public async Task<int> GetLatestFinancialYearIdAsync() => await _context.Set<Domain.Entities.FinancialYear>().MaxAsync(f => (int)f.ID!);

    /// <summary>
    /// FirstAsync throws when there are no rows; a null State is read as 1 and null dates become
    /// empty strings.
    /// </summary>
    public async Task<Common.Models.FinancialYearItemDto?> GetLatestFinancialYearAsync()
        => await _context.Set<Domain.Entities.FinancialYear>()
            .Select(d => new Common.Models.FinancialYearItemDto()
            {
                Id = d.ID!.Value,
                EndDate = d.EndDate ?? "",
                StartDate = d.StartDate ?? "",
                State = (Common.Enums.FinancialYearState)(d.State ?? 1)
            })
            .OrderByDescending(d => d.Id)
            .FirstAsync();

    /// <summary>
    /// Takes the ratio from any row with this UnitID, whatever its KalaID; the cast to decimal?
    /// makes the result null when no row matches.
    /// </summary>
    public async Task<decimal?> GetUnitRatioAsync(int unitId)
        => await _context.Set<KalaUnitView>()
            .Where(k => k.UnitID == unitId)
            .Select(k => (decimal?)k.RatioMaster)
            .FirstOrDefaultAsync();
}
