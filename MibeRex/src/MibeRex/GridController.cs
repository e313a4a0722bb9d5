/*
 * Draws one board cell's fill and its border against empty neighbours, and toggles the cell's
 * overlay sprites such as selection, explosion mark and hints. Init resets the overlays, hides all
 * direction sprites, and returns early for a blank cell. Otherwise it fills the centre and checks
 * the eight neighbours through GameManager, treating a blank block or an invalid tile as empty.
 * Edges that face empty neighbours are shown. Each diagonal then gets a corner sprite, a full
 * sprite or none, based on its two adjacent edges, and the edge end pieces are trimmed or swapped
 * to fit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	public class GridController : MonoBehaviour
	{
		public List<DirectionSprite>		m_directionSprites = new List<DirectionSprite>();
		public List<Sprite>					m_gridSprite = new List<Sprite>();
		public List<Sprite>					m_cornerSprite = new List<Sprite>();
		public SpriteRenderer				m_selectGridSprite;
		public SpriteRenderer				m_explosionMarkSprite;
		public SpriteRenderer				m_checkGridSprite;
		public SpriteRenderer				m_hintGridSprite;
		public SpriteRenderer				m_hintMoveSprite;

		/// <summary>
		/// Cell data passed to Init; it is only stored here and exposed through cellInfo.
		/// </summary>
		private CellInfo					m_cellInfo;


		// Getter
		public CellInfo cellInfo
		{
			get
			{
				return m_cellInfo;
			}
		}


		public void Init( int index, CellInfo cellInfo )
		{
			m_cellInfo = cellInfo;

			UnselectGrid();
			UnmarkExplosion();
			HintGridOff();
			HintMoveOff();
			ClearAllSprite();
			WaveSpriteOff();

			BlockController blockController = XCSingleton<GameManager>.instance.GetBlockByIndex( index );
			// A blank cell keeps every border and fill sprite hidden, since ClearAllSprite ran
			// above.
			if( blockController != null && blockController.GetBlockData().IsBlank )
			{
				return;
			}

			// Entry 8 of m_directionSprites and m_gridSprite is the cell's own fill, not a
			// neighbour.
			for( int i = 0; i < m_directionSprites[8].sprites.Count; ++i )
			{
				m_directionSprites[8].sprites[i].enabled = true;
				m_directionSprites[8].sprites[i].sprite = m_gridSprite[8];
			}

			CellIndex2 grid8Index = new CellIndex2( index, GameManager.MaxWidth, GameManager.MaxHeight );
			
			// True means the neighbour in that direction counts as empty: either a blank
			// middle-layer block, or no block on a position that is not a valid tile. No block on
			// a valid tile counts as filled.
			List<bool> borderSpriteState = new List<bool>();
			for( int i = 0; i < GameManager.Quad8Direction.Length; ++i )
			{
				CellIndex2 pos = grid8Index + GameManager.Quad8Direction[i];

				BlockController block = XCSingleton<GameManager>.instance.GetBlockByXY( pos.x, pos.y, BLOCK_LAYER.MIDDLE );
				
				if( block == null )
				{
					if( XCSingleton<GameManager>.instance.IsValidTileXY( pos ) )
					{
						borderSpriteState.Add( false );
					}
					else
					{
						borderSpriteState.Add( true );
					}
					
					continue;
				}
				
				if( block.GetBlockData().IsBlank )
				{
					borderSpriteState.Add( true );
				}
				else
				{
					borderSpriteState.Add( false );
				}
			}

			// Relies on m_directionSprites entries 0 to 7 lining up with Quad8Direction by index.
			// All sprites were disabled earlier, so only edges facing empty neighbours become
			// visible.
			for( int borderIndex = 0; borderIndex < m_directionSprites.Count; ++borderIndex )
			{
				if( borderIndex == 8 )
					continue;
				
				if( borderSpriteState[borderIndex] )
				{
					for( int j = 0; j < m_directionSprites[borderIndex].sprites.Count; ++j )
					{
						m_directionSprites[borderIndex].sprites[j].enabled = true;
					}
				}
			}

			// 3
			List<SpriteRenderer> diagonalSprites = null;
			Sprite diagonalSprite = null;

			// Diagonal 5 sits between edges 0 and 2. Both edges filled with the diagonal empty
			// gives cornerSprite[0]; all three empty gives gridSprite[5]; any other mix leaves it
			// null.
			diagonalSprites = m_directionSprites[5].sprites;
			if( !borderSpriteState[0] && !borderSpriteState[2] && borderSpriteState[5] )
			{
				diagonalSprite = m_cornerSprite[0];
			}
			else if( borderSpriteState[0] && borderSpriteState[2] && borderSpriteState[5] )
			{
				diagonalSprite = m_gridSprite[5];
			}

			for( int i = 0; i < diagonalSprites.Count; ++i )
			{
				diagonalSprites[i].sprite = diagonalSprite;
			}

			// Both edges are empty around a filled diagonal. The end of edge 0 at this corner
			// becomes cornerSprite[1], and the matching end of edge 2 is cleared. Each edge list
			// needs at least three sprites for these indices.
			if( borderSpriteState[0] && borderSpriteState[2] && !borderSpriteState[5] )
			{
				m_directionSprites[5].sprites[0].sprite = null;
				m_directionSprites[0].sprites[0].sprite = m_cornerSprite[1];
				m_directionSprites[2].sprites[2].sprite = null;
			}		
			else if( !borderSpriteState[0] && !borderSpriteState[5] && borderSpriteState[2] )
			{
				m_directionSprites[2].sprites[2].sprite = null;
			}
			else if( borderSpriteState[0] && !borderSpriteState[5] && !borderSpriteState[2] )
			{			
				m_directionSprites[0].sprites[0].sprite = null;
			}
			
			// 4
			diagonalSprite = null;

			// Same corner rules for diagonal 4 between edges 0 and 3; the inner-corner case is
			// tested first here, so it keeps diagonalSprite null.
			diagonalSprites = m_directionSprites[4].sprites;
			if( borderSpriteState[0] && borderSpriteState[3] && !borderSpriteState[4] )
			{
				m_directionSprites[4].sprites[0].sprite = null;
				m_directionSprites[0].sprites[2].sprite = m_cornerSprite[0];
				m_directionSprites[3].sprites[2].sprite = null;
			}		
			else if( !borderSpriteState[0] && !borderSpriteState[3] && borderSpriteState[4] )
			{
				diagonalSprite = m_cornerSprite[1];
			}
			else if( borderSpriteState[0] && borderSpriteState[3] && borderSpriteState[4] )
			{
				diagonalSprite = m_gridSprite[4];
			}

			for( int i = 0; i < diagonalSprites.Count; ++i )
			{
				diagonalSprites[i].sprite = diagonalSprite;
			}

			if( !borderSpriteState[0] && !borderSpriteState[4] && borderSpriteState[3] )
			{
				m_directionSprites[3].sprites[2].sprite = null;
			}		
			else if( borderSpriteState[0] && !borderSpriteState[4] && !borderSpriteState[3] )
			{			
				m_directionSprites[0].sprites[2].sprite = null;
			}

			// 7
			diagonalSprite = null;
			
			// Diagonal 7 uses edges 1 and 2 and diagonal 6 uses edges 1 and 3. Both follow the
			// diagonal 4 pattern with their own corner sprite indices and edge ends.
			diagonalSprites = m_directionSprites[7].sprites;
			if( borderSpriteState[1] && borderSpriteState[2] && !borderSpriteState[7] )
			{
				m_directionSprites[7].sprites[0].sprite = null;
				m_directionSprites[1].sprites[0].sprite = m_cornerSprite[3];
				m_directionSprites[2].sprites[0].sprite = null;
			}		
			else if( !borderSpriteState[1] && !borderSpriteState[2] && borderSpriteState[7] )
			{
				diagonalSprite = m_cornerSprite[2];
			}
			else if( borderSpriteState[1] && borderSpriteState[2] && borderSpriteState[7] )
			{
				diagonalSprite = m_gridSprite[7];
			}

			for( int i = 0; i < diagonalSprites.Count; ++i )
			{
				diagonalSprites[i].sprite = diagonalSprite;
			}

			if( !borderSpriteState[1] && !borderSpriteState[7] && borderSpriteState[2] )
			{
				m_directionSprites[2].sprites[0].sprite = null;
			}		
			else if( borderSpriteState[1] && !borderSpriteState[7] && !borderSpriteState[2] )
			{			
				m_directionSprites[1].sprites[0].sprite = null;
			}

			// 6
			diagonalSprite = null;

			diagonalSprites = m_directionSprites[6].sprites;
			if( borderSpriteState[1] && borderSpriteState[3] && !borderSpriteState[6] )
			{
				m_directionSprites[6].sprites[0].sprite = null;
				m_directionSprites[1].sprites[2].sprite = m_cornerSprite[2];
				m_directionSprites[3].sprites[0].sprite = null;
			}		
			else if( !borderSpriteState[1] && !borderSpriteState[3] && borderSpriteState[6] )
			{
				diagonalSprite = m_cornerSprite[3];
			}
			else if( borderSpriteState[1] && borderSpriteState[3] && borderSpriteState[6] )
			{
				diagonalSprite = m_gridSprite[6];
			}

			for( int i = 0; i < diagonalSprites.Count; ++i )
			{
				diagonalSprites[i].sprite = diagonalSprite;
			}

			if( !borderSpriteState[1] && !borderSpriteState[6] && borderSpriteState[3] )
			{
				m_directionSprites[3].sprites[0].sprite = null;
			}		
			else if( borderSpriteState[1] && !borderSpriteState[6] && !borderSpriteState[3] )
			{			
				m_directionSprites[1].sprites[2].sprite = null;
			}

			if( m_checkGridSprite != null )
			{
				if( grid8Index.y % 1 == 0 )
				{
					if( grid8Index.x % 1 == 0 )
					{
						m_checkGridSprite.enabled = true;
					}
				}
				else
				{
					if( grid8Index.x % 2 != 0 )
					{
						m_checkGridSprite.enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Only disables the renderers; the assigned sprites are left in place.
		/// </summary>
		public void ClearAllSprite()
		{
			for( int i = 0; i < m_directionSprites.Count; ++i )
			{
				for( int j = 0; j < m_directionSprites[i].sprites.Count; ++j )
				{
					m_directionSprites[i].sprites[j].enabled = false;
				}
			}
		}

		public void SelectGrid()	
		{
			m_selectGridSprite.enabled = true;
		}

		public void UnselectGrid()
		{
			m_selectGridSprite.enabled = false;
		}

		public void MarkExplosion()
		{
			m_explosionMarkSprite.enabled = true;
		}

		public void UnmarkExplosion()
		{
			m_explosionMarkSprite.enabled = false;
		}

		/// <summary>
		/// Reports the explosion mark's visibility, which MarkExplosion and UnmarkExplosion set.
		/// </summary>
		public bool IsMakrExplosionOn()
		{
			return m_explosionMarkSprite.enabled;
		}

		public void WaveSpriteOn()
		{

		}

		public void WaveSpriteOff()
		{

		}

		public void HintGridOn()
		{
			m_hintGridSprite.enabled = true;
		}

		public void HintGridOff()
		{
			m_hintGridSprite.enabled = false;
		}

		public void HintMoveOn()
		{
			m_hintMoveSprite.enabled = true;
		}

		public void HintMoveOff()
		{
			m_hintMoveSprite.enabled = false;
		}
	}
}
