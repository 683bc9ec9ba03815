/*
 * Lists inventory categories and items from DataContext with change tracking off, since results
 * are only read. Categories use the same "GroupListFast" setting filter, ordered by ID. Items come
 * from the price view, optionally narrowed to one group, with nulls replaced by defaults,
 * duplicates removed and the list sorted by code.
 */
using Application.Common.Models;
using Application.Common.Services.KalaInventoryManager;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;

namespace Application.Features.KalaInventoryManager;

public class KalaInventoryService : IKalaInventoryService
{
    private readonly DataContext _context;

    public KalaInventoryService(DataContext context)
    {
        _context = context;
    }

    public async Task<List<KalaInventoryCategoryDto>> GetCategoriesAsync()
    {
        return await _context.GroupKalas
            .AsNoTracking()
            .Where(g => _context.SettingListViews
                .Any(s => s.KSetProperties == "GroupListFast" && s.ListId == g.ID))
            .OrderBy(g => g.ID)
            .Select(g => new KalaInventoryCategoryDto
            {
                Id = g.ID,
                Code = g.Code ?? "",
                Name = g.Name ?? ""
            })
            .ToListAsync();
    }

    /// <summary>
    /// With groupKalaId, an inner join keeps only products in that group; with null, no join runs
    /// and every price view row is listed. Distinct removes repeats, such as a product linked to
    /// the group by several KalaGroups rows.
    /// </summary>
    public async Task<List<KalaInventoryItemDto>> GetKalaInventoryAsync(int? groupKalaId)
    {
        var query = _context.KalaPriceShowViews
            .AsNoTracking()
            .AsQueryable();

        if (groupKalaId.HasValue)
        {
            query = query
                .Join(_context.KalaGroups, kpv => kpv.ID, kg => kg.KalaID,
                    (kpv, kg) => new { kpv, kg })
                .Where(x => x.kg.GroupKalaID == groupKalaId.Value)
                .Select(x => x.kpv);
        }

        // Null Supply and PriceForush become 0 and null texts become empty strings before Distinct
        // and ordering by Code.
        return await query
            .Select(kpv => new KalaInventoryItemDto
            {
                Id = kpv.ID,
                Code = kpv.Code ?? "",
                Name = kpv.Name ?? "",
                TechnicalCode = kpv.TechnicalCode ?? "",
                Supply = kpv.Supply ?? 0,
                PriceForush = kpv.PriceForush ?? 0
            })
            .Distinct()
            .OrderBy(x => x.Code)
            .ToListAsync();
    }
}
