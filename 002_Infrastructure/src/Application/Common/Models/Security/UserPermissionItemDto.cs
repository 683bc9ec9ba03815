namespace Application.Common.Models.Security
{
    /// <summary>
    /// What a user group may do on one form, by the form's LatinName.
    /// </summary>
    public class UserPermissionItemDto
    {
        public string? LatinName { get; set; }
        public string? FarsiName { get; set; }
        public bool ShowState { get; set; }
        public bool AddState { get; set; }
        public bool EditState { get; set; }
        public bool DeleteState { get; set; }
        public bool ShowListState { get; set; }
        public bool PrintState { get; set; }
        public bool PrintListState { get; set; }
        public bool TakmiliPrintState { get; set; }
    }
}
