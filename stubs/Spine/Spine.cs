// Stand-in for the Spine runtime (not the real library): skeleton data with named animations of a length, and a
// skeleton that keeps the pose last applied (animation and time) and its clock. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity { }

namespace Spine
{
    public class Event
    {
    }

    /// <summary>
    /// A named animation of a given length in seconds.
    /// </summary>
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        /// <summary>
        /// Poses the skeleton at time (wrapped when looping, else clamped to the duration).
        /// </summary>
        public void Apply(Skeleton skeleton, float lastTime, float time, bool loop, List<Event> events)
        {
            if (loop && Duration > 0f) time %= Duration;
            skeleton.PoseAnimation = this;
            skeleton.PoseTime = Mathf.Clamp(time, 0f, Duration);
        }
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; private set; }

        public SkeletonData(List<Animation> animations) { Animations = animations ?? new List<Animation>(); }

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; private set; }
        public Animation PoseAnimation { get; internal set; }
        public float PoseTime { get; internal set; }
        public float Time { get; private set; }
        public int WorldTransformUpdates { get; private set; }

        public Skeleton(SkeletonData data) { Data = data; }

        public void Update(float delta) { Time += delta; }

        public void UpdateWorldTransform() { WorldTransformUpdates++; }
    }
}
