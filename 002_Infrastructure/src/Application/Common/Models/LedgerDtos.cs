/*
 * Result shapes for the ledger reads of ILedgerService: financial years, one account, the account
 * list, and ledger rows with a previous balance.
 */
using System.Collections.Generic;
using Application.Common.Enums;

namespace Application.Common.Models
{
    public class FinancialYearItemDto
    {
        public int? Id { get; set; }
        public string? TitleDate { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// Typed as the FinancialYearState enum, while the FinancialYear entity keeps State as a
        /// nullable int, so filling this needs a cast and a choice for null.
        /// </summary>
        public FinancialYearState State { get; set; }
    }

    public class AccountItemDto
    {
        public int ID { get; set; }
        public string? Code { get; set; }
        public string? FullName { get; set; }
    }

    public class AccountListItemDto
    {
        public int Id { get; set; }
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
        public string GeneralAccount { get; set; }
        public string SubAccount { get; set; }
    }

    /// <summary>
    /// A ledger row as the procedure returned its values.
    /// </summary>
    public class LedgerDetailItemDto
    {
        /// <summary>
        /// Each value stays object, so readers must check its runtime type, and null, before using
        /// Debit, Credit or Balance as numbers.
        /// </summary>
        public object? DocumentNo { get; set; }
        public object? Date { get; set; }
        public object? Description { get; set; }
        public object? Debit { get; set; }
        public object? Credit { get; set; }
        public object? Type { get; set; }
        public object? Balance { get; set; }
        public object? Notes { get; set; }
    }

    public class LedgerDetailResultDto
    {
        public List<LedgerDetailItemDto> Data { get; set; }
        public object? PreviousBalance { get; set; }
    }
}
