/*
 * Request and result shapes for IWaybillService. A new waybill is submitted by invoice and row
 * number, an existing one is updated by id, and a waybill is read back as a header plus goods
 * lines.
 */
using System.Collections.Generic;

namespace Application.Common.Models
{
    public class SubmitWaybillRequest
    {
        /// <summary>
        /// WaybillSubmitResultDto reports InvoiceNo and RowNo next to the new StoreReceiptId.
        /// </summary>
        public int InvoiceNo { get; set; }
        public int RowNo { get; set; }
        public string? IssueDate { get; set; }
        public string? IssueTime { get; set; }
        public int CustomerId { get; set; }
        public string? Notes { get; set; }
        public List<WaybillRequestItem>? Items { get; set; }
    }

    public class UpdateWaybillRequest
    {
        public int Id { get; set; }
        public string? IssueDate { get; set; }
        public string? IssueTime { get; set; }
        public int CustomerId { get; set; }
        public string? Notes { get; set; }
        public List<WaybillRequestItem>? Items { get; set; }
    }

    /// <summary>
    /// A goods line of a waybill request; a missing unit falls back to the goods' default unit.
    /// </summary>
    public class WaybillRequestItem
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        /// <summary>
        /// This is a double, while StoreReceiptDetail.Value and WaybillItemDto.Qty are decimals.
        /// Converting 0.1 to decimal gives 0.1m, because the conversion keeps 15 significant
        /// digits, but NaN or infinity cannot be converted and throw.
        /// </summary>
        public double Qty { get; set; }
    }

    public class WaybillSubmitResultDto
    {
        public int StoreReceiptId { get; set; }
        public int InvoiceNo { get; set; }
        public int RowNo { get; set; }
    }

    public class WaybillUpdateResultDto
    {
        public int StoreReceiptId { get; set; }
    }

    public class WaybillHeaderDto
    {
        public int ID { get; set; }
        public string? ReceiptNumber { get; set; }
        public string? RDate { get; set; }
        public string? RTime { get; set; }
        public int? HesabID { get; set; }
        public string? CustomerName { get; set; }
        public string? Notes { get; set; }
    }

    public class WaybillItemDto
    {
        /// <summary>
        /// long, matching StoreReceiptDetail.ID; UnitId is a plain int here though the detail's
        /// UnitID is nullable.
        /// </summary>
        public long ID { get; set; }
        public int? KalaID { get; set; }
        public string? KalaCode { get; set; }
        public string? KalaName { get; set; }
        public int UnitId { get; set; }
        public string? UnitName { get; set; }
        public decimal Qty { get; set; }
    }

    public class WaybillDetailsDto
    {
        /// <summary>
        /// No initializers, so Header and Items are null until set.
        /// </summary>
        public WaybillHeaderDto Header { get; set; }
        public List<WaybillItemDto> Items { get; set; }
    }
}
