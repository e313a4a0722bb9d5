/*
 * Fills in the stage-clear screen and records the clear. OnEnable reads the saved clear for the
 * current stage before anything is recorded. It then shows the earned stars, score, stage name, a
 * normal or boss icon, which star rewards are new, and the friend ranking when it is enabled.
 * UpdateStageClearInfo builds one StageClear record with score, stars, used boosters, turns and
 * every reward due, and shows the gold and essence totals. It applies the record through
 * UserDataManager, sends it to the server, and unlocks a Google Play achievement when the stage
 * row names one.
 */
using UnityEngine;
using MibeRex;

namespace MibeRex
{
	public class GUIGameClearCtrl : MonoBehaviour {
		public GameObject[] m_clearStar;
		public GameObject[] m_clearStarBack;
		public UILabel m_stageScore;
		public UILabel m_stageNameLabel;

		GUIRewardItemCtrl[]	m_rewardItems;

		GameStageData	m_gameStageData;

		public Transform m_friendParentTransform;
		public GUIFriendRankCtrl	m_friendRank;

		public GameObject m_normalStageIcon;
		public GameObject m_bossStageIcon;
		public UITexture m_bossIcon;

		public GameObject m_totalGoldObject;
		public UILabel m_totalGoldLabel;

		public GameObject m_totalCashObject;
		public UILabel m_totalCashLabel;

		public UIGrid m_totalObjectGrid;

		void Awake()
		{
			m_rewardItems = GetComponentsInChildren<GUIRewardItemCtrl>();
			// The friend ranking appears only when the IOSFacebookEnabled preference is on, and
			// OnEnable checks the same flag before filling it.
			m_friendRank.gameObject.SetActive(PlayerPrefsData.IOSFacebookEnabled);
		}
		
		void OnEnable()
		{
			XCSingleton<SoundManager>.instance.PlaySoundClip("stage_complete_fx", string.Empty, false);

			m_gameStageData = GameManager.gameStageData;

			// Falls back to "stage1" when no stage is set; the clear is only saved for a real stage.
			if(m_gameStageData == null)
			{
				m_gameStageData = DataManager.instance.GameStage.GetStageData("stage1");
			}

			StageClearInfo info = XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo(m_gameStageData.InternalName);

			// Read before UpdateStageClearInfo runs, so it holds the stars saved before this
			// clear.
			int prevStar = 0;
			if(info != null)
			{
				prevStar = info.Star;
			}

			int star = m_gameStageData.GetStar(XCSingleton<MibeRex.GameManager>.instance.Score);

			// Turns on the first star entries; a score worth 2 stars turns on two of three.
			for(int i = 0; i < m_clearStar.Length; i++)
			{
				if(i < star)
				{
					m_clearStar[i].SetActive(true);
				}
				else
				{
					m_clearStar[i].SetActive(false);
				}
			}

			m_stageScore.text =  XCSingleton<MibeRex.GameManager>.instance.Score.ToString("n0");
			m_stageNameLabel.text = DataManager.instance.String.Get(m_gameStageData.UIName);
			m_bossIcon.enabled = false;

			// When the stage has no client row, neither stage icon is toggled and the boss icon
			// stays disabled.
			Google2u.ClientStageDataRow row = Google2u.ClientStageData.Instance.GetRow (m_gameStageData.InternalName);

			if(row != null)
			{
				// A non-empty boss ID marks a boss stage; its icon texture comes from the running
				// boss controller.
				if(!string.IsNullOrEmpty(row._BossID))
				{
					m_normalStageIcon.SetActive(false);
					m_bossStageIcon.SetActive(true);
					Google2u.ClientBossDataRow bossRow = Google2u.ClientBossData.Instance.GetRow(row._BossID);
					
					m_bossIcon.enabled = true;

					m_bossIcon.mainTexture = XCSingleton<ResourceManager>.instance.GetBossIconTexture(XCSingleton<MibeRex.GameManager>.instance.bossController.clientBossData, true);
				}
				else
				{
					m_normalStageIcon.SetActive(true);
					m_bossStageIcon.SetActive(false);
				}
			}

			// No saved clear means this is the first clear; the check runs before
			// UpdateStageClearInfo hands the new clear to UserDataManager.
			if(XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo(m_gameStageData.InternalName) == null)
			{
				GUIStageMapCtrl.PlayOpen = true;
			}

			// Back stars mark stars not earned before: with prevStar 1 and star 3, back star 0 is
			// hidden and back stars 1 and 2 are shown.
			for(int i = 0; i < m_clearStarBack.Length; i++)
			{
				if(i < prevStar)
				{
					m_clearStarBack[i].SetActive(false);
				}
				else
				{
					m_clearStarBack[i].SetActive(true);
				}
			}

			for(int i = 0; i < m_gameStageData.StarRewards.Length; i++)
			{
				if(i < m_rewardItems.Length)
				{
					// Only rewards for newly earned stars are lit. With prevStar 1 and star 3,
					// items 1 and 2 are On and item 0 is Off; rewards beyond the number of item
					// widgets are not shown.
					if(i < star && i >= prevStar)
					{
						m_rewardItems[i].On(m_gameStageData.StarRewards[i].Type, m_gameStageData.StarRewards[i].Param1, m_gameStageData.StarRewards[i].Param2);
					}
					else
					{
						m_rewardItems[i].Off(m_gameStageData.StarRewards[i].Type, m_gameStageData.StarRewards[i].Param1, m_gameStageData.StarRewards[i].Param2);
					}
				}
			}

			if(GameManager.gameStageData != null)
			{
				UpdateStageClearInfo();
			}

			if (PlayerPrefsData.IOSFacebookEnabled)
			{
				m_friendRank.SetStageData(m_gameStageData);
			}
		}

