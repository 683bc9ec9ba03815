using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.Hosting;

[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.FrontEnd_Pages_KalaInventory_KalaInventory), "mvc.1.0.razor-page", "/FrontEnd/Pages/KalaInventory/KalaInventory.cshtml")]

namespace AspNetCoreGeneratedDocument;

/// <summary>
/// What page discovery needs of the compiled goods inventory page: its registration as a Razor
/// page at /FrontEnd/Pages/KalaInventory/KalaInventory.cshtml, and the ViewData and Model members
/// of a generated page class (a page without a model is its own model).
/// </summary>
[RazorCompiledItemMetadata("Identifier", "/FrontEnd/Pages/KalaInventory/KalaInventory.cshtml")]
internal sealed partial class FrontEnd_Pages_KalaInventory_KalaInventory
{
    public ViewDataDictionary<FrontEnd_Pages_KalaInventory_KalaInventory> ViewData =>
        (ViewDataDictionary<FrontEnd_Pages_KalaInventory_KalaInventory>)PageContext?.ViewData!;

    public FrontEnd_Pages_KalaInventory_KalaInventory Model => ViewData.Model;
}
