/*
 * Chooses between two ways of drawing a block. One is a pooled 2D model prefab with its own
 * Animator and sprites; the other is the base class's single sprite renderer, driven by an
 * Animator assigned in the inspector. OnInit picks the mode from the block data's IsBlockModel2D
 * flag, and the alpha, color and destroy overrides follow the same flag. Model objects are taken
 * from the object pool by ChangeBlockModel2D and returned to it by DestroyModel2D.
 */
using UnityEngine;

namespace MibeRex
{
    public class DefaultBlockAnimation2D : BlockAnimationSprite
    {
        private BlockData           m_blockData;
        private GameObject          m_modelObject;
        public Animator             m_tempAnimator;
        private SpriteRenderer[]    m_modelSpriteRenderers;
        private BlockModel2D        m_blockModel2D;

        protected override void OnInit()
        {
            base.OnInit();
            m_blockData = blockController.GetBlockData();
            if (m_blockData.IsBlockModel2D)
            {
                DestroyModel2D();
                // The model prefab name depends on the block's current HP and rotten state, and
                // the base sprite renderer is hidden while a model is shown.
                ChangeBlockModel2D(m_blockData.GetBlockModel2D(blockController.CurHP, blockController.IsRotten).name);
                m_spriteRenderer.gameObject.SetActive(false);
            }
            else
            {
                DestroyModel2D();
                // m_tempAnimator is the inspector-assigned animator used when there is no model.
                m_animator = m_tempAnimator;
                m_spriteRenderer.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// This also clears m_animator in sprite mode, which is why OnInit reassigns m_tempAnimator
        /// after calling it.
        /// </summary>
        public void DestroyModel2D()
        {
            m_modelSpriteRenderers = null;
            if (m_animator != null)
            {
                ClearAllAnimation();
                m_animator = null;
            }
            if (m_modelObject != null)
            {
                XCSingleton<XCObjectPool>.instance.Destroy(m_modelObject);
                m_modelObject = null;
            }
        }

        public void ChangeBlockModel2D(string blockName)
        {
            // Skips the pool round-trip when the requested name matches the model already shown.
            if (m_modelObject != null && blockName == m_modelObject.name)
                return;

            DestroyModel2D();
            m_modelObject = XCSingleton<XCObjectPool>.instance.CreateObject(blockName, ResourceManager.block2DModelPath);
            m_modelObject.transform.parent = transform;
            m_modelObject.transform.localPosition = Vector3.zero;
            m_modelObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_modelObject.transform.localScale = Vector3.one;
            m_modelSpriteRenderers = m_modelObject.GetComponentsInChildren<SpriteRenderer>(true);

            m_blockModel2D = m_modelObject.GetComponent<BlockModel2D>();
            if (m_blockModel2D != null)
            {
                m_blockModel2D.Init(blockController);
            }

            m_animator = m_modelObject.GetComponent<BlockModel2D>().BlockAnimator;
            // Rebind runs only when the animator taken from the model has not initialized yet.
            if (!m_animator.isInitialized)
            {
                m_animator.Rebind();
            }
            ClearAllAnimation();
        }

        public override void ChangeBlockAlpha(float alpha)
        {
            if (m_blockData.IsBlockModel2D)
            {
                // Applies to every child sprite renderer found at creation, including inactive
                // ones, and keeps each renderer's own RGB values.
                for (int i = 0; i < m_modelSpriteRenderers.Length; i++)
                {
                    if (m_modelSpriteRenderers[i] == null)
                        continue;
                    Color color = m_modelSpriteRenderers[i].color;
                    color.a = alpha;
                    m_modelSpriteRenderers[i].color = color;
                }
                ClearAllAnimation();
            }
            else
            {
                base.ChangeBlockAlpha(alpha);
            }
        }

        /// <summary>
        /// Only model blocks with a BlockModel2D react; in sprite mode the color is not changed
        /// here.
        /// </summary>
        public override void ChangeBlockColor(Color color)
        {
            if (m_blockData.IsBlockModel2D && m_blockModel2D != null)
            {
                m_blockModel2D.ChangeBlockColor(color);
            }
        }

        public override void WillDestroy()
        {
            DestroyModel2D();
        }
    }
}
