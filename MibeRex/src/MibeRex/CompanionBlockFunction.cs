/*
 * Block function that, when its own block takes damage, passes the same damage info to each block
 * in the neighbouring cells on its data's layer; damage to other blocks is ignored.
 */
namespace MibeRex
{
    public class CompanionBlockFunction : BlockFunctionDelegate
    {

        public override void OnDamageToBlock(BlockController block, DamageToBlockInfo dmg)
        {
            if (block != this.blockController) {
                return;
            }

            CellIndex2[] directions = GameManager.instance.GetNearCellArray(blockController.CellIndex);

            for (int i = 0; i < directions.Length; ++i) {
                CellIndex2 index = blockController.CellIndex + directions[i];
                BlockController blkCtrl = GameManager.instance.GetBlockByXY(index.x, index.y, blockController.GetBlockData().BlockLayer);

                if (blkCtrl == null) {
                    continue;
                }

                blkCtrl.DamageToBlock(dmg, false, false);
            }
        }
    }
}
