/*
 * Mixed bomb-plus-column blast that clears three adjacent columns. OnInitMixSpecialBlocksAction
 * selects the MIX_BOMB_COLUMN effect row and identifier. OnSetExplosion marks a column explosion
 * with extra relative columns at -1 and +1 around the block's cell. MixPlayGridEffect previews the
 * same three columns around blockA.
 */
using UnityEngine;


namespace MibeRex
{
    public class MixBombColumnFunction : BlockColumnRowBase
    {
        public override BLOCK_FUNCTION_TYPE BlockFunctionType
        {
            get
            {
                return BLOCK_FUNCTION_TYPE.MIX_SPECIAL;
            }  
        }

        public override void OnInitMixSpecialBlocksAction()
        {
            m_row = Google2u.SpecialBlockEffectData.Instance.GetRow(Google2u.SpecialBlockEffectData.rowIds.MIX_BOMB_COLUMN);
            specialEffectDataID = "MIX_BOMB_COLUMN";
        }

        public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
        {

            isColumnExplosion = true;

            // Offsets -1 and 1 name the columns on either side. The preview below uses the same
            // offsets plus 0.
            relativeColumnIndexes.Add(-1);
            relativeColumnIndexes.Add(1);

            centerIndex = blockController.CellIndex;
            damage = 1;
        }


        public override void OnDeletingEffect()
        {
            GameObject obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_vertical_big", string.Empty);

            Vector3 objPos = blockController.SelfTransform.position;
            objPos.z -= 1.0f;

            // The effect is positioned and the mix sound played only when the pool returned an
            // object.
            if (obj != null)
            {
                obj.transform.position = objPos;

                XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_line_33", string.Empty, false, 0, 1.0f);
            }
        }


        public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
        {
            //列
            ColumnCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(-1, 0));
            ColumnCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(0, 0));
            ColumnCellsPlayGridEffect(blockA.PreviewCellIndex + new CellIndex2(1, 0));
        }

        public override Google2u.SpecialBlockEffectDataRow GetSpecialBlockEffectData()
        {
            return Google2u.SpecialBlockEffectData.Instance.GetRow(Google2u.SpecialBlockEffectData.rowIds.MIX_BOMB_COLUMN);
        }
    }
}
