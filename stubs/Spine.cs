// Stand-in for Spine's Unity runtime, an animation renderer that can't run here. It keeps only the
// name of the animation playing now; there is no art.
namespace Spine
{
    public class AnimationState
    {
        internal string current;

        public void SetAnimation(int trackIndex, string animationName, bool loop) => current = animationName;

        // With no art an animation has no length, so a queued one plays at once.
        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay) => current = animationName;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();
        public string AnimationName => state.current;
    }
}
