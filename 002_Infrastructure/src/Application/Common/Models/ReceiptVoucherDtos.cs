/*
 * Data for the receipt-voucher screen of IReceiptVoucherService: bank accounts and bank names to
 * pick from, which default accounts the user has, and the submit request with its cash, discount,
 * cheque and card-terminal parts. A submit is answered with the saved number and GhabzId.
 */
using System.Collections.Generic;

namespace Application.Common.Models
{
    public class BankAccountListItemDto
    {
        public int Id { get; set; }
        public int? BankId { get; set; }
        public string BankName { get; set; }
        public string CodeShobe { get; set; }
        public string BranchTitle { get; set; }
        public string AccountNumber { get; set; }
        public string AccountTitle { get; set; }
        public int? LiquidityControlId { get; set; }
        public string LiquidityControlCode { get; set; }
        public string LiquidityControl { get; set; }
        public string ShabaNumber { get; set; }
        public string CartNumber { get; set; }
    }

    public class BankNameListItemDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Returned per user by GetDefaultAccountsStatusAsync; each flag is false when unset.
    /// </summary>
    public class DefaultAccountsStatusDto
    {
        public bool HasSandogh { get; set; }
        public bool HasDaftarCheck { get; set; }
        public bool HasTakhfif { get; set; }
    }

    public class SubmitReceiptVoucherRequest
    {
        public int PayerAccountId { get; set; }
        /// <summary>
        /// Optional text, while GetNextReceiptNumberAsync yields an int; the submit result reports
        /// the number as a string.
        /// </summary>
        public string? ReceiptNumber { get; set; }
        public string? ReceiptDate { get; set; }
        public string? ReceiptTime { get; set; }
        /// <summary>
        /// Plain decimals that default to 0, so a voucher with only cheques or card payments can
        /// leave them unset.
        /// </summary>
        public decimal CashAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// Both lists may be null as well as empty, so code reading them must handle each case.
        /// </summary>
        public List<ReceiptVoucherCheckRow>? CheckRows { get; set; }
        public List<ReceiptVoucherPosRow>? PosRows { get; set; }
    }

    /// <summary>
    /// A cheque of a receipt voucher.
    /// </summary>
    public class ReceiptVoucherCheckRow
    {
        public string? CheckNumber { get; set; }
        public string? AccountNumber { get; set; }
        public string? CheckDate { get; set; }
        public int? BankId { get; set; }
        public string? BankName { get; set; }
        public string? BranchCode { get; set; }
        public string? BranchName { get; set; }
        /// <summary>
        /// Amount defaults to 0 when omitted.
        /// </summary>
        public decimal Amount { get; set; }
        public int? Type { get; set; }
        public string? SayadNumber { get; set; }
        public string? Notes { get; set; }
    }

    /// <summary>
    /// A card-terminal payment of a receipt voucher, posted to its liquidity-control account.
    /// </summary>
    public class ReceiptVoucherPosRow
    {
        /// <summary>
        /// Required, unlike LiquidityControlId, which may be null.
        /// </summary>
        public int BankAccountId { get; set; }
        public decimal Amount { get; set; }
        public string? TrackingNumber { get; set; }
        public int? LiquidityControlId { get; set; }
    }

    public class ReceiptVoucherSubmitResultDto
    {
        public string ReceiptNumber { get; set; }
        public int GhabzId { get; set; }
    }
}
