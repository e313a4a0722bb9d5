using UnityEngine;

// "Loading": GUILoadingCtrl on its UI root (kept while the next scene loads), with three tips.
public static class LoadingScene
{
	public const string Name = "Loading";

	public static void Build()
	{
		GameObject root = SceneKit.Root("Loading UI Root", typeof(UIRoot), typeof(GUILoadingCtrl));
		GUILoadingCtrl loading = root.GetComponent<GUILoadingCtrl>();
		loading.m_uiRoot = root;
		loading.m_tipObjects = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			loading.m_tipObjects[i] = SceneKit.Child(root, "Tip" + (i + 1), typeof(UISprite));
			loading.m_tipObjects[i].GetComponent<UISprite>().spriteName = "loading_tip" + (i + 1);
		}
		SceneKit.Activate(root);
	}
}
