/*
 * Runs a block-matching board as a per-frame phase machine. Start builds the stage through
 * InitGame, and Update moves m_gamePhase through WAITFORSTART, DELETEDECISION, DELETEBLOCKS,
 * TURNEND, TURNSTART and INPUTABLE, with each change going through ChangeGamePhase. Blocks live in
 * one flat array per layer, indexed y * MaxWidth + x, and m_block_all lists those arrays for
 * passes over every layer. OnDeleteDecision finds groups by flood fill, damages them and queues
 * special blocks; OnDeleteBlock and OnDropBlock then step animations each frame until both report
 * done, and the decision runs again to catch cascades. Static fields hold board size, layer depths
 * and flags shared across the partial class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Google2u;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        /// <summary>
        /// Cell offsets as (x, y), where y grows the same way as world y in GetBlockPosition.
        /// OnDropBlock pairs the j-th RespawnNewBlockInfos entry with entry j here, so this order
        /// decides which neighbour each respawn entry fills: up, down, left, right, then the four
        /// diagonals.
        /// </summary>
        public static CellIndex2[] Quad8Direction = new CellIndex2[]
        {
        new CellIndex2(0, 1),
        new CellIndex2(0, -1),
        new CellIndex2(-1, 0),
        new CellIndex2(1, 0),
        new CellIndex2(1, 1),
        new CellIndex2(-1, 1),
        new CellIndex2(1, -1),
        new CellIndex2(-1, -1)
        };

        /// <summary>
        /// World spacing between cell centres; GetBlockPosition multiplies cell coordinates by it
        /// and CellDistance caches its length. NonSerialized keeps Unity from saving an inspector
        /// value over this initial one.
        /// </summary>
        [System.NonSerialized]
        public Vector2 CellMargin = new Vector2(0.66f, 0.66f);
        [System.NonSerialized]
        public Vector3 BlockSize = new Vector3(1.0f, 1.0f, 1.0f);
        /// <summary>
        /// Base z for the MIDDLE layer; GetBlockZOrder offsets the other layers from it by
        /// layerMargin.
        /// </summary>
        public static float BlockLayerOrder = 0f;
        /// <summary>
        /// These depths are all below BlockLayerOrder and run from -9 down to -10, so a taken block
        /// gets the lowest z, then a devourer-moving block, a matched preview block and a
        /// preview-moving block.
        /// </summary>
        public static float PreviewMovingBlockLayerOrder = -9f;
        public static float PreviewMovingMatchedBlockLayerOrder = -9.3f;
        public static float DevourerMovingBlockLayerOrder = -9.5f;
        public static float TakeBlockLayerOrder = -10f;
        /// <summary>
        /// CheckBlockMatched refuses any BLOCK_TYPE whose integer value is at or above this unless
        /// a data name is searched, so only types 0 to 6 form colour groups.
        /// </summary>
        public static int MaxBlockType = 7;
        /// <summary>
        /// Minimum group size, counted as summed StackCount, for a match; the decision pass, the
        /// preview checks and the shuffle all compare against it.
        /// </summary>
        public static int MatchBlockNumber = 4;
        /// <summary>
        /// IsExistWillMatchedBlock skips any block whose same-type group from GetMatchedBlock is
        /// smaller than this while searching for a hint move.
        /// </summary>
        public static int MinBlockPickUp = 2;

        /// <summary>
        /// OnTurnStart ends fever once m_feverModeTurn passes this; with 3, the counter reads 1, 2
        /// and 3 on the next three turn starts and fever ends on the fourth.
        /// </summary>
        public static int s_feverModeTurn = 3;

        /// <summary>
        /// The five layer arrays from deep bottom to upper upper, rebuilt by InitGame. Turn-wide
        /// passes such as ClearFlagsWhenTurnEnd, OnTurnStart and the AddDamagedBlock sweep walk
        /// every layer through it. InitGame adds the arrays only after allocating them, because the
        /// list holds the array objects, not the fields.
        /// </summary>
        private System.Collections.Generic.List<BlockController[]> m_block_all = new List<BlockController[]>();

        public Transform m_upperBound;
        /// <summary>
        /// Its orthographicSize is set from the stage's CameraSize in InitGame.
        /// </summary>
        public Camera m_gameCamera;

        private int m_score;

        /// <summary>
        /// Bit set of deletion tags; AddDeletingTag adds bit (tag &amp; 31) and IsExistDeletingTag
        /// tests it.
        /// </summary>
        private int m_deletingTag;
        /// <summary>
        /// Last tag handed out or added; GetNewDeletingTag pre-increments it, so right after
        /// ClearDeletingTag the first new tag is 1.
        /// </summary>
        private int m_lastDeletingTag;

        /// <summary>
        /// Null when no stage asset was loaded; GetStageDataCellInfo and CheckBlockDroppable then
        /// fall back to plain grid rules.
        /// </summary>
        private StageData m_currentStageData;

        private Google2u.ClientCharacterDataRow m_currentCharacterData;

        /// <summary>
        /// Set in InitGame only when the stage's table row names a boss; isBossStage is simply
        /// whether it is non-null.
        /// </summary>
        private BossBase m_bossController;
        private CharacterBase m_characterController;

        public List<RespawnHiddenBlock> m_respawnHiddenBlocks;

        /// <summary>
        /// Seconds counted in the input phase; each time it passes 3, Update resets it and plays
        /// one random idle animation.
        /// </summary>
        private float m_idleAnimPlayTime;

        public GUISpecialBlockGuide m_guiSpecialBlockGuide;
        public GUISpecialBlockGuidePlus m_guiSpecialBlockGuidePlus;

        /// <summary>
        /// Cached three-cell drop offsets for hexagon boards, one per column parity, built on first
        /// use by GetCheckDropIdx.
        /// </summary>
        private CellIndex2[] m_checkDropIdxHexOdd;
        private CellIndex2[] m_checkDropIdxHexEven;

        /// <summary>
        /// Booster IDs recorded during play; the fail packet copies the IDs and the stage log
        /// resolves each to its InternalName.
        /// </summary>
        public List<int> UsedBooster = new List<int>();

        public List<BlockRespawnReservation> m_blockRespawnReservation = new List<BlockRespawnReservation>();

        public Transform UpperBound
        {
            get { return m_upperBound; }
        }

        public Camera GameCamera
        {
            get { return m_gameCamera; }
        }

        public StageData CurrentStageData
        {
            get { return m_currentStageData; }
        }

        public BossBase bossController
        {
            get { return m_bossController; }
        }

        /// <summary>
        /// True once InitGame has spawned a boss; it suppresses the star background in
        /// OnDeleteDecision and the warning music in OnTurnStart, and picks the boss music.
        /// </summary>
        public bool isBossStage
        {
            get { return m_bossController != null; }
        }

        public CharacterBase characterController
        {
            get { return m_characterController; }
        }

        public Transform tileRoot
        {
            get { return m_tileRoot; }
        }

        public GAME_PHASE gamePhase
        {
            get { return m_gamePhase; }
        }

        public FEVER_PHASE feverPhase
        {
            get { return m_feverPhase; }
        }

        public int feverGauge
        {
            get { return m_feverGauge; }
        }

        public int feverGaugeMax
        {
            get { return m_feverGaugeMax; }
        }

        public int feverModeTurn
        {
            get { return m_feverModeTurn; }
        }

        /// <summary>
        /// Plays the stage load sound once when the singleton wakes.
        /// </summary>
        public override void OnAwake()
        {
            XCSingleton<SoundManager>.instance.PlaySoundClip("stage_load", string.Empty, false);
        }

        /// <summary>
        /// Spawns a pooled GUI effect under the game GUI object and gives it the world start
        /// position and the essence amount; Init is skipped when the object has no
        /// GUIGetNormalBlockEffectCtrl.
        /// </summary>
        public void CreateStarMovingEffect(Vector3 startPosition, int param)
        {
            var obj = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("StarMovingEffect", XCSingleton<GameGUIManager>.instance.gameObject);
            var effect = obj.GetComponent<GUIGetNormalBlockEffectCtrl>();
            if (null != effect)
                effect.Init(startPosition, param);
        }

        /// <summary>
        /// Maps group size to 1 to 5 essence and adds 1 for combos of 5 or less. Example: an
        /// 8-block match on combo 3 falls in the match &lt;= 9 band for 4, then the combo rule
        /// makes it 5; the same match on combo 6 stays 4.
        /// </summary>
        public int GetEssenceValue(int combo, int match)
        {
            int value = 0;
            if (match <= 4)
                value = 1;
            else if (match <= 5)
                value = 2;
            else if (match <= 7)
                value = 3;
            else if (match <= 9)
                value = 4;
            else
                value = 5;

            if (combo <= 5)
                value++;

            return value;
        }

        private static int s_maxExplodeSpecialBlock = 1;

        /// <summary>
        /// Unity calls Start once before the first Update, so the board exists before the phase
        /// loop runs; InitGame here uses the static stageName.
        /// </summary>
        private void Start()
        {
            InitGame();
        }

        /// <summary>
        /// While true, Update returns right after setting the pause button, so no phase advances
        /// and the game condition is not updated.
        /// </summary>
        public static bool guiBlockGameLoop = false;

        /// <summary>
        /// When set, the input phase neither counts idle time nor shows or clears hints.
        /// </summary>
        public static bool s_stopHint = false;

        private static bool s_stopGameLoop = false;

        /// <summary>
        /// Set by ShufflingEffect for the length of the shuffle animation; Update returns early
        /// meanwhile, so no input or matching runs.
        /// </summary>
        public static bool s_isShuffling = false;

        public static int SpecialBlockCondition = 0;

        /// <summary>
        /// Board size in cells, 9x9 until InitGame overwrites both from the stage data. Being
        /// static they keep the last stage's size, and every index conversion (GetBlockIndex,
        /// GetBlockXY, IsValidTileXY, GetBlockPosition) reads them.
        /// </summary>
        public static int MaxWidth = 9;
        public static int MaxHeight = 9;

        /// <summary>
        /// Read by InitGame, the star count in OnDeleteDecision, GetPassedFriend and both network
        /// packets; NextStage does nothing while it is null.
        /// </summary>
        public static GameStageData gameStageData = null;

        /// <summary>
        /// Written by NextStage and Retry just before ExitGame; NextStage sets it to null when the
        /// next stage is not open.
        /// </summary>
        public static GameStageData nextGameStageData = null;

        /// <summary>
        /// Set by NextStage to the port of the first port-open condition of a locked next stage.
        /// </summary>
        public static PortData nextPortData = null;

        /// <summary>
        /// Boosters picked before the stage; InitGame creates a delegate for each and the stage log
        /// lists their names. The empty default makes both loops do nothing.
        /// </summary>
        public static BoosterData[] readyBoosters = new BoosterData[0];

        /// <summary>
        /// Asset name used by the parameterless InitGame; an empty value leaves stageData null and
        /// takes the random-board path.
        /// </summary>
        public static string stageName = "4matchtest_Stage_1";

        /// <summary>
        /// Found by the TileRoot tag; every block position is offset from its position and the grid
        /// root is parented to it.
        /// </summary>
        private Transform m_tileRoot;
        private Transform m_gridRoot;

        /// <summary>
        /// Turns counted since fever began; AddFeverGauge and OnTurnStart reset it to 0.
        /// </summary>
        public int m_feverModeTurn;

        /// <summary>
        /// Seconds between RemoveAllSpecialBlocks calls while OnDeleteBlock runs after game end.
        /// </summary>
        public static float m_removeSpecialBlockDuration = 0.2f;

        /// <summary>
        /// Depth between adjacent layers in GetBlockZOrder.
        /// </summary>
        public static float layerMargin = 1f;

        /// <summary>
        /// Switches neighbour tables, drop offsets and the half-cell y shift from square to hexagon
        /// layout, chosen per cell by whether x is even.
        /// </summary>
        public static bool IsHexagon = false;

        /// <summary>
        /// Checked together with m_isAvailableToCreateSpecialBlock before OnDeleteDecision asks
        /// CreateSpecialBlock for a special block.
        /// </summary>
        public static bool IsCreateSpecialBlock = true;

        public static bool IsRectSprite = false;
        public static bool IsStackable = false;
        public static bool Is3DImage = true;

        /// <summary>
        /// Pauses or resumes character animation only on a real change, so setting the same value
        /// again just stores it; Update returns early while it is true.
        /// </summary>
        public static bool stopGameLoop
        {
            get { return s_stopGameLoop; }
            set
            {
                if (s_stopGameLoop != value)
                {
                    if (value)
                    {
                        XCSingleton<GameGUIManager>.instance.PauseCharacterAnimation();
                    }
                    else
                    {
                        XCSingleton<GameGUIManager>.instance.ResumeCharacterAnimation();
                    }
                }
                s_stopGameLoop = value;
            }
        }

        /// <summary>
        /// Runs after Update each frame and re-enables the block lines in the two phases where the
        /// board waits for the turn or for input.
        /// </summary>
        private void LateUpdate()
        {
            if (m_gamePhase == GAME_PHASE.INPUTABLE ||
                m_gamePhase == GAME_PHASE.TURNSTART)
            {
                ActiveAllBlockLine();
            }
        }
        /// <summary>
        /// While true, Pause does not open the pause panel; StartGame clears it.
        /// </summary>
        public static bool blockPause = false;

        /// <summary>
        /// Steps the phase machine once per frame. The phase checks are separate ifs, so a change
        /// made in one block is handled by a later block in the same frame: TURNSTART to INPUTABLE
        /// runs input at once, while TURNEND to TURNSTART and DELETEBLOCKS to DELETEDECISION wait
        /// for the next frame because their targets are checked earlier.
        /// </summary>
        private void Update()
        {
            // The pause button is hidden during a tutorial; this runs before the early returns, so
            // it stays in step even while the loop is stopped.
            if (XCSingleton<MibeRex.GameTutorial.TutorialManager>.instance.IsPlaying)
            {
                m_pauseButton.SetActive(false);
            }
            else
            {
                m_pauseButton.SetActive(true);
            }
            // Any of these three flags skips the phase machine, the game-condition update and the
            // observer tick for this frame.
            if (guiBlockGameLoop)
                return;

            if (stopGameLoop)
                return;

            if (s_isShuffling)
                return;

            // Leaving WAITFORSTART needs StartGame's flag and both observers; because &&
            // short-circuits, OnUpdateWaitForStartPhase is only polled once the ready-booster
            // phase returns true. The first stop is DELETEDECISION, so any match on the starting
            // board is resolved before the first turn.
            if (m_gamePhase == GAME_PHASE.WAITFORSTART && m_isGameStated)
            {
                if (XCSingleton<ObserverManager>.instance.OnUpdateUseReadyBoosterPhase() && XCSingleton<ObserverManager>.instance.OnUpdateWaitForStartPhase())
                {
                    ChangeGamePhase(GAME_PHASE.DELETEDECISION);
                }
            }

            // As above, the character skill phase is only polled after the turn-start observers
            // report true.
            if (m_gamePhase == GAME_PHASE.TURNSTART)
            {
                if (XCSingleton<ObserverManager>.instance.OnUpdateTurnStartPhase() && XCSingleton<ObserverManager>.instance.OnUpdateCharacterSkillPhase())
                {
                    ChangeGamePhase(GAME_PHASE.INPUTABLE);
                }
            }
            if (m_gamePhase == GAME_PHASE.TURNEND)
            {
                if (XCSingleton<ObserverManager>.instance.OnUpdateTurnEndPhase())
                {
                    ChangeGamePhase(GAME_PHASE.TURNSTART);
                }
            }

            if (m_gamePhase == GAME_PHASE.INPUTABLE)
            {
                // Idle time counts only while nothing is dragged; -1 marks that the hint is
                // already shown and stops the count until a drag resets it to 0.
                if (!s_stopHint)
                {
                    if (m_inputDelegate.draggingBlocks.Count == 0)
                    {
                        if (m_boredTime != -1f)
                        {
                            m_boredTime += Time.deltaTime;
                            // After 5 idle seconds the hint stored by IsExistWillMatchedBlock is
                            // shown once: its target cells light up and each source block bobs
                            // toward its target.
                            if (m_boredTime > 5f)
                            {
                                m_boredTime = -1f;

                                for (int i = 0; i < m_hintToCells.Count; i++)
                                {
                                    m_grid[m_hintToCells[i].Index].HintGridOn();
                                }

                                for (int i = 0; i < m_hintFromBlocks.Count; i++)
                                {
                                    // The bob goes 0.1 units along the normalised direction and
                                    // back in a ping-pong loop of 0.5 s; z is set before
                                    // normalising, so the offset has a small z part too.
                                    Vector3 moveDir = m_grid[m_hintToCells[i].Index].transform.position - m_hintFromBlocks[i].SelfTransform.position;
                                    moveDir.z = -0.1f;
                                    moveDir.Normalize();

                                    iTween.MoveTo(m_hintFromBlocks[i].SelfGameObject, iTween.Hash("position", m_hintFromBlocks[i].SelfTransform.position + moveDir * 0.1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.pingPong));
                                    m_grid[m_hintFromBlocks[i].CellIndex.Index].HintMoveOn();
                                }
                                // A special-block hint has no cells or sources, so only its own
                                // cell is marked.
                                if (m_hintToCells.Count == 0 && m_hintFromBlocks.Count == 0)
                                {
                                    if (m_hintSpecialBlock != null)
                                    {
                                        m_grid[m_hintSpecialBlock.CellIndex.Index].HintMoveOn();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Dragging resets the idle timer and removes any shown hint markers and
                        // tweens but keeps the hint lists, so the same hint shows again after the
                        // next idle period.
                        m_boredTime = 0;

                        for (int i = 0; i < m_hintToCells.Count; i++)
                        {
                            m_grid[m_hintToCells[i].Index].HintGridOff();
                        }

                        for (int i = 0; i < m_hintFromBlocks.Count; i++)
                        {
                            iTween.Stop(m_hintFromBlocks[i].SelfGameObject);
                            m_grid[m_hintFromBlocks[i].CellIndex.Index].HintMoveOff();
                        }
                    }
                }

                // Combo and block counts restart on every input frame, so what the delete phases
                // build up belongs only to the move that follows.
                m_combo = 0;
                m_blockNumber = 0;

                m_idleAnimPlayTime += Time.deltaTime;
                if (m_idleAnimPlayTime > 3f)
                {
                    m_idleAnimPlayTime = 0;
                    RandomPlayBlockIdleAnim();
                }

                // An active in-game booster delegate takes input in place of the normal group-drag
                // input.
                InputDelegate tmpInputDelegate = m_inGameBoosterDelegate == null ? m_inputDelegate : m_inGameBoosterDelegate;

                tmpInputDelegate.UpdateInput();
                // When input ends: close the guide bubble, switch to DELETEDECISION, snap blocks
                // to their cells, clear selection and explosion marks, finish input, then remove
                // and forget the hint so the next OnInputable computes a fresh one.
                if (tmpInputDelegate.IsEndInput)
                {
                    CurGUISpecialBlockGuide.DeactiveGuideBubble();
                    ChangeGamePhase(GAME_PHASE.DELETEDECISION);
                    RefreshBlockPosition();
                    UnselectAllGrids();
                    OffAllExplosionMark();
                    tmpInputDelegate.FinishInput();

                    for (int i = 0; i < m_hintToCells.Count; i++)
                    {
                        m_grid[m_hintToCells[i].Index].HintGridOff();
                    }

                    for (int i = 0; i < m_hintFromBlocks.Count; i++)
                    {
                        iTween.Stop(m_hintFromBlocks[i].SelfGameObject);
                        m_grid[m_hintFromBlocks[i].CellIndex.Index].HintMoveOff();
                    }

                    if (m_hintSpecialBlock != null)
                    {
                        m_grid[m_hintSpecialBlock.CellIndex.Index].HintMoveOff();
                    }

                    m_hintToCells.Clear();
                    m_hintFromBlocks.Clear();
                    m_hintSpecialBlock = null;
                }

                // The drag's centre block is kept so OnDeleteDecision can place a new special
                // block on it; OnDeleteDecision clears it after one pass.
                if (tmpInputDelegate.DraggingCenterBlock != null)
                {
                    m_draggingCenterBlock = tmpInputDelegate.DraggingCenterBlock;
                }
            }

            if (m_gamePhase == GAME_PHASE.DELETEDECISION)
            {
                // The selected-block list is emptied on every decision frame.
                m_selectedBlock.Clear();
                m_inputDelegate.UpdateBlockFace();
                ActiveAllBlockLine();
                // After game end, remaining special blocks are set off first; once none remain, a
                // normal match still goes through DELETEBLOCKS so cascades finish, and only a pass
                // with no match starts the clear sequence.
                if (m_isGameEnd)
                {
                    if (IsExistAnySpecialBlock())
                    {
                        ChangeGamePhase(GAME_PHASE.DELETEBLOCKS);
                        UnselectAllGrids();
                        OffAllExplosionMark();
                        return;
                    }
                    else
                    {
                        if (OnDeleteDecision())
                        {
                            ChangeGamePhase(GAME_PHASE.DELETEBLOCKS);
                        }
                        else
                        {
                            ChangeGamePhase(GAME_PHASE.GAMEEND);
                            XCSingleton<GameGUIManager>.instance.m_backgroundController.m_backgroundObject.FinishSkyAnimator();
                            StartCoroutine(GameClearFinish());
                            return;
                        }
                    }
                }
                else
                {
                    // During play, a pass with no match means the move's cascade is over and the
                    // turn ends.
                    if (OnDeleteDecision())
                    {
                        ChangeGamePhase(GAME_PHASE.DELETEBLOCKS);
                    }
                    else
                    {
                        ActiveAllBlockLine();
                        ChangeGamePhase(GAME_PHASE.TURNEND);
                    }
                }
            }

            if (m_gamePhase == GAME_PHASE.DELETEBLOCKS)
            {
                // All four results are read into locals first, so every frame steps deletion and
                // drop and polls both observers regardless of the others; DELETEDECISION follows
                // only when all four report done, which rechecks the board for cascades.
                bool isDeletedBlockFinished = OnDeleteBlock();
                bool isDroppedBlockFinished = OnDropBlock();

                bool isCharacterSkillPhaseFinished = XCSingleton<ObserverManager>.instance.OnUpdateCharacterSkillPhase();
                bool isObserverDeleteBlocksPhaseFinished = XCSingleton<ObserverManager>.instance.OnUpdateDeleteBlocksPhase();
                if (isDeletedBlockFinished && isDroppedBlockFinished &&
                    isCharacterSkillPhaseFinished && isObserverDeleteBlocksPhaseFinished)
                {
                    ChangeGamePhase(GAME_PHASE.DELETEDECISION);
                }
            }

            // Runs for every frame that got past the early returns, after any phase change made
            // above.
            UpdateGameCondition();
            XCSingleton<ObserverManager>.instance.OnUpdatePhae(m_gamePhase);
        }

        /// <summary>
        /// Scans the middle layer for groups of at least MatchBlockNumber, damages them and queues
        /// special blocks, then applies queued exits, forced breaks and booster bombings. It
        /// returns true when any of these happened, which sends Update to DELETEBLOCKS; scoring,
        /// stars, friends and the cascade sound run only in that case.
        /// </summary>
        private bool OnDeleteDecision()
        {
            ClearDeletingTag();

            bool checkMatched = false;
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    continue;
                }

                // Blocks already decided for removal do not seed a new group.
                if (m_block_middle[i].IsDecidedToRemove == true)
                {
                    continue;
                }

                System.Collections.Generic.List<CellIndex2> matchedCell = new System.Collections.Generic.List<CellIndex2>();
                // CheckBlockMatched flood-fills from this cell and marks each block it visits, so
                // a block counts in only one group per pass and later seeds inside that group
                // return 0; the marks stay until ClearAllCheckedToRemoveFlag after the loop.
                int matchedCount = CheckBlockMatched(m_block_middle[i].XPos, m_block_middle[i].YPos, m_block_middle[i].BlockType, matchedCell);
                // With MatchBlockNumber 4, a group of three is counted but ignored; its blocks are
                // already marked, so no other seed picks them up in this pass.
                if (matchedCount >= MatchBlockNumber)
                {
                    BlockController newSpecialBlock = m_block_middle[i];

                    // After a drag, only groups that contain the dragged centre block are handled,
                    // and that block becomes the special block's spot; any other group is skipped
                    // by the continue below for this pass.
                    if (m_draggingCenterBlock != null)
                    {
                        bool find = false;
                        for (int j = 0; j < matchedCell.Count; j++)
                        {
                            BlockController tmpBlockController = GetBlockByIndex(matchedCell[j].Index);
                            if (tmpBlockController == null)
                                continue;

                            if (tmpBlockController == m_draggingCenterBlock)
                            {
                                newSpecialBlock = tmpBlockController;
                                find = true;
                            }
                        }

                        if (find)
                        {
                            // Each block of the chosen group checks its own dragging explosion
                            // effect.
                            for (int j = 0; j < matchedCell.Count; j++)
                            {
                                BlockController tmpBlockController = GetBlockByIndex(matchedCell[j].Index);
                                if (tmpBlockController == null)
                                    continue;

                                tmpBlockController.CheckDraggingExplosionEffect();
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    System.Collections.Generic.List<BlockController> damagedBlock = new System.Collections.Generic.List<BlockController>();
                    Vector3 middlePos = Vector3.zero;
                    // Each matched cell is damaged through DamageToBlock, which also hits the
                    // cell's neighbours under near-damage rules; middlePos averages the cell
                    // positions for the star effect. Example: cells at x 0, 0.66, 1.32 and 1.98
                    // average to 0.99.
                    for (int j = 0; j < matchedCell.Count; j++)
                    {
                        middlePos += GetBlockPosition(matchedCell[j].x, matchedCell[j].y);
                        DamageToBlock(BLOCK_LAYER.MIDDLE, matchedCell[j].Index, new DamageToBlockInfo(m_block_middle[i].GetBlockData(), matchedCell[j], 1), false, damagedBlock);
                    }

                    middlePos /= matchedCell.Count;

                    // Staggers the explosions by 0.1 s per list position, so the first block
                    // explodes at once and the fifth 0.4 s later.
                    for (int j = 0; j < damagedBlock.Count; j++)
                    {
                        if (damagedBlock[j] == null)
                            continue;

                        damagedBlock[j].AddAfterExplosionDuration(0.1f * j);
                    }

                    // Special blocks are made only during play. Here they are only queued;
                    // CreateSpecialBlockObject spawns one when a block in its cell finishes
                    // deleting.
                    if (IsGameEnd == false && IsCreateSpecialBlock && m_isAvailableToCreateSpecialBlock)
                    {
                        NewSpecialBlockInfo newSpecialBlockInfo = CreateSpecialBlock(matchedCount, newSpecialBlock, matchedCell);
                        if (newSpecialBlockInfo != NewSpecialBlockInfo.Null)
                        {
                            m_newSpecialBlockInfo.Add(newSpecialBlockInfo);

                            for (int j = 0; j < damagedBlock.Count; j++)
                            {
                                BlockController blockController = damagedBlock[j];
                                if (blockController == null)
                                    continue;

                                // Normal blocks of the group are flagged as making the special
                                // block, with its position and 0.5 as arguments.
                                if (blockController.IsNormalBlock)
                                {
                                    blockController.SetIsMakingSpecialBlock(true, newSpecialBlock.SelfTransform.position, 0.5f);
                                }
                            }
                        }
                    }
                    // The flag is set back to true after the first matched group, so a false value
                    // withholds a special block from only the next group.
                    if (m_isAvailableToCreateSpecialBlock == false)
                    {
                        m_isAvailableToCreateSpecialBlock = true;
                    }

                    checkMatched = true;
                    AddCombo();
                    m_blockNumber += matchedCount;

                    // Essence stars appear only when a card is equipped (ID above 0).
                    if (XCSingleton<UserDataManager>.instance.UserData.EquippedCard > 0)
                        CreateStarMovingEffect(middlePos, GetEssenceValue(m_combo, matchedCount));
                }
            }

            // The dragged centre applies to one decision pass only.
            m_draggingCenterBlock = null;

            // Clears the marks left by every flood fill above.
            ClearAllCheckedToRemoveFlag();

            // Queued exits, forced breaks and bombings each count as a match, so the delete phase
            // runs for them.
            if (m_exitedBlock.Count > 0)
            {
                for (int i = 0; i < m_exitedBlock.Count; i++)
                {
                    if (m_exitedBlock[i] == null)
                        continue;

                    m_exitedBlock[i].CheckBlockToExit();
                }

                checkMatched = true;
                m_exitedBlock.Clear();
            }

            // Each forced break passes the block itself as forcedToBreakBlock, so DamageToBlock
            // kills it outright instead of testing its breaking rules; the whole batch adds one
            // combo.
            if (m_forcedToBreakBlock.Count > 0)
            {
                for (int i = 0; i < m_forcedToBreakBlock.Count; i++)
                {
                    if (m_forcedToBreakBlock[i] == null)
                        continue;

                    DamageToBlock(BLOCK_LAYER.MIDDLE, m_forcedToBreakBlock[i].CellIndex.Index, new DamageToBlockInfo(null, m_forcedToBreakBlock[i].CellIndex, 1, true), false, null, m_forcedToBreakBlock[i]);
                }

                AddCombo();
                checkMatched = true;
                m_forcedToBreakBlock.Clear();
            }

            // Each queued bombing is applied at its target; a target now decided for removal plays
            // and then clears its in-game booster effect. The batch adds one combo.
            if (m_bombingIndexes.Count > 0)
            {
                for (int i = 0; i < m_bombingIndexes.Count; i++)
                {
                    DamageToBlock(BLOCK_LAYER.MIDDLE, m_bombingIndexes[i].TargetIndex.Index, m_bombingIndexes[i]);
                    BlockController blockController = GetBlockByIndex(m_bombingIndexes[i].TargetIndex.Index);
                    if (blockController != null && blockController.IsDecidedToRemove == true)
                    {
                        blockController.DoInGameBoosterEffect();
                        blockController.ClearInGameBoosterEffect();
                    }
                }

                AddCombo();
                checkMatched = true;
                m_bombingIndexes.Clear();
            }

            if (checkMatched)
            {
                ClearDeletingTag();

                // beforeScore is read before every block of every layer is passed to
                // AddDamagedBlock, so the star and friend checks compare the score across that
                // sweep.
                int beforeScore = m_score;
                for (int i = 0; i < m_block_all.Count; i++)
                {
                    for (int j = 0; j < m_block_all[i].Length; j++)
                    {
                        if (m_block_all[i][j] == null)
                            continue;

                        AddDamagedBlock(m_block_all[i][j]);
                    }
                }

                int prevStar = gameStageData.GetStar(beforeScore);
                int curStar = gameStageData.GetStar(m_score);

                // Crossing a new star threshold shows the star background and animation outside
                // boss stages; otherwise a nonzero combo plays the combo animation with the combo
                // count.
                if (curStar > prevStar)
                {
                    if (!XCSingleton<GameManager>.instance.isBossStage)
                    {
                        XCSingleton<GameGUIManager>.instance.CreateStarBackground(curStar);
                        XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.STAR);
                    }
                }
                else
                {
                    if(m_combo > 0)
                        XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.COMBO, m_combo);
                }

                // GetPassedFriend returns the highest friend score crossed; m_passedFriendInfo
                // makes each friend appear once per game.
                FriendInfo getFriend = GetPassedFriend(beforeScore, m_score);
                if (getFriend != null)
                {
                    if (m_passedFriendInfo.Contains(getFriend) == false)
                    {
                        XCSingleton<GameGUIManager>.instance.CreateFriendObject(getFriend);
                        m_passedFriendInfo.Add(getFriend);
                    }
                }

                if (m_combo > 0)
                {
                    // The clip name uses the combo clamped to 1..12, so combo 15 plays cascade_12.
                    int comboLimited = Mathf.Clamp(m_combo, 1, 12);
                    XCSingleton<SoundManager>.instance.PlaySoundClip("cascade_" + comboLimited, string.Empty, false);
                }
            }
            else
            {
                // A pass with no match ends the cascade: during play the match summary effect
                // shows the total block count, and the character goes idle with the fever phase as
                // parameter.
                if (!m_isGameEnd)
                {
                    XCSingleton<GameGUIManager>.instance.ShowMatchSpecialEffect(m_blockNumber);
                }
                XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.IDLE, (int)m_feverPhase);
            }

            return checkMatched;
        }

        /// <summary>
        /// Steps the deleting and explosion animations of removed and damaged blocks once per call
        /// and returns true only when all have finished. Finished entries are nulled in place, so
        /// later frames skip them.
        /// </summary>
        private bool OnDeleteBlock()
        {
            DeactiveAllBlockLine();

            // After game end, special blocks are set off in a batch every
            // m_removeSpecialBlockDuration seconds, 0.2 s by default.
            if (m_isGameEnd)
            {
                m_removeSpecialBlockTime += Time.deltaTime;
                if (m_removeSpecialBlockTime > m_removeSpecialBlockDuration)
                {
                    m_removeSpecialBlockTime = 0f;
                    RemoveAllSpecialBlocks();
                }
            }

            bool isFinished = true;
            for (int i = 0; i < m_removedBlocks.Count; i++)
            {
                if (m_removedBlocks[i] == null)
                    continue;

                // && means ExplosionBlock is only stepped once DeletingBlock reports done. A
                // finished removed block leaves the board, while a finished damaged block stays
                // and only clears its turn flags; either way a queued special block for that cell
                // is spawned next.
                if (m_removedBlocks[i].DeletingBlock() && m_removedBlocks[i].ExplosionBlock(true))
                {
                    CellIndex2 cellIndex = m_removedBlocks[i].CellIndex;
                    m_removedBlocks[i].RemoveBlock(false);
                    m_removedBlocks[i] = null;
                    CreateSpecialBlockObject(cellIndex);
                }
                else
                {
                    isFinished = false;
                }
            }

            for (int i = 0; i < m_damagedBlocks.Count; i++)
            {
                if (m_damagedBlocks[i] == null)
                    continue;

                if (m_damagedBlocks[i].DeletingBlock() && m_damagedBlocks[i].ExplosionBlock(false))
                {
                    CellIndex2 cellIndex = m_damagedBlocks[i].CellIndex;
                    m_damagedBlocks[i].ClearFlagsWhenTurnEnd();
                    m_damagedBlocks[i] = null;
                    CreateSpecialBlockObject(cellIndex);
                }
                else
                {
                    isFinished = false;
                }
            }

            // The lists and every block's turn flags are cleared only once nothing is still
            // animating.
            if (isFinished)
            {
                m_damagedBlocks.Clear();
                m_removedBlocks.Clear();
                m_newSpecialBlockInfo.Clear();

                for (int i = 0; i < m_block_all.Count; i++)
                {
                    for (int j = 0; j < m_block_all[i].Length; j++)
                    {
                        if (m_block_all[i][j] == null)
                            continue;

                        m_block_all[i][j].ClearFlagsWhenTurnEnd();
                    }
                }
            }

            return isFinished;
        }

        /// <summary>
        /// Spawns at most one queued special block for the cell. Any block still in that middle
        /// cell is removed first and nulled in both animation lists, so OnDeleteBlock does not
        /// touch it again. The entry is removed and the loop stops, so a second entry for the same
        /// cell waits for another call.
        /// </summary>
        private void CreateSpecialBlockObject(CellIndex2 targetCell)
        {
            for (int i = 0; i < m_newSpecialBlockInfo.Count; i++)
            {
                if (targetCell == m_newSpecialBlockInfo[i].cellIndex)
                {
                    BlockController oldBlock = m_block_middle[targetCell.Index];
                    if (oldBlock != null)
                    {
                        int removedIndex = m_removedBlocks.FindIndex(x => x == oldBlock);
                        if (removedIndex >= 0 && removedIndex < m_removedBlocks.Count)
                        {
                            m_removedBlocks[removedIndex] = null;
                        }

                        int damagedIndex = m_damagedBlocks.FindIndex(x => x == oldBlock);
                        if (damagedIndex >= 0 && damagedIndex < m_damagedBlocks.Count)
                        {
                            m_damagedBlocks[damagedIndex] = null;
                        }

                        oldBlock.RemoveBlock(false);
                    }

                    BlockData specialBlockData = XCSingleton<ResourceManager>.instance.GetSpecialBlockData(m_newSpecialBlockInfo[i].blockType, m_newSpecialBlockInfo[i].specialBlockType);
                    BlockController specialBlock = CreateBlock(specialBlockData, m_newSpecialBlockInfo[i].cellIndex, null);
                    if (m_bossController != null)
                    {
                        // On a boss stage, DoStun is called with the new special block.
                        m_bossController.DoStun(specialBlock);
                    }

                    m_newSpecialBlockInfo.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Each frame, steps the drop animation of every block in every layer, fills empty respawn
        /// cells and cells beside blocks that spawn neighbours, and starts each new block at the
        /// cell above. Returns true only when every middle block's DropBlock reports done, and then
        /// calls OnFinishDrop on all of them.
        /// </summary>
        private bool OnDropBlock()
        {
            ActiveAllBlockLine();

            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;

                    m_block_all[i][j].PlayingDropBlock();
                }
            }

            bool isDropFinished = true;
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                BlockController newBlock = null;
                CellIndex2 cellIndex = GetBlockXY(i);

                if (m_block_middle[i] == null)
                {
                    // Only empty respawn-point cells get a block. With no respawn conditions, or
                    // after game end, it is a random default block; otherwise a conditional pick,
                    // in order when the cell asks for it, falling back to a random default block
                    // when the pick is null.
                    CellInfo cellInfo = GetStageDataCellInfo(cellIndex.x, cellIndex.y);
                    if (cellInfo.isRespawnPoint)
                    {
                        if (cellInfo.respawnConditionInfo.Count == 0 || IsGameEnd)
                        {
                            newBlock = CreateRandomDefaultBlock(cellIndex);
                        }
                        else
                        {
                            RespawnConditionInfo respawnInfo = null;
                            if (cellInfo.isRespawnInOrder)
                            {
                                respawnInfo = GetRespawnBlockDataInOrder(cellInfo.respawnConditionInfo);
                            }
                            else
                            {
                                respawnInfo = GetRespawnBlockData(cellInfo.respawnConditionInfo);
                            }

                            if (respawnInfo != null)
                            {
                                newBlock = CreateBlock(XCSingleton<ResourceManager>.instance.GetBlockData(respawnInfo.BlockDataInfo.BlockDataName), cellIndex, respawnInfo.BlockDataInfo);
                            }
                            else
                            {
                                newBlock = CreateRandomDefaultBlock(cellIndex);
                            }
                        }
                    }
                }
                else if (m_block_middle[i].GetBlockData().IsRespawnNewBlock)
                {
                    // A block whose data respawns neighbours checks each entry against the
                    // Quad8Direction offset of the same index, and fills that cell only when it is
                    // on the board and empty. Example: entry 2 at cell (4,4) targets (3,4).
                    var respawnNewBlockInfos = m_block_middle[i].GetBlockData().RespawnNewBlockInfos;
                    for (int j = 0; j < respawnNewBlockInfos.Count; j++)
                    {
                        if (respawnNewBlockInfos[j] == null)
                            continue;

                        CellIndex2 targetIndex = cellIndex + Quad8Direction[j];
                        if (IsValidTileXY(targetIndex) == false)
                            continue;

                        if (GetBlockByXY(targetIndex.x, targetIndex.y) != null)
                            continue;

                        RespawnConditionInfo respawnInfo = GetRespawnBlockData(respawnNewBlockInfos[j].RespawnConditionInfos);
                        if (respawnInfo != null)
                        {
                            newBlock = CreateBlock(XCSingleton<ResourceManager>.instance.GetBlockData(respawnInfo.BlockDataInfo.BlockDataName), targetIndex, respawnInfo.BlockDataInfo);
                        }
                    }
                }

                if (newBlock != null)
                {
                    // The new block is placed at the world position of the cell above, found
                    // through the stage's nearCells UP entry, in the block's own layer.
                    CellInfo cellInfo = GetStageDataCellInfo(cellIndex.x, cellIndex.y);
                    CellIndex2 upperIndex = new CellIndex2(cellInfo.X, cellInfo.Y) + cellInfo.nearCells[GetQuad8DirectionToCellInfoIndex(QUAD_8DIRECTION.UP)];
                    newBlock.transform.position = GetBlockPosition(upperIndex.x, upperIndex.y, newBlock.GetBlockData().BlockLayer);
                }

                // An empty cell never holds the drop back.
                if (m_block_middle[i] != null && m_block_middle[i].DropBlock() == false)
                {
                    isDropFinished = false;
                }
            }

            if (isDropFinished)
            {
                for (int i = 0; i < m_block_middle.Length; i++)
                {
                    if (m_block_middle[i] == null)
                        continue;

                    m_block_middle[i].OnFinishDrop();
                }
            }

            return isDropFinished;
        }

        /// <summary>
        /// Snaps every middle-layer block to its cell; used after input ends and after a shuffle.
        /// </summary>
        public void RefreshBlockPosition()
        {
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                m_block_middle[i].RefreshBlockPosition();
            }
        }

        /// <summary>
        /// Returns drop offsets in the order they are tried. On hexagons they are entries 1, 5 and
        /// 3 of the column's neighbour table: (0,-1), (-1,-1), (1,-1) for an even column and
        /// (0,-1), (-1,0), (1,0) for an odd one. Square boards use m_checkDropIdxQuad.
        /// </summary>
        public CellIndex2[] GetCheckDropIdx(int x, int y)
        {
            if (IsHexagon)
            {
                if (x % 2 == 0)
                {
                    if (m_checkDropIdxHexEven == null)
                    {
                        m_checkDropIdxHexEven = new[] { m_nearByCellEven[1], m_nearByCellEven[5], m_nearByCellEven[3] };
                    }
                    return m_checkDropIdxHexEven;
                }

                if (m_checkDropIdxHexOdd == null)
                {
                    m_checkDropIdxHexOdd = new[] { m_nearByCellOdd[1], m_nearByCellOdd[5], m_nearByCellOdd[3] };
                }
                return m_checkDropIdxHexOdd;
            }
            return m_checkDropIdxQuad;
        }

        /// <summary>
        /// Returns true for the first offset that lands on an empty, on-board cell, leaving
        /// bottomIndex at that cell. A sideways move (x changes) is allowed only when the column
        /// above the target is capped by an immovable block; straight-down moves need no such test.
        /// On false, bottomIndex holds the last offset tried.
        /// </summary>
        public bool CheckBlockDroppableNormal(int x, int y, ref CellIndex2 bottomIndex)
        {
            CellIndex2[] checkDropIdx = GetCheckDropIdx(x, y);
            for (int i = 0; i < checkDropIdx.Length; i++)
            {
                bottomIndex = new CellIndex2(x, y) + checkDropIdx[i];
                if (IsValidTileXY(bottomIndex) == false)
                    continue;

                if (GetBlockByXY(bottomIndex.x, bottomIndex.y) != null)
                    continue;

                if (x != bottomIndex.x)
                {
                    bool isBlockedAbove = false;
                    // Scans upward from the target to the board edge; the first block met decides,
                    // and an empty column above counts as not blocked.
                    for (int j = 1; j < MaxHeight - bottomIndex.y; j++)
                    {
                        CellIndex2 upperIndex = bottomIndex + new CellIndex2(0, j);
                        if (IsValidTileXY(upperIndex) == false)
                            break;

                        BlockController upperBlock = GetBlockByXY(upperIndex.x, upperIndex.y);
                        if (upperBlock != null)
                        {
                            isBlockedAbove = !upperBlock.IsMovable;
                            break;
                        }
                    }

                    if (!isBlockedAbove)
                        continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null without stage data or for x or y past the board size; negative values are
        /// passed on to StageData.GetCellInfo.
        /// </summary>
        public CellInfo GetStageDataCellInfo(int x, int y)
        {
            if (m_currentStageData == null)
                return null;

            if (x >= MaxWidth || y >= MaxHeight)
                return null;

            return m_currentStageData.GetCellInfo(x, y);
        }

        /// <summary>
        /// Gives the slot of a direction in CellInfo.nearCells; any other direction gives -1.
        /// </summary>
        public int GetQuad8DirectionToCellInfoIndex(QUAD_8DIRECTION quad)
        {
            switch (quad)
            {
                case QUAD_8DIRECTION.UPPER_LEFT:
                    return 0;
                case QUAD_8DIRECTION.UP:
                    return 1;
                case QUAD_8DIRECTION.UPPER_RIGHT:
                    return 2;
                case QUAD_8DIRECTION.LEFT:
                    return 3;
                case QUAD_8DIRECTION.RIGHT:
                    return 4;
                case QUAD_8DIRECTION.DOWN_LEFT:
                    return 5;
                case QUAD_8DIRECTION.DOWN:
                    return 6;
                case QUAD_8DIRECTION.DOWN_RIGHT:
                    return 7;
            }
            return -1;
        }

        /// <summary>
        /// Stage-aware drop test: when the stage has direction data, the target comes from the
        /// cell's nearCells in m_droppableDirection order. It falls back to
        /// CheckBlockDroppableNormal without stage data, without direction data, or for a cell with
        /// no info. Only the first direction drops freely; later ones need an immovable block above
        /// the target.
        /// </summary>
        public bool CheckBlockDroppable(int x, int y, ref CellIndex2 bottomIndex)
        {
            if (m_currentStageData == null)
                return CheckBlockDroppableNormal(x, y, ref bottomIndex);

            if (m_currentStageData.CellDirectionInfos.Count == 0)
                return CheckBlockDroppableNormal(x, y, ref bottomIndex);

            CellInfo cellInfo = GetStageDataCellInfo(x, y);
            if (cellInfo == null)
                return CheckBlockDroppableNormal(x, y, ref bottomIndex);

            for (int i = 0; i < m_droppableDirection.Length; i++)
            {
                bottomIndex = new CellIndex2(x, y) + cellInfo.nearCells[GetQuad8DirectionToCellInfoIndex(m_droppableDirection[i])];
                if (IsValidTileXY(bottomIndex) == false)
                    continue;

                if (GetBlockByXY(bottomIndex.x, bottomIndex.y) != null)
                    continue;

                if (i != 0)
                {
                    bool isBlockedAbove = false;
                    CellInfo upperCellInfo = GetStageDataCellInfo(bottomIndex.x, bottomIndex.y);
                    // The walk follows nearCells UP links rather than y + 1, so it tracks stages
                    // whose up direction is redirected; it ends at the board edge or the first
                    // block found.
                    while (true)
                    {
                        CellIndex2 upperIndex = new CellIndex2(upperCellInfo.X, upperCellInfo.Y) + upperCellInfo.nearCells[GetQuad8DirectionToCellInfoIndex(QUAD_8DIRECTION.UP)];
                        if (IsValidTileXY(upperIndex) == false)
                            break;

                        upperCellInfo = GetStageDataCellInfo(upperIndex.x, upperIndex.y);
                        BlockController upperBlock = GetBlockByXY(upperIndex.x, upperIndex.y);
                        if (upperBlock != null)
                        {
                            isBlockedAbove = !upperBlock.IsMovable;
                            break;
                        }
                    }

                    if (!isBlockedAbove)
                        continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks one coloured middle block (not BLOCK_NO_COLOR or BLOCK_TYPE_MAX) with the integer
        /// Random.Range, whose upper bound is exclusive, and plays its idle animation; an empty
        /// list does nothing.
        /// </summary>
        public void RandomPlayBlockIdleAnim()
        {
            List<BlockController> idleBlocks = new List<BlockController>();
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                if (m_block_middle[i].BlockType == BLOCK_TYPE.BLOCK_NO_COLOR || m_block_middle[i].BlockType == BLOCK_TYPE.BLOCK_TYPE_MAX)
                    continue;

                idleBlocks.Add(m_block_middle[i]);
            }

            if (idleBlocks.Count == 0)
                return;

            idleBlocks[Random.Range(0, idleBlocks.Count)].PlayIdleAnim();
        }

        /// <summary>
        /// Bounds test against the current board size: on 9x9, (8,8) is valid while (9,0) and
        /// (0,-1) are not.
        /// </summary>
        public bool IsValidTileXY(CellIndex2 cellIndex)
        {
            if (cellIndex.x < 0 || cellIndex.x >= MaxWidth || cellIndex.y < 0 || cellIndex.y >= MaxHeight)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for an on-board cell whose middle block's data is marked blank; an empty cell
        /// is not blank.
        /// </summary>
        public bool IsBlankTileXY(CellIndex2 cellIndex)
        {
            if (IsValidTileXY(cellIndex) == false)
                return false;

            if (m_block_middle[cellIndex.Index] == null)
                return false;

            return m_block_middle[cellIndex.Index].GetBlockData().IsBlank;
        }

        /// <summary>
        /// Set by StartGame; Update stays in WAITFORSTART until it is true.
        /// </summary>
        private bool m_isGameStated = false;

        /// <summary>
        /// Lets Update leave WAITFORSTART, initialises the ready-booster GUI and allows the pause
        /// panel again.
        /// </summary>
        public void StartGame()
        {
            m_isGameStated = true;
            GUIReadyBoosterInfo.instance.Init();
            blockPause = false;

        }

        public void OpenHugTimeStartPanel()
        {
            if (!m_hugTimeStartPanel.activeSelf)
            {
                m_hugTimeStartPanel.SetActive(true);
            }
        }

        /// <summary>
        /// Continue count kept across game-over popups; the stage log sends it as retry.
        /// </summary>
        private int m_continueNumber = 0;

        public void OpenGameOverPanel()
        {
            // The popup receives the current count and returns the new one.
            m_continueNumber = GUIGameOver.instance.ShowGameOverPopup(m_continueNumber);
        }

        public int MixSpecialBlockNumber;

        /// <summary>
        /// Chooses where to go after a clear and leaves through ExitGame whenever stage data is
        /// set. An open next stage becomes nextGameStageData; a locked one clears it and records
        /// the port of its first port-open condition in nextPortData.
        /// </summary>
        public void NextStage()
        {
            if (gameStageData == null)
                return;

            if (XCSingleton<UserDataManager>.instance.IsStageOpen(gameStageData.NextStage))
            {
                nextGameStageData = gameStageData.NextStage;
            }
            else if (gameStageData.NextStage != null)
            {
                nextGameStageData = null;

                var conditions = gameStageData.NextStage.OpenConditions;
                for (int i = 0; i < conditions.Length; i++)
                {
                    if (conditions[i] == null)
                        continue;

                    if (conditions[i].Type == GameStageData.OpenCondition.TYPE.SOC_PORT_OPEN)
                    {
                        nextPortData = DataManager.instance.Port.GetPortData(conditions[i].Param);
                        break;
                    }
                }
            }
            ExitGame();
        }

        /// <summary>
        /// Queues the same stage again and leaves to the lobby scene.
        /// </summary>
        public void Retry()
        {
            nextGameStageData = gameStageData;
            ExitGame();
        }

        /// <summary>
        /// Adds turns, clears the game-end flag, tells observers and goes straight back to
        /// INPUTABLE. The flag is cleared before ChangeGamePhase because OnInputable returns early
        /// while the game has ended. Two seconds later the clear effect GUI is shown.
        /// </summary>
        public void Continue(int addTurn, int boosterID)
        {
            m_gameCondition.AddBoosterTurn(addTurn);
            XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.START);
            m_isGameEnd = false;
            XCSingleton<ObserverManager>.instance.OnContinueGame(addTurn);
            ChangeGamePhase(GAME_PHASE.INPUTABLE);

            StartCoroutine(OnContinue());
        }

        public enum PLAY_AD_PHASE
        {
            NONE,
            NEXT_STAGE,
            RETRY,
            EXIT_GAME,
        }

        IEnumerator OnContinue()
        {
            yield return new WaitForSeconds(2f);
            XCSingleton<GameGUIManager>.instance.ShowGUIGameClearEffect();
        }

        /// <summary>
        /// Loads the lobby scene through the loading GUI; NextStage and Retry both end here.
        /// </summary>
        public void ExitGame()
        {
            GUILoadingCtrl.LoadLevel("LobbyScene");
        }

        /// <summary>
        /// Builds the fail record inside the session-refresh callback and then sends it, or passes
        /// it to the server sync error path when the refresh failed.
        /// </summary>
        public void SendStageFailPacket(int reason)
        {
            // Everything in the callback runs once the session check returns; SendStageLog below
            // is called straight away and does not wait for it.
            XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
            {
                c2s.StageFail packet = new c2s.StageFail();

                packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;

                c2s.StageFail.StageFailInfo failInfo = new c2s.StageFail.StageFailInfo();
                failInfo.fail_time = XCSingleton<TimeManager>.instance.CurUnixTime;
                failInfo.reason = reason;
                failInfo.stage_id = gameStageData.ID;
                failInfo.turn = this.gameCondition.CurrentTurn;
                for (int i = 0; i < UsedBooster.Count; i++)
                {
                    failInfo.used_booster.Add(UsedBooster[i]);
                }
                packet.infos.Add(failInfo);

                // The record goes to UserDataManager before the success branch, so it is stored
                // whether or not the refresh worked.
                XCSingleton<UserDataManager>.instance.OnStageFail(failInfo);

                if (success == true)
                {
                    XCSingleton<NetworkManager>.instance.SendPacket(packet);
                }
                else
                {
                    XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
                }
                return;
            });

            SendStageLog(false, 0);
        }

        /// <summary>
        /// Sends a play summary once the session check returns, whatever its success value. Names
        /// are each followed by ';', so in-game boosters A and B give "A;B;", and boosters with no
        /// data or null ready entries are skipped.
        /// </summary>
        public void SendStageLog(bool cleared, int starNumber)
        {
            XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
            {
            c2s.StageLog packet = new c2s.StageLog();

            packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;

            packet.in_game_booster = string.Empty;
            for (int i = 0; i < UsedBooster.Count; i++)
            {
                var boosterData = DataManager.instance.Booster.GetBoosterData(UsedBooster[i]);
                if (boosterData == null)
                    continue;

                packet.in_game_booster += boosterData.InternalName + ";";
            }

            packet.ready_booster = string.Empty;
            for (int i = 0; i < readyBoosters.Length; i++)
            {
                if (readyBoosters[i] == null)
                    continue;

                packet.ready_booster += readyBoosters[i].InternalName + ";";
            }

            packet.is_cleared = cleared;
            packet.retry = m_continueNumber;
            packet.score = m_score;
            packet.stage_internal_name = gameStageData.InternalName;
            packet.star_number = starNumber;
            packet.used_card = XCSingleton<UserDataManager>.instance.UserData.EquippedCard;
            packet.used_turn = this.gameCondition.CurrentTurn;

            XCSingleton<NetworkManager>.instance.SendPacket(packet);
            });
            }

        /// <summary>
        /// Plain x and y pair compared field by field by IsEquals.
        /// </summary>
        public struct PathInfo
        {
            public int x;
            public int y;

            public PathInfo(int xPos, int yPos)
            {
                x = xPos;
                y = yPos;
            }

            public bool IsEquals(GameManager.PathInfo pathInfo)
            {
                if (pathInfo.x == x && pathInfo.y == y)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Pairs a hidden-block layout with a count; instances are stored in m_respawnHiddenBlocks.
        /// </summary>
        public class RespawnHiddenBlock
        {
            public HiddenBlockInfo hiddenBlockInfo;
            public int currentBlockNumber;

            public RespawnHiddenBlock(HiddenBlockInfo info, int num)
            {
                hiddenBlockInfo = info;
                currentBlockNumber = num;
            }
        }
        /// <summary>
        /// Damage, target cell and direction of one bomb hit.
        /// </summary>
        public struct BombingInfo
        {
            public int Damage;
            public CellIndex2 Index;
            public QUAD_8DIRECTION Direction;

            public BombingInfo(int damage, CellIndex2 index, QUAD_8DIRECTION direction)
            {
                Damage = damage;
                Index = index;
                Direction = direction;
            }
        }

        /// <summary>
        /// Friends already shown this game, so each appears once.
        /// </summary>
        private System.Collections.Generic.List<FriendInfo> m_passedFriendInfo = new System.Collections.Generic.List<FriendInfo>();
        /// <summary>
        /// Special blocks decided by OnDeleteDecision and waiting for their cell's block to finish
        /// deleting; OnDeleteBlock clears any left over when all animation ends.
        /// </summary>
        private System.Collections.Generic.List<NewSpecialBlockInfo> m_newSpecialBlockInfo = new System.Collections.Generic.List<NewSpecialBlockInfo>();

        /// <summary>
        /// When non-empty, OnInputable opens this booster on the first input phase only.
        /// </summary>
        public string PreservedUseBoosterName = string.Empty;
        /// <summary>
        /// Destroys every child of the tile root and then the grid root.
        /// </summary>
        public void ClearGame()
        {
            {
                m_tileRoot = GameObject.FindGameObjectWithTag("TileRoot").transform;
                for (int i = 0; i < m_tileRoot.childCount; i++)
                {
                    // i-- after GetChild(i) cancels the loop's i++, so child 0 is destroyed every
                    // time; DestroyImmediate removes it at once and the next child moves into
                    // index 0.
                    DestroyImmediate(m_tileRoot.GetChild(i--).gameObject);
                }
            }

            // When m_gridRoot is unset or already destroyed (Unity compares a destroyed object
            // equal to null), the root is looked up by name.
            if (null == m_gridRoot)
            {
                DestroyImmediate(GameObject.Find("GridRoot"));
            }
            else
            {
                DestroyImmediate(m_gridRoot.gameObject);
            }
        }

        public bool IsFirstTurn { get { return m_isFirstTurn; } }

        /// <summary>
        /// Entry from Start, using the static stageName.
        /// </summary>
        private void InitGame()
        {
            InitGame(stageName);
        }

        /// <summary>
        /// Loads stage data by name when the name is non-empty; otherwise the null path builds a
        /// random board.
        /// </summary>
        private void InitGame(string stageName)
        {
            StageData stageData = null;
            if (!string.IsNullOrEmpty(stageName))
            {
                stageData = XCSingleton<ResourceManager>.instance.GetStageData(stageName);
            }
            InitGame(stageData);
        }

        /// <summary>
        /// Builds a stage in a fixed order: cell info, resources, input and game condition, the
        /// grid root, the five block layers, random blocks for empty middle cells, one grid tile
        /// per cell, ready boosters, and a shuffle if needed. Friends, boss, equipped card, music,
        /// GUI and observers follow. MaxWidth and MaxHeight are set from the stage before any array
        /// is made, since every index depends on them.
        /// </summary>
        public void InitGame(StageData stageData)
        {
            m_currentStageData = stageData;
            if (m_currentStageData != null)
            {
                // Each cell info is initialised before anything reads it.
                for (int i = 0; i < m_currentStageData.MaxWidthIdx * m_currentStageData.MaxHeightIdx; i++)
                {
                    CellIndex2 cellIndex = new CellIndex2(i, m_currentStageData.MaxWidthIdx, m_currentStageData.MaxHeightIdx);
                    CellInfo cellInfo = m_currentStageData.GetCellInfo(cellIndex.x, cellIndex.y);
                    if (cellInfo != null)
                    {
                        cellInfo.Init();
                    }
                }

                // An empty respawn type list is filled with every BLOCK_TYPE below BLOCK_TYPE_MAX.
                if (m_currentStageData.RespawnBlockTypes.Count == 0)
                {
                    for (int i = 0; i < (int)BLOCK_TYPE.BLOCK_TYPE_MAX; i++)
                    {
                        m_currentStageData.RespawnBlockTypes.Add((BLOCK_TYPE)i);
                    }
                }
            }

            // ResourceManager is initialised with the stage before any block data is fetched from
            // it.
            XCSingleton<ResourceManager>.instance.Init(stageData);

            // A fresh group-drag input and game condition are made for every stage.
            m_inputDelegate = new TakeGroupBlockInput();
            m_inputDelegate.Init(this);
            m_gameCondition = new GameCondition();
            m_gameCondition.Init(stageData);

            m_tileRoot = GameObject.FindGameObjectWithTag("TileRoot").transform;

            // Any previous grid root is destroyed before a new one is placed at the tile root's
            // position, rotation and scale.
            if (m_gridRoot)
            {
                DestroyImmediate(m_gridRoot.gameObject);
            }
            m_gridRoot = new GameObject("GridRoot").transform;
            m_gridRoot.transform.parent = this.m_tileRoot;
            m_gridRoot.transform.position = m_tileRoot.position;
            m_gridRoot.transform.rotation = m_tileRoot.rotation;
            m_gridRoot.transform.localScale = m_tileRoot.localScale;

            // Rebuilt so it refers to this stage's arrays.
            m_block_all.Clear();

            // Without stage data the arrays already in the fields are used and every cell of the
            // MaxWidth * MaxHeight board gets a random default block.
            if (stageData == null)
            {
                m_block_all.Add(m_block_deep_bottom);
                m_block_all.Add(m_block_bottom);
                m_block_all.Add(m_block_middle);
                m_block_all.Add(m_block_upper);
                m_block_all.Add(m_block_upper_upper);

                for (int i = 0; i < MaxWidth * MaxHeight; i++)
                {
                    CellIndex2 blockXY = GetBlockXY(i);
                    CreateRandomDefaultBlock(blockXY);
                }
            }
            else
            {
                // The camera and board size are set before allocating seven arrays of MaxWidth *
                // MaxHeight cells, 81 for 9x9.
                m_gameCamera.orthographicSize = stageData.CameraSize;

                MaxWidth = stageData.MaxWidthIdx;
                MaxHeight = stageData.MaxHeightIdx;

                m_block_deep_bottom = new BlockController[MaxWidth * MaxHeight];
                m_block_bottom = new BlockController[MaxWidth * MaxHeight];
                m_block_middle = new BlockController[MaxWidth * MaxHeight];
                m_block_upper = new BlockController[MaxWidth * MaxHeight];
                m_block_upper_upper = new BlockController[MaxWidth * MaxHeight];
                m_grid = new GridController[MaxWidth * MaxHeight];
                m_block_middle_preview = new BlockController[MaxWidth * MaxHeight];

                m_block_all.Add(m_block_deep_bottom);
                m_block_all.Add(m_block_bottom);
                m_block_all.Add(m_block_middle);
                m_block_all.Add(m_block_upper);
                m_block_all.Add(m_block_upper_upper);

                // Blocks are created layer by layer from BLOCK_LAYER 0 upward; a missing block
                // data name is logged and skipped.
                for (int i = 0; i < (int)BLOCK_LAYER.MAX; i++)
                {
                    System.Collections.Generic.List<BlockDataInfo> blockDataInfos = stageData.GetBlockDataInfosByLayer((BLOCK_LAYER)i);
                    for (int j = 0; j < blockDataInfos.Count; j++)
                    {
                        BlockData blockData = XCSingleton<ResourceManager>.instance.GetBlockData(blockDataInfos[j].BlockDataName);
                        if (blockData == null)
                        {
                            Debug.LogError("BlockData is missing : " + blockDataInfos[j].BlockDataName);
                        }
                        else
                        {
                            CreateBlock(blockData, new CellIndex2(blockDataInfos[j].X, blockDataInfos[j].Y), blockDataInfos[j]);
                        }
                    }
                }
            }

            // Every middle cell still empty gets a random default block, so the board starts full.
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    CreateRandomDefaultBlock(new CellIndex2(i, MaxWidth, MaxHeight));
                }
            }

            // One grid tile per cell, one unit deeper in z than the DEEP_BOTTOM block position.
            for (int i = 0; i < MaxWidth * MaxHeight; i++)
            {
                CellIndex2 blockXY = GetBlockXY(i);
                GameObject gridObj = XCSingleton<ResourceManager>.instance.GetHexGrid();
                gridObj.transform.parent = m_gridRoot;
                gridObj.transform.position = GetBlockPosition(blockXY.x, blockXY.y, BLOCK_LAYER.DEEP_BOTTOM) +
                    new Vector3(0f, 0f, 1f);
                m_grid[i] = gridObj.GetComponent<GridController>();
                // With stage data, the tile gets that cell's direction info, so CellDirectionInfos
                // needs one entry per cell; without stage data it gets null.
                m_grid[i].Init(i, m_currentStageData == null ? null : m_currentStageData.CellDirectionInfos[i]);
            }

            for (int i = 0; i < readyBoosters.Length; i++)
            {
                BoosterData boosterData = readyBoosters[i];
                BoosterDelegate.CreateBoosterDelegate(boosterData, null, 0);
            }

            RefreshAllBlockMiddlePreview();            
            
            // The fever maximum scales with board height: 15 * 9 = 135 on a 9-high board.
            m_feverGaugeMax = 15 * MaxHeight;


            // A board that starts with a match, or with no possible move, is reshuffled with the
            // will-match check on.
            if (IsExistsMatchedBlock() || IsExistWillMatchedBlock() == false)
            {
                Debug.Log("Init Game : RearrangeAllNormalBlocks");
                RearrangeAllNormalBlocks(0, true);
            }

            if (XCSingleton<UserDataManager>.instance.Friend != null)
            {
                FriendList = XCSingleton<UserDataManager>.instance.Friend.GetFriendsStageData(gameStageData);
            }

            // A boss is spawned only when the stage's table row names one; it sits at zero local
            // position under the background's boss pivot.
            var row = Google2u.ClientStageData.Instance.GetRow(gameStageData.InternalName);
            if (row != null && string.IsNullOrEmpty(row._BossID) == false)
            {
                var bossRow = Google2u.ClientBossData.Instance.GetRow(row._BossID);

                GameObject boss = XCSingleton<XCObjectPool>.instance.CreateObject(bossRow._BossPrefabName, "BossPrefab/");
                m_bossController = boss.GetComponent<BossBase>();
                m_bossController.Init(row._BossID);
                m_bossController.SelfTransform.parent = XCSingleton<GameGUIManager>.instance.backgroundController.bossPivot;
                m_bossController.SelfTransform.localPosition = Vector3.zero;
                XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.BOSS_STAGE_IDLE);
            }

            // The equipped card's character prefab is created under the card root only when its
            // character data is found.
            var cardData = DataManager.instance.Character.GetCharacterData(XCSingleton<UserDataManager>.instance.UserData.EquippedCard);
            if (cardData != null)
            {
                var cardRow = Google2u.ClientCharacterData.Instance.GetRow(cardData.InternalName);

                GameObject chObj = XCSingleton<XCObjectPool>.instance.CreateNGUIObject(cardRow._CharacterPrefabName, XCSingleton<GameGUIManager>.instance.m_cardRespawnRoot.gameObject, "Card_Game/");
                m_characterController = chObj.GetComponent<CharacterBase>();
                m_characterController.Init(cardData.InternalName);
            }

            if (isBossStage)
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip("bgm_ingame_boss", string.Empty, true);
            }
            else
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip("bgm_ingame_normal", string.Empty, true);
            }

            XCSingleton<GameGUIManager>.instance.Init();
            XCSingleton<GameGUIManager>.instance.OpenGameQuestPanel(gameStageData);
            XCSingleton<ObserverManager>.instance.InitGame();
            XCSingleton<GameGUIManager>.instance.UpdateGameOverNumberText();
        }

        /// <summary>
        /// Row-major index: (3,2) on a 9-wide board is 2 * 9 + 3 = 21.
        /// </summary>
        public int GetBlockIndex(CellIndex2 idx)
        {
            return GetBlockIndex(idx.x, idx.y);
        }

        public int GetBlockIndex(int x, int y)
        {
            return y * MaxWidth + x;
        }

        /// <summary>
        /// Inverse of GetBlockIndex: 21 on a 9-wide board gives y = 2, x = 3.
        /// </summary>
        public CellIndex2 GetBlockXY(int idx)
        {
            return new CellIndex2
            {
                y = idx / MaxWidth,
                x = idx % MaxWidth
            };
        }

        /// <summary>
        /// Layers with a higher enum value than MIDDLE get smaller z, lower ones larger, in steps
        /// of layerMargin; with the defaults, the layer one above MIDDLE gets 0 + (-1) * 1 = -1.
        /// </summary>
        public float GetBlockZOrder(BLOCK_LAYER blockLayer)
        {
            return BlockLayerOrder + ((int)BLOCK_LAYER.MIDDLE - (int)blockLayer) * layerMargin;
        }

        public Vector3 GetBlockPosition(int x, int y, BLOCK_LAYER blockLayer = BLOCK_LAYER.MIDDLE)
        {
            return GetBlockPosition(x, y, CellMargin, blockLayer);
        }

        /// <summary>
        /// Centres the board on the tile root. On a 9-wide board with margin 0.66, column 0 gives
        /// -2.97 + 0 + 0.33 = -2.64 and column 8 gives 2.64; y works the same way.
        /// </summary>
        public Vector3 GetBlockPosition(int x, int y, Vector2 cellMargin, BLOCK_LAYER blockLayer = BLOCK_LAYER.MIDDLE)
        {
            Vector3 ret = new Vector3();

            ret.x = -(MaxWidth / 2f * cellMargin.x) + cellMargin.x * x + cellMargin.x / 2f;

            float gridHalfHeight = cellMargin.y / 2f;
            // On hexagon boards even columns drop the half-cell y offset, so odd columns sit half
            // a cell higher.
            if (IsHexagon && x % 2 == 0)
            {
                gridHalfHeight = 0f;
            }

            ret.y = -(MaxHeight / 2f * cellMargin.y) + cellMargin.y * y + gridHalfHeight;

            ret.z = GetBlockZOrder(blockLayer);
            ret += m_tileRoot.position;
            return ret;
        }

        /// <summary>
        /// Cell count of the current board, 81 for 9x9.
        /// </summary>
        public static int MaxBlockNumber
        {
            get
            {
                return MaxWidth * MaxHeight;
            }
        }
        private float m_cellDistance = 0f;
        /// <summary>
        /// Length of CellMargin, computed on first read and cached while nonzero; with 0.66 by 0.66
        /// it is about 0.933.
        /// </summary>
        public float CellDistance
        {
            get
            {
                if (m_cellDistance == 0f)
                {
                    m_cellDistance = CellMargin.magnitude;
                }
                return m_cellDistance;
            }
        }

        /// <summary>
        /// Six hexagon neighbours for an even column; an even column sits half a cell lower, so its
        /// side neighbours are at y and y - 1.
        /// </summary>
        private CellIndex2[] m_nearByCellEven = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(0, -1),
            new CellIndex2(1, 0),
            new CellIndex2(1, -1),
            new CellIndex2(-1, 0),
            new CellIndex2(-1, -1)
        };

        /// <summary>
        /// Six hexagon neighbours for an odd column, which sits half a cell higher, so its side
        /// neighbours are at y + 1 and y.
        /// </summary>
        private CellIndex2[] m_nearByCellOdd = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(0, -1),
            new CellIndex2(1, 1),
            new CellIndex2(1, 0),
            new CellIndex2(-1, 1),
            new CellIndex2(-1, 0)
        };

        /// <summary>
        /// Four square neighbours in the order up, down, left, right. DamageToBlock stores a
        /// neighbour's index as a QUAD_DIRECTION and reads it back from this table.
        /// </summary>
        private CellIndex2[] m_nearByCell = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(0, -1),
            new CellIndex2(-1, 0),
            new CellIndex2(1, 0)
        };

        /// <summary>
        /// Neighbour offsets for a cell: hexagon boards pick by column parity, square boards use
        /// the four-entry table. The shared field array itself is returned.
        /// </summary>
        public CellIndex2[] GetNearCellArray(CellIndex2 centerIndex)
        {
            if (IsHexagon)
            {
                if (centerIndex.x % 2 == 0)
                {
                    return m_nearByCellEven;
                }
                else
                {
                    return m_nearByCellOdd;
                }
            }
            else
            {
                return m_nearByCell;
            }
        }


        /// <summary>
        /// Uses cell (0,0), so on hexagon boards this always gives the even-column table.
        /// </summary>
        public CellIndex2[] GetNearCellArray()
        {
            return GetNearCellArray(new CellIndex2(0, 0));
        }

        /// <summary>
        /// Forwards with isCheckConnected false.
        /// </summary>
        private int CheckBlockMatched(
            int x,
            int y,
            BLOCK_TYPE type,
            System.Collections.Generic.List<CellIndex2> matchedList = null,
            BlockController[] blockControllers = null,
            string findBlockName = "")
        {
            return CheckBlockMatched(x, y, type, false, matchedList, blockControllers, findBlockName);
        }

        /// <summary>
        /// Recursive flood fill that returns the summed StackCount of connected normal blocks of
        /// the given type, or with the given data name, starting at (x, y). Each visited block is
        /// marked through CheckBlockToRemove and later visits return 0, so callers must clear the
        /// marks afterwards or the next search finds nothing. A given blockControllers array is
        /// searched instead of the live middle layer.
        /// </summary>
        private int CheckBlockMatched(
            int x,
            int y,
            BLOCK_TYPE type,
            bool isCheckConnected = false,
            System.Collections.Generic.List<CellIndex2> matchedList = null,
            BlockController[] blockControllers = null,
            string findBlockName = "")
        {
            // Colourless or out-of-range types never match unless a data name is being searched.
            if ((int)type >= MaxBlockType || type == BLOCK_TYPE.BLOCK_NO_COLOR)
            {
                if (string.IsNullOrEmpty(findBlockName))
                    return 0;
            }

            BlockController blockController = null;
            if (blockControllers == null)
            {
                blockController = GetBlockByXY(x, y);
            }
            else
            {
                CellIndex2 cellIndex = new CellIndex2(x, y);
                if (IsValidTileXY(cellIndex))
                {
                    blockController = blockControllers[cellIndex.Index];
                }
            }

            // Missing, non-normal, already marked and rotten blocks, and blank cells, end the
            // branch with 0.
            if (blockController == null)
            {
                return 0;
            }
            if (blockController.IsNormalBlock == false)
            {
                return 0;
            }
            if (blockController.IsCheckedBlock())
            {
                return 0;
            }
            if (blockController.IsRotten)
            {
                return 0;
            }

            if (IsBlankTileXY(new CellIndex2(x, y)))
                return 0;

            // With isCheckConnected, a block that is not connectable ends the branch with 0.
            bool checkConnect = true;
            if (isCheckConnected)
            {
                checkConnect = blockController.IsConnectable;
            }

            if (blockController.BlockType == type || (!string.IsNullOrEmpty(findBlockName) && blockController.GetBlockData().BlockDataName.Equals(findBlockName)))
            {
                if (checkConnect)
                {
                    if (matchedList != null)
                    {
                        matchedList.Add(new CellIndex2(x, y));
                    }

                    blockController.CheckBlockToRemove();

                    // StackCount, not 1, is added, so stacked blocks reach MatchBlockNumber
                    // sooner: one block with StackCount 2 beside two plain ones gives 4.
                    int count = blockController.StackCount;

                    CellIndex2[] nearByCell = null;
                    if (IsHexagon)
                    {
                        if (x % 2 == 0)
                        {
                            nearByCell = m_nearByCellEven;
                        }
                        else
                        {
                            nearByCell = m_nearByCellOdd;
                        }
                    }
                    else
                    {
                        nearByCell = m_nearByCell;
                    }

                    // Off-board neighbours return 0 through the bounds checks in the lookups
                    // above.
                    for (int i = 0; i < nearByCell.Length; i++)
                    {
                        count += CheckBlockMatched(x + nearByCell[i].x, y + nearByCell[i].y, type, isCheckConnected, matchedList, blockControllers, findBlockName);
                    }
                    return count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Marks the centre block and sums the groups of the given type around its four square
        /// neighbours, then clears the middle layer's marks. The centre adds nothing, so true needs
        /// 4 from the neighbours' groups.
        /// </summary>
        public bool IsBlockTypeMatched(int x, int y, BLOCK_TYPE type)
        {
            BlockController blockController = GetBlockByXY(x, y);
            blockController.CheckBlockToRemove();

            int count = 0;
            for (int i = 0; i < m_nearByCell.Length; i++)
            {
                count += CheckBlockMatched(x + m_nearByCell[i].x, y + m_nearByCell[i].y, type, null, null);
            }

            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    continue;
                }

                m_block_middle[i].ClearCheckedToRemoveFlag();
            }

            if (count >= 4)
            {
                return true;
            }
            return false;
        }

        public BlockController GetBlockInPreviewByXY(int x, int y)
        {
            return GetBlockByXY(x, y, m_block_middle_preview);
        }

        /// <summary>
        /// Gives null off the board or when the index is past the array's length.
        /// </summary>
        public BlockController GetBlockByXY(int x, int y, BlockController[] blockControllers)
        {
            if (x < 0 || x >= MaxWidth)
            {
                return null;
            }
            if (y < 0 || y >= MaxHeight)
            {
                return null;
            }

            int index = GetIndexByPos(x, y);
            if (blockControllers.Length > index)
            {
                return blockControllers[index];
            }
            return null;
        }

        /// <summary>
        /// Middle layer by default.
        /// </summary>
        public BlockController GetBlockByXY(int x, int y, BLOCK_LAYER blockLayer = BLOCK_LAYER.MIDDLE)
        {
            return GetBlockByXY(x, y, GetBlockControllerArray(blockLayer));
        }

        private System.Collections.Generic.List<BlockController> m_selectedBlock =
            new System.Collections.Generic.List<BlockController>();

        public void AddSelectedBlock(BlockController blockController)
        {
            m_selectedBlock.Add(blockController);
        }

        public bool IsSelectedBlock(BlockController blockController)
        {
            return m_selectedBlock.Contains(blockController);
        }

        /// <summary>
        /// Returns the neighbouring special block with the highest GetSpecialBlockOrder value, or
        /// null when no neighbour is special.
        /// </summary>
        public BlockController GetNearMixedBlock(BlockController touchableBlock)
        {
            System.Collections.Generic.List<BlockController> fusionBombList = new System.Collections.Generic.List<BlockController>();
            CellIndex2[] nearByArray = XCSingleton<GameManager>.instance.GetNearCellArray(touchableBlock.CellIndex);
            for (int i = 0; i < nearByArray.Length; i++)
            {
                CellIndex2 idx = touchableBlock.CellIndex + nearByArray[i];
                BlockController nearBlockController = XCSingleton<GameManager>.instance.GetBlockByXY(idx.x, idx.y);
                if (nearBlockController == null)
                    continue;

                if (nearBlockController.IsSpecial)
                {
                    fusionBombList.Add(nearBlockController);
                }
            }

            BlockController maxController = null;
            int maxOrder = 0;
            for (int i = 0; i < fusionBombList.Count; i++)
            {
                int order = GetSpecialBlockOrder(fusionBombList[i].GetBlockData().SpecialBlockType);
                // maxOrder starts at 0 and the test is >=, so an order-0 special is still returned
                // when it is the only one, and on ties the last neighbour checked wins.
                if (order >= maxOrder)
                {
                    maxOrder = order;
                    maxController = fusionBombList[i];
                }
            }
            return maxController;
        }

        /// <summary>
        /// Ranks special blocks from guided missile (1) to rainbow (6); row and column bombs share
        /// 2 and any other type gives 0.
        /// </summary>
        private int GetSpecialBlockOrder(SPECIAL_BLOCK_TYPE type)
        {
            switch (type)
            {
                case SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE:
                    return 1;
                case SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB:
                    return 2;
                case SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB:
                    return 2;
                case SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB:
                    return 3;
                case SPECIAL_BLOCK_TYPE.BLOCK_BOMB:
                    return 4;
                case SPECIAL_BLOCK_TYPE.BLOCK_COLORING:
                    return 5;
                case SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW:
                    return 6;
            }
            return 0;
        }

        /// <summary>
        /// Exchanges the cell indices of the two middle blocks through SetBlockIndex; both cells
        /// must hold a block.
        /// </summary>
        public void SwapBlock(CellIndex2 fromIdx, CellIndex2 toIdx)
        {
            BlockController fromBlockController = GetBlockByXY(fromIdx.x, fromIdx.y);
            BlockController toBlockController = GetBlockByXY(toIdx.x, toIdx.y);
            fromBlockController.SetBlockIndex(toIdx.x, toIdx.y);
            toBlockController.SetBlockIndex(fromIdx.x, fromIdx.y);
        }

        /// <summary>
        /// Same row-major formula as GetBlockIndex.
        /// </summary>
        public int GetIndexByPos(int x, int y)
        {
            return y * MaxWidth + x;
        }
    }
}
