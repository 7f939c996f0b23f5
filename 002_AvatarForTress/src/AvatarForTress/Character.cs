#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Physics;
using DigitalRune.Physics.ForceEffects;
using DigitalRune.Physics.Specialized;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Physics.Constraints;
#endregion

namespace AvatarForTress
{
    // A first-person character driven by a dynamic character controller.
    public class Character
    {
        /// <summary>
        /// One movement sample: yaw and pitch in radians and a position. It is used for the
        /// simulated, previous and displayed states of remote players.
        /// </summary>
        public struct PlayerMoventState
        {
          public float _yaw;

          public float _pitch;

          public Vector3F _position;

        }

        // Constants
        private const float _LinearVelocityMagnitude = 5.0f;   //  1 unidad equivale a 1 metro
        /// <summary>
        /// Scales the per-frame yaw and pitch input deltas into radians.
        /// </summary>
        private const float _AngularVelocityMagnitude = 0.3f;
        private const float _JumpVelocity = 5.6f;
        /// <summary>
        /// Seconds that the player can still steer the velocity after a jump starts.
        /// </summary>
        private const float _DynamicJumpTime = 1f / 6f; // Seconds that the player can control the velocity when jumping.

        // the parent...
        private Simulation _simulation;

        private float _timeSinceLastJump;

        Vector3F _moveDirection;
        QuaternionF _orientation;
        float _yaw;
        float _pitch;

        public DynamicCharacterController CharacterController { get; private set; }

       

       

        public Vector3F GetPosition
        {
            get { return CharacterController.Position; }
        }


        /// <summary>
        /// Returns the last simulated position, which may differ from the controller position while
        /// smoothing runs.
        /// </summary>
        public Vector3F GetPositionSimulation
        {
            get { return simulationState._position; }
        }

        // la orientación del modelo en pantalla
        public QuaternionF GetOrientacion
        {
            get { return _orientation; }
        }

        // el angulo yaw del modelo en pantalla
        public float GetYaw
        {
            get { return _yaw; }
        }

        // el angulo pitch del modelo en pantalla
        public float GetPitch
        {
            get { return _pitch; }
        }

        // el angulo yaw del modelo en simulator.update
        public float GetYawSimulation
        {
            get { 
                return simulationState._yaw;
            }
        }

        // el angulo pitch del modelo en simulator.update
        public float GetPitchSimulation
        {
            get
            {
                return simulationState._pitch;
            }
        }

        

        public float SetYaw
        {
            set
            {
                _yaw = value;
            }
        }

        public float SetPitch
        {
            set
            {
                _pitch = value;
            }
        }




        /// <summary>
        /// The network state drawn for a remote player is a blend of these three: the latest
        /// simulated one, the one shown when the last packet came in, and the result on screen.
        /// </summary>
        public PlayerMoventState simulationState;
        public PlayerMoventState previousState;
        public PlayerMoventState displayState;

        /// <summary>
        /// Weight of previousState in the blend, from 1 down to 0. It drops by 1 /
        /// UpdatesFramesPosPlayersrMax on each remote update.
        /// </summary>
        public float currentSmoothing;

        /// <summary>
        /// Set by the receiver when a packet arrives; UpdateRemote takes the packet values and then
        /// clears it.
        /// </summary>
        public bool paqueteRecibido;


        /// <summary>
        /// Rolling average of packet delay over the last 100 samples; it is set to null in
        /// removeCapsule.
        /// </summary>
        public NetworkStateManagement.RollingAverage clockDelta = new NetworkStateManagement.RollingAverage(100);

    


        


     
        public Character()
        {
          
        }

        /// <summary>
        /// Type 0 gives yaw and pitch, so the view can tilt; any other value gives yaw only, so the
        /// model stays upright.
        /// </summary>
        public Pose GetPose(int type)
        {
            Vector3F position = CharacterController.Position;
            QuaternionF orientation = new QuaternionF();

            if(type == 0)
            {
                orientation = QuaternionF.CreateRotationY(_yaw) * QuaternionF.CreateRotationX(_pitch);
            }
            else
            {
                orientation = QuaternionF.CreateRotationY(_yaw);
            }

            return new Pose(position, orientation);
        }

        

