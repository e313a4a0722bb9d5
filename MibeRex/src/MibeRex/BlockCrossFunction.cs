/*
 * Cross-shaped special block: it sets both the row and column explosion flags and previews both
 * lines through its preview cell.
 */
using UnityEngine;

namespace MibeRex
{
    /// <summary>
    /// ライン除去
    /// </summary>
    public class BlockCrossFunction : BlockColumnRowBase
    {
        public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
        {
            isRowExplosion = true;
            isColumnExplosion = true;

            centerIndex = blockController.CellIndex;
            damage = 1;
        }



        public override void OnDeletingEffect()
        {

            GameObject obj;
            // Uses the block data's explosion prefab when one is set, otherwise the pooled
            // eff_cross effect. Either way, the object is moved to the block's position with z
            // reduced by one.
            if (blockController.GetBlockData().SpecialBlockExplosionEffectPrefab != null)
            {
                obj = XCSingleton<XCObjectPool>.instance.CreateObject(blockController.GetBlockData().SpecialBlockExplosionEffectPrefab.name, string.Empty);
            }
            else
            {
                obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_cross", string.Empty);
            }

            Vector3 objPos = blockController.SelfTransform.position;
            objPos.z -= 1.0f;
            obj.transform.position = objPos;
        }

        public override void PlayGridEffect(bool isBomb, QUAD_8DIRECTION direction)
        {
            RowCellsPlayGridEffect(blockController.PreviewCellIndex);

            ColumnCellsPlayGridEffect(blockController.PreviewCellIndex);
        }
    }
}
