/*
 * Handles two rainbow blocks mixed together by firing fish effects outward in square rings around
 * block A's cell. DoSpecialBlockAction records that cell as the centre. Each time
 * PlayingDeletingEffect is polled, it adds the frame time. Once _IntervalDeletingDuration has
 * passed, it widens the ring by one and sends a fish to each middle-layer block on it. When a fish
 * is destroyed, OnDestroyDeletingEffect bombs its target and drops it from the list.
 */
namespace MibeRex
{
	using UnityEngine;
	using System.Collections.Generic;
	using Google2u;

	public class MixRainbowRainbowFunction : SpecialBlockFunction
	{
		/// <summary>
		/// m_count is the current ring radius and m_time is the time since the last ring.
		/// m_isFinished stays true once set.
		/// </summary>
		private bool m_isFinished;
		private int m_count;
		private float m_time;
			
		/// <summary>
		/// The effect-data row that supplies the interval between rings.
		/// </summary>
		private Google2u.SpecialBlockEffectDataRow m_row;
		
		private CellIndex2 m_centerIndex;
		
		/// <summary>
		/// Fish effects still in flight. They keep PlayingDeletingEffect returning false.
		/// </summary>
		List<BlockEffectController> m_blockEffects = new List<BlockEffectController>();
		
		private string specialEffectID = string.Empty;
		
		protected override void OnInit ()
		{
			m_isFinished = false;
			m_count = 0;
			
			m_time = 0.0f;
			m_row = Google2u.SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_RAINBOW_RAINBOW);
			specialEffectID = "MIX_RAINBOW_RAINBOW";
			
			XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_crunch_crunch", string.Empty, false, 0, 1.0f);
		}
		
		public override bool PlayingDeletingEffect ()
		{
			if (m_isFinished)
				return true;
			
			// Returns false until the interval has built up. The timer then resets for the next
			// ring.
			m_time += Time.deltaTime;
			
			if (m_time < m_row._IntervalDeletingDuration)
				return false;
			
			m_time = 0.0f;
			++m_count;
			
			// The effect is assumed to be finished until a valid cell is found on the new ring. It
			// therefore ends at the first ring that lies wholly off the board.
			m_isFinished = true;
		
			for (int x = -m_count; x <= m_count; ++x) {
				for (int y = -m_count; y <= m_count; ++y) {
					if (x == 0 && y == 0)
						continue;
					// Keeps only perimeter cells, where |x| or |y| equals the radius. Radius 1
					// gives 8 cells and radius 2 gives 16.
					if (Mathf.Abs(x) != m_count && Mathf.Abs(y) != m_count)
						continue;

					CellIndex2 cur = m_centerIndex + new CellIndex2(x, y);
					
					if (!XCSingleton<GameManager>.instance.IsValidTileXY(cur))
						continue;
										
					m_isFinished = false;
					
					// An empty valid cell still keeps the effect going but gets no fish.
					BlockController bc = XCSingleton<GameManager>.instance.GetBlockByXY(cur.x, cur.y, BLOCK_LAYER.MIDDLE);
					
					if (bc == null)
						continue;
					
					CreateRainbowFish(bc);						
				}
			}
			
			// Fish still in flight keep the effect running after the rings pass the board edge.
			if (m_blockEffects.Count > 0)
				m_isFinished = false;
			
			return m_isFinished;
		}
		
		public BlockEffectController CreateRainbowFish(BlockController targetBlock)
		{
			GameObject obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_rainbow_fish", string.Empty);
			BlockEffectController blockEffect = obj.GetComponent<BlockEffectController>();
			blockEffect.Init(this.blockController, targetBlock, 0, false, OnDestroyDeletingEffect);
			
			m_blockEffects.Add(blockEffect);
			
			return blockEffect;
		}
		
		public void OnDestroyDeletingEffect(BlockEffectController blockEffect)
		{
			// Bombs the fish's target with damage 1 using block A's stored data, then forgets the
			// fish.
			XCSingleton<GameManager>.instance.BombingBlock(this.MixedBlockDataA, 1, blockEffect.endBlockController.CellIndex.Index, QUAD_8DIRECTION.CENTER, 0, 0, specialEffectID);
			m_blockEffects.Remove(blockEffect);
		}
		
		public override void DoSpecialBlockAction (bool isBomb, QUAD_8DIRECTION direction)
		{
			// Only the centre is captured here. PlayingDeletingEffect reads it, so this must run
			// before polling begins.
			this.m_centerIndex = MixedBlockA.CellIndex;
		}
		
		public override void MixPlayGridEffect (SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			BLOCK_TYPE blockType = blockA.GetBlockData().BlockSubType;
			if (blockType == BLOCK_TYPE.BLOCK_NO_COLOR) {
				blockType = blockB.GetBlockData().BlockSubType;
			}
			
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i) {
				BlockController bc = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (bc == null)
					continue;
				// Highlights every block whose SpecialBlockType is BLOCK_NORMAL, whatever its
				// colour.
				if (bc.SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
					continue;
				bc.PlayGridEffect(true, QUAD_8DIRECTION.CENTER);
			}
		}
		
		public override SpecialBlockEffectDataRow GetSpecialBlockEffectData ()
		{
			return SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_RAINBOW_RAINBOW);
		}
	}
}
