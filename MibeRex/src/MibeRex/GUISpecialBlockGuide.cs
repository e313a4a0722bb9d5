/*
 * Speech bubble that shows the sprite of a special block at a given world position. Block data is
 * looked up from the block type and the special type. When the lookup finds nothing, the bubble is
 * left as it was. The GameObject and Transform are cached on first use.
 */
using UnityEngine;

namespace MibeRex
{
	public class GUISpecialBlockGuide : MonoBehaviour 
	{
		private GameObject m_selfGameObject;
		private Transform m_selfTransform;
		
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
		
		public UnityEngine.SpriteRenderer m_specialBlockSprite;
		
		public void ActiveGuideBubble( NewSpecialBlockInfo blockInfo, Vector3 position )
		{
			BlockData blockData = XCSingleton<ResourceManager>.instance.GetSpecialBlockData( blockInfo.blockType, blockInfo.specialBlockType );
			if( null == blockData )
			{
				return;
			}
		
			// The icon is always taken from sprite index 1 of the block data.
			m_specialBlockSprite.sprite = blockData.GetSprite( 1 );
			
			// The bubble is moved before it is activated, so it appears directly at the new
			// position.
			SelfTransform.position = position;
			
			SelfGameObject.SetActive( true );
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
