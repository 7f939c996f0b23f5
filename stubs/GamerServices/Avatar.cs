// Stand-in for XNA's avatar types (Microsoft.Xna.Framework.GamerServices, assembly Microsoft.Xna.Framework.Avatar),
// which MonoGame does not have. Descriptions are random bytes, the renderer is always Ready and draws nothing,
// animations keep real time and give 71 identity bone transforms.
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        const int Size = 1021;

        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        /// <summary>The bytes that describe the avatar; they round-trip through the constructor.</summary>
        public byte[] Description { get; private set; }

        public bool IsValid { get { return Description != null && Description.Length == Size; } }

        /// <summary>Height in metres, between 1.5 and 1.85, taken from the first byte.</summary>
        public float Height
        {
            get { return Description != null && Description.Length > 0 ? 1.5f + Description[0] * 0.35f / byte.MaxValue : 1.7f; }
        }

        public static AvatarDescription CreateRandom()
        {
            return Create(new Random());
        }

        /// <summary>Completes at once (calling the callback) with a description fixed by the gamertag.</summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            int seed = 17;
            foreach (char c in gamer == null || gamer.Gamertag == null ? "" : gamer.Gamertag)
                seed = seed * 31 + c;
            TaskCompletionSource<AvatarDescription> request = new TaskCompletionSource<AvatarDescription>(state);
            request.SetResult(Create(new Random(seed)));
            if (callback != null)
                callback(request.Task);
            return request.Task;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return ((Task<AvatarDescription>)result).Result;
        }

        static AvatarDescription Create(Random random)
        {
            byte[] data = new byte[Size];
            random.NextBytes(data);
            return new AvatarDescription(data);
        }
    }

    public enum AvatarRendererState
    {
        Ready,
    }

    /// <summary>Bone indices as XNA numbers them (only the ones the game names).</summary>
    public enum AvatarBone
    {
        BackLower = 1,
        Head = 19,
        SpecialRight = 49,
    }

    public class AvatarRenderer
    {
        public const int BoneCount = 71;

        static readonly ReadOnlyCollection<int> parentBones;
        static readonly ReadOnlyCollection<Matrix> bindPose;

        // Every bone hangs from a lower-numbered one. Bind poses put the hips, head and right hand
        // about where a standing avatar has them; all other bones sit on their parent.
        static AvatarRenderer()
        {
            int[] parents = new int[BoneCount];
            Matrix[] pose = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++)
            {
                parents[i] = i - 1;
                pose[i] = Matrix.Identity;
            }
            parents[5] = 1; parents[19] = 5; parents[16] = 5; parents[28] = 16; parents[49] = 28;
            pose[1] = Matrix.CreateTranslation(0f, 0.9f, 0f);
            pose[5] = Matrix.CreateTranslation(0f, 0.35f, 0f);
            pose[19] = Matrix.CreateTranslation(0f, 0.35f, 0f);
            pose[16] = Matrix.CreateTranslation(-0.18f, 0.2f, 0f);
            pose[28] = Matrix.CreateTranslation(-0.05f, -0.3f, 0f);
            pose[49] = Matrix.CreateTranslation(0f, -0.3f, 0.1f);
            parentBones = new ReadOnlyCollection<int>(parents);
            bindPose = new ReadOnlyCollection<Matrix>(pose);
        }

        public AvatarRenderer(AvatarDescription description, bool useLoadingEffect = false)
        {
        }

        public AvatarRendererState State { get { return AvatarRendererState.Ready; } }

        public ReadOnlyCollection<int> ParentBones { get { return parentBones; } }

        public ReadOnlyCollection<Matrix> BindPose { get { return bindPose; } }

        public Vector3 LightDirection { get; set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public void Draw(IAvatarAnimation animation)
        {
        }
    }

    public interface IAvatarAnimation
    {
        TimeSpan CurrentPosition { get; set; }
        TimeSpan Length { get; }
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    public enum AvatarAnimationPreset
    {
        Stand6,
        Wave,
    }

    public class AvatarAnimation : IAvatarAnimation
    {
        internal static readonly ReadOnlyCollection<Matrix> IdentityBones =
            new ReadOnlyCollection<Matrix>(Array.ConvertAll(new int[AvatarRenderer.BoneCount], i => Matrix.Identity));

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
        }

        public TimeSpan CurrentPosition { get; set; }
        public TimeSpan Length { get { return TimeSpan.FromSeconds(3); } }
        public ReadOnlyCollection<Matrix> BoneTransforms { get { return IdentityBones; } }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            CurrentPosition = Advance(CurrentPosition, elapsedAnimationTime, Length, loop);
        }

        /// <summary>
        /// Moves position by elapsed (which may be negative). Looping wraps within [0, length);
        /// otherwise the position stops at length going forward and at exactly zero going back.
        /// </summary>
        internal static TimeSpan Advance(TimeSpan position, TimeSpan elapsed, TimeSpan length, bool loop)
        {
            TimeSpan next = position + elapsed;
            if (loop)
            {
                if (length <= TimeSpan.Zero)
                    return TimeSpan.Zero;
                long ticks = next.Ticks % length.Ticks;
                return new TimeSpan(ticks < 0 ? ticks + length.Ticks : ticks);
            }
            if (next > length)
                return length;
            if (next < TimeSpan.Zero)
                return TimeSpan.Zero;
            return next;
        }
    }
}
