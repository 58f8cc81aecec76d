/// <summary>
/// Names the events that EventManager keeps listener lists for.
/// </summary>
public enum CustomEventType
{
    OnTrackingFound,
    OnTrackingLost,
    OnShowUI,
    OnHideUI
}
