/*
 * Runs a news ticker and a clock. On wake it loads nine localized headlines and fills the first
 * marquee label with them, and every frame it writes the current local time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewsDesk : MonoBehaviour {
    [SerializeField]
    private UILabel                                     timeLabel;
    [SerializeField]
    private GameObject                                  tickerPanel;
    [SerializeField]
    private GameObject                                  labelPrefab;
    [SerializeField]
    private Vector3                                     offset;
    [SerializeField]
    private float                                       speed;

    public List<Marquee>                                allLabels;
    private List<Hoard.StringUsableWeighted>            news = new List<Hoard.StringUsableWeighted>();
    private Vector3                                     savedStartPosition;

    private void Awake() {
        // Only allLabels[0] is used; its starting position is saved so ResetTicker can move it
        // back.
        savedStartPosition = allLabels[0].transform.localPosition;
        allLabels[0].speed = speed;
        //news localization keys start from 1
        for (int i = 1; i < 10; i++) {
            // Keys run from GS_News_1 to GS_News_9, and the localized text is stored in the
            // spriteName field so the weighted draw helpers can pick it.
            news.Add(new Hoard.StringUsableWeighted(Localization.Get("GS_News_" + i)));
        }
        ResetTicker();
    }

    public void ResetTicker() {
        allLabels[0].label.text = string.Empty;
        allLabels[0].transform.localPosition = savedStartPosition;

        //Fill the ticker label with randomly ordered news items
        for (int i = 1; i < 10; i++) {
            allLabels[0].label.text += news.GetWeightedRandomUnused(null).spriteName + "  ";
        }
    }

    private void Update() {
        // h:mm tt is 12-hour time with an AM/PM designator and no leading zero on the hour.
        timeLabel.text = DateTime.Now.ToString("h:mm tt");
    }
}
