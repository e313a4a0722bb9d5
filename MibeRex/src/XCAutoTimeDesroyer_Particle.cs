using UnityEngine;

public class XCAutoTimeDesroyer_Particle : MonoBehaviour 
{
	public float m_duration;
	public ParticleSystem m_particle;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void Destroy()
	{
		XCSingleton<XCObjectPool>.instance.Destroy(gameObject);	
	}

	public void OnActive()
	{
		// Invoke finds the method by its string name, so renaming Destroy silently stops the
		// return to the pool.
		Invoke("Destroy",m_duration);
		if(m_particle!=null)
		{
			m_particle.Play();
		}
	}

	public void OnDeactive()
	{
		if(m_particle!=null)
		{
			m_particle.Stop();
		}
	}
}
