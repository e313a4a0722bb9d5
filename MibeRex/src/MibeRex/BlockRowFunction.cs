/*
 * Row-clearing special block, the mirror of the column block: it clears its row unless it is hit
 * by a bomb moving left or right, in which case it clears its column. PlayGridEffect applies the
 * same rule on the preview cell.
 */
using UnityEngine;

namespace MibeRex
{
    /// <summary>
    /// ライン除去
    /// </summary>
    public class BlockRowFunction : BlockColumnRowBase
    {
        
        public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
        {
            // Example: a bomb arriving with direction LEFT sets only isColumnExplosion. A non-bomb
            // trigger, or the UP direction, sets isRowExplosion.
            if (isBomb && (direction == QUAD_8DIRECTION.LEFT || direction == QUAD_8DIRECTION.RIGHT))
            {
                isColumnExplosion = true;
            }
            else
            {
                isRowExplosion = true;
            }

            centerIndex = blockController.CellIndex;
            damage = 1;
        }

        
        public override void OnDeletingEffect()
        {
            GameObject obj = null;

            // When both prefabs are set, the main prefab serves the row blast and the sub prefab
            // the column blast. Otherwise the pooled eff_vertical or eff_horizon effect is chosen
            // by flag.
            if (blockController.GetBlockData().SpecialBlockExplosionEffectPrefab != null && blockController.GetBlockData().SubSpecialBlockExplosionEffectPrefab != null)
            {
                if (isRowExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject(blockController.GetBlockData().SpecialBlockExplosionEffectPrefab.name, string.Empty); }
                else if (isColumnExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject(blockController.GetBlockData().SubSpecialBlockExplosionEffectPrefab.name, string.Empty); }
            }
            else
            {
                if (isColumnExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_vertical", string.Empty); }
                else if (isRowExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_horizon", string.Empty); }
            }

            Vector3 objPos = blockController.SelfTransform.position;
            objPos.z -= 1.0f;

            // No object exists when neither flag is set.
            if (obj != null)
            {
                obj.transform.position = objPos;
            }
        }


        public override void PlayGridEffect(bool isBomb, QUAD_8DIRECTION direction)
        {
            if (isBomb && (direction == QUAD_8DIRECTION.LEFT || direction == QUAD_8DIRECTION.RIGHT))
            {
                ColumnCellsPlayGridEffect(blockController.PreviewCellIndex);
            }
            else
            {
                RowCellsPlayGridEffect(blockController.PreviewCellIndex);
            }
        }


    }
}
