/*
 * Drives the drag cursor for a block. It shares the block's animation at 1.18 times scale and half
 * alpha, and reports the block's preview cell. It hides by setting alpha to zero rather than
 * disabling the object.
 */
using UnityEngine;

namespace MibeRex
{
    public class BlockCursorController : MonoBehaviour
    {
        public BlockAnimationBase m_blockAnimation;
        BlockController m_blockController;
        Transform m_selfTransform;

        /// <summary>
        /// Read from the block's XPreview and YPreview on every access.
        /// </summary>
        public int XPos
        {
            get
            {
                return m_blockController.XPreview;
            }
        }

        public int YPos
        {
            get
            {
                return m_blockController.YPreview;
            }
        }

        public void Init(BlockController blockController)
        {
            m_blockController = blockController;
            m_blockAnimation.Init(blockController);

            SelfTransform.localScale = new Vector3(1.18f, 1.18f, 1f);
            m_blockAnimation.ChangeBlockAlpha(0.5f);
            m_blockAnimation.PlayDragging();
        }
        /// <summary>
        /// A hidden cursor stays active with alpha 0; showing it restores the same 0.5 alpha Init
        /// uses.
        /// </summary>
        public void SetCursorVisible(bool isVisible)
        {
            if (isVisible)
                m_blockAnimation.ChangeBlockAlpha(0.5f);
            else
                m_blockAnimation.ChangeBlockAlpha(0f);
        }
        public Transform SelfTransform
        {
            get
            {
                if (m_selfTransform == null)
                {
                    m_selfTransform = transform;
                }

                return m_selfTransform;
            }
        }

        /// <summary>
        /// Only returns the object to the pool; unlike the block effects, there is no observer to
        /// remove.
        /// </summary>
        public void Destroy()
        {
            XCSingleton<XCObjectPool>.instance.Destroy(this.gameObject);
        }
    }
}
