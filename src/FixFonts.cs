/*
 * Editor context-menu tools that scan every UILabel under this object, inactive ones included, and
 * log font details. One logs the names of labels with no bitmap font. The other counts labels by
 * the first name of their true-type font, tracks the largest size used for each font and which
 * labels use it, and logs every bold, italic or bold-italic label.
 */
using UnityEngine;

using System.Collections.Generic;

public class FixFonts : MonoBehaviour
{
    public UIFont bebasf, otherf;

    [ContextMenu("Fix the fonts")]
    public void FixTheFonts()
    {
        UILabel[] children = gameObject.GetComponentsInChildren<UILabel>(true);
        foreach (UILabel l in children)
        {
            if (l.bitmapFont == null)
            {
                Debug.Log(l.name);
            }
        }
    }

    [ContextMenu("Font Usage")]
    public void FontUsage()
    {
        UILabel[] children = gameObject.GetComponentsInChildren<UILabel>(true);
        int bebas = 0;
        int bebasmax = 0;
        List<UILabel> bebasmaxuse = new List<UILabel>();  

        int other = 0;
        int othermax = 0;
        List<UILabel> othermaxuse = new List<UILabel>();  

        foreach (UILabel l in children)
        {
            // Only the first entry in fontNames is compared; a label with no true-type font, or
            // with any other first name, goes to the else branch and is logged with "oops".
            if (l.trueTypeFont != null && l.trueTypeFont.fontNames[0] == "Bebas")
            {
                bebas += 1;
                // A larger size clears the list before the equality check adds the label, so the
                // list only ever holds labels at the current maximum; sizes 20, 30, 30 leave the
                // two size-30 labels.
                if (l.fontSize > bebasmax)
                {
                    bebasmax = l.fontSize;
                    bebasmaxuse.Clear();
                }
                if (l.fontSize == bebasmax)
                    bebasmaxuse.Add(l);
            }
            else if (l.trueTypeFont != null && l.trueTypeFont.fontNames[0] == "PT Sans")
            {
                other += 1;
                if (l.fontSize > othermax)
                {
                    othermax = l.fontSize;
                    othermaxuse.Clear();
                }
                if (l.fontSize == othermax)
                    othermaxuse.Add(l);
            }
            else
            {
                Debug.Log("oops " + l.name);
            }
            // These style checks run for every label, whichever font branch it took.
            if (l.fontStyle == FontStyle.Bold)
            {
                Debug.Log("b: " + l.gameObject.name);
            }
            if (l.fontStyle == FontStyle.Italic)
            {
                Debug.Log("i: " + l.gameObject.name);
            }
            if (l.fontStyle == FontStyle.BoldAndItalic)
            {
                Debug.Log("bi: " + l.gameObject.name);
            }

        }

        // When no label matched a font, its count and max both stay 0 and no names follow.
        Debug.Log("\nBebas " + bebas + " max: " + bebasmax);
        foreach (UILabel l in bebasmaxuse)
        {
            Debug.Log(l.name + " " + l.fontSize);
        }
        Debug.Log("\nother " + other + " max: " + othermax);
        foreach (UILabel l in othermaxuse)
        {
            Debug.Log(l.name);
        }
    }
}
