/*
 * Creates, reads, edits and deletes waybill store receipts and their detail rows for the calling
 * user through the EF Core QueryContext. Each write method first validates the request and checks
 * a permission under one shared key. It then opens a transaction, writes the header and detail
 * rows, and saves. Next it calls the stored procedure dbo.[_Update_SupplyKala] with the affected
 * item ids, and finally commits. Reads, edits and deletes only find receipts of the waybill type
 * created by currentUserId, so each user reaches only their own waybills. Results come back as
 * OperationResult values with HTTP-style status codes.
 */
using Application.Common.Helpers;
using Application.Common.Models;
using Application.Common.Services.InvoiceDocumentManager;
using Application.Common.Services.WaybillManager;
using Domain.Entities;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;

namespace Application.Features.WaybillManager;

public class WaybillService : IWaybillService
{
    private readonly QueryContext _context;
    private readonly IPermissionCheckService _permissionCheckService;
    private readonly ISettingListResolverService _settingListResolverService;
    /// <summary>
    /// Type value that marks a store receipt as a waybill: SubmitAsync stamps it on new headers,
    /// and the lookups in GetByIdAsync, UpdateAsync and DeleteAsync filter on it.
    /// </summary>
    private const int STORE_RECEIPT_TYPE_WAYBILL = 2;
    /// <summary>
    /// Key passed to the add, edit and delete permission checks, so one permission entry governs
    /// all three write methods; GetByIdAsync has no permission check and relies on its CreatedUser
    /// filter instead.
    /// </summary>
    private const string PERMISSION_KEY = "frmStoreRecieptHavala";

    public WaybillService(
        QueryContext context,
        IPermissionCheckService permissionCheckService,
        ISettingListResolverService settingListResolverService)
    {
        _context = context;
        _permissionCheckService = permissionCheckService;
        _settingListResolverService = settingListResolverService;
    }

