/*
 * Coding rows point to a CodingCategory by nullable CategoryID; IsDeleted is nullable, so a filter
 * of IsDeleted != true also keeps rows where it is null.
 */
namespace Domain.Entities
{
    public class CodingCategory
    {
        public int ID { get; set; }
        public string? LatinName { get; set; }
    }

    public class Coding
    {
        public int ID { get; set; }
        public int? CategoryID { get; set; }
        public string? Title { get; set; }
        public bool? IsDeleted { get; set; }
    }
}
