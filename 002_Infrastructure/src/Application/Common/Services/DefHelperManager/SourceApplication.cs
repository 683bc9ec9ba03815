namespace Application.Common.Services.DefHelperManager
{
    /// <summary>
    /// The program a setting applies to; list settings are kept per program.
    /// </summary>
    public enum SourceApplication
    {
        Desktop,
        Web
    }
}
