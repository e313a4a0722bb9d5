namespace MibeRex
{
	/// <summary>
	/// Observer base for plain objects (block functions, game conditions). Every hook is a no-op, and a bool hook returns true: done, the phase may advance.
	/// </summary>
	public class GameObserverNormalClass : IGameObserver
	{
		public virtual void InitGame() { }
		public virtual bool OnUpdateUseReadyBoosterPhase() { return true; }
		public virtual bool OnUpdateWaitForStartPhase() { return true; }
		public virtual void OnStartPhase(GAME_PHASE gamePhase) { }
		public virtual void OnUpdatePhae(GAME_PHASE gamePhase) { }
		public virtual void OnEndPhase(GAME_PHASE gamePhase) { }
		public virtual void OnDamageToBlock(BlockController block, DamageToBlockInfo dmg) { }
		public virtual void OnExplosionBlock(BlockController block) { }
		public virtual void OnDestroyBlock(BlockController block) { }
		public virtual void OnBlockLosing(BlockController block) { }
		public virtual void OnExitBlock(BlockController block) { }
		public virtual void EndGame() { }
		public virtual void OnTurnStart() { }
		public virtual bool OnUpdateTurnStartPhase() { return true; }
		public virtual bool OnUpdateCharacterSkillPhase() { return true; }
		public virtual bool OnUpdateDeleteBlocksPhase() { return true; }
		public virtual void OnTurnEnd() { }
		public virtual bool OnUpdateTurnEndPhase() { return true; }
		public virtual void OnContinueGame(int addTurn) { }
		public virtual bool OnUpdateGameClear() { return true; }
	}
}
