namespace Domain.Entities.Views
{
    public class KalaView
    {
        public int ID { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? UnitName { get; set; }
        public decimal? Supply { get; set; }
    }

    /// <summary>
    /// Goods with their stock and the prices the screens show.
    /// </summary>
    public class KalaPriceShowView
    {
        public int ID { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? TechnicalCode { get; set; }
        public string? UnitName { get; set; }
        public decimal? Supply { get; set; }
        public decimal? PriceForush { get; set; }
        public decimal? ShowPrice { get; set; }
        public decimal? DefPrice { get; set; }
    }

    /// <summary>
    /// The units of a goods item; IsDefultUnit is 1 for its default unit.
    /// </summary>
    public class KalaUnitView
    {
        public int KalaID { get; set; }
        public int? UnitID { get; set; }
        public string? Name { get; set; }
        public decimal? RatioMaster { get; set; }
        public int IsDefultUnit { get; set; }
    }

    /// <summary>
    /// The units of a goods item with the amount of the base unit each holds.
    /// </summary>
    public class KalaUnitConversionView
    {
        public int KalaID { get; set; }
        public int UnitID { get; set; }
        public string? UnitName { get; set; }
        public decimal Amount { get; set; }
        public bool IsDefaultUnit { get; set; }
    }

    // Declared by the context, read by no job.
    public class KalaPriceView
    {
    }

    // A raw-SQL result shape the context declares; the waybill reads its header as WaybillHeaderDto.
    public class WaybillHeaderRow
    {
    }
}
