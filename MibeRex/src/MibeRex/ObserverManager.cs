using System.Collections.Generic;

namespace MibeRex
{
	/// <summary>
	/// Holds the game's observers and passes each game hook on to all of them, in the order they
	/// were added. Calls go over a copy of the list, since observers add or remove themselves in
	/// their callbacks. A bool hook asks every observer (none is skipped, as observers update
	/// their own state there) and is true only when all of them answer true.
	/// </summary>
	public class ObserverManager : XCSingleton<ObserverManager>
	{
		private List<IGameObserver> m_observers = new List<IGameObserver>();

		public void AddGameObserver(IGameObserver observer)
		{
			if (observer == null || m_observers.Contains(observer))
				return;
			m_observers.Add(observer);
		}

		public void RemoveGameObserver(IGameObserver observer)
		{
			m_observers.Remove(observer);
		}

		private IGameObserver[] Observers { get { return m_observers.ToArray(); } }

		public void InitGame() { foreach (IGameObserver o in Observers) o.InitGame(); }
		public void OnStartPhase(GAME_PHASE gamePhase) { foreach (IGameObserver o in Observers) o.OnStartPhase(gamePhase); }
		public void OnUpdatePhae(GAME_PHASE gamePhase) { foreach (IGameObserver o in Observers) o.OnUpdatePhae(gamePhase); }
		public void OnEndPhase(GAME_PHASE gamePhase) { foreach (IGameObserver o in Observers) o.OnEndPhase(gamePhase); }
		public void OnDamageToBlock(BlockController block, DamageToBlockInfo dmg) { foreach (IGameObserver o in Observers) o.OnDamageToBlock(block, dmg); }
		public void OnExplosionBlock(BlockController block) { foreach (IGameObserver o in Observers) o.OnExplosionBlock(block); }
		public void OnDestroyBlock(BlockController block) { foreach (IGameObserver o in Observers) o.OnDestroyBlock(block); }
		public void OnBlockLosing(BlockController block) { foreach (IGameObserver o in Observers) o.OnBlockLosing(block); }
		public void OnExitBlock(BlockController block) { foreach (IGameObserver o in Observers) o.OnExitBlock(block); }
		public void EndGame() { foreach (IGameObserver o in Observers) o.EndGame(); }
		public void OnTurnStart() { foreach (IGameObserver o in Observers) o.OnTurnStart(); }
		public void OnTurnEnd() { foreach (IGameObserver o in Observers) o.OnTurnEnd(); }
		public void OnContinueGame(int addTurn) { foreach (IGameObserver o in Observers) o.OnContinueGame(addTurn); }

		public bool OnUpdateUseReadyBoosterPhase()
		{
			bool done = true;
			foreach (IGameObserver o in Observers) done &= o.OnUpdateUseReadyBoosterPhase();
			return done;
		}

		public bool OnUpdateWaitForStartPhase()
		{
			bool done = true;
			foreach (IGameObserver o in Observers) done &= o.OnUpdateWaitForStartPhase();
			return done;
		}

		public bool OnUpdateTurnStartPhase()
		{
			bool done = true;
			foreach (IGameObserver o in Observers) done &= o.OnUpdateTurnStartPhase();
			return done;
		}

		public bool OnUpdateCharacterSkillPhase()
		{
			bool done = true;
			foreach (IGameObserver o in Observers) done &= o.OnUpdateCharacterSkillPhase();
			return done;
		}

		public bool OnUpdateDeleteBlocksPhase()
		{
			bool done = true;
			foreach (IGameObserver o in Observers) done &= o.OnUpdateDeleteBlocksPhase();
			return done;
		}

		public bool OnUpdateTurnEndPhase()
		{
			bool done = true;
			foreach (IGameObserver o in Observers) done &= o.OnUpdateTurnEndPhase();
			return done;
		}

		public bool OnUpdateGameClear()
		{
			bool done = true;
			foreach (IGameObserver o in Observers) done &= o.OnUpdateGameClear();
			return done;
		}
	}
}
