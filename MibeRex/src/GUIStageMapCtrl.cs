/*
 * Drives a scrolling stage map. Awake gathers the stage list items, clear effects and the two port
 * controls, then works out which normal stage counts as last cleared, which as newly opened, and
 * which themes hold them. Start places the user character: when the static PlayOpen flag is set it
 * plays coroutine sequences that move the character from the cleared stage to the new one;
 * otherwise it centers on the current or next stage or a port. Camera motion is shared through
 * m_followTransform, which any method may set and Update follows through CenterOn each frame until
 * that reports completion. The class also plays the star box charge effect and can reset saved
 * stage progress and reload the lobby.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using c2s;
using s2c;
using MibeRex;

public class GUIStageMapCtrl : MonoBehaviour {
	/// <summary>
	/// When true, SetLastAndNewStage picks the two stages by the names in the next two fields
	/// instead of by open/new state; RefreshStageListItems sets it back to false, so it affects one
	/// refresh.
	/// </summary>
	public static bool s_testStageMapMode = false;
	public static string s_testFromStageName = "stage1";
	public static string s_testToStageName = "stage2";

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened map.
	/// </summary>
	public static GUIStageMapCtrl s_instance = null;
	public static GUIStageMapCtrl instance
	{
		get
		{
			return s_instance;
		}
	}
	/// <summary>
	/// Linear search by InternalName over the items gathered in Awake; returns the first match, or
	/// null when none matches, and skips items that have no stage data.
	/// </summary>
	public GUIStageMapListItem GetStageListItem(string stageName)
	{
		foreach (GUIStageMapListItem item in m_stageListItems)
		{
			if (item.gameStageData != null && item.gameStageData.InternalName == stageName)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Re-initialises every item. Items without stage data are hidden. Other items get their open
	/// state from UserDataManager, and an open stage with no clear info is marked new. Both Set
	/// methods then recompute the highlighted stages and themes.
	/// </summary>
	public void RefreshStageListItems()
	{
		foreach (GUIStageMapListItem item in m_stageListItems)
		{
			item.Init(this);
			if (item.gameStageData == null)
			{
				item.gameObject.SetActive(false);
			}
			else
			{
				item.gameObject.SetActive(true);
				item.IsOpen = XCSingleton<UserDataManager>.instance.IsStageOpen(item.gameStageData);
				// Example: a stage that is open but has never been cleared has null stageClearInfo
				// and is flagged new; an open stage with clear info is later treated as cleared.
				if (item.IsOpen && item.stageClearInfo == null)
				{
					item.IsNew = true;
				}
				item.InitGUI();
			}
		}
		// Must come before SetLastAndNewTheme, which matches themes against the stages chosen
		// here.
		SetLastAndNewStage();
		SetLastAndNewTheme();
		GUIStageMapCtrl.s_testStageMapMode = false;

		if (m_stageClearEffects != null)
		{
			// The effects and port array are filled in Awake before its first refresh call.
			for (int i = 0, max = m_stageClearEffects.Length; i < max; i++)
			{
				if (m_stageClearEffects[i] == null)
				{
					continue;
				}

				m_stageClearEffects[i].InitClearEffect();
			}
		}

		// 항구 관련
		for (int i = 0, max = m_guiStageMapPortCtrl.Length; i < max; i++)
		{
			if (m_guiStageMapPortCtrl[i] == null)
			{
				continue;
			}

			m_guiStageMapPortCtrl[i].InitPort();
		}
	}

	/// <summary>
	/// Holds only direct children of m_stageListItemRoot that carry the component, in child order.
	/// </summary>
	private List<GUIStageMapListItem> m_stageListItems = new List<GUIStageMapListItem>();
	public Transform m_stageListItemRoot;
	/// <summary>
	/// Collected with GetComponentsInChildren, so nested descendants are included, not just direct
	/// children.
	/// </summary>
	private GUIStageClearEffect[] m_stageClearEffects;

	/// <summary>
	/// The open, not-new normal stage with the highest ID; the start point of the opening
	/// animation.
	/// </summary>
	private GUIStageMapListItem m_lastClearedStage;
	public GUIStageMapListItem lastClearedStage
	{
		get
		{
			return m_lastClearedStage;
		}
	}

	/// <summary>
	/// The open, new normal stage with the highest ID. It is cleared to null when its ID is below
	/// that of the last cleared stage.
	/// </summary>
	private GUIStageMapListItem m_newOpenedStage;
	public GUIStageMapListItem newOpenedStage
	{
		get
		{
			return m_newOpenedStage;
		}
	}

	/// <summary>
	/// A bonus stage that opens when the newly opened stage is cleared. It is animated alongside
	/// that stage.
	/// </summary>
	private GUIStageMapListItem m_newOpenedBonusStage;
	private GUIStageMapThemeCtrl m_lastClearedTheme;
	private GUIStageMapThemeCtrl m_newOpenedTheme;
	public Animator m_userCharacterAnim;
	public Transform m_userCharacterTransform;
	/// <summary>
	/// Its parent's x scale is flipped in Update, and its own x scale in PlayOpenStage.
	/// </summary>
	public Transform m_userCharacterPortraitTrnasform;

	public void ShowUserCharacter(bool show)
	{
		m_userCharacterTransform.gameObject.SetActive(show);
	}

	private Transform m_selfTransform;

	public Transform SelfTransform
	{
		get
		{
			return m_selfTransform;
		}
	}
	private UIScrollView m_uiScrollView;
	/// <summary>
	/// Read by Awake, SetLastAndNewTheme, InitCharacter and SetUserCharacterPosition, then reset to
	/// false at the end of InitCharacter, so it applies to a single map load.
	/// </summary>
	public static bool PlayOpen = false;

	/// <summary>
	/// Fixed two-slot array, previous port then next port; either slot may be null.
	/// </summary>
	private GUIStageMapPortCtrl[] m_guiStageMapPortCtrl;
	public GUIStageMapPortCtrl m_guiStageMapPortPrev;
	public GUIStageMapPortCtrl m_guiStageMapPortNext;

	/// <summary>
	/// The items, effects and ports must be collected before RefreshStageListItems runs, because it
	/// reads all three. IsPlaying copies PlayOpen so Update leaves the portrait alone until the
	/// open sequence starts.
	/// </summary>
	void Awake()
	{
		s_instance = this;
		m_selfTransform = transform;
		for (int i = 0; i < m_stageListItemRoot.childCount; i++)
		{
			GUIStageMapListItem item = m_stageListItemRoot.GetChild(i).GetComponent<GUIStageMapListItem>();
			if (item != null)
			{
				m_stageListItems.Add(item);
			}
		}

		m_stageClearEffects = m_selfTransform.GetComponentsInChildren<GUIStageClearEffect>();

		m_guiStageMapPortCtrl = new GUIStageMapPortCtrl[2] { m_guiStageMapPortPrev, m_guiStageMapPortNext };

		RefreshStageListItems();

		m_uiScrollView = GetComponent<UIScrollView>();

		IsPlaying = GUIStageMapCtrl.PlayOpen;
	}

	/// <summary>
	/// Appended to by SetLastAndNewTheme; CenterOnTheme searches it by theme name.
	/// </summary>
	private List<GUIStageMapThemeCtrl> m_stageMapThemeCtrls = new List<GUIStageMapThemeCtrl>();
	private List<GUIStageMapListItem> m_bonusStageMapListItems = new List<GUIStageMapListItem>();

	/// <summary>
	/// Normal stages are classified either by name in test mode or by open/new state, keeping the
	/// highest ID in each group. Bonus stages are only collected. Other stage types are ignored.
	/// </summary>
	public void SetLastAndNewStage()
	{
		m_bonusStageMapListItems.Clear();

		foreach (GUIStageMapListItem item in m_stageListItems)
		{
			if (item.gameStageData == null)
			{
				continue;
			}

			if (item.gameStageData.Type == GameStageData.STAGE_TYPE.ST_NORMAL)
			{
				if (
					GUIStageMapCtrl.s_testStageMapMode == true
				)
				{
					if (
						item.gameStageData.InternalName == GUIStageMapCtrl.s_testFromStageName
						)
					{
						m_lastClearedStage = item;
					}

					if (item.gameStageData.InternalName == GUIStageMapCtrl.s_testToStageName)
					{
						m_newOpenedStage = item;
					}
				}
				else
				{
					if (item.IsOpen == true)
					{
						if (item.IsNew == true)
						{
							// Example: open new stages with IDs 5 and 7 leave 7 as the newly
							// opened stage.
							if (null == m_newOpenedStage || m_newOpenedStage.gameStageData.ID < item.gameStageData.ID)
							{
								m_newOpenedStage = item;
							}
						}
						else
						{
							if (null == m_lastClearedStage || m_lastClearedStage.gameStageData.ID < item.gameStageData.ID)
							{
								m_lastClearedStage = item;
							}
						}
					}
				}
			}
			else if (item.gameStageData.Type == GameStageData.STAGE_TYPE.ST_BONUS)
			{
				m_bonusStageMapListItems.Add(item);
			}
		}

		// Example: a last cleared ID of 9 and a newly opened ID of 4 drop the new stage.
		// InitCharacter then starts no opening animation, since it needs both stages.
		if (null != m_lastClearedStage && null != m_newOpenedStage && m_lastClearedStage.gameStageData.ID > m_newOpenedStage.gameStageData.ID)
		{
			m_newOpenedStage = null;
		}

		// Picks the first bonus stage, in child order, that has a SOC_STAGE_CLEAR condition whose
		// Param equals the newly opened stage's InternalName. The inner break ends the condition
		// scan, and the check below ends the outer scan.
		m_newOpenedBonusStage = null;
		if (m_newOpenedStage != null)
		{
			for (int i = 0; i < m_bonusStageMapListItems.Count; ++i)
			{
				if (m_bonusStageMapListItems[i] == null)
				{
					continue;
				}

				for (int j = 0; j < m_bonusStageMapListItems[i].gameStageData.OpenConditions.Length; ++j)
				{
					if (m_bonusStageMapListItems[i].gameStageData.OpenConditions[j].Type == GameStageData.OpenCondition.TYPE.SOC_STAGE_CLEAR
						&& m_bonusStageMapListItems[i].gameStageData.OpenConditions[j].Param == m_newOpenedStage.gameStageData.InternalName)
					{
						m_newOpenedBonusStage = m_bonusStageMapListItems[i];
						break;
					}
				}

				if (m_newOpenedBonusStage != null)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Walks the direct children of this object, initialises each theme control, and matches a
	/// theme to a stage when the stage's Theme string equals the theme's InternalName. It then
	/// decides which theme clouds to remove.
	/// </summary>
	public void SetLastAndNewTheme()
	{
		for (int i = 0; i < m_selfTransform.childCount; i++)
		{
			GUIStageMapThemeCtrl item = m_selfTransform.GetChild(i).GetComponent<GUIStageMapThemeCtrl>();

			if (item == null)
			{
				continue;
			}

			item.Init(this);
			m_stageMapThemeCtrls.Add(item);

			if (m_lastClearedStage != null
				&& m_lastClearedStage.gameStageData != null
				&& item.gameThemeData != null
				&& m_lastClearedStage.gameStageData.Theme == item.gameThemeData.InternalName)
			{
				m_lastClearedTheme = item;
			}

			if (m_newOpenedStage != null
				&& m_newOpenedStage.gameStageData != null
				&& item.gameThemeData != null
				&& m_newOpenedStage.gameStageData.Theme == item.gameThemeData.InternalName)
			{
				m_newOpenedTheme = item;
			}

			// During PlayOpen only already-open themes lose their cloud. The theme of the newly
			// opened stage keeps its cloud here, unlike in the branch below.
			if (GUIStageMapCtrl.PlayOpen == true)
			{
				if (item.IsOpen == true)
				{
					item.DisableThemeCloud();
				}
			}
			else
			{
				if (item.IsOpen == true)
				{
					item.DisableThemeCloud();
				}
				else
				{
					// Outside PlayOpen, a still-closed theme that contains the newly opened stage
					// also has its cloud removed immediately.
					if (
						item.IsOpen == false
						&& m_newOpenedStage != null
						&& item.gameThemeData.InternalName == m_newOpenedStage.gameStageData.Theme
						)
					{
						item.DisableThemeCloud();
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses the CenterOn mode that Update uses. It is set back to true after each completed
	/// follow, so a non-drag request from CenterOnTheme lasts for one target.
	/// </summary>
	private bool m_isDragging = true;
	/// <summary>
	/// True while an open sequence runs; it stops Update from flipping the portrait.
	/// </summary>
	public bool IsPlaying = false;
	/// <summary>
	/// Update keeps centering on this until CenterOn returns true, then clears it.
	/// </summary>
	public Transform m_followTransform = null;

	/// <summary>
	/// If no theme matches the name, neither the target nor the drag mode changes.
	/// </summary>
	public void CenterOnTheme(string themeName, bool isDragging)
	{
		for (int i = 0; i < m_stageMapThemeCtrls.Count; i++)
		{
			if (m_stageMapThemeCtrls[i] == null)
			{
				continue;
			}

			if (m_stageMapThemeCtrls[i].gameThemeData.InternalName == themeName)
			{
				m_isDragging = isDragging;
				m_followTransform = m_stageMapThemeCtrls[i].centerTransform;
				break;
			}
		}
	}

	/// <summary>
	/// A null port leaves the current follow target unchanged.
	/// </summary>
	public void CenterOnNextPort()
	{
		if (m_guiStageMapPortNext != null)
		{
			m_followTransform = m_guiStageMapPortNext.transform;
		}
	}

	public void CenterOnPrevPort()
	{
		if (m_guiStageMapPortPrev != null)
		{
			m_followTransform = m_guiStageMapPortPrev.transform;
		}
	}

	/// <summary>
	/// Takes the panel center as the midpoint of world corners 0 and 2 and converts it and the
	/// target into panel space. The difference is the offset to remove. Locked axes and z are
	/// zeroed. The panel transform moves by minus the offset while the clip offset moves by plus
	/// it, so the clipped view slides over the content. Returns true when the move is finished.
	/// </summary>
	private bool CenterOn(Transform target, bool isDrag = true)
	{
		bool isEnd = true;
		Vector3 panelCenter = new Vector3();

		if (m_uiScrollView != null && m_uiScrollView.panel != null)
		{
			Vector3[] corners = m_uiScrollView.panel.worldCorners;
			panelCenter = (corners[2] + corners[0]) * 0.5f;
		}
		else
		{
			// Without a scroll view or panel there is nothing to move, so it reports finished and
			// Update drops the target.
			return true;
		}

		if (target != null && m_uiScrollView != null && m_uiScrollView.panel != null)
		{
			Transform t = m_uiScrollView.panel.cachedTransform;
			Vector3 localTarget = t.InverseTransformPoint(target.position);
			Vector3 localCenter = t.InverseTransformPoint(panelCenter);
			Vector3 pos = localTarget - localCenter;

			if (!m_uiScrollView.canMoveHorizontally)
			{
				pos.x = 0f;
			}

			if (!m_uiScrollView.canMoveVertically)
			{
				pos.y = 0f;
			}

			pos.z = 0f;

			// Drag mode covers one twelfth of the remaining offset per call, so calls from Update
			// ease toward the target. Example: a 120 offset moves 10, then about 9.17 of the
			// remaining 110, and so on.
			if (isDrag == true)
			{
				if (Mathf.Abs(pos.y) < 1.0f)
				{
					isEnd = true;
				}
				else
				{
					isEnd = false;
				}
				float beforeY = m_uiScrollView.panel.clipOffset.y;
				pos /= 12.0f;

				t.localPosition = t.localPosition - pos;

				Vector4 cr = m_uiScrollView.panel.clipOffset;
				cr.x += pos.x;
				cr.y += pos.y;
				m_uiScrollView.panel.clipOffset = cr;

				// The return value of RestrictWithinBounds replaces the earlier result.
				isEnd = m_uiScrollView.RestrictWithinBounds(true);

				// If the clip y did not change during this call, the move counts as finished. This
				// also ends a follow whose target the bounds clamp keeps out of reach.
				if (Mathf.Abs(beforeY - m_uiScrollView.panel.clipOffset.y) == 0.0f)
				{
					isEnd = true;
				}
			}
			else
			{
				t.localPosition = t.localPosition - pos;

				Vector4 cr = m_uiScrollView.panel.clipOffset;
				cr.x += pos.x;
				cr.y += pos.y;
				m_uiScrollView.panel.clipOffset = cr;

				m_uiScrollView.RestrictWithinBounds(true);
			}
		}

		return isEnd;
	}

	public void OpenStageInfo(GameStageData gameStageData)
	{
		XCSingleton<LobbyGUIManager>.instance.gameStageInfo.OpenStageInfoPanel(gameStageData);
	}

	/// <summary>
	/// Runs after Awake, so the last cleared and newly opened stages are already known.
	/// </summary>
	void Start()
	{
		InitCharacter();
	}

	/// <summary>
	/// During PlayOpen it snaps to the character. It starts the open sequence when both stages
	/// exist and the effect type is one of the three listed; other types get no animation. It also
	/// starts the final-stage effect when the cleared stage has no NextStage. Otherwise it tries
	/// nextGameStageData (center and open its info), then gameStageData (center only), then the
	/// port check followed by centering on the character.
	/// </summary>
	public void InitCharacter()
	{
		SetUserCharacterPosition();
		if (PlayOpen == true)
		{
			CenterOn(m_userCharacterTransform, false);
		}

		if (PlayOpen)
		{
			if (null != m_newOpenedStage && null != m_lastClearedStage)
			{
				if (m_lastClearedStage.StageOpenEffectType == STAGE_OPEN_EFFECT.SOE_MOVE_STAGE)
				{
					StartCoroutine(OnPlayOpenStage());
				}
				else if (m_lastClearedStage.StageOpenEffectType == STAGE_OPEN_EFFECT.SOE_MOVE_THEME)
				{
					StartCoroutine(OnPlayOpenStage());
				}
				else if (m_lastClearedStage.StageOpenEffectType == STAGE_OPEN_EFFECT.SOE_HAVE_SPECIAL_EFFECT)
				{
					StartCoroutine(OnPlayOpenStage());
				}
			}

			// This coroutine can run alongside OnPlayOpenStage; whichever sets m_followTransform
			// last decides the camera target.
			if (null != m_lastClearedStage && null == m_lastClearedStage.gameStageData.NextStage)
			{
				StartCoroutine(OnStartFinalStageEffect());
			}

		}
		else 
		{
			if (GameManager.nextGameStageData != null)
			{
				GUIStageMapListItem currentStage = GetStageListItem(GameManager.nextGameStageData.InternalName);
				if (null != currentStage)
				{
					CenterOn(currentStage.SelfTransform, false);
				}

				OpenNextStage();
			}
			else
			{
				if (GameManager.gameStageData != null)
				{
					GUIStageMapListItem currentStage = GetStageListItem(GameManager.gameStageData.InternalName);
					if (null != currentStage)
					{
						CenterOn(currentStage.SelfTransform, false);
					}
				}
				else
				{
					if (GameManager.nextPortData != null)
					{
						// Clicks every port whose PortData equals GameManager.nextPortData before
						// centering on the character.
						for (int i = 0; i < m_guiStageMapPortCtrl.Length; i++)
						{
							if (m_guiStageMapPortCtrl[i] == null)
							{
								continue;
							}
							if (m_guiStageMapPortCtrl[i].PortData == GameManager.nextPortData)
							{
								m_guiStageMapPortCtrl[i].BtnClicked();
							}
						}
					}
					CenterOn(m_userCharacterTransform, false);
				}
			}
		}
		PlayOpen = false;
	}

	/// <summary>
	/// Plays the first clear effect that can play, follows it for 3 seconds, then returns the
	/// camera to the character. If none can play, it does nothing.
	/// </summary>
	public IEnumerator OnStartFinalStageEffect()
	{
		bool isClearEffectPlayed = false;

		for (int i = 0, max = m_stageClearEffects.Length; i < max; i++)
		{
			if (m_stageClearEffects[i] == null)
			{
				continue;
			}

			if (m_stageClearEffects[i].CanPlayAnim == true)
			{
				m_stageClearEffects[i].PlayAnim();
				m_followTransform = m_stageClearEffects[i].SelfTransform;
				isClearEffectPlayed = true;
				break;
			}
		}

		if (isClearEffectPlayed == true)
		{
			yield return new WaitForSeconds(3.0f);
			m_followTransform = m_userCharacterTransform;
		}
	}

	/// <summary>
	/// Converts the stage's world position into the parent's local space. In PlayOpen the character
	/// starts on the last cleared stage, the jump origin; otherwise it prefers the newly opened
	/// stage. With neither stage, the position is left unchanged.
	/// </summary>
	public void SetUserCharacterPosition()
	{
		if (PlayOpen)
		{
			if (null != m_lastClearedStage)
			{
				m_userCharacterTransform.localPosition = m_userCharacterTransform.parent.InverseTransformPoint(m_lastClearedStage.SelfTransform.position);
			}
			else if (null != m_newOpenedStage)
			{
				m_userCharacterTransform.localPosition = m_userCharacterTransform.parent.InverseTransformPoint(m_newOpenedStage.SelfTransform.position);
			}
		}
		else
		{
			if (null != m_newOpenedStage)
			{
				m_userCharacterTransform.localPosition = m_userCharacterTransform.parent.InverseTransformPoint(m_newOpenedStage.SelfTransform.position);
			}
			else if (null != m_lastClearedStage)
			{
				m_userCharacterTransform.localPosition = m_userCharacterTransform.parent.InverseTransformPoint(m_lastClearedStage.SelfTransform.position);
			}
		}
	}

	/// <summary>
	/// After following the target, it sets the sign of the portrait parent's x scale from the
	/// character's world x and facing. Example: at world x -2 facing positive it becomes negative;
	/// at x 3 facing positive it becomes positive.
	/// </summary>
	void Update()
	{
		if (m_followTransform != null && CenterOn(m_followTransform, m_isDragging) == true)
		{
			m_isDragging = true;
			m_followTransform = null;
		}

		if (IsPlaying == false)
		{
			if (m_userCharacterTransform.position.x < 0.0f)
			{
				Vector3 scale = m_userCharacterPortraitTrnasform.parent.localScale;
				if (m_userCharacterTransform.localScale.x > 0.0f)
				{
					scale.x = -Mathf.Abs(scale.x);
					m_userCharacterPortraitTrnasform.parent.localScale = scale;
				}
				else
				{
					scale.x = Mathf.Abs(scale.x);
					m_userCharacterPortraitTrnasform.parent.localScale = scale;
				}
			}
			else
			{
				Vector3 scale = m_userCharacterPortraitTrnasform.parent.localScale;
				if (m_userCharacterTransform.localScale.x > 0.0f)
				{
					scale.x = Mathf.Abs(scale.x);
					m_userCharacterPortraitTrnasform.parent.localScale = scale;
				}
				else
				{
					scale.x = -Mathf.Abs(scale.x);
					m_userCharacterPortraitTrnasform.parent.localScale = scale;
				}
			}
		}
	}

	/// <summary>
	/// Needs both stages to be non-null, which InitCharacter checks. Input stays blocked through
	/// LobbyGUIManager until the jump ends, and the EventDelegate block lasts until the animation
	/// part finishes. The SOE_MOVE_THEME path needs m_newOpenedTheme to be set.
	/// </summary>
	private IEnumerator OnPlayOpenStage()
	{
		IsPlaying = true;
		EventDelegate.ActiveInputBlock(string.Empty);

		m_followTransform = m_userCharacterTransform;
		XCSingleton<LobbyGUIManager>.instance.BlockInput(true);
		m_lastClearedStage.InitStageAnimation();
		m_newOpenedStage.InitStageAnimation();

		if (m_newOpenedBonusStage != null)
		{
			m_newOpenedBonusStage.InitStageAnimation();
		}

		m_lastClearedStage.LastClearedStage();

		if (m_newOpenedBonusStage != null)
		{
			m_newOpenedBonusStage.LastClearedStage();
		}

		// Gives the cleared-stage animation a second before any clear effect and the new-stage
		// reveal.
		yield return new WaitForSeconds(1.0f);
		bool isClearEffectPlayed = false;
		for (int i = 0; i < m_stageClearEffects.Length; i++)
		{
			if (m_stageClearEffects[i] == null)
			{
				continue;
			}

			if (m_stageClearEffects[i].CanPlayAnim == true)
			{
				m_stageClearEffects[i].PlayAnim();
				m_followTransform = m_stageClearEffects[i].SelfTransform;
				isClearEffectPlayed = true;
				break;
			}
		}

		if (isClearEffectPlayed == true)
		{
			yield return new WaitForSeconds(1.0f);
			m_followTransform = m_userCharacterTransform;
		}

		m_newOpenedStage.NewOpenedStage();

		if (m_newOpenedBonusStage != null)
		{
			m_newOpenedBonusStage.NewOpenedStage();
		}

		yield return new WaitForSeconds(2.0f);

		if (m_lastClearedStage.StageOpenEffectType == STAGE_OPEN_EFFECT.SOE_MOVE_THEME)
		{
			m_followTransform = m_newOpenedTheme.transform;
			m_newOpenedTheme.PlayThemeOpenEffect();
			while (m_newOpenedTheme.IsPlayingThemeOpenEffect == true)
			{
				yield return null;
			}
			m_newOpenedTheme.EndThemeOpenEffect();
			m_followTransform = m_userCharacterTransform;
		}

		PlayOpenStage();

		yield return null;

		// Waits until layer 0 of the animator is in the "Papa_Field_down" state and its
		// normalizedTime reaches 1, meaning that state has played through once after the jump.
		while (true)
		{
			yield return null;
			if (m_userCharacterAnim.GetCurrentAnimatorStateInfo(0).IsName("Papa_Field_down"))
			{
				if (m_userCharacterAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					break;
				}
			}
		}

		XCSingleton<LobbyGUIManager>.instance.BlockInput(false);
		m_followTransform = null;

		if (m_lastClearedStage.StageOpenEffectType == STAGE_OPEN_EFFECT.SOE_HAVE_SPECIAL_EFFECT)
		{
			// Waits one frame after starting the stage map animation, then follows the animator's
			// object for AnimationDuration seconds before switching to the idle animation.
			Animator anim = m_lastClearedTheme.PlayStageMapAnimator(m_lastClearedStage.StageOpenEffectObjectName, m_lastClearedStage.StageOpenEffectSpecialAnimName);
			yield return null;
			if (anim != null)
			{
				m_followTransform = anim.transform;
				yield return new WaitForSeconds(m_lastClearedStage.AnimationDuration);
				anim.Play(m_lastClearedStage.StageOpenEffectIdleAnimName);
			}
		}

		m_followTransform = null;
		EndOpenField();

		IsPlaying = false;
		EventDelegate.DeactiveInputBlock();

		yield return null;

		// While a tutorial sequence plays, this tracks whether it blocks stage info, and the value
		// from its last frame wins. With no sequence it stays true.
		bool isOpenNextStage = true;

		while (XCSingleton<MibeRex.GUITutorial.GUITutorialManager>.instance.IsPlayingSequence == true)
		{
			isOpenNextStage = !XCSingleton<MibeRex.GUITutorial.GUITutorialManager>.instance.IsBlockStageInfo;
			yield return null;
		}

		// Shows the app review panel only when the current stage's client data row has a non-empty
		// _BossID, then waits until the panel is closed.
		if (MibeRex.GameManager.gameStageData != null && GUIAppReview.Instance.IsAvailable == true)
		{
			Google2u.ClientStageDataRow stageData = Google2u.ClientStageData.Instance.GetRow(GameManager.gameStageData.InternalName);
			
			if (string.IsNullOrEmpty(stageData._BossID) == false)
			{
				GUIAppReview.Instance.Open();

				while (GUIAppReview.Instance.m_appReviewPanel.activeSelf)
				{
					yield return null;
				}
			}
		}

		if (isOpenNextStage)
		{
			OpenNextStage();
		}
	}

	/// <summary>
	/// Starts the jump animation and an iTween linear local move to the new stage lasting 0.8 s
	/// after a 0.11 s delay. Facing follows the sign of the x distance: target at x 5 and character
	/// at x 2 gives +3, so both scales turn positive.
	/// </summary>
	public void PlayOpenStage()
	{
		m_userCharacterAnim.Play("Papa_Field_jump");

		iTween.MoveTo(m_userCharacterTransform.gameObject, iTween.Hash("position", m_userCharacterTransform.parent.InverseTransformPoint(m_newOpenedStage.SelfTransform.position), "time", 0.8f, "islocal", true,
			"easetype", iTween.EaseType.linear, "delay", 0.11f));

		Vector3 scale = m_userCharacterTransform.localScale;
		Vector3 portraitScale = m_userCharacterPortraitTrnasform.localScale;
		if (((m_newOpenedStage.SelfTransform.position - m_userCharacterTransform.position).x) > 0.0f)
		{
			scale.x = Mathf.Abs(scale.x);
			portraitScale.x = Mathf.Abs(portraitScale.x);
		}
		else
		{
			scale.x = -Mathf.Abs(scale.x);
			portraitScale.x = -Mathf.Abs(portraitScale.x);
		}
		m_userCharacterTransform.localScale = scale;
		m_userCharacterPortraitTrnasform.localScale = portraitScale;

		XCSingleton<SoundManager>.instance.PlaySoundClip("stage_move");
	}

	/// <summary>
	/// Puts the character back into its field animation. Stage field event effects play only for
	/// the special-effect type.
	/// </summary>
	public void EndOpenField()
	{
		m_userCharacterAnim.Play("Papa_Field_Anim");

		if (m_lastClearedStage.StageOpenEffectType == STAGE_OPEN_EFFECT.SOE_HAVE_SPECIAL_EFFECT)
		{
			m_lastClearedStage.PlayAllFieldEventEffect();
		}
	}

	/// <summary>
	/// Clearing the static after opening the panel stops it from opening again on a later map load.
	/// </summary>
	private void OpenNextStage()
	{
		if (GameManager.nextGameStageData != null)
		{
			OpenStageInfo(GameManager.nextGameStageData);
			GameManager.nextGameStageData = null;
		}
	}

	/// <summary>
	/// A variant sequence: it hides the character while the cleared theme's animation plays, then
	/// places the character directly on the new stage before the theme open effect.
	/// </summary>
	private IEnumerator OnPlayOpenTheme()
	{
		IsPlaying = true;
		m_lastClearedStage.InitStageAnimation();
		m_newOpenedStage.InitStageAnimation();
		m_lastClearedStage.LastClearedStage();
		m_followTransform = m_lastClearedTheme.cameraFollowTransform;
		m_userCharacterTransform.gameObject.SetActive(false);

		Animator anim = m_lastClearedTheme.PlayStageMapAnimator(m_lastClearedStage.StageOpenEffectObjectName, m_lastClearedStage.StageOpenEffectSpecialAnimName);
		if (anim != null)
		{
			yield return new WaitForSeconds(m_lastClearedStage.AnimationDuration);
			anim.Play(m_lastClearedStage.StageOpenEffectIdleAnimName);
		}

		m_followTransform = null;

		m_userCharacterTransform.gameObject.SetActive(true);
		m_userCharacterTransform.localPosition = m_userCharacterTransform.parent.InverseTransformPoint(m_newOpenedStage.SelfTransform.position);

		yield return new WaitForSeconds(1.0f);
		m_followTransform = m_newOpenedTheme.transform;
		m_newOpenedTheme.PlayThemeOpenEffect();
		while (m_newOpenedTheme.IsPlayingThemeOpenEffect == true)
		{
			yield return null;
		}
		m_newOpenedTheme.EndThemeOpenEffect();
		m_followTransform = m_userCharacterTransform;
		yield return new WaitForSeconds(0.5f);
		m_newOpenedStage.NewOpenedStage();
		m_followTransform = null;
		EndOpenField();
		IsPlaying = false;

		yield return null;

		bool isOpenNextStage = true;

		while (XCSingleton<MibeRex.GUITutorial.GUITutorialManager>.instance.IsPlayingSequence == true)
		{
			isOpenNextStage = !XCSingleton<MibeRex.GUITutorial.GUITutorialManager>.instance.IsBlockStageInfo;
			yield return null;
		}

		if (isOpenNextStage)
		{
			OpenNextStage();
		}
	}

	/// <summary>
	/// Returns early unless the last cleared theme has a star box with data. A missing StarBoxInfo
	/// still plays the effect; only one already marked received is skipped.
	/// </summary>
	public void PlayStarBoxEffect()
	{
		if (null == m_lastClearedTheme) return;
		if (null == m_lastClearedTheme.starboxCtrl) return;
		if (m_lastClearedTheme.starboxCtrl.StarBoxData == null)
		{
			return;
		}

		StarBoxInfo starBoxInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStarBoxInfo(m_lastClearedTheme.starboxCtrl.StarBoxData.InternalName);

		if (starBoxInfo != null && starBoxInfo.Received == true)
		{
			return;
		}

		StartCoroutine(OnPlayStarBoxEffect());
	}

	/// <summary>
	/// Spawns one flying star per star of the last cleared stage, 0.2 s apart, each tweening in 1 s
	/// to the star box. Example: with n stars the last one lands at 0.2n+0.8 s, which is exactly
	/// when the loop's 0.2n and the following 0.8 s wait end the complete animation.
	/// </summary>
	private IEnumerator OnPlayStarBoxEffect()
	{
		m_lastClearedTheme.starboxCtrl.PlayReadyToChargeAnimation();

		yield return new WaitForSeconds(1.0f);

		for (int i = 0; i < m_lastClearedStage.stageClearInfo.Star; i++)
		{
			GameObject rankStarMove = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("RankStarMove", m_lastClearedStage.gameObject);
			TweenPosition tweenPos = rankStarMove.GetComponent<TweenPosition>();
			tweenPos.from = Vector3.zero;
			tweenPos.to = m_lastClearedStage.SelfTransform.InverseTransformPoint(m_lastClearedTheme.starboxCtrl.selfTransform.position);
			tweenPos.duration = 1.0f;
			tweenPos.AddOnFinished(OnCompleteStarBoxEffect);

			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(0.8f);

		m_lastClearedTheme.starboxCtrl.PlayCompleteChargingAnimation();
	}

	/// <summary>
	/// Called on each star's arrival, so the charging animation restarts once per star.
	/// </summary>
	public void OnCompleteStarBoxEffect()
	{
		m_lastClearedTheme.starboxCtrl.PlayChargingAnimation();
	}

	/// <summary>
	/// Clears and saves the local stage clear data and the server sync state, sends StageAllReset
	/// with the current session key, then reloads the lobby scene.
	/// </summary>
	public void ClearStageClearSaveData()
	{
		XCSingleton<UserDataManager>.instance.StageClearData.Clear();
		XCSingleton<UserDataManager>.instance.SaveStageClearData();

		XCSingleton<ServerSyncManager>.instance.Clear();
		XCSingleton<ServerSyncManager>.instance.SaveAll();

		c2s.StageAllReset stageAllReset = new c2s.StageAllReset();
		stageAllReset.session_key = XCSingleton<SessionManager>.instance.SessionKey;
		XCSingleton<NetworkManager>.instance.SendPacket(stageAllReset);

		GUILoadingCtrl.LoadLevel("LobbyScene");
	}
}
