using UnityEngine;

namespace Utils.Social.Internal
{
    public class MailNull : IMail
    {
        public MailNull()
        {
        }

        public void Send(string subject, string body, string attachement)
        {
            // Opens the default mail app with no recipient, the texts escaped for the URL.
            // Attachments are not sent.
            Application.OpenURL("mailto:?" + "subject=" + System.Uri.EscapeDataString(subject) + "&" + "body=" + System.Uri.EscapeDataString(body));
        }

        public void Send(string subject, string body, Texture2D attachement)
        {
            // The texture is ignored.
            this.Send(subject, body, string.Empty);
        }
    }
}
