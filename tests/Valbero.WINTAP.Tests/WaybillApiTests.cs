/*
 * Drives waybills and the orders list through the HTTP API and checks each change against the
 * stock the inventory endpoint reports. SetUpAsync prepares the data: a permission row for the
 * user's group, a financial year, a customer, and a goods item with a store receipt of 10. It then
 * runs _Update_SupplyKala for that item. The main test submits, reads, lists, updates and deletes
 * one waybill and expects the stock to go 10, 7, 5 and back to 10. Two further tests check the
 * refusal for a user without permission and that proformas can be deleted only by their own user.
 */
using System.Net;
using System.Net.Http.Json;
using Application.Common.Models;

namespace Valbero.WINTAP.Tests;

/// <summary>
/// Waybills, which take goods out of the stock the inventory shows, and the orders list.
/// </summary>
public class WaybillApiTests(ApiFixture api) : IClassFixture<ApiFixture>
{
    /// <summary>
    /// A user whose group may add, edit and delete waybills, with a default store, a customer and a
    /// goods item with 10 in stock.
    /// </summary>
    private async Task<(ApiFixture.SignedIn User, int Customer, int Kala)> SetUpAsync()
    {
        var user = await api.SignInNewUserAsync();
        // The group is read back from Users because the permission row is keyed by group, not by
        // user.
        var group = Convert.ToInt32(await api.ExecuteAsync("SELECT UserGroupID FROM Users WHERE ID = @id", new Dictionary<string, object> { ["id"] = user.UserId }));
        await api.InsertAsync("UserGroupFormView", new { UserGroupID = group, LatinName = "frmStoreRecieptHavala", AddState = true, EditState = true, DeleteState = true }, key: null);
        await api.InsertAsync("FinancialYear", new { TitleDate = "1405", State = 1 });
        var customer = await api.InsertAsync("Account_Hesab", new { Code = "C1", Nam = "مشتری", Nam_Khanivadegi = "حواله" });
        var kala = await api.InsertAsync("_Kala", new { Num = Guid.NewGuid().ToString("N")[..8], Title = "کالای حواله" }, "Sel");
        var receipt = await api.InsertAsync("StoreReceipts", new { StoreIn = 1, Type = 1, CreatedUser = 0 });
        await api.InsertAsync("StoreReceiptDetails", new { StoreReceiptID = receipt, KalaID = kala, Value = 10m, CreatedUser = 0 });
        // The procedure is run with this item's id in @Where, after the receipt rows exist and
        // before any stock is read.
        await api.ExecuteAsync($"dbo.[_Update_SupplyKala] @Where = '({kala})'");
        return (user, customer, kala);
    }

    /// <summary>
    /// Reads the whole inventory and picks the item by id, and Single fails if the item is missing
    /// or appears twice.
    /// </summary>
    private async Task<decimal> StockAsync(ApiFixture.SignedIn user, int kala) =>
        (await user.Client.GetFromJsonAsync<List<KalaInventoryItemDto>>("/api/KalaInventory"))!.Single(i => i.Id == kala).Supply;

