using UnityEngine;


public class UIRectController : MonoBehaviour
{
	public enum TimeToUpdate
	{
		None,
		OnEnable,
		OnStart,
	}

	[SerializeField] private TimeToUpdate m_update;
	[SerializeField] private UIRect[] m_rects;

	// Called just before any of the Update methods is called the first time
	private void Start()
	{
		// Each rect is refreshed at most at one of the two moments, chosen by m_update; None never
		// refreshes automatically.
		if (m_update == TimeToUpdate.OnStart)
			UpdateAnchors();
	}

	private void OnEnable()
	{
		if (m_update == TimeToUpdate.OnEnable)
			UpdateAnchors();
	}

	/// <summary>
	/// Skips a null array and null entries, so partly filled inspector lists are tolerated.
	/// </summary>
	public void UpdateAnchors()
	{
		if (m_rects == null)
		{
			return;
		}

		for (int i = 0; i < m_rects.Length; i++)
		{
			if (m_rects[i] == null)
			{
				continue;
			}

			m_rects[i].UpdateAnchors();
		}
	}
}
