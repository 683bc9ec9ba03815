namespace Domain.Entities
{
    /// <summary>
    /// An accounting document header; its rows are AccDocumentDetail.
    /// </summary>
    public class AccDocument
    {
        public int ID { get; set; }
        public int RNumber { get; set; }
        public int RNumberFinal { get; set; }
        public string? RDate { get; set; }
        public string? RTime { get; set; }
        public string? State { get; set; }
        public string? Description { get; set; }
        public int DocumentType { get; set; }
        public int Version { get; set; }
        public int? FinancialYearId { get; set; }
        public int? SubSystemID { get; set; }
        public int? PricesID { get; set; }
        public int CreatedUser { get; set; }
        public string? CreatedTime { get; set; }
    }

    /// <summary>
    /// One ledger row; SignBestan marks the credit side.
    /// </summary>
    public class AccDocumentDetail
    {
        public int ID { get; set; }
        public int AccDocumentID { get; set; }
        public int? HesabID { get; set; }
        public string? Description { get; set; }
        public decimal Price { get; set; }
        public bool SignBestan { get; set; }
        public int? SubSystemId { get; set; }
    }

    /// <summary>
    /// Ties a document row to the receipt it was posted for.
    /// </summary>
    public class AccDocumentFactorGhabz
    {
        public int ID { get; set; }
        public int? GhabzId { get; set; }
        public int? AccDocumentDetailId { get; set; }
    }
}
