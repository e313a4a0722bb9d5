/*
 * Column-clearing special block. OnSetExplosion normally picks its own column, but picks its row
 * instead when it is hit by a bomb moving up or down. The flags set there drive both the spawned
 * effect and the base class's clearing. PlayGridEffect applies the same rule on the preview cell,
 * so the preview matches the blast.
 */
using UnityEngine;

namespace MibeRex
{
    /// <summary>
    /// タイル機能　ライン除去
    /// </summary>
    public class BlockColumnFunction : BlockColumnRowBase
    {
        public override void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
        {
            if (isBomb && (direction == QUAD_8DIRECTION.UP || direction == QUAD_8DIRECTION.DOWN))
            {
                isRowExplosion = true;
            }
            else
            {
                isColumnExplosion = true;
            }

            centerIndex = blockController.CellIndex;
            damage = 1;
        }

        //---------------------------------------------------------------------
        //列を連鎖して爆発するエフェクト
        //---------------------------------------------------------------------
        public override void OnDeletingEffect()
        {
            GameObject obj = null;
            // The block data's prefabs are used only when both main and sub are set: main for a
            // column blast, sub for a row blast. Otherwise named pooled effects are used.
            if (blockController.GetBlockData().SpecialBlockExplosionEffectPrefab != null && blockController.GetBlockData().SubSpecialBlockExplosionEffectPrefab != null)
            {
                if (isColumnExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject(blockController.GetBlockData().SpecialBlockExplosionEffectPrefab.name, string.Empty); }
                else if (isRowExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject(blockController.GetBlockData().SubSpecialBlockExplosionEffectPrefab.name, string.Empty); }
            }
            else
            {
                if (isColumnExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_vertical", string.Empty); }
                else if (isRowExplosion == true) { obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_horizon", string.Empty); }

            }

            Vector3 objPos = blockController.SelfTransform.position;
            objPos.z -= 1.0f;

            // If neither flag is set, no object was created, so positioning is skipped.
            if (obj != null)
            {
                obj.transform.position = objPos;
            }
        }

        public override void PlayGridEffect(bool isBomb = false, QUAD_8DIRECTION direction = QUAD_8DIRECTION.CENTER)
        {
            if (isBomb && (direction == QUAD_8DIRECTION.UP || direction == QUAD_8DIRECTION.DOWN))
            {
                RowCellsPlayGridEffect(blockController.PreviewCellIndex);
            }
            else
            {
                ColumnCellsPlayGridEffect(blockController.PreviewCellIndex);
            }
        }
    }
}
