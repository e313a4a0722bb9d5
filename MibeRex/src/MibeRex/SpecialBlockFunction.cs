/*
 * Base class for special-block behaviour. It has a factory for single special types and a factory
 * that picks a function for a pair of mixed types. It also stores the two blocks of a mix and
 * offers helpers that bomb or preview a square area around a cell. InitMixSpecialBlocksAction
 * stores the pair and then calls the OnInitMixSpecialBlocksAction hook. MixPlayGridEffect with two
 * blocks finds the pair's function and hands the preview to it.
 */
using UnityEngine;
using Google2u;

namespace MibeRex
{
	public class SpecialBlockFunction : BlockFunctionDelegate
	{

		/// <summary>
		/// Set by both InitMixSpecialBlocksAction and the two-block MixPlayGridEffect, and read
		/// through MixedBlockA and MixedBlockB.
		/// </summary>
		private BlockController m_blockA;
		private BlockController m_blockB;
		
		/// <summary>
		/// Hold what GetBlockData returned for each block when InitMixSpecialBlocksAction ran.
		/// </summary>
		protected BlockData m_blockDataA;		
		protected BlockData m_blockDataB;		
		
		/// <summary>
		/// Any type not listed in the switch, such as BLOCK_NORMAL, makes this return null.
		/// </summary>
		public static SpecialBlockFunction CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE type)
		{
			SpecialBlockFunction specialBlockFunc = null;
			switch (type) {
			case SPECIAL_BLOCK_TYPE.BLOCK_BOMB:
				specialBlockFunc = new BlockBombFunction();
				break;
			case SPECIAL_BLOCK_TYPE.BLOCK_COLORING:
				specialBlockFunc = new BlockColoringFunction();
				break;
			case SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB:
				specialBlockFunc = new BlockColumnFunction();
				break;
			case SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB:
				specialBlockFunc = new BlockRowFunction();
				break;
			case SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE:
				specialBlockFunc = new BlockGuidedMissileFunction();
				break;
			case SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW:
				specialBlockFunc = new BlockRainbowFunction();
				break;
			case SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB:
				specialBlockFunc = new BlockCrossFunction();
				break;
			}
			
			return specialBlockFunc;
		}

		public virtual SpecialBlockEffectDataRow GetSpecialBlockEffectData()
		{
			if (blockController != null) {
				// The special type's enum name is used as the row id. Without a block controller
				// the result is null.
				return SpecialBlockEffectData.Instance.GetRow(blockController.SpecialBlockType.ToString());
			}
			return null;
		}
		
		public override BLOCK_FUNCTION_TYPE BlockFunctionType {
			get {
				return BLOCK_FUNCTION_TYPE.SPECIAL;
			}
		}
		
		public override void DoSpecialBlockAction (bool isBomb, QUAD_8DIRECTION direction)
		{
			
		}
		
		public BlockController MixedBlockA {
			get {
				return m_blockA;
			}
		}
		
		public BlockController MixedBlockB {
			get {
				return m_blockB;
			}
		}		

		public BlockData MixedBlockDataA {
			get {
				return m_blockDataA;
			}
		}
		
		public BlockData MixedBlockDataB {
			get {
				return m_blockDataB;
			}
		}		
		
		/// <summary>
		/// The hook is called last, so overrides such as MixRainbowFunction's can already read the
		/// stored blocks and their data.
		/// </summary>
		public override void InitMixSpecialBlocksAction (BlockController a, BlockController b)
		{
			Init (a);
			m_blockA = a;
			m_blockB = b;
			
			m_blockDataA = a.GetBlockData();
			m_blockDataB = b.GetBlockData();
			
			OnInitMixSpecialBlocksAction ();
		}

		public virtual void OnInitMixSpecialBlocksAction ()
		{

		}
		
		/// <summary>
		/// If no function matches the pair, only block A plays its normal preview. Otherwise both
		/// cells are marked for explosion and the pair's function draws the preview, receiving this
		/// object as the first argument.
		/// </summary>
		public override void MixPlayGridEffect (BlockController blockA, BlockController blockB)
		{
			m_blockA = blockA;
			m_blockB = blockB;

			SpecialBlockFunction specialBlockFunction = GetMixSpecialBlockFunction(blockA.SpecialBlockType, blockB.SpecialBlockType);

			if (specialBlockFunction == null) {
				m_blockA.PlayGridEffect(false, QUAD_8DIRECTION.CENTER);
				return;
			}
			
			XCSingleton<GameManager>.instance.OnExplosionMark(m_blockA.CellIndex.Index);
			XCSingleton<GameManager>.instance.OnExplosionMark(m_blockB.CellIndex.Index);
			specialBlockFunction.MixPlayGridEffect(this, m_blockA, m_blockB);
		}
		
		public virtual void MixPlayGridEffect (SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			
		}
		
