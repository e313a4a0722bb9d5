/*
 * Keeps a block's sprite in step with its controller: init hides the renderer and, unless the
 * block data is blank, shows the sprite for the current HP. Damage and HP-restore hooks re-pick
 * the HP sprite, and respawn-wait swaps in a fixed sprite. Update writes m_spriteColor to the
 * shader's _Color_Add property only when it differs from the last value written.
 */
using UnityEngine;

namespace MibeRex
{
	public class BlockAnimationSprite : BlockAnimationBase
	{
		public SpriteRenderer m_spriteRenderer = null;

		public Color m_spriteColor = new Color();

		private Color m_cachedSpriteColor;
		private MaterialPropertyBlock m_material = null;
		private int m_colorID, m_addColorID;

		protected override void OnInit()
		{
			m_spriteRenderer.enabled = false;
			if (this.blockController.GetBlockData().IsBlank == true) return;

			// Black has alpha 1, so it differs from the zeroed cached colour and the next Update
			// writes it.
			m_spriteColor = Color.black;
			if (m_spriteRenderer.enabled == false) m_spriteRenderer.enabled = true;
			m_spriteRenderer.sprite = this.blockController.GetBlockData().GetSprite(this.blockController.CurHP);
		}

		protected override void OnPlayDamage()
		{
			m_spriteRenderer.sprite = this.blockController.GetBlockData().GetSprite(this.blockController.CurHP);
		}

		protected override void OnPlayRestoreHP()
		{
			m_spriteRenderer.sprite = this.blockController.GetBlockData().GetSprite(this.blockController.CurHP);
		}

		protected override void OnPlayRespawnWait()
		{
			m_spriteRenderer.sprite = this.blockController.GetBlockData().BlockRespawnWaitSprite;
		}

		public override void ChangeBlockAlpha(float alpha)
		{
			Color clr = m_spriteRenderer.color;
			clr.a = alpha;
			m_spriteRenderer.color = clr;
		}

		public override void ChangeBlockColor(Color color)
		{
			m_spriteRenderer.color = color;
		}
		
		void Update()
		{
			if(m_cachedSpriteColor != m_spriteColor)
			{
				m_cachedSpriteColor = m_spriteColor;

				if(m_material == null)
				{
					m_material = new MaterialPropertyBlock();
					m_colorID = Shader.PropertyToID("_Color");
					m_addColorID = Shader.PropertyToID("_Color_Add");
				}

				// Reading the renderer's current block first keeps any other properties already
				// set on it.
				m_spriteRenderer.GetPropertyBlock( m_material );
				m_material.SetColor(m_addColorID, m_spriteColor);
				m_spriteRenderer.SetPropertyBlock( m_material );
			}
		}
	}
}
