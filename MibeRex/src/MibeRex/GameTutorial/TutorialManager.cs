/*
 * Runs scripted tutorial sequences. Each sequence is a list of items, and each item can play an
 * animation on an Animator, block game input or the game loop, and limit which board cells can be
 * dragged or moved. The manager registers as a game observer. Phase start and end callbacks store
 * the latest phases, and those callbacks plus Update each frame call UpdateTutorialStatus. That
 * method first looks for a sequence to start, then checks either whether the current item's
 * completion condition is met or whether the next item may start. Items can also end through
 * InputStartDrag, a screen touch, Escape, OnButtonClicked or OnClosePopup. When the last item of a
 * sequence ends, that sequence is removed from m_tutorialSequences.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MibeRex.GameTutorial
{
	[System.Serializable]
	public class TutorialSequence
	{
		/// <summary>
		/// NONE starts the sequence on the first status check; TARGET_STAGE waits until
		/// tutorialTargetStage matches the loaded stage.
		/// </summary>
		public TUTORIAL_SEQUENCE_START_CONDITION 	tutorialSequenceStartCondition;
		public string								tutorialTargetStage;
		/// <summary>
		/// Shown and played for items that name an animation. It is hidden at the end of every
		/// item, so it must be assigned even when no item animates.
		/// </summary>
		public Animator								tutorialSequenceObject;
		public TUTORIAL_SEQUENCE_END_BEHAVIOUR 		tutorialSequenceEndBehaviour;
		/// <summary>
		/// Used as the booster name only when the end behaviour is ACTIVE_INGAME_BOOSTER.
		/// </summary>
		public string 								tutorialSequenceEndParam;

		/// <summary>
		/// Played in list order; EndTutorialItem advances through them one at a time.
		/// </summary>
		public List<TutorialItem>					tutorialItems = new List<TutorialItem>();
	}

	[System.Serializable]
	public class TutorialItem
	{
		public string												tutorialAnimationName;
		public bool													isBlockingGameInput;
		public bool													isBlockingGameLogic;
		public TUTORIAL_ITEM_START_CONDITION						tutorialItemStartCondition;
		/// <summary>
		/// Compared with the cached phases only when the start condition is GAME_PHASE_START or
		/// GAME_PHASE_END.
		/// </summary>
		public GAME_PHASE											startConditionGamePhase = GAME_PHASE.NOT_AVAILABLE;
		public TUTORIAL_ITEM_COMPLETE_CONDITION 					tutorialCompleteCondition;
		public GAME_PHASE											completeConditionGamePhase = GAME_PHASE.NOT_AVAILABLE;

		/// <summary>
		/// Copied into the current input delegate while this item plays and cleared when it ends.
		/// </summary>
		public List<CellIndex2>									restrictDraggableCell = new List<CellIndex2>();
		public List<CellIndex2>									restrictMovableCell = new List<CellIndex2>();
	}

	public class TutorialManager : GameObserverSingletonClass<TutorialManager>
	{
		/// <summary>
		/// Index into m_tutorialSequences. It returns to 0 after a sequence ends because the
		/// finished entry is removed from the list.
		/// </summary>
		private int 						m_currentTutorialSequenceIndex = 0;
		private int							m_currentTutorialItemIndex = 0;
		private bool						m_isAddedToGameObserver = false;
		/// <summary>
		/// Set whenever an item starts and cleared when an INPUTABLE phase starts, which marks a
		/// new turn.
		/// </summary>
		private bool						m_alreadyTutorialItemExecutedThisTurn = false;

		/// <summary>
		/// Last ended and last started phase. UpdateTutorialStatus does nothing while either still
		/// equals NOT_AVAILABLE.
		/// </summary>
		private GAME_PHASE					m_cachedEndPhase;
		private GAME_PHASE					m_cachedStartPhase;
		/// <summary>
		/// Written every frame by UpdateTouchInput and read by Update.
		/// </summary>
		private bool						m_isPressed;

		public List<TutorialSequence>		m_tutorialSequences = new List<TutorialSequence>();
		private bool						m_isPlayingTutorialItem = false;
		private bool						m_isPlayingTutorialSequence = false;

		void Start()
		{
			// Registration can come from here or from OnLevelWasLoaded; the flag keeps it to a
			// single AddGameObserver call.
			if (m_isAddedToGameObserver == false)
			{
				XCSingleton<ObserverManager>.instance.AddGameObserver(this);
				m_isAddedToGameObserver = true;
			}
		}

		/// <summary>
		/// Returns false to the observer manager while an item of a sequence is playing, and true
		/// otherwise.
		/// </summary>
		public override bool OnUpdateWaitForStartPhase()
		{
			UpdateTutorialStatus();

			if (m_isPlayingTutorialItem == true && m_isPlayingTutorialSequence == true)
				return false;

			return true;
		}

		public override bool OnUpdateGameClear()
		{
			UpdateTutorialStatus();

			if (m_isPlayingTutorialItem == true && m_isPlayingTutorialSequence == true)
				return false;

			return true;
		}

		void OnLevelWasLoaded(int level)
		{
			// Registers only when the scene named "MibeRex" is loaded.
			if (Application.loadedLevelName.Equals("MibeRex") == true && m_isAddedToGameObserver == false)
			{
				XCSingleton<ObserverManager>.instance.AddGameObserver(this);
				m_isAddedToGameObserver = true;
			}
		}

		public override void OnEndPhase(GAME_PHASE gamePhase)
		{
			m_cachedEndPhase = gamePhase;
			UpdateTutorialStatus();
		}

		public override void OnStartPhase(GAME_PHASE gamePhase)
		{
			if (gamePhase == GAME_PHASE.INPUTABLE)
			{
				m_alreadyTutorialItemExecutedThisTurn = false;
			}

			m_cachedStartPhase = gamePhase;
			UpdateTutorialStatus();
		}

		/// <summary>
		/// The sequence check runs first, so a sequence with start condition NONE whose first item
		/// is also NONE starts both in the same call.
		/// </summary>
		void UpdateTutorialStatus()
		{
			if (m_cachedEndPhase == GAME_PHASE.NOT_AVAILABLE || m_cachedStartPhase == GAME_PHASE.NOT_AVAILABLE)
			{
				return;
			}

			CheckTutorialSequenceCanStart();

			if (m_isPlayingTutorialSequence == true)
			{
				if (m_isPlayingTutorialItem == true)
				{
					CheckTutorialItemEnded();
				}
				else
				{
					CheckTutorialItemCanStart();
				}
			}
		}

		void UpdateMouseInput()
		{
			m_isPressed = false;

			if (Input.GetMouseButtonUp(0) == true)
			{
				m_isPressed = true;
			}
		}

		/// <summary>
		/// Sets m_isPressed if any touch ended this frame; the scan stops at the first such touch.
		/// </summary>
		void UpdateTouchInput()
		{
			m_isPressed = false;

			for (int i = 0; i < Input.touchCount; ++i)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Ended)
				{
					m_isPressed = true;
					break;
				}
			}
		}

		/// <summary>
		/// Ends the current item only when its completion condition is INPUT_START_DRAG. It then
		/// checks at once whether the next item can start.
		/// </summary>
		public void InputStartDrag()
		{
			if (CurrentTutorialItem == null) 
			{
				return;
			}
				
			if (m_isPlayingTutorialItem == false)
			{
				return;
			}

			if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.INPUT_START_DRAG)
			{
				EndTutorialItem();
				if (m_isPlayingTutorialSequence == true)
				{
					CheckTutorialItemCanStart();
				}
			}
		}

		void Update()
		{
			if (CurrentTutorialItem != null && m_isPlayingTutorialItem == true && m_isPlayingTutorialSequence == true) 
			{
				// For button-completed items, the Escape key counts as pressing the tutorial's
				// button.
				if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON) 
				{
					// Escape key input
					if (Input.GetKeyDown(KeyCode.Escape)) {
						OnButtonClicked("Button");
					}
				}
			}

			// Order each frame: tutorial status update, then touch polling, then the screen-click
			// completion check.
			UpdateTutorialStatus();
			UpdateTouchInput();
			if (m_isPressed == true)
			{
				OnClickScreen();
			}
		}

		/// <summary>
		/// Only the phase-based completion conditions are checked here; the other conditions are
		/// handled by the input callbacks.
		/// </summary>
		void CheckTutorialItemEnded()
		{
			if (CurrentTutorialItem == null)
				return;

			if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.GAME_PHASE_START)
			{
				if (CurrentTutorialItem.completeConditionGamePhase == m_cachedStartPhase)
				{
					EndTutorialItem();
				}
			}
			else if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.GAME_PHASE_END)
			{
				if (CurrentTutorialItem.completeConditionGamePhase == m_cachedEndPhase)
				{
					EndTutorialItem();
				}
			}
		}

		void CheckTutorialItemCanStart()
		{
			if (m_isPlayingTutorialItem == true)
				return;

			if (CurrentTutorialItem == null)
				return;

			if (CurrentTutorialItem.tutorialItemStartCondition == TUTORIAL_ITEM_START_CONDITION.GAME_PHASE_START)
			{
				if (CurrentTutorialItem.startConditionGamePhase == m_cachedStartPhase)
				{
					// Allows at most one INPUTABLE-start item per turn. Example: item A starts at
					// INPUTABLE and ends on a touch; item B, also set to INPUTABLE, waits for the
					// next INPUTABLE phase start.
					if (CurrentTutorialItem.startConditionGamePhase == GAME_PHASE.INPUTABLE && m_alreadyTutorialItemExecutedThisTurn == true)
						return;

					StartTutorialItem(m_currentTutorialItemIndex);
				}
			}
			else if (CurrentTutorialItem.tutorialItemStartCondition == TUTORIAL_ITEM_START_CONDITION.GAME_PHASE_END)
			{
				if (CurrentTutorialItem.startConditionGamePhase == m_cachedEndPhase)
				{
					StartTutorialItem(m_currentTutorialItemIndex);
				}
			}
			else if (CurrentTutorialItem.tutorialItemStartCondition == TUTORIAL_ITEM_START_CONDITION.NONE)
			{
				StartTutorialItem(m_currentTutorialItemIndex);
			}
			else if (CurrentTutorialItem.tutorialItemStartCondition == TUTORIAL_ITEM_START_CONDITION.GAME_START)
			{
				// GAME_START and GAME_CLEAR read the game manager's current phase directly instead
				// of the cached phases.
				if (XCSingleton<GameManager>.instance.gamePhase == GAME_PHASE.WAITFORSTART) {
					StartTutorialItem (m_currentTutorialItemIndex);
				}
			}
			else if (CurrentTutorialItem.tutorialItemStartCondition == TUTORIAL_ITEM_START_CONDITION.GAME_CLEAR)
			{
				if (XCSingleton<GameManager>.instance.gamePhase == GAME_PHASE.GAMEEND) {
					StartTutorialItem (m_currentTutorialItemIndex);
				}
			}
		}

		public bool IsPlaying
		{
			get
			{
				return m_isPlayingTutorialSequence;
			}
		}

		/// <summary>
		/// Scans every sequence without stopping at a match, so when several qualify in one call,
		/// the last matching index is the one that stays current.
		/// </summary>
		void CheckTutorialSequenceCanStart()
		{
			if (m_isPlayingTutorialSequence == true)
				return;

			for (int i = 0; i < m_tutorialSequences.Count; ++i)
			{
				if (m_tutorialSequences[i].tutorialSequenceStartCondition == TUTORIAL_SEQUENCE_START_CONDITION.NONE)
				{
					StartTutorialSequence(i);
				}
				else if (m_tutorialSequences[i].tutorialSequenceStartCondition == TUTORIAL_SEQUENCE_START_CONDITION.TARGET_STAGE)
				{
					if (Application.loadedLevelName.Equals("MibeRex") == true)
					{
						// TARGET_STAGE needs three things together: the scene "MibeRex", a last
						// ended phase of WAITFORSTART, and a stage internal name equal to
						// tutorialTargetStage.
						if (m_cachedEndPhase == GAME_PHASE.WAITFORSTART && m_tutorialSequences[i].tutorialTargetStage == GameManager.gameStageData.InternalName)
						{
							StartTutorialSequence(i);
						}
					}
				}
			}
		}

		/// <summary>
		/// Begins at item 0. Hints stay stopped until EndTutorialSequence clears s_stopHint.
		/// </summary>
		public void StartTutorialSequence(int index)
		{
			m_currentTutorialSequenceIndex = index;
			m_currentTutorialItemIndex = 0;
			m_isPlayingTutorialSequence = true;
			GameManager.s_stopHint = true;
		}

		public void EndTutorialSequence()
		{
			if (CurrentTutorialSequence != null) 
			{
				if (CurrentTutorialSequence.tutorialSequenceEndBehaviour == TUTORIAL_SEQUENCE_END_BEHAVIOUR.ACTIVE_INGAME_BOOSTER) 
				{
					XCSingleton<GameManager>.instance.PreservedUseBoosterName = CurrentTutorialSequence.tutorialSequenceEndParam;
				}
			}
				
			// Removing the entry shifts later sequences down by one index, which is why the index
			// is reset to 0.
			m_tutorialSequences.RemoveAt(m_currentTutorialSequenceIndex);

			m_currentTutorialSequenceIndex = 0;
			m_currentTutorialItemIndex = 0;
			m_isPlayingTutorialSequence = false;
			XCSingleton<GameManager>.instance.CurInputDelegate.ClearRestrictDraggableCell();
			XCSingleton<GameManager>.instance.CurInputDelegate.ClearRestrictMovableCell();
			GameManager.s_stopHint = false;
		}

		/// <summary>
		/// Null when there is no current sequence or the item index is past the sequence's last
		/// item.
		/// </summary>
		TutorialItem CurrentTutorialItem
		{
			get
			{
				if (CurrentTutorialSequence != null)
				{
					if (m_currentTutorialItemIndex >= 0 && m_currentTutorialItemIndex < CurrentTutorialSequence.tutorialItems.Count)
					{
						return CurrentTutorialSequence.tutorialItems[m_currentTutorialItemIndex];
					}
				}

				return null;
			}
		}

		TutorialSequence CurrentTutorialSequence
		{
			get
			{
				if (m_currentTutorialSequenceIndex >= 0 && m_currentTutorialSequenceIndex < m_tutorialSequences.Count)
				{
					return m_tutorialSequences[m_currentTutorialSequenceIndex];
				}

				return null;
			}
		}

		/// <summary>
		/// Callers pass m_currentTutorialItemIndex. The item's blocking flags, cell limits and
		/// button block stay in force until EndTutorialItem undoes them.
		/// </summary>
		public void StartTutorialItem(int index)
		{
			m_alreadyTutorialItemExecutedThisTurn = true;

			m_currentTutorialItemIndex = index;
			m_isPlayingTutorialItem = true;
			if (CurrentTutorialItem.isBlockingGameInput == true)
			{
				InputDelegate.BlockGameInput = true;
			}

			if (CurrentTutorialItem.isBlockingGameLogic == true)
			{
				GameManager.stopGameLoop = true;
			}

			XCSingleton<GameManager>.instance.CurInputDelegate.ClearRestrictDraggableCell();
			for (int i = 0; i < CurrentTutorialItem.restrictDraggableCell.Count; ++i)
			{
				XCSingleton<GameManager>.instance.CurInputDelegate.AddRestrictDraggableCell(CurrentTutorialItem.restrictDraggableCell[i]);
			}

			XCSingleton<GameManager>.instance.CurInputDelegate.ClearRestrictMovableCell();
			for (int i = 0; i < CurrentTutorialItem.restrictMovableCell.Count; ++i)
			{
				XCSingleton<GameManager>.instance.CurInputDelegate.AddRestrictMovableCell(CurrentTutorialItem.restrictMovableCell[i]);
			}

			if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON)
			{
				// Hands this manager to EventDelegate and turns on the "Button" input block;
				// EndTutorialItem reverses both.
				EventDelegate.sExecuteDelegate = this;
				EventDelegate.ActiveInputBlock("Button");
			}

			if (string.IsNullOrEmpty(CurrentTutorialItem.tutorialAnimationName) == false)
			{
				CurrentTutorialSequence.tutorialSequenceObject.gameObject.SetActive (true);
				// Rebind resets the Animator before Play, so each item's animation starts again
				// from the bound state.
				CurrentTutorialSequence.tutorialSequenceObject.Rebind();
				CurrentTutorialSequence.tutorialSequenceObject.Play(CurrentTutorialItem.tutorialAnimationName);
			}
		}

		/// <summary>
		/// Undoes what StartTutorialItem set, then advances the index. Example: in a 3-item
		/// sequence, ending item 2 makes the index 3, and since 3 &lt;= 3 the sequence ends.
		/// </summary>
		public void EndTutorialItem()
		{
			CurrentTutorialSequence.tutorialSequenceObject.gameObject.SetActive (false);

			if (CurrentTutorialItem.isBlockingGameInput == true)
			{
				InputDelegate.BlockGameInput = false;
			}

			if (CurrentTutorialItem.isBlockingGameLogic == true)
			{
				GameManager.stopGameLoop = false;
			}

			m_isPlayingTutorialItem = false;

			XCSingleton<GameManager>.instance.CurInputDelegate.ClearRestrictDraggableCell();
			XCSingleton<GameManager>.instance.CurInputDelegate.ClearRestrictMovableCell();

			if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.PRESS_BUTTON)
			{
				EventDelegate.sExecuteDelegate = null;
				EventDelegate.DeactiveInputBlock();
			}

			++m_currentTutorialItemIndex;
			if (CurrentTutorialSequence.tutorialItems.Count <= m_currentTutorialItemIndex)
			{
				EndTutorialSequence();
			}
		}

		/// <summary>
		/// Only "Button" ends the item. It checks neither whether an item is playing nor what its
		/// completion condition is.
		/// </summary>
		public void OnButtonClicked(string buttonName)
		{
			switch (buttonName)
			{
			case "Button":
				EndTutorialItem();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Called from Update when a touch ends; it ends only TOUCH_SCREEN items.
		/// </summary>
		public void OnClickScreen()
		{
			if (m_isPlayingTutorialItem == true)
			{
				if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.TOUCH_SCREEN)
				{
					EndTutorialItem();
				}
			}
		}

		/// <summary>
		/// Ends the current item only when it waits for POPUP_CLOSE.
		/// </summary>
		public void OnClosePopup()
		{
			if (m_isPlayingTutorialItem == true)
			{
				if (CurrentTutorialItem.tutorialCompleteCondition == TUTORIAL_ITEM_COMPLETE_CONDITION.POPUP_CLOSE)
				{
					EndTutorialItem();
				}
			}
		}
	}
}
