/*
 * Runs one block on the match board as a Unity component, from setup through movement, damage and
 * removal. Init or ChangeBlockData loads the block's BlockData and HP, registers the block's
 * function delegates with the ObserverManager, and places the block in a CellIndexGroup through
 * SetBlockIndex. The board code then calls the per-frame step methods each frame; each returns
 * true once its motion or effect has finished. DamageToBlock lowers HP, records the removal flag
 * and deleting tag, and notifies observers. The deleting and explosion coroutines then play
 * animations, effects and GUI counters and set a completion flag that the step methods report. The
 * per-turn flags must be cleared between turns, and Destroy hands the object back to the object
 * pool for reuse.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MibeRex
{

    /// <summary>
    /// Each block holds two cells: the board cell (m_xPos, m_yPos) and a preview cell that follows
    /// the block while the player drags. SetBlockIndex writes both; SetPreviewBlockIndex writes
    /// only the preview cell. Most members other than the settable flags and static tuning values
    /// read m_blockData, so Init or ChangeBlockData must run before they are used.
    /// </summary>
    public class BlockController : MonoBehaviour
    {

        public BlockAnimationBase m_blockAnimation = null;        // 블록 이미지 관리
        /// <summary>
        /// Filled on first read by BlockAnimationTransform and BlockAnimationGameObject, and left
        /// null while m_blockAnimation is null.
        /// </summary>
        Transform m_blockAnimationTransform;
        GameObject m_blockAnimationGameObject;


        /// <summary>
        /// Both Init and ChangeBlockData hide this root; SetBlockText and ShowBlockText turn it on
        /// again.
        /// </summary>
        public GameObject m_textRoot = null;
        public TextMesh m_textMesh = null;

        /// <summary>
        /// ActiveLineRenderer draws these toward a same-type neighbour in the preview grid: one
        /// toward the cell above, one toward the cell on the right.
        /// </summary>
        public LineRenderer m_upLineRenderer = null;
        public LineRenderer m_rightLineRenderer = null;

        /// <summary>
        /// ActiveLineRenderer enables these sprites instead of the line renderers, and only when
        /// this block and that neighbour are both special.
        /// </summary>
        public SpriteRenderer m_upLineSpecial = null;
        public SpriteRenderer m_rightLineSpecial = null;

        bool m_isDraggingBlock = false;
        /// <summary>
        /// Rotten and forming are toggled by MakeBlockRotten/Unrotten and
        /// MakeBlockForming/Unforming. A forming block counts as unbreakable and unmovable, and a
        /// rotten block cannot be picked.
        /// </summary>
        bool m_isRotten = false;
        bool m_isForming = false;


        /// <summary>
        /// The board cell starts at -1 and is set through SetBlockIndex.
        /// </summary>
        private int m_xPos = -1;
        private int m_yPos = -1;

        /// <summary>
        /// SetBlockIndex overwrites the preview cell with the board cell. Between those calls it
        /// can differ, and the preview move methods fall back to the board cell on any axis that is
        /// outside the board.
        /// </summary>
        private int m_previewX = -1;
        private int m_previewY = -1;

        /// <summary>
        /// Created lazily by SetBlockIndex or SetPreviewBlockIndex, and set back to null by Destroy
        /// and ChangeBlockData so that the next SetBlockIndex builds a new one. DropBlock treats a
        /// null group as finished.
        /// </summary>
        private CellIndexGroup m_cellIndexGroup = null;

        /// <summary>
        /// For random-type data this holds the colour rolled in SetBlockType, not
        /// m_blockData.BlockType.
        /// </summary>
        private BLOCK_TYPE m_blockType = 0;
        private SPECIAL_BLOCK_TYPE m_specialBlockType = 0;
        private Transform m_selfTransform = null;
        private GameObject m_selfGameObject = null;

        /// <summary>
        /// m_deletingTag comes from the first accepted hit. m_specialDeletingTag is a new tag that
        /// each hit on a special block fetches from GameManager. The DeletingTag property returns
        /// the special tag for special blocks.
        /// </summary>
        private int m_deletingTag = 0;
        private int m_specialDeletingTag = 0;
        private int m_deletingOrder = 0;

        /// <summary>
        /// Init sets both values; DamageToBlock lowers m_curHP and RestoreHP raises it. m_curHP
        /// stays between 0 and m_startHP through those paths.
        /// </summary>
        private int m_startHP = 1;
        private int m_curHP = 1;

        private int m_score = 0;

        private BlockDataInfo m_blockDataInfo = null;

        private BlockData m_blockData = null;

        /// <summary>
        /// While this is set, DropBlock returns at once and OnExplosionBlock flies the block along
        /// the curve in p before it explodes. ExplosionBlock clears it once the effect completes.
        /// </summary>
        private bool m_isMakingSpecialBlock = false;
        private float m_makingSpecialBlockTime = 0.0f;

        /// <summary>
        /// Zero means the value has not been computed yet. The first ActiveLineRenderer call sets
        /// it to 1.414 times GameManager.CellDistance, and every block shares it after that.
        /// </summary>
        public static float s_lineCellMarginMax = 0.0f;

        /// <summary>
        /// Squared distance, so the threshold is 0.05 world units; the preview, shuffle and
        /// position checks snap to their target once they are this close.
        /// </summary>
        public static float s_minimumMoveDistanceSqr = 0.0025f;

        public static float s_lineCellMarginRate = 1.18f;

        /// <summary>
        /// Connection line width runs from s_lineWidthMin at the full margin distance up to
        /// s_lineWidthMax at one cell distance or closer.
        /// </summary>
        public static float s_lineWidthMax = 0.5f;
        public static float s_lineWidthMin = 0.2f;

        public static float s_startVelocity = 5.0f;
        public static float s_maxVelocity = 5.0f;
        public static float s_maxVelocityWhenGameClear = 8.0f;
        public static float s_minVelocity = 5.0f;

        /// <summary>
        /// When set, PlayExplosionEffect in the non-fever phase uses eff_break_block2 in place of
        /// eff_break_block, but only when the data has no damage-effect prefab.
        /// </summary>
        private bool m_isOnCheckedDraggingExplosionEffect = false;

        /// <summary>
        /// Set by CheckBlockToExit and cleared by ResetBlockController. The turn-end clear does not
        /// reset it.
        /// </summary>
        private bool m_checkedToExit = false;

        /// <summary>
        /// Set by CheckBlockToRemove and read by IsCheckedBlock. Cleared only through
        /// ResetBlockController.
        /// </summary>
        private bool m_checkedToRemove = false;

        /// <summary>
        /// Set by every accepted DamageToBlock call. While it is set, later DamageToBlock calls
        /// return false, so a block takes one hit until ClearDecideToRemoveFlag runs, for example
        /// at turn end.
        /// </summary>
        private bool m_decidedToRemove = false;

        /// <summary>
        /// The HP removed by the last hit, or the full start HP for an exit. It is passed to the
        /// clear-condition GUI effects and reset to 0 at turn end.
        /// </summary>
        private int m_dmgCount = 0;

        /// <summary>
        /// Built by BlockData.MakeBlockFunctionList. Entries can be null and are skipped wherever
        /// they are called, and each non-null entry is registered as a game observer until Destroy
        /// or ChangeBlockData removes it.
        /// </summary>
        private List<BlockFunctionDelegate> m_blockFunctionDelegate = new List<BlockFunctionDelegate>();

        /// <summary>
        /// Filled on demand by GetBlockSpecialStatus, so a type has an entry as soon as anything
        /// queries it.
        /// </summary>
        private Dictionary<SPECIAL_STATUS_TYPE, BlockSpecialStatus> m_blockSpecialStatus = new Dictionary<SPECIAL_STATUS_TYPE, BlockSpecialStatus>();

        private int m_stackCount = 1;


        private CellIndex2 m_groupIndex = new CellIndex2();

        /// <summary>
        /// Copied from BlockData.BlockGetSoundName in Init.
        /// </summary>
        public string blockGetSoundName = string.Empty;

        private Vector3 m_makingSpecialBlockPosition = Vector3.zero;
        /// <summary>
        /// MoveBlockTo times the whole curve with this field in seconds; the duration arguments of
        /// SetIsMakingSpecialBlock and MoveBlockTo do not change it.
        /// </summary>
        public float m_makingSpecialBlockDuration = 8.0f;

        /// <summary>
        /// Start, control and end points for the curve that MoveBlockTo follows.
        /// SetIsMakingSpecialBlock fills them, dropping z.
        /// </summary>
        private Vector2[] p = new Vector2[3];

        /// <summary>
        /// One-shot override for the next PlayExplosionEffect. DamageToBlock sets it and
        /// PlayExplosionEffect consumes it; Init clears it.
        /// </summary>
        private string explosionEffectName = string.Empty;

        /// <summary>
        /// Never returns null. A missing type is created with a turn count of 0 and stored, so a
        /// query such as IsPickable also adds an entry for UNPICKABLE or UNMOVABLE.
        /// </summary>
        public BlockSpecialStatus GetBlockSpecialStatus(SPECIAL_STATUS_TYPE type)
        {
            BlockSpecialStatus result = null;
            if (m_blockSpecialStatus.TryGetValue(type, out result))
            {
                result = m_blockSpecialStatus[type];
            }
            else
            {
                result = new BlockSpecialStatus(type, 0);
                m_blockSpecialStatus.Add(type, result);
            }

            return result;
        }

        public BlockAnimationBase BlockAnimation
        {
            get
            {
                return m_blockAnimation;
            }
        }

        /// <summary>
        /// Caches the animation's SelfTransform the first time it is read with an animation
        /// present.
        /// </summary>
        public Transform BlockAnimationTransform
        {
            get
            {
                if (m_blockAnimationTransform == null && m_blockAnimation != null)
                {
                    m_blockAnimationTransform = m_blockAnimation.SelfTransform;
                }

                return m_blockAnimationTransform;
            }
        }

        public GameObject BlockAnimationGameObject
        {
            get
            {
                if (m_blockAnimationGameObject == null && m_blockAnimation != null)
                {
                    m_blockAnimationGameObject = m_blockAnimation.gameObject;
                }

                return m_blockAnimationGameObject;
            }
        }

        public bool IsDraggingBlock
        {
            get
            {
                return m_isDraggingBlock;
            }
        }

        public void SetIsDraggingBlock(bool isDraggingBlock)
        {
            m_isDraggingBlock = isDraggingBlock;
        }

        public bool IsRotten
        {
            get
            {
                return m_isRotten;
            }
        }

        public bool IsForming
        {
            get
            {
                return m_isForming;
            }
        }

        /// <summary>
        /// Reads m_blockData, so this and the properties below need Init or ChangeBlockData first.
        /// </summary>
        public bool IsNormalBlock
        {
            get
            {
                return m_blockData.IsNormalBlock;
            }
        }

        public bool IsUnbreakable
        {
            get
            {
                // A forming block is reported as unbreakable even when its data is breakable, so
                // DamageToBlock rejects it unless the hit is forced.
                return (m_blockData.IsUnbreakable || m_isForming);
            }
        }

        public bool IsPickable
        {
            get
            {
                // Every condition must hold. IsMovable also asks GameManager whether the block's
                // board cell is a grab cell, so the result depends on board state as well as on
                // the block itself.
                return (m_blockData.IsPickable && IsMovable && !IsRotten && !IsForming && !m_blockData.IsMultiBlockOccupy && !m_blockData.IsBlockDevourer && !m_blockData.IsBlank && !GetBlockSpecialStatus(SPECIAL_STATUS_TYPE.UNPICKABLE).IsActive);
            }
        }

        public bool IsMovable
        {
            get
            {
                // Checks the board cell, not the preview cell, against GameManager's grab-block
                // list.
                if (m_blockData.IsMovable == true && XCSingleton<GameManager>.instance.IsGrabBlockCell(CellIndex.Index) == false && m_isForming == false && GetBlockSpecialStatus(SPECIAL_STATUS_TYPE.UNMOVABLE).IsActive == false)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsSpecial
        {
            get
            {
                // Any type other than BLOCK_NORMAL counts as special, which also selects the
                // special deleting tag and the 0 sound argument elsewhere.
                if (m_specialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
                    return false;
                return true;
            }

        }

        // 블록 부셔졌음을 반영하여 출력 해야 하는지.
        public bool IsRespawnTime
        {
            get
            {
                // True only after a hit leaves a respawnable block at 0 HP without refilling it,
                // which happens when RespawnTurn is not 0. While it is true, DamageToBlock and
                // RestoreHP return early.
                return (m_curHP == 0 && m_blockData.IsRespawnable);
            }
        }

        public bool IsTouchActive
        {
            get
            {
                return m_blockData.IsTouchActive;
            }
        }

        // Get쓰려고 만든건 아님 월드용
        public int XPos { get { return m_xPos; } }
        public int YPos { get { return m_yPos; } }
        /// <summary>
        /// Builds a new CellIndex2 from the stored coordinates on each read, so writing to the
        /// result does not move the block.
        /// </summary>
        public CellIndex2 CellIndex { get { return new CellIndex2(m_xPos, m_yPos); } }

        // 이동용
        public int XPreview { get { return m_previewX; } }
        public int YPreview { get { return m_previewY; } }
        /// <summary>
        /// Same as CellIndex but from the preview coordinates.
        /// </summary>
        public CellIndex2 PreviewCellIndex { get { return new CellIndex2(m_previewX, m_previewY); } }

        public CellIndexGroup CellIndexGroup
        {
            get
            {
                return m_cellIndexGroup;
            }
        }

        public bool IsConnectable
        {
            get
            {
                // GameManager decides per cell whether connections are disabled; this asks about
                // the board cell.
                if (XCSingleton<GameManager>.instance.IsDisableBlockConnection(CellIndex.Index))
                    return false;

                return true;
            }
        }

        public bool IsConnectableInPreview
        {
            get
            {
                // Asks about the preview cell, the one the block shows in while dragging.
                if (XCSingleton<GameManager>.instance.IsDisableBlockConnection(PreviewCellIndex.Index))
                    return false;

                return true;
            }
        }

        public BLOCK_TYPE BlockType
        {
            get
            {
                return m_blockType;
            }
        }

        public SPECIAL_BLOCK_TYPE SpecialBlockType
        {
            get
            {
                return m_specialBlockType;
            }
        }

        public Transform SelfTransform
        {
            get
            {
                // Caches Unity's transform on first use. DropBlock, RollingBlock and the move
                // methods read m_selfTransform directly, so they rely on this or
                // SelfGameObject-style access having run first.
                if (null == m_selfTransform)
                {
                    m_selfTransform = transform;
                }

                return m_selfTransform;
            }
        }

        public GameObject SelfGameObject
        {
            get
            {
                if (null == m_selfGameObject)
                {
                    m_selfGameObject = gameObject;
                }

                return m_selfGameObject;
            }
        }

        public int StackCount
        {
            get
            {
                return m_stackCount;
            }
        }

        public int DeletingTag
        {
            get
            {
                // Special blocks report the tag they fetch from GameManager on each hit; other
                // blocks report the tag taken from the first hit.
                if (IsSpecial)
                    return m_specialDeletingTag;

                return m_deletingTag;
            }
        }

        public int DeletingOrder
        {
            get
            {
                return m_deletingOrder;
            }
        }

        public int StartHP
        {
            get
            {
                return m_startHP;
            }
        }

        public int CurHP
        {
            get
            {
                return m_curHP;
            }
        }

        public int Score
        {
            get
            {
                return m_score;
            }
        }

        public void SetScore(int score)
        {
            m_score = score;
        }

        public BlockDataInfo GetBlockDataInfo()
        {
            return m_blockDataInfo;
        }

        public BlockData GetBlockData()
        {
            return m_blockData;
        }

        public bool IsNoUpperBlock(bool isCheckInGroup = false)
        {
            // A block with no cell group, before SetBlockIndex or after Destroy, answers false.
            if (null == m_cellIndexGroup)
                return false;

            return m_cellIndexGroup.IsNoUpperBlock();
        }

        public CellIndex2 GroupIndex
        {
            get
            {
                return m_groupIndex;
            }
        }

        void Awake()
        {

        }

        /// <summary>
        /// Swaps the block's data in place at its current board cell. It rebuilds the cell group,
        /// animation, observers, line colours, creation sound and effect. HP, score, deleting
        /// timings and removal flags are left as they are, unlike in Init.
        /// </summary>
        public void ChangeBlockData(BlockData blockData)
        {
            m_textRoot.SetActive(false);
            m_blockData = blockData;
            SetBlockType(blockData.BlockType, blockData.SpecialBlockType);

            // Nulling the group makes SetBlockIndex create and initialise a new CellIndexGroup
            // instead of refreshing the old one.
            m_cellIndexGroup = null;
            SetBlockIndex(m_xPos, m_yPos);

            // The animation is positioned from the group, so this must come after SetBlockIndex
            // has built it.
            m_blockAnimation.Init(this);
            m_blockAnimation.SelfTransform.localPosition = m_cellIndexGroup.GetBlockAnimationPosition();
            // Movable blocks with a 2D model keep their current animation; all others switch to
            // the not-moving animation.
            if (blockData.IsMovable == true && blockData.IsBlockModel2D == true)
            {

            }
            else
            {
                m_blockAnimation.PlayNotMoving();
            }

            // The old delegates are unregistered before the list is cleared, so they stop
            // receiving game events once the new list is built.
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                XCSingleton<ObserverManager>.instance.RemoveGameObserver(m_blockFunctionDelegate[i]);
            }
            m_blockFunctionDelegate.Clear();
            m_blockData.MakeBlockFunctionList(this, m_blockFunctionDelegate);
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;
                XCSingleton<ObserverManager>.instance.AddGameObserver(m_blockFunctionDelegate[i]);
            }

            // Random-type blocks get white connection lines; others use the data's line colour on
            // both ends.
            if (m_blockData.IsRandomBlockType == true)
            {
                m_upLineRenderer.SetColors(Color.white, Color.white);
                m_rightLineRenderer.SetColors(Color.white, Color.white);
            }
            else
            {
                m_upLineRenderer.SetColors(blockData.ConnectLineColor, blockData.ConnectLineColor);
                m_rightLineRenderer.SetColors(blockData.ConnectLineColor, blockData.ConnectLineColor);
            }

            // The fourth sound argument is 0 after the game has ended or for special blocks, and 1
            // otherwise. PlayExplosionEffect uses the same split.
            if (XCSingleton<GameManager>.instance.IsGameEnd == true || IsSpecial == true)
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip(blockData.BlockCreatingSoundName, string.Empty, false, 0);
            }
            else
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip(blockData.BlockCreatingSoundName, string.Empty, false, 1);
            }

            if (m_blockData.CreateBlockEffectPrefab != null)
            {
                // The effect is pooled by its prefab name and parented to the block, so it follows
                // the block as it moves.
                GameObject createBlockEffect = XCSingleton<XCObjectPool>.instance.CreateObject(m_blockData.CreateBlockEffectPrefab.name, string.Empty);
                createBlockEffect.transform.position = SelfTransform.position;
                createBlockEffect.transform.parent = SelfTransform;
            }

            m_isMakingSpecialBlock = false;

            ClearInGameBoosterEffect();
        }

        /// <summary>
        /// Sets up the curve for a block that flies into a mixed special block. The control point
        /// lies one unit from the start on the side away from the target. Example: start (0,0) and
        /// target (3,0) give p1 = (-1,0), so the block first swings back and then heads to the
        /// target. The timer restarts at 0 even when the flag is false.
        /// </summary>
        public void SetIsMakingSpecialBlock(bool isMakingSpecialBlock, Vector3 target, float duration)
        {
            m_isMakingSpecialBlock = isMakingSpecialBlock;
            m_makingSpecialBlockPosition = target;
            m_makingSpecialBlockTime = 0.0f;

            p[0] = SelfTransform.position;
            p[1] = SelfTransform.position + (SelfTransform.position - target).normalized;
            p[2] = target;
        }

        /// <summary>
        /// Sets the text and shows the root; HideBlockText hides it without clearing the text.
        /// </summary>
        public void SetBlockText(string text)
        {
            m_textRoot.SetActive(true);
            m_textMesh.text = text;
        }

        public void ShowBlockText()
        {
            m_textRoot.SetActive(true);
        }

        public void HideBlockText()
        {
            m_textRoot.SetActive(false);
        }

        /// <summary>
        /// Full setup for a freshly pooled block at board cell (x, y). HP comes from BlockData.HP
        /// for switch blocks, from blockDataInfo when one is given, and is 1 otherwise. The rotten
        /// flag is left unchanged for switch blocks. Setup then loads the deleting timings from the
        /// special-block effect table, rebuilds cells, animation, observers and lines, and plays
        /// the creation sound and effect.
        /// </summary>
        public void Init(BlockData blockData, int x, int y, BlockDataInfo blockDataInfo)
        {
            m_textRoot.SetActive(false);
            m_blockDataInfo = blockDataInfo;

            if (blockData.IsSwitchBlock == true)
            {
                m_curHP = blockData.HP;
                m_startHP = blockData.HP;
            }
            else if (m_blockDataInfo == null)
            {
                m_curHP = 1;
                m_startHP = 1;
                m_isRotten = false;
            }
            else
            {
                m_curHP = m_blockDataInfo.HP;
                m_startHP = m_blockDataInfo.HP;
                m_isRotten = m_blockDataInfo.IsRotten;
            }

            m_score = blockData.Score;
            // The timing row is looked up by the name of the special block type, so every special
            // block type needs a row there. Its four durations replace the field defaults.
            Google2u.SpecialBlockEffectDataRow row =  Google2u.SpecialBlockEffectData.Instance.GetRow(blockData.SpecialBlockType.ToString());
            waitDeletingDuration = row._WaitDeletingDuration;
            intervalDeletingDuration = row._IntervalDeletingDuration;
            afterDeletingDuration = row._AfterDeletingDuration;
            afterExplosionDuration = row._AfterExplosionDuration;

            // The animation offset is zeroed first; after SetBlockIndex it is set again from the
            // group.
            BlockAnimationTransform.localPosition = Vector3.zero;

            // m_blockData must be assigned before SetBlockType, which reads IsRandomBlockType and
            // the random colour table from it.
            m_blockData = blockData;
            SetBlockType(blockData.BlockType, blockData.SpecialBlockType);

            // Clears the remove, exit, deleting-tag and drag-explosion flags left over from a
            // previous use of the pooled object.
            ResetBlockController();

            m_blockAnimation.SelfGameObject.SetActive(true);

            // Also sets the preview cell, so both start on (x, y).
            SetBlockIndex(x, y);

            m_blockAnimation.Init(this);
            m_blockAnimation.SelfTransform.localPosition = m_cellIndexGroup.GetBlockAnimationPosition();
            if(blockData.IsMovable == true && blockData.IsBlockModel2D == true)
            {

            }
            else
            {
                m_blockAnimation.PlayNotMoving();
            }
            
            // Lets DeletingBlock and ExplosionBlock start their coroutines again for this block.
            m_hasBeganDeletingBlockAnimation = false;
            m_hasBeganExplosionBlockAnimation = false;

            // Destroy already unregisters and clears the list, so here it is only cleared before
            // the new delegates are built and registered.
            m_blockFunctionDelegate.Clear();
            m_blockData.MakeBlockFunctionList(this, m_blockFunctionDelegate);
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;
                XCSingleton<ObserverManager>.instance.AddGameObserver(m_blockFunctionDelegate[i]);
            }


            if (m_blockData.IsRandomBlockType == true)
            {
                m_upLineRenderer.SetColors(Color.white, Color.white);
                m_rightLineRenderer.SetColors(Color.white, Color.white);
            }
            else
            {
                m_upLineRenderer.SetColors(blockData.ConnectLineColor, blockData.ConnectLineColor);
                m_rightLineRenderer.SetColors(blockData.ConnectLineColor, blockData.ConnectLineColor);
            }
            // Lines stay hidden until ActiveLineRenderer finds a matching neighbour.
            DeactiveLineRenderer();

            if (XCSingleton<GameManager>.instance.IsGameEnd == true || IsSpecial == true)
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip(blockData.BlockCreatingSoundName, string.Empty, false, 0);
            }
            else
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip(blockData.BlockCreatingSoundName, string.Empty, false, 1);
            }

            if (m_blockData.CreateBlockEffectPrefab != null)
            {
                GameObject createBlockEffect = XCSingleton<XCObjectPool>.instance.CreateObject(m_blockData.CreateBlockEffectPrefab.name, string.Empty);
                createBlockEffect.transform.position = SelfTransform.position;
                createBlockEffect.transform.parent = SelfTransform;
            }

            m_isMakingSpecialBlock = false;

            blockGetSoundName = blockData.BlockGetSoundName;
            // Drops any effect override left by a hit on the previous use.
            explosionEffectName = string.Empty;

            ClearInGameBoosterEffect();

            // Resets the tint to white, which ChangeBlockColor multiplies by the colour rolled in
            // SetBlockType.
            if (m_blockData.IsRandomBlockType == true)
            {
                ChangeBlockColor(Color.white);
            }
        }

        /// <summary>
        /// True when the block sits within 0.05 units, on x and y only, of the middle-layer
        /// position of its preview cell.
        /// </summary>
        public bool IsAvailablePositionInPreview()
        {
            Vector3 diffPos = XCSingleton<GameManager>.instance.GetBlockPosition(m_previewX, m_previewY, BLOCK_LAYER.MIDDLE) - SelfTransform.position;
            diffPos.z = 0.0f;
            if (diffPos.sqrMagnitude < s_minimumMoveDistanceSqr)
                return true;

            return false;
        }

        /// <summary>
        /// Redraws the connection lines for the current preview layout. All four visuals are
        /// switched off first, so a missing or moved neighbour leaves no line behind. No-colour
        /// plain blocks draw nothing, and neither block draws until its animation scale is
        /// initialised.
        /// </summary>
        public void ActiveLineRenderer()
        {
            if (s_lineCellMarginMax == 0.0f)
            {
                s_lineCellMarginMax = 1.414f * XCSingleton<GameManager>.instance.CellDistance;
            }

            m_upLineRenderer.enabled = false;
            m_rightLineRenderer.enabled = false;
            m_upLineSpecial.enabled = false;
            m_rightLineSpecial.enabled = false;

            if (BlockType == BLOCK_TYPE.BLOCK_NO_COLOR && IsSpecial == false)
            {
                return;
            }

            if (m_blockAnimation.IsScaleInited == false)
            {
                return;
            }

            // 위
            CellIndex2 nextUpIndex = PreviewCellIndex + XCSingleton<GameManager>.instance.GetNearCellArray(PreviewCellIndex)[0];
            // Index 0 of the near-cell array is the upward neighbour for this preview cell. The
            // neighbour is looked up in the preview grid, not the board.
            BlockController blockUp = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(nextUpIndex.x, nextUpIndex.y);
            // Only a non-special block of the same type gets a real line. Between two special
            // blocks the sprite is used instead.
            if (blockUp != null && IsSpecial == false && blockUp.BlockType == BlockType && blockUp.BlockAnimation.IsScaleInited == true)
            {
                Vector3 diffPos = blockUp.SelfTransform.position - m_selfTransform.position;
                float len = diffPos.magnitude;
                // Blocks farther apart than the margin draw no line, for example while one of them
                // is still sliding toward its cell.
                if (len < s_lineCellMarginMax)
                {
                    m_upLineRenderer.enabled = true;
                    float zOrder;
                    // Adding -z plus 0.01 places each line end at z = 0.01 whatever the block's
                    // depth. Example: an animation at z = -2.5 gives an endpoint z of 0.01.
                    zOrder = -BlockAnimationTransform.position.z;
                    m_upLineRenderer.SetPosition(0, BlockAnimationTransform.position + new Vector3(0.0f, 0.0f, zOrder + 0.01f));
                    zOrder = -blockUp.BlockAnimationTransform.position.z;
                    m_upLineRenderer.SetPosition(1, blockUp.BlockAnimationTransform.position + new Vector3(0.0f, 0.0f, zOrder + 0.01f));

                    // Worked example with CellDistance 1, so the margin is 1.414. A gap of 1 gives
                    // rate 1 and width 0.5. A gap of 1.207 gives rate 0.5 and width 0.35. A gap
                    // below 1 gives a rate above 1, and the clamp holds the width at 0.5.
                    float rate = 1.0f - ((len - XCSingleton<GameManager>.instance.CellDistance) / (s_lineCellMarginMax - XCSingleton<GameManager>.instance.CellDistance));
                    float width = s_lineWidthMin + (s_lineWidthMax - s_lineWidthMin) * rate;
                    width = Mathf.Clamp(width, s_lineWidthMin, s_lineWidthMax);
                    m_upLineRenderer.SetWidth(width, width);
                }
            }
            else if (blockUp != null && blockUp.IsSpecial == true && IsSpecial == true)
            {
                m_upLineSpecial.enabled = true;
            }

            // 오른쪽
            CellIndex2 nextRightIndex = PreviewCellIndex + XCSingleton<GameManager>.instance.GetNearCellArray(PreviewCellIndex)[3];
            BlockController blockRight = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(nextRightIndex.x, nextRightIndex.y);
            if (blockRight != null && IsSpecial == false && blockRight.BlockType == BlockType && blockRight.BlockAnimation.IsScaleInited == true)
            {
                Vector3 diffPos = blockRight.SelfTransform.position - m_selfTransform.position;
                float len = diffPos.magnitude;
                if (len < s_lineCellMarginMax)
                {
                    m_rightLineRenderer.enabled = true;
                    float zOrder;
                    zOrder = -BlockAnimationTransform.position.z;
                    m_rightLineRenderer.SetPosition(0, BlockAnimationTransform.position + new Vector3(0.0f, 0.0f, zOrder + 0.01f));
                    zOrder = -blockRight.BlockAnimationTransform.position.z;
                    m_rightLineRenderer.SetPosition(1, blockRight.BlockAnimationTransform.position + new Vector3(0.0f, 0.0f, zOrder + 0.01f));

                    float rate = 1.0f - ((len - XCSingleton<GameManager>.instance.CellDistance) / (s_lineCellMarginMax - XCSingleton<GameManager>.instance.CellDistance));
                    float width = s_lineWidthMin + (s_lineWidthMax - s_lineWidthMin) * rate;
                    width = Mathf.Clamp(width, s_lineWidthMin, s_lineWidthMax);
                    m_rightLineRenderer.SetWidth(width, width);
                }
            }
            else if (blockRight != null && blockRight.IsSpecial == true && IsSpecial == true)
            {
                m_rightLineSpecial.enabled = true;
            }
        }

        public void DeactiveLineRenderer()
        {
            m_upLineRenderer.enabled = false;
            m_rightLineRenderer.enabled = false;
            m_upLineSpecial.enabled = false;
            m_rightLineSpecial.enabled = false;
        }

        public void CheckDraggingExplosionEffect()
        {
            m_isOnCheckedDraggingExplosionEffect = true;
        }

        public void UncheckDraggingExplosionEffect()
        {
            m_isOnCheckedDraggingExplosionEffect = false;
        }

        public void ChangeDefaultBlockColor(BLOCK_TYPE blockType)
        {
            // Replaces the data with ResourceManager's default BlockData for that colour through
            // ChangeBlockData, so HP and flags are kept.
            ChangeBlockData(XCSingleton<ResourceManager>.instance.GetDefaultBlockData(blockType));
        }

        /// <summary>
        /// Clears the checked-to-remove, decided, exit and deleting-tag flags and the
        /// drag-explosion choice. Init calls it before placing the block.
        /// </summary>
        public void ResetBlockController()
        {
            ClearCheckedToRemoveFlag();
            ClearDecideToRemoveFlag();
            ClearCheckedToExit();
            ClearDeletingFlags();
            m_isOnCheckedDraggingExplosionEffect = false;
        }

        public void PlayIdleAnim()
        {
            m_blockAnimation.PlayIdle();
        }

        /// <summary>
        /// For random-type data the passed type is ignored: a type is drawn from ResourceManager's
        /// random default data, and its enum value indexes RandomBlockTypeColor. That array must
        /// therefore cover every type that can be drawn. The special type is always taken from the
        /// argument.
        /// </summary>
        private void SetBlockType(BLOCK_TYPE type, SPECIAL_BLOCK_TYPE specialType)
        {
            if(m_blockData.IsRandomBlockType == true)
            {
                m_blockType = XCSingleton<ResourceManager>.instance.GetRandomDefaultBlockData().BlockType;

                SetDefaultBlockColor(m_blockData.RandomBlockTypeColor[(int)m_blockType]);
            }
            else
            {
                m_blockType = type;
            }

            m_specialBlockType = specialType;

        }

        // 블록이 부셔져서 나갔을 경우
        public bool IsCheckedToExit
        {
            get
            {
                return m_checkedToExit;
            }
        }

        /// <summary>
        /// Counts an exit as full damage: m_dmgCount becomes the start HP, and observers get a
        /// centre, non-bomb damage event, then destroy, then exit, in that order. HP itself is not
        /// changed.
        /// </summary>
        public void CheckBlockToExit()
        {
            m_checkedToExit = true;
            m_dmgCount = m_startHP;
            XCSingleton<ObserverManager>.instance.OnDamageToBlock(this, new DamageToBlockInfo(m_blockData, CellIndex, m_dmgCount, false, QUAD_8DIRECTION.CENTER, 0, 0));
            XCSingleton<ObserverManager>.instance.OnDestroyBlock(this);
            XCSingleton<ObserverManager>.instance.OnExitBlock(this);
        }

        public void ClearCheckedToExit()
        {
            m_checkedToExit = false;
        }

        public bool IsDecidedToRemove
        {
            get
            {
                return m_decidedToRemove;
            }
        }

        public void SetIsDecidedToRemove(bool val)
        {
            m_decidedToRemove = val;
        }


        // 블럭이 부서졌음을 찍어줌
        public void CheckBlockToRemove()
        {
            m_checkedToRemove = true;
        }

        /// <summary>
        /// Ignored while the block is waiting to respawn. HP is capped at the start value: start 3,
        /// current 1 and +5 gives 3. The restore animation plays even when HP was already full.
        /// </summary>
        public void RestoreHP(int addHP)
        {
            if (IsRespawnTime == true)
                return;

            m_curHP += addHP;
            if (m_curHP > StartHP)
                m_curHP = StartHP;

            m_blockAnimation.PlayRestoreHP();
        }

        // curHP만큼 데미지
        public bool DamageToBlockToDie()
        {
            // The damage equals the current HP, so an unforced hit takes HP exactly to 0. It
            // carries no source BlockData and a trailing true argument.
            return DamageToBlock(new DamageToBlockInfo(null, CellIndex, m_curHP, false, QUAD_8DIRECTION.CENTER, 0, 0, true));
        }

        public int DamageCount
        {
            get
            {
                return m_dmgCount;
            }
        }

        /// <summary>
        /// Applies one hit and returns whether it was accepted. It sets HP and damage count,
        /// deleting tag and order, removal flag, effect override and fever gauge, then notifies
        /// observers and this block's delegates. It plays no removal itself; DeletingBlock and
        /// ExplosionBlock do that when the board polls them.
        /// </summary>
        public bool DamageToBlock(DamageToBlockInfo damageToBlockInfo, bool ignoreGroupBlock = false, bool changeImmediately = false)
        {
            // Rejected hits change nothing: an unforced hit on an unbreakable or forming block, a
            // second hit before the decided flag is cleared, or any hit while the block waits to
            // respawn.
            if (IsUnbreakable == true && damageToBlockInfo.IsForcedToBreak == false)
                return false;
            if (m_decidedToRemove == true)
                return false;
            if (IsRespawnTime == true)
                return false;

            if(m_blockData.IsSwitchBomb)
            {
                // Switch bombs lose one HP per hit whatever the damage sent.
                damageToBlockInfo.Damage = 1;
            }

            // Damage is capped at the remaining HP, so with 2 HP left a hit of 5 is recorded as 2,
            // and m_dmgCount never exceeds the HP actually lost.
            damageToBlockInfo.Damage = Mathf.Min(damageToBlockInfo.Damage, m_curHP);

            // A forced hit removes all remaining HP and counts it as the damage, regardless of the
            // capped damage value.
            if (damageToBlockInfo.IsForcedToBreak == true)
            {
                m_dmgCount = m_curHP;
                m_curHP = 0;
            }
            else
            {
                m_curHP -= damageToBlockInfo.Damage;
                m_dmgCount = damageToBlockInfo.Damage;
            }

            if (damageToBlockInfo.IsChangeDuration == true)
            {
                // A hit may replace the block's deleting timings; the interval duration is left as
                // it was.
                waitDeletingDuration = damageToBlockInfo.WaitDeletingDuration_To;
                afterDeletingDuration = damageToBlockInfo.AfterDeletingDuration_To;
                afterExplosionDuration = damageToBlockInfo.AfterExplosionDuration_To;
            }

            if (m_curHP <= 0)
            {

                // Respawnable data with RespawnTurn 0 refills to start HP at once through
                // RespawnBlock. Any other data stays at 0.
                if (m_blockData.IsRespawnable == true && m_blockData.RespawnTurn == 0)
                {
                    RespawnBlock();
                }
                else
                {
                    m_curHP = 0;
                }

                if (m_blockData.CanDestroyUpperBlockWhenDestroyed == true)
                {
                    // A block flagged to take its upper-layer block with it starts that block's
                    // one-second explosion and removal, even if the upper block is respawnable.
                    BlockController upperBlock = XCSingleton<GameManager>.instance.GetBlockByXY(m_xPos, m_yPos, BLOCK_LAYER.UPPER);
                    if (upperBlock != null)
                    {
                        upperBlock.RemoveBlockWithExplosionAnimation(true);
                    }
                }
            }
            else
            {
                if (m_blockData.CanDestroyUpperBlockWhenDestroyed == true)
                {
                    BlockController upperBlock = XCSingleton<GameManager>.instance.GetBlockByXY(m_xPos, m_yPos, BLOCK_LAYER.UPPER);
                    if (upperBlock != null)
                    {
                        // If this block survives, the upper-layer block plays its damage sequence
                        // instead.
                        upperBlock.PlayDamageBlock();
                    }
                }

                // Without changeImmediately, the damage animation waits for ExplosionBlock or
                // PlayDamageBlock to run OnDamageBlock.
                if (changeImmediately == true)
                {
                    m_blockAnimation.PlayDamage();
                }
            }

            // A switch block whose HP now differs from its data HP triggers the connection action
            // of the block at its info's Connection cell and layer. With no BlockDataInfo nothing
            // is triggered.
            if (m_blockData.IsSwitchBlock == true && m_blockData.HP != m_curHP && m_blockDataInfo != null)
            {
                BlockController controlBlock = XCSingleton<GameManager>.instance.GetBlockByXY(m_blockDataInfo.Connection.x, m_blockDataInfo.Connection.y, m_blockDataInfo.ConnectionLayer);
                if(controlBlock != null)
                {
                    controlBlock.DoConnectionAction();
                }
            }

            // The first tag seen is kept until ClearDeletingFlags, and the order only rises for
            // hits with that same tag. Example: tag 0 and a hit with tag 7, order 2 gives tag 7,
            // order 2. A later accepted hit with tag 9, order 5 changes neither.
            if (m_deletingTag == 0)
            {
                m_deletingTag = damageToBlockInfo.DeletingTag;
            }

            if (m_deletingTag == damageToBlockInfo.DeletingTag)
            {
                if (m_deletingOrder < damageToBlockInfo.DeletingOrder)
                {
                    m_deletingOrder = damageToBlockInfo.DeletingOrder;
                }
            }

            if (IsSpecial == true)
            {
                // Special blocks get a new tag from GameManager and register it there on every
                // accepted hit.
                m_specialDeletingTag = XCSingleton<GameManager>.instance.GetNewDeletingTag();
                XCSingleton<GameManager>.instance.AddDeletingTag(m_specialDeletingTag);
            }

            // Set before OnDamageToBlock, so observers that read IsDecidedToRemove or
            // WillBlockRemove during the callback already see this hit.
            m_decidedToRemove = true;
            XCSingleton<ObserverManager>.instance.OnDamageToBlock(this, damageToBlockInfo);

            if (CurHP <= 0)
            {
                // A block that stays at 0 while waiting to respawn sends no destroy event; one
                // refilled by RespawnBlock has HP above 0 and sends none either.
                if (IsRespawnTime == false)
                {
                    XCSingleton<ObserverManager>.instance.OnDestroyBlock(this);

                    // 물고기 화려한 효과
                    if (damageToBlockInfo.BlockData != null && damageToBlockInfo.BlockData.SpecialBlockType == default(SPECIAL_BLOCK_TYPE))
                    {
                        explosionEffectName = "eff_fish_explosion";
                    }
                }
            }

            // Every accepted hit adds this data's fever amount, whether or not the block dies.
            XCSingleton<GameManager>.instance.AddFeverGauge(ADD_FEVER_GAUGE_TYPE.BLOCK_DAMAGED, m_blockData.FeverGaugeWhenDamaged);

            DoSpecialBlockAction(damageToBlockInfo.IsBomb, damageToBlockInfo.BombDirection);

            return true;
        }

        // 부셔졌음을 인지
        public bool IsCheckedBlock()
        {
            return m_checkedToRemove;
        }

        public bool WillBlockRemove()
        {
            // True only for a block hit this turn whose HP ended at 0. A respawnable block that
            // refilled answers false.
            return (m_decidedToRemove == true && m_curHP <= 0);
        }

        public bool IsDamagedBlock()
        {
            return m_decidedToRemove;
        }

        // 턴이 끝나면 블럭과 관련된 모든 flag를 정리해준다.
        public void ClearFlagsWhenTurnEnd()
        {
            ClearDecideToRemoveFlag();
            ClearDeletingFlags();

            m_hasBeganDeletingBlockAnimation = false;
            m_hasBeganExplosionBlockAnimation = false;
            m_hasCompletedPlayingEffect = false;
            m_dmgCount = 0;
        }

        //부셔졌음을 인지 플래그 끄기
        public void ClearCheckedToRemoveFlag()
        {
            m_checkedToRemove = false;
        }

        //부셔짐 플래그 끄기
        public void ClearDecideToRemoveFlag()
        {
            m_decidedToRemove = false;
        }

        //삭제태그 플래그 끄기
        public void ClearDeletingFlags()
        {
            m_deletingTag = 0;
            m_deletingOrder = 0;
        }

        /// <summary>
        /// A respawnable block is not removed unless ignoreRespawnable is true. Otherwise it leaves
        /// its board cell first and is then destroyed back into the pool.
        /// </summary>
        public void RemoveBlock(bool ignoreRespawnable = false)
        {
            if (m_blockData.IsRespawnable == true && ignoreRespawnable == false)
            {
                return;
            }

            XCSingleton<GameManager>.instance.RemoveFromCell(this);
            Destroy();
        }

        public void RemoveBlockWithExplosion(bool ignoreRespawnable = false)
        {
            // The effect is spawned at the block's position before removal, while the block still
            // has its data and transform.
            PlayExplosionEffect();
            RemoveBlock(ignoreRespawnable);
        }

        public void RemoveBlockWithExplosionAnimation(bool ignoreRespawnable)
        {
            StartCoroutine(OnRemoveBlockWithExplosionAnimation(ignoreRespawnable));
        }

        /// <summary>
        /// Plays the special explosion animation for one second, then stops it and removes the
        /// block with the normal explosion effect.
        /// </summary>
        private System.Collections.IEnumerator OnRemoveBlockWithExplosionAnimation(bool ignoreRespawnable)
        {
            m_blockAnimation.PlaySpecialExplosion();
            yield return new WaitForSeconds(1.0f);
            m_blockAnimation.StopSpecialExplosion();

            RemoveBlockWithExplosion(ignoreRespawnable);
        }

        public void RespawnBlock()
        {
            // Only respawnable data refills; the block returns to its start HP with the restore
            // animation.
            if (m_blockData.IsRespawnable == false)
                return;

            m_curHP = m_startHP;
            m_blockAnimation.PlayRestoreHP();
        }

        /// <summary>
        /// Plays the explosion sound, then picks an effect name by fever phase. In FEVER_WAIT the
        /// data's damage prefab for the given HP wins. Without a prefab, special blocks return null
        /// with no effect and non-special blocks use eff_break_block or eff_break_block2.
        /// FEVER_PLAYING uses eff_break_block_hugtime, and other phases use eff_break_block. A
        /// pending explosionEffectName overrides the choice and is consumed.
        /// </summary>
        public GameObject PlayExplosionEffect(int hpState = -1)
        {
            // The default of -1 means the current HP is used to choose the damage prefab.
            int curHP = hpState == -1 ? m_curHP : hpState;

            if (XCSingleton<GameManager>.instance.IsGameEnd == true || IsSpecial == true)
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip(m_blockData.BlockExplosionSoundName, string.Empty, false, 0);
            }
            else
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip(m_blockData.BlockExplosionSoundName, string.Empty, false, 1);
            }

            string effectName = "eff_break_block";
            if (XCSingleton<GameManager>.instance.feverPhase == FEVER_PHASE.FEVER_WAIT)
            {
                GameObject damageEffectPref = m_blockData.GetDamageEffectPref(curHP);
                if (damageEffectPref == null)
                {
                    if (IsSpecial == true)
                        return null;

                    if (m_isOnCheckedDraggingExplosionEffect == true)
                    {
                        effectName = "eff_break_block2";
                    }
                }
                else
                {
                    effectName = damageEffectPref.name;
                }
            }
            else if (XCSingleton<GameManager>.instance.feverPhase == FEVER_PHASE.FEVER_PLAYING)
            {
                effectName = "eff_break_block_hugtime";
            }

            if (!string.IsNullOrEmpty(explosionEffectName))
            {
                effectName = explosionEffectName;
                explosionEffectName = string.Empty;
            }

            GameObject explosionEffect = XCSingleton<XCObjectPool>.instance.CreateObject(effectName, string.Empty);
            explosionEffect.transform.position = BlockAnimationTransform.position;

            return explosionEffect;
        }

        public void RemoveAllGameObserver()
        {
            // Unregisters every delegate but keeps the list, unlike Destroy, which also calls
            // OnDestroy on each and clears it.
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                XCSingleton<ObserverManager>.instance.RemoveGameObserver(m_blockFunctionDelegate[i]);
            }
        }

        /// <summary>
        /// Order matters here: animations are cleared, each delegate gets OnDestroy and is
        /// unregistered, then the list and cell group are dropped. Any iTween on the object is
        /// stopped before the object goes back to the pool, so a reused block starts clean.
        /// </summary>
        public void Destroy()
        {
            m_blockAnimation.ClearAllAnimation();

            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;

                m_blockFunctionDelegate[i].OnDestroy();
                XCSingleton<ObserverManager>.instance.RemoveGameObserver(m_blockFunctionDelegate[i]);
            }
            m_blockFunctionDelegate.Clear();
            m_cellIndexGroup = null;

            iTween.Stop(SelfGameObject);

            m_willPlayLandingAnimation = false;

            XCSingleton<XCObjectPool>.instance.Destroy(SelfGameObject);
        }

        /// <summary>
        /// Resets the fall speed so the next drop starts from rest.
        /// </summary>
        public void OnFinishDrop()
        {
            m_dropVelocity = 0.0f;
            m_willPlayLandingAnimation = false;
        }

        /// <summary>
        /// Acceleration in world units per second squared; DropBlock adds it to the fall speed
        /// every frame.
        /// </summary>
        public float m_dropGravity = 15.0f;
        private float m_dropVelocity = 0.0f;

        public bool IsDamaged
        {
            get
            {
                // True once a deleting or explosion sequence has started this turn. DropBlock
                // stops a damaged block at its cell instead of letting it fall further.
                if (m_hasBeganDeletingBlockAnimation == true || m_hasBeganExplosionBlockAnimation == true)
                    return true;

                return false;
            }
        }        

        private Vector2 jump_p0;
        private Vector2 jump_p1;
        private Vector2 jump_p2;
        private float jump_time;
        private float jump_duration;

        // 블럭 이동효과 
        public void InitJumpBlock(CellIndex2 from, CellIndex2 to, float duration)
        {
            jump_p0 = XCSingleton<GameManager>.instance.GetBlockPosition(from.x, from.y, BLOCK_LAYER.MIDDLE);
            jump_p2 = XCSingleton<GameManager>.instance.GetBlockPosition(to.x, to.y, BLOCK_LAYER.MIDDLE);
            jump_p1 = new Vector2((jump_p0.x + jump_p2.x) / 2.0f, jump_p0.y + XCSingleton<GameManager>.instance.BlockSize.y * 5.0f);
            jump_time = 0.0f;
            jump_duration = duration;
            XCSingleton<SoundManager>.instance.PlaySoundClip(m_blockData.BlockMovingSoundName, string.Empty, false, 0);
        }

        // 블럭 이동효과 
        public bool JumpBlock()
        {
            // Returns true only on the call after the elapsed time passes the duration. The
            // clamped curve parameter puts the block exactly on the end point first. With a
            // duration of 0, the first call lands and the next one reports done.
            if (jump_time > jump_duration)
                return true;

            jump_time += Time.deltaTime;

            Vector3 p = XCUtil.BezierCurve(jump_p0, jump_p1, jump_p2, Mathf.Min(jump_time / jump_duration, 1.0f));

            // While jumping, the block is drawn at GameManager's take-block depth instead of its
            // layer depth.
            p.z = GameManager.TakeBlockLayerOrder;

            SelfTransform.position = p;

            return false;
        }

        bool m_willPlayLandingAnimation = false;

        // 위 블록 없음, 블록 생성중
        public bool DropBlock()
        {
            // Falls toward the board cell with growing speed and returns true once it has stopped.
            // A block being pulled into a special block, or one without a cell group, reports done
            // at once. Rolling blocks move through RollingBlock instead.
            if (m_isMakingSpecialBlock == true)
                return true;

            if (m_cellIndexGroup == null)
                return true;

            if (m_isActiveRollingBlock)
            {
                return RollingBlock();
            }

            Vector3 destPos = XCSingleton<GameManager>.instance.GetBlockPosition(m_xPos, m_yPos, m_blockData.BlockLayer);

            Vector3 diffPos = destPos - m_selfTransform.position;
            // Speed builds across frames and is only reset on landing or by OnFinishDrop. Example:
            // gravity 15 and 60 frames per second add 0.25 per frame, so after four frames the
            // speed is 1 and the step is 1/60 unit.
            m_dropVelocity += m_dropGravity * Time.deltaTime;

            float remainDist = diffPos.magnitude;

            // Snaps to the cell when the remaining distance fits within this frame's step, so the
            // block never overshoots.
            if (remainDist <= m_dropVelocity * Time.deltaTime)
            {
                m_selfTransform.position = destPos;

                // A block already being deleted or exploding stops here with no landing.
                if (IsDamaged == true)
                    return true;

                CellIndex2 bottomIndex = new CellIndex2();
                // If a lower cell is free, the target moves there and the block keeps its speed,
                // so a fall through several cells runs without stopping at each one.
                if (m_cellIndexGroup.CheckBlockDroppable(ref bottomIndex) == true)
                {
                    m_willPlayLandingAnimation = true;
                    SetBlockIndex(bottomIndex.x, bottomIndex.y);

                    return false;
                }

                m_dropVelocity = 0.0f;
                m_blockAnimation.StopDropping();

                // The landing animation and sound play only if the block actually moved during
                // this drop. Data without a moving sound falls back to block_fall_1.
                if (m_willPlayLandingAnimation)
                {
                    m_blockAnimation.PlayLanding();
                    if (string.IsNullOrEmpty(m_blockData.BlockMovingSoundName) == true)
                    {
                        XCSingleton<SoundManager>.instance.PlaySoundClip("block_fall_1", string.Empty, false, 1);
                    }
                    else
                    {
                        XCSingleton<SoundManager>.instance.PlaySoundClip(m_blockData.BlockMovingSoundName, string.Empty, false, 1);
                    }
                }

                return true;
            }

            // Moves along the x and y direction to the cell; z is not changed by the translation.
            m_willPlayLandingAnimation = true;
            diffPos.Normalize();
            m_selfTransform.Translate(diffPos.x * m_dropVelocity * Time.deltaTime, diffPos.y * m_dropVelocity * Time.deltaTime, 0.0f);
            m_blockAnimation.PlayDropping();
            return false;
        }

        public void PlayingDropBlock()
        {
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;

                m_blockFunctionDelegate[i].PlayingDropBlock();
            }
        }

        #region 변화구분
        /// <summary>
        /// Summed by AddRollingVector and cleared once RollingBlock comes to rest.
        /// </summary>
        private CellIndex2 m_rollingDirection = new CellIndex2(0, 0);
        private bool m_isActiveRollingBlock = false;

        public CellIndex2 RollingDirection
        {
            get
            {
                return m_rollingDirection;
            }
        }

        /// <summary>
        /// Only data marked IsRollingMove accepts a push. Each component of the sum is clamped to
        /// -1, 0 or 1. Example: (1,0) plus (1,1) gives (1,1). (1,0) plus (-1,0) gives (0,0), and
        /// RollingBlock then reports done at once.
        /// </summary>
        public void AddRollingVector(CellIndex2 direction)
        {
            if (m_blockData.IsRollingMove == false)
                return;

            m_isActiveRollingBlock = true;

            m_rollingDirection += direction;
            if (m_rollingDirection.x > 0)
            {
                m_rollingDirection.x = 1;
            }
            else if (m_rollingDirection.x < 0)
            {
                m_rollingDirection.x = -1;
            }

            if (m_rollingDirection.y > 0)
            {
                m_rollingDirection.y = 1;
            }
            else if (m_rollingDirection.y < 0)
            {
                m_rollingDirection.y = -1;
            }
        }

        /// <summary>
        /// Rolling uses this fixed speed in units per second, with no gravity build-up.
        /// </summary>
        private float m_rollingVelocity = 3.0f;

        /// <summary>
        /// Slides to the board cell. Once there, it swaps with the next cell in the rolling
        /// direction if the group allows it and keeps rolling, because GameManager.SwapBlock moves
        /// it to the new index. When it is blocked it lands, clears the rolling state and reports
        /// done.
        /// </summary>
        private bool RollingBlock()
        {
            if (m_rollingDirection == new CellIndex2(0, 0))
                return true;

            Vector3 destPos = XCSingleton<GameManager>.instance.GetBlockPosition(m_xPos, m_yPos, m_blockData.BlockLayer);

            Vector3 diffPos = destPos - m_selfTransform.position;

            if (diffPos.magnitude <= m_rollingVelocity * Time.deltaTime)
            {
                m_selfTransform.position = destPos;

                CellIndex2 nextIndex = CellIndex + m_rollingDirection;
                if (m_cellIndexGroup.CheckBlockSwapable(nextIndex) == true)
                {
                    m_willPlayLandingAnimation = true;
                    XCSingleton<GameManager>.instance.SwapBlock(CellIndex, nextIndex);
                    return false;
                }

                m_blockAnimation.StopDropping();

                if (m_willPlayLandingAnimation)
                {
                    m_blockAnimation.PlayLanding();
                    if (string.IsNullOrEmpty(m_blockData.BlockMovingSoundName) == true)
                    {
                        XCSingleton<SoundManager>.instance.PlaySoundClip("block_fall_1", string.Empty, false, 1);
                    }
                    else
                    {
                        XCSingleton<SoundManager>.instance.PlaySoundClip(m_blockData.BlockMovingSoundName, string.Empty, false, 1);
                    }
                }

                m_isActiveRollingBlock = false;
                m_rollingDirection = new CellIndex2(0, 0);

                return true;
            }

            m_willPlayLandingAnimation = true;
            diffPos.Normalize();
            m_selfTransform.Translate(diffPos.x * m_rollingVelocity * Time.deltaTime, diffPos.y * m_rollingVelocity * Time.deltaTime, 0.0f);
            m_blockAnimation.PlayDropping();
            return false;
        }
        #endregion

        // 셔플시 블럭이 이동하는 부분
        public bool SufflingMoveBlock()
        {
            // Block devourers do not move during a shuffle.
            if (m_blockData.IsBlockDevourer == true)
                return true;

            int toX = m_xPos;
            int toY = m_yPos;
            if (m_xPos < 0 || m_xPos >= GameManager.MaxWidth)
            {
                toX = m_xPos;
            }
            if (m_yPos < 0 || m_yPos >= GameManager.MaxHeight)
            {
                toY = m_yPos;
            }

            // The destination is the board cell on the data's layer.
            Vector3 destPos = XCSingleton<GameManager>.instance.GetBlockPosition(toX, toY, m_blockData.BlockLayer);

            Vector3 diffPos = destPos - m_selfTransform.position;
            if (diffPos.sqrMagnitude <= s_minimumMoveDistanceSqr)
            {
                m_selfTransform.position = destPos;
                return true;
            }

            // Each call covers a quarter of the remaining gap, so the speed depends on the frame
            // rate. Example: a one-unit gap with matching z shrinks as 0.75 to the power n and
            // falls under 0.05 after 11 calls.
            Vector3 newPos = m_selfTransform.position + (destPos - m_selfTransform.position) / 4.0f;
            newPos.z = XCSingleton<GameManager>.instance.GetBlockZOrder(m_blockData.BlockLayer);
            m_selfTransform.position = newPos;

            return false;
        }

        /// <summary>
        /// Follows the curve set by SetIsMakingSpecialBlock, drawn 0.1 below the layer's z. It
        /// returns true and snaps to target once m_makingSpecialBlockTime reaches
        /// m_makingSpecialBlockDuration.
        /// </summary>
        public bool MoveBlockTo(Vector3 target, float duration)
        {
            if (m_makingSpecialBlockTime >= m_makingSpecialBlockDuration)
            {
                m_selfTransform.position = target;
                return true;
            }

            m_makingSpecialBlockTime += Time.deltaTime;
            Vector3 newPos = XCUtil.BezierCurve(p[0], p[1], p[2], m_makingSpecialBlockTime / m_makingSpecialBlockDuration);
            newPos.z = XCSingleton<GameManager>.instance.GetBlockZOrder(m_blockData.BlockLayer) - 0.1f;
            m_selfTransform.position = newPos;

            return false;
        }

        /// <summary>
        /// Looks for a free, valid cell in the order down, down-left, down-right and stores it in
        /// bottomIndex. bottomIndex is overwritten even when the result is false. A block that
        /// cannot move never drops. Without stage cell info, the GameManager's normal check
        /// decides.
        /// </summary>
        public bool CheckBlockDroppable(ref CellIndex2 bottomIndex)
        {
            if (IsMovable == false)
                return false;

            int toX = XPos;
            int toY = YPos;

            CellInfo myself = XCSingleton<GameManager>.instance.GetStageDataCellInfo(toX, toY);

            if (myself == null)
            {
                Debug.LogWarning("Cell Info is null : " + toX + "," + toY);
                return XCSingleton<GameManager>.instance.CheckBlockDroppableNormal(toX, toY, ref bottomIndex);
            }
            for (int i = 0; i < m_droppableDirection.Length; i++)
            {
                bottomIndex = new CellIndex2(toX, toY) + myself.nearCells[XCSingleton<GameManager>.instance.GetQuad8DirectionToCellInfoIndex(m_droppableDirection[i])];
                if (XCSingleton<GameManager>.instance.IsValidTileXY(bottomIndex) == false)
                    continue;

                BlockController checkBlock = XCSingleton<GameManager>.instance.GetBlockByXY(bottomIndex.x, bottomIndex.y);
                if (checkBlock != null)
                    continue;

                // 대각선에 길이 있으면 체크해본다.
                if (i != 0)
                {
                    bool isCheckDropDiagonalRoad = false;

                    CellInfo diagonalCell = XCSingleton<GameManager>.instance.GetStageDataCellInfo(bottomIndex.x, bottomIndex.y);
                    int checkedCellCount = 0;
                    while (true)
                    {
                        CellIndex2 nextBottomIndex = new CellIndex2(diagonalCell.X, diagonalCell.Y) + diagonalCell.nearCells[XCSingleton<GameManager>.instance.GetQuad8DirectionToCellInfoIndex(QUAD_8DIRECTION.UP)];
                        if (XCSingleton<GameManager>.instance.IsValidTileXY(nextBottomIndex) == false)
                        {
                            if(diagonalCell.isRespawnPoint == false)
                            {
                                isCheckDropDiagonalRoad = true;
                            }

                            break;
                        }
                        if (diagonalCell.isRespawnPoint == true)
                        {
                            isCheckDropDiagonalRoad = false;
                            break;
                        }

                        diagonalCell = XCSingleton<GameManager>.instance.GetStageDataCellInfo(nextBottomIndex.x, nextBottomIndex.y);

                        BlockController nextBlock = XCSingleton<GameManager>.instance.GetBlockByXY(nextBottomIndex.x, nextBottomIndex.y);
                        if (nextBlock != null)
                        {
                            if (nextBlock.IsMovable == false)
                            {
                                isCheckDropDiagonalRoad = true;

                            }
                            else
                            {
                                isCheckDropDiagonalRoad = false;
                            }

                            break;
                        }

                        checkedCellCount++;
                    }

                    if (isCheckDropDiagonalRoad == false)
                        continue;
                }

                return true;
            }

            return false;
        }

        #region 변화구분
        /// <summary>
        /// The order sets the priority: straight down is tried before either diagonal.
        /// </summary>
        private QUAD_8DIRECTION[] m_droppableDirection = new QUAD_8DIRECTION[] { QUAD_8DIRECTION.DOWN, QUAD_8DIRECTION.DOWN_LEFT, QUAD_8DIRECTION.DOWN_RIGHT };


        /// <summary>
        /// Defaults only; Init replaces all four from the special-block effect table, and
        /// DamageToBlock or DoMixSpecialBlocksAction may replace them again.
        /// </summary>
        public float intervalDeletingDuration = 0.07f;
        public float waitDeletingDuration = 0.0f;
        public float afterDeletingDuration = 0.15f;
        public float afterExplosionDuration = 0.2f;

        /// <summary>
        /// Extra wait after the explosion, added by AddAfterExplosionDuration and reset in
        /// OnTurnStart.
        /// </summary>
        public float addAfterExplosionDuration = 0.0f;

        /// <summary>
        /// Shared by the deleting, explosion and damage coroutines; DeletingBlock and
        /// ExplosionBlock return it.
        /// </summary>
        private bool m_hasCompletedPlayingEffect = false;
        private bool m_hasBeganDeletingBlockAnimation = false;
        private bool m_hasBeganExplosionBlockAnimation = false;

        private bool m_isAddedInGameBoosterEffect = false;
        private string m_addedInGameBoosterEffectName = string.Empty;

        /// <summary>
        /// Start, target, duration and elapsed time for MoveBlock, set by InitMoveBlock.
        /// </summary>
        private Vector3 m_moveBlock_start = Vector3.zero;
        private Vector3 m_moveBlock_target = Vector3.zero;
        private float m_moveBlock_duration = 0.0f;
        private float m_moveBlock_time = 0.0f;

        /// <summary>
        /// When set, the preview methods log their moves.
        /// </summary>
        public bool m_isTest = false;
        #endregion

        // 이동만 함
        // 이동이 없다면 true
        public bool MoveBlock()
        {
            // Time advances even for block devourers, which report done without moving.
            m_moveBlock_time += Time.deltaTime;
            float percent = m_moveBlock_time / m_moveBlock_duration;
            // Clamping stops the ease from overshooting. A duration of 0 gives an infinite ratio
            // that clamps to 1, so the move ends on the first call.
            percent = Mathf.Clamp(percent, 0.0f, 1.0f);

            if (m_blockData.IsBlockDevourer == true)
                return true;

            if (percent >= 1.0f)
            {
                // The move ends on the board cell's middle-layer position, not on
                // m_moveBlock_target.
                var pos = XCSingleton<GameManager>.instance.GetBlockPosition(m_xPos, m_yPos, BLOCK_LAYER.MIDDLE);
                m_selfTransform.position = pos;
                return true;
            }

            Vector3 newPos = new Vector3();
            newPos.x = EaseManager.easeInOutSine(percent, m_moveBlock_start.x, m_moveBlock_target.x - m_moveBlock_start.x, 1.0f);
            newPos.y = EaseManager.easeInOutSine(percent, m_moveBlock_start.y, m_moveBlock_target.y - m_moveBlock_start.y, 1.0f);
            newPos.z = GameManager.PreviewMovingBlockLayerOrder;
            m_selfTransform.position = newPos;


            return false;
        }

        public void InitMoveBlock(Vector3 start, Vector3 target, float duration)
        {
            m_moveBlock_start = start;
            m_moveBlock_target = target;
            m_moveBlock_duration = duration;
            m_moveBlock_time = 0.0f;
        }

        /// <summary>
        /// Eases the block toward its preview cell while dragging and returns true once it is
        /// within the threshold. An unmovable block or a block devourer reports done at once.
        /// </summary>
        public bool PreviewMoveBlock()
        {
            if (IsMovable == false)
                return true;
            if (m_blockData.IsBlockDevourer == true)
                return true;

            int toX = m_previewX;
            int toY = m_previewY;
            // Each out-of-range preview axis falls back to the board axis. Example: with MaxWidth
            // 9, a preview x of 9 or -1 uses m_xPos while y still follows the preview.
            if (m_previewX < 0 || m_previewX >= GameManager.MaxWidth)
            {
                toX = m_xPos;
            }
            if (m_previewY < 0 || m_previewY >= GameManager.MaxHeight)
            {
                toY = m_yPos;
            }

            Vector3 destPos = XCSingleton<GameManager>.instance.GetBlockPosition(toX, toY, m_blockData.BlockLayer);

            Vector3 diffPos = destPos - m_selfTransform.position;
            diffPos.z = 0.0f;
            // The stop check ignores z, since the moving depth differs from the layer depth.
            if (diffPos.sqrMagnitude <= s_minimumMoveDistanceSqr)
            {
                m_selfTransform.position = destPos;
                return true;
            }

            // Each call covers a third of the remaining gap, and the block is drawn at the
            // preview-moving depth until it snaps.
            Vector3 newPos = m_selfTransform.position + (destPos - m_selfTransform.position) / 3.0f;
            newPos.z = GameManager.PreviewMovingBlockLayerOrder;
            m_selfTransform.position = newPos;

            return false;
        }

        /// <summary>
        /// Like PreviewMoveBlock, but with a faster 1/2.5 step and the matched-block depth. Here
        /// the z difference also counts toward the stop threshold.
        /// </summary>
        public bool PreviewMoveMatchedBlock()
        {
            if (IsMovable == false)
                return true;
            if (m_blockData.IsBlockDevourer == true)
                return true;

            int toX = m_previewX;
            int toY = m_previewY;
            if (m_previewX < 0 || m_previewX >= GameManager.MaxWidth)
            {
                toX = m_xPos;
            }
            if (m_previewY < 0 || m_previewY >= GameManager.MaxHeight)
            {
                toY = m_yPos;
            }

            Vector3 destPos = XCSingleton<GameManager>.instance.GetBlockPosition(toX, toY, m_blockData.BlockLayer);

            Vector3 diffPos = destPos - m_selfTransform.position;
            if (diffPos.sqrMagnitude <= s_minimumMoveDistanceSqr)
            {
                m_selfTransform.position = destPos;
                if (m_isTest)
                {
                    Debug.Log("stop preview moving : " + destPos);
                }

                return true;
            }

            Vector3 newPos = m_selfTransform.position + (destPos - m_selfTransform.position) / 2.5f;
            newPos.z = GameManager.PreviewMovingMatchedBlockLayerOrder;
            m_selfTransform.position = newPos;

            if (m_isTest)
            {
                Debug.Log("update preview moving : " + destPos);
            }
            return false;
        }

        public void RefreshBlockPosition()
        {
            SelfTransform.position = XCSingleton<GameManager>.instance.GetBlockPosition(m_xPos, m_yPos, m_blockData.BlockLayer);
        }

        public void RefreshPreviewBlockPosition()
        {
            SelfTransform.position = XCSingleton<GameManager>.instance.GetBlockPosition(m_previewX, m_previewY, m_blockData.BlockLayer);
        }

        /// <summary>
        /// The two visual states exclude each other. Starting the dragging effect stops the
        /// connected one, and the connected effect will not start on a dragged block.
        /// </summary>
        bool m_draggingBlockEffect = false;
        bool m_connectedBlockEffect = false;

        public bool IsOnDraggingBlockEffect
        {
            get
            {
                return m_draggingBlockEffect;
            }
        }

        //마우스 드래그 할때 연결된 블럭을 처리
        public void PlayDraggingBlockEffectSingle()
        {
            // Marks and animates only this block, without spreading to neighbours or stopping a
            // connected effect.
            m_draggingBlockEffect = true;
            m_blockAnimation.PlayDragging();
        }

        //마우스 드래그 할때 연결된 블럭을 처리
        public void PlayDraggingBlockEffect()
        {
            // Setting the flag before visiting neighbours ends the recursion: a block already
            // marked returns at once, so each block in the group is visited once.
            if (m_draggingBlockEffect == true)
                return;

            if (m_connectedBlockEffect == true)
                StopConnectedBlockEffect();

            m_draggingBlockEffect = true;
            m_blockAnimation.PlayDragging();

            // Spreads over the preview grid. Blank blocks are skipped.
            CellIndex2[] directions = XCSingleton<GameManager>.instance.GetNearCellArray(PreviewCellIndex);

            for (int i = 0; i < directions.Length; ++i)
            {
                CellIndex2 nextPos = PreviewCellIndex + directions[i];
                BlockController nextBlock = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(nextPos.x, nextPos.y);
                if (nextBlock == null)
                    continue;

                if (nextBlock.GetBlockData().IsBlank == true)
                    continue;

                if (nextBlock.BlockType == BlockType)
                {
                    nextBlock.PlayDraggingBlockEffect();
                }
                else if (nextBlock.GetBlockData().BreakingCondition == BREAKING_CONDITION.NEAR_ONLY_COLOR && nextBlock.GetBlockData().NearOnlyColor.Contains(BlockType))
                {
                    nextBlock.PlayDraggingBlockEffect();
                }
                else
                {
                }
            }
        }

        public void StopDraggingBlockEffect()
        {
            m_draggingBlockEffect = false;
            m_blockAnimation.StopDragging();
        }

        public bool IsOnConnectedBlockEffect
        {
            get
            {
                return m_connectedBlockEffect;
            }
        }

        /// <summary>
        /// A block in the dragging group never shows the connected effect, and one already showing
        /// it is left alone. In fever phases other than FEVER_WAIT and FEVER_PLAYING, the flag is
        /// set but no animation plays.
        /// </summary>
        public void PlayConnectedBlockEffect()
        {
            if (m_draggingBlockEffect == true)
            {
                if (m_connectedBlockEffect == true)
                    StopConnectedBlockEffect();

                return;
            }

            if (m_connectedBlockEffect == true)
                return;

            m_connectedBlockEffect = true;

            if (XCSingleton<GameManager>.instance.feverPhase == FEVER_PHASE.FEVER_WAIT)
            {
                m_blockAnimation.PlayConnecting();
            }
            else if (XCSingleton<GameManager>.instance.feverPhase == FEVER_PHASE.FEVER_PLAYING)
            {
                m_blockAnimation.PlayHugTimeGroup();
            }
        }

        public void StopConnectedBlockEffect()
        {
            // Both the normal and the fever animations are stopped, whichever one was playing.
            m_connectedBlockEffect = false;
            m_blockAnimation.StopConnecting();
            m_blockAnimation.StopHugTimeGroup();
        }

        /// <summary>
        /// Polled each frame. The deleting coroutine is started once, until ClearFlagsWhenTurnEnd
        /// resets the start flag, and the completion flag is returned. An inactive object counts as
        /// done.
        /// </summary>
        public bool DeletingBlock()
        {
            if (SelfGameObject.activeSelf == false)
                return true;

            if (m_hasBeganDeletingBlockAnimation == false)
            {
                m_hasBeganDeletingBlockAnimation = true;
                StartCoroutine(OnDeletingBlock());
            }

            return m_hasCompletedPlayingEffect;
        }

        public void AddAfterExplosionDuration(float sec)
        {
            // After the game ends, extra time is dropped and not accumulated.
            if (XCSingleton<GameManager>.instance.IsGameEnd == true)
            {
                addAfterExplosionDuration = 0.0f;
                return;
            }

            addAfterExplosionDuration += sec;
        }

        /// <summary>
        /// Waits waitDeletingDuration, then starts the delayed explosion animation and the score
        /// popup, waits afterDeletingDuration and marks completion. A random-type block then rolls
        /// a new colour and resets its tint.
        /// </summary>
        private System.Collections.IEnumerator OnDeletingBlock()
        {
            m_hasCompletedPlayingEffect = false;
            yield return new WaitForSeconds(waitDeletingDuration);
            m_blockAnimation.PlayDelayExplosion();
            CreateScoreGUIEffect();
            yield return new WaitForSeconds(afterDeletingDuration);
            m_hasCompletedPlayingEffect = true;

            if(m_blockData.IsRandomBlockType == true)
            {
                SetBlockType(m_blockData.BlockType, m_blockData.SpecialBlockType);

                ChangeBlockColor(Color.white);
            }
        }

        /// <summary>
        /// Starts the explosion sequence for a dead block or the damage sequence for a surviving
        /// one, once per turn, and returns whether it has finished. Completion also clears the
        /// making-special flag.
        /// </summary>
        public bool ExplosionBlock(bool isDead)
        {
            if (SelfGameObject.activeSelf == false)
                return true;

            if (m_hasBeganExplosionBlockAnimation == false)
            {
                m_hasBeganExplosionBlockAnimation = true;
                if (isDead == true)
                {
                    StartCoroutine(OnExplosionBlock());
                }
                else
                {
                    StartCoroutine(OnDamageBlock());
                }
            }

            if (m_hasCompletedPlayingEffect == true)
            {
                m_isMakingSpecialBlock = false;
            }

            return m_hasCompletedPlayingEffect;
        }

        private System.Collections.IEnumerator OnExplosionBlock()
        {
            // Stars are spawned before the flag reset and before the first yield.
            CreateStarGUIEffect();

            m_hasCompletedPlayingEffect = false;

            yield return null;

            // A block being merged into a special block first flies along its curve, one step per
            // frame, until MoveBlockTo reports arrival.
            if (m_isMakingSpecialBlock == true)
            {
                bool isPlaying = true;
                while (isPlaying == true)
                {
                    isPlaying = false;
                    if (!MoveBlockTo(m_makingSpecialBlockPosition, m_makingSpecialBlockDuration))
                    {
                        isPlaying = true;
                    }

                    yield return null;
                }
            }

            m_blockAnimation.StopDelayExplosion();
            m_blockAnimation.PlayExplosion();
            PlayExplosionEffect();

            // Extra explosion time is kept only if some clear condition matches this block's data
            // on destroy, and it is always dropped after the game ends.
            if (addAfterExplosionDuration > 0.0f)
            {
                if (CheckGameConditionGUI(true, true) == false)
                {
                    addAfterExplosionDuration = 0.0f;
                }
            }

            if (XCSingleton<GameManager>.instance.IsGameEnd == true)
            {
                addAfterExplosionDuration = 0.0f;
            }

            yield return new WaitForSeconds(afterExplosionDuration + addAfterExplosionDuration);

            // Waits, frame by frame, until every non-null delegate reports its deleting effect
            // finished.
            bool isAnyEffectPlaying = true;
            while (isAnyEffectPlaying == true)
            {
                isAnyEffectPlaying = false;
                for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
                {
                    if (m_blockFunctionDelegate[i] == null)
                        continue;

                    if (m_blockFunctionDelegate[i].PlayingDeletingEffect() == false)
                    {
                        isAnyEffectPlaying = true;
                    }
                }

                yield return null;
            }

            CreateGameConditionGUIEffect(true, true);

            m_blockAnimation.StopExplosion();
            m_hasCompletedPlayingEffect = true;

            // Observers get OnExplosionBlock only after the completion flag is set.
            XCSingleton<ObserverManager>.instance.OnExplosionBlock(this);
        }

        /// <summary>
        /// Starts the damage sequence directly, without touching the explosion-started flag, so
        /// IsDamaged and ExplosionBlock are unaffected.
        /// </summary>
        public void PlayDamageBlock()
        {
            StartCoroutine(OnDamageBlock());
        }

        /// <summary>
        /// Surviving-hit sequence: stop the delayed explosion, wait a frame, then play the hit
        /// sound, damage animation and effect. The extra wait is kept only if a clear condition
        /// matches a damage without destroy.
        /// </summary>
        private System.Collections.IEnumerator OnDamageBlock()
        {
            m_hasCompletedPlayingEffect = false;

            m_blockAnimation.StopDelayExplosion();
            
            yield return null;
            
            XCSingleton<SoundManager>.instance.PlaySoundClip(m_blockData.BlockHitSoundName, string.Empty, false, 1);

            m_blockAnimation.PlayDamage();
            PlayExplosionEffect();

            if (addAfterExplosionDuration > 0.0f)
            {
                if (CheckGameConditionGUI(true, false) == false)
                {
                    addAfterExplosionDuration = 0.0f;
                }
            }

            yield return new WaitForSeconds(afterExplosionDuration + addAfterExplosionDuration);

            CreateGameConditionGUIEffect(true, false);

            m_blockAnimation.StopDamage();
            m_hasCompletedPlayingEffect = true;
        }

        public bool CheckGameConditionGUI(bool isDamage, bool isDestroy)
        {
            // Returns true as soon as any non-null clear condition matches this block's data for
            // the given damage and destroy kind.
            List<GameClearCondition> clearConditionList = XCSingleton<GameManager>.instance.gameCondition.gameClearConditions;

            for (int i = 0; i < clearConditionList.Count; ++i)
            {
                if (clearConditionList[i] == null)
                    continue;

                if (clearConditionList[i].IsMatchedWithBlockData(isDamage, isDestroy, m_blockData))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first matching condition is credited. With a get-block prefab, a flying GUI
        /// effect is spawned and given m_dmgCount. Otherwise the matching GUI item's count is
        /// raised by m_dmgCount. Nothing happens after the game ends.
        /// </summary>
        public void CreateGameConditionGUIEffect(bool isDamage, bool isDestroy)
        {
            if (XCSingleton<GameManager>.instance.IsGameEnd == true)
                return;

            List<GameClearCondition> clearConditionList = XCSingleton<GameManager>.instance.gameCondition.gameClearConditions;
            for (int i = 0; i < clearConditionList.Count; ++i)
            {
                if (clearConditionList[i] == null)
                    continue;

                if (clearConditionList[i].IsMatchedWithBlockData(isDamage, isDestroy, m_blockData))
                {
                    if (m_blockData.GetBlockEffectPrefab != null)
                    {
                        GameObject newGUIEffect = XCSingleton<XCObjectPool>.instance.CreateNGUIObject(m_blockData.GetBlockEffectPrefab, XCSingleton<GameGUIManager>.instance.gameObject);
                        GUIGetBlockEffectCtl getBlockEffect = newGUIEffect.GetComponent<GUIGetBlockEffectCtl>();
                        if (getBlockEffect != null)
                        {
                            getBlockEffect.Init(this, clearConditionList[i], m_dmgCount);
                        }
                    }
                    else
                    {
                        GUIClearConditionItem clearConditionItem = XCSingleton<GameGUIManager>.instance.GetGUIClearConditionItem(clearConditionList[i]);
                        if (clearConditionItem != null)
                        {
                            clearConditionItem.AddCurCountByEffect(m_dmgCount);
                        }
                    }

                    break;
                }
            }
        }

        public void CreateScoreGUIEffect()
        {
            // Loads the prefab by resource path on each call and spawns the popup under the game
            // GUI with this block's score.
            GameObject scorePointPrefab = Resources.Load<GameObject>("MibeRex/Block_Score_Point");

            GameObject newGUIEffect = XCSingleton<XCObjectPool>.instance.CreateNGUIObject(scorePointPrefab, XCSingleton<GameGUIManager>.instance.gameObject);
            GUIShowScoreCtrl showScore = newGUIEffect.GetComponent<GUIShowScoreCtrl>();
            showScore.Init(this, m_score);
        }

        //STAR 추가
        public void CreateStarGUIEffect()
        {
            // Only special blocks, and only when the user's equipped card is non-zero, spawn
            // stars.
            if (false == IsSpecial)
                return;

            if (0 == XCSingleton<UserDataManager>.instance.UserData.EquippedCard)
                return;

            // Star count: cross bomb and bomb give 3, the enum's default value gives 5, and any
            // other special type gives 2.
            int count = 2;
            if (SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB == m_specialBlockType)
                count = 3;
            else if (SPECIAL_BLOCK_TYPE.BLOCK_BOMB == m_specialBlockType)
                count = 3;
            else if (default(SPECIAL_BLOCK_TYPE) == m_specialBlockType)
                count = 5;

            GameObject newGo = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("StarMovingEffect", XCSingleton<GameGUIManager>.instance.gameObject, string.Empty);

            GUIGetNormalBlockEffectCtrl showStar = newGo.GetComponent<GUIGetNormalBlockEffectCtrl>();

            if (null != showStar)
            {
                showStar.Init(BlockAnimation.SelfTransform.position, count);
            }
        }

        #region 인게임 부스터 효과
        public void AddInGameBoosterEffect(string boosterEffectName)
        {
            // Only stores the effect name; DoInGameBoosterEffect plays it later. Init and
            // ChangeBlockData clear it.
            m_isAddedInGameBoosterEffect = true;
            m_addedInGameBoosterEffectName = boosterEffectName;
        }

        public void DoInGameBoosterEffect()
        {
            if (m_isAddedInGameBoosterEffect == false)
                return;

            GameObject newEffect = XCSingleton<XCObjectPool>.instance.CreateObject(m_addedInGameBoosterEffectName, string.Empty);

            newEffect.transform.position = SelfTransform.position;
            // The effect takes over the block's current sprite while the block's own sprite is
            // hidden. The extra second on afterExplosionDuration lasts until Init or a hit reloads
            // the timings.
            SpriteRenderer spriteRenderer = newEffect.GetComponent<XCSpriteProxy>().mainSprite;
            spriteRenderer.sprite = BlockAnimation.mainSprite.sprite;
            BlockAnimation.mainSprite.enabled = false;
            afterExplosionDuration += 1.0f;
        }

        public void ClearInGameBoosterEffect()
        {
            m_isAddedInGameBoosterEffect = false;
            m_addedInGameBoosterEffectName = string.Empty;
        }
        #endregion

        #region xy 정보
        /// <summary>
        /// Moves the block to a board cell. The cell group is created if missing, then its cell
        /// lists and board arrays are refreshed, and the preview cell is moved to the same place.
        /// </summary>
        public void SetBlockIndex(int x, int y)
        {
            m_xPos = x;
            m_yPos = y;

            if (m_cellIndexGroup == null)
            {
                m_cellIndexGroup = new CellIndexGroup();
                m_cellIndexGroup.Init(this);
            }
            m_cellIndexGroup.RefreshCellIndexList();
            m_cellIndexGroup.SetBlockIndexArray();

            // 이동인덱스도 장애물블럭등의 이유에서 이러한 순서를 거칩니다.
            SetPreviewBlockIndex(x, y);
        }

        public void SetBlockIndex(CellIndex2 idx)
        {
            SetBlockIndex(idx.x, idx.y);
        }

        /// <summary>
        /// Moves only the preview cell and refreshes the group's preview lists and arrays; the
        /// board cell is untouched.
        /// </summary>
        public void SetPreviewBlockIndex(int x, int y)
        {
            if (m_isTest)
            {
                Debug.Log("current block x : " + m_previewX + " block y : " + m_previewY);
                Debug.Log("preview block x : " + x + " block y : " + y);
            }

            m_previewX = x;
            m_previewY = y;

            if (m_cellIndexGroup == null)
            {
                m_cellIndexGroup = new CellIndexGroup();
                m_cellIndexGroup.Init(this);
            }
            m_cellIndexGroup.RefreshCellPreviewIndexList();
            m_cellIndexGroup.SetBlockPreviewIndexArray();
        }

        public void SetPreviewBlockIndex(CellIndex2 idx)
        {
            SetPreviewBlockIndex(idx.x, idx.y);
        }
        #endregion

        #region 블락의 기능추가

        /// <summary>
        /// Copies only the turn count into the stored status for that type, creating the entry if
        /// needed.
        /// </summary>
        public void AddSpecialStatus(BlockSpecialStatus status)
        {
            BlockSpecialStatus blockSpecialStatus = GetBlockSpecialStatus(status.specialStatusType);
            blockSpecialStatus.specialStatusTurn = status.specialStatusTurn;
        }

        /// <summary>
        /// Forwards the action to every non-null delegate. DamageToBlock calls this on the
        /// connected block when a switch block's HP changes.
        /// </summary>
        public void DoConnectionAction()
        {
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;

                m_blockFunctionDelegate[i].DoConnectionAction();
            }
        }

        public void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;

                m_blockFunctionDelegate[i].DoSpecialBlockAction(isBomb, direction);
            }
        }

        public void DoMixSpecialBlocksAction(BlockController a, BlockController b)
        {
            // When exactly b has the default special type and a does not, the two are swapped, so
            // a ends up with the default type and b with the special one.
            if (b.SpecialBlockType == default(SPECIAL_BLOCK_TYPE) && a.SpecialBlockType != default(SPECIAL_BLOCK_TYPE))
            {
                BlockController temp = a;
                a = b;
                b = temp;
            }

            // Both blocks lose their SPECIAL delegates. The mixed function is built from both
            // types and attached to a only, and a takes its four timings from that function's row.
            a.RemoveAllSpecialBlockFunction();
            b.RemoveAllSpecialBlockFunction();

            SpecialBlockFunction function = SpecialBlockFunction.GetMixSpecialBlockFunction(a.SpecialBlockType, b.SpecialBlockType);
            function.InitMixSpecialBlocksAction(a, b);
            a.AddMixSpecialBlockFunction(function);

            Google2u.SpecialBlockEffectDataRow row = function.GetSpecialBlockEffectData();
            a.waitDeletingDuration = row._WaitDeletingDuration;
            a.afterDeletingDuration = row._AfterDeletingDuration;
            a.afterExplosionDuration = row._AfterExplosionDuration;
            a.intervalDeletingDuration = row._IntervalDeletingDuration;

            // b is set to fly into a's position while it explodes.
            b.SetIsMakingSpecialBlock(true, a.SelfTransform.position, 1.0f);
        }

        public void AddMixSpecialBlockFunction(BlockFunctionDelegate function)
        {
            // Appends and registers the function with no null check, so callers must pass a real
            // function.
            m_blockFunctionDelegate.Add(function);
            XCSingleton<ObserverManager>.instance.AddGameObserver(function);
        }

        public void RemoveAllSpecialBlockFunction()
        {
            // Matches are gathered first and removed in a second pass, so the list is not changed
            // while it is being iterated. Removed functions get no OnDestroy call.
            List<BlockFunctionDelegate> removeFunctions = new List<BlockFunctionDelegate>();
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] != null && m_blockFunctionDelegate[i].BlockFunctionType == BLOCK_FUNCTION_TYPE.SPECIAL)
                {
                    removeFunctions.Add(m_blockFunctionDelegate[i]);
                }
            }

            for (int i = 0; i < removeFunctions.Count; ++i)
            {
                XCSingleton<ObserverManager>.instance.RemoveGameObserver(removeFunctions[i]);
                m_blockFunctionDelegate.Remove(removeFunctions[i]);
            }
        }
        #endregion

        #region 게임진행
        public void OnDeactive()
        {
            // Forwards to the animation's WillDestroy; no block state changes here.
            m_blockAnimation.WillDestroy();
        }

        public void OnTurnStart()
        {
            // Every stored special status advances one turn, and the extra explosion time from the
            // last turn is dropped.
            foreach (KeyValuePair<SPECIAL_STATUS_TYPE, BlockSpecialStatus> item in m_blockSpecialStatus)
            {
                if (item.Value == null)
                    continue;

                item.Value.OnTurnStart();
            }

            addAfterExplosionDuration = 0.0f;
        }

        /// <summary>
        /// The four state setters only play their animation on a real change; repeated calls do
        /// nothing.
        /// </summary>
        public void MakeBlockRotten()
        {
            if (m_isRotten == true)
                return;

            m_isRotten = true;
            m_blockAnimation.PlayBlockRotten();
        }

        public void MakeBlockUnrotten()
        {
            if (m_isRotten == false)
                return;

            m_isRotten = false;
            m_blockAnimation.PlayBlockUnrotten();
        }

        public void MakeBlockForming()
        {
            if (m_isForming == true)
                return;

            m_isForming = true;
            m_blockAnimation.PlayForming();
        }

        public void MakeBlockUnforming()
        {
            if (m_isForming == false)
                return;

            m_isForming = false;
            m_blockAnimation.StopForming();
        }

        public void MixPlayGridEffect(BlockController blockA, BlockController blockB)
        {
            // Forwards the mixed-block grid preview to every non-null delegate.
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;

                m_blockFunctionDelegate[i].MixPlayGridEffect(blockA, blockB);
            }
        }
        /// <summary>
        /// Marks the cells this block would clear, then lets each delegate mark its own. Nothing is
        /// marked if GameManager refuses marks at the preview cell. A multi-cell block marks each
        /// valid cell of its width by height footprint, offset by MultiBlockBottomIndex. Example: a
        /// 2x2 footprint with bottom index (0,0) at preview (3,4) marks (3,4), (3,5), (4,4) and
        /// (4,5).
        /// </summary>
        public void PlayGridEffect(bool isBomb, QUAD_8DIRECTION dir)
        {

            if (XCSingleton<GameManager>.instance.IsExplosionMarkOnable(PreviewCellIndex.Index) == false)
            {
                // 폭파가능여부.
                return;
            }
            if (m_blockData.IsMultiBlockOccupy == true)
            {
                for (int x = 0; x < m_blockData.MultiBlockWidth; ++x)
                {
                    for (int y = 0; y < m_blockData.MultiBlockHeight; ++y)
                    {
                        CellIndex2 nextIndex = PreviewCellIndex + (new CellIndex2(x, y) - m_blockData.MultiBlockBottomIndex);

                        if (XCSingleton<GameManager>.instance.IsValidTileXY(nextIndex) == false)
                            continue;
                        XCSingleton<GameManager>.instance.OnExplosionMark(nextIndex.Index);
                    }
                }
            }
            else
            {
                XCSingleton<GameManager>.instance.OnExplosionMark(PreviewCellIndex.Index);
            }
            for (int i = 0; i < m_blockFunctionDelegate.Count; ++i)
            {
                if (m_blockFunctionDelegate[i] == null)
                    continue;

                m_blockFunctionDelegate[i].PlayGridEffect(isBomb, dir);
            }
        }
        #endregion


        public void SetDefaultBlockColor(Color color)
        {
            m_defaultBlockColor = color;
        }

        /// <summary>
        /// Starts as black and is replaced by SetBlockType with the rolled colour for random-type
        /// data.
        /// </summary>
        private Color m_defaultBlockColor = Color.black;

        /// <summary>
        /// For random-type data the tint is multiplied component by component with the rolled
        /// colour. Example: white times (1, 0.5, 0, 1) gives (1, 0.5, 0, 1). Other data uses the
        /// colour unchanged.
        /// </summary>
        public void ChangeBlockColor(Color color)
        {
            Color changeColor = color;
            if(m_blockData.IsRandomBlockType == true)
            {
                changeColor *= m_defaultBlockColor;
            }
            m_blockAnimation.ChangeBlockColor(changeColor);
        }

        public void ChangeImageScale(Vector3 scale)
        {
            // Tweens the animation object's scale over half a second; Destroy stops tweens only on
            // the block's own object.
            iTween.ScaleTo(m_blockAnimation.SelfGameObject, scale, 0.5f);
        }

        public void RefreshAnimationStatus()
        {
            // Forwards to the animation's OnRefreshStatus.
            m_blockAnimation.OnRefreshStatus();
        }
    }
}
