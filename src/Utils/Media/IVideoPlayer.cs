/*
 * Interface for full-screen playback with pause, resume, rewind, duration and size queries.
 */
using UnityEngine;

namespace Utils.Media
{
    public interface IVideoPlayer
    {
        /// <summary>
        /// Reports its outcome as a bool.
        /// </summary>
        bool PlayFullScreen(string url);
        void Pause();
        void Resume();
        void Rewind();
        float Duration();
        Vector2 Size();
    }
}
