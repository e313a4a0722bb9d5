/*
 * Guide bubble with three exclusive modes: a mix bubble that shows two blocks to be combined, a
 * use-available icon, and a use-unavailable icon. Each Active method moves the bubble, activates
 * it and switches on exactly one of the three child objects, so the last call decides what is
 * seen. DeactiveGuideBubble hides the whole bubble and leaves the children's states as they were.
 */
using UnityEngine;

namespace MibeRex
{
	public class GUISpecialBlockGuidePlus : MonoBehaviour 
	{
		private GameObject m_selfGameObject;
		private Transform m_selfTransform;
		
		/// <summary>
		/// This is cached on first use so that repeated calls reuse the stored reference.
		/// </summary>
		public GameObject SelfGameObject
		{
			get
			{
				if( null == m_selfGameObject )
				{
					m_selfGameObject = this.gameObject;
				}
				
				return m_selfGameObject;
			}
		}
		
		public Transform SelfTransform
		{
			get
			{
				if( null == m_selfTransform )
				{
					m_selfTransform = this.transform;
				}
				
				return m_selfTransform;
			}
		}
		
		public UnityEngine.SpriteRenderer m_blockASpriteRenderer;
		public UnityEngine.SpriteRenderer m_blockBSpriteRenderer;
		
		public GameObject m_mixBubble;
		
		public GameObject m_useAvailable;
		public UnityEngine.SpriteRenderer m_useAvailableSpriteRenderer;
		
		public GameObject m_useDisavailable;
		public UnityEngine.SpriteRenderer m_useDisavailableSpriteRenderer;

		public void ActiveGuideBubble( BlockController blockA, BlockController blockB, Vector3 position )
		{
			// If either block is missing, the bubble is left unchanged rather than hidden.
			if( null == blockA || null == blockB )
			{
				return;
			}
			
			// Both icons use sprite index 1 of each block's data.
			m_blockASpriteRenderer.sprite = blockA.GetBlockData().GetSprite( 1 );
			m_blockBSpriteRenderer.sprite = blockB.GetBlockData().GetSprite( 1 );
			
			SelfTransform.position = position;
			
			SelfGameObject.SetActive( true );
			m_mixBubble.SetActive( true );
			m_useAvailable.SetActive( false );
			m_useDisavailable.SetActive( false );
		}
		
		/// <summary>
		/// Unlike the mix mode, this mode takes its sprite from the caller.
		/// </summary>
		public void ActiveUseAvailable( Sprite sprite, Vector3 position )
		{						
			SelfTransform.position = position;
			
			SelfGameObject.SetActive( true );
			
			m_useAvailableSpriteRenderer.sprite = sprite;
			
			m_mixBubble.SetActive( false );
			m_useAvailable.SetActive( true );
			m_useDisavailable.SetActive( false );
		}
		
		public void ActiveUseDisavailable( Sprite sprite, Vector3 position )
		{
			SelfTransform.position = position;
			
			SelfGameObject.SetActive( true );
			
			m_useDisavailableSpriteRenderer.sprite = sprite;
			
			m_mixBubble.SetActive( false );
			m_useAvailable.SetActive( false );
			m_useDisavailable.SetActive( true );
		}
		
		public void DeactiveGuideBubble()
		{
			SelfGameObject.SetActive( false );
		}
		
		// Use this for initialization
		void Start () 
		{
			
		}
	
		// Update is called once per frame
		void Update () 
		{
			
		}
	}
}
