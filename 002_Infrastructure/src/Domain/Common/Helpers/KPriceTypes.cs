namespace Domain.Common.Helpers
{
    /// <summary>
    /// The price types list; its name is the setting key of the price types enabled for a user.
    /// </summary>
    public class KPriceTypes
    {
    }
}
