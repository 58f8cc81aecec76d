/*
 * Registers with the TrackableBehaviour on the same object and, on each status change, shows or
 * hides the renderers and colliders of all its children. DETECTED, TRACKED and EXTENDED_TRACKED
 * count as found, and every other status counts as lost. Each branch first raises its own C#
 * event, then toggles the components, and then broadcasts the change through EventManager.
 */
using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// A custom handler that implements the ITrackableEventHandler interface.
	/// </summary>
	public class DefaultTrackableEventHandler : MonoBehaviour,
												ITrackableEventHandler
	{
		#region PRIVATE_MEMBER_VARIABLES
		
		private TrackableBehaviour mTrackableBehaviour;
		
		#endregion // PRIVATE_MEMBER_VARIABLES

		public delegate void myEv1();
		public event myEv1 TrackingFound;

		public delegate void myEv2();
		public event myEv2 TrackingLost;

		#region UNTIY_MONOBEHAVIOUR_METHODS
		
		void Start()
		{
			// Without a TrackableBehaviour no registration happens, so this component never
			// receives status changes.
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour)
				{mTrackableBehaviour.RegisterTrackableEventHandler(this);}
		}
		
		#endregion // UNTIY_MONOBEHAVIOUR_METHODS
		
		
		#region PUBLIC_METHODS
		/// <summary>
		/// Implementation of the ITrackableEventHandler function called when the
		/// tracking state changes.
		/// </summary>
		public void OnTrackableStateChanged(
										TrackableBehaviour.Status previousStatus,
										TrackableBehaviour.Status newStatus)
		{
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				OnTrackingFound();
				// Subscribers to TrackingFound and the component toggling run before EventManager
				// is notified.
				EventManager.SendEvent(CustomEventType.OnTrackingFound,gameObject);
			}
			else
			{
				OnTrackingLost();
				EventManager.SendEvent(CustomEventType.OnTrackingLost,gameObject);
			}
		}
		#endregion // PUBLIC_METHODS
		
		#region PRIVATE_METHODS
		
		private void OnTrackingFound()
		{
			// The null check skips raising the event when nothing has subscribed.
			if (TrackingFound!=null){
				TrackingFound();
			}
			// Passing true includes children on inactive objects, so their components are toggled
			// as well.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			// Enable rendering:
			foreach (Renderer component in rendererComponents)
				component.enabled = true;

			// Enable colliders:
			foreach (Collider component in colliderComponents)
				component.enabled = true;
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		}
		
		private void OnTrackingLost()
		{
			// The lost branch mirrors the found branch, disabling the components instead, and
			// writes no log line.
			if (TrackingLost!=null){
				TrackingLost();
			}
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			// Disable rendering:
			foreach (Renderer component in rendererComponents)
				component.enabled = false;
			
			// Disable colliders:
			foreach (Collider component in colliderComponents)
				component.enabled = false;
		}
		#endregion // PRIVATE_METHODS
	}
}