		/// <summary>
		/// The first matching branch wins, and each pair is matched regardless of order. Rainbow
		/// with coloring skips the general rainbow branch and reaches MixColoringRainbow. Rainbow
		/// with rainbow is caught one branch earlier. A pair that matches no branch returns null.
		/// </summary>
		public static SpecialBlockFunction GetMixSpecialBlockFunction (SPECIAL_BLOCK_TYPE a, SPECIAL_BLOCK_TYPE b)
		{
			SpecialBlockFunction specialBlockFunc = null;

			if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, a, b))
				specialBlockFunc = new MixGuidedMissileFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, a, b))
				specialBlockFunc = new MixGuidedColumnFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, a, b))
				specialBlockFunc = new MixGuidedRowFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, a, b) || 
			         IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, a, b) || 
			         IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, a, b) )
				specialBlockFunc = new MixColumnRowFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB, a, b) || 
			         IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, a, b) || 
			         IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, a, b))
				specialBlockFunc = new MixCrossCrossFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, a, b))
				specialBlockFunc = new MixBombColumnFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, a, b))
				specialBlockFunc = new MixBombRowFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB, a, b))
				specialBlockFunc = new MixBombCrossFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, a, b))
				specialBlockFunc = new MixGuidedBombFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_BOMB, SPECIAL_BLOCK_TYPE.BLOCK_BOMB, a, b))
				specialBlockFunc = new MixBombBombFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW, SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW, a, b))
				specialBlockFunc = new MixRainbowRainbowFunction();
			else if ((a == SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW || b == SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW) &&
			         !IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLORING, SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW, a, b))
				specialBlockFunc = new MixRainbowFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLORING, SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, a, b) ||
			         IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLORING, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, a, b))
				specialBlockFunc = new MixColoringOtherFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLORING, SPECIAL_BLOCK_TYPE.BLOCK_BOMB, a, b))
				specialBlockFunc = new MixColoringOtherFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLORING, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, a, b))
				specialBlockFunc = new MixColoringOtherFunction();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLORING, SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW, a, b))
				specialBlockFunc = new MixColoringRainbow();
			else if (IsMatchedEffect(SPECIAL_BLOCK_TYPE.BLOCK_COLORING, SPECIAL_BLOCK_TYPE.BLOCK_COLORING, a, b))
				specialBlockFunc = new MixColoringColoring();
			
			return specialBlockFunc;				
		}
		
		/// <summary>
		/// Bombs a (2r+1) square around this block and skips off-board cells. Each cell's deleting
		/// order is its ring distance. Radius 1 gives the center order 0 and the eight neighbors 1.
		/// </summary>
		public void BombingRange(int damage, int radius)
		{
			for (int x = -radius; x <= radius; ++x) {
				for (int y = -radius; y <= radius; ++y) {
					CellIndex2 cur = this.blockController.CellIndex + new CellIndex2(x, y);
					
					if (!XCSingleton<GameManager>.instance.IsValidTileXY(cur))
						continue;
					
					// For offset x = -2, y = 1 the order is max(2, 1) = 2.
					int deletingOrder = Mathf.Max(new int[] { Mathf.Abs(x), Mathf.Abs(y) });
					// Each cell is bombed with the given damage, using this block's data and
					// DeletingTag, in the CENTER direction.
					XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, cur.Index, QUAD_8DIRECTION.CENTER, blockController.DeletingTag, deletingOrder, string.Empty);
				}
			}
		}
		
		/// <summary>
		/// Previews the same (2r+1) square around a cell. A block found in the preview grid plays
		/// its highlight, and an empty cell is marked for explosion instead. Radius 0 covers only
		/// the centre.
		/// </summary>
		public static void BombingRangePlayGridEffect(CellIndex2 center, int radius)
		{
			for (int x = -radius; x <= radius; ++x) {
				for (int y = -radius; y <= radius; ++y) {
					CellIndex2 cur = center + new CellIndex2(x, y);
					
					if (!XCSingleton<GameManager>.instance.IsValidTileXY(cur))
						continue;
					
					BlockController bc = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cur.x, cur.y);
					if (bc != null) {
						bc.PlayGridEffect(true, QUAD_8DIRECTION.CENTER);
					} else {
						XCSingleton<GameManager>.instance.OnExplosionMark(cur.Index);
					}
				}
			}
		}
		
		public void BombingRangePlayGridEffect(int radius)
		{
			// Centres on PreviewCellIndex, not on the CellIndex that BombingRange uses.
			BombingRangePlayGridEffect(blockController.PreviewCellIndex, radius);
		}
		
		/// <summary>
		/// Compares the pair without regard to order. Column and row therefore match the pattern
		/// (ROW, COLUMN) as well as (COLUMN, ROW).
		/// </summary>
		public static bool IsMatchedEffect (
			SPECIAL_BLOCK_TYPE typeA,
			SPECIAL_BLOCK_TYPE typeB,
			SPECIAL_BLOCK_TYPE blockA,
			SPECIAL_BLOCK_TYPE blockB)
		{
			if (typeA == blockA && typeB == blockB)
				return true;
			
			if (typeA == blockB && typeB == blockA)
				return true;
			
			return false;
		}
	}
}
