/*
 * Interface for sending mail with a subject and body, plus one attachment.
 */
using UnityEngine;

namespace Utils.Social.Internal
{
    public interface IMail
    {
        #region Public methods
        /// <summary>
        /// The attachement is passed here as a string.
        /// </summary>
        void Send(string subject, string body, string attachement);

        /// <summary>
        /// This overload takes the attachement as a Texture2D instead.
        /// </summary>
        void Send(string subject, string body, Texture2D attachement);
        #endregion
    }
}
