// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UI2DSprite, UILabel): they keep the values set on them.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
}

public abstract class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}
