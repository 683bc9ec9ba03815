/*
 * Builds a read-only profile for one product id from database views: product fields with its sale
 * price, then its unit list, both read without tracking and mapped to DTOs with nulls replaced by
 * defaults.
 */
namespace Application.Features.ProductProfileManager;

using Application.Common.Models;
using Application.Common.Services.ProductProfileManager;
using Domain.Entities.Views;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;

public class ProductProfileService : IProductProfileService
{
    private readonly DataContext _context;

    public ProductProfileService(DataContext context)
    {
        _context = context;
    }

    public async Task<ProductProfileDto?> GetProductAsync(int id)
    {
        // Left-joins the price view on ID so a product without a price row still loads, with
        // PriceForush null; the first resulting row is used.
        var product = await _context.KalaViews.AsNoTracking()
            .Where(kv => kv.ID == id)
            .GroupJoin(_context.KalaPriceShowViews.AsNoTracking(),
                kv => kv.ID,
                kpv => kpv.ID,
                (kv, kpvGroup) => new { kv, kpvGroup })
            .SelectMany(
                x => x.kpvGroup.DefaultIfEmpty(),
                (x, kpv) => new { x.kv.ID, x.kv.Code, x.kv.Name, x.kv.UnitName, x.kv.Supply, PriceForush = kpv != null ? kpv.PriceForush : (decimal?)null })
            .FirstOrDefaultAsync();
        if (product == null)
            return null;
        // Null or negative supply becomes 0, so StockQty is never negative and Stock is true only
        // when supply is above 0.
        var supply = product.Supply ?? 0;
        if (supply < 0) supply = 0;

        var units = await _context.KalaUnitViews.AsNoTracking()
            .Where(u => u.KalaID == id)
            .OrderByDescending(u => u.IsDefultUnit == 1)
            .ThenBy(u => u.UnitID)
            .Select(u => new ProductUnitItemDto
            {
                UnitId = u.UnitID,
                Name = u.Name ?? "",
                Ratio = (u.RatioMaster ?? 0) <= 0 ? 1 : u.RatioMaster.Value,
                IsDefault = u.IsDefultUnit == 1
            })
            .ToListAsync();

        return new ProductProfileDto
        {
            Id = product.ID,
            Code = product.Code ?? "",
            Name = product.Name ?? "",
            Unit = product.UnitName ?? "",
            Stock = supply > 0,
            StockQty = supply,
            Price = product.PriceForush ?? 0,
            Units = units
        };
    }
}
