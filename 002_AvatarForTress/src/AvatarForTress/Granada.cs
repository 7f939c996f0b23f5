/*
 * A throwable grenade that flies as a physics body and detonates on a fixed fuse. After
 * construction, LoadModel must run once to build the rigid body from the shape stored in the
 * collision model's Tag, submit a hidden scene object and register either a fire or a smoke
 * particle system. LanzaGranada then places the body, gives it a velocity and adds it to the
 * simulation. Update, called every frame, copies the body pose onto the model and counts the fuse
 * down. On detonation the body leaves the simulation, the model is hidden, the position is
 * recorded and the matching particle effect fires, with a positional sound cue only for the lethal
 * kind.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DigitalRune.Physics;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Physics.Materials;
using DigitalRune.Geometry;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Lights;
using DigitalRune.Particles;
using Microsoft.Xna.Framework.Audio;
using AvatarFortress;



namespace AvatarForTress
{
    public class Granada
    {
        private Simulation _simulation;
        private Model _modelArma;

        private Shape _granadaShape;
        private RigidBody _rigidBodyGranada;
        public SceneObject _modelObject;

        /// <summary>
        /// True from a launch until the next detonation; while it is true, LanzaGranada ignores
        /// further throws.
        /// </summary>
        public bool _isActive;
        Cue sonido;

        IParticleSystemService ParticleSystemService;
        private particulasExplosion _particleExplosion;
        private ParticulasExplosionHumo _particleexplosionHumo;
        /// <summary>
        /// Set by LoadModel from its bloqueo argument; true selects the fire effect with sound,
        /// false selects the smoke effect.
        /// </summary>
        public bool letal;
        /// <summary>
        /// Set true at every detonation; nothing in this class sets it back to false.
        /// </summary>
        public bool isExplosion;
        AudioEmitter _audioEmitterSound;
        AudioListener _audioListenerSound;
        /// <summary>
        /// Position recorded at the last detonation, or Vector3.Zero before the first one.
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 PositionExplosion
        {
            get { return PositionOldExplosion; }
        }
        public Vector3 PosicionRigibody
        {
            get { return _rigidBodyGranada.Pose.Position.ToXna(); }
        }

        /// <summary>
        /// Fuse countdown in seconds, reset to 5 after each detonation so the next throw gets the
        /// full delay.
        /// </summary>
        float timeExplosion = 5; //5 segundos es el tiempo hasta la explosion
        Vector3 PositionOldExplosion = Vector3.Zero;

        /// <summary>
        /// Leaves the body, shape and model null, so LoadModel has to run before LanzaGranada or
        /// Update touch them.
        /// </summary>
        public Granada(Simulation simulacion,GameServiceContainer _service)
        {
            _audioEmitterSound = new AudioEmitter();
            _audioListenerSound = new AudioListener();

            _granadaShape = null;
           _rigidBodyGranada = null;
           _modelObject = null;
            _modelArma = null;

            _isActive = false;

            _simulation = simulacion;
            ParticleSystemService = (IParticleSystemService)_service.
               GetService(typeof(IParticleSystemService));     
        }

        public void LoadModel(string file,string fileCollision,bool bloqueo, ContentManager content, SceneInterface sceneInterface)
        {

            // The collision model carries its Shape in Tag; the cast fails if Tag holds any other
            // type.
            Model modelColision = content.Load<Model>(fileCollision);
            this._granadaShape = (Shape)modelColision.Tag;


            UniformMaterial material = new UniformMaterial();
            material.DynamicFriction = 1f;
            material.StaticFriction = 1f;
            CompositeMaterial materialarma = new CompositeMaterial();
            materialarma.Materials.Add(material);

            // Lethal grenades lock rotation about X and Y, leaving only Z free; smoke grenades
            // lock only Y and can tumble about X and Z.
            if (bloqueo)
            {
                letal = true;
                _rigidBodyGranada = new RigidBody(this._granadaShape, null,
                                                   materialarma)
                {
                    Pose = new Pose(new Vector3F(0, 2, 0), RandomHelper.NextQuaternionF(RandomHelper.Random)),
                    UserData = "Granada",
                    LockRotationX = true,
                    LockRotationY = true
                };

            }
            else
            {
                letal = false;
                _rigidBodyGranada = new RigidBody(this._granadaShape, null,
                                                  materialarma)
                {
                    Pose = new Pose(new Vector3F(0, 2, 0), RandomHelper.NextQuaternionF(RandomHelper.Random)),
                    UserData = "Granada",                  
                    LockRotationY = true
                };
            }

            _rigidBodyGranada.CollisionObject.CollisionGroup = 5;
            // Continuous collision detection keeps a fast-moving grenade from passing through thin
            // geometry between steps.
            _rigidBodyGranada.CcdEnabled = true;

            _modelArma = content.Load<Model>(@file);
            _modelObject = new SceneObject(this._modelArma);
            _modelObject.World = Matrix.Identity;
            _modelObject.UpdateType = UpdateType.Automatic;

            _modelObject.StaticLightingType = StaticLightingType.Constant;

            // Stays hidden until thrown.
            _modelObject.Visibility = ObjectVisibility.Hidden;

            sceneInterface.ObjectManager.Submit(this._modelObject);


            // Only the system matching letal is created; the other field stays null, and Update
            // only touches the one that letal selects.
            if (letal)
            {
                _particleExplosion = new particulasExplosion();
                ParticleSystemService.ParticleSystems.Add(_particleExplosion);
            }
            else
            {
                _particleexplosionHumo = new ParticulasExplosionHumo();
                ParticleSystemService.ParticleSystems.Add(_particleexplosionHumo);
            }
           
        }

        /// <summary>
        /// Lifts the start point by 0.4 and sets the velocity to direccion times fuerza, e.g.
        /// direction (0,0,1) with force 10 gives 10 units per second along Z; the new pose carries
        /// no rotation.
        /// </summary>
        public void LanzaGranada(Vector3F direccion, Vector3F posicion,float fuerza)
        {

            posicion.Y += 0.4f;

            if (!_isActive)
            {
                _rigidBodyGranada.Pose = new Pose(new Vector3F(posicion.X,posicion.Y,posicion.Z));
                _rigidBodyGranada.LinearVelocity = direccion * fuerza;
                _simulation.RigidBodies.Add(_rigidBodyGranada);
                _isActive = true;
                _modelObject.Visibility = ObjectVisibility.Opaque | ObjectVisibility.RenderedAndCastShadows;
                // Syncing here makes the first drawn frame show the grenade at the launch point.
                _modelObject.World = _rigidBodyGranada.Pose.ToXna();
            }

        }

       
        /// <summary>
        /// ElapsedGameTime is subtracted from a fuse measured in seconds; at 60 frames per second
        /// each call removes about 0.0167, so detonation comes after about 300 calls.
        /// </summary>
        public void Update(float ElapsedGameTime, SoundBank soundBanks, Vector3 positionPlayer)
        {
            _modelObject.World = _rigidBodyGranada.Pose.ToXna();
            timeExplosion -= ElapsedGameTime;
            if (timeExplosion < 0f)
            {
                // Removing the body stops it moving; its pose is still read below for the
                // explosion position.
                _simulation.RigidBodies.Remove(_rigidBodyGranada);
                _modelObject.Visibility = ObjectVisibility.Hidden;
                timeExplosion = 5f;

                if (letal)
                {
                    isExplosion = true;
                    PositionOldExplosion = _rigidBodyGranada.Pose.Position.ToXna();
                    _particleExplosion.Pose = _rigidBodyGranada.Pose;
                    _particleExplosion.Explode();

                    // A fresh cue is fetched for each detonation, with the listener at the player
                    // and the emitter at the grenade; Apply3D runs before Play, so the sound
                    // starts already positioned.
                    sonido = soundBanks.GetCue("granada");
                    this._audioListenerSound.Position = positionPlayer;
                    this._audioEmitterSound.Position = _rigidBodyGranada.Pose.Position.ToXna();

                    sonido.Apply3D(_audioListenerSound, this._audioEmitterSound);

                    sonido.Play();
                }
                else
                {
                    isExplosion = true;
                    PositionOldExplosion = _rigidBodyGranada.Pose.Position.ToXna();
                    _particleexplosionHumo.Pose = _rigidBodyGranada.Pose;
                    _particleexplosionHumo.Explode();
                }

               
                // Clearing the flag lets LanzaGranada throw again.
                _isActive = false;
            }
        }
    }
}
