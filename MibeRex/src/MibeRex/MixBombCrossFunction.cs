/*
 * Defines a mix block whose blast covers three adjacent rows and three adjacent columns centred on
 * its cell. OnInitMixSpecialBlocksAction loads the MIX_BOMB_CROSS data row. OnSetExplosion fills
 * in the row and column offsets, the centre and the damage that the base class reads.
 * OnDeletingEffect spawns the visual and plays the sound, and MixPlayGridEffect previews the same
 * bands before the mix resolves.
 */
using UnityEngine;
using Google2u;

namespace MibeRex
{
	public class MixBombCrossFunction : BlockColumnRowBase
	{

		public override BLOCK_FUNCTION_TYPE BlockFunctionType
		{
			get { return BLOCK_FUNCTION_TYPE.MIX_SPECIAL; }
		}

		public override void OnInitMixSpecialBlocksAction()
		{
			m_row = SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_BOMB_CROSS);
			specialEffectDataID = "MIX_BOMB_CROSS";
		}

		// row & column delete된 블럭에서 애니메이션 재생후에 퍼지는 routine
		public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
		{
			isRowExplosion = true;
			// Offsets are relative to centerIndex, so -1 and +1 widen the blast to three rows;
			// keep them in step with the rows previewed in MixPlayGridEffect.
			relativeRowIndexes.Add(-1);
			relativeRowIndexes.Add(1);

			isColumnExplosion = true;
			relativeColumnIndexes.Add(-1);
			relativeColumnIndexes.Add(1);

			centerIndex = blockController.CellIndex;
			damage = 1;
		}

		public override void OnDeletingEffect()
		{
			GameObject eff = XCSingleton<XCObjectPool>.instance.CreateObject("eff_cross_big", string.Empty);
			Vector3 pos = blockController.SelfTransform.position;
			pos.z -= 1f;
			if (eff != null)
			{
				eff.transform.position = pos;

				//사운드 처리
				XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_line_33");
			}
		}

		public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			// Offsets are added to blockA's preview cell, so a cell at (4,5) previews columns 3, 4
			// and 5 here and rows 4, 5 and 6 below.
			BlockColumnRowBase.ColumnCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(-1, 0));
			BlockColumnRowBase.ColumnCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, 0));
			BlockColumnRowBase.ColumnCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(1, 0));

			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, -1));
			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, 0));
			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, 1));
		}

		public override SpecialBlockEffectDataRow GetSpecialBlockEffectData()
		{
			return SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_BOMB_CROSS);
		}
	}
}
