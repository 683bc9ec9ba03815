namespace Domain.Entities.Views
{
    /// <summary>
    /// A factor (invoice or proforma) with its customer's names.
    /// </summary>
    public class FactorView
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string? Number { get; set; }
        public string? Date { get; set; }
        public decimal? TotalFactor { get; set; }
        public string? CustomerTitle { get; set; }
        public string? TPeopleTitle { get; set; }
        public string? HesabName { get; set; }
        public int CreatedUser { get; set; }
    }

    /// <summary>
    /// A store receipt with its customer's names.
    /// </summary>
    public class StoreReceiptView
    {
        public int ID { get; set; }
        public int Type { get; set; }
        public string? ReceiptNumber { get; set; }
        public string? RDate { get; set; }
        public string? TPeopleTitle { get; set; }
        public string? HesabFullName { get; set; }
        public int CreatedUser { get; set; }
    }
}
