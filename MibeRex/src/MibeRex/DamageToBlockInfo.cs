/*
 * Carries one damage request against a block: the block's data and cell, the damage amount, and
 * optional bomb, deletion-ordering and timing settings. Three constructors fill every field, and
 * each one sets NearDamageDirection to CENTER. Only the third sets IsChangeDuration, which marks
 * the three _To durations as meaningful.
 */
using UnityEngine;
using MibeRex;

namespace MibeRex
{
	public struct DamageToBlockInfo
	{
		public BlockData BlockData;
		public CellIndex2 TargetIndex;
		public int Damage;
		public QUAD_DIRECTION NearDamageDirection;

		public bool IsBomb;
		public QUAD_8DIRECTION BombDirection;
		public int DeletingTag;
		public int DeletingOrder;
		public bool IsForcedToBreak;

		public bool IsChangeDuration;
		public float WaitDeletingDuration_To;
		public float AfterDeletingDuration_To;
		public float AfterExplosionDuration_To;

		/// <summary>
		/// With the defaults, a short call such as new DamageToBlockInfo(data, index, 3) gives a
		/// plain hit: not a bomb, bomb direction CENTER, tag 0, order 0, not forced, and no
		/// duration change. Every field is assigned because a C# struct constructor must assign all
		/// fields before it returns.
		/// </summary>
		public DamageToBlockInfo(BlockData blockData, CellIndex2 targetIndex, int damage, bool isBomb = false, QUAD_8DIRECTION bombDirection = QUAD_8DIRECTION.CENTER, int deletingTag = 0, int deletingOrder = 0)
		{
			BlockData = blockData;
			TargetIndex = targetIndex;
			Damage = damage;
			NearDamageDirection = QUAD_DIRECTION.CENTER;
			IsBomb = isBomb;
			BombDirection = bombDirection;
			DeletingTag = deletingTag;
			DeletingOrder = deletingOrder;
			IsForcedToBreak = false;
			IsChangeDuration = false;
			WaitDeletingDuration_To = 0;
			AfterDeletingDuration_To = 0;
			AfterExplosionDuration_To = 0;
		}

        /// <summary>
        /// Takes the same values as the first constructor, all of them required, plus
        /// isForcedToBreak. This is the only constructor that can set that flag to true.
        /// </summary>
        public DamageToBlockInfo(BlockData blockData, CellIndex2 targetIndex, int damage, bool isBomb, QUAD_8DIRECTION bombDirection, int deletingTag, int deletingOrder, bool isForcedToBreak)
        {
            BlockData = blockData;
            TargetIndex = targetIndex;
            Damage = damage;
            NearDamageDirection = QUAD_DIRECTION.CENTER;
            IsBomb = isBomb;
            BombDirection = bombDirection;
            DeletingTag = deletingTag;
            DeletingOrder = deletingOrder;
            IsForcedToBreak = isForcedToBreak;
            IsChangeDuration = false;
            WaitDeletingDuration_To = 0;
            AfterDeletingDuration_To = 0;
            AfterExplosionDuration_To = 0;
        }

		/// <summary>
		/// Chooses timing over ordering. DeletingTag and DeletingOrder are fixed at 0.
		/// IsChangeDuration is set true only here, which is what tells a zero duration passed in
		/// apart from the zeros the other constructors store.
		/// </summary>
		public DamageToBlockInfo(BlockData blockData, CellIndex2 targetIndex, int damage, bool isBomb, QUAD_8DIRECTION bombDirection, float waitDeletingDuration, float afterDeletingDuration, float afterExplosionDuration)
		{
			BlockData = blockData;
			TargetIndex = targetIndex;
			Damage = damage;
			NearDamageDirection = QUAD_DIRECTION.CENTER;
			IsBomb = isBomb;
			BombDirection = bombDirection;

			DeletingTag = 0;
			DeletingOrder = 0;
			IsForcedToBreak = false;
			IsChangeDuration = true;
			WaitDeletingDuration_To = waitDeletingDuration;
			AfterDeletingDuration_To = afterDeletingDuration;
			AfterExplosionDuration_To = afterExplosionDuration;
		}
	}
}
