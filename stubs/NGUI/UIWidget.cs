// Stand-in for NGUI's widgets: UIWidget, UILabel, UISprite, UITexture (a plain replacement written from the game's calls, not NGUI's code).
using UnityEngine;

/// <summary>A widget keeps its colour (alpha is the colour's alpha), and size.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	/// <summary>Border sizes: x left, y bottom, z right, w top.</summary>
	public Vector4 border;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	/// <summary>Sizes the widget to its texture.</summary>
	public void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

/// <summary>An atlas of sprites; the game only passes it around and sets it on sprites.</summary>
public class UIAtlas : MonoBehaviour
{
}
