/*
 * Plays two independent frame sequences on this object: textures swapped into the mesh renderer's
 * material as _MainTex, and sprites on the SpriteRenderer. Both share m_duration, split evenly
 * over their own frame counts, and each runs only when it has frames.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	public bool			m_loop = true;
	public Texture2D[]	m_animationTexture;
	public Sprite[]		m_animationSprite;
	public float		m_duration;

	private float		m_textureFrameTime;
	private float		m_spriteFrameTime;
	private MeshRenderer m_meshRenderer;
	private SpriteRenderer m_spriteRenderer;

	private int			m_curTextureIdx;
	private float		m_curTextureDuration;
	private int			m_curSpriteIdx;
	private float		m_curSpriteDuration;

	void Awake()
	{
		m_meshRenderer = this.GetComponent<MeshRenderer>();
		m_spriteRenderer = this.GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		if( m_animationTexture.Length > 0 && m_meshRenderer.material != null )
		{
			// Recomputed every frame, so edits to m_duration apply at once. For example, 1 s over
			// 4 textures gives 0.25 s per frame.
			m_textureFrameTime= m_duration / m_animationTexture.Length;

			m_curTextureDuration += Time.deltaTime;
			if( m_curTextureDuration > m_textureFrameTime )
			{
				// Resetting to zero rather than subtracting drops the leftover time. The first
				// swap shows index 1, and a non-looping run stays on the last frame.
				m_curTextureDuration = 0f;
				++m_curTextureIdx;

				if( m_curTextureIdx >= m_animationTexture.Length )
				{
					if( m_loop )
					{
						m_curTextureIdx = 0;
					}
					else
					{
						m_curTextureIdx = m_animationTexture.Length - 1;
					}
				}
				
				m_meshRenderer.material.SetTexture( "_MainTex" , m_animationTexture[m_curTextureIdx] );
			}
		}

		if( m_animationSprite.Length > 0 && m_spriteRenderer != null )
		{
			m_spriteFrameTime = m_duration / m_animationSprite.Length;
			
			m_curSpriteDuration += Time.deltaTime;
			if( m_curSpriteDuration > m_spriteFrameTime )
			{
				m_curSpriteDuration = 0f;
				
				++m_curSpriteIdx;
				if( m_curSpriteIdx >= m_animationSprite.Length )
				{
					if( m_loop )
					{
						m_curSpriteIdx = 0;
					}
					else
					{
						m_curSpriteIdx = m_animationSprite.Length - 1;
					}
				}
				
				m_spriteRenderer.sprite = m_animationSprite[m_curSpriteIdx];
			}
		}
	}
}
