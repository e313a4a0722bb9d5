/*
 * Finds which friend's stage score the player's latest points passed, for the friend popup in
 * OnDeleteDecision.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region FreindAttack_Func
        public System.Collections.Generic.List<FriendInfo> FriendList { get; protected set; }

        /// <summary>
        /// Returns the friend with the highest stage score between prevScore and newScore
        /// inclusive; findScore rises with each hit, so friends at 120 and 150 with a jump from 100
        /// to 160 give the 150 one. FriendList must be set by InitGame.
        /// </summary>
        private FriendInfo GetPassedFriend(int prevScore, int newScore)
        {
            FriendInfo passedFriend = null;
            int findScore = prevScore;
            foreach (var item in FriendList)
            {
                var stageInfo = item.GetStageInfo(gameStageData.ID);
                if (stageInfo == null)
                    continue;

                if (stageInfo.Score >= findScore && stageInfo.Score <= newScore)
                {
                    findScore = stageInfo.Score;
                    passedFriend = item;
                }
            }
            return passedFriend;
        }
        #endregion
    }
}
