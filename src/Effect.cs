using UnityEngine;

/// <summary>
/// One visual effect made from a prefab by EffectManager. A one-shot effect removes itself once its
/// duration has run; a looping one stays until Stop is called (the construction dust of a building
/// stays until the building is done).
/// </summary>
public class Effect : MonoBehaviour
{
	#region Variable
	[SerializeField]
	private bool m_bLoop = false;

	/// <summary> Seconds a one-shot effect lasts before it removes itself. </summary>
	[SerializeField]
	private float m_fDuration = 2.0f;

	private float m_fTime;
	#endregion

	#region Properties
	public EEffect EEffect { get; private set; }

	public bool IsLoop { get { return m_bLoop; } }
	#endregion

	#region MonoBehaviour
	private void Update()
	{
		if (m_bLoop)
			return;

		m_fTime += Time.deltaTime;
		if (m_fTime >= m_fDuration)
		{
			Stop();
		}
	}
	#endregion

	#region Play/Stop
	/// <summary> Starts the effect's clock; EffectManager calls it once the effect is placed. </summary>
	public void Play(EEffect eEffect)
	{
		EEffect = eEffect;
		m_fTime = 0f;
		gameObject.SetActive(true);
	}

	/// <summary> Removes the effect from the map. </summary>
	public void Stop()
	{
		Destroy(gameObject);
	}
	#endregion

	#region Sorting
	/// <summary> Draws every renderer of the effect in the sorting layer of the object it sits on. </summary>
	public void SetSortingLayer(string sortingLayerName)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.sortingLayerName = sortingLayerName;
		}
	}

	public void SetOrderInLayer(int sortingOrder)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			renderer.sortingOrder = sortingOrder;
		}
	}
	#endregion
}
