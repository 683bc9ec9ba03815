/*
 * Drives the ledger and receipt voucher endpoints over HTTP against rows inserted straight into
 * the database through the shared fixture. Each test signs in a fresh user and seeds accounts,
 * financial years and documents with the helpers. It then reads results back through the ledger
 * detail endpoint, so the receipt test checks its posting by the per-account debit and credit
 * totals it finds there. Settings rows tied to the user choose the default cash, cheque and
 * discount accounts, and a user without them is refused.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Application.Common.Models;

namespace Valbero.WINTAP.Tests;

/// <summary>
/// The ledger detail and the receipt voucher, which posts a document the ledger then shows.
/// </summary>
public class AccountingApiTests(ApiFixture api) : IClassFixture<ApiFixture>
{
    /// <summary>
    /// Each call gets a new eight-character code cut from a fresh Guid, so accounts made by
    /// different tests on the fixture's shared database never share a code. The family name is
    /// always the same, and the ledger test expects it after the account name, joined by a space.
    /// </summary>
    private Task<int> AccountAsync(string name) =>
        api.InsertAsync("Account_Hesab", new { Code = Guid.NewGuid().ToString("N")[..8], Nam = name, Nam_Khanivadegi = "آزمون" });

    private async Task<int> DocumentAsync(string date, params (int Account, decimal Price, bool Credit)[] rows)
    {
        // Makes one document with fixed numbers and one detail row per tuple. Credit becomes
        // SignBestan, so true posts to the credit side and false to the debit side. With no tuples
        // the document has no rows.
        var document = await api.InsertAsync("AccDocuments", new { RNumber = 1, RNumberFinal = 1, RDate = date, DocumentType = 1, Version = 1, CreatedUser = 0 });
        foreach (var (account, price, credit) in rows)
            await api.InsertAsync("AccDocumentDetails", new { AccDocumentID = document, HesabID = account, Price = price, SignBestan = credit, Description = "ردیف" });
        return document;
    }

    /// <summary>
    /// The DTOs carry these amounts as object, so System.Text.Json hands them over as JsonElement,
    /// which is unboxed and read as decimal here.
    /// </summary>
    private static decimal Number(object? value) => ((JsonElement)value!).GetDecimal();

    [Fact]
    public async Task LedgerDetail_GivesPreviousBalanceThenTheRowsOfTheRange()
    {
        var user = await api.SignInNewUserAsync();
        var account = await AccountAsync("حساب دفتر");
        var year = await api.InsertAsync("FinancialYear", new { TitleDate = "1405", State = 1 });
        await DocumentAsync("1405/01/10", (account, 100m, false));
        await DocumentAsync("1405/02/10", (account, 30m, true));

        var ledger = await user.Client.GetFromJsonAsync<LedgerDetailResultDto>(
            $"/api/Ledger/detail?accountId={account}&dateFrom=1405/02/01&dateTo=1405/02/31");

        // The debit of 100 on 1405/01/10 falls before the range, so it becomes the previous
        // balance. The credit of 30 on 1405/02/10 is the only row in range and leaves a running
        // balance of 100 - 30 = 70. Without dates, both rows come back.
        Assert.Equal(100m, Number(ledger!.PreviousBalance));
        var row = Assert.Single(ledger.Data);
        Assert.Equal((0m, 30m, 70m), (Number(row.Debit), Number(row.Credit), Number(row.Balance)));
        Assert.Equal(2, (await user.Client.GetFromJsonAsync<LedgerDetailResultDto>($"/api/Ledger/detail?accountId={account}"))!.Data.Count);
        Assert.Equal("حساب دفتر آزمون", (await user.Client.GetFromJsonAsync<AccountItemDto>($"/api/Ledger/accounts/{account}"))!.FullName);
        Assert.Contains(await user.Client.GetFromJsonAsync<List<AccountListItemDto>>("/api/Ledger/accounts"), a => a.Id == account && a.AccountName == "حساب دفتر آزمون");
        Assert.Contains(await user.Client.GetFromJsonAsync<List<FinancialYearItemDto>>("/api/Ledger/financial-years"), y => y.Id == year);
    }

    [Fact]
    public async Task ReceiptVoucher_ListsThenSavesCashChequeTerminalAndDiscountAsOneBalancedDocument()
    {
        var user = await api.SignInNewUserAsync();
        await api.InsertAsync("FinancialYear", new { TitleDate = "1405", StartDate = "1405/01/01", EndDate = "1405/12/29", State = 1 });
        await DocumentAsync("1405/01/01");
        var payer = await AccountAsync("پرداخت‌کننده");
        var (cash, cheques, discount, bank, control) = (await AccountAsync("صندوق"), await AccountAsync("اسناد"),
            await AccountAsync("تخفیف"), await AccountAsync("بانک"), await AccountAsync("کنترل"));
        foreach (var (key, id) in new[] { ("THesabGhabzDaryaftSandogh", cash), ("THesabGhabzDaryaftDaftarCheck", cheques), ("THesabTakhfifGhabz", discount) })
            await api.InsertAsync("SettingList", new { KSetProperties = key, UserID = user.UserId, ListId = (long)id });
        // MIN over no rows gives NULL, which is not an int, so a Bank category is inserted only
        // when none exists yet.
        var bankCategory = await api.ExecuteAsync("SELECT MIN(ID) FROM CodingCategory WHERE LatinName = 'Bank'") is int category
            ? category : await api.InsertAsync("CodingCategory", new { LatinName = "Bank" });
        var bankName = await api.InsertAsync("Coding", new { CategoryID = bankCategory, Title = "بانک آزمون", IsDeleted = false });
        // ControlNaghdinegiID is the account that comes back as LiquidityControlId and later takes
        // the POS amounts.
        await api.InsertAsync("HesabBank", new { HesabID = bank, BankID = bankName, ShomareJari = "123", ControlNaghdinegiID = control, Pos = 1, IsNotShow = false }, key: null);

        Assert.Contains(await user.Client.GetFromJsonAsync<List<AccountListItemDto>>("/api/ReceiptVoucher/accounts"), a => a.Id == payer);
        var bankAccount = (await user.Client.GetFromJsonAsync<List<BankAccountListItemDto>>("/api/ReceiptVoucher/bank-accounts"))!.Single(b => b.Id == bank);
        Assert.Equal(control, bankAccount.LiquidityControlId);
        Assert.Contains(await user.Client.GetFromJsonAsync<List<BankNameListItemDto>>("/api/ReceiptVoucher/bank-names"), b => b.Id == bankName);
        Assert.True((await user.Client.GetFromJsonAsync<DefaultAccountsStatusDto>("/api/ReceiptVoucher/default-accounts-status"))!.HasTakhfif);
        var number = await user.Client.GetFromJsonAsync<int>("/api/ReceiptVoucher/next-number");

        var response = await user.Client.PostAsJsonAsync("/api/ReceiptVoucher", new SubmitReceiptVoucherRequest
        {
            PayerAccountId = payer, ReceiptDate = "1405/03/01", ReceiptTime = "10:30", CashAmount = 500, DiscountAmount = 100, Description = "آزمون",
            CheckRows = [new ReceiptVoucherCheckRow { CheckNumber = "111", CheckDate = "1405/04/01", BankId = bankName, Amount = 300 }],
            PosRows = [new ReceiptVoucherPosRow { BankAccountId = bank, Amount = 150, TrackingNumber = "T1", LiquidityControlId = bankAccount.LiquidityControlId },
                       new ReceiptVoucherPosRow { BankAccountId = bank, Amount = 50, TrackingNumber = "T2", LiquidityControlId = bankAccount.LiquidityControlId }]
        });

        var saved = await response.Content.ReadFromJsonAsync<OperationResult<ReceiptVoucherSubmitResultDto>>();
        Assert.True(response.IsSuccessStatusCode, saved!.Message);
        // The number handed out by next-number is the one the saved receipt gets, and saving moves
        // it on by one.
        Assert.Equal(number.ToString(), saved.Data.ReceiptNumber);
        Assert.Equal(number + 1, await user.Client.GetFromJsonAsync<int>("/api/ReceiptVoucher/next-number"));
        // Debits are cash 500, cheque 300, and the two POS amounts 150 + 50 = 200, which go to the
        // bank account's liquidity control account rather than the bank account itself. Credits
        // are the discount of 100 and the payer's 1000 - 100 = 900, so both sides total 1000.
        foreach (var (account, debit, credit) in new[] { (payer, 0m, 900m), (cash, 500m, 0m), (cheques, 300m, 0m), (control, 200m, 0m), (discount, 0m, 100m) })
        {
            var rows = (await user.Client.GetFromJsonAsync<LedgerDetailResultDto>($"/api/Ledger/detail?accountId={account}"))!.Data;
            Assert.Equal((debit, credit), (rows.Sum(r => Number(r.Debit)), rows.Sum(r => Number(r.Credit))));
        }

        // A number typed in Persian digits is kept.
        var persianNumber = string.Concat((number + 100).ToString().Select(c => (char)('۰' + c - '0')));
        // The receipt number sent in Persian digits must come back in ASCII digits, equal to
        // (number + 100).ToString().
        response = await user.Client.PostAsJsonAsync("/api/ReceiptVoucher",
            new SubmitReceiptVoucherRequest { PayerAccountId = payer, ReceiptDate = "1405/03/02", CashAmount = 10, ReceiptNumber = persianNumber });
        Assert.Equal((number + 100).ToString(), (await response.Content.ReadFromJsonAsync<OperationResult<ReceiptVoucherSubmitResultDto>>())!.Data.ReceiptNumber);
    }

    [Fact]
    public async Task ReceiptVoucher_RefusesCashWithoutTheDefaultCashAccount()
    {
        var user = await api.SignInNewUserAsync();
        await api.InsertAsync("FinancialYear", new { TitleDate = "1405", StartDate = "1405/01/01", EndDate = "1405/12/29", State = 1 });

        var response = await user.Client.PostAsJsonAsync("/api/ReceiptVoucher",
            new SubmitReceiptVoucherRequest { PayerAccountId = await AccountAsync("بی‌صندوق"), ReceiptDate = "1405/03/01", CashAmount = 10 });

        // A user signed in here has no THesabGhabzDaryaftSandogh setting. A receipt with cash is
        // therefore refused with 400, and the status endpoint reports HasSandogh false.
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("صندوق", (await response.Content.ReadFromJsonAsync<OperationResult<object>>())!.Message);
        Assert.False((await user.Client.GetFromJsonAsync<DefaultAccountsStatusDto>("/api/ReceiptVoucher/default-accounts-status"))!.HasSandogh);
    }
}
