/*
 * Defines a mix block whose blast covers three adjacent rows centred on its cell, with no column
 * part. It loads the MIX_BOMB_ROW data row and sets the row offsets, centre and damage for the
 * base class. MixPlayGridEffect previews the same three rows before the mix resolves.
 */
using UnityEngine;
using Google2u;

namespace MibeRex
{
	public class MixBombRowFunction : BlockColumnRowBase
	{

		public override BLOCK_FUNCTION_TYPE BlockFunctionType
		{
			get { return BLOCK_FUNCTION_TYPE.MIX_SPECIAL; }
		}

		public override void OnInitMixSpecialBlocksAction()
		{
			m_row = SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_BOMB_ROW);

			specialEffectDataID = "MIX_BOMB_ROW";
		}

		// row & column delete된 블럭에서 애니메이션 재생후에 퍼지는 routine
		public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
		{
			isRowExplosion = true;
			// The -1 and +1 offsets are relative to centerIndex and must match the three rows
			// previewed in MixPlayGridEffect.
			relativeRowIndexes.Add(-1);
			relativeRowIndexes.Add(1);

			centerIndex = blockController.CellIndex;
			damage = 1;
		}

		public override void OnDeletingEffect()
		{
			GameObject eff = XCSingleton<XCObjectPool>.instance.CreateObject("eff_horizon_big", string.Empty);
			Vector3 pos = blockController.SelfTransform.position;
			// The effect is placed one unit lower in z than the block, so it is drawn at a
			// different depth from the block's own visual.
			pos.z -= 1f;
			// The sound is played only when the pool returned an effect object.
			if (eff != null)
			{
				eff.transform.position = pos;

				//사운드 처리
				XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_line_33");
			}
		}

		public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, -1));
			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, 0));
			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, 1));
		}

		public override SpecialBlockEffectDataRow GetSpecialBlockEffectData()
		{
			return SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_BOMB_ROW);
		}
	}
}
