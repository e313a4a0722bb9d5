/*
 * Mixed bomb-plus-bomb blast that clears a 5x5 square around the block in expanding rings.
 * DoSpecialBlockAction resets the counters and stores the centre. PlayingDeletingEffect is polled
 * each frame: it plays the explosion effect and sound once. Then, on each interval from the
 * MIX_BOMB_BOMB row, it bombs the ring of cells whose larger coordinate offset equals m_count, and
 * returns true once m_count passes the radius of 2.
 */
using UnityEngine;

using System;

namespace MibeRex
{
    public class MixBombBombFunction : SpecialBlockFunction
    {

        float m_time = 0;

        int m_radius = 2;
        int m_damage = 1;
        int m_count = 0;

        bool m_startedDeletingEffect = false;

        Google2u.SpecialBlockEffectDataRow m_row;

        CellIndex2 m_centerIndex;

        public override BLOCK_FUNCTION_TYPE BlockFunctionType
        {
            get
            {
                return BLOCK_FUNCTION_TYPE.MIX_SPECIAL;
            }  
        }
        public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
        {
            // Without a function instance, the static overload previews range 2 around blockA's
            // cell. Otherwise the instance previews range 2 around its own block.
            if (specialBlockFunction == null)
            {
                SpecialBlockFunction.BombingRangePlayGridEffect(blockA.CellIndex, 2);
            }
            else
            {
                specialBlockFunction.BombingRangePlayGridEffect(2);
            }
        }

        protected override void OnInit()
        {
            m_row = Google2u.SpecialBlockEffectData.Instance.GetRow(Google2u.SpecialBlockEffectData.rowIds.MIX_BOMB_BOMB);
        }

        public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {
            m_time = 0.0f;

            m_radius = 2;
            m_damage = 1;
            m_count = 0;
            m_startedDeletingEffect = false;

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
                GameObject obj;
                if (blockController.GetBlockData().SpecialBlockExplosionEffectPrefab != null)
                {
                    obj = XCSingleton<XCObjectPool>.instance.CreateObject(blockController.GetBlockData().SpecialBlockExplosionEffectPrefab.name, string.Empty);
                }
                else
                {
                    obj = XCSingleton<XCObjectPool>.instance.CreateObject("eff_5x5", string.Empty);
                }

                Vector3 objPos = blockController.SelfTransform.position;
                objPos.z -= 1.0f;
                obj.transform.position = objPos;

                XCSingleton<SoundManager>.instance.PlaySoundClip("spblock_mix_33_33", string.Empty, false, 0, 1.0f);
            }

            // Rings 0, 1 and 2 are each processed before this returns true, so three intervals
            // pass after the first call.
            if (m_count > m_radius)
            {
                return true;
            }


            m_time += Time.deltaTime;
            if (m_time < m_row._IntervalDeletingDuration)
            {
                return false;
            }

            m_time = 0.0f;


            for (int x = -m_count; x <= m_count; x++)
            {
                for (int y = -m_count; y <= m_count; y++)
                {
                    if (x == 0 && y == 0)
                    {
                        continue;
                    }

                    //確認済のタイルは確認しない
                    if (Mathf.Abs(x) == m_count || Mathf.Abs(y) == m_count)
                    {

                        CellIndex2 index = m_centerIndex + new CellIndex2(x, y);

                        if (XCSingleton<GameManager>.instance.IsValidTileXY(index) == false)
                        {
                            continue;
                        }

                        // Each hit carries damage 1 and the MIX_BOMB_BOMB tag string.
                        XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), m_damage, index.Index, QUAD_8DIRECTION.CENTER, 0, 0, "MIX_BOMB_BOMB");
                    }
                }
            }

            // Unlike the single bomb, the end check happens on the next call rather than right
            // after the increment.
            m_count++;

            return false;
            
        }
        public override Google2u.SpecialBlockEffectDataRow GetSpecialBlockEffectData()
        {
            return Google2u.SpecialBlockEffectData.Instance.GetRow(Google2u.SpecialBlockEffectData.rowIds.MIX_BOMB_BOMB);
        }
    }
}
