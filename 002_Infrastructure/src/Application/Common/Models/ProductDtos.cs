/*
 * Product data for three screens: the goods-inventory list and its categories for
 * IKalaInventoryService, the invoice page's categories and products for IInvoicePageService, and a
 * product profile with its units for IProductProfileService.
 */
using System.Collections.Generic;

namespace Application.Common.Models
{
    /// <summary>
    /// Same shape as CategoryListItemDto, kept as a separate type for the inventory service.
    /// </summary>
    public class KalaInventoryCategoryDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class KalaInventoryItemDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string TechnicalCode { get; set; }
        public decimal Supply { get; set; }
        public decimal PriceForush { get; set; }
    }

    public class CategoryListItemDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class ProductListItemDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public bool Stock { get; set; }
        public decimal StockQty { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// SelectedUnitId may be null, and SelectedUnitRatio is a plain decimal that stays 0 unless
        /// set.
        /// </summary>
        public int? SelectedUnitId { get; set; }
        public decimal SelectedUnitRatio { get; set; }
    }

    public class ProductProfileDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public bool Stock { get; set; }
        public decimal StockQty { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// No initializer, so Units is null until filled.
        /// </summary>
        public List<ProductUnitItemDto> Units { get; set; }
    }

    public class ProductUnitItemDto
    {
        /// <summary>
        /// UnitId is nullable, so a unit row can carry a name and ratio without an id.
        /// </summary>
        public int? UnitId { get; set; }
        public string Name { get; set; }
        public decimal Ratio { get; set; }
        public bool IsDefault { get; set; }
    }
}
