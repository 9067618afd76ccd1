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
            // Opens the default mail app with no recipient. Attachments are not sent.
            Application.OpenURL("mailto:?" + "subject=" + subject + "&" + "body=" + body);
        }

        public void Send(string subject, string body, Texture2D attachement)
        {
            // The texture is ignored.
            this.Send(subject, body, string.Empty);
        }
    }
}
