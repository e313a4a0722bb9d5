/*
 * Recolours every block that shares this block's type to the next type in the stage's respawn
 * cycle, and previews the same set on the preview grid. When the stage's respawn list has entries,
 * the next type comes from that list. Otherwise it is the enum value after the current one,
 * wrapping to BLOCK_1.
 */
using UnityEngine;


namespace MibeRex
{
    public class BlockColoringFunction : SpecialBlockFunction
    {
        public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {

            BLOCK_TYPE blockType = blockController.BlockType;

            if (XCSingleton<GameManager>.instance.CurrentStageData.RespawnBlockTypes.Count > 0)
            {
                // FindIndex gives -1 when the current type is absent, so adding 1 starts at index
                // 0. Example: with list [BLOCK_1, BLOCK_3, BLOCK_4], current BLOCK_3 gives index
                // 2, which is BLOCK_4. Current BLOCK_4 gives 3, which wraps to 0, which is
                // BLOCK_1.
                int nextIndex = XCSingleton<GameManager>.instance.CurrentStageData.RespawnBlockTypes.FindIndex(x =>
                {
                    if (x == blockController.BlockType)
                    {
                        return true;
                    }
                    return false;
                }) + 1;
                if (nextIndex >= XCSingleton<GameManager>.instance.CurrentStageData.RespawnBlockTypes.Count || nextIndex < 0)
                {
                    nextIndex = 0;
                }
                blockType = XCSingleton<GameManager>.instance.CurrentStageData.RespawnBlockTypes[nextIndex];
                
            }
            else
            {
                blockType = blockController.BlockType + 1;
            }
            // Wraps the enum increment back to BLOCK_1, and does the same for any list entry equal
            // to MaxBlockType.
            if (blockType == (BLOCK_TYPE)GameManager.MaxBlockType)
            {
                blockType = BLOCK_TYPE.BLOCK_1;
            }

            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                BlockController target = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
                if (target == null)
                {
                    continue;
                }

                if (target.BlockType == blockController.BlockType)
                {
                    // A fresh default block of the new type is created on the target's cell before
                    // the old block is removed.
                    XCSingleton<GameManager>.instance.CreateBlock(XCSingleton<ResourceManager>.instance.GetDefaultBlockData(blockType), target.CellIndex, null);
                    target.RemoveBlock(false);
                }

            }


        }

        public override void PlayGridEffect(bool isBomb, QUAD_8DIRECTION direction)
        {

            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                
                // Converts the linear index into x and y using the board's width and height, so
                // the preview grid can be queried.
                CellIndex2 cellIndex = new CellIndex2(i, GameManager.MaxWidth, GameManager.MaxHeight);

                BlockController target = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cellIndex.x, cellIndex.y);

                if (target == null)
                {
                    continue;
                }


                if (target.BlockType == blockController.BlockType)
                {
                    target.PlayGridEffect(isBomb, QUAD_8DIRECTION.CENTER);
                }

            }

        }
    }
}