		void UpdateStageClearInfo ()
		{
			StageClearInfo info = XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo(GameManager.gameStageData.InternalName);

			int prevStar = 0;
			if(info != null)
			{
				prevStar = info.Star;
			}
			
			// First-clear rewards are added below only when no saved clear exists.
			bool firstClear = false;
			if(info == null)
			{
				firstClear = true;
			}

			int star = GameManager.gameStageData.GetStar(XCSingleton<MibeRex.GameManager>.instance.Score);


			c2s.StageClear.StageClearInfo clearInfo = new c2s.StageClear.StageClearInfo();
			clearInfo.stage_id = GameManager.gameStageData.ID;
			clearInfo.score = XCSingleton<MibeRex.GameManager>.instance.Score;
			clearInfo.star = star;
			clearInfo.clear_time = XCSingleton<TimeManager>.instance.CurUnixTime;

			for(int i = 0; i < XCSingleton<MibeRex.GameManager>.instance.UsedBooster.Count; i++)
			{
				clearInfo.used_booster.Add(XCSingleton<MibeRex.GameManager>.instance.UsedBooster[i]);
			}

			// The totals add up param1 after ConvertRewardParam1, counting only gold and essence
			// rewards, for the labels below.
			int gold = 0;
			int essence = 0;

			foreach(GameStageData.ClearReward reward in GameManager.gameStageData.ClearRewards)
			{
				c2s.Reward rewardInfo = new c2s.Reward();
				rewardInfo.type = (int)reward.Type;
				rewardInfo.param1 = XCSingleton<UserDataManager>.instance.ConvertRewardParam1(reward.Type, reward.Param1);
				rewardInfo.param2 = XCSingleton<UserDataManager>.instance.ConvertRewardParam2(reward.Type, reward.Param2);
				
				clearInfo.rewards.Add(rewardInfo);

				if(reward.Type == REWARD_TYPE.RT_GOLD)
				{
					gold += rewardInfo.param1;
				}
				else if(reward.Type == REWARD_TYPE.RT_ESSENCE)
				{
					essence += rewardInfo.param1;
				}
			}

			// Star rewards come from GetStarRewards for the range between prevStar and the new
			// star count.
			foreach(GameStageData.StarReward reward in GameManager.gameStageData.GetStarRewards(prevStar, star))
			{
				c2s.Reward rewardInfo = new c2s.Reward();
				rewardInfo.type = (int)reward.Type;
				rewardInfo.param1 = XCSingleton<UserDataManager>.instance.ConvertRewardParam1(reward.Type, reward.Param1);
				rewardInfo.param2 = XCSingleton<UserDataManager>.instance.ConvertRewardParam2(reward.Type, reward.Param2);
				
				clearInfo.rewards.Add(rewardInfo);

				if(reward.Type == REWARD_TYPE.RT_GOLD)
				{
					gold += rewardInfo.param1;
				}
				else if(reward.Type == REWARD_TYPE.RT_ESSENCE)
				{
					essence += rewardInfo.param1;
				}
			}

			if(firstClear)
			{
				foreach(GameStageData.FirstClearReward reward in GameManager.gameStageData.FirstClearRewards)
				{
					c2s.Reward rewardInfo = new c2s.Reward();
					rewardInfo.type = (int)reward.Type;
					rewardInfo.param1 = XCSingleton<UserDataManager>.instance.ConvertRewardParam1(reward.Type, reward.Param1);
					rewardInfo.param2 = XCSingleton<UserDataManager>.instance.ConvertRewardParam2(reward.Type, reward.Param2);
					
					clearInfo.rewards.Add(rewardInfo);

					if(reward.Type == REWARD_TYPE.RT_GOLD)
					{
						gold += rewardInfo.param1;
					}
					else if(reward.Type == REWARD_TYPE.RT_ESSENCE)
					{
						essence += rewardInfo.param1;
					}
				}
			}

			// A total of zero hides its panel; the grid is repositioned afterward so the visible
			// totals close the gap.
			if(gold > 0)
			{
				m_totalGoldObject.SetActive(true);
				m_totalGoldLabel.text = gold.ToString();
			}
			else
			{
				m_totalGoldObject.SetActive(false);
			}

			if(essence > 0)
			{
				m_totalCashObject.SetActive(true);
				m_totalCashLabel.text = essence.ToString();
			}
			else
			{
				m_totalCashObject.SetActive(false);
			}

			m_totalObjectGrid.Reposition();

			clearInfo.turn = XCSingleton<MibeRex.GameManager>.instance.gameCondition.CurrentTurn;
			clearInfo.mix_special = XCSingleton<MibeRex.GameManager>.instance.MixSpecialBlockNumber;

			// Both local handlers receive the record before the session check, so local data
			// changes whether or not the server send succeeds.
			XCSingleton<UserDataManager>.instance.OnStageClear(clearInfo);
			XCSingleton<UserDataManager>.instance.OnStageClearLocal(clearInfo);

			// With a valid session the packet is sent; otherwise ServerSyncManager receives it.
			XCSingleton<NetworkManager>.instance.CheckAndRefreshSession(delegate(bool success) {
				c2s.StageClear req = new c2s.StageClear();
				req.session_key = XCSingleton<SessionManager>.instance.SessionKey;
				req.infos.Add(clearInfo);
				
				if(success)
				{
					XCSingleton<NetworkManager>.instance.SendPacket(req);
				}
				else
				{
					XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(req);
				}
			});

			if(GameManager.gameStageData != null)
			{
				string achievementKey = string.Empty;
				Google2u.ClientStageDataRow stageRow = Google2u.ClientStageData.Instance.GetRow(GameManager.gameStageData.InternalName);
				if(stageRow != null)
				{
					// An empty or missing achievement key skips the unlock.
					achievementKey = stageRow._PGSAchievekey;
					if( !string.IsNullOrEmpty(achievementKey))
					{
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementKey);
					}
				}
			}
		}

	}
}