    /// <summary>
    /// Returns the new receipt id and echoes InvoiceNo and RowNo back, so the caller can match the
    /// result to the row it submitted.
    /// </summary>
    public async Task<OperationResult<WaybillSubmitResultDto>> SubmitAsync(SubmitWaybillRequest request, int currentUserId)
    {
        if (request == null)
            return OperationResult<WaybillSubmitResultDto>.Fail(400, "بدنه‌ی درخواست خالی است");

        if (request.Items == null || request.Items.Count == 0)
            return OperationResult<WaybillSubmitResultDto>.Fail(400, "حداقل یک کالا باید در حواله وجود داشته باشد");

        if (string.IsNullOrWhiteSpace(request.IssueDate))
            return OperationResult<WaybillSubmitResultDto>.Fail(400, "تاریخ صدور الزامی است");

        if (!await _permissionCheckService.HasAddPermissionAsync(PERMISSION_KEY, currentUserId))
            return OperationResult<WaybillSubmitResultDto>.Fail(403, "شما اجازه‌ی ثبت حواله را ندارید.");

        // One clock reading feeds both the date string and the created-time string, so the header
        // and every detail row carry the same timestamp.
        var now = DateTime.Now;
        var todayDate = now.ToJalaliDateString();
        var modifiedTime = now.ToJalaliDateTimeString();

        // Early returns inside the try roll the transaction back explicitly, and the catch rolls
        // back and rethrows, so a failed call never leaves a header without its details.
        await using var transaction = await _context.Database.BeginTransactionAsync();

        try
        {
            var financialYearId = await _settingListResolverService.GetLatestFinancialYearIdAsync();

            // The store is taken from the user's "StoreinFactorSell" setting, not from the
            // request, and is written to StoreOut while StoreIn stays null; without that setting
            // no receipt is written.
            var defaultStoreId = await _settingListResolverService.GetDefaultSettingListIdAsync("StoreinFactorSell", currentUserId);
            if (!defaultStoreId.HasValue)
            {
                await transaction.RollbackAsync();
                return OperationResult<WaybillSubmitResultDto>.Fail(400, "انبار پیش‌فرض برای این کاربر تعریف نشده است. امکان ثبت حواله وجود ندارد.");
            }

            var customerId = request.CustomerId;

            // A CustomerId of 0 is rejected here; no default customer is looked up in this method.
            if (customerId == 0)
            {
                await transaction.RollbackAsync();
                return OperationResult<WaybillSubmitResultDto>.Fail(400, "مشتری انتخاب نشده و مشتری پیش‌فرض هم تعریف نشده است.");
            }

            var receipt = new StoreReceipt
            {
                ReceiptNumber = request.InvoiceNo.ToString(),
                RDate = request.IssueDate,
                StoreIn = null,
                StoreOut = defaultStoreId.Value,
                HesabID = customerId,
                Type = STORE_RECEIPT_TYPE_WAYBILL,
                IsAmany = 1017,
                State = null,
                Desc = request.Notes,
                Date = todayDate,
                FinancialYearId = financialYearId,
                CreatedUser = currentUserId,
                CreatedTime = modifiedTime,
                SubSystemId = 2,
                RTime = request.IssueTime
            };

            _context.StoreReceipts.Add(receipt);

            // The header is saved on its own first so that receipt.ID is set before the detail
            // rows below use it as their StoreReceiptID.
            await _context.SaveChangesAsync();

            foreach (var item in request.Items)
            {
                // The settings resolver is called once per item, with the requested unit and the
                // item id, and each quantity is cast to decimal for the Value column.
                var unitId = await _settingListResolverService.ResolveUnitIdAsync(item.UnitId, item.Id);

                _context.StoreReceiptDetails.Add(new StoreReceiptDetail
                {
                    StoreReceiptID = receipt.ID,
                    KalaID = item.Id,
                    UnitID = unitId,
                    Value = (decimal)item.Qty,
                    SubSystem = 2,
                    Desc = null,
                    CreatedUser = currentUserId,
                    CreatedTime = modifiedTime
                });
            }

            await _context.SaveChangesAsync();

            // The @Where argument is a subquery over this receipt's saved details, so this call
            // must follow the second save; for receipt 57 it passes "(select Distinct KalaId from
            // StoreReceiptDetails where StoreReceiptID=57)".
            _context.ExecuteSql("dbo.[_Update_SupplyKala] @Where = {0}",
                $"(select Distinct KalaId from StoreReceiptDetails where StoreReceiptID={receipt.ID})");

             await transaction.CommitAsync();

            return OperationResult<WaybillSubmitResultDto>.Success(
                new WaybillSubmitResultDto
                {
                    StoreReceiptId = receipt.ID,
                    InvoiceNo = request.InvoiceNo,
                    RowNo = request.RowNo
                },
                "حواله با موفقیت ثبت شد", 200);
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// The header query also requires the caller to be the creator, so another user's waybill
    /// returns 404 just like a missing one. The line query runs only after that check passes, and
    /// the LEFT JOIN keeps a header whose account row is absent.
    /// </summary>
    public async Task<OperationResult<WaybillDetailsDto>> GetByIdAsync(int id, int currentUserId)
    {
        var header = await _context.Database
            .SqlQueryRaw<WaybillHeaderDto>("""
                SELECT
                    sr.ID,
                    sr.ReceiptNumber,
                    sr.RDate,
                    sr.RTime,
                    sr.HesabID,
                    a.Nam + ' ' + a.Nam_Khanivadegi AS CustomerName,
                    sr.[Desc] AS Notes
                FROM StoreReceipts sr
                LEFT JOIN Account_Hesab a ON a.ID = sr.HesabID
                WHERE sr.ID = {0} AND sr.Type = {1} AND sr.CreatedUser = {2}
                """, id, STORE_RECEIPT_TYPE_WAYBILL, currentUserId)
            .FirstOrDefaultAsync();

        if (header is null)
            return OperationResult<WaybillDetailsDto>.Fail(404, "حواله یافت نشد");

        // The left joins keep a line even when its item or unit row is absent, and ISNULL turns a
        // missing unit into UnitId 0 with an empty UnitName and a null quantity into 0.
        var items = await _context.Database
            .SqlQueryRaw<WaybillItemDto>("""
                SELECT
                    sd.ID,
                    sd.KalaID,
                    k.Num AS KalaCode,
                    k.Title AS KalaName,
                    ISNULL(sd.UnitID, 0) AS UnitId,
                    ISNULL(u.Title, N'') AS UnitName,
                    ISNULL(sd.Value, 0) AS Qty
                FROM StoreReceiptDetails sd
                LEFT JOIN _Kala k ON sd.KalaID = ISNULL(k.Sel, 0)
                LEFT JOIN _Unit u ON ISNULL(sd.UnitID, 0) = ISNULL(u.Sel, 0)
                WHERE sd.StoreReceiptID = {0}
                """, id)
            .ToListAsync();

        return OperationResult<WaybillDetailsDto>.Success(
            new WaybillDetailsDto { Header = header, Items = items },
            "عملیات با موفقیت انجام شد", 200);
    }

    /// <summary>
    /// Reconciles detail rows by item id rather than replacing them. Existing lines whose item is
    /// requested again are updated, other requested items become new lines, and existing lines left
    /// unmatched are deleted. All of this goes through one SaveChangesAsync. ReceiptNumber,
    /// FinancialYearId and the creation fields are not changed.
    /// </summary>
    public async Task<OperationResult<WaybillUpdateResultDto>> UpdateAsync(UpdateWaybillRequest request, int currentUserId)
    {
        if (request == null || request.Id <= 0)
            return OperationResult<WaybillUpdateResultDto>.Fail(400, "شناسه‌ی حواله نامعتبر است");

        if (request.Items == null || request.Items.Count == 0)
            return OperationResult<WaybillUpdateResultDto>.Fail(400, "حداقل یک کالا باید در حواله وجود داشته باشد");

        if (string.IsNullOrWhiteSpace(request.IssueDate))
            return OperationResult<WaybillUpdateResultDto>.Fail(400, "تاریخ صدور الزامی است");

        if (!await _permissionCheckService.HasEditPermissionAsync(PERMISSION_KEY, currentUserId))
            return OperationResult<WaybillUpdateResultDto>.Fail(403, "شما اجازه‌ی ویرایش حواله را ندارید.");

        var now = DateTime.Now;
        var modifiedTime = now.ToJalaliDateTimeString();

        await using var transaction = await _context.Database.BeginTransactionAsync();

        try
        {
            var defaultStoreId = await _settingListResolverService.GetDefaultSettingListIdAsync("StoreinFactorSell", currentUserId);
            if (!defaultStoreId.HasValue)
            {
                await transaction.RollbackAsync();
                return OperationResult<WaybillUpdateResultDto>.Fail(400, "انبار پیش‌فرض برای این کاربر تعریف نشده است. امکان بروزرسانی حواله وجود ندارد.");
            }

            var customerId = request.CustomerId;
            if (customerId == 0)
            {
                await transaction.RollbackAsync();
                return OperationResult<WaybillUpdateResultDto>.Fail(400, "مشتری انتخاب نشده و مشتری پیش‌فرض هم تعریف نشده است.");
            }

            // The receipt is a tracked entity, so the assignments below are written by the single
            // SaveChangesAsync further down.
            var receipt = await _context.StoreReceipts
                .FirstOrDefaultAsync(r => r.ID == request.Id
                                        && r.Type == STORE_RECEIPT_TYPE_WAYBILL
                                        && r.CreatedUser == currentUserId);

            if (receipt is null)
            {
                await transaction.RollbackAsync();
                return OperationResult<WaybillUpdateResultDto>.Fail(404, "حواله یافت نشد یا شما اجازه دسترسی به آن را ندارید!");
            }

            receipt.RDate = request.IssueDate;
            receipt.RTime = request.IssueTime;
            receipt.StoreOut = defaultStoreId.Value;
            receipt.HesabID = customerId;
            receipt.Desc = request.Notes;
            receipt.ModifiedUser = currentUserId;
            receipt.ModifiedTime = modifiedTime;

            var existingDetails = await _context.StoreReceiptDetails
                .Where(d => d.StoreReceiptID == request.Id)
                .ToListAsync();

            // Only the first existing detail per item id is kept as a match candidate; later
            // duplicates of the same item are never matched and so end up in removedDetails.
            var existingByKalaId = new Dictionary<int?, StoreReceiptDetail>();
            foreach (var detail in existingDetails)
            {
                if (!existingByKalaId.ContainsKey(detail.KalaID))
                    existingByKalaId[detail.KalaID] = detail;
            }

            var matchedIds = new HashSet<long>();

            foreach (var item in request.Items)
            {
                var unitId = await _settingListResolverService.ResolveUnitIdAsync(item.UnitId, item.Id);

                if (existingByKalaId.TryGetValue(item.Id, out var existing) && matchedIds.Add(existing.ID))
                {
                    existing.Value = (decimal)item.Qty;
                    existing.UnitID = unitId;
                    existing.ModifiedUser = currentUserId;
                    existing.ModifiedTime = modifiedTime;
                }
                else
                {
                    _context.StoreReceiptDetails.Add(new StoreReceiptDetail
                    {
                        StoreReceiptID = request.Id,
                        KalaID = item.Id,
                        UnitID = unitId,
                        Value = (decimal)item.Qty,
                        SubSystem = 2,
                        Desc = null,
                        CreatedUser = currentUserId,
                        CreatedTime = modifiedTime
                    });
                }
            }

            // Any existing line not matched above, including duplicates skipped when building the
            // dictionary, is deleted in the same save.
            var removedDetails = existingDetails.Where(d => !matchedIds.Contains(d.ID)).ToList();
            if (removedDetails.Count > 0)
                _context.StoreReceiptDetails.RemoveRange(removedDetails);

            await _context.SaveChangesAsync();

            // The refresh runs after SaveChangesAsync and covers the items of the waybill before
            // and after this edit, so a removed item's stock comes back too.
            var affectedKalaIds = string.Join(",", existingDetails.Select(d => d.KalaID).Concat(request.Items.Select(i => (int?)i.Id)).Distinct());
            // In the example above, the old item ids 5, 5, 7 and the requested 5, 5, 9 reduce to
            // "5,7,9", passed as "(5,7,9)".
            _context.ExecuteSql("dbo.[_Update_SupplyKala] @Where = {0}", $"({affectedKalaIds})");

            await transaction.CommitAsync();

            return OperationResult<WaybillUpdateResultDto>.Success(
                new WaybillUpdateResultDto { StoreReceiptId = request.Id },
                "حواله با موفقیت بروزرسانی شد", 200);
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Apart from the permission check, the id is not validated; a missing receipt, another user's
    /// receipt, or one of another type all give 404. The details and the header are removed in one
    /// save, the procedure then runs over the item ids those details held, and the transaction
    /// commits.
    /// </summary>
    public async Task<OperationResult<object>> DeleteAsync(int id, int currentUserId)
    {
        if (!await _permissionCheckService.HasDeletePermissionAsync(PERMISSION_KEY, currentUserId))
            return OperationResult<object>.Fail(403, "شما اجازه‌ی حذف حواله را ندارید.");

        await using var transaction = await _context.Database.BeginTransactionAsync();

        try
        {
            var receipt = await _context.StoreReceipts
                .FirstOrDefaultAsync(r => r.ID == id
                                        && r.Type == STORE_RECEIPT_TYPE_WAYBILL
                                        && r.CreatedUser == currentUserId);

            if (receipt is null)
            {
                await transaction.RollbackAsync();
                return OperationResult<object>.Fail(404, "حواله پیدا نشد یا دسترسی ندارید.");
            }

            var details = await _context.StoreReceiptDetails
                .Where(d => d.StoreReceiptID == id)
                .ToListAsync();

            // The ids are taken from the details loaded before removal; details for items 4, 4 and
            // 8 give "4,8", passed as "(4,8)".
            var affectedKalaIds = string.Join(",", details.Select(d => d.KalaID).Distinct().ToList());

            // Details and header go into the same SaveChangesAsync, so both deletions are written
            // or fail together.
            _context.StoreReceiptDetails.RemoveRange(details);
            _context.StoreReceipts.Remove(receipt);
            await _context.SaveChangesAsync();
            _context.ExecuteSql("dbo.[_Update_SupplyKala] @Where = {0}", $"({affectedKalaIds})");
            await transaction.CommitAsync();

            return OperationResult<object>.Success(null, "حواله با موفقیت حذف شد.", 200);
        }
        catch (DbUpdateException ex)
        {
            // Only a DbUpdateException becomes a 500 result, carrying the inner exception's
            // message when there is one; other exception types are not caught here and leave the
            // method.
            await transaction.RollbackAsync();
            return OperationResult<object>.Fail(500, $"حذف حواله با خطا مواجه شد: {ex.InnerException?.Message ?? ex.Message}");
        }
    }
}
