/*
 * Runs a timed bomb blast around the block's cell. DoSpecialBlockAction resets the counters and
 * records the centre cell. PlayingDeletingEffect is then polled each frame: it spawns the
 * explosion effect once, and after each interval from the effect data row it bombs one ring of
 * cells along the eight directions. It returns true once the configured number of rings has been
 * hit.
 */
using UnityEngine;

using System;

namespace MibeRex
{
    public class BlockBombFunction : SpecialBlockFunction
    {
        float m_time = 0;

        int m_radius = 1;
        int m_damage = 1;
        int m_count = 0;

        bool m_startedDeletingEffect = false;

        Google2u.SpecialBlockEffectDataRow m_row;

        CellIndex2 m_centerIndex;

        protected override void OnInit()
        {
            // Looks up the effect data row by the name of this block's special block type. The
            // row's interval paces the blast in PlayingDeletingEffect.
            m_row = Google2u.SpecialBlockEffectData.Instance.GetRow(blockController.GetBlockData().SpecialBlockType.ToString());
        }

        public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {
            m_time = 0.0f;

            m_radius = 1;
            m_damage = 1;
            m_count = 0;
            m_startedDeletingEffect = false;

            // Rings are measured from this stored cell, not from the block's current cell.
            m_centerIndex = blockController.CellIndex;
        }

        //---------------------------------------------------------------------
        //タイルを連鎖して爆発するエフェクト
        //---------------------------------------------------------------------
        public override bool PlayingDeletingEffect()
        {
            if (m_startedDeletingEffect == false)
            {
                m_startedDeletingEffect = true;
                GameObject obj = null;
                if (blockController.GetBlockData().SpecialBlockExplosionEffectPrefab != null)
                {
                    obj = XCSingleton<XCObjectPool>.instance.CreateObject(blockController.GetBlockData().SpecialBlockExplosionEffectPrefab.name, string.Empty);
                    
                    Vector3 objPos = blockController.SelfTransform.position;
                    // Places the effect one unit lower on z than the block.
                    objPos.z -= 1.0f;
                    obj.transform.position = objPos;
                }
            }

            if (m_count >= m_radius)
            {
                return true;
            }


            m_time += Time.deltaTime;
            // Until the accumulated frame time reaches the interval, nothing is bombed, and
            // returning false keeps the effect running.
            if (m_time < m_row._IntervalDeletingDuration)
            {
                return false;
            }

            m_time = 0.0f;



            for (int i = 0; i < GameManager.Quad8Direction.Length; i++)
            {

                // The ring distance is m_count+1, and each cell is a direction offset times that
                // distance. With radius 1, the single pass hits the eight neighbours one cell
                // away.
                CellIndex2 index = m_centerIndex + ((m_count + 1) * GameManager.Quad8Direction[i]);


                // Offsets that fall off the board are skipped.
                if (XCSingleton<GameManager>.instance.IsValidTileXY(index) == false)
                {
                    continue;
                }


                XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), m_damage, index.Index, QUAD_8DIRECTION.CENTER);
            }

            m_count++;
            if (m_count >= m_radius)
            {
                return true;
            }


            return false;

        }



        public override void PlayGridEffect(bool isBomb = false, QUAD_8DIRECTION direction = QUAD_8DIRECTION.CENTER)
        {
            BombingRangePlayGridEffect(1);
        }
    }
}
