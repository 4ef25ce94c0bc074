/*
 * Tests EmailHelper.Send against a local SMTP server started by SmtpFixture. The fixture's message
 * store parses each received message into a MimeMessage and adds it to a shared list, which each
 * test clears in its constructor and inspects after sending. Attachments are written to a
 * temporary folder that Dispose removes. The server requires authentication, so a delivered
 * message also shows that Send logged in with the accepted account.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Core.Helpers;
using MimeKit;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// Starts the SmtpServer package on 127.0.0.1:587 with STARTTLS on a self-signed certificate.
    /// It takes mail only from the smtpLogin account with its password, and keeps what it is sent.
    /// </summary>
    public class SmtpFixture : IDisposable
    {
        /// <summary>
        /// Cancelled in Dispose to stop the server task that the constructor started.
        /// </summary>
        readonly CancellationTokenSource _stop = new CancellationTokenSource();

        /// <summary>
        /// The server's store adds to this list on its own threads, so readers and writers lock the
        /// list itself.
        /// </summary>
        public List<MimeMessage> Messages { get; } = new List<MimeMessage>();

        public SmtpFixture()
        {
            // A throwaway 2048-bit RSA key; the certificate made from it below is valid from one
            // day ago to one day ahead.
            var request = new CertificateRequest("CN=localhost", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(builder => builder
                    .Endpoint(new IPEndPoint(IPAddress.Loopback, 587))
                    .Certificate(request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
                    .AuthenticationRequired(true))
                .Build();
            var services = new ServiceProvider();
            services.Add(new Store(Messages));
            services.Add(new DelegatingUserAuthenticator((user, password) => user == "site@example.com" && password == "secret"));
            // StartAsync is not awaited, so the server keeps running in the background until the
            // token is cancelled.
            _ = new SmtpServer.SmtpServer(options, services).StartAsync(_stop.Token);
            // System.Net.Mail still asks this callback about the server's certificate.
#pragma warning disable SYSLIB0014
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => true;
#pragma warning restore SYSLIB0014
        }

        public void Dispose()
        {
            _stop.Cancel();
        }

        class Store : MessageStore
        {
            readonly List<MimeMessage> _messages;

            public Store(List<MimeMessage> messages)
            {
                _messages = messages;
            }

            /// <summary>
            /// Copies the received bytes out of the buffer, parses them as a MIME message and
            /// accepts the mail with an OK reply.
            /// </summary>
            public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                lock (_messages)
                    _messages.Add(MimeMessage.Load(new MemoryStream(buffer.ToArray())));
                return Task.FromResult(SmtpResponse.Ok);
            }
        }
    }

    public class EmailHelperTests : IClassFixture<SmtpFixture>, IDisposable
    {
        readonly SmtpFixture _smtp;
        /// <summary>
        /// Each test instance gets its own temporary folder, deleted with its contents in Dispose.
        /// </summary>
        readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public EmailHelperTests(SmtpFixture smtp)
        {
            _smtp = smtp;
            // The fixture is shared by this class's tests, so messages from earlier tests are
            // cleared first.
            lock (_smtp.Messages)
                _smtp.Messages.Clear();
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SendDeliversTheMessageWithItsAttachmentsFromTheLoginAccount()
        {
            string first = Path.Combine(_folder, "offer.txt"), second = Path.Combine(_folder, "menu.txt");
            File.WriteAllText(first, "first file");
            File.WriteAllText(second, "second file");

            EmailHelper.Send("guest@example.org", "Your inquiry", "Thank you.", new[] { first, second });

            // Exactly one message must arrive; Assert.Single fails on none or several.
            var message = Assert.Single(_smtp.Messages);
            Assert.Equal("site@example.com", message.From.Mailboxes.Single().Address);
            Assert.Equal("guest@example.org", message.To.Mailboxes.Single().Address);
            Assert.Equal("Your inquiry", message.Subject);
            Assert.Equal("Thank you.", message.TextBody.Trim());
            var attachments = message.Attachments.OfType<MimePart>().ToList();
            // Attachments keep their file names and order, and carry the files' text.
            Assert.Equal(new[] { "offer.txt", "menu.txt" }, attachments.Select(a => a.FileName));
            Assert.Equal(new[] { "first file", "second file" }, attachments.Select(a => new StreamReader(a.Content.Open()).ReadToEnd()));
        }

        [Fact]
        public void SendWithAMissingAttachmentSendsNothingAndThrows()
        {
            // A missing attachment makes Send throw FileNotFoundException, and the empty list
            // shows nothing reached the server.
            Assert.Throws<FileNotFoundException>(() => EmailHelper.Send("guest@example.org", "Your inquiry", "Thank you.", new[] { Path.Combine(_folder, "missing.txt") }));

            Assert.Empty(_smtp.Messages);
        }
    }
}
