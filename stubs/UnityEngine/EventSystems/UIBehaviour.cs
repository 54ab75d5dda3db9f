// Stand-in for the Unity engine's UnityEngine.EventSystems.UIBehaviour (the engine can't be had here):
// the base MonoBehaviour of the UI components, with the engine's overridable messages.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Base of every UI component. The engine calls these messages by name.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		#region Messages
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void OnTransformParentChanged() { }
		protected virtual void OnCanvasGroupChanged() { }
		#endregion

		#region State
		/// <summary> True while the component is enabled on an active object. </summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}

		/// <summary> True once the component has been destroyed. </summary>
		public bool IsDestroyed()
		{
			return this == null;
		}
		#endregion
	}
}
