/*
 * Sends one HTML email per call through a new SMTP client that is disposed after the send.
 */
using System.Net.Mail;
using System.Threading.Tasks;
using Application.Common.Services.EmailManager;
using Microsoft.Extensions.Configuration;

namespace Infrastructure.EmailManager
{
    /// <summary>
    /// Sends through the SMTP server of the settings EmailSettings:Host, Port and Sender.
    /// </summary>
    public class EmailService : IEmailService
    {
        private readonly IConfiguration _configuration;

        public EmailService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task SendEmailAsync(string email, string subject, string htmlMessage)
        {
            // Port falls back to 25 when EmailSettings:Port is missing; host and sender are read
            // from configuration on every send, so changed settings apply to the next email.
            using var client = new SmtpClient(_configuration["EmailSettings:Host"], _configuration.GetValue("EmailSettings:Port", 25));
            using var message = new MailMessage(_configuration["EmailSettings:Sender"], email, subject, htmlMessage) { IsBodyHtml = true };
            await client.SendMailAsync(message);
        }
    }
}
