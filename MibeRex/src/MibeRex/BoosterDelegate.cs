/*
 * Base for boosters, driven by a factory that picks the subclass from the booster data's effect
 * type. The factory runs Init with GameManager.instance, then InitBooster. InitBooster stores the
 * data, the finish callback and the button index, registers the booster with GameManager and
 * ObserverManager, and then calls the OnInitBooster hook. ExecuteBooster runs the subclass effect
 * and then the optional execute callback. DisableBooster and FinishBooster both fire the finish
 * callback: the first unregisters through FinishInput and runs OnDisableBooster, the second ends
 * through SetEndInput.
 */
using MibeRex;

namespace MibeRex
{
    public class BoosterDelegate : GameObserverInputDelegate
    {
        public delegate void ResponseDelegate();

        protected int m_btnIndex = 0;
        protected BoosterData m_boosterData = null;
        /// <summary>
        /// Fired by both DisableBooster and FinishBooster; may be null, in which case nothing is
        /// notified.
        /// </summary>
        protected ResponseDelegate m_finishDelegate = null;
        /// <summary>
        /// Optional; set only through SetExecuteDelegate and run after the subclass effect.
        /// </summary>
        protected ResponseDelegate m_executeDelegate = null;

        /// <summary>
        /// Effect types without a case leave booster null, so null is returned and nothing is
        /// registered.
        /// </summary>
        public static BoosterDelegate CreateBoosterDelegate(BoosterData data, ResponseDelegate response, int btnIndex)
        {
            BoosterDelegate booster = null;

            switch (data.EffectType)
            {
                case BoosterData.EFFECT_TYPE.BET_ADD_TURN:
                    booster = new ReadyBoosterAddTurn();
                    break;

                case BoosterData.EFFECT_TYPE.BET_CREATE_SPECIAL_BLOCK:
                    booster = new ReadyBoosterCreateSpecialBlock();
                    break;

                case BoosterData.EFFECT_TYPE.BET_DESTROY_BLOCK:
                    booster = new ReadyBoosterDestroyBlock();
                    break;

                case BoosterData.EFFECT_TYPE.BET_RESPAWN_PROB:
                    booster = new ReadyBoosterRespawnProb();
                    break;

                case BoosterData.EFFECT_TYPE.BET_IN_GAME_BOMB_1:
                    booster = new InGameBomb1();
                    break;

                case BoosterData.EFFECT_TYPE.BET_IN_GAME_BOMB_2:
                    booster = new InGameBomb2();
                    break;

                case BoosterData.EFFECT_TYPE.BET_IN_GAME_BOMB_3:
                    booster = new InGameBomb3();
                    break;

                case BoosterData.EFFECT_TYPE.BET_IN_GAME_BOMB_4:
                    booster = new InGameBomb4();
                    break;
            }

            if (booster == null)
            {
                return null;
            }

            // Init runs before InitBooster, so base setup is done before registration and before
            // the OnInitBooster hook.
            booster.Init(GameManager.instance);
            booster.InitBooster(data, response, btnIndex);
            return booster;
        }

        /// <summary>
        /// Reads m_boosterData, so InitBooster must have run first.
        /// </summary>
        public bool IsInGameBooster
        {
            get
            {
                if (m_boosterData.Type == BoosterData.TYPE.BT_INGAME)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 공통 
        /// </summary>
        /// <param name="boosterData"></param>
        public void InitBooster(BoosterData boosterData, ResponseDelegate responseDelegate, int btnIndex = 0)
        {
            // Shared setup for every booster type; the button index defaults to 0 when not given.
            m_boosterData = boosterData;
            m_finishDelegate = responseDelegate;
            m_btnIndex = btnIndex;

            // add delegate
            GameManager.instance.RegisterBoosterDelegate(this);
            // FinishInput removes the booster from both of these registries.
            ObserverManager.instance.AddGameObserver(this);

            // Called last so the subclass hook sees the stored data, callback and button index.
            OnInitBooster();
        }

        public void SetExecuteDelegate(ResponseDelegate responseDelegate)
        {
            m_executeDelegate = responseDelegate;
        }

        protected virtual void OnInitBooster() 
        {

        }
        
        public void ExecuteBooster()
        {
            OnExecuteBooster();
            // The callback runs only after OnExecuteBooster has applied the subclass effect.
            if (m_executeDelegate != null)
            {
                m_executeDelegate();
            }
        }
        protected virtual void OnExecuteBooster() 
        {
        }

        public void DisableBooster()
        {
            // The caller is notified first, then the booster is unregistered, and only then does
            // the subclass clean up.
            if (m_finishDelegate != null)
            {
                m_finishDelegate();
            }
            FinishInput();
            OnDisableBooster();
        }
        protected virtual void OnDisableBooster() 
        {
        }

        public void FinishBooster()
        {
            if (m_finishDelegate != null)
            {
                m_finishDelegate();
            }
            // Unlike DisableBooster, this skips OnDisableBooster and ends through SetEndInput
            // instead of calling FinishInput here.
            SetEndInput();
        }

        /// <summary>
        /// Undoes the two registrations made in InitBooster.
        /// </summary>
        public override void FinishInput()
        {
            GameManager.instance.ClearBoosterDelegate(this);
            ObserverManager.instance.RemoveGameObserver(this);
        }

    }
}
