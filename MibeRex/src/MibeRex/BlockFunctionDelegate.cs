/*
 * Base for behaviour attached to blocks and for the skill classes. It gives every game-observer
 * hook and block action an empty default, so subclasses override only what they need.
 */
using UnityEngine;
using Google2u;

namespace MibeRex
{
    public class BlockFunctionDelegate : GameObserverNormalClass
    {
        BlockController m_blockController;

        /// <summary>
        /// Defaults to NORMAL; subclasses override it to report another function type.
        /// </summary>
        public virtual BLOCK_FUNCTION_TYPE BlockFunctionType { get { return (BLOCK_FUNCTION_TYPE.NORMAL); } }
        /// <summary>
        /// Null until this Init runs; the skill classes use their own Init overloads, which do not
        /// set it.
        /// </summary>
        protected BlockController blockController { get { return (m_blockController); } }

        /// <summary>
        /// Stores the owning block before OnInit, so overrides can already read it through
        /// blockController.
        /// </summary>
        public void Init(BlockController blockController)
        {
            m_blockController = blockController;
            OnInit();
        }

        public void Destroy()
        {
        }

        protected virtual void OnInit() { }
        public override void OnStartPhase(GAME_PHASE phase) { }
        public override void OnEndPhase(GAME_PHASE phase) { }
        public override void OnDamageToBlock(BlockController block, DamageToBlockInfo dmg)
        {
        }

        public virtual void OnDestroy() { }
        public virtual void DoConnectionAction() { }
        public virtual void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction) { }
        public virtual void InitMixSpecialBlocksAction(BlockController a, BlockController b) { }
        public virtual void PlayingDropBlock() { }

        public virtual bool PlayingDeletingEffect()
        {
            return (true);
        }

        public virtual void MixPlayGridEffect(BlockController blockA, BlockController blockB)
        {

        }
        public virtual void PlayGridEffect(bool isBomb = false, QUAD_8DIRECTION direction = QUAD_8DIRECTION.CENTER) { }

    }
}
