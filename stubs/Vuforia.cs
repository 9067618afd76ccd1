// Stand-in for Vuforia's Unity behaviours: tracking events, with a host call (SetStatus) that
// changes a target's status; the camera behaviours are plain behaviours.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND = -1, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        /// <summary>Host: the target's status changes, and each handler hears of it.</summary>
        public void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            foreach (ITrackableEventHandler handler in handlers.ToArray()) handler.OnTrackableStateChanged(previous, status);
        }
    }

    public class VuforiaBehaviour : MonoBehaviour { }

    public class VideoBackgroundBehaviour : MonoBehaviour { }
}

/// <summary>Stand-in for Vuforia's initialization error handler: a plain behaviour.</summary>
public class DefaultInitializationErrorHandler : MonoBehaviour { }
