/*
 * Serves the orders list page for one user. A doc type string selects either the factor tables
 * (proforma and invoice, told apart by a numeric type) or the store receipt tables (waybill), and
 * the service lists or deletes rows of that kind. Listing reads the views, sums detail values
 * server-side, then maps each row to OrderListItemDto with empty-string and zero defaults.
 * Deleting loads the entity by id, type and creator, removes it and reports the outcome as a
 * DeleteOrderResult instead of throwing.
 */
using Application.Common.Models;
using Application.Common.Services.OrdersListPageManager;
using Domain.Entities;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;

namespace Application.Features.OrdersListPageManager;

/// <summary>
/// Direct-DbContext implementation of the OrdersListPage service.
/// Returns DTOs ready for the orders-list view.
/// </summary>
public class OrdersListPageService : IOrdersListPageService
{
    private readonly DataContext _context;

    /// <summary>
    /// Codes stored in the Type column; proforma and invoice share the factor tables and differ
    /// only by this value.
    /// </summary>
    private const int FACTOR_TYPE_PROFORMA = 5;
    private const int FACTOR_TYPE_INVOICE = 2;
    private const int STORE_RECEIPT_TYPE_WAYBILL = 2;

    public OrdersListPageService(DataContext context)
    {
        _context = context;
    }

    public async Task<List<OrderListItemDto>> GetOrdersAsync(string docType, int currentUserId)
    {
        // Matching ignores case, so "Invoice" and "INVOICE" both reach the invoice branch; a null
        // docType passes through ?. to the default arm and yields an empty list.
        return docType?.ToLowerInvariant() switch
        {
            "proforma" => await GetFactorOrdersAsync(FACTOR_TYPE_PROFORMA, currentUserId),
            "invoice" => await GetFactorOrdersAsync(FACTOR_TYPE_INVOICE, currentUserId),
            "waybill" => await GetStoreReceiptOrdersAsync(STORE_RECEIPT_TYPE_WAYBILL, currentUserId),
            _ => new List<OrderListItemDto>()
        };
    }

    public async Task<DeleteOrderResult> DeleteOrderAsync(string docType, int id, int currentUserId)
    {
        // Same routing as GetOrdersAsync; unknown or null doc types return an Invalid result
        // without touching the database.
        return docType?.ToLowerInvariant() switch
        {
            "proforma" => await DeleteFactorOrderAsync(id, FACTOR_TYPE_PROFORMA, currentUserId),
            "invoice" => await DeleteFactorOrderAsync(id, FACTOR_TYPE_INVOICE, currentUserId),
            "waybill" => await DeleteStoreReceiptOrderAsync(id, STORE_RECEIPT_TYPE_WAYBILL, currentUserId),
            _ => DeleteOrderResult.Invalid("Invalid docType")
        };
    }

    /// <summary>
    /// Lists only the caller's documents of the given type, newest Id first, capped at 500 rows.
    /// ItemsCount sums each detail's Value, so details of 2 and 3.5 give 5.5, and the nullable cast
    /// lets a factor with no details yield 0.
    /// </summary>
    private async Task<List<OrderListItemDto>> GetFactorOrdersAsync(int type, int currentUserId)
    {
        // Single query via the view; the item count is computed server-side
        // with a correlated subquery over the factor details.
        var orders = await _context.FactorViews
            .AsNoTracking()
            .Where(f => f.Type == type && f.CreatedUser == currentUserId)
            .OrderByDescending(f => f.Id)
            .Select(f => new
            {
                f.Id,
                f.Number,
                f.Date,
                f.TotalFactor,
                CustomerName = !string.IsNullOrEmpty(f.CustomerTitle)
                    ? f.CustomerTitle
                    : !string.IsNullOrEmpty(f.TPeopleTitle) ? f.TPeopleTitle : f.HesabName,
                ItemsCount = _context.FactorDetails
                    .Where(d => d.FactorId == f.Id)
                    .Sum(d => (decimal?)d.Value) ?? 0
            })
            .Take(500)
            .ToListAsync();

        // Status is always confirmed; a missing number, date or customer becomes an empty string
        // and a missing total becomes 0.
        return orders.Select(x => new OrderListItemDto
        {
            Id = x.Id,
            Number = x.Number ?? "",
            Date = x.Date ?? "",
            Customer = x.CustomerName ?? "",
            ItemsCount = x.ItemsCount,
            Amount = x.TotalFactor ?? 0,
            Status = "confirmed"
        }).ToList();
    }

    private async Task<List<OrderListItemDto>> GetStoreReceiptOrdersAsync(int type, int currentUserId)
    {
        // Mirrors the factor query with the receipt view's columns; the customer falls back from
        // TPeopleTitle to HesabFullName.
        var orders = await _context.StoreReceiptViews
            .AsNoTracking()
            .Where(s => s.Type == type && s.CreatedUser == currentUserId)
            .OrderByDescending(s => s.ID)
            .Select(s => new
            {
                s.ID,
                s.ReceiptNumber,
                s.RDate,
                CustomerName = !string.IsNullOrEmpty(s.TPeopleTitle) ? s.TPeopleTitle : s.HesabFullName,
                ItemsCount = _context.StoreReceiptDetails
                    .Where(d => d.StoreReceiptID == s.ID)
                    .Sum(d => (decimal?)d.Value) ?? 0
            })
            .Take(500)
            .ToListAsync();

        // The receipt projection carries no monetary total, so Amount is fixed at 0.
        return orders.Select(x => new OrderListItemDto
        {
            Id = x.ID,
            Number = x.ReceiptNumber ?? "",
            Date = x.RDate ?? "",
            Customer = x.CustomerName ?? "",
            ItemsCount = x.ItemsCount,
            Amount = 0,
            Status = "confirmed"
        }).ToList();
    }

    private async Task<DeleteOrderResult> DeleteFactorOrderAsync(int id, int type, int currentUserId)
    {
        try
        {
            // Filtering on CreatedUser means another user's document with the same id is reported
            // as not found rather than deleted.
            var factor = await _context.Factors
                .FirstOrDefaultAsync(f => f.Id == id && f.Type == type && f.CreatedUser == currentUserId);

            if (factor == null)
            {
                return DeleteOrderResult.NotFound("Order not found");
            }

            _context.Factors.Remove(factor);
            await _context.SaveChangesAsync();
            return DeleteOrderResult.Success("Success");
        }
        catch (Exception ex)
        {
            // Any exception, including one from SaveChangesAsync, becomes an Error result carrying
            // only its message.
            return DeleteOrderResult.Error(ex.Message);
        }
    }

    private async Task<DeleteOrderResult> DeleteStoreReceiptOrderAsync(int id, int type, int currentUserId)
    {
        try
        {
            // Details are loaded with Include so they can be marked for removal and deleted with
            // the header in one SaveChangesAsync call.
            var receipt = await _context.StoreReceipts
                .Include(s => s.Details)
                .FirstOrDefaultAsync(s => s.ID == id && s.Type == type && s.CreatedUser == currentUserId);

            if (receipt == null)
            {
                return DeleteOrderResult.NotFound("حواله پیدا نشد یا دسترسی ندارید.");
            }

            _context.StoreReceiptDetails.RemoveRange(receipt.Details);
            _context.StoreReceipts.Remove(receipt);
            await _context.SaveChangesAsync();
            return DeleteOrderResult.Success("حواله با موفقیت حذف شد.");
        }
        catch (Exception ex)
        {
            return DeleteOrderResult.Error(ex.Message);
        }
    }
}
