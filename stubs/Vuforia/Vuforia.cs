// Stand-in for Vuforia, the AR camera and tracker, which can't run here. The host reports targets found and lost
// (TrackableBehaviour.SetStatus) and shows the camera a frame (CameraDevice.SetFrame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaBehaviour : MonoBehaviour
    {
        Action started, trackablesUpdated;
        bool hasStarted;

        public void RegisterVuforiaStartedCallback(Action callback)
        {
            started += callback;
            if (hasStarted) callback();
        }

        public void UnregisterVuforiaStartedCallback(Action callback) { started -= callback; }
        public void RegisterTrackablesUpdatedCallback(Action callback) { trackablesUpdated += callback; }
        public void UnregisterTrackablesUpdatedCallback(Action callback) { trackablesUpdated -= callback; }

        void Start()
        {
            hasStarted = true;
            if (started != null) started();
        }

        /// <summary>The trackables are updated once a camera frame.</summary>
        void Update()
        {
            if (trackablesUpdated != null) trackablesUpdated();
        }
    }

    public class Image
    {
        public enum PIXEL_FORMAT { UNKNOWN_FORMAT, RGB888 }

        public byte[] Pixels { get; internal set; }
        public int BufferWidth { get; internal set; }
        public int BufferHeight { get; internal set; }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

        internal static CameraDevice instance;
        Image frame;

        public static CameraDevice Instance { get { return instance ?? (instance = new CameraDevice()); } }

        /// <summary>Host side: the focus mode last set.</summary>
        public FocusMode focusMode { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            focusMode = mode;
            return true;
        }

        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled) { return format == Image.PIXEL_FORMAT.RGB888; }

        /// <summary>The frame the host set, or null when there is none.</summary>
        public Image GetCameraImage(Image.PIXEL_FORMAT format) { return frame; }

        /// <summary>Host side: what the camera sees, as RGB888 pixels; null for no frame.</summary>
        public void SetFrame(byte[] rgb, int width, int height)
        {
            frame = rgb == null ? null : new Image { Pixels = rgb, BufferWidth = width, BufferHeight = height };
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; } = true;

        public bool Start()
        {
            IsActive = true;
            return true;
        }

        public void Stop() { IsActive = false; }
    }

    public class ObjectTracker : Tracker { }

    public class TrackerManager
    {
        internal static TrackerManager instance;
        readonly ObjectTracker objectTracker = new ObjectTracker();

        public static TrackerManager Instance { get { return instance ?? (instance = new TrackerManager()); } }

        public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        Status status;

        public string TrackableName { get { return name; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        /// <summary>Host side: the camera finds or loses the target. Reported only while the object tracker runs
        /// and the behaviour is enabled and active.</summary>
        public void SetStatus(Status newStatus)
        {
            if (!enabled || !gameObject.activeInHierarchy || !TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive) return;
            var previous = status;
            status = newStatus;
            foreach (var handler in handlers.ToArray()) handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }

    public class ObjectTargetBehaviour : TrackableBehaviour { }

    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }

    public abstract class CylinderTargetAbstractBehaviour : MonoBehaviour { }
}
