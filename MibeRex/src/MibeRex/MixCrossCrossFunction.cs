/*
 * Defines a mix block with the same single-row, single-column blast as MixColumnRowFunction, but
 * with damage 2 and its own effect and sound. Initialization loads the MIX_CROSS_CORSS data row,
 * and OnSetExplosion sets the shape, centre and damage. MixPlayGridEffect previews the row and
 * column through blockA's preview cell.
 */
using UnityEngine;
using Google2u;

namespace MibeRex
{
	public class MixCrossCrossFunction : BlockColumnRowBase
	{

		public override BLOCK_FUNCTION_TYPE BlockFunctionType
		{
			get { return BLOCK_FUNCTION_TYPE.MIX_SPECIAL; }
		}

		public override void OnInitMixSpecialBlocksAction()
		{
			m_row = SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_CROSS_CORSS);
			specialEffectDataID = "MIX_CROSS_CORSS";
		}

		// row & column delete된 블럭에서 애니메이션 재생후에 퍼지는 routine
		public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
		{
			isRowExplosion = true;

			isColumnExplosion = true;

			centerIndex = blockController.CellIndex;
			// Damage 2 is twice the value the other mixed line blocks in this code use.
			damage = 2;
		}

		public override void OnDeletingEffect()
		{
			GameObject eff = XCSingleton<XCObjectPool>.instance.CreateObject("eff_cross_plus", string.Empty);
			Vector3 pos = blockController.SelfTransform.position;
			pos.z -= 1f;
			eff.transform.position = pos;

			//사운드 처리
			XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_cross_cross");

		}

		public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			BlockColumnRowBase.RowCellsPlayGridEffect(blockA.PreviewCellIndex);
			BlockColumnRowBase.ColumnCellsPlayGridEffect(blockA.PreviewCellIndex);
		}

		public override SpecialBlockEffectDataRow GetSpecialBlockEffectData()
		{
			return SpecialBlockEffectData.Instance.GetRow(SpecialBlockEffectData.rowIds.MIX_CROSS_CORSS);
		}
	}

}
