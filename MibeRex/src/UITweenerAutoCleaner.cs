/*
 * Restarts this object's UI tweens each time it is shown. Child tweeners are cached once in Awake,
 * played forward on every enable and reset to their start on disable, with null entries skipped.
 */
using UnityEngine;

public class UITweenerAutoCleaner : MonoBehaviour
{
	public UITweener[] allTweener
	{
		get
		{
			return this.m_tweeners;
		}
	}

	void Awake()
	{
		this.m_tweeners = this.GetComponentsInChildren<UITweener>();
	}
	
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	void OnEnable()
	{
		if ( this.m_tweeners != null )
		{
			for( int index = 0 ; index < this.m_tweeners.Length ; ++index )
			{
				if( this.m_tweeners[index] == null )
				{
					continue;
				}

				this.m_tweeners[index].PlayForward();
			}
		}
	}

	void OnDisable()
	{
		if ( this.m_tweeners != null )
		{
			for( int index = 0 ; index < this.m_tweeners.Length ; ++index )
			{
				if( this.m_tweeners[index] == null )
				{
					continue;
				}

				this.m_tweeners[index].ResetToBeginning();
			}
		}
	}

	private UITweener[] m_tweeners;
}
