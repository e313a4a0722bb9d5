/*
 * A booster button in the game: Init hides it for locked boosters and for the stages named stage1
 * to stage3, otherwise binds it to the user's booster info. Each frame it shows the remaining
 * count or a plus sign. UseBooster opens the buy panel when none are left, or checks the game
 * state, starts a BoosterDelegate and hides itself. ExecuteBooster and FinishBooster then show the
 * button again.
 */
using UnityEngine;

namespace MibeRex
{
    public class GUIUseBoosterButton : MonoBehaviour
    {
        public string m_internalName;
        UIButton m_uiButton;
        public UITexture m_boosterTexture;
        public UISprite m_boosterSprite;
        public UISprite m_plusSprite;
        public UILabel m_boosterNumber;
        public GameObject m_selectEffect;
        BoosterData m_boosterData;
        public BoosterData boosterData { get { return m_boosterData; } }
        BoosterInfo m_boosterInfo;
        GUIBoosterCtrl m_guiBoosterCtrl;

        Vector3 m_defaultScale;
        int m_btnIndex;

        void Awake()
        {
            m_defaultScale = transform.localScale;
        }

        void Start()
        {
        }

        public void Init(BoosterData boosterData, GUIBoosterCtrl guiBoosterCtrl, int btnIndex)
        {
            // The early returns leave every other field unset, and the object stays inactive.
            if (XCSingleton<UserDataManager>.instance.Booster.IsBoosterOpen(boosterData) == false)
            {
                gameObject.SetActive(false);
                return;
            }

            if (GameManager.gameStageData != null)
            {
                if (GameManager.gameStageData.InternalName.Equals("stage1") || GameManager.gameStageData.InternalName.Equals("stage2") || GameManager.gameStageData.InternalName.Equals("stage3"))
                {
                    gameObject.SetActive(false);
                    return;
                }
            }

            m_internalName = boosterData.InternalName;

            m_btnIndex = btnIndex;
            m_guiBoosterCtrl = guiBoosterCtrl;
            m_uiButton = GetComponent<UIButton>();
            m_boosterData = boosterData;
            // Stored once here; Update and UseBooster read its Count later.
            m_boosterInfo = XCSingleton<UserDataManager>.instance.Booster.GetBoosterInfo(boosterData.InternalName);

            m_boosterTexture.mainTexture = XCSingleton<ResourceManager>.instance.GetBoosterIconTexture(m_boosterData.IconName, true);
            m_boosterSprite.spriteName = m_boosterData.IconName;
        }

        void Update()
        {
            // Everything is hidden first and then the count or the plus sign is turned back on,
            // which also hides the select effect on every frame the button is active.
            m_plusSprite.gameObject.SetActive(false);
            m_boosterNumber.gameObject.SetActive(false);
            m_selectEffect.SetActive(false);

            // A null info or zero count shows the plus sign, meaning the booster has to be bought.
            if (m_boosterInfo != null && m_boosterInfo.Count > 0)
            {
                m_boosterNumber.gameObject.SetActive(true);
                m_boosterNumber.text = m_boosterInfo.Count.ToString();
            }
            else
            {
                m_plusSprite.gameObject.SetActive(true);
            }
        }

        public void UseBooster()
        {
            // With no stock the click opens the buy panel, whatever the game phase.
            if (m_boosterInfo == null || m_boosterInfo.Count <= 0)
            {
                m_guiBoosterCtrl.OpenBuyPanel(m_boosterData);
                return;
            }

            // Use is allowed only while the game accepts input, no other in-game booster is
            // running and no blocks are being dragged.
            if (XCSingleton<GameManager>.instance.gamePhase != GAME_PHASE.INPUTABLE)
                return;

            if (XCSingleton<GameManager>.instance.IsUsingInGameBooster == true)
                return;

            if (XCSingleton<GameManager>.instance.CurInputDelegate.draggingBlocks.Count > 0)
                return;
            
            XCSingleton<GameManager>.instance.RefreshBlockPosition();

            m_selectEffect.SetActive(true);

            // FinishBooster and ExecuteBooster are the callbacks that bring this button back after
            // the booster runs.
            BoosterDelegate boosterDelegate = BoosterDelegate.CreateBoosterDelegate(m_boosterData, FinishBooster, m_btnIndex);
            boosterDelegate.SetExecuteDelegate(ExecuteBooster);

            // The button stays hidden until ExecuteBooster or FinishBooster activates it again.
            gameObject.SetActive(false);
        }


        public void ExecuteBooster()
        {
            XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
            {
                // 부스터 갱신
                c2s.BoosterUse.BoosterUseInfo info = new c2s.BoosterUse.BoosterUseInfo();
                info.booster_id = m_boosterData.ID;
                // Each use consumes exactly one booster.
                info.amount = 1;
                info.use_time = XCSingleton<TimeManager>.instance.CurUnixTime;

                c2s.BoosterUse packet = new c2s.BoosterUse();
                packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
                packet.infos.Add(info);

                // The use is applied to user data inside the callback, whatever the session
                // result, before the send or the error handling.
                XCSingleton<UserDataManager>.instance.OnBoosterUse(info);

                if (success)
                    XCSingleton<NetworkManager>.instance.SendPacket(packet, null, false);
                else
                    XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
            });

            // Runs right after the session check is requested, without waiting for its callback.
            gameObject.SetActive(true);
        }

        public void FinishBooster()
        {
            m_selectEffect.SetActive(false);
            gameObject.SetActive(true);
        }
    }
}
