/*
 * Interface for saving a texture to the gallery and picking images or audio.
 */
using UnityEngine;

namespace Utils.Media.Internal
{
    public interface IMedia
    {
        void SaveToGallery(Texture2D picture, string withName = null);
        /// <summary>
        /// Both pick methods return nothing to the caller.
        /// </summary>
        void PickImage();
        void PickAudio();
    }
}
