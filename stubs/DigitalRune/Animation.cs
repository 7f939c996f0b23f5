// Stand-in for DigitalRune Animation's character types (DigitalRune.Animation.Character), as far as the avatar ragdoll
// (never started by the game) names them. They hold no bone data.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace DigitalRune.Animation.Character
{
    public class Skeleton
    {
    }

    public struct SrtTransform
    {
        public static SrtTransform FromMatrix(Matrix matrix) { return new SrtTransform(); }
    }

    public class SkeletonPose
    {
        public Skeleton Skeleton { get; private set; }

        public static SkeletonPose Create(Skeleton skeleton) { return new SkeletonPose { Skeleton = skeleton }; }

        public void SetBoneTransform(int boneIndex, SrtTransform boneTransform) { }
    }

    public class AvatarPose
    {
        public AvatarPose(AvatarRenderer avatarRenderer) { }

        public SkeletonPose SkeletonPose { get; } = SkeletonPose.Create(new Skeleton());
    }
}
