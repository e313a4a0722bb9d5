/*
 * While enabled, the component is registered with the back-button manager, which can call
 * OnSendMessage to forward a named message to the target object.
 */
using UnityEngine;
public class GUIBackbuttonCtrl : MonoBehaviour {
	public GameObject m_targetObject;
	public string  m_targetFunction;

	private GameObject m_selfGameObject;

	public GameObject SelfGameObject
	{
		get{
			// The GameObject is looked up on first access and then cached.
			if(null == m_selfGameObject)
				m_selfGameObject = gameObject;
		
			return m_selfGameObject;
		}
	}

	void Awake () {
	}

	void OnEnable()
	{
		BackButtonManager.instance.AddObjectReceiver(this);
	}

	void OnDisable()
	{
		BackButtonManager.instance.RemoveObjectReceiver(this);
	}

	public void OnSendMessage()
	{
		// With DontRequireReceiver, a target that has no matching method is silently ignored.
		m_targetObject.SendMessage(m_targetFunction,SendMessageOptions.DontRequireReceiver);
	}
}
