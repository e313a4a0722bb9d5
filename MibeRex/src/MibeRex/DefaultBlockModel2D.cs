/*
 * Drives the sprites of a 2D block model from its Animator. BlockModel2D keeps one entry per
 * animator layer, which OnStateEnter fills with the state last entered on that layer. Each
 * LateUpdate looks up a sprite from the block data using that state's hash, the current HP and the
 * layer's normalized time, with higher layers taking priority, and copies the sprite to any sub
 * renderers. HP reaches the animator as an integer parameter named HP when the controller defines
 * one. DefaultBlockModel2D is a simpler model that sets a sprite for the block's HP at Init and
 * tints its renderer's color directly.
 */
using Google2u;
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
    public class BlockModel2D : MonoBehaviour
    {
        /// <summary>
        /// Per-layer record; isInitialized stays false until OnStateEnter fills the entry, and
        /// UpdateSprite skips such layers.
        /// </summary>
        [System.Serializable]
        public struct AnimatorSpriteInfo
        {
            public AnimatorStateInfo    animatorStateInfo;
            public int                  layerIndex;
            public bool                 isInitialized;

            public AnimatorSpriteInfo(AnimatorStateInfo info, int index, bool isInit)
            {
                animatorStateInfo   = info;
                layerIndex          = index;
                isInitialized       = isInit;
            }
        }

        /// <summary>
        /// Set in Awake when the animator controller declares a parameter named HP, so OnHPChanged
        /// writes that parameter only when it exists.
        /// </summary>
        private bool m_isHpParam;

        public SpriteRenderer                       m_spriteRenderer;
        /// <summary>
        /// For non-random block types these renderers mirror the main sprite; for random types they
        /// keep their own sprite and only share the tint.
        /// </summary>
        public List<SpriteRenderer>                 m_subSpriteRendererList = new List<SpriteRenderer>();
        private GameObject                          m_spriteRendererGameObject;
        public Animator                             m_animator;
        
        /// <summary>
        /// Last HP passed to OnHPChanged; it is part of every sprite lookup key.
        /// </summary>
        private int                                 m_curHp;       
        
        private List<AnimatorSpriteInfo>            m_animatorSpriteInfos = new List<AnimatorSpriteInfo>();

        private BlockController m_blockController;

        private BlockData       m_blockData;

        public bool m_isDebugging;
        
        public Sprite BlockSprite
        {
            get
            {
                if (m_spriteRenderer == null)
                    return null;
                return m_spriteRenderer.sprite;
            }
        }
        public Animator BlockAnimator
        {
            get
            {
                return this.m_animator;
            }
        }

        private void Awake()
        {
            if (m_spriteRenderer != null)
            {
                m_spriteRendererGameObject = m_spriteRenderer.gameObject;
            }

            // Awake reads m_animator.parameters without a null check, so the animator reference
            // must be assigned on the prefab.
            for (int i = 0; i < m_animator.parameters.Length; i++)
            {
                if (m_animator.parameters[i].name.Equals("HP"))
                {
                    m_isHpParam = true;
                    break;
                }
            }
        }

        public void OnActive()
        {
            if (m_spriteRenderer != null)
            {
                m_spriteRenderer.enabled = true;
            }
        }

        public void OnDeactive()
        {

        }

        /// <summary>
        /// Binds to a live block: sets the sprite for its HP, pushes HP to the animator and resets
        /// the per-layer state records.
        /// </summary>
        public void Init(BlockController blockController)
        {
            if (m_spriteRenderer != null)
            {
                m_spriteRenderer.enabled = true;
            }
            m_blockController = blockController;
            m_blockData = blockController.GetBlockData();
            if (m_spriteRenderer != null)
            {
                m_spriteRenderer.sprite = m_blockData.GetSprite(m_blockController.CurHP);
            }
            OnHPChanged(m_blockController.CurHP);
            RefreshAnimationSpriteInfo();
        }

        /// <summary>
        /// Performs the same setup without a controller, for cases where only block data and an HP
        /// value are known.
        /// </summary>
        public void Init(BlockData blockData, int curHP)
        {
            if (m_spriteRenderer != null)
            {
                m_spriteRenderer.enabled = true;
            }
            m_blockController = null;
            m_blockData = blockData;
            if (m_spriteRenderer != null)
            {
                m_spriteRenderer.sprite = m_blockData.GetSprite(curHP);
            }
            OnHPChanged(curHP);
            RefreshAnimationSpriteInfo();
        }
        
        /// <summary>
        /// Rebuilds one uninitialized entry per animator layer, so a layerCount of 3 gives entries
        /// 0 to 2.
        /// </summary>
        private void RefreshAnimationSpriteInfo()
        {
            m_animatorSpriteInfos.Clear();
            for (int i = 0; i < this.m_animator.layerCount; ++i)
            {
                m_animatorSpriteInfos.Add(new AnimatorSpriteInfo(new AnimatorStateInfo(), i, false));
            }
        }
        
        public void ChangeSprite(AnimationEvent aevent)
        {
        }

        public void UpdateSprite(AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!m_blockData.IsBlockModel2D)
                return;

            
            var animationData = XCSingleton<ClientDataManager>.instance.GetBlockAnimationData(m_blockData.BlockDataName, stateInfo.shortNameHash, m_curHp);
            if (animationData != null)
            {
                // Maps normalized time onto the sprite list and clamps to the last frame; with 4
                // sprites, time 0.6 gives floor(2.4) = 2, while time 1.3 gives floor(5.2) = 5,
                // clamped to 3, so a finished or looping state holds the last sprite.
                int animationDataIndex = Mathf.Min(Mathf.FloorToInt(animationData._SpriteNames.Count * stateInfo.normalizedTime), animationData._SpriteNames.Count - 1);
                if (m_isDebugging)
                {
                    Debug.Log("name : " + m_blockData.BlockDataName + " hp : " + m_curHp);
                }
                if (m_spriteRenderer != null)
                {
                    m_spriteRenderer.sprite = XCSingleton<SpriteManager>.instance.GetBlockSprite(animationData._SpriteNames[animationDataIndex]);
                }
                UpdateSubSpriteRenderer();
            }
        }

        private void UpdateSubSpriteRenderer()
        {
            // Random-type blocks keep their own sub sprites; only their tint is changed, in
            // ChangeBlockColor.
            if (m_blockData.IsRandomBlockType)
                return;
            for (int i = 0; i < m_subSpriteRendererList.Count; i++)
            {
                if (m_subSpriteRendererList[i] == null)
                    continue;
                if (m_spriteRenderer != null)
                {
                    m_subSpriteRendererList[i].sprite = m_spriteRenderer.sprite;
                }
            }
        }

        /// <summary>
        /// LateUpdate runs after the Animator update, so the chosen sprite matches this frame's
        /// state time.
        /// </summary>
        void LateUpdate()
        {
            UpdateSprite();
        }

        MaterialPropertyBlock m_material;
        int m_colorID;
        int m_addColorID;

        public void ChangeBlockColor(Color color)
        {
            
            // The property block and the shader IDs are created once, on the first color change.
            if (m_material == null)
            {
                m_material = new MaterialPropertyBlock();

                m_colorID = Shader.PropertyToID("_Color");
                m_addColorID = Shader.PropertyToID("_Color_Add");
            }


            if (m_spriteRenderer != null)
            {
                // Reading the current property block first keeps any other properties already set
                // on the renderer.
                m_spriteRenderer.GetPropertyBlock(m_material);
            }

            m_material.SetColor(m_colorID, color);

            if (m_spriteRenderer != null)
            {
                m_spriteRenderer.SetPropertyBlock(m_material);
            }
            

            // Only random-type blocks tint their sub renderers, and each one gets its own property
            // block, read and written separately.
            if (m_blockData.IsRandomBlockType)
            {
                for (int i = 0; i < m_subSpriteRendererList.Count; i++)
                {
                    if (m_subSpriteRendererList[i] == null)
                        continue;
                    MaterialPropertyBlock material = new MaterialPropertyBlock();
                    m_subSpriteRendererList[i].GetPropertyBlock(material);
                    material.SetColor(m_colorID, color);
                    m_subSpriteRendererList[i].SetPropertyBlock(material);
                }
            }
        }

        public void OnHPChanged(int hp)
        {
            m_curHp = hp;
            if (m_isHpParam)
            {
                m_animator.SetInteger("HP", m_curHp);
            }
            if (m_isDebugging)
            {
                UnityEngine.Debug.Log("OnHPChanged : " + hp);
            }
        }

        public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            
            // An out-of-range layer index rebuilds the list from the animator's current layer
            // count before the state is stored.
            if (layerIndex < 0 || layerIndex >= m_animatorSpriteInfos.Count)
            {
                Debug.Log("layer index : " + layerIndex + " name : " + name + " count : " + m_animatorSpriteInfos.Count);
                RefreshAnimationSpriteInfo();
            }
            // Stores the entered state so later frames can look up sprites by its hash.
            m_animatorSpriteInfos[layerIndex] = new AnimatorSpriteInfo(stateInfo, layerIndex, true);
        }

        public void UpdateSprite()
        {
            if (!m_blockData.IsBlockModel2D)
                return;
            // Scans from the highest layer down and stops at the first layer that yields a sprite,
            // so upper layers override lower ones.
            for (int i = m_animatorSpriteInfos.Count - 1; i >= 0; --i)
            {
                if (!m_animatorSpriteInfos[i].isInitialized)
                    continue;
                // The stored state supplies the hash, while the time is read fresh from the
                // layer's current state on each frame.
                float normalizedTime = m_animator.GetCurrentAnimatorStateInfo(i).normalizedTime;

                Sprite sprite = m_blockData.GetBlockAnimationSprite(m_blockData.BlockDataName, m_animatorSpriteInfos[i].animatorStateInfo.shortNameHash, m_curHp, normalizedTime);

                // A layer with no sprite for this state and HP falls through to the next lower
                // layer.
                if (sprite == null)
                {
                    if (m_isDebugging)
                    {
                        Debug.Log("layer : " + i + " sprite name : " + m_animator.GetCurrentAnimatorStateInfo(i).shortNameHash + " hp : " + m_curHp);
                    }                   
                    continue;
                }

                if (m_isDebugging)
                {
                    Debug.Log("layer : " + i + " sprite name : " + sprite.name + " hp : " + m_curHp);
                }
                if (m_spriteRenderer != null)
                {
                    m_spriteRenderer.sprite = sprite;
                }
                UpdateSubSpriteRenderer();
                break;
            }
        }
    }

    public class DefaultBlockModel2D : MonoBehaviour
    {
        public SpriteRenderer                       m_spriteRenderer;
        public Animator                             m_animator;

        private BlockController                     m_blockController;
        private BlockData                           m_blockData;
        private Dictionary<int, StateSpriteInfo>    m_hashToStateSpriteInfo;

        public Sprite BlockSprite
        {
            get
            {
                return m_spriteRenderer.sprite;
            }
        }
        public Animator BlockAnimator
        {
            get
            {
                return m_animator;
            }
        }

        public void OnActive()
        {
        }

        public void OnDeactive()
        {
        }

        /// <summary>
        /// Picks the sprite for the block's current HP; this class tracks no animator state.
        /// </summary>
        public void Init(BlockController blockController)
        {
            m_blockController = blockController;
            m_blockData = blockController.GetBlockData();
            m_spriteRenderer.sprite = m_blockData.GetSprite(m_blockController.CurHP);
        }

        public void ChangeSprite(AnimationEvent aevent)
        {
            if (!m_blockData.IsBlockModel2D)
                return;
        }

        public void UpdateSprite(AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!m_blockData.IsBlockModel2D)
                return;
        }

        /// <summary>
        /// Sets the renderer's color directly, instead of using a material property block as
        /// BlockModel2D does.
        /// </summary>
        public void ChangeBlockColor(Color color)
        {
            m_spriteRenderer.color = color;
        }

        public void OnHPChanged(int hp)
        {
        }
    }
}
