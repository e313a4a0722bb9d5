/*
 * Presents a block either through a pooled 2D model prefab or through the base sprite renderer,
 * chosen by BlockData.IsBlockModel2D. OnInit drops any previous model. It then either creates the
 * model matching the block's current HP and rotten state and hides the plain sprite, or restores
 * the inspector-assigned animator and shows the sprite. Damage, explosion, restore and refresh
 * hooks pass HP to the model's BlockModel2D, and without a model they set the sprite for the
 * current HP. DestroyModel2D releases the model through the object pool and clears the cached
 * references.
 */
using UnityEngine;

namespace MibeRex
{
    public class BlockAnimation2D : BlockAnimationSprite
    {
        BlockData m_blockData;
        GameObject m_modelObject;
        public Animator m_tempAnimator;
        SpriteRenderer[] m_modelSpriteRenderers;

        /// <summary>
        /// Reads the renderer of the loaded BlockModel2D, so a model must be present; writes go to
        /// the base property.
        /// </summary>
        public override SpriteRenderer mainSprite
        {
            get
            {
                return m_blockModel2D.m_spriteRenderer;
            }
            set
            {
                base.mainSprite = value;
            }
        }

        protected override void OnInit()
        {            
            base.OnInit();            
            m_blockData = blockController.GetBlockData();
            if (m_blockData.IsBlockModel2D)
            {
                // Clears any model left from an earlier init before loading the one for the
                // current HP.
                DestroyModel2D();
                var obj = m_blockData.GetBlockModel2D(blockController.CurHP, blockController.IsRotten);
                if (obj == null)
                {
                    Debug.LogError("block model2d is null : " + m_blockData.BlockDataName + " block hp : " + blockController.CurHP);
                }
                else
                {
                    // DestroyModel2D has just cleared m_modelObject, so the name check in
                    // ChangeBlockModel2D cannot skip here and the model is always recreated.
                    ChangeBlockModel2D(obj.name);
                }
                // The plain sprite is hidden even when no model was found.
                m_spriteRenderer.gameObject.SetActive(false);
            }
            else
            {
                DestroyModel2D();
                // Non-model blocks animate with the inspector-assigned animator.
                m_animator = m_tempAnimator;
                m_spriteRenderer.gameObject.SetActive(true);
            }
            transform.localPosition = Vector3.zero;
        }
         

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
                // Released through XCObjectPool, which also created it in ChangeBlockModel2D.
                XCSingleton<XCObjectPool>.instance.Destroy(m_modelObject);
                m_modelObject = null;
                m_blockModel2D = null;
            }
        }

        BlockModel2D m_blockModel2D;
        public void ChangeBlockModel2D(string blockName)
        {
            // A live model with the same name is kept as is, so repeated calls for the same model
            // do nothing.
            if (m_modelObject != null && blockName == m_modelObject.name)
            {
                return;
            }

            DestroyModel2D();

            m_modelObject = XCSingleton<XCObjectPool>.instance.CreateObject(blockName, ResourceManager.block2DModelPath);
            m_modelObject.transform.parent = transform;
            m_modelObject.transform.localPosition = Vector3.zero;
            m_modelObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_modelObject.transform.localScale = Vector3.one;

            // Includes inactive renderers, so ChangeBlockAlpha also fades parts that are hidden at
            // the moment.
            m_modelSpriteRenderers = m_modelObject.GetComponentsInChildren<SpriteRenderer>(true);

            m_blockModel2D = m_modelObject.GetComponent<BlockModel2D>();
            if(m_blockModel2D != null)
            {
                m_blockModel2D.Init(blockController);
            }
            
            // The animator comes from the model's BlockModel2D. Rebind is called only when the
            // Animator is not yet initialized.
            m_animator = m_modelObject.GetComponent<BlockModel2D>().BlockAnimator;
            if (!m_animator.isInitialized)
            {
                m_animator.Rebind();
            }
      
            // The new model starts with no animation running.
            ClearAllAnimation();
        }

        /// <summary>
        /// OnStopDamage, OnStopExplosion and OnPlayRestoreHP share one pattern. Without a model
        /// they show BlockData's sprite for CurHP, and with one they pass CurHP to the model.
        /// </summary>
        protected override void OnStopDamage()
        {
            if (m_isDebug)
            {
                Debug.Log("OnStopDamage");
            }
            if(m_blockModel2D == null)
            {
                if(m_spriteRenderer != null)
                {
                    m_spriteRenderer.sprite = m_blockData.GetSprite(blockController.CurHP);
                }                
                return;
            }
            m_blockModel2D.OnHPChanged(blockController.CurHP);
        }

        protected override void OnStopExplosion()
        {
            if (m_isDebug)
            {
                Debug.Log("OnStopExplosion");
            }
            if (m_blockModel2D == null)
            {
                if (m_spriteRenderer != null)
                {
                    m_spriteRenderer.sprite = m_blockData.GetSprite(blockController.CurHP);
                }
                return;
            }
            m_blockModel2D.OnHPChanged(blockController.CurHP);
        }

        protected override void OnPlayRestoreHP()
        {
            if (m_isDebug)
            {
                Debug.Log("OnPlayRestoreHP");
            }
            if (m_blockModel2D == null)
            {
                if (m_spriteRenderer != null)
                {
                    m_spriteRenderer.sprite = m_blockData.GetSprite(blockController.CurHP);
                }
                return;
            }
            // Only the restore hook also replays the model's block_start state before the HP
            // update.
            m_animator.Play("block_start");
            m_blockModel2D.OnHPChanged(blockController.CurHP);
        }

        /// <summary>
        /// The damage, rotten, unrotten and respawn-wait hooks do nothing for this block type.
        /// </summary>
        protected override void OnPlayDamage()
        {
        }

        protected override void OnPlayBlockRotten()
        {
        }

        protected override void OnPlayBlockUnrotten()
        {
        }

        protected override void OnPlayRespawnWait()
        {
        }

        /// <summary>
        /// For model blocks, sets alpha on every cached renderer while keeping its RGB, then clears
        /// animations. For example, alpha 0.5 turns (1,0,0,1) into (1,0,0,0.5).
        /// m_modelSpriteRenderers is filled only by ChangeBlockModel2D, so a model must be loaded.
        /// </summary>
        public override void ChangeBlockAlpha(float alpha)
        {
            if(m_blockData.IsBlockModel2D)
            {
                for (int i = 0; i < m_modelSpriteRenderers.Length; ++i)
                {
                    if (m_modelSpriteRenderers[i] == null)
                    {
                        continue;
                    }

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
        /// Non-model blocks ignore color changes here.
        /// </summary>
        public override void ChangeBlockColor(Color color)
        {
            if (m_blockData.IsBlockModel2D && m_blockModel2D != null)
            {
                m_blockModel2D.ChangeBlockColor(color);
            }
        }

        /// <summary>
        /// Releases the model before the block goes away.
        /// </summary>
        public override void WillDestroy()
        {
            DestroyModel2D();
        }

        /// <summary>
        /// Pushes the current HP to the model; non-model blocks get no update here.
        /// </summary>
        public override void OnRefreshStatus()
        {
            if (m_blockData.IsBlockModel2D && m_blockModel2D != null)
            {
                m_blockModel2D.OnHPChanged(blockController.CurHP);
            }
        }
    }
}
