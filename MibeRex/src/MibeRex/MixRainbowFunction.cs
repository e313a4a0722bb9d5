/*
 * Handles a rainbow block mixed with another special block. CreateRainbowFish spawns a pooled fish
 * effect aimed at a target block and tags it with the partner block's data. OnDoRainbowFunction
 * then turns that target into the partner's special block and records it. OnFinish bombs each
 * recorded block that still exists, is active and is still special. MixPlayGridEffect previews the
 * move by highlighting the normal blocks of the chosen colour.
 */
namespace MibeRex
{
	using UnityEngine;
	using Google2u;
	using System.Collections.Generic;

	public class MixRainbowFunction : BlockRainbowFunction
	{
		/// <summary>
		/// Holds the blocks converted in OnDoRainbowFunction. OnFinish reads this list, and it can
		/// hold blocks that have since been destroyed or disabled.
		/// </summary>
		private List<BlockController> m_bombingBlocks = new List<BlockController>();
		
		private string specialEffectID = string.Empty;
		
		public override void OnInitMixSpecialBlocksAction ()
		{
			// m_row is the inherited effect-data row. specialEffectID is passed with every bomb
			// that OnFinish issues.
			m_row = SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_RAINBOW_OTHERS);
			specialEffectID = "MIX_RAINBOW_OTHERS";
		}
		
		public override void OnFinish ()
		{
			for (int i = 0; i < m_bombingBlocks.Count; ++i) {
				if (m_bombingBlocks[i] == null)
					continue;
				if (m_bombingBlocks[i].isActiveAndEnabled == false)
					continue;
				if (!m_bombingBlocks[i].IsSpecial)
					continue;
				// Each block is bombed with damage 1 at its own cell, in the CENTER direction,
				// with the rainbow block's data as the source.
				XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), 1, m_bombingBlocks[i].CellIndex.Index, QUAD_8DIRECTION.CENTER, 0, 0, specialEffectID);
			}
		}
		
		public override BlockEffectController CreateRainbowFish (
			BlockController targetBlock)
		{
			GameObject obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_rainbow_fish_bomb", string.Empty);
			BlockEffectController blockEffect = obj.GetComponent<BlockEffectController>();
			blockEffect.Init(this.blockController, targetBlock, 0, false, OnDestroyDeletingEffect);
			blockEffect.SetExtraBlockData(MixedBlockDataB);
			XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_line33_crunch", string.Empty, false, 0, 1.0f);
			return blockEffect;
		}
		
		public override void OnDoRainbowFunction (BlockEffectController blockEffect)
		{
			// A target that is gone or inactive is neither converted nor recorded.
			if (blockEffect.endBlockController != null && blockEffect.endBlockController.SelfGameObject.activeSelf) {
				BlockData blockData = this.MixedBlockDataB;
				if (blockData.SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB || blockData.SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB) {
					// A row or column partner is re-rolled per target. Random.Range(0, 100) gives
					// 0 to 99, so 50 to 99 make a column bomb and 0 to 49 a row bomb. A
					// BLOCK_NO_COLOR partner is passed as type 0.
					blockData = XCSingleton<ResourceManager>.instance.GetSpecialBlockData(blockData.BlockType == BLOCK_TYPE.BLOCK_NO_COLOR ? 0 : blockData.BlockType, (Random.Range(0, 100) >= 50) ? SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB : SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB);
				}

				blockEffect.endBlockController.ChangeBlockData(blockData);

				m_bombingBlocks.Add(blockEffect.endBlockController);
			}
		}
		
		public override void MixPlayGridEffect (SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			// The colour comes from A's subtype, then B's subtype. If both are BLOCK_NO_COLOR, A's
			// BlockType is used.
			BLOCK_TYPE blockType = blockA.GetBlockData().BlockSubType;
			if (blockType == BLOCK_TYPE.BLOCK_NO_COLOR) {
				blockType = blockB.GetBlockData().BlockSubType;
				
				if (blockType == BLOCK_TYPE.BLOCK_NO_COLOR) {
					blockType = blockA.GetBlockData().BlockType;
				}
			}
			
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i) {
				BlockController bc = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (bc == null)
					continue;
				// Only plain, normal blocks of the chosen colour are highlighted.
				if (bc.SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
					continue;
				if (!bc.IsNormalBlock)
					continue;
				if (bc.BlockType == blockType) {
					bc.PlayGridEffect(true, QUAD_8DIRECTION.CENTER);
				}
			}
		}
		
		public override SpecialBlockEffectDataRow GetSpecialBlockEffectData ()
		{
			return SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_RAINBOW_OTHERS);
		}
	}	
}