    [Fact]
    public async Task Waybill_SubmitGetUpdateDelete_MoveTheStock()
    {
        var (user, customer, kala) = await SetUpAsync();
        // The second item has no receipt, yet the submit is accepted with 2 of it. Once the update
        // drops its line, its supply reads 0.
        var other = await api.InsertAsync("_Kala", new { Num = Guid.NewGuid().ToString("N")[..8], Title = "کالای دیگر" }, "Sel");
        var request = new SubmitWaybillRequest
        {
            InvoiceNo = 42, IssueDate = "1405/03/01", IssueTime = "09:00", CustomerId = customer, Notes = "یادداشت",
            Items = [new WaybillRequestItem { Id = kala, Qty = 3 }, new WaybillRequestItem { Id = other, Qty = 2 }]
        };

        // Neither an own nor a shared default store: refused; then the store shared by all users is taken.
        Assert.Equal(HttpStatusCode.BadRequest, (await user.Client.PostAsJsonAsync("/api/Waybill", request)).StatusCode);
        // A SettingList row without UserID is the store shared by all users, here store 4.
        await api.InsertAsync("SettingList", new { KSetProperties = "StoreinFactorSell", ListId = 4L });
        var submit = await user.Client.PostAsJsonAsync("/api/Waybill", request);
        // The shared row is removed right after the submit so that it does not affect later tests
        // on the same database.
        await api.ExecuteAsync("DELETE FROM SettingList WHERE KSetProperties = 'StoreinFactorSell' AND UserID IS NULL");
        var id = (await submit.Content.ReadFromJsonAsync<OperationResult<WaybillSubmitResultDto>>())!.Data.StoreReceiptId;
        // StoreOut came from that shared setting: 4.
        Assert.Equal(4, await api.ExecuteAsync($"SELECT StoreOut FROM StoreReceipts WHERE ID = {id}"));
        // 10 in stock minus 3 on the waybill leaves 7.
        Assert.Equal(7m, await StockAsync(user, kala));

        var details = (await user.Client.GetFromJsonAsync<OperationResult<WaybillDetailsDto>>($"/api/Waybill/{id}"))!.Data;
        Assert.Equal(("42", "مشتری حواله", "یادداشت"), (details.Header.ReceiptNumber, details.Header.CustomerName, details.Header.Notes));
        Assert.Contains(details.Items, i => (i.KalaID, i.Qty) == (kala, 3m));
        // ItemsCount is the sum of quantities, 3 + 2 = 5, not the number of lines.
        Assert.Contains(await user.Client.GetFromJsonAsync<List<OrderListItemDto>>("/api/OrdersListPage/waybill"), o => o.Id == id && o.ItemsCount == 5);
        // A store row for this user alone is added before the update and is left in place for the
        // rest of the test.
        await api.InsertAsync("SettingList", new { KSetProperties = "StoreinFactorSell", UserID = user.UserId, ListId = 1L });

        var update = await user.Client.PutAsJsonAsync("/api/Waybill", new UpdateWaybillRequest
        {
            Id = id, IssueDate = "1405/03/02", CustomerId = customer, Items = [new WaybillRequestItem { Id = kala, Qty = 5 }]
        });
        Assert.Equal(HttpStatusCode.OK, update.StatusCode);
        // The update replaces all lines: 10 minus 5 leaves 5, and the other item's line is gone.
        Assert.Equal(5m, await StockAsync(user, kala));
        Assert.Equal(0m, await StockAsync(user, other));

        Assert.Equal(HttpStatusCode.OK, (await user.Client.DeleteAsync($"/api/Waybill/{id}")).StatusCode);
        // Deleting the waybill returns the stock to 10, and the waybill can no longer be found.
        Assert.Equal(10m, await StockAsync(user, kala));
        Assert.Equal(HttpStatusCode.NotFound, (await user.Client.GetAsync($"/api/Waybill/{id}")).StatusCode);
    }

    [Fact]
    public async Task Waybill_RefusedToAUserWithoutThePermission()
    {
        // This user's group has no frmStoreRecieptHavala row, so both adding and deleting are
        // forbidden.
        var user = await api.SignInNewUserAsync();

        var response = await user.Client.PostAsJsonAsync("/api/Waybill", new SubmitWaybillRequest
        {
            IssueDate = "1405/03/01", CustomerId = 1, Items = [new WaybillRequestItem { Id = 1, Qty = 1 }]
        });

        Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await user.Client.DeleteAsync("/api/Waybill/1")).StatusCode);
    }

    [Fact]
    public async Task OrdersList_ListsTheUsersProformasAndDeletesOnlyThem()
    {
        var user = await api.SignInNewUserAsync();
        var proforma = await api.InsertAsync("Factors", new { Type = 5, Number = "P-1", Date = "1405/03/01", CustomerTitle = "خریدار", TotalFactor = 250m, CreatedUser = user.UserId });
        await api.InsertAsync("FactorDetails", new { FactorId = proforma, Value = 2m });
        await api.InsertAsync("FactorDetails", new { FactorId = proforma, Value = 1.5m });
        // A proforma created by the next user id must stay out of the list and cannot be deleted
        // by this user.
        var someoneElses = await api.InsertAsync("Factors", new { Type = 5, Number = "P-2", CreatedUser = user.UserId + 1 });

        var order = Assert.Single((await user.Client.GetFromJsonAsync<List<OrderListItemDto>>("/api/OrdersListPage/proforma"))!);
        // ItemsCount sums Value over the detail rows, 2 + 1.5 = 3.5, and Amount is TotalFactor.
        Assert.Equal((proforma, "خریدار", 3.5m, 250m), (order.Id, order.Customer, order.ItemsCount, order.Amount));

        // Deleting another user's proforma answers 404, while deleting one's own answers 200.
        Assert.Equal(HttpStatusCode.NotFound, (await user.Client.DeleteAsync($"/api/OrdersListPage/proforma/{someoneElses}")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await user.Client.DeleteAsync($"/api/OrdersListPage/proforma/{proforma}")).StatusCode);
        Assert.Empty((await user.Client.GetFromJsonAsync<List<OrderListItemDto>>("/api/OrdersListPage/proforma"))!);
        // An unknown type in the delete path gives 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await user.Client.DeleteAsync($"/api/OrdersListPage/receipt/{proforma}")).StatusCode);
    }
}
