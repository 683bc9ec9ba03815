/*
 * Records receipt vouchers and supplies the lookup data their entry form needs. The read methods
 * return account, bank-account and bank-name lists, the next free voucher number, and whether the
 * three default counter-accounts are configured; each logs and rethrows any failure. SubmitAsync
 * validates a request and picks a voucher number. Inside one database transaction it then saves
 * the voucher, its cheque and POS rows, and an accounting document with one row per amount, each
 * row linked back to the voucher. It commits only after two stored-procedure checks pass. Default
 * counter-accounts come from GetDefaultSettingListIdAsync, which prefers a per-user setting over a
 * global one.
 */
using System.Text;
using Application.Common.Helpers;
using Application.Common.Models;
using Application.Common.Services.IdentityManager;
using Application.Common.Services.InvoiceDocumentManager;
using Application.Common.Services.LedgerManager;
using Application.Common.Services.ReceiptVoucherManager;
using Domain.Entities;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Application.Features.ReceiptVoucherManager;

/// <summary>
/// سرویس مدیریت عملیات مربوط به قبض دریافت
/// </summary>
public class ReceiptVoucherService : IReceiptVoucherService
{
  /// <summary>
  /// Voucher type written to every voucher saved here. The accounting descriptions and debit/credit
  /// flags branch on it, so with this value only the receipt branches ever run.
  /// </summary>
  private const int GHABZ_TYPE_RECEIPT = 1;
  /// <summary>
  /// Subsystem id stamped on the voucher and copied to the accounting document and to each of its
  /// rows.
  /// </summary>
  private const int SUBSYSTEM_ID = 1032;

  /// <summary>
  /// Used for reads, writes, raw stored-procedure calls and the transaction in SubmitAsync, so all
  /// of them share one connection and one change tracker.
  /// </summary>
  private readonly QueryContext _context;
  private readonly IUserGroupResolverService _userGroupResolverService;
  private readonly ISettingListResolverService _settingListResolverService;
  private readonly ILedgerService _ledgerService;
  private readonly ILogger<ReceiptVoucherService> _logger;

  public ReceiptVoucherService(
    QueryContext context,
    IUserGroupResolverService userGroupResolverService,
    ISettingListResolverService settingListResolverService,
    ILedgerService ledgerService,
    ILogger<ReceiptVoucherService> logger)
  {
    _context = context;
    _userGroupResolverService = userGroupResolverService;
    _ledgerService = ledgerService;
    _settingListResolverService = settingListResolverService;
    _logger = logger;
  }

  /// <summary>
  /// Returns the accounts visible to the user's group by running a stored procedure with empty name
  /// and code filters. A user with no resolved group gets an empty list without the accounts query
  /// running. Null code and name columns become empty strings.
  /// </summary>
  public async Task<List<AccountListItemDto>> GetAccountsAsync(int currentUserId)
  {
    try
    {
      var userGroupId = await _userGroupResolverService.GetUserGroupIdAsync(currentUserId);
      if (userGroupId == null)
        return [];

      // The procedure result is materialised first and mapped in memory, because an EXEC call
      // cannot be composed with a further server-side projection.
      return (await _context.HesabViews
              .FromSqlInterpolated(@$"
                    EXEC dbo._Select_HesabView
                        @UserGroup = {userGroupId.Value},
                        @Name = {""},
                        @Code = {""},
                        @IsVisible = {true},
                        @TypeID = {-1}")
              .AsNoTracking()
              .ToListAsync())
          .Select(r => new AccountListItemDto
          {
            Id = r.ID,
            AccountCode = r.Code ?? "",
            AccountName = r.FullName ?? "",
            GeneralAccount = r.HesabKolTitle ?? "",
            SubAccount = r.HesabKolFatherTitle ?? ""
          })
          .ToList();
    }
    catch (SqlException ex)
    {
      // Both handlers log and rethrow, so callers still see the original exception; the SQL branch
      // only gives the log a different message. The same pattern repeats in the other read
      // methods.
      _logger.LogError(ex, "خطای SQL در دریافت لیست حساب‌ها. UserId: {UserId}", currentUserId);
      throw;
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "خطا در دریافت لیست حساب‌ها. UserId: {UserId}", currentUserId);
      throw;
    }
  }

