using UnityEngine;
using System;
using System.Collections.Generic;

namespace MibeRex
{
	public enum SPECIAL_STATUS_TYPE
	{
		BLOCKING_NORMAL_ATTACK,	// 일반 공격을 반사시킴
		BLOCKING_SPECIAL_ATTACK,	// 특수 공격을 반사시킴
		UNPICKABLE,				// 잡을 수 없음
		UNMOVABLE,				// 이동할 수 없음
	}

	public enum INPUT_STATUS
	{
		NONE,					// 아무 입력 없음, 또는 입력을 시작하지 않음
		INPUT_START,			// 입력 시도가 시작 됨
		INPUT_PLAYING,			// 입력 중
		INPUT_END,				// 입력 끝
	}

	public enum BLOCK_TYPE
	{
		/// <summary>
		/// Colors run from 0 to 6, so BLOCK_TYPE_MAX is 7, the color count. A default BLOCK_TYPE is
		/// BLOCK_1, not BLOCK_NO_COLOR.
		/// </summary>
		BLOCK_NO_COLOR = -1,
		BLOCK_1 = 0,
		BLOCK_2,
		BLOCK_3,
		BLOCK_4,
		BLOCK_5,
		BLOCK_6,
		BLOCK_7,
		BLOCK_TYPE_MAX,
	}

	public enum SPECIAL_BLOCK_TYPE
	{
		/// <summary>
		/// Specials run from 0 to 6 and SPECIAL_BLOCK_TYPE_MAX is 7. A default value is
		/// BLOCK_RAINBOW, not BLOCK_NORMAL.
		/// </summary>
		BLOCK_NORMAL = -1,
		BLOCK_RAINBOW = 0,
		BLOCK_BOMB,
		BLOCK_ROW_BOMB,
		BLOCK_COLUMN_BOMB,	// COLUMN_BULLET
		BLOCK_GUIDED_MISSILE,
		BLOCK_COLORING,		// PAINTING_BOMB
		BLOCK_CROSS_BOMB,
		SPECIAL_BLOCK_TYPE_MAX,
		COIN,				// dragged alone, passes even alone; after MAX, so it has no table entry
	}

	public enum BLOCK_FUNCTION_TYPE
	{
		NORMAL,
		SPECIAL,
		MIX_SPECIAL,
	}

	public enum DROP_DIRECTION
	{
		/// <summary>
		/// DOWN is 0, so a drop direction left at its default value is DOWN.
		/// </summary>
		DOWN,
		RIGHT,
		LEFT,
	}

	public enum RESPAWN_CONDITION
	{
		NORMAL_CONDITION,
		CURRENT_TURN_NUMBER,
		EXITED_BLOCK_NUMBER,
		DAMAGED_BLOCK_NUMBER,
		DESTROYED_BLOCK_NUMBER,
		CURRENT_BLOCK_NUMBER,
	}

	public enum ADD_FEVER_GAUGE_TYPE
	{
		MATCH_BLOCK,
		COMPLETE_COMBO,
		BLOCK_DAMAGED,
	}

	public enum FEVER_PHASE
	{
		FEVER_WAIT,
		FEVER_PLAYING,
	}

	public enum GAME_PHASE
	{
		WAITFORSTART,		// 게임 시작 전
		TURNSTART,			// 게임 턴 시작
		INPUTABLE,			// 사용자 조작 가능
		PROGRESSTURN,		// 턴(Turn) 진행이 실시 됨
		DELETEDECISION,		// 블록(Block) 삭제 여부 확인이 되는동안
		DELETEBLOCKS,		// 블록(Block) 삭제 및 결과 산출이 됨
		TURNEND,			// 게임 턴 종료
		WAITFOREND,			// 게임 종료 대기
		GAMEEND,			// 게임 종료
		NOT_AVAILABLE,		// 사용할 수 없는 상태
	}

	public enum QUAD_DIRECTION
	{
		/// <summary>
		/// UP, DOWN, LEFT and RIGHT are 0 to 3 here and in QUAD_8DIRECTION, but CENTER is 4 here
		/// and 8 there.
		/// </summary>
		UP,
		DOWN,
		LEFT,
		RIGHT,
		CENTER
	}

