namespace Domain.Entities.Views
{
    /// <summary>
    /// A list-valued setting: one row per listed id, per user or shared (UserID null).
    /// </summary>
    public class SettingListView
    {
        public string? KSetProperties { get; set; }
        public int? UserID { get; set; }
        public long ListId { get; set; }
    }

    /// <summary>
    /// A single-valued setting, per user or shared (UserID null).
    /// </summary>
    public class SettingView
    {
        public string? KSetProperties { get; set; }
        public int? UserID { get; set; }
        public string? PropertyValue { get; set; }
    }
}
