/*
 * Block function that counts turn starts and, after a start delay, swaps its block's data for the
 * named other data at a fixed turn interval.
 */
using Google2u;
namespace MibeRex
{
    public class ChangeToOtherBlockDataFunction : BlockFunctionDelegate
    {
        int curStartingDelay = 0;
        int curTurn = 0;

        public override void OnStartPhase(GAME_PHASE phase)
        {
            if (phase == GAME_PHASE.TURNSTART) {
                // Example: with ChangeStartTurn 2 and ChangeWaitTurn 3, the first two turn starts
                // only fill the delay. The fifth triggers the swap, and every third one after that
                // while those values hold.
                if (curStartingDelay < blockController.GetBlockData().ChangeStartTurn) {
                    ++curStartingDelay;
                    return;
                }

                ++curTurn;
                if (curTurn >= blockController.GetBlockData().ChangeWaitTurn) {
                    curTurn = 0;
                    ChangeToOtherBlock();
                }
            }
        }

        public void ChangeToOtherBlock()
        {
            blockController.ChangeBlockData(XCSingleton<ResourceManager>.instance.GetBlockData(blockController.GetBlockData().OtherBlockDataName));
        }
    }
}
