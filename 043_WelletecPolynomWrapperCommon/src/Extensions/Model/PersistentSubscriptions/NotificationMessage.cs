/*
 * Unchangeable pair of subject and body text, set once by the constructor and carried by the
 * persistent notification event args.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    public class NotificationMessage
    {
        public string Subject { get; }
        public string Body { get; }

        public NotificationMessage(string subject, string body)
        {
            Subject = subject;
            Body = body;
        }
    }
}
