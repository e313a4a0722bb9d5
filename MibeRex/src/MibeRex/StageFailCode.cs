/*
 * Integer codes for the ways a stage can end without being cleared: game over, user exit or user
 * retry.
 */
using UnityEngine;

namespace MibeRex
{
    public class StageFailCode
    {
        public const int GAME_OVER = 10000;

        public const int USER_EXIT = 10001;

        public const int USER_RETRY = 10002;

        public StageFailCode()
        {
        }
    }
} // namespace MibeRex
