using UnityEngine;

/// <summary>
/// Gui follow clear condition.
/// </summary>
public class GUIFollowClearCondition : MonoBehaviour
{
	#region only get/set property
	Transform m_selfTransform;
	#endregion

	#region GetSet Property
	public Transform SelfTransform
	{
		get
		{
			if (m_selfTransform == null)
			{
				m_selfTransform = transform;
			}
			return m_selfTransform;
		}
	}
	#endregion GetSet Property
	#region don't serialized field.
	public int originalIndex;
	Transform m_originalTransform;
	#endregion

	#region Methods
	// Use this for initialization
	void Start()
	{
		// Looked up once; originalIndex must be set before Start, and later changes are ignored.
		m_originalTransform = XCSingleton<MibeRex.GameGUIManager>.instance.GetGUIClearConditionItem(originalIndex).transform;
	}
	// Update is called once per frame
	void Update()
	{
		// Copied every frame so the marker tracks its goal item as it moves.
		SelfTransform.position = m_originalTransform.position;
	}
	#endregion
}
