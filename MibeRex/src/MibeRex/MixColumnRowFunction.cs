/*
 * Defines a mix block whose blast covers the single row and single column through its cell. It
 * loads the MIX_COLUMN_ROW data row and sets no extra offsets, so only the centre row and column
 * apply. MixPlayGridEffect previews that row and column from blockA's preview cell.
 */
using UnityEngine;
using Google2u;

namespace MibeRex
{
	public class MixColumnRowFunction : BlockColumnRowBase
	{

		public override BLOCK_FUNCTION_TYPE BlockFunctionType
		{
			get { return BLOCK_FUNCTION_TYPE.MIX_SPECIAL; }
		}

		public override void OnInitMixSpecialBlocksAction()
		{
			m_row = SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_COLUMN_ROW);
			specialEffectDataID = "MIX_COLUMN_ROW";
		}

		// row & column delete된 블럭에서 애니메이션 재생후에 퍼지는 routine
		public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
		{
			isRowExplosion = true;
			isColumnExplosion = true;

			centerIndex = blockController.CellIndex;
			// Damage is 1 here; MixCrossCrossFunction sets the same row-and-column shape with
			// damage 2.
			damage = 1;
		}

		public override void OnDeletingEffect()
		{
			GameObject eff = XCSingleton<XCObjectPool>.instance.CreateObject("eff_cross", string.Empty);
			Vector3 pos = blockController.SelfTransform.position;
			// The effect is moved one unit along z, so it is drawn at a different depth from the
			// block.
			pos.z -= 1f;
			eff.transform.position = pos;

			//사운드 처리
			XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_column_row");
		}

		public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			BlockColumnRowBase.ColumnCellsPlayGridEffect(blockA.PreviewCellIndex);
			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex);
		}

		public override SpecialBlockEffectDataRow GetSpecialBlockEffectData()
		{
			return SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_COLUMN_ROW);
		}
	}
}
