using UnityEngine;

/// <summary>
/// A sprite drawn with a colour and one of its material variants.
/// </summary>
public class UISprite : MonoBehaviour
{
    [SerializeField] private Color color = Color.white;

    public int materialIndex;

    public Color Color
    {
        get { return color; }
        set { color = value; }
    }
}
