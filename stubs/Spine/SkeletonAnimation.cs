// Stand-in for the Spine Unity runtime (namespace Spine.Unity): SkeletonAnimation and SkeletonDataAsset.
// Skeleton data file: a JSON text file under Resources, named (without extension) by SkeletonAnimation.dataFile,
// e.g. dataFile "Spine/hero" reads 002_Assets/Resources/Spine/hero.txt (Resources.Load<TextAsset>):
//   { "bones": [ { "name": "attack_point01", "x": 40, "y": 55 } ],
//     "animations": [ { "name": "01_idle+45", "duration": 1.0 }, { "name": "08_die", "duration": 1.5, "event": "end" } ] }
// duration is in seconds (default 1), event is the name of the event raised at the end of each play (default "end").
// Initialize(true) starts AnimationName from the beginning on a new AnimationState; each Update advances it by
// Time.deltaTime * timeScale; at the end of the animation state.Event is raised, and a looping one starts again.
// An AnimationName set in the prefab starts at Awake.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset
    {
        static readonly Dictionary<string, AnimationStateData> _loaded = new Dictionary<string, AnimationStateData>();

        class DataFile
        {
            public List<BoneData> bones;
            public List<Animation> animations;
        }

        public string dataFile;

        public AnimationStateData GetAnimationStateData()
        {
            string key = dataFile ?? string.Empty;
            AnimationStateData stateData;
            if (!_loaded.TryGetValue(key, out stateData))
            {
                TextAsset text = string.IsNullOrEmpty(dataFile) ? null : Resources.Load<TextAsset>(dataFile);
                if (text == null && !string.IsNullOrEmpty(dataFile)) Debug.LogError("Spine data file not found: " + dataFile);
                DataFile data = text != null ? JsonConvert.DeserializeObject<DataFile>(text.text) : new DataFile();
                stateData = new AnimationStateData { skeletonData = new SkeletonData { bones = new ExposedList<BoneData>(data.bones), animations = new ExposedList<Animation>(data.animations) } };
                _loaded[key] = stateData;
            }
            return stateData;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public string dataFile;
        public string AnimationName;
        public bool loop;
        public float timeScale = 1f;

        SkeletonDataAsset _skeletonDataAsset;
        AnimationState _state;
        Animation _current;
        float _time;

        public SkeletonDataAsset skeletonDataAsset
        {
            get { return _skeletonDataAsset ?? (_skeletonDataAsset = new SkeletonDataAsset { dataFile = dataFile }); }
        }

        public AnimationState state { get { return _state; } }

        // the screen shows which animation a character plays (running, jumping, dying...)
        internal override string ScreenText { get { return enabled && !string.IsNullOrEmpty(AnimationName) ? "[spine " + AnimationName + "]" : null; } }

        public void Initialize(bool overwrite)
        {
            if (_state != null && !overwrite) return;
            _state = new AnimationState();
            _current = string.IsNullOrEmpty(AnimationName) ? null : skeletonDataAsset.GetAnimationStateData().skeletonData.FindAnimation(AnimationName);
            _time = 0f;
        }

        void Awake()
        {
            Initialize(false);
        }

        void Update()
        {
            if (_current == null) return;
            _time += Time.deltaTime * timeScale;
            if (_time < _current.duration) return;
            Animation played = _current;
            if (loop) _time -= played.duration;
            else _current = null;
            _state.raise(new TrackEntry(), played.eventName);
        }
    }
}
