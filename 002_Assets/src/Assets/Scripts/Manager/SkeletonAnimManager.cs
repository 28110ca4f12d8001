/*
 * Gives callers, through the static Instance set by the constructor, bone lookups and playback for
 * Spine skeletons. Bone and animation queries match by substring against the skeleton data asset's
 * setup data, not against the live pose. PlaySpineAnimation resolves a partial animation name,
 * restarts the skeleton and subscribes OnEvent. OnEvent fires one stored callback on the first
 * event whose data text contains none of "shoot", "attack", "dash" or "cut". The callback field is
 * shared by all calls, so a later call with a callback replaces one still pending.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class SkeletonAnimManager
{
    #region Variables
    private Action _onSpineAnimEndCallback;
    public static SkeletonAnimManager Instance;
    #endregion

    public SkeletonAnimManager() {
        Instance = this;
    }

    /// <summary>
    /// Counts every bone whose name contains boneName: bones "shoot1" and "shoot2" searched with
    /// "shoot" give 2. Returns -1 for a null animation or an empty name, and 0 when the state data
    /// is null.
    /// </summary>
    public int FindShootPosCnt(SkeletonAnimation animation, string boneName) {
        int cnt = 0;
        if(null == animation) {
            return -1;
        }

        if(string.IsNullOrEmpty(boneName)) {
            return -1;
        }

        Spine.AnimationStateData stateData = animation.skeletonDataAsset.GetAnimationStateData();
        if(null != stateData) {
            for (int i = 0; i < stateData.skeletonData.Bones.Count; ++i) {
                if (stateData.skeletonData.bones.Items[i].name.Contains(boneName)) {
                    cnt++;
                }
            }
        }
        return cnt;
    }

    public Vector3 FindSpineBonePos(SkeletonAnimation animation, string boneName) {
        if (null == animation) {
            return Vector3.zero;
        }

        if (string.IsNullOrEmpty(boneName)) {
            return Vector3.zero;
        }

        Spine.AnimationStateData stateData = animation.skeletonDataAsset.GetAnimationStateData();      
        if(null != stateData) {
            for(int i = 0; i < stateData.skeletonData.Bones.Count; ++i) {
                if(stateData.skeletonData.bones.Items[i].name.Contains(boneName)) {
                    Vector2 vPos = new Vector2(stateData.skeletonData.bones.Items[i].x, stateData.skeletonData.bones.Items[i].y);
                    // The first matching bone's setup x and y are multiplied by the GameObject's
                    // local scale, so bone (2, 3) at scale (0.5, 0.5) gives (1, 1.5), with z 0
                    // from the Vector2 conversion; Vector3.zero also stands for no match or bad
                    // input.
                    return new Vector2(animation.gameObject.transform.localScale.x * vPos.x, animation.gameObject.transform.localScale.y * vPos.y);
                }
            }
        }
        return Vector3.zero;
    }

    public void PlaySpineAnimation(SkeletonAnimation spineAnimation, string aniName, bool isLoop, float timescale, Action onEndCallback = null) {
        if(null != onEndCallback) {
            // A null callback leaves any earlier pending callback in place.
            _onSpineAnimEndCallback = onEndCallback;
        }

        if(null != spineAnimation) {
            spineAnimation.AnimationName = findSpineAnimationName(spineAnimation, aniName);
            spineAnimation.loop = isLoop;
            spineAnimation.timeScale = timescale;
            // Initialize(true) rebuilds the animation state, so OnEvent is subscribed after it, on
            // the new state.
            spineAnimation.Initialize(true);
            spineAnimation.state.Event += OnEvent;
        }
    }

    private string findSpineAnimationName(SkeletonAnimation animation, string name) {
        if (null == animation) {
            return string.Empty;
        }

        if (string.IsNullOrEmpty(name)) {
            return string.Empty;
        }

        Spine.AnimationStateData stateData = animation.skeletonDataAsset.GetAnimationStateData();
        if (null != stateData) {
            for (int i = 0; i < stateData.skeletonData.animations.Count; ++i) {
                // The first animation whose name contains the text wins; with no match the empty
                // name is returned.
                if (stateData.skeletonData.animations.Items[i].name.Contains(name)) {
                    return stateData.skeletonData.animations.Items[i].name;
                }
            }
        }

        return string.Empty;
    }

    private void OnEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
        if (e.data.ToString().Contains("shoot") == true) {
            return;
        }

        if(e.data.ToString().Contains("attack") == true) {
            return;
        }

        if (e.data.ToString().Contains("dash") == true) {
            return;
        }

        if (e.data.ToString().Contains("cut") == true) {
            return;
        }

        // The field is cleared before the call, so the callback runs once even if more events
        // arrive, and it may register a new callback.
        if (null != _onSpineAnimEndCallback) {
            Action onEndCallback = _onSpineAnimEndCallback;
            _onSpineAnimEndCallback = null;
            onEndCallback();
        }
    }
}
