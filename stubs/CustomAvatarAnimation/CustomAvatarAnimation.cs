// Stand-in for the CustomAvatarAnimation library (keyframed avatar animations loaded from content and played
// through XNA's IAvatarAnimation). The player keeps real animation time; its bone transforms stay at identity.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    public class Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    public class ExpressionKeyframe
    {
        public TimeSpan Time;
    }

    public class CustomAvatarAnimationData
    {
        public string Name { get; set; }
        public TimeSpan Length { get; set; }
        public List<Keyframe> Keyframes { get; set; }
        public List<ExpressionKeyframe> ExpressionKeyframes { get; set; }
    }

    /// <summary>Reads string Name and int64 Length ticks; the keyframe lists come back empty.</summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            CustomAvatarAnimationData data = new CustomAvatarAnimationData();
            data.Name = input.ReadString();
            data.Length = new TimeSpan(input.ReadInt64());
            data.Keyframes = new List<Keyframe>();
            data.ExpressionKeyframes = new List<ExpressionKeyframe>();
            return data;
        }
    }

    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        /// <summary>The name and keyframes are accepted as given; only the length is used.</summary>
        public CustomAvatarAnimationPlayer(string name, TimeSpan length, IList<Keyframe> keyframes,
            IList<ExpressionKeyframe> expressionKeyframes)
        {
            Length = length;
        }

        public TimeSpan CurrentPosition { get; set; }
        public TimeSpan Length { get; private set; }
        public ReadOnlyCollection<Matrix> BoneTransforms { get { return AvatarAnimation.IdentityBones; } }

        /// <summary>
        /// Moves CurrentPosition by elapsedAnimationTime (negative plays backward). With loop it wraps
        /// within [0, Length); without, it stops at Length going forward and at exactly zero going back.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            CurrentPosition = AvatarAnimation.Advance(CurrentPosition, elapsedAnimationTime, Length, loop);
        }
    }
}
