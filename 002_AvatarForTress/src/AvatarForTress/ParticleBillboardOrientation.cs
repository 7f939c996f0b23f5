using System;
using System.Linq;

namespace AvatarForTress
{
    /// <summary>
    /// Billboard alignment mode for particles. The four static instances are read-only; only new
    /// instances can be changed.
    /// </summary>
    public class ParticleBillboardOrientation
    {
        // The name that is set when the billboard is aligned with the view plane.
        public const string ViewPlaneAlignedNormal = "ViewPlaneAlignedNormal";

        // The parameter that contains the normal of view plane.
        public const string ViewpointOrientedNormal = "ViewpointOrientedNormal";

        /// <summary>
        /// The billboard is aligned with the screen. The quad normal always points to
        /// the opposite direction, to the camera. There is no arbitrary rotation of the
        /// quad.
        /// </summary>
        public static readonly ParticleBillboardOrientation ScreenAligned;

        /// <summary>
        /// The billboard is aligned to a specific view plane. This means that the quad
        /// normal is always parallel to the view dir of the camera. However, there is
        /// still an arbitrary rotation about this normal.
        /// </summary>
        public static readonly ParticleBillboardOrientation ViewPlaneAligned;

        /// <summary>
        /// The quad normal is aligned with a particular point (often the camera position).
        /// On particle provides this "look at" point. The exact parameters are defined
        /// by effectors. There is still an arbitrary rotation about the quad normal.
        /// </summary>
        public static readonly ParticleBillboardOrientation ViewpointOriented;

        /// <summary>
        /// The quad normal is aligned with a fixed vector. Each particle provides an
        /// up-vector by which the quad is aligned. This is mostly used to simulate rain
        /// where the drops are normal to a horizontal plane.
        /// </summary>
        public static readonly ParticleBillboardOrientation AxialUp;

        bool _isReadOnly;                   // Is read-only?
        string _normalParameter;            // The name of the particle parameter that contains the normal 
                                            // See the same property in ParticleRenderProperites for details.
        string _axisParameter;              // The name of the particle parameter that contains the axis 
                                            // See the same property in ParticleRenderProperites for details.
        bool _isAxisInViewSpace;            // See the same property in ParticleRenderProperites for details.
        /// <summary>
        /// When true, AxisParameter is used as the axis and combined with the up-vector to get the
        /// quad normal.
        /// </summary>
        bool _isAxisFixed;                  // If true, the axis is the given axis. The normal is computed 
                                            // from the normal vector + up vector.

        static ParticleBillboardOrientation()
        {
            // The static constructor builds the preset modes. Object initializers set the
            // properties before _isReadOnly is true, so the setters do not throw yet.
            ScreenAligned = new ParticleBillboardOrientation
            {
                NormalParameter = null,                     // not used
                AxisParameter = null,                       // not used
                IsAxisInViewSpace = true,                   // not used
                IsAxisFixed = false,                        // IMPORTANT!
                _isReadOnly = true,
            };

            ViewPlaneAligned = new ParticleBillboardOrientation
            {
                NormalParameter = null,                     // not used
                AxisParameter = null,                       // not used
                IsAxisInViewSpace = false,                  // not used
                IsAxisFixed = false,                        // IMPORTANT!
                _isReadOnly = true,
            };

            ViewpointOriented = new ParticleBillboardOrientation
            {
                NormalParameter = ViewpointOrientedNormal,
                AxisParameter = null,                       // not used
                IsAxisInViewSpace = false,                  // not used
                IsAxisFixed = false,                        // IMPORTANT!
                _isReadOnly = true,
            };

            // AxialUp is the only preset with IsAxisFixed set to true.
            AxialUp = new ParticleBillboardOrientation
            {
                NormalParameter = null,                     // not used
                AxisParameter = null,           
                IsAxisInViewSpace = false,                  
                IsAxisFixed = true,                        // IMPORTANT!
                _isReadOnly = true,
            };
        }

        // Throws an exception if the instance is read-only. We only allow to set the properties
        // if we know what we are doing. Otherwise it might crash the particle renderer, as there
        // are some dependencies between these properties.
        private void ThrowIfReadOnly()
        {
            // Every property setter calls this check, so the preset instances cannot be changed
            // after they are built.
            if (_isReadOnly)
                throw new InvalidOperationException("Cannot change property. This ParticleBillboarOrientation instance is read-only.");
        }

        /// <summary>
        /// Gets or sets the name of the particle parameter that contains the normal of the 
        /// billboard quad. When this orientation is used, the particle systems must provide
        /// a value for this parameter.
        /// </summary>
        public string NormalParameter
        {
            get { return _normalParameter; }
            set { ThrowIfReadOnly(); _normalParameter = value; }
        }

        /// <summary>
        /// Gets or sets the name of the particle parameter that contains the axis.
        /// When this orientation is used, the particle systems must provide a value
        /// for this parameter.
        /// </summary>
        public string AxisParameter
        {
            get { return _axisParameter; }
            set { ThrowIfReadOnly(); _axisParameter = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the axis vector is given in view space.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If the axis vector is given in world space, the rendering happens in two passes:
        /// First, the particle quads are generated in world space. Then a world-to-view transformation
        /// is applied. If the axis vector is given in view space the quads are generated directly
        /// in view space and a second pass is not needed.
        /// </para>
        /// <para>
        /// It is recommended to provide the axis always in view space when possible. If a particle
        /// system is rendered multiple times (e.g. multiple emitters) this decreases the CPU workload.
        /// If a particle is rendered only once (only one emitter), it might not makes any difference.
        /// </para>
        /// </remarks>
        public bool IsAxisInViewSpace
        {
            get { return _isAxisInViewSpace; }
            set { ThrowIfReadOnly(); _isAxisInViewSpace = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the axis (directions) is fixed.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the axis is fixed, such that each particle has an
        /// arbitrary, but fixed, initial axis vector; otherwise, <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// <para>
        /// If this property is <see langword="false"/> the billboard effect dynamically
        /// recalculates the quad normal for each particle at each frame and the axis parameter is ignored.
        /// </para>
        /// <para>
        /// If this property is <see langword="true"/>, the value of the <see cref="AxisParameter"/>
        /// is used as an axis and combined with the quad's up-vector to calculate the quad normal. 
        /// (Used for AxialUp mode). This means that the axis might need to be re-transformed into
        /// view space when <see cref="IsAxisInViewSpace"/> is <see langword="false"/>.
        /// </para>
        /// </remarks>
        public bool IsAxisFixed
        {
            get { return _isAxisFixed; }
            set { ThrowIfReadOnly(); _isAxisFixed = value; }
        }


        /// <summary>
        /// Compares two billboard orientations.
        /// </summary>
        /// <param name="other">The other billboard orientation.</param>
        /// <returns>
        /// 1 if <paramref name="other"/> is faster; -1 if <paramref name="other"/> is slower; or
        /// 0 if both are equal.
        /// </returns>
        public int CompareTo(ParticleBillboardOrientation other)
        {
            // Ignore most properties - they do not change significantly the performance.

            // Performance comparison
            if (IsAxisInViewSpace != other.IsAxisInViewSpace)
                return (IsAxisInViewSpace) ? 1 : -1;

            // Fixed-axis modes count as slower, since the axis may have to be transformed again.
            if (IsAxisFixed != other.IsAxisFixed)
                return (IsAxisFixed) ? -1 : 1;

            return 0;
        }
    }
}
