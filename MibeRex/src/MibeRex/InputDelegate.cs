/*
 * Base input handler for dragging blocks. UpdateInput routes each frame to mouse handling in the
 * editor and to touch handling elsewhere, and both are empty virtual hooks for subclasses. It
 * keeps the touched block, the list of dragged blocks, and two lists of cells that restrict where
 * a drag may start and where it may end; the protected checks consult these lists. Init stores the
 * GameManager that subclasses reach through gameManager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	public class InputDelegate : IInputDelegate
	{
		/// <summary>
		/// Static, so setting it stops input for every instance until it is cleared.
		/// </summary>
		public static bool BlockGameInput = false;
		private BlockController m_touchableBlock;
		private GameManager m_gameManager;
		private bool m_isEndInput;

		public BlockController DraggingCenterBlock
		{
			get
			{
				// Prefers the touched block, falls back to the first dragged block, and returns
				// null when neither exists.
				if( m_touchableBlock == null )
				{
					if( m_draggingBlocks.Count > 0 )
					{
						return m_draggingBlocks[0];
					}
				}else{
					return m_touchableBlock;
				}
				return null;
			}
		}

		public BlockController touchableBlock
		{
			get{ return m_touchableBlock; }
			set{ m_touchableBlock = value; }
		}

		private List<BlockController> m_draggingBlocks = new List<BlockController>();
		public List<BlockController> draggingBlocks
		{
			get
			{
				return m_draggingBlocks; 
			}
		}
		
		public GameManager gameManager
		{
			get{ return m_gameManager; }
		}

		protected List<BlockController> m_prevOverlappedBlocks = new List<BlockController>();

		public virtual Vector3 ConvertInputPositionToWorldPosition( Vector3 inputPosition, float customZOrder = 0.0f )
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint( inputPosition );
			// The camera's depth result is discarded in favor of customZOrder, which defaults to
			// 0.
			pos.z = customZOrder;
			return pos;
		}

		private List<CellIndex2> m_restrictDraggableCell = new List<CellIndex2>();
		private List<CellIndex2> m_restrictMovableCell = new List<CellIndex2>();

		public void AddRestrictDraggableCell( CellIndex2 cellIndex )
		{
			m_restrictDraggableCell.Add( cellIndex );
		}

		public void ClearRestrictDraggableCell()
		{
			m_restrictDraggableCell.Clear();
		}

		public void AddRestrictMovableCell( CellIndex2 cellIndex )
		{
			m_restrictMovableCell.Add( cellIndex );
		}

		public void ClearRestrictMovableCell()
		{
			m_restrictMovableCell.Clear();
		}

		public bool IsEndInput 
		{
			// Read-once: a true read clears the flag, so only the first caller after SetEndInput
			// sees true.
			get
			{
				if( m_isEndInput )
				{
					m_isEndInput = false;
					return true;
				}
				return false;
			}
		}

		public void SetEndInput()
		{
			m_isEndInput = true;
		}

		public virtual void FinishInput() {}
		
		public void Init( GameManager gameManager )
		{
			m_gameManager = gameManager;
		}

		public void UpdateInput()
		{
			if( BlockGameInput )
			{
				return;
			}
			
			if( Application.isEditor )
			{
				UpdateMouseInput();
			}else{
				UpdateTouchInput();
			}
		}

		/*
		 * ドラッグ開始できるブロックを制限
		 * true: 制限なし
		 * false: できない
		 */
		protected bool CheckDraggableBlock()
		{
			//制限がかかっているなら
			if( m_restrictDraggableCell.Count > 0 )
			{
				//ドラッグをしている場合は、ドラッグしたブロックの反応可能かどうかをかえす。
				if( draggingBlocks.Count > 0 )
				{
					// The first dragged block's cell must be in the list. With nothing dragged,
					// the touched block's cell is checked instead, and with neither one the check
					// passes.
					for( int i = 0; i < m_restrictDraggableCell.Count; i ++ )
					{
						if( m_restrictDraggableCell[i] == draggingBlocks[0].CellIndex )
						{
							return true;
						}
					}
					return false;
				}else{
					//ここに来るとき、ドラッグしているブロックは必ずタッチされている
					if( touchableBlock != null )
					{
						for( int i = 0; i < m_restrictDraggableCell.Count; i ++ )
						{
							if( m_restrictDraggableCell[i] == touchableBlock.CellIndex )
							{
								return true;
							}
						}
						return false;				
					}
				}
			}
			return true;
		}

		/*
		 * 移動可能なブロックを制限
		 * true: 制限なし
		 * false: できない
		 */
		protected bool CheckMovableBlock()
		{
			// Cells are paired by index: the position of the dragged block's start cell in the
			// draggable list picks the required preview cell in the movable list. With draggable
			// [A, B] and movable [X, Y], a drag from B must preview at Y. A start cell not in the
			// list uses index 0, and the clamp keeps the index inside a shorter movable list.
			if( m_restrictMovableCell.Count > 0 )
			{
				if( draggingBlocks.Count > 0 )
				{
					int n = 0;
					for( int i = 0; i < m_restrictDraggableCell.Count; i ++ )
					{
						if( m_restrictDraggableCell[i] == draggingBlocks[0].CellIndex )
						{
							n = i;
							break;
						}
					}
					n = Mathf.Clamp( n, 0, m_restrictMovableCell.Count - 1 );
					
					if( m_restrictMovableCell[n] == draggingBlocks[0].PreviewCellIndex )
					{					
						return true;
					}
					return false;
				}
			}
			// No restriction, or nothing being dragged, allows the move.
			return true;
		}
		
		public virtual void StartInputPhase(){}

		public virtual void UpdateTouchInput(){}
		public virtual void UpdateMouseInput(){}	
		public virtual void UpdateBlockFace(){}
	}
}
