namespace Domain.Entities.Single
{
    /// <summary>
    /// The one-value result of a checking procedure.
    /// </summary>
    public class SingleEntity
    {
        public int val { get; set; }
    }

    /// <summary>
    /// One row per account whose limit a document breaks; only the row count is read.
    /// </summary>
    public class CheckHesabEntity
    {
        public int HesabID { get; set; }
    }

    // A keyless raw-SQL result shape that no job reads.
    public class SingleEntityString
    {
    }
}
