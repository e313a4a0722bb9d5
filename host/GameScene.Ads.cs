using UnityEngine;
using MibeRex;

// Ads in the game scene: the game-over popup's continue-by-ad button, and the movie panel that
// opens once the video was watched to the end and whose button continues with the first
// continue's turns (gobooster_turn1), as GUIGameOver leaves the turns to it.
public static partial class GameScene
{
	static partial void BuildAds(GameObject uiRoot, GameManager game, GameGUIManager gui, GUIGameOver over)
	{
		over.m_adPlayBtn.gameObject.name = "AdContinueButton";
		over.m_adPlayBtn.gameObject.AddComponent<UISprite>().spriteName = "AdContinueButton";
		over.m_adPlayBtn.onClick.Add(new EventDelegate(over, "OnContinueByAds"));

		GameObject movie = over.m_adMoviePanel;
		movie.name = "AdMoviePanel";
		movie.AddComponent<GUIInputBlocker>();
		BoosterData turns = DataManager.instance.Booster.GetBoosterData("gobooster_turn1");
		SceneKit.Label(movie, "AdMovieTurns", "+" + turns.EffectParam + DataManager.instance.String.Get("ui_common_turn"));
		SceneKit.Button(movie, "AdMovieOKButton", delegate
		{
			movie.SetActive(false);
			game.Continue(ParseUtil.ConvertInt(turns.EffectParam, 0), turns.ID);
		});
	}
}
