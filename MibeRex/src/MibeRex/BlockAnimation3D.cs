/*
 * Shows a MIDDLE-layer block that has a color and is not special as an instantiated 3D model
 * driven by its own Animator. Every other block uses the base sprite renderer. Each OnInit
 * destroys any previous model first, and clearing all animations destroys the model too.
 */
using UnityEngine;

namespace MibeRex
{
    public class BlockAnimation3D : BlockAnimationSprite
    {
        GameObject m_modelObject;

        protected override void OnInit()
        {
            base.OnInit();

            BlockData blockData = blockController.GetBlockData();

            if (blockData.BlockLayer == BLOCK_LAYER.MIDDLE && blockController.BlockType != BLOCK_TYPE.BLOCK_NO_COLOR)
            {
                if (m_modelObject != null)
                    Destroy(m_modelObject);

                // Special blocks and BLOCK_TYPE_MAX blocks fall back to the sprite even on the
                // middle layer.
                if (blockController.IsSpecial ||
                    blockController.BlockType == BLOCK_TYPE.BLOCK_TYPE_MAX ||
                    blockController.BlockType == BLOCK_TYPE.BLOCK_NO_COLOR)
                {
                    m_spriteRenderer.gameObject.SetActive(true);
                }
                else
                {
                    m_modelObject = GameObject.Instantiate(blockData.BlockModel3D);
                    m_modelObject.transform.parent = transform;
                    m_modelObject.transform.localPosition = Vector3.zero;
                    m_modelObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    // Strips Unity's "(Clone)" suffix so the model carries the prefab's name.
                    m_modelObject.name = m_modelObject.name.Replace("(Clone)", string.Empty);
                    // Animation calls in the base class then go to the model's Animator.
                    m_animator = m_modelObject.GetComponent<Animator>();

                    m_spriteRenderer.gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_modelObject != null)
                    Destroy(m_modelObject);

                m_spriteRenderer.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clearing animations removes the model entirely rather than resetting its Animator.
        /// </summary>
        protected override void OnClearAllAnimation()
        {
            if (m_modelObject != null)
                Destroy(m_modelObject);
        }
    }

}
