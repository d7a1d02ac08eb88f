/*
 * On start, gives the sibling UIButton no hover or pressed colour change.
 */
using UnityEngine;

public class CopyNormalToHoverPressed : MonoBehaviour
{
    void Start()
    {
        UIButton button = GetComponent<UIButton>();
        button.hover = button.defaultColor;
        button.pressed = button.defaultColor;
    }
}
