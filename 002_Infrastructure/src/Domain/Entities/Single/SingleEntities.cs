namespace Domain.Entities.Single
{
    /// <summary>
    /// The one-value result of a checking procedure.
    /// </summary>
    public class SingleEntity
    {
        public int val { get; set; }
    }

    // One row per account whose limit a document breaks; only the row count is read.
    public class CheckHesabEntity
    {
    }

    // A keyless raw-SQL result shape that no job reads.
    public class SingleEntityString
    {
    }
}
