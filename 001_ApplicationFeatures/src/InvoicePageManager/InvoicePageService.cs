/*
 * Builds the category and product lists for the invoice page from read-only views on a
 * QueryContext. Categories are the groups listed under the "GroupListFast" setting, ordered by ID.
 * Products are built in three steps: resolve the user's enabled price type, query the price view
 * (optionally limited to one group), then load unit conversions for those product IDs and pick one
 * default unit per product in memory. Stock is clamped at zero and the final list is sorted by
 * name.
 */
using Application.Common.Models;
using Application.Common.Services.DefHelperManager;
using Application.Common.Services.InvoiceDocumentManager;
using Application.Common.Services.InvoicePageManager;
using Domain.Common.Helpers;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;

namespace Application.Features.InvoicePageManager;

public class InvoicePageService : IInvoicePageService
{
    private readonly QueryContext _context;
    private readonly ISettingListResolverService _settingListResolverService;

    public InvoicePageService(QueryContext context, ISettingListResolverService settingListResolverService)
    {
        _context = context;
        _settingListResolverService = settingListResolverService;
    }

    /// <summary>
    /// A group is returned only when some SettingListViews row with KSetProperties "GroupListFast"
    /// has ListId equal to its ID; null code or name become empty strings.
    /// </summary>
    public async Task<List<CategoryListItemDto>> GetCategoriesAsync()
    {
        return await _context.GroupKalas
            .Where(g => _context.SettingListViews
                .Any(s => s.KSetProperties == "GroupListFast" && s.ListId == g.ID))
            .OrderBy(g => g.ID)
            .Select(g => new CategoryListItemDto
            {
                Id = g.ID,
                Code = g.Code ?? "",
                Name = g.Name ?? ""
            })
            .ToListAsync();
    }

    public async Task<List<ProductListItemDto>> GetProductsAsync(int? groupKalaId, int currentUserId)
    {
        // Only whether a price type exists matters here; its value is never read, but its presence
        // decides below whether DefPrice is preferred over ShowPrice.
        var priceTypeId = await _settingListResolverService
            .GetEnabledListIdAsync<KPriceTypes>(currentUserId, SourceApplication.Web);

        // The left join keeps products without any KalaGroups row when no group filter is given,
        // and Distinct removes repeats from multiple group memberships.
        var products = await _context.KalaPriceShowViews
            .LeftJoin(_context.KalaGroups, kpv => kpv.ID, kg => kg.KalaID,
                (kpv, kg) => new { kpv, kg })
            .Where(x => !groupKalaId.HasValue || x.kg.GroupKalaID == groupKalaId.Value)
            .Select(x => new
            {
                x.kpv.ID,
                x.kpv.Code,
                x.kpv.Name,
                x.kpv.UnitName,
                x.kpv.Supply,
                x.kpv.ShowPrice,
                x.kpv.DefPrice
            })
            .Distinct()
            .ToListAsync();

        // The collected IDs drive a Contains filter, so all unit conversion rows for the listed
        // products come back in a single query.
        var ids = products.Select(p => p.ID).ToList();

        var unitRows = await _context.KalaUnitConversionViews
            .Where(k => ids.Contains(k.KalaID))
            .Select(k => new
            {
                k.KalaID,
                UnitId = k.UnitID,
                Name = k.UnitName,
                Ratio = k.Amount,
                IsDefault = k.IsDefaultUnit
            })
            .ToListAsync();

        // Per product, rows with IsDefault true sort first and ties go to the lowest UnitId, so
        // default rows with UnitIds 5 and 3 yield 3. Products with no conversion rows get no key.
        var defaultUnitByProduct = unitRows
            .GroupBy(u => u.KalaID)
            .ToDictionary(g => g.Key, g => g.OrderByDescending(u => u.IsDefault).ThenBy(u => u.UnitId).FirstOrDefault());

        return products
            .Select(p =>
            {
                // A missing or negative supply becomes 0, e.g. -4 gives StockQty 0 and Stock
                // false.
                var stockQty = p.Supply ?? 0;
                if (stockQty < 0)
                {
                    stockQty = 0;
                }

                // With a price type, DefPrice is used, falling back to ShowPrice and then 0;
                // without one, only ShowPrice (or 0) is used.
                var effectivePrice = priceTypeId.HasValue
                    ? p.DefPrice ?? p.ShowPrice ?? 0
                    : p.ShowPrice ?? 0;

                defaultUnitByProduct.TryGetValue(p.ID, out var defaultUnit);

                // Without a conversion row, the ratio is 1, the unit name comes from the price
                // view, and SelectedUnitId stays null.
                var ratio = defaultUnit?.Ratio ?? 1m;
                var unitName = defaultUnit?.Name ?? p.UnitName ?? "";

                return new ProductListItemDto
                {
                    Id = p.ID,
                    Code = p.Code ?? "",
                    Name = p.Name ?? "",
                    Unit = unitName,
                    Stock = stockQty > 0,
                    StockQty = stockQty,
                    Price = effectivePrice,
                    SelectedUnitId = defaultUnit?.UnitId,
                    SelectedUnitRatio = ratio
                };
            })
            .OrderBy(x => x.Name)
            .ToList();
    }
}
