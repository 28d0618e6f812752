using UnityEngine;

/// <summary>
/// Lays its children out side by side in a row, centred, each as wide as its UIElement.
/// </summary>
public class UIFlowLayout : UIElement
{
    public void DoLayout()
    {
        float totalWidth = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            totalWidth += GetWidth(transform.GetChild(i));
        }

        float x = -totalWidth * 0.5f;
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            var width = GetWidth(child);
            child.localPosition = new Vector3(x + width * 0.5f, 0, child.localPosition.z);
            x += width;
        }
    }

    private static float GetWidth(Transform child)
    {
        var element = child.GetComponent<UIElement>();
        return element == null ? 0 : element.Size.x;
    }
}
