/*
 * Each network provider keeps this contract: init, load, show, and results through two events.
 */
using System;

namespace JALMENIA.Advertisement {
	public interface AdProvider {

		event Action<Result> AdFinished;
		event Action<Result> AdLoaded;

		void Init();
		void Load();
		void Show();

		AdNetwork Network { get; }
	}
}
