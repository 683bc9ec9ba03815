/*
 * Entities of a receipt voucher: the Ghabz header, its cheque rows in GhabzDetail linked by
 * GhabzID, one status row per cheque, and card-terminal rows in Pose linked the same way.
 */
namespace Domain.Entities
{
    /// <summary>
    /// A receipt (or payment) voucher header.
    /// </summary>
    public class Ghabz
    {
        public int ID { get; set; }
        public string? GhabzNumber { get; set; }
        /// <summary>
        /// Dates and times are strings, so ordering and range filters compare text and depend on a
        /// single fixed format.
        /// </summary>
        public string? GDate { get; set; }
        public string? GRoozDate { get; set; }
        public string? RTime { get; set; }
        public int GhabzType { get; set; }
        public int? HesabID { get; set; }
        public int? THesabSandoghID { get; set; }
        public int? THesabDaftarCheckID { get; set; }
        public int? THesabTakhfif { get; set; }
        /// <summary>
        /// Naghdi and Takhfif are non-nullable decimals, so an unset amount is saved as 0.
        /// </summary>
        public decimal Naghdi { get; set; }
        public decimal Takhfif { get; set; }
        public int? RecieveType { get; set; }
        public int? FinancialYearId { get; set; }
        public int? PricesID { get; set; }
        public string? Description { get; set; }
        public int CreatedUser { get; set; }
        public string? CreateTime { get; set; }
        public int? SubsystemID { get; set; }
    }

    /// <summary>
    /// A cheque received with a voucher.
    /// </summary>
    public class GhabzDetail
    {
        public int ID { get; set; }
        public int GhabzID { get; set; }
        public int? Row { get; set; }
        public int? RCheque { get; set; }
        public string? ChequeNumber { get; set; }
        public string? JariNumber { get; set; }
        public string? ChaqueDate { get; set; }
        public int? BankID { get; set; }
        public string? CodeShobeh { get; set; }
        public string? NameShobeh { get; set; }
        public decimal ChequePrice { get; set; }
        public int? ChequeType { get; set; }
        public string? ChequeSayad { get; set; }
        public string? Desc { get; set; }
        /// <summary>
        /// CreatedUser is an int user id, unlike the string ids of ApplicationUser.
        /// </summary>
        public int CreatedUser { get; set; }
        public string? CreateTime { get; set; }
    }

    /// <summary>
    /// The state of a received cheque; its ID is the cheque's GhabzDetail ID.
    /// </summary>
    public class ChequeStateGhabz
    {
        /// <summary>
        /// Because this ID is the detail's ID, the GhabzDetail must have its ID before its state
        /// row can be written.
        /// </summary>
        public int ID { get; set; }
        public int ChequeStatus { get; set; }
    }

    /// <summary>
    /// A card-terminal payment received with a voucher.
    /// </summary>
    public class Pose
    {
        public int ID { get; set; }
        public int GhabzID { get; set; }
        /// <summary>
        /// HesabID is required here, while ReceiptVoucherPosRow.LiquidityControlId is nullable.
        /// </summary>
        public int HesabID { get; set; }
        public decimal Price { get; set; }
        public string? ShomareRasid { get; set; }
    }
}
