using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections.Generic;

/// <summary>
/// A screen that goes through a series of prebuilt prefabs
/// </summary>
public class SequenceScreen : NormalScreen {
    [SerializeField]
    UILabel breadcrumbsLabel;

    public bool sequenceAllowBackOnFirst;
    public bool sequenceHandOnLast;

    /// <summary>
    /// Take away this many from the last after it hits 0, this is handy to treat the Hand as an extension of the sequence that can repeat.
    /// </summary>
    public int sequenceLastOffset;

    /// <summary>
    /// The index in sequenceItems that we are currently looking at.
    /// </summary>
    protected int mIndex = 0;

    /// <summary>
    /// References to the item that we are current looking at.
    /// </summary>
    protected GameObject mCurrent = null;

    /// <summary>
    /// A list of items that represent the sequence, should be toggled off by default.
    /// </summary>
    [SerializeField]
    protected List<GameObject> sequenceItems;

    /// <summary>
    /// Index of the final page the forward button can reach. With 5 items and an offset of 1 it is
    /// 3, so the last item sits past the breadcrumbs and is reached only by the hand.
    /// </summary>
    int lastIndex
    {
        get
        {
            return sequenceItems.Count - 1 - sequenceLastOffset;
        }
    }

    /// <summary>
    /// Turn off all the items in sequenceItems and display the current one.
    /// </summary>
    public override void Show()
    {
        base.Show();

        // Ensure that all the sequence items are toggled off
        sequenceItems.ForEach(x => {
            NGUITools.SetActive(x, false);
        });

        // Runs after every item is switched off, so only the item at mIndex is left visible.
        // mIndex is kept across Show calls.
        RefreshDisplay();
    }

    protected void RefreshDisplay()
    {
        if (sequenceItems.Count == 0)
            return; // there is nothing here

        if (mCurrent != null)
        {
            NGUITools.SetActive(mCurrent, false);
        }

        // mIndex must lie between 0 and Count - 1. The back and forward handlers clamp it before
        // they get here.
        mCurrent = sequenceItems[mIndex];
        NGUITools.SetActive(mCurrent, true);

        RefreshButtons();

        if (breadcrumbsLabel != null)
        {
            string d = string.Empty;
            // Breadcrumbs leave out the trailing offset items. With 5 items and an offset of 1,
            // four dots are drawn.
            for (int i = 0; i < sequenceItems.Count - sequenceLastOffset; i++)
            {
                if (i != 0) d += " ";
                d += mIndex == i ? "[ffffff].[-]" : "[969696FF].[-]";
            }
            breadcrumbsLabel.text = d;
        }
    }

    void RefreshButtons()
    {
        if (mIndex == 0)
        {
            // A first page that is also the last shows the hand when the sequence hands on there.
            showForwardButton = !(sequenceHandOnLast && lastIndex <= 0);
            showHandButton = !showForwardButton;
            showBackButton = sequenceAllowBackOnFirst;
        }
        else
        {
            // Uses >= rather than ==, so the hand still shows if mIndex ends up past lastIndex.
            if (sequenceHandOnLast && mIndex >= lastIndex)
            {
                showForwardButton = false;
                showHandButton = true;
                showBackButton = true;
            }
            else
            {
                showForwardButton = true;
                showHandButton = false;
                showBackButton = true;
            }
        }

        View.common.Display(this);
    }

    public override void BackButtonPressed()
    {
        mIndex -= 1;

        // Stepping back from the first item clamps to 0 and hands control to SequenceGoBack
        // instead of redrawing.
        if (mIndex < 0)
        {
            mIndex = 0;
            SequenceGoBack();
        }
        else
            RefreshDisplay();
    }
    public override void ForwardButtonPressed()
    {
        mIndex += 1;

        // If the last offset allows it, we use a hand
        if (mIndex > lastIndex)
        {
            mIndex = lastIndex;
            SequenceGoForward();
        }
        else
        {
            RefreshDisplay();
        }
    }
    public virtual void SequenceGoBack()
    {
    }
    public virtual void SequenceGoForward()
    {
    }

}        
