// Stand-in for the Spine runtime (namespace Spine): skeleton data (bones with their setup positions, animations
// with their durations), AnimationStateData, and AnimationState whose Event reports, with a TrackEntry and an
// Event, the end of each play of an animation (see Spine.Unity.SkeletonAnimation).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items;

        public ExposedList(List<T> items) { Items = items != null ? items.ToArray() : new T[0]; }

        public int Count { get { return Items.Length; } }
    }

    public class BoneData
    {
        public string name;
        public float x;
        public float y;
    }

    public class Animation
    {
        public string name;
        public float duration = 1f;
        [JsonProperty("event")] public string eventName = "end";
    }

    public class SkeletonData
    {
        public ExposedList<BoneData> bones;
        public ExposedList<Animation> animations;

        public ExposedList<BoneData> Bones { get { return bones; } }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation a in animations.Items) if (a.name == animationName) return a;
            return null;
        }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData;
    }

    public class EventData
    {
        public string name;

        public override string ToString() { return name; }
    }

    public class Event
    {
        public EventData data;
    }

    public class TrackEntry { }

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationState
    {
        /// <summary>
        /// The Spine runtime reports the end of each play through Complete; its Event carries only
        /// events keyed in the animation.
        /// </summary>
        public event TrackEntryEventDelegate Event;

        internal void raise(TrackEntry entry, string eventName)
        {
            if (Event != null) Event(entry, new Event { data = new EventData { name = eventName } });
        }
    }
}
