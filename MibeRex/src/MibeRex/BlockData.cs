/*
 * Holds the editor-set description of one block kind and answers lookups that depend on a block's
 * current HP or animation state. GetByHP clamps HP into a list, so the first entry serves HP 1 and
 * below and the last serves any HP past the end of the list. GetBlockAnimationSprite fills its
 * frame cache through ClientDataManager on first use and picks a frame from normalized time.
 * MakeBlockFunctionList creates a new block's behaviour objects by reflection from class names and
 * initialises them with their owner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MibeRex
{
	/// <summary>
	/// Asset describing one kind of block: its type, look, sounds, HP and score, the rules for
	/// breaking it and the behaviours (BlockFunctionNames) every block of this kind runs.
	/// Sprite and model lists are indexed by HP - 1, the last entry serving higher HP.
	/// </summary>
	public class BlockData : ScriptableObject
	{
		public enum SpriteType
		{
			NORMAL,
		}

		public string BlockDataName = string.Empty;
		public BLOCK_LAYER BlockLayer = BLOCK_LAYER.MIDDLE;
		public BLOCK_TYPE BlockType = BLOCK_TYPE.BLOCK_NO_COLOR;
		public SPECIAL_BLOCK_TYPE SpecialBlockType = SPECIAL_BLOCK_TYPE.BLOCK_NORMAL;
		public BLOCK_TYPE BlockSubType = BLOCK_TYPE.BLOCK_NO_COLOR;
		public bool IsNormalBlock;
		public bool IsBlank;
		public bool IsRandomBlockType;
		public Color[] RandomBlockTypeColor = new Color[0];

		public int HP = 1;
		public int Score;
		public int CreateScore;
		public int FeverGaugeWhenDamaged;
		public Color ScoreColor = Color.white;

		public bool IsPickable;
		public bool IsMovable;
		public bool IsTouchActive;
		public bool IsUnbreakable;
		public bool IsRespawnable;
		public bool IsRollingMove;
		public bool IsSwitchBlock;
		public bool IsSwitchBomb;
		public bool IsBlockBomb;
		public bool IsGrabBlock;
		public bool IsMakingFormBlock;
		public bool IsDisableBlockConnection;
		public bool IsLimitPickup;
		public bool IsUnpickableWithSameBlock;
		public bool IsBreakableByBooster;
		public bool IsBossAttackable;
		public bool IsBlockDevourer;
		public bool IsDedicatedHiddenBlock;
		public bool IsHiddenBlockDisplayed;
		public bool IsRespawnMove;
		public bool IsRespawnNewBlock;
		public bool IsMultiBlockOccupy;
		public bool IsBlockModel2D;
		public bool CanDestroyUpperBlockWhenDestroyed;
		public bool IgnoreExitCheck;

		public BREAKING_CONDITION BreakingCondition = BREAKING_CONDITION.NORMAL;
		public BREAKING_CONDITION_SPECIAL BreakingConditionSpecial = BREAKING_CONDITION_SPECIAL.NORMAL;
		public QUAD_8DIRECTION BreakingConditionSpeicialDirection = QUAD_8DIRECTION.CENTER;
		public List<BLOCK_TYPE> NearOnlyColor = new List<BLOCK_TYPE>();

		public int MultiBlockWidth = 1;
		public int MultiBlockHeight = 1;
		public CellIndex2 MultiBlockBottomIndex;

		public int RespawnTurn;
		public int RespawnReserveTurn;
		public int RestoreHP;
		public int RestoreHPTurn;
		public int RandomMoveTurn;
		public int ChangeStartTurn;
		public int ChangeWaitTurn;
		public int InfectBlockNumberAtOnce;
		public int InfectBlockNumberToRestore;
		public int InfectBlockRestoreValue;
		public int AttackingBossPower;
		public int GameConditionValueWhenDestroyed;
		public string ChangedBlockName = string.Empty;
		public string OtherBlockDataName = string.Empty;
		public string From_MiddleBlockDataName = string.Empty;
		public string To_OtherBlockDataName = string.Empty;
		public string GameConditionTagWhenDestroyed = string.Empty;
		public List<string> ExitBlockName = new List<string>();
		public List<BLOCK_TYPE> ChangeNormalBlockPool = new List<BLOCK_TYPE>();
		public List<DedicatedHiddenBlockInfo> DedicatedHiddenBlock = new List<DedicatedHiddenBlockInfo>();
		public List<RespawnNewBlockInfo> RespawnNewBlockInfos = new List<RespawnNewBlockInfo>();

		public RANGE_EFFECT_TYPE RangeEffectType = RANGE_EFFECT_TYPE.NO_RANGE_EFFECT;
		public RANGE_EFFECT_RANGE_TYPE RangeEffectRangeType = RANGE_EFFECT_RANGE_TYPE.LINEAR_DIRECTION;
		public RANGE_EFFECT_START_CONDITION RangeEffectStartCondition = RANGE_EFFECT_START_CONDITION.WAIT_TURN;
		public int RangeEffectIntParam;
		public int RangeEffectRandomSelectNumber;
		public int RangeEffectStartingDelay;
		public float RangeEffectStartingTimeDelay;
		public string RangeEffectStringParam = string.Empty;
		public List<RespawnConditionInfo> RangeEffectRespawnCondition = new List<RespawnConditionInfo>();

		// Class names (namespace MibeRex) of the BlockFunctionDelegate behaviours of this block.
		public List<string> BlockFunctionNames = new List<string>();

		public List<Sprite> Sprites = new List<Sprite>();
		public List<GameObject> BlockModel2Ds = new List<GameObject>();
		public List<GameObject> RottenBlockModel2Ds = new List<GameObject>();
		public List<GameObject> DamageEffectPrefs = new List<GameObject>();
		public Sprite BlockRespawnWaitSprite;
		public GameObject CreateBlockEffectPrefab;
		public GameObject SpecialBlockExplosionEffectPrefab;
		public GameObject SubSpecialBlockExplosionEffectPrefab;
		public GameObject GetBlockEffectPrefab;
		public GameObject BlockModel3D;
		public Color ConnectLineColor = Color.white;

		public string BlockCreatingSoundName = string.Empty;
		public string BlockExplosionSoundName = string.Empty;
		public string BlockGetSoundName = string.Empty;
		public string BlockHitSoundName = string.Empty;
		public string BlockMovingSoundName = string.Empty;

		/// <summary>
		/// Frame cache keyed by the string ClientDataManager builds from block name, state hash and
		/// HP.
		/// </summary>
		Dictionary<string, SpriteAnimationInfo> m_animationSprites;

		/// <summary>
		/// A null or empty list gives null. Example: with three sprites, hp 5 gives index Clamp(4,
		/// 0, 2) = 2, the last sprite; hp 0 gives Clamp(-1, 0, 2) = 0.
		/// </summary>
		static T GetByHP<T>(List<T> list, int hp) where T : class
		{
			if (list == null || list.Count == 0)
				return null;
			return list[Mathf.Clamp(hp - 1, 0, list.Count - 1)];
		}

		public Sprite GetSprite(int hp)
		{
			return GetByHP(Sprites, hp);
		}

		public Sprite GetSprite(SpriteType type)
		{
			return GetSprite(HP);
		}

		public GameObject GetBlockModel2D(int hp, bool isRotten = false)
		{
			// An empty rotten list falls back to the normal models, so rotten blocks without their
			// own art keep their usual look.
			if (isRotten && RottenBlockModel2Ds != null && RottenBlockModel2Ds.Count > 0)
				return GetByHP(RottenBlockModel2Ds, hp);
			return GetByHP(BlockModel2Ds, hp);
		}

		public GameObject GetDamageEffectPref(int hp)
		{
			return GetByHP(DamageEffectPrefs, hp);
		}

		/// <summary>
		/// The frame of the block's animation (by Animator state hash and HP) at the given
		/// normalized time, clamped to the last frame; null when the block has no such animation.
		/// </summary>
		public Sprite GetBlockAnimationSprite(string blockName, int stateShortNameHash, int hp, float normalizedTime)
		{
			ClientDataManager clientData = XCSingleton<ClientDataManager>.instance;
			// The cache is filled only here, from the blockName of the first call; later calls
			// with another name still read this same dictionary.
			if (m_animationSprites == null)
			{
				m_animationSprites = new Dictionary<string, SpriteAnimationInfo>();
				clientData.InitBlockAnimations(blockName, m_animationSprites);
			}
			SpriteAnimationInfo info;
			// A missing key, or a state with no frames, returns null instead of throwing.
			if (!m_animationSprites.TryGetValue(clientData.GetBlockAnimationHash(blockName, stateShortNameHash, hp), out info) || info.sprites.Count == 0)
				return null;
			// Example: with 8 frames, normalizedTime 0.5 gives floor(4) = 4, and 1.0 gives 8,
			// clamped to 7; a negative time is raised to 0 by the Max below. Times past 1 stay on
			// the last frame, so the animation does not wrap around.
			int index = Mathf.Min(Mathf.FloorToInt(info.sprites.Count * normalizedTime), info.sprites.Count - 1);
			return info.sprites[Mathf.Max(index, 0)];
		}

		/// <summary>
		/// Adds this block's behaviours for a new block: the special block's own action, then one
		/// instance of each class named in BlockFunctionNames, each initialised with the owner.
		/// </summary>
		public void MakeBlockFunctionList(BlockController owner, List<BlockFunctionDelegate> list)
		{
			if (SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
				list.Add(SpecialBlockFunction.CreateSpecialBlockFunction(SpecialBlockType));
			for (int i = 0; i < BlockFunctionNames.Count; ++i)
			{
				// A name is looked up first inside the BlockFunctionDelegate namespace, then as
				// written, so fully qualified names also work. Type.GetType with a name that has
				// no assembly searches only the calling assembly and mscorlib.
				Type type = Type.GetType(typeof(BlockFunctionDelegate).Namespace + "." + BlockFunctionNames[i]);
				if (type == null)
					type = Type.GetType(BlockFunctionNames[i]);
				// An unresolved name, or a type that is not a BlockFunctionDelegate, still adds a
				// null, so entries stay in BlockFunctionNames order. Activator.CreateInstance
				// needs a public parameterless constructor and throws without one.
				list.Add(type == null ? null : Activator.CreateInstance(type) as BlockFunctionDelegate);
			}
			// Runs after all entries are added and initialises every non-null entry in the list,
			// including any the list held before this call.
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i] != null)
					list[i].Init(owner);
			}
		}
	}
}
