namespace Domain.Entities
{
    public class GroupKala
    {
        public int ID { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
    }

    /// <summary>
    /// Membership of a goods item in a group.
    /// </summary>
    public class KalaGroups
    {
        public int GroupKalaID { get; set; }
        public int KalaID { get; set; }
    }
}
