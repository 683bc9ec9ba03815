/*
 * Factor headers with a type and creating user, and detail rows linked by FactorId, each with a
 * decimal Value.
 */
namespace Domain.Entities
{
    public class Factor
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public int CreatedUser { get; set; }
    }

    public class FactorDetail
    {
        public int ID { get; set; }
        public int FactorId { get; set; }
        public decimal Value { get; set; }
    }
}
