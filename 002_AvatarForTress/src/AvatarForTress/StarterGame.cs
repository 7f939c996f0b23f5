/*
 * Static holder for the engine objects the rest of the game shares. These are the SunBurn scene
 * state, the scene interfaces, the content repository, the environment, the camera, the frame
 * buffers, the particle manager and service, the DigitalRune Simulation, and four rigid bodies.
 * None of them are created in this class. They are assigned from elsewhere and read through public
 * static fields and properties, so they are shared by every screen and object for the life of the
 * process.
 */
#region Using Statements
using DigitalRune;
using DigitalRune.Collections;
using DigitalRune.DataStructures;
using DigitalRune.Diagnostics;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Graphics;
using DigitalRune.Graphics.Default; // One namespaces with sample implementations.
using DigitalRune.Mathematics;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Collections;
using DigitalRune.Mathematics.Interpolation;
using DigitalRune.Mathematics.Parser;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Physics;
using DigitalRune.Physics.Collisions;
using DigitalRune.Physics.Collisions.Algorithms;
using DigitalRune.Physics.Constraints;
using DigitalRune.Physics.ContactGeneration;
using DigitalRune.Physics.Dynamics;
using DigitalRune.Physics.ForceEffects;
using DigitalRune.Physics.ForceFields;
using DigitalRune.Physics.Joints;
using DigitalRune.Physics.Materials;
using DigitalRune.Physics.Specialized;
using DigitalRune.Physics.Specialized.RagdollHelper;
using DigitalRune.Physics.Specialized.VehicleHelper;
using DigitalRune.ServiceLocation;
using DigitalRune.Threading;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming; // Include all XNA that is not included above.
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Animation;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Shadows;
using XnaButton = Microsoft.Xna.Framework.Input.Buttons;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using DigitalRune.Graphics.Effects;
using Microsoft.Xna.Framework.Audio;
using SynapseGaming.LightingSystem.Lights;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using DigitalRune.Animation;
using DigitalRune.Animation.Easing;
using DigitalRune.Animation.Traits;
using DigitalRune.Particles;
using DigitalRune.Game;
#endregion

namespace AvatarFortress
{
    /// <summary>
    /// Holds the engine objects shared across the game.
    /// </summary>
    public class StarterGame
    {
        #region - - - - - - Propiedades o Variables Propias Del Motor - - - - - -

        #region SceneInterface, SceneState,ContentRepository,framebuffers,environment
        /// <summary>
        /// Static, so every caller of GetFrameBuffers sees one shared instance; outside code can
        /// only read it, through that property.
        /// </summary>
        static FrameBuffers frameBuffers; // framebuffer de la clase es por si acaso al ser estatica no perdemos su valor
        /// <summary>
        /// Public and writable, so any code can replace the shared Game reference.
        /// </summary>
        public static Game game;
        /// <summary>
        /// Exposed read-only through Particles, and not assigned anywhere in this class.
        /// </summary>
        static ParticleSystemManager _particleSystemManager;
        /// <summary>
        /// Propiedad que contiene un nuevo sistema de particulas
        /// </summary>
        public static ParticleSystemManager Particles
        {
            // Returns null until _particleSystemManager has been given a value.
            get { return _particleSystemManager; }
        }

        /// <summary>
        /// Propiedad que contiene el valor del estado de la escena del motor
        /// </summary>
        public static SceneState sceneState;

        /// <summary>
        /// Propiedad que contiene el valor de la interfaz de la escena del motor
        /// </summary>
        public static SceneInterface sceneInterface;

        /// <summary>
        /// Igual a la interfaz de la escena pero esta sirve para optimizar la interfaz 
        /// de la escena se usa solo para avatares
        /// </summary>
        public static SceneInterface sceneInterfaceAvatar;

        /// <summary>
        /// Propietad que contiene el valor del repositorio del motor
        /// </summary>
        public static ContentRepository contentRepository;

        /// <summary>
        /// Propiedad que contiene el valor del ambiente de escena del motor
        /// </summary>
        public static SceneEnvironment environment;

        /// <summary>
        /// Propiedad que contiene el valor de las preferencias del motor
        /// </summary>
        SystemPreferences preferences; // Game preferences like graphics device settings

        /// <summary>
        /// Propiedad que contiene el valor del servicio de particulas
        /// </summary>
        public static IParticleSystemService ParticleSystemService { get; private set; }

        #endregion

        #region Camara
        /// <summary>
        /// Propiedad que contiene el valor de la cámara de juego
        /// </summary>
        public static SunburCamera camera;
        #endregion

        #region Matrices S/V/P

        /// <summary>
        /// Propiedad que envuelve la matriz de la escena View
        /// </summary>
        public static Matrix Vista { get { return sceneState.View; } }

        /// <summary>
        /// Propiedad que envuelve la matriz de la escena Projection
        /// </summary>
        public static Matrix Projecion { get { return sceneState.Projection; } }
        #endregion

        /// <summary>
        /// Read-only access to the static frameBuffers. Vista and Projecion are different: they
        /// read sceneState on every call, so sceneState must be assigned before they are used.
        /// </summary>
        static public FrameBuffers GetFrameBuffers
        {
            get
            {
                return frameBuffers;
            }
        }

        #endregion

        #region FUNCIONES DE MOTOR
        /// <summary>
        /// Auto-property with a public setter. Whatever code builds the physics Simulation stores
        /// it here, and reads return null until then.
        /// </summary>
        static public Simulation GetSimulation { get; set; }
        #endregion

        //define las balas
        public static RigidBody sphereMeshCollision;
        /// <summary>
        /// This field and its neighbours, sphereMeshCollision through sphereMeshCollision3, are
        /// four separate public bodies, each null until something assigns it.
        /// </summary>
        public static RigidBody sphereMeshCollision1;
        public static RigidBody sphereMeshCollision2;
        public static RigidBody sphereMeshCollision3;
    }
}