        /// <summary>
        /// Must run before any update or pose call, since CharacterController is created here. A
        /// height of 0 means the default of 1.68 units.
        /// </summary>
        public void Inicialize(
            Simulation simulation, 
            String namePlayer,
            Vector3F position,
            TypePlayer typo,
            float height,
            bool team
            )
        {

            _simulation = simulation;
            CharacterController = new DynamicCharacterController(_simulation);
            CharacterController.Position = position;
            CharacterController.Gravity = 16f;
            if (height == 0)
            {
                height = 1.68f;
            }
            CharacterController.Height = height;
            CharacterController.Width = 0.8f;
            CharacterController.SlopeLimit = MathHelper.ToRadians(40);
            CharacterController.Body.CcdEnabled = false;
            CharacterController.IsClimbing = false;
           

            // Takes the character body out of the global gravity and damping effects, because the
            // controller applies its own gravity; the bodies of the characters made before stay out.
            // It assumes the simulation already holds one Gravity and one Damping effect, or First() throws.
            var excluded = (_simulation.ForceEffects.OfType<Gravity>().First().AreaOfEffect as GlobalAreaOfEffect)?.Exclude;
            var globalAreaOfEffect = new GlobalAreaOfEffect { Exclude = body => body == CharacterController.Body || (excluded != null && excluded(body)) };

            _simulation.ForceEffects.OfType<Gravity>().First().AreaOfEffect = globalAreaOfEffect;
            _simulation.ForceEffects.OfType<Damping>().First().AreaOfEffect = globalAreaOfEffect;

            // The local player goes in collision group 1 and remote players in group 8, so the
            // collision filter can treat them apart.
            if(typo == TypePlayer.Local)
            {
                // 1. user player
                CharacterController.CollisionGroup = 1;
                
                // También se podría incluso cambiar la propiedad _Simulation.CollisionDomain.CollisionDetection.CollisionFilter
                // en cualquier momento.
                // UserData and Name carry the side of the player: "Enemigo" in deathmatch, or else
                // "Azul" or "Rojo" by team.
                if(DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                {
                    CharacterController.Body.UserData = "Enemigo";
                    CharacterController.Body.Name = "Enemigo";
                }
                else
                {
                    if (team == false)
                    {
                       
                        CharacterController.Body.UserData = "Azul";
                        CharacterController.Body.Name = "Azul";
                    }
                    else
                    {
                       
                        CharacterController.Body.UserData = "Rojo";
                        CharacterController.Body.Name = "Rojo";
                    }
                }
                    
            }
            else
            {
                // 2. other players
                CharacterController.CollisionGroup = 8;
               
                if(DataGame.typeMacthPlaying == TypeMacth.Deathmatch)
                {
                    CharacterController.Body.UserData = "Enemigo";
                    CharacterController.Body.Name = "Enemigo"; 
                }
                else
                {
                    if (team == false)
                    {
                        CharacterController.Body.UserData = "Azul";
                        CharacterController.Body.Name = "Azul";
                    }
                    else
                    {
                        CharacterController.Body.UserData = "Rojo";
                        CharacterController.Body.Name = "Rojo";
                    }
                }
               
            }


            // datos de movimiento de simulacion
            simulationState._pitch = 0;
            simulationState._yaw = 0;
            // All three states start out equal, so no smoothing jump shows on the first frame.
            simulationState._position = position;


            // backup previous state
            previousState = simulationState;

            // datos iniciales del display
            displayState = simulationState;

        }

        public void removeCapsule()
        {

            // After this call, UpdateRemote fails if a packet is flagged as received, because
            // clockDelta is null.
            clockDelta = null;
            _simulation.RigidBodies.Remove(CharacterController.Body);
        }

        public void NewPosition(Vector3F position, Vector2 yawPitch)
        {

            CharacterController.Position = position;
        }

        public void NewOrietacion(QuaternionF ori)
        {

         
            _orientation = ori;
        }

        // para el update del userPlayer
        //   lo mismo que en UpdateRemote pero sin simulator y sin listening engine
        //   los valores de yaw y pitch se pasan por parametro
        public void Update(float deltaTime,
             Vector3F moveDirection,
             float deltaYaw, float deltaPitch,
             bool salto, bool impulso, float impulsoVelocity, float velocity
            )
        {


            // Update local yaw and pitch.
            _yaw = _yaw + deltaYaw * _AngularVelocityMagnitude;
            // Pitch is clamped to ±60 degrees (1.047 rad) so the player cannot rotate over the
            // top.
            _pitch = _pitch + deltaPitch * _AngularVelocityMagnitude;
            // Clamp the pitch angle to +-60 deg to prevent the player from rotating over.
       

            
            _pitch = MathHelper.Clamp(_pitch, -1.0471975511965976f, +1.0471975511965976f); // MathHelper.ToRadians(60f)
            _orientation = QuaternionF.CreateRotationY(_yaw) * QuaternionF.CreateRotationX(_pitch);

            

            _moveDirection = Vector3F.Zero;
            // The input is local, so it is turned into world space by the current orientation.
            _moveDirection = _orientation.Rotate(moveDirection);

            //  Check if character is flying
            if (CharacterController.Gravity != 0f)
                _moveDirection.Y = 0.0f;

            // Normalized so diagonal input is not faster. A zero vector stays zero.
            _moveDirection.TryNormalize();

            Vector3F moveVelocity = _moveDirection * velocity;







            //  hay dos tipos de saltos
            //      el normal (el salto mientras estas sobre una rampa)
            //      impulsion (salto desde lo alto de una rampa cuando inclinamos la nave)
            if (salto  || impulso )
            {
                if (salto)
                {
                    CharacterController.Move(moveVelocity, _JumpVelocity, deltaTime);
                }
                else
                {
                    CharacterController.Move(moveVelocity, impulsoVelocity, deltaTime);
                    impulso = false;
                }
            }
            else
            {
                //  resto de movient
                CharacterController.Move(moveVelocity, 0f, deltaTime);
            }


        }


        // for remote players update
        public void UpdateRemote(
            GameTime gameTime, 
             TimeSpan latency,
             float packetSendTime, Vector3F positionRed,      // Position of character
             float yawRed, float PitchRed,           // Orientation of character
             float deltaTime,
             Vector3F moveDirection,    // Local move velocity
             float deltaYaw, float deltaPitch,
             bool salto, bool impulso, float impulsoVelocity,
             float velocity
            )
        {

            // datos extrapolados recibidos del paquete recibido

            if (paqueteRecibido == true)
            {
                

                // estado previo del renderizado
                previousState = displayState;

                // datos extrapolados para este tiempo
                simulationState._yaw = yawRed;
                simulationState._pitch = PitchRed;
                simulationState._position = positionRed;

                // The current theoretical time according to the sender of the packet.
                float currentTime = (float)gameTime.TotalGameTime.TotalSeconds;

                // The delay between the packet being sent and it arriving right now.
                float currentDelay = currentTime - packetSendTime;

                // Maintain a rolling average of the delay.
                clockDelta.AddValue(currentDelay);

                // Work out how much error there is in the current delay compared
                // to our best estimate of the true average.
                float delayError = currentDelay - clockDelta.AverageValue;

                // Apply our delay error correction to the latency estimate.
                TimeSpan timeStep = TimeSpan.FromSeconds(1.0 / 60.0);

                // The latency is corrected by the delay error minus one fixed step. For example,
                // with 0.1 s latency and a 0.01 s error, 0.11 − 0.0167 leaves about 0.093 s, which
                // replays 5 steps of 1/60 s.
                latency += TimeSpan.FromSeconds(delayError) - timeStep;

                // New packet, so redo all simulation since that update.
                while (latency >= timeStep)
                {
                    latency -= timeStep;

                    // Each replayed step moves the controller again, with the same input as this
                    // frame.
                    actualizaDatosMovimiento(ref simulationState,
                                   deltaTime,
                                   moveDirection,    // Local move velocity
                                   deltaYaw, deltaPitch,
                                   salto, impulso, impulsoVelocity,
                                   velocity
                                  );



                    
                }


                paqueteRecibido = false;

            }



            // se le aplica el smoothing
            float smoothingFactor = 1f / (GamePlayFortress.UpdatesFramesPosPlayersrMax); // updating each frame.

            // With UpdatesFramesPosPlayersrMax set to 6, the blend back to the simulated state
            // ends after 6 calls.
            currentSmoothing -= smoothingFactor;

            // Don't want it to go negative though.
            if (currentSmoothing < 0)
                currentSmoothing = 0;

            


            actualizaDatosMovimiento(ref simulationState,
                                  deltaTime,
                                  moveDirection,    // Local move velocity
                                  deltaYaw, deltaPitch,
                                  salto, impulso, impulsoVelocity,
                                  velocity
                                 );

            


            // Simulacion y previo

            // extra smoothing to compensate for packet loss.
            if (currentSmoothing > 0)
            {
             // The old state is also moved forward, so the blend does not drag the player back
             // while it fades.
             actualizaDatosMovimiento(ref previousState,
                                  deltaTime,
                                  moveDirection,    // Local move velocity
                                  deltaYaw, deltaPitch,
                                  salto, impulso, impulsoVelocity,
                                  velocity
                                 );


                // Update our smoothed prediction of where this sender is.
                ApplySmoothing();


            }
            else
            {
                // No smoothing required, just use the current simulation state directly.
                displayState = simulationState;
            }



            // traer la posicion y orientacion del display

            CharacterController.Position = displayState._position;
            // The controller and the view angles take the displayed state, not the raw simulated
            // one.
            _yaw = displayState._yaw;
            _pitch = displayState._pitch;
            


            _pitch = MathHelper.Clamp(_pitch, -1.0471975511965976f, +1.0471975511965976f); // MathHelper.ToRadians(60f)
            _orientation = QuaternionF.CreateRotationY(_yaw) * QuaternionF.CreateRotationX(_pitch);



            _moveDirection = Vector3F.Zero;
            _moveDirection = _orientation.Rotate(moveDirection);

            //  Check if character is flying
            if (CharacterController.Gravity != 0f)
                _moveDirection.Y = 0.0f;

            _moveDirection.TryNormalize();

            Vector3F moveVelocity = _moveDirection * velocity;







            //  hay dos tipos de saltos
            //      el normal (el salto mientras estas sobre una rampa)
            //      impulsion (salto desde lo alto de una rampa cuando inclinamos la nave)
            if (salto || impulso)
            {
                if (salto)
                {
                    

                    CharacterController.Move(moveVelocity, _JumpVelocity, deltaTime);
                }
                else
                {
                    CharacterController.Move(moveVelocity, impulsoVelocity, deltaTime);
                    impulso = false;
                }
            }
            else
            {
                //  resto de movient
                CharacterController.Move(moveVelocity, 0f, deltaTime);
            }
        }

        /// <summary>
        /// A weight of 1 shows previousState and a weight of 0 shows simulationState. The angles
        /// are blended linearly, with no wrap at ±π.
        /// </summary>
        void ApplySmoothing()
        {
            //  interpolacion lineal de posicion
            displayState._position = 
                (Vector3F)Vector3.Lerp(simulationState._position.ToXna(), 
                                        previousState._position.ToXna(), 
                                        currentSmoothing);

            // interpolacion lineal de cabeceo (x) y giro (y)
            displayState._pitch = MathHelper.Lerp(simulationState._pitch, previousState._pitch, currentSmoothing);
            displayState._yaw = MathHelper.Lerp(simulationState._yaw, previousState._yaw, currentSmoothing);
        }

        /// <summary>
        /// Advances a state by one step of the input, as Update does for the local player: its yaw
        /// and pitch turn and its position moves at the walking velocity; the controller is moved
        /// too. It overwrites _orientation and _moveDirection.
        /// </summary>
        public void actualizaDatosMovimiento(
             ref PlayerMoventState moventState,
             float deltaTime,
             Vector3F moveDirection,    // Local move velocity
             float deltaYaw, float deltaPitch,
             bool salto, bool impulso, float impulsoVelocity,
             float velocity)
             
             
        {



            moventState._yaw += deltaYaw * _AngularVelocityMagnitude;
            moventState._pitch += deltaPitch * _AngularVelocityMagnitude;
            moventState._pitch = MathHelper.Clamp(moventState._pitch, -1.0471975511965976f, +1.0471975511965976f); // MathHelper.ToRadians(60f)
            _orientation = QuaternionF.CreateRotationY(moventState._yaw) * QuaternionF.CreateRotationX(moventState._pitch);

            _moveDirection = Vector3F.Zero;
            _moveDirection = _orientation.Rotate(moveDirection);

            //  Check if character is flying
            if (CharacterController.Gravity != 0f)
                _moveDirection.Y = 0.0f;

            _moveDirection.TryNormalize();

            Vector3F moveVelocity = _moveDirection * velocity;
            moventState._position += moveVelocity * deltaTime;







            //  hay dos tipos de saltos
            //      el normal (el salto mientras estas sobre una rampa)
            //      impulsion (salto desde lo alto de una rampa cuando inclinamos la nave)
            if (salto || impulso)
            {
                if (salto)
                {
                    CharacterController.Move(moveVelocity, _JumpVelocity, deltaTime);
                }
                else
                {
                    CharacterController.Move(moveVelocity, impulsoVelocity, deltaTime);
                    impulso = false;
                }




             
            }
            else
            {
               
                CharacterController.Move(moveVelocity, 0f, deltaTime);
            }

        }
    }
}
