/*
 * Entity shapes for account lookups: an account with code and full name, and a bank-account row.
 */
namespace Domain.Entities
{
    /// <summary>
    /// An account as the ledger looks it up by id.
    /// </summary>
    public class HesabView
    {
        /// <summary>
        /// Fields match AccountItemDto one for one: ID, Code and FullName.
        /// </summary>
        public int ID { get; set; }
        public string? Code { get; set; }
        public string? FullName { get; set; }
    }

    public class HesabBankShakhsiView
    {
        public int ID { get; set; }
        public int? BankID { get; set; }
        public string? TBank { get; set; }
        public string? CodeShobe { get; set; }
        public string? TiltleShobah { get; set; }
        public string? ShomareJari { get; set; }
        public string? HesabName { get; set; }
        public int? ControlNaghdinegiId { get; set; }
        public string? ControlNaghdinegiCode { get; set; }
        public string? ControlNaghdinegi { get; set; }
        public string? ShabaNumber { get; set; }
        public string? CartNumber { get; set; }
        /// <summary>
        /// Only ID is non-nullable; Pos and IsNotShow have no field in BankAccountListItemDto.
        /// </summary>
        public int? Pos { get; set; }
        public bool? IsNotShow { get; set; }
    }
}
