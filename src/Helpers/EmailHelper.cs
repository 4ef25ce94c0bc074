using System.Configuration;
using System.Net.Mail;

namespace Core.Helpers
{
    /// <summary>
    /// A single <see cref="EmailHelper"/> method to send emails on our behalf.
    /// </summary>
    public class EmailHelper
    {
        /// <summary>
        /// Sends email on our behalf.
        /// </summary>
        /// <param name="addressee">Addressee email address.</param>
        /// <param name="subject">Email subject.</param>
        /// <param name="message">Email message.</param>
        /// <param name="filePaths">Attachment server filesystem paths (optional).</param>
        public static void Send(string addressee, string subject, string message, string[] filePaths = null)
        {
            // Missing keys produce null, and the MailAddress constructor then throws to the caller.
            string smtpLogin = ConfigurationManager.AppSettings["smtpLogin"];
            string smtpPassword = ConfigurationManager.AppSettings["smtpPassword"];
            using MailMessage mail = new MailMessage();
            using SmtpClient smtp = new SmtpClient(ConfigurationManager.AppSettings["smtpHost"] ?? "smtp.gmail.com");

            mail.From = new MailAddress(smtpLogin);
            mail.To.Add(addressee);
            mail.Subject = subject;
            mail.Body = message;

            if (filePaths != null)
                foreach (var path in filePaths)
                {
                    // Each attachment opens its file, and a missing path throws, which aborts
                    // the whole send.
                    Attachment attachment = new Attachment(path);
                    mail.Attachments.Add(attachment);
                }

            // Port 587 with EnableSsl uses STARTTLS submission.
            smtp.Port = 587;
            smtp.Credentials = new System.Net.NetworkCredential(smtpLogin, smtpPassword);
            smtp.EnableSsl = true;
            smtp.Send(mail);
        }
    }
}
