/*
 * Thin HTTP controllers over the inventory, ledger, receipt-voucher, waybill, order-list,
 * invoice-page and product-profile services. Each action maps its route and query values onto a
 * single service call and returns the result. Where a call depends on the user, the id comes from
 * CurrentUserId on ApiControllerBase and never from the request. Lookups that can yield null
 * answer 404 through an `is { }` pattern. Submits, edits and deletes hand the service's result to
 * the base class's Answer, except the order delete, which uses the status code the service
 * reports.
 */
using Application.Common.Models;
using Application.Common.Services.InvoicePageManager;
using Application.Common.Services.KalaInventoryManager;
using Application.Common.Services.LedgerManager;
using Application.Common.Services.OrdersListPageManager;
using Application.Common.Services.ProductProfileManager;
using Application.Common.Services.ReceiptVoucherManager;
using Application.Common.Services.WaybillManager;
using Microsoft.AspNetCore.Mvc;

namespace Valbero.WINTAP.Web.Controllers;

public class KalaInventoryController(IKalaInventoryService service) : ApiControllerBase
{
    [HttpGet("categories")]
    public Task<List<KalaInventoryCategoryDto>> Categories() => service.GetCategoriesAsync();

    /// <summary>
    /// groupKalaId is optional on the query string; when it is absent the service receives null.
    /// </summary>
    [HttpGet]
    public Task<List<KalaInventoryItemDto>> Inventory(int? groupKalaId) => service.GetKalaInventoryAsync(groupKalaId);
}

public class LedgerController(ILedgerService service) : ApiControllerBase
{
    [HttpGet("financial-years")]
    public Task<List<FinancialYearItemDto>> FinancialYears() => service.GetFinancialYearsAsync();

    /// <summary>
    /// The caller's id goes to the service, so the same route can return different account lists to
    /// different users.
    /// </summary>
    [HttpGet("accounts")]
    public Task<List<AccountListItemDto>> Accounts() => service.GetAccountsAsync(CurrentUserId);

    /// <summary>
    /// A non-numeric accountId does not match the :int constraint, so this action never runs for
    /// it. A null from the service becomes 404; any other value becomes 200 with the account as the
    /// body.
    /// </summary>
    [HttpGet("accounts/{accountId:int}")]
    public async Task<IActionResult> Account(int accountId) =>
        await service.GetAccountAsync(accountId) is { } account ? Ok(account) : NotFound();

    /// <summary>
    /// The dates arrive as raw strings and are passed on unparsed, so any checking of their format
    /// happens in the service, not here.
    /// </summary>
    [HttpGet("detail")]
    public Task<LedgerDetailResultDto> Detail(int accountId, int? financialYearId, string? dateFrom, string? dateTo) =>
        service.GetLedgerDetailAsync(accountId, financialYearId, dateFrom, dateTo);
}

public class ReceiptVoucherController(IReceiptVoucherService service) : ApiControllerBase
{
    [HttpGet("accounts")]
    public Task<List<AccountListItemDto>> Accounts() => service.GetAccountsAsync(CurrentUserId);

    [HttpGet("bank-accounts")]
    public Task<List<BankAccountListItemDto>> BankAccounts() => service.GetBankAccountsAsync();

    [HttpGet("bank-names")]
    public Task<List<BankNameListItemDto>> BankNames() => service.GetBankNamesAsync();

    [HttpGet("next-number")]
    public Task<int> NextNumber() => service.GetNextReceiptNumberAsync();

    [HttpGet("default-accounts-status")]
    public Task<DefaultAccountsStatusDto> DefaultAccountsStatus() => service.GetDefaultAccountsStatusAsync(CurrentUserId);

    /// <summary>
    /// The service gets the request together with the caller's id, and Answer on the base class
    /// turns its result into the reply.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Submit(SubmitReceiptVoucherRequest request) => Answer(await service.SubmitAsync(request, CurrentUserId));
}

public class WaybillController(IWaybillService service) : ApiControllerBase
{
    [HttpPost]
    public async Task<IActionResult> Submit(SubmitWaybillRequest request) => Answer(await service.SubmitAsync(request, CurrentUserId));

    /// <summary>
    /// The read also passes the caller's id, so the service can limit a waybill to the user asking
    /// for it.
    /// </summary>
    [HttpGet("{id:int}")]
    public async Task<IActionResult> Get(int id) => Answer(await service.GetByIdAsync(id, CurrentUserId));

    [HttpPut]
    public async Task<IActionResult> Update(UpdateWaybillRequest request) => Answer(await service.UpdateAsync(request, CurrentUserId));

    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id) => Answer(await service.DeleteAsync(id, CurrentUserId));
}

public class OrdersListPageController(IOrdersListPageService service) : ApiControllerBase
{
    /// <summary>
    /// docType has no route constraint; the service alone decides which values it accepts.
    /// </summary>
    [HttpGet("{docType}")]
    public Task<List<OrderListItemDto>> Orders(string docType) => service.GetOrdersAsync(docType, CurrentUserId);

    [HttpDelete("{docType}/{id:int}")]
    public async Task<IActionResult> Delete(string docType, int id)
    {
        var result = await service.DeleteOrderAsync(docType, id, CurrentUserId);
        // The result's own StatusCode becomes the HTTP status, and the whole result is the body,
        // so the client gets the outcome and its details together.
        return StatusCode(result.StatusCode, result);
    }
}

public class InvoicePageController(IInvoicePageService service) : ApiControllerBase
{
    [HttpGet("categories")]
    public Task<List<CategoryListItemDto>> Categories() => service.GetCategoriesAsync();

    /// <summary>
    /// Unlike Categories, Products also sends the caller's id.
    /// </summary>
    [HttpGet("products")]
    public Task<List<ProductListItemDto>> Products(int? groupKalaId) => service.GetProductsAsync(groupKalaId, CurrentUserId);
}

public class ProductProfileController(IProductProfileService service) : ApiControllerBase
{
    /// <summary>
    /// Same null-to-404 rule as Ledger's Account.
    /// </summary>
    [HttpGet("{id:int}")]
    public async Task<IActionResult> Product(int id) => await service.GetProductAsync(id) is { } product ? Ok(product) : NotFound();
}
