using UnityEngine;

// Every scene and prefab builder, registered under the names the code loads; the boot that tests share.
public static class Scenes
{
	public static void RegisterAll()
	{
		Engine.RegisterScene(StartScene.Name, StartScene.Build);
		Engine.RegisterScene(LoadingScene.Name, LoadingScene.Build);
		Engine.RegisterScene(LobbyScene.Name, LobbyScene.Build);
		Engine.RegisterPrefab(LobbyScene.StageMapPath, LobbyScene.StageMap);
		LobbyScene.RegisterBoxPrefabs();
		Engine.RegisterPrefab("MibeRex/RankStarMove", LobbyScene.RankStarMove);
		GameScene.RegisterPrefabs();
		Engine.RegisterScene("MibeRex", GameScene.Build);
	}

	// A fresh start of the app: engine and stand-ins reset, the device's language, the first scene.
	public static void Boot(string dataPath, string resourcesRoot, StandInSettings settings, SystemLanguage language)
	{
		Engine.Reset(dataPath, resourcesRoot);
		StandIns.Install(settings);
		Application.systemLanguage = language;
		RegisterAll();
		Engine.LoadScene(StartScene.Name);
	}
}
