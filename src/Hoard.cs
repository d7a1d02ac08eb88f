/*
 * Fills a front and a back NGUI grid with sprites whose names are drawn from weighted lists, then
 * sets depths, colours, widths and spacing so they read as a cluttered pile. DisplaySprites
 * rebuilds everything from scratch. The first partitionAfter sprites go to the front grid and the
 * rest to the back, each gets a common name, and a random subset of the first customCutoff sprites
 * is then renamed with custom names. The colour fields are shared state, so a later UpdateShading
 * call recolours the current sprites.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//Hoard produces messy psuedo-randomly arranged container for NGUI sprites, intended to make
//good use of the visual bandwidth of the game.
public class Hoard : MonoBehaviour {
    [Serializable]
    public class StringUsableWeighted : ZombieSlamGame.UsableWeighted {
        public string                                       spriteName;

        public StringUsableWeighted(string n) {
            weight = 10;
            spriteName = n;
        }
    }

    private enum Sorting { Left, Middle, Right }

    [SerializeField]
    private GameObject                                      spritePrefab;
    [SerializeField]
    private List<StringUsableWeighted>                      commonSpriteNames;
    [SerializeField]
    private UIGrid                                          frontGrid;
    [SerializeField]
    private UIGrid                                          backGrid;
    [SerializeField]
    private int                                             partitionAfter;
    [SerializeField]
    private float                                           gridSpacingFront;
    [SerializeField]
    private float                                           gridSpacingBack;
    [SerializeField]
    private float                                           gridSpacingFrontFew;
    [SerializeField]
    private int                                             gridSpacingFrontFewCount;
    [SerializeField]
    private bool                                            resizeSprites;
    [SerializeField]
    private int                                             resizeFrontWidth;
    [SerializeField]
    private int                                             resizeBackWidth;
    [SerializeField]
    private Color                                           frontColour;
    [SerializeField]
    private Color                                           backColour;
    [SerializeField]
    private bool                                            backRowGradient;
    [SerializeField]
    private int                                             baseDepth;
    [SerializeField]
    private Sorting                                         sorting;

    private List<UISprite>                                  mAllSprites = new List<UISprite>();
    private List<UISprite>                                  mFrontSprites = new List<UISprite>();
    private List<UISprite>                                  mBackSprites = new List<UISprite>();

    public void DisplayAllCustom(List<string> customSpriteNames) {
        // Passing the name count for all three limits makes every sprite a candidate and renames
        // each one, so only custom names are shown.
        DisplaySprites(customSpriteNames.Count, customSpriteNames, customSpriteNames.Count, customSpriteNames.Count);
    }

    public void DisplaySprites(int numSprites, List<string> customSpriteNames, int numCustomSprites, int customCutoff) {
        commonSpriteNames.ResetUsed();

        NGUITools.DestroyChildren(frontGrid.transform);
        NGUITools.DestroyChildren(backGrid.transform);
        mAllSprites.Clear();
        mFrontSprites.Clear();
        mBackSprites.Clear();

        UIGrid grid = frontGrid;
        for (int i = 0; i < numSprites; i++) {
            // Once i reaches partitionAfter the grid stays the back one; with partitionAfter 0 or
            // less, every sprite goes to the back.
            if (i >= partitionAfter) {
                grid = backGrid;
            }

            GameObject spriteObject = NGUITools.AddChild(grid.gameObject, spritePrefab);
            UISprite newSprite = spriteObject.GetComponent<UISprite>();
            // With no common names, the sprite keeps the prefab's sprite name.
            if (commonSpriteNames.Count > 0) {
                newSprite.spriteName = commonSpriteNames.GetWeightedRandomUnused(null).spriteName;
            }
            if (grid == frontGrid) {
                mFrontSprites.Add(newSprite);
            }
            if (grid == backGrid) {
                mBackSprites.Add(newSprite);
            }
            mAllSprites.Add(newSprite);
        }

        SortSprites(mBackSprites, sorting, baseDepth);
        // Front depths start after all back depths, so every front sprite draws over every back
        // sprite. With 4 back sprites and baseDepth 10, back depths stay within 10 to 13 and front
        // depths start at 14.
        SortSprites(mFrontSprites, sorting, baseDepth + mBackSprites.Count);

        if (backRowGradient) {
            mBackSprites.ForEach((x) => { x.GetComponent<UISprite>().applyGradient = true; });
        }

        List<StringUsableWeighted> customWeighted = new List<StringUsableWeighted>();
        customSpriteNames.ForEach((x) => { customWeighted.Add(new StringUsableWeighted(x)); });

        // After clamping, numCustomSprites is at most the candidate count, so the random picks
        // below never run out. For example, 8 sprites with 3 custom and cutoff 5 gives 3 distinct
        // picks among the first 5 sprites, which are front ones when partitionAfter is 5 or more.
        numCustomSprites = Mathf.Min(numCustomSprites, numSprites);
        numCustomSprites = Mathf.Min(numCustomSprites, customCutoff);
        List<UISprite> sprites = new List<UISprite>();
        customCutoff = Mathf.Min(numSprites, customCutoff);

        for (int i = 0; i < customCutoff; i++) {
            sprites.Add(mAllSprites[i]);
        }

        for (int i = 0; i < numCustomSprites; i++) {
            // Removing each pick makes the choice without repeats.
            UISprite sprite = sprites[UnityEngine.Random.Range(0, sprites.Count)];
            sprites.Remove(sprite);
            sprite.spriteName = customWeighted.GetWeightedRandomUnused(null).spriteName;
        }

        UpdateShading();
        // A small hoard, at or below gridSpacingFrontFewCount sprites, uses the alternate front
        // spacing.
        frontGrid.cellWidth = numSprites <= gridSpacingFrontFewCount ? gridSpacingFrontFew : gridSpacingFront;
        backGrid.cellWidth = gridSpacingBack;
        ResizeSprites();
        frontGrid.repositionNow = true;
        backGrid.repositionNow = true;
    }

    public void UpdateShading() {
        mBackSprites.ForEach((x) => { x.color = backColour; });
        mFrontSprites.ForEach((x) => { x.color = frontColour; });
    }

    public void UpdateShading(Color front, Color back) {
        // Stores the colours so later parameterless calls keep using them.
        backColour = back;
        frontColour = front;
        UpdateShading();
    }

    private void ResizeSprites() {
        if (resizeSprites) {
            foreach (UISprite sprite in mFrontSprites) {
                sprite.GetComponent<UISprite>().width = resizeFrontWidth;
            }
            foreach (UISprite sprite in mBackSprites) {
                sprite.GetComponent<UISprite>().width = resizeBackWidth;
            }
        }
    }

    private void SortSprites(List<UISprite> sprites, Sorting sortingType, int baseDepth) {
        // sprites.Count / 2 is integer division, so 5 sprites give middle 2.
        int middle = Mathf.FloorToInt(sprites.Count / 2);

        for (int i = 0; i < sprites.Count; i++) {
            switch (sortingType) {
                case Sorting.Left:
                    sprites[i].depth = baseDepth + (sprites.Count - 1 - i);
                    break;
                case Sorting.Middle:
                    // Middle peaks at the centre: with 5 sprites the offsets are 0, 1, 2, 1, 0, so
                    // the middle sprite is on top. Left gives the first sprite the highest depth,
                    // and Right gives it to the last.
                    sprites[i].depth = baseDepth + middle - Mathf.Abs(i - middle);
                    break;
                case Sorting.Right:
                    sprites[i].depth = baseDepth + i;
                    break;
            }
        }
    }
}
