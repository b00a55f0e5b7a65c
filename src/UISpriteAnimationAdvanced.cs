/*
 * Plays a frame animation on a UISprite by stepping through every atlas sprite whose name starts
 * with a prefix, sorted by name. Update advances at most one frame per call, once 1/FPS seconds
 * have built up, in forward, reverse or ping-pong order. When a non-looping run ends, the
 * component disables itself to stop. RebuildSpriteList must run, on Start or when the prefix
 * changes, before frames are shown. Play, Stop and Reset let other code control playback.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UISprite))]
[AddComponentMenu("NGUI/UI/Sprite Animation Advanced")]
public class UISpriteAnimationAdvanced : MonoBehaviour
{
    public enum AnimationMode
    {
        Normal,
        Reverse,
        PingPong,
    }
    public AnimationMode mode;
    public int mFPS = 30;
    public string mPrefix = "";
    public bool loop = true;
    /// <summary>
    /// Direction for PingPong only: false while stepping forward, true while stepping back.
    /// </summary>
    private bool reverse;

    private UISprite mSprite;
    /// <summary>
    /// Seconds built up since the last frame change.
    /// </summary>
    private float mDelta = 0f;
    private int mIndex = 0;

    private List<string> mSpriteNames = new List<string>();

    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

    public string namePrefix
    {
        get
        {
            return mPrefix;
        }
        set
        {
            // Rebuilding only on a real change keeps the frame index when the same prefix is
            // assigned again.
            if (mPrefix != value)
            {
                mPrefix = value;
                RebuildSpriteList();
            }
        }
    }


    // Use this for initialization
    void Start()
    {
        RebuildSpriteList();
    }

    // Update is called once per frame
    void Update()
    {
        // With fewer than two frames, or outside play mode, Update does nothing.
        if (mSpriteNames.Count > 1 && Application.isPlaying)
        {
            mDelta += Time.deltaTime;
            // At 30 FPS the interval is about 0.033 s, so 0.05 s built up advances one frame and
            // carries 0.017 s over. At 0 FPS or less the interval is 0, so a frame advances on
            // every Update and the leftover time is cleared.
            float interval = (mFPS > 0) ? 1f / mFPS : 0f;
            if (interval < mDelta)
            {
                mDelta = (interval > 0f) ? mDelta - interval : 0f;
                switch (mode)
                {
                    case AnimationMode.Normal:
                        // With 4 frames and looping, the index runs 0, 1, 2, 3, 0. Without looping
                        // it stays on 3 and the component disables itself.
                        if (++mIndex >= mSpriteNames.Count)
                        {
                            if (!loop)
                            {
                                mIndex = mSpriteNames.Count - 1;
                                enabled = false;
                            }
                            else
                            {
                                mIndex = 0;
                            }
                        }
                        break;
                    case AnimationMode.Reverse:
                        if (--mIndex < 0)
                        {
                            // Without looping, the animation ends on index 0 and the component
                            // disables itself.
                            if (!loop)
                            {
                                mIndex = 0;
                                enabled = false;
                            }
                            else
                            {
                                mIndex = mSpriteNames.Count - 1;
                            }
                        }
                        break;
                    case AnimationMode.PingPong:
                        if (!reverse)
                        {
                            // On reaching the last frame the direction flips, so the next frames
                            // count down.
                            if (++mIndex >= mSpriteNames.Count - 1)
                            {
                                mIndex = mSpriteNames.Count - 1;
                                reverse = true;
                            }
                        }
                        else
                        {
                            if (--mIndex <= 0)
                            {
                                // Without looping, a ping-pong stops at index 0 after one round
                                // trip.
                                if (!loop)
                                {
                                    reverse = false;
                                    mIndex = 0;
                                    enabled = false;
                                }
                                else
                                {
                                    reverse = false;
                                    mIndex = 0;
                                }

                            }
                        }
                        break;
                }

                // Only the frame chosen after the step is shown, and MakePixelPerfect resizes the
                // sprite to that frame.
                mSprite.spriteName = mSpriteNames[mIndex];
                mSprite.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Rebuild the sprite list first.
    /// </summary>

    void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();

        // Cleared first, so frames from an old prefix are not kept.
        mSpriteNames.Clear();

        if (mSprite != null && mSprite.atlas != null)
        {
            List<UIAtlas.Sprite> sprites = mSprite.atlas.spriteList;

            for (int i = 0, imax = sprites.Count; i < imax; ++i)
            {
                UIAtlas.Sprite sprite = sprites[i];

                // An empty prefix takes every sprite in the atlas.
                if (string.IsNullOrEmpty(mPrefix) || sprite.name.StartsWith(mPrefix))
                {
                    mSpriteNames.Add(sprite.name);
                }
            }
            // Names sort as strings, so numbered frames need numbers of equal width; for example,
            // "run_10" sorts before "run_2".
            mSpriteNames.Sort();
        }

        // Reverse starts at the last frame, and the other modes start at the first.
        if (mode == AnimationMode.Reverse)
        {
            mIndex = mSpriteNames.Count - 1;
        }
        else
        {
            mIndex = 0;
        }
    }

    /// <summary>
    /// Reset the animation to the beginning.
    /// </summary>

    public void Reset()
    {
        // Clears the ping-pong direction and moves to the mode's starting index. The shown sprite
        // does not change until the next frame step.
        reverse = false;

        if (mode == AnimationMode.Reverse)
        {
            mIndex = mSpriteNames.Count - 1;
        }
        else
        {
            mIndex = 0;
        }
    }

    public void Stop()
    {
        // Always shows the first sorted frame, whatever the mode, and disables the component. The
        // index is left unchanged, so Play(false) resumes from where the animation was.
        if (mSpriteNames.Count > 1 && Application.isPlaying)
        {
            reverse = false;
            enabled = false;
            mSprite.spriteName = mSpriteNames[0];
            mSprite.MakePixelPerfect();
        }
    }

    public void Play(bool reset)
    {
        if (reset)
            Reset();
        // Enabling the component lets Update step frames again.
        enabled = true;
    }
}
