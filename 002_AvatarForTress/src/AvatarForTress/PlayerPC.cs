/*
 * Drives one player character each frame, either the one steered by this machine's pad or a remote
 * copy fed from network fields. Update works in a fixed order. While alive it reads sticks through
 * UpdateLocalPlayer, picks walk or run speed, charges and throws grenades, tracks airborne, jump
 * and impulse-zone state, plays cues, and hands the result to GetCharacter.Update (local) or
 * UpdateRemote (remote). While dead it counts down to respawn. A rising edge on the right trigger
 * runs CompruebaDisparo and then RealizaFogonazoDisparo. LoadAnimaciones must run before the first
 * Update, because Update sets the pose of the particle systems it creates.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DigitalRune.Animation;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Physics;
using DigitalRune.Physics.Specialized;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry;
using DigitalRune.Particles;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;



namespace AvatarForTress
{
    /// <summary>
    /// Player que el jugador controlará, en este caso el jugador puede controlar obviamente
    /// excepto su matriz de posición
    /// </summary>
    public class PlayerPc : GamePlayer
    {
        /// <summary>
        /// Update assigns exactly one of these two constants to _velocityFactor each live frame.
        /// The footstep code later compares _velocityFactor to them with ==, so the two values must
        /// stay different for walk and run steps to be told apart.
        /// </summary>
        private const float velocidadAndar = 3.5f;
        private const float velocidadCorrer = 6f;

        /// <summary>
        /// Grace period of 250 ms before losing ground contact counts as being airborne. At about
        /// 16.7 ms per frame that is roughly 15 frames without contact before estaAire turns true.
        /// </summary>
        private TimeSpan maxTiempoSinTocarSuelo = new TimeSpan(0, 0, 0,0, 250);
        /// <summary>
        /// Countdown from maxTiempoSinTocarSuelo. It shrinks only on grounded-state frames without
        /// contact and is refilled as soon as contact returns.
        /// </summary>
        private TimeSpan tiempoSinTocarSuelo;
        /// <summary>
        /// True while the right shoulder is held with a lethal grenade available. Releasing the
        /// button while this is true performs the throw.
        /// </summary>
        private bool lanzarGranada = false;
        /// <summary>
        /// Throw force grows by 0.1 per held frame from 10 and is capped at 15, so reaching the cap
        /// takes 50 frames. The growth is per frame, not per second, so it depends on frame rate.
        /// </summary>
        private float fuerzaGranada = 10f;
        /// <summary>
        /// Same charge-and-release flag as lanzarGranada, but for the tactical grenade on the left
        /// shoulder.
        /// </summary>
        private bool lanzarGranadaExtra = false;
        /// <summary>
        /// Tactical grenade force, following the same 10 to 15 ramp of 0.1 per frame, and reset to
        /// 10 after each throw.
        /// </summary>
        private float fuerzaGranadaExtra = 10f;
        private float _ThumbStickFactor = 5f;

        // Desplazamiento Position
        private Vector3F _moveDirecction = Vector3F.Zero;
        /// <summary>
        /// Per-frame yaw change, not an absolute angle. UpdateLocalPlayer zeroes it and rebuilds it
        /// from the right stick every call.
        /// </summary>
        private float _rotationYaw = 0.0f;
        /// <summary>
        /// Per-frame pitch change, rebuilt the same way as _rotationYaw, with its sign flipped when
        /// inverted look is set.
        /// </summary>
        private float _rotationPitch = 0.0f;

        //Para los desplazamientos netwrok
        private Vector3F _moveDirecctionNet = Vector3F.Zero;
        /// <summary>
        /// Copies of the last input-derived move and rotation deltas. UpdateLocalPlayer writes them
        /// and updateRemotePlayer copies them back into the working fields.
        /// </summary>
        private float _rotationYawNet = 0.0f;
        private float _rotationPitchNet = 0.0f;

        /// <summary>
        /// Jump request. It is set on the A button's rising edge and cleared once the character has
        /// left the ground, which sets saltoIniciado. Until then it is passed as true to the
        /// character update every frame.
        /// </summary>
        private bool IsJump = false;
        /// <summary>
        /// True exactly on the frames where the impulse-zone query returns a positive value.
        /// </summary>
        private bool IsImpulse = false;
        /// <summary>
        /// Respawn delay, decreased by ElapsedGameTime while dead and reset to 4 when it runs out.
        /// With an ElapsedGameTime of 0.5 per call, the respawn fires on the eighth call.
        /// </summary>
        private float tiemporeaparecerPc = 4;

        /// <summary>
        /// Airborne flag. It is set after the grace period without ground contact and cleared on
        /// the first grounded frame, which also plays the landing cue.
        /// </summary>
        private bool estaAire = false;

        /// <summary>
        /// Strength returned by the impulse-zone query this frame, forwarded unchanged to the
        /// character update. It is 0 or less when outside any zone.
        /// </summary>
        private float impulsePower = 0;

        /// <summary>
        /// Marks a jump or impulse in progress, from leaving the ground until the next ground
        /// contact. While it is true, A presses do not start a new jump and footstep cues are held
        /// back.
        /// </summary>
        public bool saltoIniciado;

        /// <summary>
        /// Position captured on the first frame inside an impulse zone and used as the jump cue's
        /// 3D emitter. Vector3.Zero serves as the "not captured yet" marker and is restored when
        /// the player leaves the zone.
        /// </summary>
        private Vector3 posicionDelSalto = Vector3.Zero;

        //Para los raytracer
        RayShape ray;                                               // Geometria de rayo con el que caminará el rayo
        /// <summary>
        /// Rebuilt on every shot around a new RayShape, with collision group 5 for local shots and
        /// 6 for remote ones.
        /// </summary>
        CollisionObject rayCollisionObject;                         // objeto de colision ligado con la geometreia del rayo
        /// <summary>
        /// First contact set returned by the collision domain for the shot ray, or null when
        /// nothing was hit.
        /// </summary>
        ContactSet contactSet;

        //Systema de partículas--------------------------------
        IParticleSystemService ParticleSystemService;
        /// <summary>
        /// Muzzle flash used by the local pistol, which gets one particle per shot.
        /// </summary>
        ParticleSystem _particleSystem;
        /// <summary>
        /// Muzzle flash for the local player's non-pistol weapons, one particle per shot.
        /// </summary>
        ParticleSystem _particleSystemLarga;
        /// <summary>
        /// Flash for a remote player's pistol, which gets ten particles per shot.
        /// </summary>
        ParticleSystem _particleSystemRemoto;
        /// <summary>
        /// Flash for a remote player's non-pistol weapons, ten particles per shot. All four flash
        /// systems share the same pose every frame.
        /// </summary>
        ParticleSystem _particleSystemLargaRemoto;

        /// <summary>
        /// Impact dust effect. The code relies on it having at least two children: Children[0] gets
        /// four particles per hit and Children[1] gets two.
        /// </summary>
        PolvoImpacto polvoImpacto;

        //Sonidos
        private Cue sonidoArma;
        /// <summary>
        /// Each cue field is refilled from GetSoundBack.GetCue at the moment of use, so it holds
        /// the last cue requested for that purpose.
        /// </summary>
        private Cue sonidoSalto;
        private Cue sonidoCick;
        private Cue sonidoRecarga;
        private Cue paso;
        private Cue sonidoAndar;
        private Cue sonidoCorrer;
        private Cue sonidoRespirar;
        private Cue sonidoFinSalto;

        /// <summary>
        /// Countdown between footstep cues, decreased by the frame time on each local live frame
        /// while the game is not paused. When it reaches zero it is refilled with the walk or run
        /// interval.
        /// </summary>
        private TimeSpan tiempoPaso;
        /// <summary>
        /// Walking plays at most one step every 500 ms and running one every 350 ms, provided the
        /// previous cue has finished.
        /// </summary>
        private TimeSpan tiempoPasoNormal = new TimeSpan(0, 0, 0, 0, 500);
        private TimeSpan tiempoPasoCorrer = new TimeSpan(0, 0, 0, 0, 350);

        // Salida de sonido emitter y oir
        private AudioEmitter _audioEmitterSound;
        /// <summary>
        /// A single emitter and listener pair is shared by every 3D cue of this player. Both
        /// positions are overwritten right before each Apply3D call.
        /// </summary>
        private AudioListener _audioListenerSound;

        /// <summary>
        /// Constructor que para el convertido de playerPC
        /// </summary>
        /// <param name="weapon">Arma con el que empieza el jugador</param>
        /// <param name="typePlayer">Si es el Jugador 1 o 2 (Raptor-Nacido)</param>
        /// <param name="id">Id del Jugador</param>
        /// <param name="_service">Servicio de donde coger servicios externos</param>
        public PlayerPc(TypeWeapon weapon,TypePlayer typePlayer, byte id,GameServiceContainer _service, SoundBank sounds)
            : base(typePlayer, id,sounds,weapon)
        {
            // Starts with the full grace period, so the first frames without contact do not
            // immediately mark the player as airborne.
            tiempoSinTocarSuelo = maxTiempoSinTocarSuelo;
            _audioEmitterSound = new AudioEmitter();
            _audioListenerSound = new AudioListener();
            
            // A new player starts alive, active and at maximum health.
            IsDie = false;
            playerActive = true;
            this.energiaVidaJugador = maximaSaludJugador;
            // LoadAnimaciones adds its particle systems to this service, so the container must
            // provide an IParticleSystemService before that call.
            ParticleSystemService = (IParticleSystemService)_service.GetService(typeof(IParticleSystemService));
            // The recovery timer starts at its maximum value.
            this.tiempoRecuperacion = this.tiempoMaximoRecuperacion;
        }

        public override void LoadAnimaciones(ContentManager content)
        {
            // Each system uses ParticleReferenceFrame.Reference, so its particles are kept
            // relative to the system's Pose. Update moves that Pose to the weapon muzzle every
            // frame, and the flashes follow the gun.
            _particleSystem = FogonazoPrincipal.Create();
            _particleSystem.ReferenceFrame = ParticleReferenceFrame.Reference;
            ParticleSystemService.ParticleSystems.Add(_particleSystem);

            _particleSystemLarga = FogonazoPrincipalLarga.Create();
            _particleSystemLarga.ReferenceFrame = ParticleReferenceFrame.Reference;
            ParticleSystemService.ParticleSystems.Add(_particleSystemLarga);

            _particleSystemRemoto = FogonazoSecundario.Create();
            _particleSystemRemoto.ReferenceFrame = ParticleReferenceFrame.Reference;
            ParticleSystemService.ParticleSystems.Add(_particleSystemRemoto);

            _particleSystemLargaRemoto = FogonazoSecundario.Create();
            _particleSystemLargaRemoto.ReferenceFrame = ParticleReferenceFrame.Reference;
            ParticleSystemService.ParticleSystems.Add(_particleSystemLargaRemoto);

            // The dust system is positioned per hit by CompruebaDisparo. Its children are filled
            // slot by slot there, not through its own emitters.
            polvoImpacto = new PolvoImpacto();
            polvoImpacto.ReferenceFrame = ParticleReferenceFrame.Reference;
            ParticleSystemService.ParticleSystems.Add(polvoImpacto);
        

            
            // The base loading runs only after every particle system has been registered.
            base.LoadAnimaciones(content);
          
        }

        

        /// <summary>
        /// Estos controles solo los podrá utilizar el player explicado anteriormente
        /// </summary>
        /// <param name="simultation">Este es como un servicio de simulación de los game object, universo de fisica</param>
        /// <param name="gametime">Atributo que pasa el GameObject por funciones, es como un cronometro posicionado en el objeto</param>
        /// <param name="ElapsedGameTime">Tiempo que ha pasado ha partir del inizio</param>
        /// <param name="CameraPose">Posicion desde donde mira el game object</param>
        /// <param name="CameraPosition">Posicion de la cámara</param>
        /// <param name="directionCamera">Dirección Hacia donde mira la cámara</param>
        public override void Update(Simulation simulation, GameTime gametime, float ElapsedGameTime, Matrix CameraPose, Vector3F CameraPosition, Vector3F directionCamera)
        {
             // Every branch below calls GetCharacter, so a missing character is reported here with
             // an explicit exception instead of failing part-way through the frame.
             if (GetCharacter == null)
            {
                throw new ArgumentNullException("GetCharacter", "El character en la clase PlayerPC no ha sido inicializado");
            }

            //Comprobaciones que hacemos si ha muerto el jugador y por lo tanto no tiene que estar en la partida
            if (!IsDie)
            {
                //Update que contiene actulización del mando
                if (!BloqueaMovimiento)
                {
                  // Runs for local and remote players alike, since both read PlayerInput. When
                  // movement is blocked, _moveDirecction and the rotation deltas keep whatever the
                  // last call left in them.
                  UpdateLocalPlayer(ElapsedGameTime);
                }

                // Pressing the left stick selects the run speed. For the local player it also
                // drives the breathing loop: the cue is created and played the first time,
                // replayed when it has finished and the player is grounded, and stopped when
                // airborne.
                if (PlayerInput.LeftStick)
                {
                    _velocityFactor = velocidadCorrer;
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        // This first-time branch plays the cue even if the player is currently
                        // airborne. Only later frames check estaAire.
                        if (sonidoRespirar == null)
                        {
                            sonidoRespirar = GetSoundBack.GetCue("respirar");
                            //Sonido de primera
                            if (!sonidoRespirar.IsPlaying)
                            {
                                sonidoRespirar.Play();
                            }
                        }
                        else if (!sonidoRespirar.IsPlaying && !estaAire)
                        {
                            sonidoRespirar = GetSoundBack.GetCue("respirar");
                            sonidoRespirar.Play();

                        }
                        else if (estaAire && sonidoRespirar != null)
                        {
                            if (sonidoRespirar.IsPlaying)
                            {
                                sonidoRespirar.Stop(AudioStopOptions.AsAuthored);
                            }
                        }
                    }
                     
                }
                else
                {
                    // Without the stick click the walk speed applies and any breathing cue is
                    // stopped as authored.
                    _velocityFactor = velocidadAndar;
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        if (sonidoRespirar != null && sonidoRespirar.IsPlaying)
                        {
                            sonidoRespirar.Stop(AudioStopOptions.AsAuthored);
                        }
                    }

                }

                // Codigo que controla la lógica de las granadas, en este caso solo puede el jugador local
                if (TypePlayerInGame == TypePlayer.Local)
                {
                    // Grenades work as hold-to-charge and release-to-throw. Holding the left
                    // shoulder for 30 frames gives a force of 10 + 30 × 0.1 = 13. Releasing then
                    // throws with 13, decrements the count (clamped at 0) and resets the force to
                    // 10.
                    if (PlayerInput.LeftShoulder)
                    {
                        // Charging only advances while a grenade is left and the previous tactical
                        // grenade is no longer active. If neither holds, the button is ignored.
                        if (numeroGranadaTactica > 0 && !granadaExtra._isActive)
                        {
                            lanzarGranadaExtra = true;
                            fuerzaGranadaExtra += 0.1f;
                            if (fuerzaGranadaExtra > 15)
                            {
                                fuerzaGranadaExtra = 15;
                            }
                        }
                    }
                    else
                    {
                        // A release is detected as the button being up while the charge flag is
                        // still set from earlier frames.
                        if (lanzarGranadaExtra)
                        {
                            numeroGranadaTactica -= 1;
                            if (numeroGranadaTactica < 0)
                            {
                                numeroGranadaTactica = 0;
                            }
                            granadaExtra.LanzaGranada(directionCamera, CameraPosition, fuerzaGranadaExtra);
                            // The *Live fields record the throw so a remote copy of this player
                            // can replay it. The direction and position fields are shared by both
                            // grenade types.
                            lanzarGranadaExtraLive = true;
                            fuerzaGranadaExtraLive = fuerzaGranadaExtra;
                            direccionCamaraGranadaLive = directionCamera.ToXna();
                            posicionCamaraGranadaLive = CameraPosition.ToXna();
                            // After the throw, the force returns to its base value of 10 for the
                            // next charge.
                            fuerzaGranadaExtra = 10;
                            lanzarGranadaExtra = false;
                        }
                    }
                    // Same charge-and-release scheme as above, for the lethal grenade on the right
                    // shoulder.
                    if (PlayerInput.RightShoulder)
                    {
                        if (numeroGranadaLetal > 0 && !granadaLetal._isActive)
                        {
                            lanzarGranada = true;
                            fuerzaGranada += 0.1f;
                            if (fuerzaGranada > 15)
                            {
                                fuerzaGranada = 15;
                            }
                        }
                    }
                    else
                    {
                        if (lanzarGranada)
                        {
                            numeroGranadaLetal -= 1;
                            if (numeroGranadaLetal < 0)
                            {
                                numeroGranadaLetal = 0;
                            }
                            granadaLetal.LanzaGranada(directionCamera, CameraPosition, fuerzaGranada);
                            lanzarGranadaLive = true;
                            fuerzaGranadaLive = fuerzaGranada;
                            direccionCamaraGranadaLive = directionCamera.ToXna();
                            posicionCamaraGranadaLive = CameraPosition.ToXna();
                            fuerzaGranada = 10;
                            lanzarGranada = false;
                        }
                    }
                }
                else
                {
                    // For remote players the throw is replayed from the network-fed *Live fields.
                    // The flag stays set until a grenade count above zero lets the throw happen.
                    if (lanzarGranadaLive )
                    {
                        if (numeroGranadaLetal > 0)
                        {
                            granadaLetal.LanzaGranada(Vector3F.FromXna(direccionCamaraGranadaLive), Vector3F.FromXna(posicionCamaraGranadaLive), fuerzaGranadaLive);
                            lanzarGranadaLive = false;
                        }
                    }

                    if (lanzarGranadaExtraLive )
                    {
                        if (numeroGranadaTactica > 0)
                        {
                            granadaExtra.LanzaGranada(Vector3F.FromXna(direccionCamaraGranadaLive), Vector3F.FromXna(posicionCamaraGranadaLive), fuerzaGranadaExtraLive);
                            lanzarGranadaExtraLive = false;
                        }
                    }
                }
                
             

                // código que controla si al player le coge en el aire por si ha pasado por un salto ciego
                if (!estaAire)
                {
                    // While grounded, losing contact only counts down the grace timer. A gap
                    // shorter than 250 ms, such as a small step, never sets estaAire.
                    if (GetCharacter.CharacterController.HasGroundContact == false)
                    {
                        // Example: with 16 ms frames, the timer goes 250, 234, … and reaches zero
                        // or less on the sixteenth frame without contact.
                        tiempoSinTocarSuelo -= gametime.ElapsedGameTime;

                        if (tiempoSinTocarSuelo <= TimeSpan.Zero)
                        {

                            estaAire = true;
                        }
                    }
                    else
                    {
                        // Any contact refills the timer, so the 250 ms must pass without a single
                        // grounded frame.
                        tiempoSinTocarSuelo = maxTiempoSinTocarSuelo;
                    }
                }
                // Efecto de caida cuando el player estaba en el aire
                else
                {
                    // Landing ends the airborne state and plays "FinalSalto". The local player
                    // hears it directly; for a remote player it is positioned in 3D below.
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        if (GetCharacter.CharacterController.HasGroundContact)
                        {
                            estaAire = false;
                            sonidoFinSalto = GetSoundBack.GetCue("FinalSalto");
                            if (!sonidoFinSalto.IsPlaying)
                            {
                                sonidoFinSalto.Play();
                            }

                        }
                    }
                    else if (GetCharacter.CharacterController.HasGroundContact)
                    {
                        // A remote player's landing clears estaAire and plays the cue in 3D.
                        estaAire = false;
                        sonidoFinSalto = GetSoundBack.GetCue("FinalSalto");
                        if (!sonidoFinSalto.IsPlaying)
                        {
                            // Colocamos los valores por los que nos mirará para sonido
                            _audioListenerSound.Position = DataGame.positionPlayerLocal;
                            // The listener sits at the local player's last published position and
                            // the emitter at this remote character. As a result, distant landings
                            // sound quieter and directional.
                            _audioEmitterSound.Position =GetCharacterPose.Position.ToXna();
                            sonidoFinSalto.Apply3D(_audioListenerSound,_audioEmitterSound);
                            sonidoFinSalto.Play();
                        }
                       
                    }
                }

                // Codigo que hay que hacer para hacer el salto
                if (!saltoIniciado && IsJump && !GetCharacter.CharacterController.HasGroundContact)
                {
                    //Inicamos controlador de impulso para esperar a que toque suelo
                    if (!saltoIniciado)
                    {
                        // A requested jump becomes "in progress" only once ground contact is
                        // actually lost. IsJump is cleared here, so it is passed as true exactly
                        // from the A press until takeoff.
                        saltoIniciado = true;
                        IsJump = false;
                    }
                }
                //Si salto se ha activado, esperaremos a que el jugador toque suelo para cancelar activación
                else if (saltoIniciado)
                {
                    // A jump or impulse in progress ends on the first grounded frame, which plays
                    // the landing cue. A remote player gets the cue positioned in 3D from its
                    // character.
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        if (GetCharacter.CharacterController.HasGroundContact)
                        {
                            sonidoFinSalto = GetSoundBack.GetCue("FinalSalto");
                            if (!sonidoFinSalto.IsPlaying)
                            {
                                sonidoFinSalto.Play();
                            }
                            saltoIniciado = false;
                        }
                    }
                    else if (GetCharacter.CharacterController.HasGroundContact)
                    {
                        sonidoFinSalto = GetSoundBack.GetCue("FinalSalto");
                        if (!sonidoFinSalto.IsPlaying)
                        {
                            // Colocamos los valores por los que nos mirará para sonido
                            _audioListenerSound.Position = DataGame.positionPlayerLocal;
                            _audioEmitterSound.Position = GetCharacterPose.Position.ToXna();
                            sonidoFinSalto.Apply3D(_audioListenerSound, _audioEmitterSound);
                            sonidoFinSalto.Play();
                        }
                        // Clearing saltoIniciado here is what allows the next A press to request a
                        // new jump.
                        saltoIniciado = false;

                    }
                }



                // Controles del mando
                if (PlayerInput.BotonsA && !PlayerInputOld.BotonsA)
                {
                    //Iniciamos el salto
                    if (!saltoIniciado && IsJump == false)
                    {
                        // Only the A button's rising edge, compared with PlayerInputOld, counts. A
                        // request is ignored while one is already pending or a jump is in
                        // progress.
                        IsJump = true;
                    }
                }

                //boton recargar
                if (PlayerInput.BotonsX && !PlayerInputOld.BotonsX)
                {
                    // The reload cue is played plainly for the local player and in 3D at the
                    // character for a remote one. The reload itself runs in both cases.
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        sonidoRecarga = GetSoundBack.GetCue("recarga");
                        if (sonidoRecarga != null)
                        {

                            if (!sonidoRecarga.IsPlaying)
                            {
                                sonidoRecarga.Play();
                            }
                        }
                    }
                    else
                    {
                        sonidoRecarga = GetSoundBack.GetCue("recarga");
                        if (!sonidoRecarga.IsPlaying)
                        {
                            _audioListenerSound.Position = DataGame.positionPlayerLocal;
                            _audioEmitterSound.Position =GetCharacterPose.Position.ToXna();
                            sonidoRecarga.Apply3D(_audioListenerSound, _audioEmitterSound);
                            sonidoRecarga.Play();
                        }
                    }

                    // Called on every X rising edge, whether or not the cue could be played.
                    recargaArma();
                }

                //Boton Interactuar
                if (PlayerInput.BotonsY && !PlayerInputOld.BotonsY)
                {
                    // The Y button's rising edge triggers the weapon swap.
                    IntercambiaArmaJugador();
                }

                // Comprobación si jugador ha entado en un salto fuera de su camino corriendo
                float ComprobadorDeImpulso;

                // A positive result means the character's body is inside an impulse zone. The
                // value becomes impulsePower for this frame's character update.
                ComprobadorDeImpulso = _zonasImpulso.recibeImpulso(GetCharacter.CharacterController.Body.CollisionObject);

                if (ComprobadorDeImpulso > 0)
                {
                    // The jump position is captured only on the first frame in the zone, so the
                    // cue stays anchored where the impulse began.
                    if (posicionDelSalto == Vector3.Zero)
                    {
                        posicionDelSalto = GetCharacterPose.Position.ToXna();
                    }
                    IsImpulse = true;
                    // Setting saltoIniciado makes the impulse behave like a jump: footsteps are
                    // suppressed, A presses are blocked, and landing clears it.
                    saltoIniciado = true;
                    // A new cue is requested only when there is none or the previous one has
                    // finished. Staying in the zone therefore repeats the sound without
                    // overlapping it.
                    if (sonidoSalto == null || !sonidoSalto.IsPlaying)
                        sonidoSalto = GetSoundBack.GetCue("salto");
                    if (!sonidoSalto.IsPlaying)
                    {
                        _audioListenerSound.Position = DataGame.positionPlayerLocal;
                        _audioEmitterSound.Position = posicionDelSalto;
                        sonidoSalto.Apply3D(_audioListenerSound, _audioEmitterSound);
                        sonidoSalto.Play();
                    }
                }
                    else
                    {
                        // Outside any zone the captured position returns to the "not captured"
                        // marker and the impulse flag drops.
                        posicionDelSalto = Vector3.Zero;
                        IsImpulse = false;
                    }


                impulsePower = ComprobadorDeImpulso;

                //A actualizar al player, se llama el metodo Update del character para actualizar nuestro personaje
                if (TypePlayerInGame == TypePlayer.Local)
                {
                    // While paused or ending, the local character is still updated but with zero
                    // movement, rotation and speed. tiempoPaso is not decreased, so footstep
                    // timing is frozen.
                    if (DataGame.gameInPaused || DataGame.gamePlay == GameState.EndGame || DataGame.gamePlay == GameState.ExitGame)
                    {
                        isMovent = false;
                        GetCharacter.Update(ElapsedGameTime, Vector3F.Zero, 0, 0,
                                             false, false, 0, 0);
                    }
                    else
                    {
                        // A footstep is considered only when the interval has run out. The timer
                        // is refilled even when no cue plays. Example: walking continuously gives
                        // a step about every 500 ms, if the previous "paso" cue has finished.
                        if (_velocityFactor == velocidadAndar && tiempoPaso <= TimeSpan.Zero)
                        {
                            tiempoPaso = tiempoPasoNormal;
                            if (TypePlayerInGame == TypePlayer.Local)
                            {
                                sonidoAndar = GetSoundBack.GetCue("paso");
                                if (sonidoAndar != null)
                                {

                                    // The step is audible only while there is move input, no jump
                                    // or impulse in progress, and the player is not airborne.
                                    if (!sonidoAndar.IsPlaying &&
                                        _moveDirecction != Vector3F.Zero &&
                                         !saltoIniciado &&
                                         !estaAire)
                                    {
                                        sonidoAndar.Play();
                                    }
                                }
                            }
                            else
                            {
                                if (_moveDirecction != Vector3F.Zero &&
                                         !saltoIniciado &&
                                         !estaAire)
                                {
                                    sonidoAndar = GetSoundBack.GetCue("paso");
                                    _audioListenerSound.Position = DataGame.positionPlayerLocal;
                                    _audioEmitterSound.Position = GetCharacterPose.Position.ToXna();
                                    sonidoAndar.Apply3D(_audioListenerSound, _audioEmitterSound);
                                }

                            }
                        }
                        else if (_velocityFactor == velocidadCorrer && tiempoPaso <= TimeSpan.Zero)
                        {
                            // Running uses the shorter 350 ms interval and the same "paso" cue.
                            tiempoPaso = tiempoPasoCorrer;
                            if (TypePlayerInGame == TypePlayer.Local)
                            {
                                sonidoCorrer = GetSoundBack.GetCue("paso");
                                if (sonidoCorrer != null)
                                {
                                    if (!sonidoCorrer.IsPlaying &&
                                        _moveDirecction != Vector3F.Zero &&
                                         !saltoIniciado &&
                                         !estaAire)
                                    {
                                        sonidoCorrer.Play();

                                    }
                                }
                            }
                            else
                            {
                                if (_moveDirecction != Vector3F.Zero &&
                                         !saltoIniciado &&
                                         !estaAire)
                                {
                                    sonidoAndar = GetSoundBack.GetCue("paso");
                                    _audioListenerSound.Position = DataGame.positionPlayerLocal;
                                    _audioEmitterSound.Position = GetCharacterPose.Position.ToXna();
                                    sonidoAndar.Apply3D(_audioListenerSound, _audioEmitterSound);
                                }
                            }

                        }

                         //Solo actualiza la posición el player local
                         // Solo se actualiza el gameTime los players que no sean remotos, en este caso el player local
                        tiempoPaso -= gametime.ElapsedGameTime;
                         // This is where the frame's input actually moves the local character:
                         // move vector, yaw and pitch deltas, jump and impulse flags, impulse
                         // power and speed factor.
                         GetCharacter.Update(ElapsedGameTime, _moveDirecction, _rotationYaw, _rotationPitch, IsJump, IsImpulse, impulsePower, _velocityFactor);
                         // The published position becomes the listener position for every 3D cue
                         // of remote players on the next frames.
                         DataGame.positionPlayerLocal = GetCharacter.GetPosition.ToXna();
                    }
                
                // Solo actualiza la posición el player remoto (el que no soy yo realmente pero que está presente)
                }else
                {
                    // Remote characters are driven from network data (PositionRed, YawPitchRed,
                    // latency, PacketSendTime) together with the same input-derived values used
                    // locally.
                    GetCharacter.UpdateRemote(gametime,latency, PacketSendTime, PositionRed, YawPitchRed.X, YawPitchRed.Y, ElapsedGameTime, _moveDirecction, _rotationYaw, _rotationPitch,
                                        IsJump, IsImpulse, impulsePower, _velocityFactor);
                }

               
            }
            //Comprobaciones en el caso que el jugador haya muerto
            else
            {
                 // While dead, the local character is held in place with zero input, and the
                 // respawn countdown runs. When it expires it is reset to 4, IsReaparece is raised
                 // and the capsule's collision group is restored.
                 if (TypePlayerInGame == TypePlayer.Local)
                {
                        isMovent = false;
                        GetCharacter.Update(ElapsedGameTime, Vector3F.Zero, 0, 0,
                                             false, false, 0, 0);
                        tiemporeaparecerPc -= ElapsedGameTime;
                        if (tiemporeaparecerPc <= 0)
                        {
                            tiemporeaparecerPc = 4;
                            this.IsReaparece = true;
                            this.colisionCapsulaActiva(TypePlayerInGame);
                        }
                }
                else
                {
                    // A dead remote character is updated only when its network position differs
                    // from the current one. This lets it be moved to where the other machine
                    // places it.
                    if (PositionRed != this.GetCharacter.GetPosition)
                    {
                        GetCharacter.UpdateRemote(gametime, latency, PacketSendTime, PositionRed, YawPitchRed.X, YawPitchRed.Y, ElapsedGameTime, Vector3F.Zero, 0, 0,
                                             false, false, 0, 0);
                    }
                    // The remote copy runs its own countdown with the same 4-unit delay and the
                    // same reset.
                    tiemporeaparecerPc -= ElapsedGameTime;
                    if (tiemporeaparecerPc <= 0)
                    {
                        tiemporeaparecerPc = 4;
                       this.IsReaparece = true;
                       this.colisionCapsulaActiva(TypePlayerInGame);
                    }
                }

                //confirmación de isFloor si el player ha hecho un impulso y está todavía en el aire
                if (IsJump || IsImpulse)
                {
                    // IsFloor is maintained here, in the dead branch only. It is false while a
                    // jump or impulse flag is set and becomes true once ground contact returns.
                    IsFloor = false;
                }
                else
                {
                    if (GetCharacter.CharacterController.HasGroundContact && !IsFloor)
                    {

                        IsFloor = true;
                    }
                }
            }

            //Obtenemos las bala que dispara el jugador y comprobamos si ha impactado sobre un objeto
            if(!IsDie && PlayerInput.TriggersRight > 0.5f && PlayerInputOld.TriggersRight < 0.5f)
            {
                // Shots fire only on the right trigger's upward crossing of 0.5 while alive, and
                // only for the local player. CompruebaDisparo runs first, so the ray is cast
                // before ammo is spent.
                if (TypePlayerInGame == TypePlayer.Local)
	                {
	                CompruebaDisparo(simulation, CameraPosition, directionCamera);
	                RealizaFogonazoDisparo(CameraPosition.ToXna(),directionCamera.ToXna());
	                }
            }

            // In XNA's row-vector order these apply left to right. The weapon model is scaled by
            // 0.01, nudged by the offset, turned 180° around Y, then placed by the camera pose,
            // keeping it fixed in view.
            Matrix retroceso = Matrix.CreateScale(0.01f);
		    Matrix matrizOffSet = Matrix.CreateTranslation(new Vector3(-0.125f, -0.1f, 0.06f));
            Matrix rotarY = Matrix.CreateRotationY(MathHelper.ToRadians(180));
            if (TypePlayerInGame == TypePlayer.Local)
            {
                WeaponPlayerWordMatrixUse = retroceso * matrizOffSet * rotarY * CameraPose;
            }
            else
            {
                // A remote weapon has no camera, so it is only scaled and moved to the character
                // controller's position.
                WeaponPlayerWordMatrixUse = retroceso * Matrix.CreateTranslation(GetCharacter.CharacterController.Position.ToXna());
            }

            // The muzzle offset GetPosicionFogonado is expressed in weapon space, so applying the
            // weapon matrix after it gives the muzzle's world pose, which all four flash systems
            // share.
            Matrix matrizTraslacionDeParticulas = Matrix.CreateTranslation(GetPosicionFogonado);
            Pose poseFogonazo = Pose.FromMatrix(matrizTraslacionDeParticulas * WeaponPlayerWordMatrixUse);

            _particleSystem.Pose = poseFogonazo;
            _particleSystemLarga.Pose = poseFogonazo;
            _particleSystemRemoto.Pose = poseFogonazo;
            _particleSystemLargaRemoto.Pose = poseFogonazo;

            // Active grenades are advanced every frame, even while the player is dead.
            if (granadaLetal._isActive)
            {
                granadaLetal.Update(ElapsedGameTime,GetSoundBack,CameraPosition.ToXna());
            }
            if (granadaExtra._isActive)
            {
                granadaExtra.Update(ElapsedGameTime, GetSoundBack,CameraPosition.ToXna());
                // The tactical grenade's explosion flag is cleared right after its update, so it
                // never stays set past the frame that raised it.
                if (granadaExtra.isExplosion)
                {
                    granadaExtra.isExplosion = false;
                }
            }

            // The base update runs last, after all of this frame's state changes.
            base.Update(ElapsedGameTime);

        }

        /// <summary>
        /// Actualizador del jugador local recibiendo los controles físicos del mando para poder actualizar
        /// al jugador local.
        /// </summary>
        /// <param name="ElapsedGameTime">Tiempo que ha pasado desde el último frame</param>
        public void UpdateLocalPlayer(float ElapsedGameTime)
        {
            //Start Actualizacion control Desplazamiento posicion del personaje (Camara 1º persona)
            _moveDirecction = Vector3F.Zero;
            // Left stick X moves along X. Stick Y is negated onto Z because forward is −Z.
            // Example: stick (0.5, 1.0) with an elapsed time of 0.016 gives (0.008, 0, −0.016).
            _moveDirecction.X += PlayerInput.ThumbSticksLeft.X * ElapsedGameTime;
            _moveDirecction.Z -= PlayerInput.ThumbSticksLeft.Y * ElapsedGameTime;
            _moveDirecctionNet = _moveDirecction;

            // isMovent follows whether any left-stick input survived this frame.
            if (_moveDirecction != Vector3F.Zero)
            {
                isMovent = true;
            }
            else
            {
                isMovent = false;
            }

            _rotationYaw = 0.0f;
            // Yaw delta = −stickX × sensitivity × 4 × elapsed. Example: stick X 1, sensitivity 2
            // and elapsed 0.016 give −0.128.
            _rotationYaw -= PlayerInput.ThumbSticksRight.X * (DataGame.sensivilidadMando * 4 * ElapsedGameTime);
            _rotationYawNet = _rotationYaw;

            _rotationPitch = 0.0f;
            // With inverted look, pushing the stick up lowers the pitch instead of raising it.
            if (DataGame.movimientoInvertido)
            {
                _rotationPitch -= PlayerInput.ThumbSticksRight.Y * (DataGame.sensivilidadMando * 4 * ElapsedGameTime);
            }
            else
            {
                _rotationPitch += PlayerInput.ThumbSticksRight.Y * (DataGame.sensivilidadMando * 4 * ElapsedGameTime);
            }
            _rotationPitchNet = _rotationPitch;
            //End 

        }

        /// <summary>
        /// Actualiza a los jugadores remotos, que son los que llegarán a través de red
        /// </summary>
        /// <param name="ElapsedGameTime">Tiempo que ha pasado desde en partida de juego</param>
        public void updateRemotePlayer(float ElapsedGameTime)
        {
            //Start Actualizacion control Desplazamiento posicion del personaje (Camara 1º persona)
            _moveDirecction = Vector3F.Zero;
            // Restores the working deltas from the *Net copies. The zero assignments just before
            // each copy are overwritten immediately.
            _moveDirecction = _moveDirecctionNet;
            _rotationYaw = 0.0f;
            _rotationYaw = _rotationYawNet;
            _rotationPitch = 0.0f;
            _rotationPitch = _rotationPitchNet;
            //End 

        }

        /// <summary>
        /// Descargador del player
        /// </summary>
        public override void UnLoadContent()
        {
            // The impulse-zone reference is dropped before the base unload.
            _zonasImpulso = null;
            base.UnLoadContent();
        }

        /// <summary>
        /// Método que vuelve a resuscitar el jugador
        /// </summary>
        /// <param name="pos">Posición donde reaparece el jugador en su respawm</param>
        public override void reapareceJugador(DigitalRune.Mathematics.Algebra.Vector3F pos)
        {
            // After the base respawn logic, yaw, pitch and position are reset and the character is
            // moved to pos.
            base.reapareceJugador(pos);
            this.GetCharacter.SetYaw = 0;
            this.GetCharacter.SetPitch = 0;
            this.GetCharacter.NewPosition(pos, Vector2.Zero);

            // Reactivar en caso de que haya muerto (resuscitar)
            if (IsDie)
            {
                // IsDie is still true at this point, so the collision group is restored only when
                // the player was actually dead. Clearing IsDie first would skip this.
                this.colisionCapsulaActiva(this.TypePlayerInGame);
            }
            IsDie = false;
            // Shot is cleared so no hit from before death survives the respawn.
            Shot = null;
            this.IsReaparece = false;
            energiaVidaJugador = maximaSaludJugador;
            this.GetCharacter.simulationState._pitch = 0;
            this.GetCharacter.simulationState._yaw = 0;
            this.GetCharacter.simulationState._position = pos;
            // previousState and displayState are set from simulationState after it holds the
            // respawn pitch, yaw and position, so all three describe the respawn pose.
            this.GetCharacter.previousState = this.GetCharacter.simulationState;
            this.GetCharacter.displayState = this.GetCharacter.simulationState;
        }

      


        /// <summary>
        /// Método que vuelve a establecer la  colisión propia de la capsula del jugador 
        /// </summary>
        /// <param name="typo">Tipo de jugador (local o remoto)</param>
        public override void colisionCapsulaActiva(TypePlayer typo)
        {
            // The local capsule uses collision group 1 and a remote one group 2. Disabling uses
            // group 8, and shot rays use 5 (local) and 6 (remote).
            if (typo == TypePlayer.Local)
            {
                this.GetCharacter.CharacterController.CollisionGroup = 1;
            }
            else
            {
                this.GetCharacter.CharacterController.CollisionGroup = 2;
            }
        }

        /// <summary>
        /// Método que desactiva la colisión de la capsula del jugador, indicativo que no pueda ser tocada su cápsula
        /// </summary>
        public override void colisionCapsulaDesactiva()
        {
            // Group 8 is the group assigned while the capsule must not be touched, for example
            // after death until respawn restores 1 or 2.
            this.GetCharacter.CharacterController.CollisionGroup = 8;
        }

        /// <summary>
        /// Metodo que desactiva totalmente al player
        /// </summary>
        public override void desactivaPlayer()
        {
            // Deactivating the player currently only removes its capsule collision.
            colisionCapsulaDesactiva();

        }

        public void CompruebaDisparo(Simulation simulation, Vector3F posicionCamara, Vector3F direccionCamara)
        {
            // With an empty magazine no ray is cast and only the "click" cue plays.
            if (GetWeaponUse.municionCargadorUso > 0)
            {

                if (TypePlayerInGame == TypePlayer.Local)
                {
                    // Shot is cleared before casting, so a miss or a non-target hit leaves it
                    // null.
                    if (Shot != null)
                    {
                        Shot = null;
                    }
                    // A local shot is a 1000-unit ray from the camera along the view direction
                    // that stops at the first hit.
                    ray = new RayShape(posicionCamara, direccionCamara, 1000.00f);
                    rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
                    rayCollisionObject.CollisionGroup = 5;
                    ray.StopsAtFirstHit = true;

                    // Only the first contact set returned by the collision domain is examined.
                    contactSet = simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();

                    if (contactSet != null && contactSet.Count > 0)
                    {
                        Contact contact = contactSet[0];
                        // The hit object is whichever side of the pair is not the ray.
                        CollisionObject other = (contactSet.ObjectA == rayCollisionObject) ? contactSet.ObjectB : contactSet.ObjectA;
                        Vector3F position = contact.Position;
                        Vector3F nomal = contact.Normal;
                        if (contactSet.ObjectA == rayCollisionObject)
                        {
                            // DigitalRune contact normals point from ObjectA to ObjectB. When the
                            // ray is ObjectA the normal is negated so it points out of the hit
                            // surface.
                            nomal = -nomal;
                        }

                        // Only hits on rigid bodies have any effect. Other geometry leaves Shot
                        // null and spawns no dust.
                        RigidBody rb = other.GeometricObject as RigidBody;

                        if (rb != null )
                        {
                            // Bodies named "CuboTest" or "ColisionMundoArmas" get impact dust. In
                            // team deathmatch only the opposing colour's body ("Rojo" when
                            // TeamPlayer is false, "Azul" when true) becomes Shot. In other modes
                            // any other rigid body does.
                            if (rb.Name != "CuboTest" && rb.Name != "ColisionMundoArmas")
                            { 
                                if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                                {
                                    if (DataGame.TeamPlayer == false)
                                    {
                                        if (rb.Name == "Rojo")
                                        {
                                            Shot = rb.CollisionObject;
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (rb.Name == "Azul")
                                        {
                                            Shot = rb.CollisionObject;
                                            return;
                                        }
                                    }

                                }
                                else
                                {
                                    Shot = rb.CollisionObject;
                                    return;
                                }


                            }
                            else
                            {
                                // Dust spawns 0.05 units off the surface along the normal, so it
                                // does not start inside the geometry.
                                Vector3F direccionOrigen = nomal;
                                polvoImpacto.Pose = new Pose(position + nomal * 0.05f);
                                // This is the ring-buffer slot where the next particle will go.
                                // Example: start 90, 15 active, 100 max gives (90 + 15) % 100 = 5,
                                // so the four new particles use slots 5 to 8.
                                int index = (polvoImpacto.Children[0].ParticleStartIndex +
                                              polvoImpacto.Children[0].NumberOfActiveParticles) %
                                              polvoImpacto.Children[0].MaxNumberOfParticles;

                                // AddParticles may add fewer than four. The direction writes below
                                // only check that each slot exists past index, without wrapping
                                // back to 0.
                                int spawned = polvoImpacto.Children[0].AddParticles(4, null);
                                // Getting direction and position parameters.
                                IParticleParameter<Vector3F> directionParticleArray = polvoImpacto.Children[0].Parameters.Get<Vector3F>("Direction");
                                IParticleParameter<Vector3F> positionParticles = polvoImpacto.Children[0].Parameters.Get<Vector3F>("Position");
                                // Setting direction.
                                if (spawned > 0 && directionParticleArray.Values.Length > 0)
                                {

                                    // Each new particle gets the surface normal as its direction,
                                    // so the dust bursts away from the wall.
                                    directionParticleArray.Values[index] = direccionOrigen;
                                    if(directionParticleArray.Values.Length > index + 1)
                                    {
                                        directionParticleArray.Values[index + 1] = direccionOrigen;
                                    }
                                    if (directionParticleArray.Values.Length > index + 2)
                                    {
                                        directionParticleArray.Values[index + 2] = direccionOrigen;
                                    }
                                    if (directionParticleArray.Values.Length > index + 3)
                                    {
                                        directionParticleArray.Values[index + 3] = direccionOrigen;
                                    }
                                }

                                //Ahora relleno el subsistema general de particulas
                                polvoImpacto.Children[1].Pose = new Pose(position + nomal * 0.05f);
                                // The second child gets two particles, using the same ring-buffer
                                // arithmetic as the first.
                                int index2 = (polvoImpacto.Children[1].ParticleStartIndex +
                                            polvoImpacto.Children[1].NumberOfActiveParticles) %
                                            polvoImpacto.Children[1].MaxNumberOfParticles;

                                int spawned2 = polvoImpacto.Children[1].AddParticles(2, null);
                                // Getting direction and position parameters.
                                IParticleParameter<Vector3F> directionParticleArray2 = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Direction");
                                IParticleParameter<Vector3F> positionParticles2 = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Position");
                                // Setting direction and position.
                                if (spawned2 > 0)
                                {
                                    if (directionParticleArray2.Values.Length > 0)
                                    {
                                        directionParticleArray2.Values[index2] = direccionOrigen;
                                        // Positions are staggered vertically. Example: a hit at Y
                                        // = 1.00 gives the first particle Y = 0.95 and the second
                                        // Y = 1.00 again.
                                        position.Y -= 0.05f;
                                        positionParticles2.Values[index2] = position;

                                    }
                                    if (directionParticleArray2.Values.Length > index2 + 1)
                                    {
                                        directionParticleArray2.Values[index2 + 1] = direccionOrigen;
                                        position.Y += 0.05f;
                                        positionParticles2.Values[index2 + 1] = position;
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    // A remote shot starts at the weapon's world matrix and follows its local +Z
                    // axis. It only spawns dust on "ColisionMundoArmas" and never sets Shot.
                    Pose PosicionRayo = Pose.FromMatrix(GetWeaponUse.WorldMatrix);
                    Vector3F direction = PosicionRayo.ToWorldDirection(Vector3F.UnitZ).Normalized;

                    ray = new RayShape(PosicionRayo.Position, direction, 1000.00f);
                    rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
                    // Group 6 keeps remote shot rays apart from local ones, which use group 5.
                    rayCollisionObject.CollisionGroup = 6;
                    ray.StopsAtFirstHit = true;

                    contactSet = simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();

                    if (contactSet != null && contactSet.Count > 0)
                    {
                        Contact contact = contactSet[0];
                        CollisionObject other = (contactSet.ObjectA == rayCollisionObject) ? contactSet.ObjectB : contactSet.ObjectA;
                        Vector3F position = contact.Position;
                        Vector3F nomal = contact.Normal;
                        if (contactSet.ObjectA == rayCollisionObject)
                        {
                            nomal = -nomal;
                        }

                        RigidBody rb = other.GeometricObject as RigidBody;

                        if (rb != null && rb.Name == "ColisionMundoArmas")
                        {
                            Vector3F direccionOrigen = nomal;
                            polvoImpacto.Pose = new Pose(position + nomal * 0.05f);
                            int index = (polvoImpacto.Children[0].ParticleStartIndex +
                                          polvoImpacto.Children[0].NumberOfActiveParticles) %
                                          polvoImpacto.Children[0].MaxNumberOfParticles;

                            int spawned = polvoImpacto.Children[0].AddParticles(4, null);
                            // Getting direction and position parameters.
                            IParticleParameter<Vector3F> directionParticleArray = polvoImpacto.Children[0].Parameters.Get<Vector3F>("Direction");
                            IParticleParameter<Vector3F> positionParticles = polvoImpacto.Children[0].Parameters.Get<Vector3F>("Position");
                            // Setting direction.
                            if (spawned > 0 && directionParticleArray.Values.Length > 0)
                            {

                                directionParticleArray.Values[index] = direccionOrigen;
                                if (directionParticleArray.Values.Length > index + 1)
                                {
                                    directionParticleArray.Values[index + 1] = direccionOrigen;
                                }
                                if (directionParticleArray.Values.Length > index + 2)
                                {
                                    directionParticleArray.Values[index + 2] = direccionOrigen;
                                }
                                if (directionParticleArray.Values.Length > index + 3)
                                {
                                    directionParticleArray.Values[index + 3] = direccionOrigen;
                                }
                            }

                            //Ahora relleno el subsistema general de particulas
                            polvoImpacto.Children[1].Pose = new Pose(position + nomal * 0.05f);
                            int index2 = (polvoImpacto.Children[1].ParticleStartIndex +
                                        polvoImpacto.Children[1].NumberOfActiveParticles) %
                                        polvoImpacto.Children[1].MaxNumberOfParticles;

                            int spawned2 = polvoImpacto.Children[1].AddParticles(2, null);
                            // Getting direction and position parameters.
                            IParticleParameter<Vector3F> directionParticleArray2 = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Direction");
                            IParticleParameter<Vector3F> positionParticles2 = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Position");
                            // Setting direction and position.
                            if (spawned2 > 0)
                            {
                                if (directionParticleArray2.Values.Length > 0)
                                {
                                    directionParticleArray2.Values[index2] = direccionOrigen;
                                    position.Y -= 0.05f;
                                    positionParticles2.Values[index2] = position;

                                }
                                if (directionParticleArray2.Values.Length > index2 + 1)
                                {
                                    directionParticleArray2.Values[index2 + 1] = direccionOrigen;
                                    position.Y += 0.05f;
                                    positionParticles2.Values[index2 + 1] = position;
                                }

                            }
                        }
                    }
                }

            }
            else
            {
                // The empty-magazine click is not repeated while a previous click is still
                // playing.
                sonidoCick = GetSoundBack.GetCue("click");
                if (sonidoCick != null)
                {
                    if (!sonidoCick.IsPlaying)
                    {
                        sonidoCick.Play();
                    }
                }
            }



        }

        

        /// <summary>
        /// Método que realiza los fogonazos cuando esta disparando el jugador
        /// </summary>
        public void RealizaFogonazoDisparo(Microsoft.Xna.Framework.Vector3 cameraPosition,Microsoft.Xna.Framework.Vector3 direction)
        {

            // Ammo is decremented here, so Update runs CompruebaDisparo first: with one round
            // left the ray is still cast.
            if (GetWeaponUse.municionCargadorUso > 0)
            {
                // One round is spent per call, and only when the magazine is not empty.
                GetWeaponUse.municionCargadorUso--;
                if (TypePlayerInGame == TypePlayer.Local)
                {
                    // The local pistol uses the "Pistola" cue and a single-particle flash.
                    if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                    {
                        sonidoArma = GetSoundBack.GetCue("Pistola");

                        sonidoArma.Play();
                       

                        _particleSystem.AddParticles(1);
                    }
                    else
                    {
                        // Other local weapons choose their cue by weapon type and share the long
                        // flash system.
                        if (TypeWeaponPlayerUse == TypeWeapon.Gun)
                        {
                            sonidoArma = GetSoundBack.GetCue("Gun");
                        }
                        if (TypeWeaponPlayerUse == TypeWeapon.RifleB)
                        {
                            sonidoArma = GetSoundBack.GetCue("RifleB");
                        }
                        if (TypeWeaponPlayerUse == TypeWeapon.RifleC)
                        {
                            sonidoArma = GetSoundBack.GetCue("RifleC");
                        }
                        if (TypeWeaponPlayerUse == TypeWeapon.Sniper)
                        {
                            sonidoArma = GetSoundBack.GetCue("franco");
                        }

                        sonidoArma.Play();
                        
                        _particleSystemLarga.AddParticles(1);
                    }
                    
                }
                else
                {
                    // Remote shots play the same cues positioned in 3D between the local player's
                    // position and this character, and use flash systems that emit ten particles
                    // per shot.
                    if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                    {

                        sonidoArma = GetSoundBack.GetCue("Pistola");
                        _audioListenerSound.Position = DataGame.positionPlayerLocal;
                        _audioEmitterSound.Position = GetCharacterPose.Position.ToXna();
                        sonidoArma.Apply3D(_audioListenerSound, _audioEmitterSound);
                        sonidoArma.Play();

                        _particleSystemRemoto.AddParticles(10);
                    }
                    else
                    {
                        if (TypeWeaponPlayerUse == TypeWeapon.Gun)
                        {
                            sonidoArma = GetSoundBack.GetCue("Gun");
                        }
                        if (TypeWeaponPlayerUse == TypeWeapon.RifleB)
                        {
                            sonidoArma = GetSoundBack.GetCue("RifleB");
                        }
                        if (TypeWeaponPlayerUse == TypeWeapon.RifleC)
                        {
                            sonidoArma = GetSoundBack.GetCue("RifleC");
                        }
                        if (TypeWeaponPlayerUse == TypeWeapon.Sniper)
                        {
                            sonidoArma = GetSoundBack.GetCue("franco");
                        }

                        _audioListenerSound.Position = DataGame.positionPlayerLocal;
                        _audioEmitterSound.Position = GetCharacterPose.Position.ToXna();
                        sonidoArma.Apply3D(_audioListenerSound, _audioEmitterSound);
                        sonidoArma.Play();
                        _particleSystemLargaRemoto.AddParticles(10);
                    }
                }
             
            }
           
        }

    }
}
