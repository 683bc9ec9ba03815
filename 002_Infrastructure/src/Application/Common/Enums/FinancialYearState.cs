namespace Application.Common.Enums
{
    /// <summary>
    /// The state of a financial year; a closed year takes no new documents.
    /// </summary>
    public enum FinancialYearState
    {
        Closed = 0,
        Open = 1
    }
}
