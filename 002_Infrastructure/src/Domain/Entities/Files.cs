namespace Domain.Entities
{
    /// <summary>
    /// An uploaded file: the bytes are stored under FileName, the row keeps what was uploaded.
    /// </summary>
    public abstract class FileRecord
    {
        public int ID { get; set; }
        public string FileName { get; set; }
        public string? OriginalFileName { get; set; }
        public string? Extension { get; set; }
        public long? Size { get; set; }
        public string? Description { get; set; }
        public string? CreatedById { get; set; }
    }

    /// <summary>
    /// An uploaded image.
    /// </summary>
    public class FileImage : FileRecord
    {
    }

    /// <summary>
    /// An uploaded document, kept the same way as an image.
    /// </summary>
    public class FileDocument : FileRecord
    {
    }
}
