/*
 * Removes, one at a time, every normal block whose type equals this block data's sub type.
 * DoSpecialBlockAction collects the targets. PlayingDeletingEffect is polled to launch a
 * travelling effect toward each target, spaced by the interval from the BLOCK_RAINBOW effect row,
 * and each effect's destroy callback bombs its target. The effect reports finished only after all
 * targets are processed and every launched effect has been destroyed.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace MibeRex
{
    /// <summary>
    /// カラフル弾
    /// </summary>
    public class BlockRainbowFunction : SpecialBlockFunction
    {
        float m_time = 0;

        int m_countBlock = 0;
        protected Google2u.SpecialBlockEffectDataRow m_row;

        bool m_isFinished = false;

        /// <summary>
        /// Targets are added in board index order. Effects in flight stay in m_blockEffects until
        /// their destroy callback removes them.
        /// </summary>
        List<BlockController> m_targetBlocks = new List<BlockController>();
        List<BlockEffectController> m_blockEffects = new List<BlockEffectController>();

        protected override void OnInit()
        {

            m_row = Google2u.SpecialBlockEffectData.Instance.GetRow(Google2u.SpecialBlockEffectData.rowIds.BLOCK_RAINBOW);

            m_isFinished = false;
        }

        //---------------------------------------------------------------------
        //順番に除去する演出
        //---------------------------------------------------------------------
        public override bool PlayingDeletingEffect()
        {
            // Done when all targets are processed and no effect is still flying. OnFinish runs
            // once, guarded by m_isFinished, and later calls also return true. With no targets,
            // the first call finishes at once.
            if (m_countBlock >= m_targetBlocks.Count && m_blockEffects.Count == 0)
            {
                if (m_isFinished == false)
                {
                    m_isFinished = true;
                    OnFinish();
                }
                return true;
            }
            else if (m_countBlock >= m_targetBlocks.Count)
            {
                return false;
            }


            m_time += Time.deltaTime;


            if (m_time >= m_row._IntervalDeletingDuration)
            {
                // A target whose type no longer matches is skipped without resetting the timer, so
                // the next target is checked on the next call.
                if (m_targetBlocks[m_countBlock].BlockType == blockController.GetBlockData().BlockSubType)
                {
                    m_time = 0.0f;

                    BlockEffectController blockEffect = CreateRainbowFish(m_targetBlocks[m_countBlock]);
                    m_blockEffects.Add(blockEffect);

                }

                m_countBlock++;
            }




            return false;
        }


        public virtual void OnFinish()
        {
        }



        public virtual BlockEffectController CreateRainbowFish(BlockController target)
        {
            GameObject blockEffectObject = XCSingleton<XCObjectPool>.instance.CreateObject("eff_rainbow_fish", string.Empty);

            BlockEffectController blockEffect = blockEffectObject.GetComponent<BlockEffectController>();

            // OnDestroyDeletingEffect is passed as the completion callback, which ties the
            // effect's end to the bombing and to the finish check.
            blockEffect.Init(blockController, target, 0, false, OnDestroyDeletingEffect);
            return blockEffect;
        }


        public void OnDestroyDeletingEffect(BlockEffectController blockEffect)
        {
            // Bombing runs before the effect is removed from the list, so the finish condition
            // cannot be met until this effect's bomb has been issued.
            OnDoRainbowFunction(blockEffect);

            m_blockEffects.Remove(blockEffect);
        }


        public virtual void OnDoRainbowFunction(BlockEffectController blockEffect)
        {

            //アクティブが切れている場合中断
            if (blockEffect.endBlockController != null &&
                blockEffect.endBlockController.SelfGameObject.activeSelf == true)
            {
                // The target count is passed to BombingBlock as an extra argument.
                XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), 1, blockEffect.endBlockController.CellIndex.Index, QUAD_8DIRECTION.CENTER, blockController.DeletingTag, m_targetBlocks.Count);
            }
            
        }




        //---------------------------------

        public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {
            base.DoSpecialBlockAction(isBomb, direction);
            BLOCK_TYPE blockSubType = blockController.GetBlockData().BlockSubType;

            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                BlockController target = XCSingleton<GameManager>.instance.GetBlockByIndex(i);

                if (target == null)
                {
                    continue;
                }

                //自分
                if (target == blockController)
                {
                    continue;
                }

                //タイルじゃない
                if (target.IsNormalBlock == false)
                {
                    continue;
                }


                if (target.BlockType == blockSubType)
                {
                    m_targetBlocks.Add(target);
                }
            }

        }



        public override void PlayGridEffect(bool isBomb, QUAD_8DIRECTION direction)
        {
            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                BlockController target = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
                if (target == null)
                {
                    continue;
                }

                // Unlike target collection, the preview checks every block with the sub type,
                // without excluding this block or non-normal blocks.
                if (target.BlockType == blockController.GetBlockData().BlockSubType)
                {
                    target.PlayGridEffect(true, QUAD_8DIRECTION.CENTER);
                }
            }
        }

    }
}