	public enum QUAD_8DIRECTION
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		UPPER_RIGHT,
		UPPER_LEFT,
		DOWN_RIGHT,
		DOWN_LEFT,
		CENTER
	}

	public enum HEXA_DIRECTION
	{
		/// <summary>
		/// Only UP and DOWN (0 and 1) line up with the quad enums. The side directions use
		/// different names and values.
		/// </summary>
		UP,
		DOWN,
		UPPER_RIGHT,
		LOWER_RIGHT,
		UPPER_LEFT,
		LOWER_LEFT
	}

	public enum BREAKING_CONDITION
	{
		NORMAL,
		NEAR_ONLY_DEFAULT,
		NEAR_BOMB_AVAILABLE,
		UPPER,
		NEAR_ONLY_COLOR,
		NEAR_ONLY_SAME_COLOR,
	}

	public enum BREAKING_CONDITION_SPECIAL
	{
		NORMAL,
		BOMB_ONLY,
		BOMB_DIRECTION_ONLY,
	}

	// 블록 생성시 겹치는 블록을 확인하기 위한 레이어
	public enum BLOCK_LAYER
	{
		/// <summary>
		/// MAX is 5, the number of layers, and is not a layer itself.
		/// </summary>
		DEEP_BOTTOM,
		BOTTOM,
		MIDDLE,
		UPPER,
		UPPER_UPPER,
		MAX,
	}

	/// <summary>
	/// A default DirectionSprite has a null sprites list.
	/// </summary>
	[Serializable]
	public struct DirectionSprite
	{
		public List<SpriteRenderer> sprites;
	}


	public enum GAME_OVER_CONDITION
	{
		MOVE_LIMIT,
		TIME_LIMIT,
		BLOCK_LIMIT,
		BALANCE_LIMIT,
		LOSE_LIMIT,
		HP_LIMIT,
	}

	public enum GAME_CLEAR_CONDITION
	{
		BLOCK_REQUIRED,
		SCORE_REQUIRED,
		ONOFF_REQUIRED,
		FORM_REQUIRED,
		HP_REQUIRED,
		DESTROY_REQUIRED,
		TAG_REQUIRED,
	}

	public enum RANGE_EFFECT_RANGE_TYPE
	{
		LINEAR_DIRECTION,		// 일자형 진행
		RANDOM_POSITION,		// 위치 랜덤
	}

	public enum RANGE_EFFECT_TYPE
	{
		NO_RANGE_EFFECT,		// 별도의 처리 없음
		MAKE_BLOCK,				// 블록 생성
		DELETE_BLOCK,			// 블록 제거
	}

	public enum RANGE_EFFECT_START_CONDITION
	{
		WAIT_TURN,				// 턴이 지나면 발동
		BLOCK_NUMBER,			// 블록 수가 지정된 숫자보다 많으면 발동
		DAMAGED,				// 블록이 파괴 되면 디버프 효과 발동
	}


	/// <summary>
	/// A default SpecialBlockData has BLOCK_RAINBOW as its type and a null blockData array.
	/// </summary>
	[Serializable]
	public struct SpecialBlockData
	{
		public SPECIAL_BLOCK_TYPE specialBlockType;
		public BlockData[] blockData;
	}

	public enum CELL_TERRAIN_TYPE
	{
		CTT_NORMAL,
		CTT_SEA,
		CTT_WARM_SEA,
	}


	public interface IGameObserver
	{
		void InitGame();
		bool OnUpdateUseReadyBoosterPhase();
		bool OnUpdateWaitForStartPhase();
		void OnStartPhase(GAME_PHASE gamePhase);
		void OnUpdatePhae(GAME_PHASE gamePhase);
		void OnEndPhase(GAME_PHASE gamePhase);
		void OnDamageToBlock(BlockController block, DamageToBlockInfo dmg);
		void OnExplosionBlock(BlockController block);
		void OnDestroyBlock(BlockController block);
		void OnBlockLosing(BlockController block);
		void OnExitBlock(BlockController block);
		void EndGame();
		void OnTurnStart();
		bool OnUpdateTurnStartPhase();
		bool OnUpdateCharacterSkillPhase();
		bool OnUpdateDeleteBlocksPhase();
		void OnTurnEnd();
		bool OnUpdateTurnEndPhase();
		void OnContinueGame(int addTurn);
		bool OnUpdateGameClear();
	}

	public interface IInputDelegate
	{
		void UpdateMouseInput();
		void UpdateTouchInput();
	}


	public interface IAutoAddingObserverManager
	{
		void AddToObserverManager();
	}
}
