/*
 * Financial-year row with every column nullable; FinancialYearItemDto carries the same fields with
 * State typed as FinancialYearState.
 */
namespace Domain.Entities
{
    public class FinancialYear
    {
        public int? ID { get; set; }
        public string? TitleDate { get; set; }
        public string? StartDate { get; set; }
        public string? EndDate { get; set; }
        public int? State { get; set; }
    }
}
