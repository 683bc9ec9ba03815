namespace Domain.Entities.Views
{
    /// <summary>
    /// A row of the account list procedure (and of the HesabView view).
    /// </summary>
    public class HesabView
    {
        public int ID { get; set; }
        public string? Code { get; set; }
        public string? FullName { get; set; }
        public string? HesabKolTitle { get; set; }
        public string? HesabKolFatherTitle { get; set; }
    }
}
