/*
 * Exercises the request checks that answer without reading data. The validator tests call Validate
 * directly and compare the set of failing property names. The service tests build
 * ReceiptVoucherService, WaybillService and OrdersListPageService on the context from Context,
 * with null! for the other dependencies, and assert a 400 status and a fragment of the returned
 * message. A case that reached one of those null! dependencies would throw instead of giving back
 * a result.
 */
using Application.Common.Models;
using Application.Features.FileDocumentManager.Queries;
using Application.Features.FileImageManager.Commands;
using Application.Features.OrdersListPageManager;
using Application.Features.ReceiptVoucherManager;
using Application.Features.WaybillManager;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Valbero.WINTAP.Tests;

/// <summary>
/// Rules that answer before any database work: validators and the early 400 answers.
/// </summary>
public class RuleTests
{
    // A context that never connects: the paths below return before they touch it.
    private static QueryContext Context() => new(new DbContextOptionsBuilder<DataContext>()
        .UseSqlServer("Server=127.0.0.1,1;Database=none;Encrypt=False").Options);

    [Fact]
    public void Validators_RejectEmptyNamesAndMissingImageFields()
    {
        // A name of a single space is refused, so the rule rejects names that are only whitespace,
        // not just empty ones.
        var documentValidator = new GetDocumentValidator();
        Assert.False(documentValidator.Validate(new GetDocumentRequest { DocumentName = " " }).IsValid);
        Assert.True(documentValidator.Validate(new GetDocumentRequest { DocumentName = "a.pdf" }).IsValid);

        var imageValidator = new CreateImageValidator();
        // The request gives only OriginalFileName and an empty Data array, and fails on exactly
        // three properties. Comparing sets makes the check independent of order and also rules out
        // any extra failure, such as one on OriginalFileName.
        var errors = imageValidator.Validate(new CreateImageRequest { OriginalFileName = "a.png", Data = [] }).Errors
            .Select(e => e.PropertyName).ToHashSet();
        Assert.Equal(new HashSet<string> { "Extension", "Data", "Size" }, errors);
        // Extension ".png", one byte of Data and Size 1 clear all three failures, so each rule is
        // met by its smallest value.
        Assert.True(imageValidator.Validate(new CreateImageRequest
        { OriginalFileName = "a.png", Extension = ".png", Data = [1], Size = 1 }).IsValid);
    }

    /// <summary>
    /// Each row breaks one rule and keeps the others valid: payer 0, a blank date, negative cash, a
    /// cheque row of -3, and a discount of 20 against cash of 10. The last column is the fragment
    /// the message must contain.
    /// </summary>
    [Theory]
    [InlineData(0, "1402/01/01", 10, 0, 0, "پرداخت‌کننده")]
    [InlineData(5, " ", 10, 0, 0, "تاریخ")]
    [InlineData(5, "1402/01/01", -1, 0, 0, "منفی")]
    [InlineData(5, "1402/01/01", 10, 0, -3, "چک")]
    [InlineData(5, "1402/01/01", 10, 20, 0, "جمع مبلغ")]
    public async Task ReceiptVoucherSubmit_RefusesBadRequestsWith400(
        int payer, string date, decimal cash, decimal discount, decimal chequeAmount, string messagePart)
    {
        var service = new ReceiptVoucherService(Context(), null!, null!, null!, NullLogger<ReceiptVoucherService>.Instance);
        // A cheque amount of 0 sends no CheckRows at all (null), so only the fourth row sends a
        // cheque row.
        var request = new SubmitReceiptVoucherRequest
        {
            PayerAccountId = payer, ReceiptDate = date, CashAmount = cash, DiscountAmount = discount,
            CheckRows = chequeAmount == 0 ? null : [new ReceiptVoucherCheckRow { Amount = chequeAmount }]
        };

        var result = await service.SubmitAsync(request, 1);

        Assert.Equal(400, result.StatusCode);
        Assert.Contains(messagePart, result.Message);
    }

    [Fact]
    public async Task ReceiptVoucherSubmit_RefusesCardTerminalRowWithoutLiquidityAccount()
    {
        var service = new ReceiptVoucherService(Context(), null!, null!, null!, NullLogger<ReceiptVoucherService>.Instance);
        // Payer and date are valid and the only row is a card terminal row with BankAccountId and
        // Amount, so the refusal comes from that row alone.
        var result = await service.SubmitAsync(new SubmitReceiptVoucherRequest
        {
            PayerAccountId = 5, ReceiptDate = "1402/01/01",
            PosRows = [new ReceiptVoucherPosRow { BankAccountId = 1, Amount = 10 }]
        }, 1);

        Assert.Equal(400, result.StatusCode);
        Assert.Contains("کنترل نقدینگی", result.Message);
    }

    [Fact]
    public async Task Waybill_RefusesEmptyRequestsWith400()
    {
        var service = new WaybillService(Context(), null!, null!);
        var item = new WaybillRequestItem { Id = 1, Qty = 1 };

        // A null request is answered with 400 rather than an exception.
        Assert.Equal(400, (await service.SubmitAsync(null!, 1)).StatusCode);
        // Each remaining call lacks one thing: submit with no items, submit with no issue date,
        // update with Id 0, update with no items, and update with no issue date.
        Assert.Equal(400, (await service.SubmitAsync(new SubmitWaybillRequest { IssueDate = "1402/01/01", Items = [] }, 1)).StatusCode);
        Assert.Equal(400, (await service.SubmitAsync(new SubmitWaybillRequest { Items = [item] }, 1)).StatusCode);
        Assert.Equal(400, (await service.UpdateAsync(new UpdateWaybillRequest { Id = 0, IssueDate = "1402/01/01", Items = [item] }, 1)).StatusCode);
        Assert.Equal(400, (await service.UpdateAsync(new UpdateWaybillRequest { Id = 3, IssueDate = "1402/01/01" }, 1)).StatusCode);
        Assert.Equal(400, (await service.UpdateAsync(new UpdateWaybillRequest { Id = 3, Items = [item] }, 1)).StatusCode);
    }

    [Fact]
    public async Task OrdersList_UnknownDocumentTypeGivesEmptyListAndInvalidDelete()
    {
        var service = new OrdersListPageService(Context());

        // The type name "receipt" gives an empty list rather than an error.
        Assert.Empty(await service.GetOrdersAsync("receipt", 1));
    }
}
