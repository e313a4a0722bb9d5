/*
 * At Start, sets the SpriteRenderer's sprite from the first entry whose language code matches the
 * current one. If nothing matches, the sprite is left unchanged.
 */
using UnityEngine;

public class GUILocalizationSprite : MonoBehaviour {
	public LocalSprite[] m_localSprite;
	private SpriteRenderer m_spriteRenderer = null;


	void Awake () {
		m_spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	void Start () {
		for(int i = 0; i < m_localSprite.Length; ++i)
		{
			if(m_localSprite[i].languageCode == DataManager.instance.LanguageCode)
			{
				m_spriteRenderer.sprite = m_localSprite[i].sprite;
				break;
			}
		}
	}
}
