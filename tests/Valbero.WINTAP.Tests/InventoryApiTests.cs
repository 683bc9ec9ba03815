/*
 * Checks the goods endpoints and four pages against one freshly seeded group per test. GoodsAsync
 * inserts a group marked GroupListFast, a goods item in it with two units, and a goods item
 * outside it, and each test checks what an endpoint returns for them. The page theory fetches each
 * page and checks its title, a resource string and its script module.
 */
using System.Net;
using System.Net.Http.Json;
using Application.Common.Models;

namespace Valbero.WINTAP.Tests;

/// <summary>
/// Goods: the inventory screen's data, the invoice page's lists, the product profile; and the pages.
/// </summary>
public class InventoryApiTests(ApiFixture api) : IClassFixture<ApiFixture>
{
    /// <summary>
    /// A group listed on the screens, with one goods item (two units, the second the default) in
    /// it and one outside it.
    /// </summary>
    private async Task<(int Group, int InGroup, int Outside)> GoodsAsync()
    {
        // A fresh code keeps the group and goods of each call distinct from those of other tests
        // on the shared database.
        var code = Guid.NewGuid().ToString("N")[..8];
        var group = await api.InsertAsync("GroupKala", new { Code = code, Name = "گروه " + code });
        await api.InsertAsync("SettingList", new { KSetProperties = "GroupListFast", ListId = (long)group });
        var inGroup = await api.InsertAsync("_Kala", new { Num = code + "-1", Title = "کالای " + code, TechnicalCode = "T" + code, Supply = 7m, PriceForush = 1500m, ShowPrice = 1500m, DefPrice = 1400m }, "Sel");
        var outside = await api.InsertAsync("_Kala", new { Num = code + "-2", Title = "دیگر " + code, Supply = -2m }, "Sel");
        await api.InsertAsync("KalaGroups", new { GroupKalaID = group, KalaID = inGroup }, key: null);
        var piece = await api.InsertAsync("_Unit", new { Title = "عدد" }, "Sel");
        var box = await api.InsertAsync("_Unit", new { Title = "جعبه" }, "Sel");
        await api.InsertAsync("KalaUnit", new { KalaID = inGroup, UnitID = piece, RatioMaster = 1m, IsDefultUnit = 0 }, key: null);
        // The box unit, worth 12 pieces with IsDefultUnit 1, is the one the invoice page and the
        // product profile are expected to pick and list first.
        await api.InsertAsync("KalaUnit", new { KalaID = inGroup, UnitID = box, RatioMaster = 12m, IsDefultUnit = 1 }, key: null);
        return (group, inGroup, outside);
    }

    [Fact]
    public async Task GoodsInventory_ListsCategoriesAndTheGoodsOfOne()
    {
        var user = await api.SignInNewUserAsync();
        var (group, inGroup, outside) = await GoodsAsync();

        Assert.Contains(await user.Client.GetFromJsonAsync<List<KalaInventoryCategoryDto>>("/api/KalaInventory/categories"), c => c.Id == group);
        // Filtering by the group returns only the goods item linked through KalaGroups. Without a
        // filter, the unlinked item is listed too.
        var item = Assert.Single((await user.Client.GetFromJsonAsync<List<KalaInventoryItemDto>>($"/api/KalaInventory?groupKalaId={group}"))!);
        Assert.Equal((inGroup, 7m, 1500m), (item.Id, item.Supply, item.PriceForush));
        Assert.Contains(await user.Client.GetFromJsonAsync<List<KalaInventoryItemDto>>("/api/KalaInventory"), i => i.Id == outside);
    }

    [Fact]
    public async Task InvoicePage_ProductsOfAGroupWithDefaultUnitAndEnabledPrice()
    {
        var user = await api.SignInNewUserAsync();
        var (group, inGroup, outside) = await GoodsAsync();

        Assert.Contains(await user.Client.GetFromJsonAsync<List<CategoryListItemDto>>("/api/InvoicePage/categories"), c => c.Id == group);
        Assert.Contains(await user.Client.GetFromJsonAsync<List<ProductListItemDto>>("/api/InvoicePage/products"), p => p.Id == outside);
        var product = Assert.Single((await user.Client.GetFromJsonAsync<List<ProductListItemDto>>($"/api/InvoicePage/products?groupKalaId={group}"))!);
        // The default unit's title and ratio 12 are used, and the price is 1500 while no price
        // type is enabled for the user.
        Assert.Equal((inGroup, "جعبه", 12m, 1500m), (product.Id, product.Unit, product.SelectedUnitRatio, product.Price));

        // With a price type enabled for the user, the default price is shown.
        await api.InsertAsync("SettingList", new { KSetProperties = "KPriceTypesWeb", UserID = user.UserId, ListId = 1L });
        product = (await user.Client.GetFromJsonAsync<List<ProductListItemDto>>($"/api/InvoicePage/products?groupKalaId={group}"))![0];
        // The KPriceTypesWeb setting with ListId 1 switches the shown price to DefPrice, 1400.
        Assert.Equal(1400m, product.Price);
    }

    [Fact]
    public async Task ProductProfile_HasDefaultUnitFirstAndNoDeficit()
    {
        var user = await api.SignInNewUserAsync();
        var (_, inGroup, outside) = await GoodsAsync();

        var profile = await user.Client.GetFromJsonAsync<ProductProfileDto>($"/api/ProductProfile/{inGroup}");
        Assert.Equal(("جعبه", 12m, true), (profile!.Units[0].Name, profile.Units[0].Ratio, profile.Stock));
        Assert.Equal(2, profile.Units.Count);
        // The outside item's supply of -2 is shown as a stock quantity of 0 with Stock false,
        // while the supply of 7 gave Stock true above.
        var empty = await user.Client.GetFromJsonAsync<ProductProfileDto>($"/api/ProductProfile/{outside}");
        Assert.Equal((0m, false), (empty!.StockQty, empty.Stock));
        // Id 0 matches no goods item and gives 404.
        Assert.Equal(HttpStatusCode.NotFound, (await user.Client.GetAsync("/api/ProductProfile/0")).StatusCode);
    }

    [Theory]
    [InlineData("KalaInventory", "موجودی کالا", "SearchPlaceholder")]
    [InlineData("LedgerDetail", "دفتر حساب تفصیلی", "PreviousBalance")]
    [InlineData("ReceiptVoucher", "قبض دریافت", "CashAmount")]
    [InlineData("Login", "ورود به سامانه", "SignIn")]
    public async Task Page_AnswersWithItsTitleStringsAndModule(string name, string title, string stringKey)
    {
        // The page is fetched with a plain fixture client, without SignInNewUserAsync.
        var client = api.CreateClient();

        // The page is HTML-decoded first so that its title and quoted resource strings can be
        // matched as plain text. It must embed res.<key>=" and load
        // /FrontEnd/Pages/<name>/<name>.cshtml.js, and that script must call createApp.
        var page = WebUtility.HtmlDecode(await client.GetStringAsync($"/{name}/{name}"));
        Assert.Contains($"<title>{title}</title>", page);
        Assert.Contains($"res.{stringKey}=\"", page);
        Assert.Contains($"/FrontEnd/Pages/{name}/{name}.cshtml.js", page);
        Assert.Contains("createApp", await client.GetStringAsync($"/FrontEnd/Pages/{name}/{name}.cshtml.js"));
    }
}
