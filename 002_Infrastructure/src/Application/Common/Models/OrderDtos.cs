/*
 * Order-list rows and the result of deleting an order, as returned by IOrdersListPageService.
 */
namespace Application.Common.Models
{
    public class OrderListItemDto
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string Date { get; set; }
        public string Customer { get; set; }
        public decimal ItemsCount { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// The outcome of deleting an order, with the HTTP-style status code it answers with.
    /// </summary>
    public class DeleteOrderResult
    {
        /// <summary>
        /// Init-only, so a result is fixed once a factory builds it.
        /// </summary>
        public int StatusCode { get; init; }
        public string Message { get; init; }

        /// <summary>
        /// Each factory pins its code: Invalid("Bad type") gives StatusCode 400 with that message,
        /// NotFound gives 404, Error 500 and Success 200.
        /// </summary>
        public static DeleteOrderResult Success(string message) => new() { StatusCode = 200, Message = message };
        public static DeleteOrderResult Invalid(string message) => new() { StatusCode = 400, Message = message };
        public static DeleteOrderResult NotFound(string message) => new() { StatusCode = 404, Message = message };
        public static DeleteOrderResult Error(string message) => new() { StatusCode = 500, Message = message };
    }
}
