/*
 * Base class for mixed special-block functions. It reports MIX_SPECIAL as its function type and
 * routes DoSpecialBlockAction to DoMixSpecialBlocksAction, passing itself.
 * DoMixSpecialBlocksAction and MixPlayGridEffect are empty here, so subclasses supply the
 * behaviour by overriding them.
 */
using UnityEngine;

namespace MibeRex
{
	public class MixSpecialBlockFunction : SpecialBlockFunction
	{
		public override BLOCK_FUNCTION_TYPE BlockFunctionType {
			get {
				return BLOCK_FUNCTION_TYPE.MIX_SPECIAL;
			}
		}

		public void SetBlockAB(BlockController a, BlockController b)
		{

		}
		
		public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
		{
			DoMixSpecialBlocksAction(this);
		}

		public virtual void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			
		}
		
		public virtual void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			
		}		
	}
}
