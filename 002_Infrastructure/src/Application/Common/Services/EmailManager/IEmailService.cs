/*
 * Contract for sending one HTML-bodied email to an address asynchronously.
 */
using System.Threading.Tasks;

namespace Application.Common.Services.EmailManager
{
    public interface IEmailService
    {
        Task SendEmailAsync(string email, string subject, string htmlMessage);
    }
}