  /// <summary>
  /// Lists bank accounts whose IsNotShow flag is false or null and whose Pos column equals 1,
  /// sorted by bank name and then account number. The liquidity-control fields are the ones a POS
  /// row must carry into SubmitAsync.
  /// </summary>
  public async Task<List<BankAccountListItemDto>> GetBankAccountsAsync()
  {
    try
    {
      return await _context.HesabBankShakhsiView
          .Where(x => x.IsNotShow != true && x.Pos == 1)
          .OrderBy(x => x.TBank).ThenBy(x => x.ShomareJari)
          .Select(x => new BankAccountListItemDto
          {
            Id = x.ID,
            BankId = x.BankID,
            BankName = x.TBank ?? "",
            CodeShobe = x.CodeShobe ?? "",
            BranchTitle = x.TiltleShobah ?? "",
            AccountNumber = x.ShomareJari ?? "",
            AccountTitle = x.HesabName ?? "",
            LiquidityControlId = x.ControlNaghdinegiId,
            LiquidityControlCode = x.ControlNaghdinegiCode ?? "",
            LiquidityControl = x.ControlNaghdinegi ?? "",
            ShabaNumber = x.ShabaNumber ?? "",
            CartNumber = x.CartNumber ?? ""
          })
          .AsNoTracking()
          .ToListAsync();
    }
    catch (SqlException ex)
    {
      _logger.LogError(ex, "خطای SQL در دریافت لیست حساب‌های بانکی");
      throw;
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "خطا در دریافت لیست حساب‌های بانکی");
      throw;
    }
  }

  /// <summary>
  /// Finds the coding category whose LatinName is "Bank" and returns its entries not flagged
  /// deleted, highest ID first. A null flag counts as not deleted. If no such category exists, the
  /// result is an empty list rather than an error.
  /// </summary>
  public async Task<List<BankNameListItemDto>> GetBankNamesAsync()
  {
    try
    {
      var bankCategory = await _context.CodingCategory
          .Where(x => x.LatinName == "Bank")
          .Select(x => new { x.ID })
          .FirstOrDefaultAsync();
      if (bankCategory is null)
        return [];

      return await _context.Coding
          .Where(x => x.IsDeleted != true && x.CategoryID == bankCategory.ID)
          .OrderByDescending(x => x.ID)
          .Select(x => new BankNameListItemDto
          {
            Id = x.ID,
            Title = x.Title ?? ""
          })
          .AsNoTracking()
          .ToListAsync();
    }
    catch (SqlException ex)
    {
      _logger.LogError(ex, "خطای SQL در دریافت لیست بانک‌ها (کدینگ دفترچک چک)");
      throw;
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "خطا در دریافت لیست بانک‌ها (کدینگ دفترچک چک)");
      throw;
    }
  }

  /// <summary>
  /// Computes one more than the largest voucher number that parses as an integer, across every
  /// voucher row regardless of type or financial year. Non-numeric numbers are skipped, so stored
  /// values "12", "A7" and "9" give 13, and an empty table gives 1.
  /// </summary>
  public async Task<int> GetNextReceiptNumberAsync()
  {
    try
    {
      // Numbers are stored as text, so the maximum is taken in memory after loading every value; a
      // SQL MAX would compare them as strings.
      var receiptNumbers = await _context.Set<Ghabz>()
          .Select(g => g.GhabzNumber)
          .AsNoTracking()
          .ToListAsync();

      var maxNumeric = 0;
      foreach (var num in receiptNumbers)
      {
        if (int.TryParse(num, out var val) && val > maxNumeric)
          maxNumeric = val;
      }

      return maxNumeric + 1;
    }
    catch (SqlException ex)
    {
      _logger.LogError(ex, "خطای SQL در محاسبه شماره قبض دریافت بعدی");
      throw;
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "خطا در محاسبه شماره قبض دریافت بعدی");
      throw;
    }
  }

  /// <summary>
  /// Reports which default counter-accounts resolve for this user, using the same three setting
  /// keys SubmitAsync checks. A form can therefore know in advance whether cash, cheque or discount
  /// amounts will be accepted.
  /// </summary>
  public async Task<DefaultAccountsStatusDto> GetDefaultAccountsStatusAsync(int currentUserId)
  {
    try
    {
      var sandoghId = await GetDefaultSettingListIdAsync("THesabGhabzDaryaftSandogh", currentUserId);
      var daftarCheckId = await GetDefaultSettingListIdAsync("THesabGhabzDaryaftDaftarCheck", currentUserId);
      var takhfifId = await GetDefaultSettingListIdAsync("THesabTakhfifGhabz", currentUserId);

      return new DefaultAccountsStatusDto
      {
        HasSandogh = sandoghId.HasValue,
        HasDaftarCheck = daftarCheckId.HasValue,
        HasTakhfif = takhfifId.HasValue
      };
    }
    catch (SqlException ex)
    {
      _logger.LogError(ex,
          "خطای SQL در دریافت وضعیت طرف‌حساب‌های پیش‌فرض. UserId: {UserId}", currentUserId);
      throw;
    }
    catch (Exception ex)
    {
      _logger.LogError(ex,
          "خطا در دریافت وضعیت طرف‌حساب‌های پیش‌فرض. UserId: {UserId}", currentUserId);
      throw;
    }
  }

  /// <summary>
  /// Runs in three stages. Input checks return 400 without opening a transaction; then the voucher
  /// number is chosen; then one transaction writes the voucher and its accounting document.
  /// Validation failures and errors inside the guarded blocks come back as an OperationResult with
  /// a status code, and each early return inside the transaction rolls it back first.
  /// </summary>
  public async Task<OperationResult<ReceiptVoucherSubmitResultDto>> SubmitAsync(
      SubmitReceiptVoucherRequest request, int currentUserId)
  {

    // ۱) Validation اولیه
    if (request is null)
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "بدنه درخواست خالی است");
    if (request.PayerAccountId <= 0)
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "پرداخت‌کننده الزامی است");
    if (string.IsNullOrWhiteSpace(request.ReceiptDate))
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "تاریخ صدور الزامی است");
    if (request.CashAmount < 0 || request.DiscountAmount < 0)
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "مبلغ نمی‌تواند منفی باشد");
    // Null row lists are allowed and mean no rows; only rows that are present are checked.
    if (request.CheckRows is not null && request.CheckRows.Any(r => r.Amount <= 0))
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "مبلغ ردیف چک باید بزرگ‌تر از صفر باشد");
    if (request.PosRows is not null && request.PosRows.Any(r => r.Amount <= 0))
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "مبلغ ردیف پایانه فروشگاهی باید بزرگ‌تر از صفر باشد");
    // Each POS row needs a positive liquidity-control account, because that account becomes the
    // account of the row's accounting line further down.
    if (request.PosRows is not null && request.PosRows.Any(r => !r.LiquidityControlId.HasValue || r.LiquidityControlId.Value <= 0))
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400,
          "برای یک یا چند ردیف پایانه فروشگاهی، حساب کنترل نقدینگی مشخص نیست. لطفا حساب بانکی را دوباره انتخاب کنید.");

    // The payer's total is cash plus all cheque and POS amounts minus the discount. For cash
    // 1,000, cheques 500, POS 300 and discount 200 it is 1,600. The total must still be positive
    // even though each part passed its own check.
    var totalAmount = request.CashAmount
          + (request.CheckRows?.Sum(r => r.Amount) ?? 0m)
          + (request.PosRows?.Sum(r => r.Amount) ?? 0m)
          - request.DiscountAmount;

    if (totalAmount <= 0)
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "جمع مبلغ باید بزرگ‌تر از صفر باشد");

    // ۱.۵) تعیین شماره قبض
    int receiptNumber;
    try
    {
      // A caller-supplied number, in English or Persian digits, is used only if it parses as a
      // positive integer. Anything else, including non-numeric text, falls back to the next free
      // number, so a bad value never fails the request.
      if (ParseNullableInt(request.ReceiptNumber) is { } userProvided && userProvided > 0)
      {
        receiptNumber = userProvided;
      }
      else
      {
        receiptNumber = await GetNextReceiptNumberAsync();
      }
    }
    catch (Exception ex)
    {
      // Reached only when GetNextReceiptNumberAsync logs and rethrows. The failure becomes a 500
      // result before any transaction is opened.
      _logger.LogError(ex, "خطا در محاسبه شماره قبض هنگام ثبت. UserId: {UserId}", currentUserId);
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(500,
          $"خطا در محاسبه شماره قبض دریافت: {ex.Message}");
    }

    // ثبت همه چیز در یک تراکنش تا دیتابیس هرگز در حالت ناقص نماند.
    var now = DateTime.Now;
    // One timestamp feeds both Jalali strings, so the voucher, its cheque rows and the accounting
    // document share the same creation time.
    var gDateJalali = PersianDateHelper.ToJalaliDateString(now);
    var createTimeJalali = PersianDateHelper.ToJalaliDateTimeString(now);

    // Every SaveChangesAsync below runs inside this transaction. Generated IDs are available to
    // later steps, but nothing becomes permanent until the commit, and `await using` disposes the
    // transaction on every exit path.
    await using var transaction = await _context.Database.BeginTransactionAsync();
    try
    {
      // ۲) سال مالی مرتبط
      var finYear = await _settingListResolverService.GetLatestFinancialYearAsync();
      // A missing year, or one whose State is 0, stops the submission before anything is written.
      if (finYear is null)
      {
        await transaction.RollbackAsync();
        return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "هیچ سال مالی‌ای در سیستم تعریف نشده است.");
      }
      if (finYear.State == 0)
      {
        await transaction.RollbackAsync();
        return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, "سال مالی بسته می باشد.");
      }

      // ۳) حساب‌های پیش‌فرض (قطعاً باید تعریف شده باشند)
      int? sandoghId = null;
      // Each default counter-account is looked up only when its amount is present; otherwise its
      // voucher column stays null. An unconfigured account therefore blocks only requests that
      // would use it.
      if (request.CashAmount > 0)
      {
        sandoghId = await GetDefaultSettingListIdAsync("THesabGhabzDaryaftSandogh", currentUserId);
        if (sandoghId is null)
        {
          await transaction.RollbackAsync();
          return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400,
              "طرف‌حساب صندوق پیش‌فرض تعریف نشده است؛ چون مبلغ نقد وارد کرده‌اید، ابتدا این حساب را در تنظیمات سیستم مشخص کنید یا مبلغ نقد را حذف نمایید.");
        }
      }

      int? daftarCheckId = null;
      if (request.CheckRows is { Count: > 0 })
      {
        daftarCheckId = await GetDefaultSettingListIdAsync("THesabGhabzDaryaftDaftarCheck", currentUserId);
        if (daftarCheckId is null)
        {
          await transaction.RollbackAsync();
          return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400,
              "طرف‌حساب دفترچک پیش‌فرض تعریف نشده است؛ چون حداقل یک ردیف چک وارد کرده‌اید، ابتدا این حساب را در تنظیمات سیستم مشخص کنید یا ردیف‌های چک را حذف نمایید.");
        }
      }

      int? takhfifId = null;
      if (request.DiscountAmount > 0)
      {
        takhfifId = await GetDefaultSettingListIdAsync("THesabTakhfifGhabz", currentUserId);
        if (takhfifId is null)
        {
          await transaction.RollbackAsync();
          return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400,
              "طرف‌حساب تخفیف پیش‌فرض تعریف نشده است؛ چون مبلغ تخفیف وارد کرده‌اید، ابتدا این حساب را در تنظیمات سیستم مشخص کنید یا مبلغ تخفیف را حذف نمایید.");
        }
      }

      // ۴) ثبت قبض اصلی
      var ghabz = new Ghabz
      {
        GhabzNumber = receiptNumber.ToString(),
        GDate = request.ReceiptDate,
        GRoozDate = gDateJalali,
        GhabzType = GHABZ_TYPE_RECEIPT,
        HesabID = request.PayerAccountId,
        THesabSandoghID = sandoghId,
        THesabDaftarCheckID = daftarCheckId,
        Naghdi = request.CashAmount,
        RecieveType = 1,
        FinancialYearId = finYear.Id,
        PricesID = 0,
        Description = request.Description,
        CreatedUser = currentUserId,
        CreateTime = createTimeJalali,
        SubsystemID = SUBSYSTEM_ID,
        Takhfif = request.DiscountAmount,
        THesabTakhfif = takhfifId,
        RTime = request.ReceiptTime
      };
      _context.Ghabzs.Add(ghabz);
      // Saved on its own so that ghabz.ID is filled in before cheque rows, POS rows and link rows
      // reference it.
      await _context.SaveChangesAsync();

      // ۵) ثبت چک‌ها و تغییر وضعیت آن‌ها به «تحت وصول»
      if (request.CheckRows is not null)
      {
        foreach (var row in request.CheckRows)
        {
          var detail = new GhabzDetail
          {
            GhabzID = ghabz.ID,
            RCheque = (await _context.Set<GhabzDetail>()
                .Where(d => d.Row != null)
                .MaxAsync(d => (int?)d.Row)) + 1,
            ChequeNumber = row.CheckNumber,
            JariNumber = row.AccountNumber,
            ChaqueDate = row.CheckDate,
            BankID = row.BankId,
            CodeShobeh = row.BranchCode,
            NameShobeh = row.BranchName,
            ChequePrice = row.Amount,
            ChequeType = row.Type,
            Desc = row.Notes,
            CreatedUser = currentUserId,
            CreateTime = createTimeJalali,
            ChequeSayad = row.SayadNumber
          };
          _context.GhabzDetails.Add(detail);
          // The cheque detail is saved before its status row because ChequeStateGhabz takes the
          // detail's generated ID as its own ID, giving one status row per cheque.
          await _context.SaveChangesAsync();

          _context.ChequeStateGhabzs.Add(new ChequeStateGhabz
          {
            ChequeStatus = 1,
            ID = detail.ID
          });
          await _context.SaveChangesAsync();
        }
      }

      // ۶) ثبت پوز
      if (request.PosRows is not null)
      {
        foreach (var row in request.PosRows)
        {
          // POS rows need no generated IDs afterwards, so they are only queued here and written by
          // the single save that follows. With no POS rows, that save has nothing pending.
          _context.Poses.Add(new Pose
          {
            GhabzID = ghabz.ID,
            HesabID = row.BankAccountId,
            Price = row.Amount,
            ShomareRasid = row.TrackingNumber
          });
        }
      }
      await _context.SaveChangesAsync();

      // ۷) تولید سند حسابداری
      var doc = new AccDocument
      {
        State = "F",
        Description = ghabz.GhabzType == GHABZ_TYPE_RECEIPT
            ? $"قبض دریافت شماره {ghabz.GhabzNumber} {(!string.IsNullOrEmpty(ghabz.Description) ? $"({ghabz.Description})" : "")}".Trim()
            : $"قبض پرداخت شماره {ghabz.GhabzNumber} {(!string.IsNullOrEmpty(ghabz.Description) ? $"({ghabz.Description})" : "")}".Trim(),
        DocumentType = 1,
        Version = 1,
        CreatedTime = createTimeJalali,
        CreatedUser = currentUserId,
        FinancialYearId = finYear.Id
      };

      // Both document counters take the current maximum plus one; an empty table counts as 0.
      var rNumber = await _context.Set<AccDocument>().MaxAsync(d => (int?)d.RNumber) ?? 0;
      doc.RNumber = rNumber + 1;

      var rNumberFinal = await _context.Set<AccDocument>().MaxAsync(d => (int?)d.RNumberFinal) ?? 0;
      doc.RNumberFinal = rNumberFinal + 1;

      doc.RDate = request.ReceiptDate;
      doc.RTime = request.ReceiptTime;
      doc.SubSystemID = ghabz.SubsystemID;
      doc.PricesID = 0;
      _context.AccDocuments.Add(doc);
      // The document is saved before its rows so that doc.ID exists for their AccDocumentID.
      await _context.SaveChangesAsync();

      // ۷.۱) تراکنش اصلی: طرف حساب قبض (بستانکار دریافت / بدهکار پرداخت)
      var payer = await _ledgerService.GetAccountAsync(ghabz.HesabID!.Value);
      string? payerName = payer?.FullName;

      // This row carries the whole net total against the payer, and its SignBestan is true for a
      // receipt. The cash, cheque and POS rows get false and the discount row gets true. With the
      // example above, 1,600 + 200 on one side equals 1,000 + 500 + 300 on the other.
      var mainDetail = new AccDocumentDetail
      {
        AccDocumentID = doc.ID,
        HesabID = ghabz.HesabID,
        Description = doc.Description,
        Price = totalAmount,
        SubSystemId = ghabz.SubsystemID,
        SignBestan = ghabz.GhabzType == GHABZ_TYPE_RECEIPT // دریافت → طرف‌حساب بستانکار. پرداخت → بدهکار
      };
      _context.AccDocumentDetails.Add(mainDetail);
      await _context.SaveChangesAsync();

      // Each accounting row gets a link row tying it back to the voucher. The link needs the row's
      // generated ID, which is why every row is saved before its link.
      _context.AccDocumentFactorGhabzs.Add(new AccDocumentFactorGhabz
      {
        GhabzId = ghabz.ID,
        AccDocumentDetailId = mainDetail.ID
      });
      await _context.SaveChangesAsync();

      // ۷.۲) ثبت سطر صندوق
      if (ghabz.Naghdi > 0)
      {
        var cashDetail = new AccDocumentDetail
        {
          AccDocumentID = doc.ID,
          HesabID = ghabz.THesabSandoghID,
          Description = ghabz.GhabzType == GHABZ_TYPE_RECEIPT
                  ? $"قبض دریافت شماره {ghabz.GhabzNumber} از {payerName}".Trim()
                  : $"قبض پرداخت شماره {ghabz.GhabzNumber} به {payerName}".Trim(),
          Price = ghabz.Naghdi,
          SubSystemId = ghabz.SubsystemID,
          SignBestan = ghabz.GhabzType != GHABZ_TYPE_RECEIPT
        };
        _context.AccDocumentDetails.Add(cashDetail);
        await _context.SaveChangesAsync();

        _context.AccDocumentFactorGhabzs.Add(new AccDocumentFactorGhabz
        {
          GhabzId = ghabz.ID,
          AccDocumentDetailId = cashDetail.ID
        });
        await _context.SaveChangesAsync();
      }

      // ۷.۳) ثبت سطر تخفیف
      if (ghabz.Takhfif > 0)
      {
        var discountDetail = new AccDocumentDetail
        {
          AccDocumentID = doc.ID,
          HesabID = ghabz.THesabTakhfif,
          Description = ghabz.GhabzType == GHABZ_TYPE_RECEIPT
                  ? $"تخفیف قبض دریافت شماره {ghabz.GhabzNumber} {(!string.IsNullOrEmpty(ghabz.Description) ? $"({ghabz.Description})" : "")}".Trim()
                  : $"تخفیف قبض پرداخت شماره {ghabz.GhabzNumber} {(!string.IsNullOrEmpty(ghabz.Description) ? $"({ghabz.Description})" : "")}".Trim(),
          Price = ghabz.Takhfif,
          SubSystemId = ghabz.SubsystemID,
          SignBestan = ghabz.GhabzType == GHABZ_TYPE_RECEIPT
        };
        _context.AccDocumentDetails.Add(discountDetail);
        await _context.SaveChangesAsync();

        _context.AccDocumentFactorGhabzs.Add(new AccDocumentFactorGhabz
        {
          GhabzId = ghabz.ID,
          AccDocumentDetailId = discountDetail.ID
        });
        await _context.SaveChangesAsync();
      }

      // ۷.۴) ثبت سطرهای چک
      if (request.CheckRows is not null)
      {
        // One accounting row is written per cheque, each against the same default cheque account,
        // so cheque amounts stay separate instead of being merged.
        foreach (var check in request.CheckRows)
        {
          var detail = new AccDocumentDetail
          {
            AccDocumentID = doc.ID,
            HesabID = ghabz.THesabDaftarCheckID,
            Description = ghabz.GhabzType == GHABZ_TYPE_RECEIPT
                  ? $"چک شماره {check.CheckNumber} تاریخ {check.CheckDate} بانک {check.BankName} از حساب {payerName}"
                  : $"چک شماره {check.CheckNumber} تاریخ {check.CheckDate}  به حساب {payerName}",
            Price = check.Amount,
            SubSystemId = ghabz.SubsystemID,
            SignBestan = ghabz.GhabzType != GHABZ_TYPE_RECEIPT
          };
          _context.AccDocumentDetails.Add(detail);
          await _context.SaveChangesAsync();

          _context.AccDocumentFactorGhabzs.Add(new AccDocumentFactorGhabz
          {
            GhabzId = ghabz.ID,
            AccDocumentDetailId = detail.ID
          });
          await _context.SaveChangesAsync();
        }
      }

      // ۷.۵) ثبت سطرهای پوز
      if (request.PosRows is not null)
      {
        foreach (var pos in request.PosRows)
        {
          // Each POS line posts to the liquidity-control account carried on the request row, not
          // to BankAccountId. An empty-string tracking number adds no parentheses to the
          // description.
          var detail = new AccDocumentDetail
          {
            AccDocumentID = doc.ID,
            HesabID = pos.LiquidityControlId,
            Description = ghabz.GhabzType == GHABZ_TYPE_RECEIPT
                  ? $"دریافت از {payerName} {(pos.TrackingNumber != "" ? $"({pos.TrackingNumber})" : "")} توسط دستگاه پوز"
                  : $"پرداخت به {payerName} {(pos.TrackingNumber != "" ? $"({pos.TrackingNumber})" : "")} توسط دستگاه پوز",
            Price = pos.Amount,
            SubSystemId = ghabz.SubsystemID,
            SignBestan = ghabz.GhabzType != GHABZ_TYPE_RECEIPT
          };
          _context.AccDocumentDetails.Add(detail);
          await _context.SaveChangesAsync();

          _context.AccDocumentFactorGhabzs.Add(new AccDocumentFactorGhabz
          {
            GhabzId = ghabz.ID,
            AccDocumentDetailId = detail.ID
          });
          await _context.SaveChangesAsync();
        }
      }

      // ۸) بررسی یکپارچگی حسابداری
      if (_context.FromSql<Domain.Entities.Single.SingleEntity>(
              "dbo.[_CheckGhabzDocumentBYID] @GhabzId = {0}", ghabz.ID).AsEnumerable().Single().val > 0)
      {
        await transaction.RollbackAsync();
        return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400,
            "مشکلی در ورود اطلاعات وجود دارد لطفا اطلاعات را بررسی و دوباره اطلاعات را ذخیره کنید!");
      }

      // Any row this procedure returns for the new document blocks the submission and rolls it
      // back.
      if (_context.FromSql<Domain.Entities.Single.CheckHesabEntity>(
              "dbo.[_Select_CheckBedBes] @AccId = {0}", doc.ID).ToList().Count > 0)
      {
        await transaction.RollbackAsync();
        return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400,
            "محدوديتي براي حساب هاي استفاده شده وجود دارد، اجازه ادامه عمليات را نداريد!");
      }

      // Runs synchronously inside the same transaction, with the financial year and the request's
      // voucher date. Its effect is kept or discarded together with everything else.
      _context.ExecuteSql("dbo.[_Update_SetRNumberAzDate] @fan = {0},@date={1}", finYear.Id, ghabz.GDate);

      await transaction.CommitAsync();

      return OperationResult<ReceiptVoucherSubmitResultDto>.Success(
          new ReceiptVoucherSubmitResultDto
          {
            ReceiptNumber = receiptNumber.ToString(),
            GhabzId = ghabz.ID
          },
          "قبض دریافت با موفقیت ثبت شد");
    }
    catch (SqlException ex)
    {
      // SQL errors return 400 with the database message, and anything else returns 500.
      // receiptNumber is always assigned by this point, since a failure while choosing it returned
      // earlier.
      _logger.LogError(ex,
          "خطای SQL در ثبت قبض دریافت. UserId: {UserId}, ReceiptNumber: {ReceiptNumber}",
          currentUserId, receiptNumber);
      await transaction.RollbackAsync();
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(400, ex.Message);
    }
    catch (Exception ex)
    {
      _logger.LogError(ex,
          "خطای غیرمنتظره در ثبت قبض دریافت. UserId: {UserId}, ReceiptNumber: {ReceiptNumber}",
          currentUserId, receiptNumber);
      await transaction.RollbackAsync();
      return OperationResult<ReceiptVoucherSubmitResultDto>.Fail(500,
          $"خطای غیرمنتظره در ثبت قبض دریافت رخ داد: {ex.Message}");
    }
  }

  /// <summary>
  /// Resolves a default counter-account for a setting key. The lowest ListId the user has set for
  /// the key wins; otherwise the lowest ListId with no user; otherwise null. The long ListId is
  /// cast down to int.
  /// </summary>
  private async Task<int?> GetDefaultSettingListIdAsync(string kSetProperties, int userId)
  {
    try
    {
      var userValue = await _context.Set<Domain.Entities.Views.SettingListView>()
          .Where(s => s.KSetProperties == kSetProperties && s.UserID == userId)
          .OrderBy(s => s.ListId)
          .Select(s => (long?)s.ListId)
          .FirstOrDefaultAsync();

      if (userValue.HasValue)
        return (int)userValue.Value;

      var globalValue = await _context.Set<Domain.Entities.Views.SettingListView>()
          .Where(s => s.KSetProperties == kSetProperties && s.UserID == null)
          .OrderBy(s => s.ListId)
          .Select(s => (long?)s.ListId)
          .FirstOrDefaultAsync();

      return globalValue.HasValue ? (int)globalValue.Value : null;
    }
    catch (SqlException ex)
    {
      _logger.LogError(ex,
          "خطای SQL در دریافت شناسه طرف‌حساب پیش‌فرض. Key: {Key}, UserId: {UserId}",
          kSetProperties, userId);
      throw;
    }
    catch (Exception ex)
    {
      _logger.LogError(ex,
          "خطا در دریافت شناسه طرف‌حساب پیش‌فرض. Key: {Key}, UserId: {UserId}",
          kSetProperties, userId);
      throw;
    }
  }

  /// <summary>
  /// Maps Persian (۰–۹) and Arabic-Indic (٠–٩) digits to ASCII by their offset from each zero digit
  /// and copies every other character unchanged. So "۱۲۳" becomes "123", and the length never
  /// changes.
  /// </summary>
  private static string ToEnglishDigits(string value)
  {
    var sb = new StringBuilder(value.Length);
    foreach (var c in value)
    {
      if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
      else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
      else sb.Append(c);
    }
    return sb.ToString();
  }

  /// <summary>
  /// Returns null for null, empty or whitespace input, and for text that is still not an integer
  /// after digit conversion and trimming. "  ۴۲ " gives 42 and "12a" gives null. Zero and negatives
  /// parse, and SubmitAsync then ignores them.
  /// </summary>
  private static int? ParseNullableInt(string? value)
  {
    if (string.IsNullOrWhiteSpace(value)) return null;
    return int.TryParse(ToEnglishDigits(value).Trim(), out var result) ? result : null;
  }
}
