/*
 * Sends mail through a native Android plugin object. Send passes the subject, the body, three null
 * arguments and either null or a one-element array holding the prefixed attachment path to the
 * plugin's SendMail method. The Texture2D overload first encodes the image as JPEG and writes it
 * to the persistent folder as attachment.jpg. It then sends whatever path FileHelper.Write
 * returns. Without a plugin, an error is logged and no mail is sent.
 */
using UnityEngine;
using Utils;
using Utils.Core;

namespace Utils.Social.Internal
{
    public class MailAndroid : IMail
    {
        private AndroidJavaObject _plugin;

        public MailAndroid()
        {
            _plugin = AndroidNative.Plugin(AndroidNative.PLUGIN_SOCIAL);
        }

        public void Send(string subject, string body, string attachement)
        {
            Debug.Log("sending mail with attachment: " + attachement);
            if(_plugin != null)
            {
                _plugin.Call("SendMail", new object[] { subject, body, null, null, null,
                    string.IsNullOrEmpty(attachement)? null : new string[] { FileHelper.FilePathPrefix(attachement) }});
            }
            else
            {
                SingletonObject<Utils.Core.Logger>.instance.LogError("Plugin is null");
            }
        }

        public void Send(string subject, string body, Texture2D attachement)
        {
            Send(subject, body, FileHelper.Write("attachment.jpg", attachement.EncodeToJPG(), FileHelper.EFolder.PERSISTENT));
        }
    }
}
