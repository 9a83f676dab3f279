// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and sprite atlas: they keep their state, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

[System.Serializable]
public class UISpriteData
{
    public string name;
    public int x, y, width, height;
}

// Holds the sprite list a UISprite looks its sprite up in; the host fills spriteList.
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData s in spriteList) if (s != null && s.name == name) return s;
        return null;
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    public float fillAmount = 1f;

    // Null when there is no atlas or the atlas has no sprite of this name.
    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
