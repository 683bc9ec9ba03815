/*
 * Store receipt header and its goods lines. Each detail points back through StoreReceiptID and
 * holds a KalaID, a unit and a decimal Value, with creation and modification stamps on both the
 * header and the details.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    /// <summary>
    /// A store receipt header; a waybill is the type that takes goods out of StoreOut.
    /// </summary>
    public class StoreReceipt
    {
        public int ID { get; set; }
        public string? ReceiptNumber { get; set; }
        public string? RDate { get; set; }
        public string? RTime { get; set; }
        public string? Date { get; set; }
        public int? StoreIn { get; set; }
        public int? StoreOut { get; set; }
        public int? HesabID { get; set; }
        public int Type { get; set; }
        public int? IsAmany { get; set; }
        public int? State { get; set; }
        public string? Desc { get; set; }
        public int? FinancialYearId { get; set; }
        public int? SubSystemId { get; set; }
        public int CreatedUser { get; set; }
        public string? CreatedTime { get; set; }
        /// <summary>
        /// The Modified fields are nullable, so they can stay empty until a record is changed.
        /// </summary>
        public int? ModifiedUser { get; set; }
        public string? ModifiedTime { get; set; }
        /// <summary>
        /// Starts as an empty list, so details can be added to a new receipt without a null check.
        /// </summary>
        public ICollection<StoreReceiptDetail> Details { get; set; } = new List<StoreReceiptDetail>();
    }

    public class StoreReceiptDetail
    {
        /// <summary>
        /// long, while the header ID is an int.
        /// </summary>
        public long ID { get; set; }
        public int? StoreReceiptID { get; set; }
        public int? KalaID { get; set; }
        public int? UnitID { get; set; }
        /// <summary>
        /// Decimal, while WaybillRequestItem.Qty is a double.
        /// </summary>
        public decimal Value { get; set; }
        public int? SubSystem { get; set; }
        public string? Desc { get; set; }
        public int CreatedUser { get; set; }
        public string? CreatedTime { get; set; }
        public int? ModifiedUser { get; set; }
        public string? ModifiedTime { get; set; }
    }
}
