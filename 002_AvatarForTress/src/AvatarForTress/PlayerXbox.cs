/*
 * Drives one player character, local or remote, whose body is an animated avatar layered into leg
 * (Lower) and arm (Top) clips. Each frame Update reads the PlayerInput fields and runs a state
 * machine kept in statePlayer for aiming, shooting, reloading and weapon change. It also throws
 * grenades, plays sound cues, and pushes movement, yaw/pitch deltas, jump and impulse into the
 * physics character. Setup runs in order: the constructor fetches the particle service,
 * InicializeCharacter builds the avatar and the body, and LoadAnimaciones registers every clip and
 * creates the flash and dust particle systems that Update and CompruebaDisparo later move and
 * feed. Every shot calls RealizaFogonazoDisparo before CompruebaDisparo, because only the second
 * spends the round. Death plays a one-shot faint clip, and an X press then revives the player in
 * place.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;//Sonidos
using Microsoft.Xna.Framework.Content;//Sonidos
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Physics;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Particles;
using CustomAvatarAnimation;
using SynapseGaming.LightingSystem.Core;

namespace AvatarForTress{
    /// <summary>
    /// Clase que crea y controla al jugador de tipo Xbox, 
    /// Crear,actualizar y cargar una instancia de un 
    /// emisor de particulas para los disparo.
    /// Hereda de la clase
    /// GamePlayer
    /// </summary>
    
    
    
    public class PlayerXbox:GamePlayer
    {
                     
        #region Atributos
        /// <summary>
        /// atributo de tipo
        /// enumard con todos
        /// las animaciones
        /// importadas a la clase 
        /// avata
        /// </summary>
        private enum animaciones
        {
            /// <summary>
            /// Each value is cast to int and used as the key under which LoadAnimaciones registers
            /// a clip and Update plays, stops, blends or tests it, so every value must stay unique.
            /// statePlayer holds one of these values as the current upper-body state. Parado and
            /// Andar are registered with Lower influence (legs), the weapon states with Top
            /// influence (arms), and Muerto with All.
            /// </summary>
            Parado=1,
            /// <summary>
            /// Andar is the leg cycle that plays under whichever upper-body walk state is active.
            /// The movement code gives it a positive speed when the left stick's Y is above zero
            /// and a negative speed otherwise, including pure sideways input.
            /// </summary>
            Andar=2,
            
            /// <summary>
            /// Pistol resting states. paradoPistola and andarPistola are the only pistol states
            /// from which an X press starts a reload or a Y press starts a weapon change.
            /// </summary>
            paradoPistola=5,
            /// <summary>
            /// While the player moves, andarPistola follows the leg speed through
            /// SetSpeedAnimation. When the stick has been released for long enough, the idle
            /// handler stops it and goes back to paradoPistola.
            /// </summary>
            andarPistola=6,
            /// <summary>
            /// ApuntarPistola and DesapuntarPistola load the same clip. Update drives the
            /// Desapuntar entry through animation_PlayBlend with -SpeedApuntar, and blends back
            /// into Apuntar with +SpeedApuntar when the left trigger is pressed again during an
            /// un-aim.
            /// </summary>
            ApuntarPistola=7,
            DesapuntarPistola=8,
            /// <summary>
            /// DispararPistola is the shot fired while aiming (left trigger held).
            /// DispararCinturaPistola is the shot fired from the hip, handled in the branch for a
            /// released left trigger.
            /// </summary>
            DispararPistola=9,
            /// <summary>
            /// The hip pistol shot returns to paradoPistola or andarPistola only once its clip has
            /// ended and the right trigger has been released on both this frame and the previous
            /// one.
            /// </summary>
            DispararCinturaPistola=10,
            
            /// <summary>
            /// The rifle states serve every weapon that is not Pistola: Gun, RifleB, RifleC and
            /// Sniper all take the rifle branch wherever the code compares the weapon type with
            /// Pistola.
            /// </summary>
            paradoRifle=11,
            /// <summary>
            /// AndarRifle is entered from paradoRifle as soon as the left stick moves. It is left
            /// straight away, without waiting for its clip to end, once the stick has been idle
            /// past the delay.
            /// </summary>
            AndarRifle=12,
            /// <summary>
            /// For the Sniper, the end of the ApuntarRifle clip hides the local weapon model and
            /// opens the full-screen scope. Every other rifle keeps moving the camera in while this
            /// clip plays.
            /// </summary>
            ApuntarRifle=13,
            DesapuntarRifle=14,
            /// <summary>
            /// DispararRifle is the aimed rifle shot. Automatic weapons repeat it while the trigger
            /// is held, and the others need a fresh press.
            /// </summary>
            DispararRifle=15,
            /// <summary>
            /// DispararCaderaRifle is the hip rifle shot. It shares the automatic and
            /// semi-automatic split with DispararRifle and falls back to paradoRifle or AndarRifle
            /// once it has finished.
            /// </summary>
            DispararCaderaRifle=16,

            /// <summary>
            /// Reload states. In these states Update waits for the clip to end before calling
            /// recargaArma, so the magazine is refilled only after the whole animation.
            /// </summary>
            RecargaPistola=17,
            /// <summary>
            /// A reload that ends with the left trigger held goes to the aim state. With the
            /// trigger released it goes to the idle or walk state, depending on whether the stick
            /// is moving.
            /// </summary>
            RecargaRifle=18,

            /// <summary>
            /// During CambioDeArma the weapon itself is swapped part-way through the clip, when the
            /// top animation time reaches 544, and the new weapon's idle, walk or aim state is
            /// chosen at the clip's end.
            /// </summary>
            CambioDeArma=19,

            /// <summary>
            /// Muerto is used only by the death branch of Update. It does not loop, and its end is
            /// what allows the X button to revive the player.
            /// </summary>
            Muerto =20,

        }

        ///Atributos velocidad personaje

        //velocidad de andar
        private float velocidadAndar=3.5f;

        //velocidad de correr
        private float velocidadCorrer=6.0f;
        
        /// <summary>
        /// Counts down while the character has no ground contact and is refilled to
        /// maxTiempoSinTocarSuelo on any frame with contact. When it reaches zero, estaAire is set.
        /// </summary>
        private TimeSpan tiempoSinTocarSuelo;
        /// <summary>
        /// 250 ms. A loss of ground contact shorter than this never sets estaAire, so the landing
        /// cue is not played for it.
        /// </summary>
        private TimeSpan maxTiempoSinTocarSuelo = new TimeSpan(0, 0, 0, 0, 250);

        //Lanzar granadas
        private bool lanzarGranada;
        /// <summary>
        /// Charge of the lethal grenade. It grows by 0.1 on each frame the right shoulder is held,
        /// is capped at 15 and returns to 10 after the throw. From 10, the cap is reached after 50
        /// frames.
        /// </summary>
        private float fuerzaGranada = 10f;

        /// <summary>
        /// Tactical-grenade counterpart on the left shoulder. lanzarGranadaExtra marks that a
        /// charge is in progress, so that the first frame after the button is released throws the
        /// grenade.
        /// </summary>
        private bool lanzarGranadaExtra;
        private float fuerzaGranadaExtra = 10f;

        /// <summary>
        /// Taken from the service container in the constructor. LoadAnimaciones adds all five
        /// particle systems to its ParticleSystems list.
        /// </summary>
        private IParticleSystemService ParticleSystemService;
        /// <summary>
        /// Muzzle flash for the local player's pistol. RealizaFogonazoDisparo emits one particle
        /// into it per shot.
        /// </summary>
        private ParticleSystem _particleSystem;

        /// <summary>
        /// Muzzle flash for the local player's non-pistol weapons. It also gets one particle per
        /// shot.
        /// </summary>
        private ParticleSystem _particleSystemLarga;

        /// <summary>
        /// Flash systems used when this instance is not the local player. Both are created from
        /// FogonazoSecundario and get ten particles per shot.
        /// </summary>
        private ParticleSystem _particleSystemRemoto;
        private ParticleSystem _particleSystemLargaRemoto;
        /// <summary>
        /// Impact dust with two child emitters. CompruebaDisparo moves both children to the hit
        /// point and writes per-particle directions, and positions for the second child, straight
        /// into their parameter arrays.
        /// </summary>
        private PolvoImpacto polvoImpacto;
        
        /// <summary>
        /// Wrapper around the rendered avatar. It holds the clip table keyed by animaciones, the
        /// separate Top and Lower playback, bone matrix queries and the visibility used by
        /// activaPlayer and the full-screen scope.
        /// </summary>
        private RRAvatar avatar;
        
        /// <summary>
        /// Variable que contiene 
        /// el estado actual del
        /// jugador
        /// </summary>
        private PlayerXbox.animaciones statePlayer;

        /// <summary>
        /// Variables de angulos de rotacion.
        /// </summary>
        float _rotationYaw;
        /// <summary>
        /// _rotationYaw and _rotationPitch hold only this frame's right-stick contribution, scaled
        /// by the elapsed time. UpdateLocalPlayer zeroes them before computing, so they never
        /// accumulate an angle here.
        /// </summary>
        float _rotationPitch;

        /// <summary>
        /// Copies of the frame's yaw and pitch taken in UpdateLocalPlayer. updateRemotePlayer
        /// copies them back into the working fields.
        /// </summary>
        float _rotationYawNet;
        float _rotationPitchNet;

        ///Variables para controlar la animacion del salto en el aire
        /// se activa cuando el personaje no toca el suelo durante 0.25 segundos
        bool estaAire = false;
        /// <summary>
        /// comprueba si se a pulsado el boton de salto
        /// </summary>
        private bool IsJump;
        /// <summary>
        /// comprueba si se esta aplicando un impulso
        /// </summary>
        private bool IsImpulse;
        /// <summary>
        /// fuerza con el que se aplica el impulso
        /// si es el valor es 0 o menor no se aplica
        /// impulso.
        /// </summary>
        private float impulsePower;
        //Variable para detectar el suelo
        private RayShape ray;
        /// <summary>
        /// The ray shape, its collision object and the resulting contact set are rebuilt on every
        /// query by testEnemigoMira and CompruebaDisparo. These fields only keep the most recent
        /// query.
        /// </summary>
        private CollisionObject rayCollisionObject;
        private ContactSet contactSet;

        /// <summary>
        /// Added to SpeedMoviendoseConst for the walk clips: 16 while running and 0 while walking.
        /// Running therefore plays the walk cycle at 32 and walking at 16.
        /// </summary>
        private int SpeedCorriedo=0;

        /// <summary>
        /// Tiempo que tiene que esperar al pasar a estado parado, solo se realiza
        /// este proceso en los cambio de movimiento a estado parado
        /// </summary>
        private float tiempoDelayParado = 0;

        //Comprobar cambio de arma realizado para mando.
        bool cambioArmaRealizado = false;

        //Sonidos de arma para el personaje
        

        Cue sonidoArma;
        /// <summary>
        /// Each cue field is overwritten with a fresh GetCue result before it is played, because an
        /// XNA cue that has already been played cannot be started again.
        /// </summary>
        Cue sonidoSalto;
        Cue sonidoCick;
        Cue sonidoRecarga;
        Cue paso;
        Cue sonidoAndar;
        Cue sonidoCorrer;
        Cue sonidoRespirar;
        Cue sonidoFinSalto;
        /// Control de salto
        public bool saltoIniciado = false;
        /// <summary>
        /// Countdown to the next footstep sound. It is refilled with tiempoPasoNormal or
        /// tiempoPasoCorrer when it reaches zero and is reduced by the frame time on every living
        /// frame.
        /// </summary>
        private TimeSpan tiempoPaso;

        //Sonido Remoto
        

        AudioEmitter _audioEmitterSound;
        /// <summary>
        /// Listener and emitter reused for remote players' shot sounds. The listener is placed at
        /// the local player's stored position and the emitter at this character, and the cue is
        /// then positioned with Apply3D.
        /// </summary>
        AudioListener _audioListenerSound;
        
        /// <summary>
        /// Set to the weapon's fire rate when an aimed pistol shot starts. Between shots it drains
        /// by 0.15 per elapsed millisecond and is clamped at zero, so at 16 ms per frame it drops
        /// by 2.4 a frame.
        /// </summary>
        float tasaDisparo = 0;

        private bool resetControles;

        /// <summary>
        /// _ThumbStickFactor is set to the full 40 when the left trigger is released and to 40 /
        /// 2.5 = 16 while aiming.
        /// </summary>
        private float _ThumbStickFactorMax = 40f;
        private float _ThumbStickFactor = 5f;

        /// <summary>
        /// Movement for this frame. X comes from the left stick's X and Z from the negated stick Y,
        /// both scaled by the frame time. _moveDirecctionNet keeps a copy for updateRemotePlayer.
        /// </summary>
        private Vector3F _moveDirecction = Vector3F.Zero;
        private Vector3F _moveDirecctionNet = Vector3F.Zero;

        //Velocidades de las animaciones
        private int SpeedParado = 16;
        /// <summary>
        /// SpeedMoviendose is recomputed on each moving frame as ±(SpeedMoviendoseConst +
        /// SpeedCorriedo) and is used for every walk clip started while moving, so its sign follows
        /// the last stick direction.
        /// </summary>
        private int SpeedMoviendoseConst = 16;
        private int SpeedMoviendose = 16;
        /// <summary>
        /// SpeedApuntar (32) is passed when starting aim clips, negated for un-aim blends, and also
        /// divides the per-frame camera zoom step.
        /// </summary>
        private int SpeedApuntar = 32;
        private int SpeedRecarga = 16;
        /// <summary>
        /// Weapon change plays at 24, faster than the idle, move, reload and shot defaults of 16.
        /// Shot clips are in fact started with the weapon's fire rate (GetTasaDisparoWeaponUse),
        /// not SpeedDisparo.
        /// </summary>
        private int SpeedCambioArma = 24;
        private int SpeedDisparo = 16;

        //Zoom de la camara al apuntar
        private float zoomForRifle = 0.0005f;
        /// <summary>
        /// Camera zoom added each frame while an aim clip plays: step = factor × top clip length /
        /// SpeedApuntar. The same step is subtracted while the un-aim clip plays. The Sniper skips
        /// the rifle zoom and uses MiraFullScreen instead.
        /// </summary>
        private float zoomForPistola = 0.0001f;

        private Microsoft.Xna.Framework.Matrix cameraOld = Microsoft.Xna.Framework.Matrix.Identity;
        /// <summary>
        /// Position where the current impulse started. Zero means no impulse is in progress. It is
        /// captured only on the first frame of an impulse and cleared when the impulse power drops
        /// to zero or below.
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 posicionDelSalto = Microsoft.Xna.Framework.Vector3.Zero;

        //Intervalo entre pasos
        private TimeSpan tiempoPasoNormal = new TimeSpan(0, 0, 0, 0, 500);
        /// <summary>
        /// Footstep spacing: one step every 500 ms while walking and every 350 ms while running.
        /// </summary>
        private TimeSpan tiempoPasoCorrer = new TimeSpan(0, 0, 0, 0, 350);
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor de la clase PlayerXbox que hereda de la clase
        /// GamePlayer.
        /// </summary>
        /// <param name="weapon">Tipo de arma inicial que tiene equipado el personaje</param>
        /// <param name="typePlayer">Indica el tipo de jugador si es avatar o enemigo</param>
        /// <param name="id">Identificador unico de cada personaje</param>
        /// <param name="_service">contenedor de servicios para controlar las particulas</param>
        /// <param name="sounds">Sonidos de personaje</param>
        public PlayerXbox(TypeWeapon weapon,TypePlayer typePlayer,byte id,GameServiceContainer _service,SoundBank sounds):
        base(typePlayer,id,sounds,weapon) 
        {
            // The player starts grounded, with no jump in progress and the air countdown full, so
            // estaAire needs a whole 250 ms without ground contact before it turns on.
            saltoIniciado = false;
            tiempoSinTocarSuelo = maxTiempoSinTocarSuelo;
                       
            // Used only for remote players' shot sounds in RealizaFogonazoDisparo. The local
            // player's shots are played without 3D positioning.
            _audioEmitterSound = new AudioEmitter();
            _audioListenerSound = new AudioListener();

            // The avatar object exists from construction, but it has no body until
            // InicializaAvatar runs and no clips until LoadAnimaciones runs.
            avatar = new RRAvatar();

            // The starting upper-body state is the rifle idle, whatever weapon was passed in.
            // LoadAnimaciones starts the clip that matches the actual weapon.
            statePlayer = animaciones.paradoRifle;

            
            // GetService returns null when no IParticleSystemService is registered in the
            // container, and LoadAnimaciones would then fail when adding its particle systems. The
            // service must therefore be registered before this player is built.
            ParticleSystemService = (IParticleSystemService)_service.GetService(typeof(IParticleSystemService));


            //Implementacion de la vida y recuperacion

            this.IsDie = false;
            // Health and the regeneration timer both start full. Update drains the timer only
            // while health is below the maximum.
            energiaVidaJugador = maximaSaludJugador;
            tiempoRecuperacion = tiempoMaximoRecuperacion;



        }
        #endregion

        /// <summary>
        /// Builds the default avatar for this player type in the given simulation.
        /// InicializeCharacter calls it before the base class needs
        /// avatar.avatarNewDescription.Height.
        /// </summary>
        public void InicializaAvatar(DigitalRune.Physics.Simulation simulation) {

            avatar.InicializaAvatar(TypePlayerInGame,simulation);

            

        }

        /// <summary>
        /// Variant that builds the avatar from a given AvatarDescription after resetting yaw,
        /// pitch, the death flag, state, hit target, reappear flag and health. Unlike
        /// InicializeCharacter, it places the character states at the origin.
        /// </summary>
        public void InicializaAvatar(AvatarDescription des, DigitalRune.Physics.Simulation simulation)
        {

            GetCharacter.SetYaw = 0;
            GetCharacter.SetPitch = 0;

            //inicializacion valores de la clase madre
            this.IsDie = false;
            this.statePlayer = animaciones.paradoRifle; 
            
            
            Shot = null;

          

            IsReaparece = false;
            energiaVidaJugador = maximaSaludJugador;

            // The simulation, previous and display states of the character are all set to the same
            // pitch, yaw and position, so no angle or position from an earlier round remains in
            // any of them.
            GetCharacter.simulationState._pitch = 0;
            GetCharacter.simulationState._yaw = 0;
            GetCharacter.simulationState._position = Vector3F.Zero;
            GetCharacter.previousState = GetCharacter.simulationState;
            GetCharacter.displayState = GetCharacter.simulationState;

            // The avatar is built last, after the character state has been reset.
            avatar.InicializaAvatar(TypePlayerInGame,des, simulation);


        }

     
     
     

        /// <summary>
        /// Sobreescritura del metodo 
        /// InicializeCharacter se encarga de crear el character
        /// para desplazar por la escena
        /// </summary>
        /// <param name="simulation">Simulation de la escena</param>
        /// <param name="namePlayer">Nombre del personaje std.</param>
        /// <param name="position">posicion inicial del pj</param>
        /// <param name="height">altura del jugador</param>
        public override void InicializeCharacter(Simulation simulation,string namePlayer,Vector3F position,float height, bool team) 
        {

            // Resets yaw, pitch, the death flag, animation state, hit target, reappear flag and
            // health, and puts all three character states at the spawn position. It then builds
            // the avatar before calling the base class, because the base receives the avatar's
            // Height instead of the height parameter.
            GetCharacter.SetYaw = 0;
            GetCharacter.SetPitch = 0;

            //inicializacion valores de la clase madre
            this.IsDie = false;
            this.statePlayer = animaciones.paradoRifle;




            Shot = null;
          
          
            IsReaparece = false;
            energiaVidaJugador = maximaSaludJugador;

            GetCharacter.simulationState._pitch = 0;
            GetCharacter.simulationState._yaw = 0;
            GetCharacter.simulationState._position = position;
            GetCharacter.previousState = GetCharacter.simulationState;
            GetCharacter.displayState = GetCharacter.simulationState;

            // Must come before the base call: avatar.avatarNewDescription.Height is read on the
            // next line.
            InicializaAvatar(simulation);
            base.InicializeCharacter(simulation, namePlayer, position, avatar.avatarNewDescription.Height, team);

        }

        /// <summary>
        /// Description-based overload. It builds the avatar from avatarDes first and then hands the
        /// base the avatar's own height, so the height argument is not used.
        /// </summary>
        public override void InicializeCharacter(Simulation simulation, string namePlayer, AvatarDescription avatarDes, Vector3F position, float height, bool team) {

            InicializaAvatar(avatarDes, simulation);
            base.InicializeCharacter(simulation, namePlayer,avatarDes, position, avatar.avatarNewDescription.Height, team);

        }

        /// <summary>
        /// Carga las animaciones del jugador
        /// </summary>
        public override void LoadAnimaciones(ContentManager content)
        {
           ///Animacion Muerto
           CustomAvatarAnimationData data = content.Load<CustomAvatarAnimationData>("Animations/Faint");
            // Every clip is set up the same way: load CustomAvatarAnimationData, wrap it in a
            // CustomAvatarAnimationPlayer, describe its influence and looping, and register it
            // under an animaciones key. Muerto takes the whole body and does not loop, so Update
            // can wait for its end before allowing the revive.
            IAvatarAnimation  _animationMuerto = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            RRDescriptionAnimation desMuerto = new RRDescriptionAnimation()
            {
                animation = _animationMuerto,
                influence = InfluenceAnimation.All,
                Loop = false
            };
            // Registering under a key means later animation_Play, animation_Stop and
            // animation_IsPlayEnd calls with the same int refer to this clip.
            avatar.animation_Add((int)animaciones.Muerto, desMuerto);

            ///Animacion Parado
            data = content.Load<CustomAvatarAnimationData>("Animations/Parado");
            IAvatarAnimation _animationParado = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // Lower influence: this idle clip drives only the legs, while a Top clip for the
            // weapon drives the arms at the same time.
            RRDescriptionAnimation desParado = new RRDescriptionAnimation()
            {
                animation = _animationParado,
                influence = InfluenceAnimation.Lower,
                Loop = true
            };
            avatar.animation_Add((int)animaciones.Parado, desParado);

            ///Animacion Andar
            data = content.Load<CustomAvatarAnimationData>("Animations/Correr");
            IAvatarAnimation _animationAndar = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // The Andar entry is loaded from the Correr asset. The walk and run difference comes
            // only from the playback speed set in Update.
            RRDescriptionAnimation desAndar = new RRDescriptionAnimation()
            {
                animation = _animationAndar,
                influence = InfluenceAnimation.Lower,
                Loop = true
            };
            avatar.animation_Add((int)animaciones.Andar, desAndar);

            ///Animacion Parado pistola
            data = content.Load<CustomAvatarAnimationData>("Animations/Parado");
            IAvatarAnimation _animationParadoPistola = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // The Parado asset is loaded three times and registered under three keys: Lower for
            // Parado, and Top for paradoPistola and paradoRifle. The legs and the arms can then
            // each run their own copy.
            RRDescriptionAnimation desParadoPistola = new RRDescriptionAnimation()
            {
                animation = _animationParadoPistola,
                influence = InfluenceAnimation.Top,
                Loop = true
            };
            avatar.animation_Add((int)animaciones.paradoPistola, desParadoPistola);

            ///Animacion Andar pistola
            data = content.Load<CustomAvatarAnimationData>("Animations/pistolaCaderaAndar");
            IAvatarAnimation _animationAndarPistola = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // Walk clips loop on the top layer and are given SpeedMoviendose, so they play
            // backwards when the legs do.
            RRDescriptionAnimation desAndarPistola = new RRDescriptionAnimation()
            {
                animation = _animationAndarPistola,
                influence = InfluenceAnimation.Top,
                Loop = true
            };
            avatar.animation_Add((int)animaciones.andarPistola, desAndarPistola);

            ///Animacion Apuntar pistola
            data = content.Load<CustomAvatarAnimationData>("Animations/pistolaCaderaAniApuntar");
            IAvatarAnimation _animationApuntarPistola = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // Aim clips do not loop. Update checks animation_IsPlayEnd on them to know when aiming
            // is complete and aimed shots may begin.
            RRDescriptionAnimation desApuntarPistola = new RRDescriptionAnimation()
            {
                animation = _animationApuntarPistola,
                influence = InfluenceAnimation.Top,
                Loop = false
            };
            avatar.animation_Add((int)animaciones.ApuntarPistola, desApuntarPistola);

            ///Animacion DesApuntar pistola
            data = content.Load<CustomAvatarAnimationData>("Animations/pistolaCaderaAniApuntar");
            IAvatarAnimation _animationDesapuntarPistola = new CustomAvatarAnimationPlayer(
                 data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // Registered from the same asset as ApuntarPistola. Update plays this entry only
            // through animation_PlayBlend with a negative speed.
            RRDescriptionAnimation desDesapuntarPistola = new RRDescriptionAnimation()
            {
                animation = _animationDesapuntarPistola,
                influence = InfluenceAnimation.Top,
                Loop = false
            };
            avatar.animation_Add((int)animaciones.DesapuntarPistola, desDesapuntarPistola);

            ///Animacion Disparar usado para pistola
            data = content.Load<CustomAvatarAnimationData>("Animations/pistolaApuntarDisparo");
            IAvatarAnimation _animationDispararPistola = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // Shot clips do not loop. While one is playing and has not ended, Update refuses
            // another shot, so the clip played at the weapon's fire-rate speed paces the shooting.
            RRDescriptionAnimation desDispararPistola = new RRDescriptionAnimation()
            {
                animation = _animationDispararPistola,
                influence = InfluenceAnimation.Top,
                Loop = false
            };
            avatar.animation_Add((int)animaciones.DispararPistola, desDispararPistola);

            ///Animacion Disparar cintura usado para la pistola
            data = content.Load<CustomAvatarAnimationData>("Animations/pistolaCaderaDisparo");
            IAvatarAnimation _animationDispararCinturaPistola = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            RRDescriptionAnimation desDispararCinturaPistola = new RRDescriptionAnimation()
            {
                animation = _animationDispararCinturaPistola,
                influence = InfluenceAnimation.Top,
                Loop = false
            };
            avatar.animation_Add((int)animaciones.DispararCinturaPistola, desDispararCinturaPistola);
            
            //Animacion recarga pistola
            data = content.Load<CustomAvatarAnimationData>("Animations/PistolaRecarga");
            IAvatarAnimation _animationRecargaPistola = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // The reload clip does not loop. Update calls recargaArma only when it reports its
            // end.
            RRDescriptionAnimation desRecargaPistola = new RRDescriptionAnimation()
            {
                animation = _animationRecargaPistola,
                influence = InfluenceAnimation.Top,
                Loop=false
            };
            avatar.animation_Add((int)animaciones.RecargaPistola, desRecargaPistola);

            ///Animacion Parado rifle
            data = content.Load<CustomAvatarAnimationData>("Animations/Parado");
            IAvatarAnimation _animationParadoRifle = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            RRDescriptionAnimation desParadoRifle = new RRDescriptionAnimation()
            {
                animation = _animationParadoRifle,
                influence = InfluenceAnimation.Top,
                Loop = true
            };
            avatar.animation_Add((int)animaciones.paradoRifle, desParadoRifle);

            ///Animacion Andar rifle
            data = content.Load<CustomAvatarAnimationData>("Animations/riflecaderaandar");
            IAvatarAnimation _animationAndarRifle = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            RRDescriptionAnimation desAndarRifle = new RRDescriptionAnimation()
            {
                animation = _animationAndarRifle,
                influence=InfluenceAnimation.Top,
                Loop=true
            };
            avatar.animation_Add((int)animaciones.AndarRifle, desAndarRifle);

            ///Animacion Apuntar rifle
            data = content.Load<CustomAvatarAnimationData>("Animations/RifleCaderaAniApuntar");
            IAvatarAnimation _animationApuntarRifle = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // Rifle aim clip, used for every non-pistol weapon including the Sniper.
            RRDescriptionAnimation desApuntarRifle = new RRDescriptionAnimation()
            {
                animation = _animationApuntarRifle,
                influence=InfluenceAnimation.Top,
                Loop=false
            };
            avatar.animation_Add((int)animaciones.ApuntarRifle, desApuntarRifle);
          

            ///Animacion DesApuntar rifle
            data = content.Load<CustomAvatarAnimationData>("Animations/RifleCaderaAniApuntar");
            IAvatarAnimation _animationDesapuntarRifle = new CustomAvatarAnimationPlayer(
                 data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            RRDescriptionAnimation desDesapuntarRifle = new RRDescriptionAnimation()
            {
                animation = _animationDesapuntarRifle,
                influence=InfluenceAnimation.Top,
                Loop=false
            };
            avatar.animation_Add((int)animaciones.DesapuntarRifle, desDesapuntarRifle);

            ///Animacion Disparar apuntando
            data = content.Load<CustomAvatarAnimationData>("Animations/rifleApuntardisparo");
            IAvatarAnimation _animationDispararRifle = new CustomAvatarAnimationPlayer(
            data.Name,
            data.Length,
            data.Keyframes,
            data.ExpressionKeyframes);
            RRDescriptionAnimation desDispararRifle = new RRDescriptionAnimation()
            {
                animation = _animationDispararRifle,
                influence = InfluenceAnimation.Top,
                Loop = false
            };
            avatar.animation_Add((int)animaciones.DispararRifle, desDispararRifle);

            ///Animacion Disparar cadera usado para el rifle
            data = content.Load<CustomAvatarAnimationData>("Animations/RifleCaderaDisparo");
            IAvatarAnimation _animationDispararCaderaRifle = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            RRDescriptionAnimation desDispararCaderaRifle = new RRDescriptionAnimation()
            {
                animation = _animationDispararCaderaRifle,
                influence = InfluenceAnimation.Top,
                Loop = false
            };
            avatar.animation_Add((int)animaciones.DispararCaderaRifle, desDispararCaderaRifle);

            //Animacion recarga rifle
            data = content.Load<CustomAvatarAnimationData>("Animations/riflerecarga");
            IAvatarAnimation _animationRecargaRifle = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            RRDescriptionAnimation desRecargaRifle = new RRDescriptionAnimation()
            {
                animation = _animationRecargaRifle,
                influence = InfluenceAnimation.Top,
                Loop=false
            };
            avatar.animation_Add((int)animaciones.RecargaRifle, desRecargaRifle);

            //Animacion cambio de arma
            data = content.Load<CustomAvatarAnimationData>("Animations/CambioArma");
            IAvatarAnimation _animationCambioDeArma = new CustomAvatarAnimationPlayer(
                data.Name,
                data.Length,
                data.Keyframes,
                data.ExpressionKeyframes);
            // The weapon change clip is played on the top layer at SpeedCambioArma. Its playback
            // time, read through GetTimeAnimationTop, decides when the weapon model is exchanged.
            RRDescriptionAnimation desCambioDeArma = new RRDescriptionAnimation()
            {
                animation = _animationCambioDeArma,
                influence = InfluenceAnimation.Top,
                Loop=false
            };
            avatar.animation_Add((int)animaciones.CambioDeArma, desCambioDeArma);



            // Avatar lighting is set on the scene's AvatarManager before the avatar is submitted
            // for rendering.
            GetSceneInterface.AvatarManager.AmbientBlend = 0.6f;
            GetSceneInterface.AvatarManager.LightingIntensity = 1f;

            // From here on the avatar is rendered. UnLoadContent removes it again.
            GetSceneInterface.AvatarManager.Submit(avatar.GetAvatar);

            ///Estado ini, inicializacion valores
            avatar.animation_Play((int)animaciones.Parado,SpeedParado);
            // Starts the legs on Parado and the arms on the idle clip of the equipped weapon: the
            // pistol idle for Pistola, and the rifle idle for everything else.
            if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
            {
                avatar.animation_Play((int)animaciones.paradoPistola, SpeedParado);
            }
            else
            {
                avatar.animation_Play((int)animaciones.paradoRifle, SpeedParado);
            }
            
            // World reference frame: emitted particles stay where they were created in the world.
            // The system's Pose, which Update moves to the muzzle every frame, only decides where
            // new particles appear.
            _particleSystem = FogonazoPrincipal.Create();
            _particleSystem.ReferenceFrame = ParticleReferenceFrame.World;

            // Adding the system to the service's list is what gets it updated and drawn; the
            // player only emits into it and moves it.
            ParticleSystemService.ParticleSystems.Add(_particleSystem);

            //Fogonazo Largo arma principal
            _particleSystemLarga = FogonazoPrincipalLarga.Create();
            _particleSystemLarga.ReferenceFrame = ParticleReferenceFrame.World;


            ParticleSystemService.ParticleSystems.Add(_particleSystemLarga);

            ///efecto fogonazo remoto
            _particleSystemRemoto = FogonazoSecundario.Create();
            _particleSystemRemoto.ReferenceFrame = ParticleReferenceFrame.World;
            ParticleSystemService.ParticleSystems.Add(_particleSystemRemoto);

            // The second remote system is also created from FogonazoSecundario, not from a
            // long-flash description.
            _particleSystemLargaRemoto = FogonazoSecundario.Create();
            _particleSystemLargaRemoto.ReferenceFrame = ParticleReferenceFrame.World;
            ParticleSystemService.ParticleSystems.Add(_particleSystemLargaRemoto);

            // Dust uses the world frame too, so particles stay at the impact point after the pose
            // moves to a later hit.
            polvoImpacto = new PolvoImpacto();
            polvoImpacto.ReferenceFrame = ParticleReferenceFrame.World;
            ParticleSystemService.ParticleSystems.Add(polvoImpacto);

            ///Correcion pooling
            _particleSystem.AddParticles(1);
            _particleSystemLarga.AddParticles(1);
            _particleSystemRemoto.AddParticles(10);
            _particleSystemLargaRemoto.AddParticles(10);

            ///Correccion interpolacion /// XBOX 360 local por el bajo time step
            Vector3F direccion = new Vector3F(0, 0, 1);
            Vector3F directionWorldMatrixInterpolation = new Vector3F(0, 0, 1);
            Vector3F posInicioPoollin = new Vector3F(10000.0f, 10000.0f, 10000.0f);
            // The pose is offset by 0.05 along the direction, the same offset applied from the
            // surface normal on a hit, giving Z = 10000.05 here.
            polvoImpacto.Pose = new Pose(posInicioPoollin+directionWorldMatrixInterpolation*0.05f);

            // Index in the first child's circular particle buffer where the next added particle
            // lands. Example: start 30, 5 active, capacity 32 gives (30 + 5) % 32 = 3. It is
            // computed before AddParticles, which returns how many particles were actually added.
            int _particle01_start = (polvoImpacto.Children[0].ParticleStartIndex + polvoImpacto.Children[0].NumberOfActiveParticles) % polvoImpacto.Children[0].MaxNumberOfParticles;
            int _particle01_num = polvoImpacto.Children[0].AddParticles(4,null);
            // Direction is a per-particle parameter. Its Values array is indexed like the particle
            // buffer, so the freshly added particles sit at _particle01_start onward.
            IParticleParameter<Vector3F> _particle01_directions = polvoImpacto.Children[0].Parameters.Get<Vector3F>("Direction");

            // Directions are written only when at least one particle was added. Each later index
            // is checked against the array length, so near the end of the array only the slots
            // that exist are written.
            if (_particle01_num > 0)
            {
                if (_particle01_directions.Values.Length > 0)
                {
                    _particle01_directions.Values[_particle01_start] = direccion;
                    if (_particle01_directions.Values.Length > _particle01_start + 1)
                    {
                        _particle01_directions.Values[_particle01_start + 1] = direccion;
                    }
                    if (_particle01_directions.Values.Length > _particle01_start + 2)
                    {
                        _particle01_directions.Values[_particle01_start + 2] = direccion;
                    }
                    if (_particle01_directions.Values.Length > _particle01_start + 3)
                    {
                        _particle01_directions.Values[_particle01_start + 3] = direccion;
                    }
                }

            }

            ///Correccion grafica local x360
            polvoImpacto.Children[1].Pose = new Pose(posInicioPoollin + directionWorldMatrixInterpolation * 0.05f);


            // Same ring-buffer index for the second child, which gets two particles whose
            // positions are also written directly.
            int _particle02_start = (polvoImpacto.Children[1].ParticleStartIndex + polvoImpacto.Children[1].NumberOfActiveParticles) % polvoImpacto.Children[1].MaxNumberOfParticles;
            int _particle02_num = polvoImpacto.Children[1].AddParticles(2,null);
            IParticleParameter<Vector3F> _particle02_directions = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Direction");
            IParticleParameter<Vector3F> _particle02_positions = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Position");
            if (_particle02_num > 0)
            {
                if (_particle02_directions.Values.Length > 0)
                {
                    _particle02_directions.Values[_particle02_start] = direccion;
                    // The second child's two particles are placed 0.05 below the base point and
                    // then back at the base height: from Y = 10000, the first lands at 9999.95 and
                    // the second at 10000.
                    posInicioPoollin.Y = posInicioPoollin.Y - 0.05f;
                    _particle02_positions.Values[_particle02_start] = posInicioPoollin;
                }
                if (_particle02_directions.Values.Length > _particle02_start + 1)
                {
                    _particle02_directions.Values[_particle02_start + 1] = direccion;
                    posInicioPoollin.Y = posInicioPoollin.Y + 0.05f;
                    _particle02_positions.Values[_particle02_start + 1] = posInicioPoollin; 
                }
            }


        }

        #region Métodos

        /// <summary>
        /// Metodo sobreescrito de la clase GamePlayer, 
        /// que se encarga de actualizar el jugador 
        /// su animacion, Particulas, sensores ...
        /// </summary>
      
        public override void Update(Simulation simulation, GameTime gametime, float ElapsedGameTime, Matrix CameraPose, Vector3F CameraPosition, Vector3F directionCamera)
        {

            // The physics character must already exist; InicializeCharacter creates it. Without it
            // this method stops with an ArgumentNullException before touching anything.
            if (GetCharacter == null)
            {
                throw new ArgumentNullException("GetCharacter", "El character en la clase PlayerPC no ha sido inicializado");
            }

            // While the player is inactive, or the game is in neither playGame nor CountDown, the
            // character still gets an update with zero movement, rotation and speed and no jump.
            // Nothing else in this method runs: no animation, sound, grenades, avatar update or
            // base update.
            if (!playerActive || DataGame.gamePlay!=GameState.playGame && DataGame.gamePlay!=GameState.CountDown) {

                GetCharacter.Update(ElapsedGameTime, Vector3F.Zero, 0.0f, 0.0f, false, false, 0, 0);

                return;
            }

            // The input, grenade and state-machine sections run only while alive. The footstep and
            // character section below has its own IsDie check, and the bone, crosshair and grenade
            // updates after it run either way.
            if (!IsDie)
            {
                ///Recuperacion vida local player
                if (energiaVidaJugador < maximaSaludJugador)
                {
                    // Regeneration is all-or-nothing. Once tiempoMaximoRecuperacion has elapsed
                    // with health below maximum, health jumps to full, the timer refills and the
                    // critical-damage flag clears. Within this method the timer is only reset when
                    // it runs out.
                    tiempoRecuperacion -= gametime.ElapsedGameTime;
                    if (tiempoRecuperacion <= TimeSpan.Zero)
                    {
                        energiaVidaJugador = maximaSaludJugador;
                        tiempoRecuperacion = tiempoMaximoRecuperacion;
                        DataGame.dañoCritico = false;
                    }
                }


                // While the pause menu is open, the input is replaced by PlayerInput.NewInput and
                // the old input is set equal to it, so every "pressed now but not before" test
                // fails on this frame.
                if (DataGame.inMenuPause)
                {
                    this.PlayerInput = PlayerInput.NewInput;
                    this.PlayerInputOld = this.PlayerInput;
                }

                // Computes _moveDirecction and the yaw/pitch deltas from the sticks. No branch
                // here checks the player type, so it runs for local and remote instances alike.
                UpdateLocalPlayer(ElapsedGameTime);

                #region Velocidades de movimiento al correr
                // Clicking the left stick runs, unless the local full-screen scope is open
                // (DataGame.IsMiraPlayerLocal mirrors MiraFullScreen). _velocityFactor is the
                // speed later handed to the character update and compared for footstep timing.
                if (this.PlayerInput.LeftStick && !DataGame.IsMiraPlayerLocal)
                {
                    ///Cambio de velocidiad cuando el jugador corre
                    _velocityFactor = velocidadCorrer;
                    SpeedCorriedo = 16;
                    ///Sonido de respiracion

                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        // Breathing for the running local player. The branches are tested in
                        // order: with no cue yet, one is fetched and played if the player is
                        // moving; with the last cue finished and the player on the ground, a new
                        // one is fetched and played; otherwise, when airborne or standing still,
                        // the playing cue is stopped at once.
                        if (sonidoRespirar == null)
                        {
                            sonidoRespirar = GetSoundBack.GetCue("respirar");
                            if (!sonidoRespirar.IsPlaying)
                            {
                                if (_moveDirecction != Vector3F.Zero)
                                {
                                    sonidoRespirar.Play();
                                    
                                }
                            }
                        }
                        else if (!sonidoRespirar.IsPlaying && !estaAire)
                        {
                            sonidoRespirar = GetSoundBack.GetCue("respirar");
                            sonidoRespirar.Play();
                            
                        }
                        else if (estaAire || _moveDirecction == Vector3F.Zero)
                        {
                            if (sonidoRespirar != null)
                            {
                                if (sonidoRespirar.IsPlaying)
                                {
                                    sonidoRespirar.Stop(AudioStopOptions.Immediate);

                                    
                                }
                            }

                        }

                    }
                }
                else
                {
                    // Not running: a playing breath cue is cut immediately, the speed factor
                    // returns to the walk value, and the walk clips lose their run bonus.
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        if (sonidoRespirar != null)
                        {
                            if (sonidoRespirar.IsPlaying)
                            {
                                sonidoRespirar.Stop(AudioStopOptions.Immediate);
                                
                            }
                        }
                    }
                    ///Cambio velocidad cuando el jugador no corre
                    _velocityFactor = velocidadAndar;
                    SpeedCorriedo = 0;
                }
                #endregion

                #region Salto

                ///Inicio salto
                ///Habilitacion animacion de jugador en el aire
                if (!estaAire)
                {
                    // Air detection: estaAire turns on only after the character has had no ground
                    // contact for the whole 250 ms countdown. Any frame with contact before that
                    // refills the countdown.
                    if (!GetCharacter.CharacterController.HasGroundContact)
                    {
                        tiempoSinTocarSuelo -= gametime.ElapsedGameTime;
                        if (tiempoSinTocarSuelo <= TimeSpan.Zero)
                        {
                            estaAire = true;
                        }
                    }
                    else
                    {
                        tiempoSinTocarSuelo = maxTiempoSinTocarSuelo;
                    }
                }
                else if (TypePlayerInGame == TypePlayer.Local && GetCharacter.CharacterController.HasGroundContact)
                {

                    // Landing for the local player: clears estaAire and plays the landing cue.
                    // This branch requires both a local player and ground contact.
                    estaAire = false;
                    sonidoFinSalto = GetSoundBack.GetCue("FinalSalto");
                    if (!sonidoFinSalto.IsPlaying)
                    {
                        sonidoFinSalto.Play();
                    }
                }


                // A requested jump becomes saltoIniciado only once the character has actually left
                // the ground. IsJump is cleared at that point, so the jump request is passed to
                // GetCharacter.Update on every frame between the press and liftoff.
                if (!saltoIniciado && IsJump && !GetCharacter.CharacterController.HasGroundContact)
                {
                    if (!saltoIniciado)
                    {

                        saltoIniciado = true;
                        IsJump = false;

                    }
                }
                else if (saltoIniciado && TypePlayerInGame == TypePlayer.Local && GetCharacter.CharacterController.HasGroundContact)
                {

                    // Landing after a started jump: the local player hears the landing cue, and
                    // saltoIniciado clears so the next A press can jump again.
                    sonidoFinSalto = GetSoundBack.GetCue("FinalSalto");
                    if (!sonidoFinSalto.IsPlaying)
                    {
                        sonidoFinSalto.Play();
                    }
                    saltoIniciado = false;
                }

                // The A button is tested on its press edge, so holding it does not repeat jumps. A
                // new jump is refused while one is pending (IsJump) or in progress
                // (saltoIniciado).
                if (this.PlayerInput.BotonsA && !PlayerInputOld.BotonsA)
                {
                    if (!saltoIniciado && !IsJump)
                    {
                        IsJump = true;
                    }

                }

                #endregion

                #region Granadas
                // Only the local player reads the shoulder buttons. Remote copies replay throws
                // from the *Live fields in the else branch.
                if (this.TypePlayerInGame == TypePlayer.Local)
                {
                    #region LanzarGranada

                    // While the left shoulder is held with tactical grenades left and no tactical
                    // grenade in flight, the charge grows. On the first frame after release the
                    // grenade is thrown from the camera position along the camera direction.
                    if (this.PlayerInput.LeftShoulder)
                    {
                        if (numeroGranadaTactica > 0)
                        {
                            if (!granadaExtra._isActive)
                            {
                                lanzarGranadaExtra = true;
                                fuerzaGranadaExtra = fuerzaGranadaExtra + 0.1f;
                                if (fuerzaGranadaExtra > 15)
                                {
                                    fuerzaGranadaExtra = 15;
                                }
                            }

                        }

                    }
                    else if (lanzarGranadaExtra)
                    {
                        // The throw decrements the count and fills the *Live fields that the
                        // remote branch below reads to replay it. The tactical grenade records the
                        // grenade body's position, while the lethal one records the camera
                        // position. The charge then returns to 10.
                        numeroGranadaTactica--;
                        granadaExtra.LanzaGranada(directionCamera, CameraPosition, fuerzaGranadaExtra);
                        /*guarda las variables para pasarlas a los remotos*/
                        lanzarGranadaExtraLive = true;
                        fuerzaGranadaExtraLive = fuerzaGranadaExtra;
                        direccionCamaraGranadaLive = directionCamera.ToXna();
                        posicionCamaraGranadaLive = granadaExtra.PosicionRigibody;
                        
                        fuerzaGranadaExtra = 10f;
                        lanzarGranadaExtra = false;
                    }


                    // Lethal grenade on the right shoulder, charged the same way: +0.1 per held
                    // frame from 10, capped at 15, and blocked while the previous lethal grenade
                    // is still active.
                    if (this.PlayerInput.RightShoulder)
                    {
                        if (numeroGranadaLetal > 0)
                        {
                            if (!granadaLetal._isActive)
                            {
                                lanzarGranada = true;
                                fuerzaGranada = fuerzaGranada + 0.1f;
                                if (fuerzaGranada > 15)
                                {
                                    fuerzaGranada = 15;
                                }
                            }

                        }



                    }
                    else if (lanzarGranada)
                    {
                        ///Primero se lanza la granada y se le resta el numero de granadas
                        ///siempre controlando que tenga al menos una granada
                        numeroGranadaLetal--;
                        granadaLetal.LanzaGranada(directionCamera, CameraPosition, fuerzaGranada);
                        ///Informacion para pasar los datos a los jugadores remotos.
                        lanzarGranadaLive = true;
                        fuerzaGranadaLive = fuerzaGranada;
                        direccionCamaraGranadaLive = directionCamera.ToXna();
                        posicionCamaraGranadaLive = CameraPosition.ToXna();

                        fuerzaGranada = 10f;
                        lanzarGranada = false;
                    }
                    #endregion

                }else
                {
                    // Remote instance: a set lanzarGranadaLive flag replays the throw with the
                    // received direction, position and force, as long as this copy has lethal
                    // grenades left. The fields are cleared only after a throw, so with none left
                    // the flag stays set.
                    if(lanzarGranadaLive)
                    {///Pasar informacion de los jugadores remotos
                        if (numeroGranadaLetal > 0)
                        {
                            
                            granadaLetal.LanzaGranada(Vector3F.FromXna(direccionCamaraGranadaLive), Vector3F.FromXna(posicionCamaraGranadaLive), fuerzaGranadaLive);
                            
                            lanzarGranadaLive = false; fuerzaGranadaLive = 0; posicionCamaraGranadaLive = Microsoft.Xna.Framework.Vector3.Zero; direccionCamaraGranadaLive = Microsoft.Xna.Framework.Vector3.Zero;
                           

                        }

                    }

                    // Tactical counterpart of the remote replay. It shares
                    // direccionCamaraGranadaLive and posicionCamaraGranadaLive with the lethal
                    // one, and each replay zeroes both.
                    if(lanzarGranadaExtraLive){

                        if (numeroGranadaTactica > 0)
                        {

                            granadaExtra.LanzaGranada(Vector3F.FromXna(direccionCamaraGranadaLive), Vector3F.FromXna(posicionCamaraGranadaLive), fuerzaGranadaExtraLive);

                            lanzarGranadaExtraLive = false; fuerzaGranadaExtraLive = 0; posicionCamaraGranadaLive = Microsoft.Xna.Framework.Vector3.Zero; direccionCamaraGranadaLive = Microsoft.Xna.Framework.Vector3.Zero;
                           

                        }

                    }
                }

                #endregion

                #region Recarga

                


                #region Recarga pc
                /*
             *Recarga, cambio de estados de animaciones cuando se 
             *pulsa el boton X para la recarga. Hay que tener en cuenta
             *si se esta recargandoo o apuntando.
             * */
                if (this.PlayerInput.BotonsX && !PlayerInputOld.BotonsX)
                {

                    // Reload starts on an X press edge, unless a reload clip already holds the
                    // upper body, and only from a weapon's idle or walk state, so X is ignored in
                    // aiming, shooting or switching states. The magazine itself is refilled by
                    // recargaArma only when the clip has finished, in the state handlers further
                    // down.
                    if(avatar.GetKeyAnimationTop!=((int)animaciones.RecargaPistola) && avatar.GetKeyAnimationTop!=((int)animaciones.RecargaRifle)){

                    switch (statePlayer)
                    {
                        ///Parado
                        ///Andar
                        case animaciones.paradoPistola:
                        case animaciones.andarPistola:
                            // Reload clips are started at SpeedRecarga. The state change is what
                            // makes later frames wait for the clip's end.
                            avatar.animation_Play((int)animaciones.RecargaPistola, SpeedRecarga);
                            statePlayer = animaciones.RecargaPistola;


                            if (TypePlayerInGame == TypePlayer.Local)
                            {
                               
                                    // The reload sound is played only for the local player.
                                    sonidoRecarga = GetSoundBack.GetCue("recarga");
                                    if (sonidoRecarga != null)
                                    {
                                        if (!sonidoRecarga.IsPlaying)
                                        {
                                            sonidoRecarga.Play();
                                            
                                        }
                                    }
                                
                            }

                            break;
                        ///Parado
                        ///Andar
                        case animaciones.paradoRifle:
                        case animaciones.AndarRifle:
                            avatar.animation_Play((int)animaciones.RecargaRifle, SpeedRecarga);
                            statePlayer = animaciones.RecargaRifle;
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

                            break;

                    }

                    }
                }
                #endregion
                #endregion


                #region Cambios de arma
                /*
             * Cambio de arma gestionado por el botón
             * Y
             * */

                if (this.PlayerInput.BotonsY && !PlayerInputOld.BotonsY)
                {


                    // A weapon change starts on a Y press edge, only from idle or walk states, and
                    // not while the change clip is already on top. The weapon is swapped part-way
                    // through by IntercambiaArmaJugador in the idle and movement handlers.
                    if (avatar.GetKeyAnimationTop != ((int)animaciones.CambioDeArma))
                    {

                        switch (statePlayer)
                        {
                            ///Parado
                            ///Andar
                            case animaciones.paradoPistola:
                            case animaciones.andarPistola:
                            case animaciones.paradoRifle:
                            case animaciones.AndarRifle:
                                
                               avatar.animation_Play((int)animaciones.CambioDeArma, SpeedCambioArma);
                                statePlayer = animaciones.CambioDeArma;

                                
                                break;
                           

                        }

                    }




                }

                #endregion

                #region Mando

                /*
             * Teclas del mando pulsadas
             * se controla que el giro del stick
             * sea mayor que 0 para comprobar que 
             * esta pulsado
             * */
                if (this.PlayerInput.TriggersLeft > 0)
                {
                    // A held left trigger means aiming. The shared aim flag is raised, and for the
                    // local player the crosshair takes the target colour whenever testEnemigoMira
                    // reports a qualifying body.
                    DataGame.isPlayerAim = true;
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        if (testEnemigoMira(simulation, CameraPosition, directionCamera))
                        {
                            DataGame.colorMiraNormal = DataGame.colorMiraObjetivo;
                        }
                        else
                        {
                            DataGame.colorMiraNormal = Microsoft.Xna.Framework.Color.White;
                        }
                        // The crosshair zoom grows while aiming, except during a weapon change:
                        // +0.02 per frame for the pistol and +0.01 for other weapons, capped at
                        // 0.1125. The cap is reached after 6 frames for the pistol and 12 for the
                        // others.
                        if (!avatar.animation_IsPlay((int)animaciones.CambioDeArma))
                        {
                            DataGame.pintaMiraCruz = true;
                            #region Zoom para la miran cruz
                            //Centro centro mira aumentara hasta cierto punto.
                            if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                            {
                                ZoomMira = ZoomMira + 0.02f;
                            }
                            else
                            {
                                ZoomMira=ZoomMira+0.01f;
                            }
                            if (ZoomMira > 0.1125f)
                            {
                                ZoomMira = 0.1125f;
                            }

                            #endregion
                        }
                    }

                    // Sets the aiming value 40 / 2.5 = 16. The else branch of this if restores the
                    // full 40.
                    _ThumbStickFactor = _ThumbStickFactorMax / 2.5f;
                    #region animacion de disparo/Zoom
                    // Aiming state machine. Each case handles one statePlayer value: aimed shots,
                    // blending back from an un-aim, and reload completion. The default case enters
                    // the aim clip from any other state, such as idle, walk or a hip shot.
                    switch (statePlayer)
                    {

                        ///Disparar
                        case animaciones.CambioDeArma:
                            // Aiming input is ignored until the weapon change has finished. The
                            // idle and movement handlers complete the change and pick the aim
                            // state if the trigger is still held.
                            break;
                        case animaciones.DispararPistola:
                            // Aimed pistol fire is semi-automatic: a shot needs a press edge on
                            // the right trigger and the previous shot clip must have ended.
                            if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                            {
                                if (avatar.animation_IsPlay((int)animaciones.DispararPistola) && !avatar.animation_IsPlayEnd((int)animaciones.DispararPistola))
                                {
                                    break;
                                }
                                else
                                {
                                    tasaDisparo = GetTasaDisparoWeaponUse;

                                    // The shot clip is stopped before being replayed, so it
                                    // restarts from the beginning. It is then played at the
                                    // weapon's fire-rate speed.
                                    avatar.animation_Stop((int)animaciones.DispararPistola);
                                    #region DigitalMunición
                                    // With an empty magazine the state does not change and the
                                    // local player hears a click instead of a shot.
                                    if (GetWeaponUse.municionCargadorUso > 0)
                                    {
                                        avatar.animation_Play((int)animaciones.DispararPistola, GetTasaDisparoWeaponUse);

                                        #region parapoder volver a disparar
                                        statePlayer = animaciones.DispararPistola;
                                        #endregion

                                        // The flash comes before the hit test. The hit test
                                        // casts the ray and then spends the round, so the last
                                        // round hits too.
                                        RealizaFogonazoDisparo();

                                        // RealizaFogonazoDisparo and CompruebaDisparo both test
                                        // municionCargadorUso > 0, and only CompruebaDisparo
                                        // decrements it. With one round left, this order lets both
                                        // see 1; reversed, the flash would see 0 and be skipped.
                                        CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                        break;
                                    }
                                    else
                                    {
                                        if (TypePlayerInGame == TypePlayer.Local)
                                        {
                                            
                                                sonidoCick = GetSoundBack.GetCue("click");
                                                if (sonidoCick != null)
                                                {
                                                    if (!sonidoCick.IsPlaying)
                                                    {
                                                        sonidoCick.Play();
                                                       
                                                    }
                                                }
                                            
                                        }
                                        break;
                                    }

                                    #endregion
                                }



                            }
                            else
                            {
                                // Between pistol shots tasaDisparo drains by 0.15 per millisecond
                                // of the frame (2.4 at 16 ms) and clamps at zero. It is set to
                                // zero outright when the shot clip has ended or is not playing.
                                tasaDisparo = tasaDisparo - 0.15f * gametime.ElapsedGameTime.Milliseconds;
                                if (tasaDisparo < 0)
                                {
                                    tasaDisparo = 0;
                                }
                                if (avatar.animation_IsPlay((int)animaciones.DispararPistola))
                                {

                                    if (avatar.animation_IsPlayEnd((int)animaciones.DispararPistola))
                                    {
                                        tasaDisparo = 0;
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                                else
                                {
                                    tasaDisparo = 0;
                                    break;
                                }

                            }
                        case animaciones.DispararRifle:
                            // Automatic weapons fire while the trigger is held. Each new shot
                            // waits only for the previous shot clip to end, so that clip, played
                            // at the weapon's fire-rate speed, paces the automatic fire.
                            if (GetWeaponPlayerAutomaticUse)
                            {

                                if (this.PlayerInput.TriggersRight > 0)
                                {
                                    if (avatar.animation_IsPlay((int)animaciones.DispararRifle) && !avatar.animation_IsPlayEnd((int)animaciones.DispararRifle))
                                    {
                                        break;
                                    }
                                    else
                                    {

                                        avatar.animation_Stop((int)animaciones.DispararRifle);
                                        #region DigitalMunición
                                        if (GetWeaponUse.municionCargadorUso > 0)
                                        {

                                            avatar.animation_Play((int)animaciones.DispararRifle, GetTasaDisparoWeaponUse);
                                            #region parapoder volver a disparar
                                            statePlayer = animaciones.DispararRifle;
                                            #endregion

                                            RealizaFogonazoDisparo();

                                            CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                            break;
                                        }
                                        else
                                        {
                                            // An empty automatic weapon clicks only on the press
                                            // edge, not on every frame the trigger is held.
                                            if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                            {
                                                if (TypePlayerInGame == TypePlayer.Local)
                                                {
                                                    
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
                                            break;
                                        }

                                        #endregion
                                    }

                                }
                            }
                            else
                            {
                                // Non-automatic rifles fire one shot per press edge, and only
                                // after the previous shot clip has ended.
                                if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                {
                                    if (avatar.animation_IsPlay((int)animaciones.DispararRifle) && !avatar.animation_IsPlayEnd((int)animaciones.DispararRifle))
                                    {
                                        break;
                                    }
                                    else
                                    {

                                        avatar.animation_Stop((int)animaciones.DispararRifle);
                                        #region DigitalMunición
                                        if (GetWeaponUse.municionCargadorUso > 0)
                                        {

                                            avatar.animation_Play((int)animaciones.DispararRifle, GetTasaDisparoWeaponUse);
                                            #region parapoder volver a disparar
                                            statePlayer = animaciones.DispararRifle;
                                            #endregion

                                            RealizaFogonazoDisparo();

                                            CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                            break;
                                        }
                                        else
                                        {
                                            if (TypePlayerInGame == TypePlayer.Local)
                                            {
                                                
                                                    sonidoCick = GetSoundBack.GetCue("click");
                                                    if (sonidoCick != null)
                                                    {
                                                        if (!sonidoCick.IsPlaying)
                                                        {
                                                            sonidoCick.Play();
                                                            
                                                        }
                                                    }
                                               
                                            }

                                            break;
                                        }

                                        #endregion
                                    }
                                }
                            }
                            // Reached when no shot was attempted this frame; statePlayer stays
                            // DispararRifle.
                            break;
                        case animaciones.DesapuntarPistola:
                            // The left trigger is pressed again during an un-aim: the Desapuntar
                            // clip is blended back into Apuntar at positive speed and the state
                            // returns to aiming.
                            avatar.animation_PlayBlend((int)animaciones.DesapuntarPistola, (int)animaciones.ApuntarPistola, SpeedApuntar);
                            avatar.animation_Stop((int)animaciones.DesapuntarPistola);

                            statePlayer = animaciones.ApuntarPistola;
                            break;
                        case animaciones.DesapuntarRifle:

                            // Whenever the rifle is in an un-aim state, the Sniper's weapon model
                            // is shown again and the full-screen scope is closed.
                            if (this.TypeWeaponPlayerUse == TypeWeapon.Sniper)
                            {
                                GetWeaponUse.Visible(true);
                                MiraFullScreen = false;
                            }

                            avatar.animation_PlayBlend((int)animaciones.DesapuntarRifle, (int)animaciones.ApuntarRifle, SpeedApuntar);
                            avatar.animation_Stop((int)animaciones.DesapuntarRifle);

                            statePlayer = animaciones.ApuntarRifle;
                            break;
                        case animaciones.ApuntarRifle:
                            // Once the aim clip has finished, a Sniper hides its weapon model
                            // (local player only) and opens the full-screen scope, but only while
                            // alive and in playGame. Shots are then handled with the same
                            // automatic and semi-automatic rules as DispararRifle.
                            if (avatar.animation_IsPlayEnd((int)animaciones.ApuntarRifle))
                            {
                                if (TypeWeaponPlayerUse == TypeWeapon.Sniper)
                                {
                                    if (TypePlayerInGame == TypePlayer.Local)
                                    {
                                        GetWeaponUse.Visible(false);
                                    }
                                    if (!IsDie && DataGame.gamePlay == GameState.playGame)
                                    {
                                        MiraFullScreen = true;
                                    }
                                    else
                                    {
                                        MiraFullScreen = false;
                                    }


                                }

                                if (GetWeaponPlayerAutomaticUse)
                                {
                                    if (this.PlayerInput.TriggersRight > 0)
                                    {
                                        // Automatic fire from the fully aimed state waits until
                                        // the previous DispararRifle clip reports its end.
                                        if (avatar.animation_IsPlayEnd((int)animaciones.DispararRifle))
                                        {
                                            avatar.animation_Stop((int)animaciones.DispararRifle);

                                            #region DigitalMunición
                                            if (GetWeaponUse.municionCargadorUso > 0)
                                            {

                                                avatar.animation_Play((int)animaciones.DispararRifle, GetTasaDisparoWeaponUse);
                                                #region parapoder volver a disparar
                                                statePlayer = animaciones.DispararRifle;
                                                #endregion

                                                RealizaFogonazoDisparo();

                                                CompruebaDisparo(simulation, CameraPosition, directionCamera);

                                            }

                                            #endregion
                                            else
                                            {
                                                if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                                {
                                                    if (TypePlayerInGame == TypePlayer.Local)
                                                    {
                                                        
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
                                            }
                                        }
                                    }
                                }
                                else
                                {//disparo solo no en autmatico
                                    // Semi-automatic aimed rifle shot on a trigger press edge,
                                    // taken directly from the aimed state.
                                    if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                    {
                                        avatar.animation_Stop((int)animaciones.DispararRifle);

                                        #region DigitalMunición
                                        if (GetWeaponUse.municionCargadorUso > 0)
                                        {

                                            avatar.animation_Play((int)animaciones.DispararRifle, GetTasaDisparoWeaponUse);
                                            #region parapoder volver a disparar
                                            statePlayer = animaciones.DispararRifle;
                                            #endregion

                                            RealizaFogonazoDisparo();

                                            CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                            break;
                                        }
                                        else
                                        {
                                            if (TypePlayerInGame == TypePlayer.Local)
                                            {
                                                
                                                    sonidoCick = GetSoundBack.GetCue("click");
                                                    if (sonidoCick != null)
                                                    {
                                                        if (!sonidoCick.IsPlaying)
                                                        {
                                                            sonidoCick.Play();
                                                            
                                                        }
                                                    }
                                                
                                            }

                                            break;
                                        }

                                        #endregion
                                    }
                                }
                            }
                            else
                            {
                                /// <summary>
                                /// Calculo de la distancia del zoom de la camara
                                /// </summary>

                                if (TypeWeaponPlayerUse != TypeWeapon.Sniper)
                                {
                                    // While the rifle aim clip is still playing, non-sniper rifles
                                    // move the camera in by zoomForRifle × top clip length / 32
                                    // each frame.
                                    if (avatar.animation_IsPlay((int)animaciones.ApuntarRifle))
                                    {
                                        ZoomCamera = ZoomCamera + zoomForRifle * (avatar.GetTimeLengthAnimationTop / SpeedApuntar);
                                    }
                                }

                            }
                            break;
                        case animaciones.ApuntarPistola:
                            // The pistol fires aimed shots only after its aim clip has ended.
                            // Until then the camera keeps zooming in.
                            if (avatar.animation_IsPlayEnd((int)animaciones.ApuntarPistola))
                            {
                                if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                {
                                    avatar.animation_Stop((int)animaciones.DispararPistola);

                                    #region DigitalMunición
                                    if (GetWeaponUse.municionCargadorUso > 0)
                                    {
                                        avatar.animation_Play((int)animaciones.DispararPistola, GetTasaDisparoWeaponUse);
                                        #region parapoder volver a disparar
                                        statePlayer = animaciones.DispararPistola;
                                        #endregion

                                        RealizaFogonazoDisparo();

                                        CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                        break;
                                    }
                                    else
                                    {
                                        if (TypePlayerInGame == TypePlayer.Local)
                                        {
                                            
                                                sonidoCick = GetSoundBack.GetCue("click");
                                                if (sonidoCick != null)
                                                {
                                                    if (!sonidoCick.IsPlaying)
                                                    {
                                                        sonidoCick.Play();
                                                       
                                                    }
                                                }
                                            
                                        }

                                        break;
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                /// <summary>
                                /// Calculo de la distancia del zoom de la camara
                                /// </summary>
                                if (avatar.animation_IsPlay((int)animaciones.ApuntarPistola))
                                {
                                    // Per-frame pistol camera zoom: 0.0001 × top clip length / 32,
                                    // five times smaller than the rifle factor.
                                    ZoomCamera = ZoomCamera + zoomForPistola * (avatar.GetTimeLengthAnimationTop / SpeedApuntar);
                                }

                            }

                            break;
                        case animaciones.RecargaPistola:
                            // Reload finished while aiming: the magazine is refilled with
                            // recargaArma, then the aim clip is replayed so the player is aiming
                            // again.
                            if (avatar.animation_IsPlayEnd((int)animaciones.RecargaPistola))
                            {
                                recargaArma();
                                avatar.animation_Stop((int)animaciones.RecargaPistola);
                                avatar.animation_Play((int)animaciones.ApuntarPistola, SpeedApuntar);
                                statePlayer = animaciones.ApuntarPistola;
                            }
                            break;
                        case animaciones.RecargaRifle:
                            if (avatar.animation_IsPlayEnd((int)animaciones.RecargaRifle))
                            {
                                recargaArma();
                                avatar.animation_Stop((int)animaciones.RecargaRifle);
                                avatar.animation_Play((int)animaciones.ApuntarRifle, SpeedApuntar);
                                statePlayer = animaciones.ApuntarRifle;

                            }
                            break;
                        // Any other state (idle, walk, a hip shot or the leg-only Parado) starts
                        // aiming with the equipped weapon's aim clip: the pistol clip for Pistola
                        // and the rifle clip for every other weapon.
                        default://ini
                            if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                            {
                                avatar.animation_Play((int)animaciones.ApuntarPistola, SpeedApuntar);
                                statePlayer = animaciones.ApuntarPistola;
                            }
                            else
                            {
                                avatar.animation_Play((int)animaciones.ApuntarRifle, SpeedApuntar);
                                statePlayer = animaciones.ApuntarRifle;
                            }
                            break;

                    }
                    #endregion
                }
                else
                {
                    _ThumbStickFactor = _ThumbStickFactorMax;
                }


                // Left trigger released: hip fire and un-aim handling. The crosshair zoom shrinks
                // at the same rates it grew, down to zero, and the target colour keeps being
                // updated.
                if (this.PlayerInput.TriggersLeft == 0)
                {

                    DataGame.isPlayerAim = false;
                    if (this.TypePlayerInGame == TypePlayer.Local)
                    {
                        #region Zoom para la miran cruz
                        //Centro centro mira aumentara hasta cierto punto.
                        if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                        {
                            ZoomMira = ZoomMira - 0.02f;
                        }
                        else
                        {
                            ZoomMira = ZoomMira - 0.01f;
                        }
                        if (ZoomMira < 0)
                        {
                            ZoomMira = 0;
                        }
                        DataGame.pintaMiraCruz = true;
                        if (testEnemigoMira(simulation, CameraPosition, directionCamera))
                        {
                            DataGame.colorMiraNormal = DataGame.colorMiraObjetivo;
                        }
                        else
                        {
                            DataGame.colorMiraNormal = Microsoft.Xna.Framework.Color.White;
                        }

                        #endregion
                    }
                    #region Animacion de desapuntar/disparar
                    // State machine for a released left trigger. Aimed shot states blend out to
                    // Desapuntar once their clip ends, idle, walk and hip-shot states fire from
                    // the hip, and Desapuntar states finish zooming out, resetting ZoomCamera to 0
                    // when their clip ends.
                    switch (statePlayer)
                    {

                        case animaciones.DispararPistola:
                            if (avatar.animation_IsPlay((int)animaciones.DispararPistola) && !avatar.animation_IsPlayEnd((int)animaciones.DispararPistola))
                            {
                                break;
                            }
                            else
                            {
                                // The un-aim is made by blending the aim clip into the Desapuntar
                                // entry at negative speed. statePlayer then waits in Desapuntar
                                // until that clip reports its end.
                                avatar.animation_PlayBlend((int)animaciones.ApuntarPistola, (int)animaciones.DesapuntarPistola, -SpeedApuntar);
                                avatar.animation_Stop((int)animaciones.ApuntarPistola);

                                statePlayer = animaciones.DesapuntarPistola;
                            }
                            break;


                        case animaciones.DispararRifle:
                            if (avatar.animation_IsPlay((int)animaciones.DispararRifle) && !avatar.animation_IsPlayEnd((int)animaciones.DispararRifle))
                            {
                                break;
                            }
                            else
                            {
                                avatar.animation_PlayBlend((int)animaciones.ApuntarRifle, (int)animaciones.DesapuntarRifle, -SpeedApuntar);
                                avatar.animation_Stop((int)animaciones.ApuntarRifle);

                                statePlayer = animaciones.DesapuntarRifle;
                            }
                            break;

                        ///se comprueba si el boton le derecho es pulsado 
                        ///para disparar con caderaparado
                        case animaciones.paradoPistola:
                        case animaciones.andarPistola:
                        case animaciones.DispararCinturaPistola:
                            // Hip pistol shots are semi-automatic: a press edge on the right
                            // trigger, and no hip-shot clip still running.
                            if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                            {
                                if (avatar.animation_IsPlay((int)animaciones.DispararCinturaPistola) && !avatar.animation_IsPlayEnd((int)animaciones.DispararCinturaPistola))
                                {
                                    break;
                                }
                                else
                                {
                                    avatar.animation_Stop((int)animaciones.DispararCinturaPistola);

                                    #region DigitalMunición
                                    if (GetWeaponUse.municionCargadorUso > 0)
                                    {
                                        avatar.animation_Play((int)animaciones.DispararCinturaPistola, GetTasaDisparoWeaponUse);
                                        #region parapoder volver a disparar
                                        statePlayer = animaciones.DispararCinturaPistola;
                                        #endregion

                                        RealizaFogonazoDisparo();

                                        CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                        break;
                                    }
                                    else
                                    {
                                        if (TypePlayerInGame == TypePlayer.Local)
                                        {
                                            
                                                sonidoCick = GetSoundBack.GetCue("click");
                                                if (sonidoCick != null)
                                                {
                                                    if (!sonidoCick.IsPlaying)
                                                    {
                                                        sonidoCick.Play();
                                                        
                                                    }
                                                }
                                            
                                        }

                                        break;
                                    }

                                    #endregion
                                }
                            }

                            break;
                        ///Comprueba si esta pulsado el botón
                        ///para disparar con la cadera con rifle
                        case animaciones.paradoRifle:
                        case animaciones.AndarRifle:
                        case animaciones.DispararCaderaRifle:
                            // A running hip-shot clip blocks both the automatic and the
                            // semi-automatic paths until it ends.
                            if (avatar.animation_IsPlay((int)animaciones.DispararCaderaRifle) && !avatar.animation_IsPlayEnd((int)animaciones.DispararCaderaRifle))
                            {
                                break;
                            }
                            else
                            {
                                //modo automatico
                                if (GetWeaponPlayerAutomaticUse)
                                {
                                    // Automatic hip fire repeats while the right trigger is held,
                                    // restarting the hip-shot clip each time it ends.
                                    if (this.PlayerInput.TriggersRight > 0)
                                    {
                                        if (avatar.animation_IsPlayEnd((int)animaciones.DispararCaderaRifle))
                                        {
                                            avatar.animation_Stop((int)animaciones.DispararCaderaRifle);

                                            #region DigitalMunición
                                            if (GetWeaponUse.municionCargadorUso > 0)
                                            {
                                                avatar.animation_Play((int)animaciones.DispararCaderaRifle, GetTasaDisparoWeaponUse);

                                                #region parapoder volver a disparar
                                                statePlayer = animaciones.DispararCaderaRifle;
                                                #endregion

                                                RealizaFogonazoDisparo();

                                                CompruebaDisparo(simulation, CameraPosition, directionCamera);

                                            }

                                            #endregion
                                            else
                                            {
                                                if (TypePlayerInGame == TypePlayer.Local)
                                                {
                                                    // An empty weapon clicks only on the press edge of
                                                    // the trigger, even in automatic mode.
                                                    if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                                    {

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
                                            }
                                        }
                                    }
                                }
                                else
                                {//no automática
                                    // Semi-automatic hip rifle shot on a trigger press edge.
                                    if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                    {

                                        avatar.animation_Stop((int)animaciones.DispararCaderaRifle);

                                        #region DigitalMunición
                                        if (GetWeaponUse.municionCargadorUso > 0)
                                        {

                                            avatar.animation_Play((int)animaciones.DispararCaderaRifle, GetTasaDisparoWeaponUse);

                                            #region parapoder volver a disparar
                                            statePlayer = animaciones.DispararCaderaRifle;
                                            #endregion

                                            RealizaFogonazoDisparo();

                                            CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                            break;
                                        }
                                        else
                                        {
                                            if (TypePlayerInGame == TypePlayer.Local)
                                            {
                                                
                                                    sonidoCick = GetSoundBack.GetCue("click");
                                                    if (sonidoCick != null)
                                                    {
                                                        if (!sonidoCick.IsPlaying)
                                                        {
                                                            sonidoCick.Play();
                                                            
                                                        }
                                                    }
                                                
                                            }

                                            break;
                                        }

                                        #endregion

                                    }
                                }

                            }

                            break;
                        case animaciones.DesapuntarPistola:
                            // Un-aim finished: the camera zoom snaps to 0, and a trigger press
                            // edge fires straight from the hip.
                            if (avatar.animation_IsPlayEnd((int)animaciones.DesapuntarPistola))
                            {

                                ZoomCamera = 0;

                                ///Aqui se puede comprobar si esta disparando
                                if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                {
                                    avatar.animation_Stop((int)animaciones.DispararCinturaPistola);

                                    #region DigitalMunición
                                    if (GetWeaponUse.municionCargadorUso > 0)
                                    {
                                        avatar.animation_Play((int)animaciones.DispararCinturaPistola, GetTasaDisparoWeaponUse);
                                        #region parapoder volver a disparar
                                        statePlayer = animaciones.DispararCinturaPistola;
                                        #endregion

                                        RealizaFogonazoDisparo();

                                        CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                        break;
                                    }
                                    else
                                    {
                                        if (TypePlayerInGame == TypePlayer.Local)
                                        {
                                            
                                                sonidoCick = GetSoundBack.GetCue("click");
                                                if (sonidoCick != null)
                                                {
                                                    if (!sonidoCick.IsPlaying)
                                                    {
                                                        sonidoCick.Play();
                                                        
                                                    }
                                                }
                                            
                                        }

                                        break;
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                // Zooming out mirrors zooming in, subtracting the same per-frame
                                // pistol step while the Desapuntar clip plays.
                                if (avatar.animation_IsPlay((int)animaciones.DesapuntarPistola))
                                {
                                    /// <summary>
                                    /// Calculo de la distancia del zoom de la camara
                                    /// </summary>
                                    ZoomCamera = ZoomCamera - zoomForPistola * (avatar.GetTimeLengthAnimationTop / SpeedApuntar);
                                }
                            }
                            break;
                        case animaciones.DesapuntarRifle:

                            if (this.TypeWeaponPlayerUse == TypeWeapon.Sniper)
                            {
                                GetWeaponUse.Visible(true);
                                MiraFullScreen = false;
                            }

                            if (avatar.animation_IsPlayEnd((int)animaciones.DesapuntarRifle))
                            {

                                // Camera zoom is reset once the rifle's un-aim clip has ended,
                                // then hip fire follows the automatic or semi-automatic rules.
                                ZoomCamera = 0;

                                ///Controlar disparo con pusación del gatillo y testear numero de balas.
                                if (GetWeaponPlayerAutomaticUse)
                                {//Con boton pulsado
                                    if (this.PlayerInput.TriggersRight > 0)
                                    {
                                        avatar.animation_Stop((int)animaciones.DispararCaderaRifle);

                                        #region DigitalMunición
                                        if (GetWeaponUse.municionCargadorUso > 0)
                                        {
                                            if (GetWeaponUse.municionCargadorUso > 0)
                                            {
                                                avatar.animation_Play((int)animaciones.DispararCaderaRifle, GetTasaDisparoWeaponUse);
                                                #region parapoder volver a disparar
                                                statePlayer = animaciones.DispararCaderaRifle;
                                                #endregion

                                                RealizaFogonazoDisparo();

                                                CompruebaDisparo(simulation, CameraPosition, directionCamera);

                                            }

                                        }
                                        #endregion
                                        else
                                        {
                                            if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                            {
                                                if (TypePlayerInGame == TypePlayer.Local)
                                                {
                                                    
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
                                        }


                                    }
                                }
                                else
                                {//Solo un disparo
                                    if (this.PlayerInput.TriggersRight > 0 && PlayerInputOld.TriggersRight == 0)
                                    {
                                        avatar.animation_Stop((int)animaciones.DispararCaderaRifle);
                                        avatar.animation_Play((int)animaciones.DispararCaderaRifle, GetTasaDisparoWeaponUse);
                                        #region parapoder volver a disparar
                                        statePlayer = animaciones.DispararCaderaRifle;
                                        #endregion

                                        RealizaFogonazoDisparo();

                                        CompruebaDisparo(simulation, CameraPosition, directionCamera);
                                    }
                                }


                            }
                            else
                            {
                                // Non-sniper rifles zoom the camera back out while the un-aim clip
                                // plays. The sniper never zoomed the camera in.
                                if (TypeWeaponPlayerUse != TypeWeapon.Sniper)
                                {
                                    if (avatar.animation_IsPlay((int)animaciones.DesapuntarRifle))
                                    {
                                        ZoomCamera = ZoomCamera - zoomForRifle * (avatar.GetTimeLengthAnimationTop / SpeedApuntar);
                                    }
                                }

                            }


                            break;
                    }
                    #endregion
                }

                #endregion

                // Impulse zones report a push for the character's collision object. A positive
                // value counts as a jump: the start position is stored once, IsImpulse is passed
                // to the character update, and saltoIniciado is set so that landing plays its cue.
                impulsePower = _zonasImpulso.recibeImpulso(GetCharacter.CharacterController.Body.CollisionObject);




                if (impulsePower > 0)
                {
                    if (posicionDelSalto == Microsoft.Xna.Framework.Vector3.Zero)
                    {
                        posicionDelSalto = GetCharacterPose.Position.ToXna();
                    }


                    IsImpulse = true;
                    saltoIniciado = true;

                    // A new jump cue is fetched only when there is none or the last one has
                    // finished, so an impulse lasting several frames does not restart the sound
                    // every frame.
                    if (sonidoSalto == null || !sonidoSalto.IsPlaying)
                        sonidoSalto = GetSoundBack.GetCue("salto");
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        if (!sonidoSalto.IsPlaying)
                        {
                            sonidoSalto.Play();
                        }
                    }

                }
                else
                {
                    // No impulse: the stored start position is cleared so the next impulse records
                    // a new one.
                    posicionDelSalto = Microsoft.Xna.Framework.Vector3.Zero;
                    IsImpulse = false;
                }

                ///Si no hay movimiento ponemos a parado.
                ///
                if (this.PlayerInput.ThumbSticksLeft.Y == 0 && this.PlayerInput.ThumbSticksLeft.X == 0 &&
                    PlayerInputOld.ThumbSticksLeft.Y == 0 && PlayerInputOld.ThumbSticksLeft.X == 0)
                {
                    // Idle handling needs the left stick at zero on both this input and the
                    // previous one. Idle time accumulates, and once it exceeds 0.2 the legs switch
                    // from Andar to Parado and the upper body settles to its idle state. Any stick
                    // movement resets the counter.
                    tiempoDelayParado = tiempoDelayParado + ElapsedGameTime;

                    if (tiempoDelayParado > 0.2f)
                    {
                        avatar.animation_Stop((int)animaciones.Andar);

                        avatar.animation_Play((int)animaciones.Parado,SpeedParado);

                        #region Animacion recarga
                        // Settles the upper body. Aimed states with the trigger released start an
                        // un-aim, finished un-aims and hip shots fall to idle, walks stop at once,
                        // reloads finish, and weapon changes complete here.
                        switch (statePlayer)
                        {
                            case animaciones.ApuntarRifle:
                                if (this.PlayerInput.TriggersLeft == 0)
                                {
                                    avatar.animation_PlayBlend((int)animaciones.ApuntarRifle, (int)animaciones.DesapuntarRifle, -SpeedApuntar);
                                    avatar.animation_Stop((int)animaciones.ApuntarRifle);

                                    #region Parpoder apuntar de nuevo
                                    statePlayer = animaciones.DesapuntarRifle;
                                    #endregion
                                }
                                break;
                            case animaciones.DesapuntarRifle:

                                // The un-aim falls to the rifle idle only after its clip has
                                // ended, and only if the left trigger is still released.
                                if (avatar.animation_IsPlayEnd((int)animaciones.DesapuntarRifle) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    ZoomCamera = 0;
                                    avatar.animation_Stop((int)animaciones.DesapuntarRifle);
                                    avatar.animation_Play((int)animaciones.paradoRifle,SpeedParado);
                                    #region parapoder apuntar de nuevo
                                    statePlayer = animaciones.paradoRifle;
                                    #endregion
                                }

                                break;
                            case animaciones.DispararCaderaRifle:
                                // Automatic hip fire returns to idle once the trigger is released
                                // and the clip has ended. Semi-automatic fire also needs the
                                // trigger released on the previous frame.
                                if (GetWeaponPlayerAutomaticUse)
                                {
                                    if (this.PlayerInput.TriggersRight == 0)
                                    {
                                        if (avatar.animation_IsPlayEnd((int)animaciones.DispararCaderaRifle))
                                        {

                                            avatar.animation_Stop((int)animaciones.DispararCaderaRifle);
                                            avatar.animation_Play((int)animaciones.paradoRifle,SpeedParado);
                                            #region parapoder apuntar de nuevo
                                            statePlayer = animaciones.paradoRifle;
                                            #endregion
                                        }
                                    }
                                }
                                else
                                {
                                    if (this.PlayerInput.TriggersRight == 0 && PlayerInputOld.TriggersRight == 0)
                                    {
                                        if (avatar.animation_IsPlayEnd((int)animaciones.DispararCaderaRifle))
                                        {
                                            avatar.animation_Stop((int)animaciones.DispararCaderaRifle);
                                            avatar.animation_Play((int)animaciones.paradoRifle,SpeedParado);
                                            #region parapoder apuntar de nuevo
                                            statePlayer = animaciones.paradoRifle;
                                            #endregion
                                        }
                                    }
                                }


                                break;
                            case animaciones.AndarRifle:


                                // The walk clip stops and the rifle idle starts straight away,
                                // without waiting for the walk clip to end.
                                avatar.animation_Stop((int)animaciones.AndarRifle);
                                avatar.animation_Play((int)animaciones.paradoRifle, SpeedParado);
                                #region parapoder apuntar de nuevo
                                statePlayer = animaciones.paradoRifle;
                                #endregion


                                break;

                            case animaciones.ApuntarPistola:
                                if (this.PlayerInput.TriggersLeft == 0)
                                {
                                    // Same un-aim blend as in the released-trigger machine,
                                    // started here when the player is standing still.
                                    avatar.animation_PlayBlend((int)animaciones.ApuntarPistola, (int)animaciones.DesapuntarPistola, -SpeedApuntar);
                                    avatar.animation_Stop((int)animaciones.ApuntarPistola);
                                    #region parapoder apuntarde nuevo
                                    statePlayer = animaciones.DesapuntarPistola;
                                    #endregion
                                }

                                break;
                            case animaciones.DesapuntarPistola:
                                if (avatar.animation_IsPlayEnd((int)animaciones.DesapuntarPistola) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    avatar.animation_Stop((int)animaciones.DesapuntarPistola);
                                    avatar.animation_Play((int)animaciones.paradoPistola,SpeedParado);
                                    #region parapoder apuntarde nuevo
                                    statePlayer = animaciones.paradoPistola;
                                    #endregion
                                }
                                break;
                            case animaciones.DispararCinturaPistola:
                                // The hip pistol shot returns to idle only after two
                                // released-trigger frames and the end of its clip.
                                if (this.PlayerInput.TriggersRight == 0 && PlayerInputOld.TriggersRight == 0)
                                {
                                    if (avatar.animation_IsPlayEnd((int)animaciones.DispararCinturaPistola))
                                    {
                                        avatar.animation_Stop((int)animaciones.DispararCinturaPistola);
                                        avatar.animation_Play((int)animaciones.paradoPistola,SpeedParado);
                                        #region parapoder apuntarde nuevo
                                        statePlayer = animaciones.paradoPistola;
                                        #endregion
                                    }
                                }
                                break;
                            case animaciones.andarPistola:


                                avatar.animation_Stop((int)animaciones.andarPistola);
                                avatar.animation_Play((int)animaciones.paradoPistola, SpeedParado);
                                #region parapoder apuntarde nuevo
                                statePlayer = animaciones.paradoPistola;
                                #endregion


                                break;

                            case animaciones.RecargaPistola:
                                // A reload completes here only when the left trigger is released.
                                // With it held, the aiming state machine above completes the
                                // reload and returns to aiming instead.
                                if (avatar.animation_IsPlayEnd((int)animaciones.RecargaPistola) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    recargaArma();
                                    avatar.animation_Stop((int)animaciones.RecargaPistola);
                                    avatar.animation_Play((int)animaciones.paradoPistola, SpeedParado);
                                    #region parapoder recarga de nuevo
                                    statePlayer = animaciones.paradoPistola;
                                    #endregion
                                }
                                break;
                            case animaciones.RecargaRifle:
                                if (avatar.animation_IsPlayEnd((int)animaciones.RecargaRifle) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    recargaArma();
                                    avatar.animation_Stop((int)animaciones.RecargaRifle);
                                    avatar.animation_Play((int)animaciones.paradoRifle,SpeedParado);
                                    #region parapoder recarga de nuevo
                                    statePlayer = animaciones.paradoRifle;
                                    #endregion
                                }
                                break;
                            case animaciones.CambioDeArma:

                                // Weapon change: at the clip's end, the new weapon's idle state is
                                // chosen, or its aim state if the left trigger is held. Before
                                // that, IntercambiaArmaJugador runs once per change when the top
                                // animation time reaches 544, guarded by cambioArmaRealizado.
                                if (avatar.animation_IsPlayEnd((int)animaciones.CambioDeArma))
                                {

                                    if (this.PlayerInput.TriggersLeft == 0)
                                    {
                                        cambioArmaRealizado = false;
                                        avatar.animation_Stop((int)animaciones.CambioDeArma);

                                        if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                                        {
                                            avatar.animation_Play((int)animaciones.paradoPistola, SpeedParado);
                                            statePlayer = animaciones.paradoPistola;
                                        }
                                        else
                                        {
                                            avatar.animation_Play((int)animaciones.paradoRifle,SpeedParado);
                                            statePlayer = animaciones.paradoRifle;
                                        }
                                    }
                                    else
                                    {
                                        // The left trigger is held at the end of the change, so
                                        // the new weapon goes straight into its aim clip.
                                        cambioArmaRealizado = false;
                                        avatar.animation_Stop((int)animaciones.CambioDeArma);
                                        if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                                        {
                                            avatar.animation_Play((int)animaciones.ApuntarPistola, SpeedApuntar);
                                            statePlayer = animaciones.ApuntarPistola;
                                        }
                                        else
                                        {
                                            avatar.animation_Play((int)animaciones.ApuntarRifle, SpeedApuntar);
                                            statePlayer = animaciones.ApuntarRifle;
                                        }
                                    }
                                }
                                else
                                {
                                    ///Cambio del arma segun la animacion del avatar
                                    if (avatar.GetTimeAnimationTop >= 544 && !cambioArmaRealizado)
                                    {

                                        // Setting the flag first makes sure the swap is not
                                        // repeated on later frames while the clip is still past
                                        // 544. It is cleared only when the clip ends.
                                        cambioArmaRealizado = true;
                                        IntercambiaArmaJugador();
                                    }
                                }

                                break;
                          
                                
                        }
                        #endregion
                    }
                }
                else
                {
                    // Any stick input on either frame restarts the idle delay.
                    tiempoDelayParado = 0;
                }


                //miro delante
                #region Movimientos


                if (this.PlayerInput.ThumbSticksLeft.Y != 0 || this.PlayerInput.ThumbSticksLeft.X != 0)
                    {
                        // Moving: the idle leg clip stops and a speed is derived from the run
                        // bonus, positive for forward stick input (Y > 0) and negative otherwise.
                        // For example, walking forward gives 16, and running with the stick pushed
                        // back or purely sideways gives -32. Clips already active get the new
                        // speed through SetSpeedAnimation.
                        avatar.animation_Stop((int)(animaciones.Parado));

                        if (this.PlayerInput.ThumbSticksLeft.Y > 0)
                        {
                            SpeedMoviendose = SpeedMoviendoseConst + SpeedCorriedo;
                            if (avatar.GetKeyAnimationLower == ((int)animaciones.Andar))
                            {
                                avatar.SetSpeedAnimation(((int)animaciones.Andar), SpeedMoviendose);
                            }
                            if (avatar.GetKeyAnimationTop == ((int)animaciones.andarPistola))
                            {
                                avatar.SetSpeedAnimation(((int)animaciones.andarPistola), SpeedMoviendose);
                            }
                            if (avatar.GetKeyAnimationTop == ((int)animaciones.AndarRifle))
                            {
                                avatar.SetSpeedAnimation(((int)animaciones.AndarRifle), SpeedMoviendose);
                            }
                        }
                        else
                        {
                            SpeedMoviendose = -(SpeedMoviendoseConst + SpeedCorriedo);
                            if (avatar.GetKeyAnimationLower == ((int)animaciones.Andar))
                            {
                                avatar.SetSpeedAnimation(((int)animaciones.Andar), SpeedMoviendose);
                            }
                            if (avatar.GetKeyAnimationTop == ((int)animaciones.andarPistola))
                            {
                                avatar.SetSpeedAnimation(((int)animaciones.andarPistola), SpeedMoviendose);
                            }
                            if (avatar.GetKeyAnimationTop == ((int)animaciones.AndarRifle))
                            {
                                avatar.SetSpeedAnimation(((int)animaciones.AndarRifle), SpeedMoviendose);
                            }
                        }
                        ///Activación Lower
                        avatar.animation_Play((int)animaciones.Andar, SpeedMoviendose);

                        #region Animacion movimientos personaje

                        ///personaje en movimiento configuración de estados animaciones

                        switch (statePlayer)
                        {

                            // Movement state machine. It mirrors the idle one, but its resting
                            // states become the walk states played at SpeedMoviendose, and idle
                            // weapon states start walking immediately.
                            case animaciones.ApuntarRifle:
                                if (this.PlayerInput.TriggersLeft == 0)
                                {
                                    avatar.animation_PlayBlend((int)animaciones.ApuntarRifle, (int)animaciones.DesapuntarRifle, -SpeedApuntar);
                                    avatar.animation_Stop((int)animaciones.ApuntarRifle);

                                    #region parapoder recarga de nuevo
                                    statePlayer = animaciones.DesapuntarRifle;
                                    #endregion
                                }
                                break;
                            case animaciones.DesapuntarRifle:

                                // An un-aim that has finished while moving starts the rifle walk
                                // clip at the current movement speed.
                                if (avatar.animation_IsPlayEnd((int)animaciones.DesapuntarRifle) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    avatar.animation_Play((int)animaciones.AndarRifle, SpeedMoviendose);
                                    #region parapoder apuntar de nuevo
                                    statePlayer = animaciones.AndarRifle;
                                    #endregion
                                }

                                break;
                            case animaciones.DispararCaderaRifle:
                                // Hip rifle fire ends into walking with the same trigger rules as
                                // the idle handler: automatic needs only the trigger released now,
                                // semi-automatic needs it released on two frames.
                                if (GetWeaponPlayerAutomaticUse)
                                {
                                    if (this.PlayerInput.TriggersRight == 0)
                                    {
                                        if (avatar.animation_IsPlayEnd((int)animaciones.DispararCaderaRifle))
                                        {
                                            avatar.animation_Stop((int)animaciones.DispararCaderaRifle);
                                            avatar.animation_Play((int)animaciones.AndarRifle, SpeedMoviendose);
                                            #region parapoder apuntar de nuevo
                                            statePlayer = animaciones.AndarRifle;
                                            #endregion

                                        }

                                    }
                                }
                                else
                                {
                                    if (this.PlayerInput.TriggersRight == 0 && PlayerInputOld.TriggersRight == 0)
                                    {
                                        if (avatar.animation_IsPlayEnd((int)animaciones.DispararCaderaRifle))
                                        {
                                            avatar.animation_Stop((int)animaciones.DispararCaderaRifle);
                                            avatar.animation_Play((int)animaciones.AndarRifle, SpeedMoviendose);
                                            #region parapoder apuntar de nuevo
                                            statePlayer = animaciones.AndarRifle;
                                            #endregion

                                        }

                                    }
                                }


                                break;


                            case animaciones.paradoRifle:
                                // Standing rifle idle turns into the walk clip as soon as the
                                // stick moves, with no delay.
                                avatar.animation_Stop((int)(animaciones.paradoRifle));
                                avatar.animation_Play((int)animaciones.AndarRifle, SpeedMoviendose);
                                statePlayer = animaciones.AndarRifle;

                                break;

                            case animaciones.ApuntarPistola:
                                if (this.PlayerInput.TriggersLeft == 0)
                                {
                                    avatar.animation_PlayBlend((int)animaciones.ApuntarPistola, (int)animaciones.DesapuntarPistola, -SpeedApuntar);
                                    avatar.animation_Stop((int)animaciones.ApuntarPistola);
                                    #region parapoder apuntarde nuevo
                                    statePlayer = animaciones.DesapuntarPistola;
                                    #endregion
                                }

                                break;
                            case animaciones.DesapuntarPistola:
                                if (avatar.animation_IsPlayEnd((int)animaciones.DesapuntarPistola) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    // Finished pistol un-aim while moving continues into the
                                    // pistol walk.
                                    avatar.animation_Play((int)animaciones.andarPistola, SpeedMoviendose);
                                    #region parapoder apuntarde nuevo
                                    statePlayer = animaciones.andarPistola;
                                    #endregion
                                }
                                break;
                            case animaciones.DispararCinturaPistola:
                                if (this.PlayerInput.TriggersRight == 0 && PlayerInputOld.TriggersRight == 0)
                                {
                                    if (avatar.animation_IsPlayEnd((int)animaciones.DispararCinturaPistola))
                                    {
                                        avatar.animation_Stop((int)animaciones.DispararCinturaPistola);
                                        avatar.animation_Play((int)animaciones.andarPistola, SpeedMoviendose);
                                        #region parapoder apuntarde nuevo
                                        statePlayer = animaciones.andarPistola;
                                        #endregion
                                    }
                                }
                                break;
                            case animaciones.paradoPistola:
                                // The pistol idle switches to the walk clip immediately when the
                                // stick moves.
                                avatar.animation_Stop((int)animaciones.paradoPistola);
                                avatar.animation_Play((int)animaciones.andarPistola, SpeedMoviendose);
                                #region parapoder apuntarde nuevo
                                statePlayer = animaciones.andarPistola;
                                #endregion
                                break;

                            case animaciones.RecargaPistola:
                                // Reload completion while moving: the magazine is refilled and the
                                // walk clip resumes, with the same left-trigger rule as the idle
                                // handler.
                                if (avatar.animation_IsPlayEnd((int)animaciones.RecargaPistola) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    recargaArma();
                                    avatar.animation_Stop((int)animaciones.RecargaPistola);
                                    avatar.animation_Play((int)animaciones.andarPistola, SpeedMoviendose);
                                    #region parapoder recarga de nuevo
                                    statePlayer = animaciones.andarPistola;
                                    #endregion
                                }
                                break;
                            case animaciones.RecargaRifle:
                                if (avatar.animation_IsPlayEnd((int)animaciones.RecargaRifle) && this.PlayerInput.TriggersLeft == 0)
                                {
                                    recargaArma();
                                    avatar.animation_Stop((int)animaciones.RecargaRifle);
                                    avatar.animation_Play((int)animaciones.AndarRifle, SpeedMoviendose);
                                    #region parapoder recarga de nuevo
                                    statePlayer = animaciones.AndarRifle;
                                    #endregion
                                }
                                break;
                            // Weapon change completion while moving: the same steps as the idle
                            // handler, but the new weapon resumes with its walk clip at the
                            // movement speed.
                            case animaciones.CambioDeArma:

                                if (avatar.animation_IsPlayEnd((int)animaciones.CambioDeArma))
                                {
                                    if (this.PlayerInput.TriggersLeft == 0)
                                    {
                                        cambioArmaRealizado = false;
                                        avatar.animation_Stop((int)animaciones.CambioDeArma);

                                        if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                                        {
                                            avatar.animation_Play((int)animaciones.andarPistola, SpeedMoviendose);
                                            statePlayer = animaciones.andarPistola;
                                        }
                                        else
                                        {
                                            avatar.animation_Play((int)animaciones.AndarRifle, SpeedMoviendose);
                                            statePlayer = animaciones.AndarRifle;
                                        }
                                    }
                                    else
                                    {
                                        cambioArmaRealizado = false;
                                        avatar.animation_Stop((int)animaciones.CambioDeArma);
                                        if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                                        {
                                            avatar.animation_Play((int)animaciones.ApuntarPistola, SpeedApuntar);
                                            statePlayer = animaciones.ApuntarPistola;
                                        }
                                        else
                                        {
                                            avatar.animation_Play((int)animaciones.ApuntarRifle, SpeedApuntar);
                                            statePlayer = animaciones.ApuntarRifle;
                                        }
                                    }

                                }
                                else
                                {
                                    ///Cambio del arma segun la animacion del avatar
                                    if (avatar.GetTimeAnimationTop >= 544 && !cambioArmaRealizado)
                                    {

                                        // Same single swap at time 544 as in the idle handler;
                                        // whichever handler runs first performs it.
                                        cambioArmaRealizado = true;
                                        IntercambiaArmaJugador();
                                    }
                                }

                                break;
                        }

                        #endregion

                    }

                #endregion
            }
            else {
                // Death branch. The first frame starts the non-looping faint clip at speed 5,
                // after switching the avatar's matrix with ChangeMatrixLocal for the local player.
                // On later frames the character gets zero input and the avatar is updated with the
                // body's upright pose.
                if(!avatar.animation_IsPlay((int)animaciones.Muerto)){
                    if (TypePlayerInGame == TypePlayer.Local)
                    {
                        avatar.ChangeMatrixLocal();
                    }
                    avatar.animation_Play((int)animaciones.Muerto,5);
                }else{
                            // Movement, jump and impulse are cleared so that nothing from the
                            // moment of death reaches the character.
                            _moveDirecction = Vector3F.Zero;

                            IsJump = false;
                            IsImpulse = false;
                            impulsePower = 0;

                            //salto
                            GetCharacter.Update(ElapsedGameTime, Vector3F.Zero, 0.0f, 0.0f, false, false, 0, 0);
                            
                            if(TypePlayerInGame==TypePlayer.Local)
                            avatar.Update(gametime,(Microsoft.Xna.Framework.Matrix)GetCharacterPoseUpDownLock,true);
                            else{
                                // Remote dead players still follow the network position and angles
                                // through UpdateRemote, with zero local movement input.
                                GetCharacter.UpdateRemote(gametime, latency, PacketSendTime, PositionRed, YawPitchRed.X, YawPitchRed.Y, ElapsedGameTime, Vector3F.Zero, 0.0f, 0.0f, false, false, 0, 0);
                                avatar.Update(gametime, (Microsoft.Xna.Framework.Matrix)GetCharacterPoseUpDownLock, true);
                            }
                    // Once the faint clip ends the player may reappear: IsReaparece is raised, and
                    // an X press edge restores the local matrix, the rifle idle clip and capsule
                    // collision and clears IsDie. The footstep and character section below then
                    // runs on this same frame.
                    if(avatar.animation_IsPlayEnd((int)animaciones.Muerto))
                {
                        IsReaparece = true;

                        if (this.PlayerInput.BotonsX && !PlayerInputOld.BotonsX)
                    {
                        if (TypePlayerInGame == TypePlayer.Local)
                        {
                            avatar.ResetMatrixLocal();
                        }
                        avatar.animation_Play((int)animaciones.paradoRifle,SpeedParado);
                        colisionCapsulaActiva(TypePlayerInGame);
                        this.IsDie = false;
                    }

                    }

                        
                }

            }
            #region No muerto
            if (!IsDie)
            {
                #region sonidos pasos

                // Footsteps: the step timer is refilled with 500 ms when walking or 350 ms when
                // running whenever it runs out, and a step sound plays only for a moving local
                // player who is neither jumping nor airborne. At 16 ms frames a walking step comes
                // about every 32 frames.
                if (_velocityFactor == velocidadAndar)
                {
                    #region sonido jugador
                    if (tiempoPaso <= TimeSpan.Zero)
                    {
                        tiempoPaso = tiempoPasoNormal;
                        if (TypePlayerInGame == TypePlayer.Local)
                        {
                            sonidoAndar = GetSoundBack.GetCue("paso");
                            if (sonidoAndar != null)
                            {
                                if (!sonidoAndar.IsPlaying)
                                {
                                    if (_moveDirecction != Vector3F.Zero && !saltoIniciado && !estaAire)
                                    {
                                        sonidoAndar.Play();
                                    }

                                }

                            }
                        }
                    }
                    #endregion
                }

                if (_velocityFactor == velocidadCorrer)
                {

                    if (tiempoPaso <= TimeSpan.Zero)
                    {
                        tiempoPaso = tiempoPasoCorrer;


                    
                        #region Sonido jugador
                        if (TypePlayerInGame == TypePlayer.Local)
                        {
                            sonidoCorrer = GetSoundBack.GetCue("paso");
                            if (sonidoCorrer != null)
                            {
                                if (!sonidoCorrer.IsPlaying)
                                {
                                    if (_moveDirecction != Vector3F.Zero && !saltoIniciado && !estaAire)
                                    {
                                        sonidoCorrer.Play();
                                    }

                                }

                            }
                        }

                        #endregion
                    }
                }
                // The timer drains on every living frame, moving or not, so the first step after
                // starting to move can sound at once.
                tiempoPaso = tiempoPaso - gametime.ElapsedGameTime;

                #endregion

                #region Character
                // Local players push this frame's movement, yaw/pitch deltas, jump, impulse and
                // speed into the character. When the game is paused or ending, the character gets
                // zero input and the movement flags are cleared. The position is then stored in
                // DataGame, where remote shot sounds use it as the listener position.
                if (TypePlayerInGame == TypePlayer.Local)
                {
                    if (!DataGame.gameInPaused && DataGame.gamePlay!=GameState.EndGame && DataGame.gamePlay!=GameState.ExitGame)
                    {
                        //Actualizamos la posicion, yaw y pitch
                        GetCharacter.Update(ElapsedGameTime, _moveDirecction, _rotationYaw, _rotationPitch, IsJump, IsImpulse, impulsePower, _velocityFactor);
                    }
                    else
                    {
                            isMovent = false;
                            _velocityFactor = 0;
                            _moveDirecction = Vector3F.Zero;

                            GetCharacter.Update(ElapsedGameTime, Vector3F.Zero, 0.0f, 0.0f, false, false, 0, 0);
                        
                    }
                    avatar.Update(gametime, CameraPose, false);
                    ///Guardamos la info de posicion local
                    DataGame.positionPlayerLocal = GetCharacter.GetPosition.ToXna();
                    
                }
                else
                {
                    ///Actualizacion premdiccion y animacion posiciones remotas
                    GetCharacter.UpdateRemote(gametime, latency, PacketSendTime, PositionRed, YawPitchRed.X, YawPitchRed.Y, ElapsedGameTime, _moveDirecction, _rotationYaw, _rotationPitch, IsJump, IsImpulse, impulsePower, _velocityFactor);
                    // Remote players take their pose from UpdateRemote, which uses the network
                    // position and YawPitchRed with latency and send time. The Y component of
                    // YawPitchRed is also passed to RotaColumna.
                    avatar.Update(gametime, (Microsoft.Xna.Framework.Matrix)GetCharacterPoseUpDownLock, false);
                    avatar.RotaColumna(YawPitchRed.Y); 
                }
                #endregion


            }

           #region Avatar
            // Bone placement runs every frame, dead or alive. The head bone matrix is stored in
            // matrixHeadAvatar, and the weapon is attached to the SpecialRight bone by multiplying
            // the weapon's own matrix by the bone's world matrix; in XNA's row-vector convention
            // the left matrix is applied first.
            avatar.BoneInWorldSpace(AvatarBone.Head, out matrixHeadAvatar);

            Microsoft.Xna.Framework.Matrix WorldMatrix;
            Microsoft.Xna.Framework.Matrix localmatrix;

            avatar.BoneInWorldSpace(AvatarBone.SpecialRight, out WorldMatrix);
            avatar.BoneInLocalSpace(AvatarBone.SpecialRight, out localmatrix);
            //esta matriz es para las particulas
            orientacionArma = localmatrix;

           
            
            // This world matrix places the weapon model in the scene, and the muzzle flash pose
            // below is derived from it.
            WeaponPlayerWordMatrixUse = WeaponPlayerMatrixUse * WorldMatrix;

            Microsoft.Xna.Framework.Matrix auxParticulasMatrizFogonazo;
            // The flash pose is the muzzle offset (GetPosicionFogonado) applied in weapon space.
            // Remote snipers get an extra 34 along Z in that space.
            if (TypePlayerInGame == TypePlayer.Local)
            {
                auxParticulasMatrizFogonazo = Microsoft.Xna.Framework.Matrix.CreateTranslation(GetPosicionFogonado);
            }else{

                if (TypeWeaponPlayerUse == TypeWeapon.Sniper)
                {
                    auxParticulasMatrizFogonazo = Microsoft.Xna.Framework.Matrix.CreateTranslation(new Microsoft.Xna.Framework.Vector3(GetPosicionFogonado.X, GetPosicionFogonado.Y, GetPosicionFogonado.Z+34.0f));
                }
                else {
                    auxParticulasMatrizFogonazo = Microsoft.Xna.Framework.Matrix.CreateTranslation(GetPosicionFogonado);
                }
                    
            }
            
            
            
            // All four flash systems share this pose. Only the systems RealizaFogonazoDisparo
            // emits into show particles.
            Pose wordMatrixSalida = Pose.FromMatrix(auxParticulasMatrizFogonazo * WeaponPlayerWordMatrixUse);

            _particleSystem.Pose = wordMatrixSalida;
            _particleSystemLarga.Pose = wordMatrixSalida;
            _particleSystemRemoto.Pose = wordMatrixSalida;
            _particleSystemLargaRemoto.Pose = wordMatrixSalida;

          

                
          #endregion

            #region testEnemigo

            // Local only: the camera-ray target test runs again (a second query this frame), the
            // scope and zoom values are published through DataGame, and the avatar is hidden while
            // the full-screen scope is open.
            if(TypePlayerInGame==TypePlayer.Local){

                    miraContac = testEnemigoMira(simulation, CameraPosition, directionCamera);
                    DataGame.IsMiraPlayerLocal = MiraFullScreen;
                    DataGame.zoomPlayerLocal = ZoomCamera;
                    DataGame.zoomMiraLocal = ZoomMira;
               

                    if (MiraFullScreen)
                    {
                        avatar.GetAvatar.Visibility = ObjectVisibility.None;
                    }
                    else
                    {
                        avatar.GetAvatar.Visibility = ObjectVisibility.All;
                    }    

                
            }
            #endregion testEnemigo

            #region Granadas
            #region granadaLetal

            /// <summary>
            /// Estado de la granada para comprobar si a explosionado.
            /// </summary>
            
            if(granadaLetal._isActive)
                granadaLetal.Update(ElapsedGameTime, GetSoundBack, CameraPosition.ToXna());
            #endregion
            #region granadaExtra

            // Active grenades are stepped every frame, with the camera position passed in. The
            // tactical grenade's explosion flag is cleared right after the update that raised it.
            if(granadaExtra._isActive)
            {
                granadaExtra.Update(ElapsedGameTime,GetSoundBack, CameraPosition.ToXna());
                if (granadaExtra.isExplosion)
                {
                    granadaExtra.isExplosion = false;

                }
            }


            #endregion
            #endregion

           
            #endregion No muerto

            // The base update runs last, after every state change of this frame.
            base.Update(ElapsedGameTime);
        }
        
        
        /// <summary>
        /// Metodo que actualiza la informacion del jugador 
        /// en este caso comprueba, la direccion de movimiento, las
        /// teclas pulsadas y las actauliza.
        /// </summary>
        /// <param name="ElapsedGameTime">Tiempo transcurrido</param>
        public void UpdateLocalPlayer(float ElapsedGameTime)
        {
            // Example: a left stick of (0.5, 1) with ElapsedGameTime 0.016 gives (0.008, 0,
            // -0.016), so pushing the stick forward maps to negative Z.
            _moveDirecction = new DigitalRune.Mathematics.Algebra.Vector3F(0);
            _moveDirecction.X += this.PlayerInput.ThumbSticksLeft.X * (ElapsedGameTime);
            _moveDirecction.Z -= this.PlayerInput.ThumbSticksLeft.Y * (ElapsedGameTime);

            _moveDirecctionNet = _moveDirecction;

            ///Comprobar si hay movimiento   
            if (_moveDirecction != new DigitalRune.Mathematics.Algebra.Vector3F(0))
            {
                // isMovent is true whenever either axis of the left stick is non-zero.
                isMovent = true;
            }
            else
            {
                isMovent = false;
            }

            


            

            _rotationYaw = 0;
            // The yaw delta is the negated right-stick X times sensitivity × 4 × frame time. With
            // sensitivity 2, stick X of 1 and 0.016 s, this gives -0.128.
            _rotationYaw = _rotationYaw - (this.PlayerInput.ThumbSticksRight.X) * (DataGame.sensivilidadMando*4 * ElapsedGameTime);

            
            _rotationYawNet = _rotationYaw;

            _rotationPitch = 0;

            // Pitch follows the right stick's Y with the same scale, with its sign flipped when
            // inverted controls are on.
            if (DataGame.movimientoInvertido)
            {
                _rotationPitch = _rotationPitch - (this.PlayerInput.ThumbSticksRight.Y) * (DataGame.sensivilidadMando * 4 * ElapsedGameTime);
            }
            else
            {
                _rotationPitch = _rotationPitch + (this.PlayerInput.ThumbSticksRight.Y) * (DataGame.sensivilidadMando*4 * ElapsedGameTime);
            }

            

            _rotationPitchNet = _rotationPitch;

        }

        /// <summary>
        /// Actualiza la informacion del jugador remoto,
        /// direccion de movimiento y la informacion 
        /// obtenida por el pitch y el yaw para el ángulo.
        /// </summary>
        /// <param name="ElapsedGameTime">tiempo transcurrido</param>
        public void updateRemotePlayer(float ElapsedGameTime)
        {
            // Restores the working movement and angles from the *Net copies. Only
            // UpdateLocalPlayer sets those copies, from the same values, so the result equals the
            // last UpdateLocalPlayer output.
            _moveDirecction = new DigitalRune.Mathematics.Algebra.Vector3F(0);

            _moveDirecction = _moveDirecctionNet;

            _rotationYaw = 0;

            _rotationYaw = _rotationYawNet;

            _rotationPitch = 0;

            _rotationPitch = _rotationPitchNet;

        }
        /// <summary>
        /// Elimina la informacion del jugador 
        /// de la escena y el renderer
        /// </summary>
        public override void UnLoadContent()
        {
            // Removes the avatar from the renderer and drops it. Update, reapareceJugador and
            // activaPlayer all use the avatar, so this must be the last call made on the player.
            GetSceneInterface.AvatarManager.Remove(avatar.GetAvatar);
            avatar = null;

            _zonasImpulso = null;
            base.UnLoadContent();
        }

        /// <summary>
        /// Respawns at pos. The base class runs first; then the local avatar matrix is reset, the
        /// character is moved, and collision is restored only if the player was dead, which is
        /// tested before IsDie is cleared. Finally state, animation, health and the three character
        /// states are reset to the rifle idle at pos.
        /// </summary>
        public override void reapareceJugador(Vector3F pos)
        {
            base.reapareceJugador(pos);
            if (TypePlayerInGame == TypePlayer.Local)
            {
                avatar.ResetMatrixLocal();
            }
            GetCharacter.SetYaw = 0;
            GetCharacter.SetPitch = 0;
            GetCharacter.NewPosition(pos, Microsoft.Xna.Framework.Vector2.Zero);
            // The capsule regains its collision group only on a respawn from death, so a living
            // player moved here keeps its current group.
            if (this.IsDie)
            {
                colisionCapsulaActiva(TypePlayerInGame);
            }
            this.IsDie = false;
            this.statePlayer = animaciones.paradoRifle;
            
         
            Shot = null;
            avatar.animation_Play((int)animaciones.paradoRifle,SpeedParado);

          
            IsReaparece = false;
            energiaVidaJugador = maximaSaludJugador;


            GetCharacter.simulationState._pitch = 0;
            GetCharacter.simulationState._yaw = 0;
            GetCharacter.simulationState._position = pos;
            GetCharacter.previousState = GetCharacter.simulationState;
            GetCharacter.displayState = GetCharacter.simulationState;

        }

        /// <summary>
        /// Activa la colision de la capsula 
        ///  para que puedan colisionar entre si los dos tipos de jugadores
        /// </summary>
        public override void colisionCapsulaActiva(TypePlayer typo)
        {
            // Local players' capsules use collision group 1 and all others group 2.
            // colisionCapsulaDesactiva moves the capsule to group 8. The ray tests use their own
            // groups: 5 for the local camera ray and 6 for the remote weapon ray.
            if (typo == TypePlayer.Local)
            {
                GetCharacter.CharacterController.CollisionGroup = 1;
            }
            else
            {
                GetCharacter.CharacterController.CollisionGroup = 2;
            }

        }

        /// <summary>
        /// Desactiva el capsula para 
        /// que no haya colision con su 
        /// mismo modelado
        /// </summary>
        public override void colisionCapsulaDesactiva()
        {
            GetCharacter.CharacterController.CollisionGroup = 8;
        }
        /// <summary>
        /// realiza la comprobacion de testeo de un personaje
        /// si esta en linea de mira.
        /// </summary>
        /// <param name="simulation">simulacion del juego</param>
        /// <param name="posicionCamara">Posicion de la camara por si necesario hacerla invisible su colision</param>
        /// <param name="direccionCamara">Direccion de la camara</param>
        public bool testEnemigoMira(Simulation simulation,Vector3F posicionCamara,Vector3F direccionCamara)
        {

            //Detectamos al enemigo con el que estamos en contacto
            ray = new RayShape(posicionCamara, direccionCamara.Normalized, 1000f);
            // A 1000-unit ray from the camera along its normalized direction, in collision group
            // 5, stopping at the first hit. Only the first contact set reported by the collision
            // domain is examined.
            rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
            rayCollisionObject.CollisionGroup = 5;
            ray.StopsAtFirstHit = true;
            contactSet = simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();

            // Returns true only for a hit RigidBody whose name is not CuboTest, ColisionMundoArmas
            // or Lava. In that case the body and its distance from this character are stored in
            // DataGame and the target colour is chosen.
            if (contactSet != null)
                if (contactSet.Count > 0)
                {
                    // The ray may be either object of the contact set, so the other object is
                    // picked explicitly.
                    CollisionObject other = (contactSet.ObjectA == rayCollisionObject) ? contactSet.ObjectB : contactSet.ObjectA;
                    RigidBody rigidContactoGet = other.GeometricObject as RigidBody;

                     if(rigidContactoGet != null){

                         if (rigidContactoGet.Name != "CuboTest" &&
                                rigidContactoGet.Name != "ColisionMundoArmas" &&
                                rigidContactoGet.Name != "Lava")
                         {

                             DataGame.rigidContac = rigidContactoGet;
                             DataGame.playerTargetDistance = (GetCharacterPosition.ToXna() - rigidContactoGet.Pose.Position.ToXna()).Length();
                             // In Team_Deathmatch the colour depends on the team. With TeamPlayer
                             // false, bodies named Azul show dark blue and all others red; with
                             // TeamPlayer true, Rojo shows dark blue. CompruebaDisparo records a
                             // hit only on the other name, Rojo or Azul respectively. Other modes
                             // always show red.
                             if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                             {
                                 if (!DataGame.TeamPlayer)
                                 {
                                     if (rigidContactoGet.Name == "Azul")
                                     {
                                         DataGame.colorMiraObjetivo = Microsoft.Xna.Framework.Color.DarkBlue;
                                     }
                                     else
                                     {
                                         DataGame.colorMiraObjetivo = Microsoft.Xna.Framework.Color.Red;
                                     }

                                 }
                                 else
                                 {
                                     if (rigidContactoGet.Name == "Rojo")
                                     {
                                         DataGame.colorMiraObjetivo = Microsoft.Xna.Framework.Color.DarkBlue;
                                     }
                                     else
                                     {
                                         DataGame.colorMiraObjetivo = Microsoft.Xna.Framework.Color.Red;
                                     }
                                 }
                             }
                             else {
                                 DataGame.colorMiraObjetivo = Microsoft.Xna.Framework.Color.Red;
                             }
                            
                             
                             
                             return true;


                         }
                         else
                         {
                             // A hit on one of the excluded bodies clears both the stored target
                             // and the distance.
                             DataGame.rigidContac = null;
                                DataGame.playerTargetDistance = 0;
                                return false;
                         }
                     
                     }
                }
                // No contact, or a hit on a non-rigid object, clears the stored target but leaves
                // playerTargetDistance as it was.
                DataGame.rigidContac = null;
                return false;
        }

        /// <summary>
        /// Metodo que comprueba las colisiones del disparo, 
        /// en nuesto caso comprobar si se le ha disparado al 
        /// jugador
        /// </summary>
        /// <param name="simulation">simulacion del la escena</param>
        /// <param name="posicionCamara">posicion de la camara</param>
        /// <param name="direccionCamara">direccion hacia la que apunta la camara</param>
        public void CompruebaDisparo(Simulation simulation,Vector3F posicionCamara,Vector3F direccionCamara)
        {
            // Spends one round per call, after the ray test, and only when the magazine is not
            // empty. For the local player the hit body, if it qualifies, is left in Shot.
            if (GetWeaponUse.municionCargadorUso > 0)
            {
                #region Disparo jugador
                if (TypePlayerInGame == TypePlayer.Local)
                {
                    // Shot is cleared before each local shot, so it holds only this shot's hit and
                    // stays null when nothing qualifies.
                    if (Shot != null)
                    {
                        Shot = null;
                    }
                    /// <summary>
                    ///Si el botón de disparo de la izquierda NO está pulsado 
                    ///se puede realizar un disparo con la mira no apuntando
                    ///y aportar precision al disparo.
                    /// </summary>
                    if (this.PlayerInput.TriggersLeft < 0.1f)
                    {
                        // Hip-fire spread when the left trigger is below 0.1: up to ±0.05 is added
                        // to Y and to one horizontal component before the ray direction is
                        // normalized. When |X| > 0.8 the jitter goes into Z, because adding to a
                        // component already near 1 mostly changes the length, which normalization
                        // removes. Example: (0, 0, 1) gets X and Y jitter.
                        if (direccionCamara.X > 0.8f || direccionCamara.X < -0.8f)
                        {
                            direccionCamara.Z = direccionCamara.Z + RandomHelper.NextFloat(DataGame.Srandom, -0.05f, 0.05f);
                        }
                        else
                        {
                            direccionCamara.X = direccionCamara.X + RandomHelper.NextFloat(DataGame.Srandom, -0.05f, 0.05f);
                        }

                        direccionCamara.Y = direccionCamara.Y + RandomHelper.NextFloat(DataGame.Srandom, -0.05f, 0.05f);
                    }
                    // The shot ray's length is the weapon's range. It uses group 5 and stops at
                    // the first hit, like the target test.
                    ray = new RayShape(posicionCamara, direccionCamara.Normalized, GetWeaponPlayerDistanceUse);
                    rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
                    rayCollisionObject.CollisionGroup = 5;
                    ray.StopsAtFirstHit = true;
                    contactSet = simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();

                    if (contactSet != null)
                        if (contactSet.Count > 0)
                        {
                            //Punto de la respuesta
                            var contact = contactSet[0];
                            CollisionObject other = (contactSet.ObjectA == rayCollisionObject) ? contactSet.ObjectB : contactSet.ObjectA;
                            Vector3F vectorRecibeImpacto = contact.Position;


                            Vector3F normalContactoRayo = contact.Normal;


                            // The contact normal is negated when the ray is ObjectA, so either way
                            // it points out of the hit surface toward the shooter. The dust uses
                            // it as its direction.
                            if (contactSet.ObjectA == rayCollisionObject)
                            {
                                normalContactoRayo = -normalContactoRayo;
                            }

                            RigidBody rigidContactoGet = other.GeometricObject as RigidBody;

                            if (rigidContactoGet != null)
                            {
                                #region Check disparo
                                // A rigid body other than CuboTest and ColisionMundoArmas can be a
                                // hit. In Team_Deathmatch only a body with the opposing name (Rojo
                                // when TeamPlayer is false, Azul otherwise) is stored in Shot; in
                                // other modes any such body is. Hits on those two names raise dust
                                // instead.
                                if (rigidContactoGet.Name != "CuboTest" && rigidContactoGet.Name != "ColisionMundoArmas")
                                {

                                    if (DataGame.typeMacthPlaying == TypeMacth.Team_Deathmatch)
                                    {
                                        if (!DataGame.TeamPlayer)
                                        {
                                            if (rigidContactoGet.Name == "Rojo")
                                            {
                                                Shot = rigidContactoGet.CollisionObject;
                                            }
                                        }
                                        else
                                        {
                                            if (rigidContactoGet.Name == "Azul")
                                            {
                                                Shot = rigidContactoGet.CollisionObject;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Shot = rigidContactoGet.CollisionObject;
                                    }

                                    

                                }
                                else
                                {
                                    #region Polvo de particula y orientacion de la normal del suelo 2 emisores
                                    //partículas de polvo en en lugar de impacto

                                    Vector3F direction = normalContactoRayo;
                                   
                                    //Primer emisor
                                    polvoImpacto.Pose = new Pose(vectorRecibeImpacto+normalContactoRayo*0.05f);

                                    // Same ring-buffer index and guarded writes as the first
                                    // emission in LoadAnimaciones. The first child's new particles
                                    // all fly along the surface normal.
                                    int _particle01_start = (polvoImpacto.Children[0].ParticleStartIndex + polvoImpacto.Children[0].NumberOfActiveParticles) % polvoImpacto.Children[0].MaxNumberOfParticles;
                                    int _particle01_num = polvoImpacto.Children[0].AddParticles(4,null);
                                    IParticleParameter<Vector3F> _particle01_directions = polvoImpacto.Children[0].Parameters.Get<Vector3F>("Direction");
                                    
                                    if (_particle01_num > 0)
                                    {
                                        if (_particle01_directions.Values.Length > 0)
                                        {
                                            _particle01_directions.Values[_particle01_start] = direction;
                                            if (_particle01_directions.Values.Length > _particle01_start + 1)
                                            {
                                                _particle01_directions.Values[_particle01_start + 1] = direction;
                                            }
                                            if (_particle01_directions.Values.Length > _particle01_start + 2)
                                            {
                                                _particle01_directions.Values[_particle01_start + 2] = direction;
                                            }
                                            if (_particle01_directions.Values.Length > _particle01_start + 3)
                                            {
                                                _particle01_directions.Values[_particle01_start + 3] = direction;
                                            }
                                           
                                        }
                                       
                                    }

                                    //Segundo emisor
                                    polvoImpacto.Children[1].Pose = new Pose(vectorRecibeImpacto+normalContactoRayo*0.05f);

                                  


                                    // The second child gets two particles, with both direction and
                                    // position written for each.
                                    int _particle02_start = (polvoImpacto.Children[1].ParticleStartIndex + polvoImpacto.Children[1].NumberOfActiveParticles) % polvoImpacto.Children[1].MaxNumberOfParticles;
                                    int _particle02_num = polvoImpacto.Children[1].AddParticles(2,null);
                                    IParticleParameter<Vector3F> _particle02_directions = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Direction");
                                    IParticleParameter<Vector3F> _particle02_positions = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Position");
                                    if (_particle02_num > 0)
                                    {

                                       


                                        if (_particle02_directions.Values.Length > 0)
                                        {
                                            _particle02_directions.Values[_particle02_start] = direction;
                                            
                                            ///Correccion x360
                                            vectorRecibeImpacto.Y = vectorRecibeImpacto.Y - 0.05f;

                                            // The second child's two particles sit 0.05 below the
                                            // hit point and at the hit height; the second write
                                            // undoes the first offset.
                                            _particle02_positions.Values[_particle02_start] = vectorRecibeImpacto;

                                        }
                                        if (_particle02_directions.Values.Length > _particle02_start + 1)
                                        {
                                            _particle02_directions.Values[_particle02_start + 1] = direction;
                                            ///Correccion x360
                                           
                                            vectorRecibeImpacto.Y = vectorRecibeImpacto.Y + 0.05f;
                                            _particle02_positions.Values[_particle02_start + 1] = vectorRecibeImpacto;
                                           
                                        }

                                    }
                                    #endregion
                                }

                                #endregion
                            }
                        }
                    #endregion Disparo jugador
                }
                else
                {
                    #region Disparo jugador remoto

                    // Remote shooters cast from the weapon's world matrix along its local +Z, 1000
                    // units long, in group 6. This ray only raises dust on ColisionMundoArmas and
                    // never sets Shot.
                    Pose pForward = Pose.FromMatrix(GetWeaponUse.WorldMatrix);
                    Vector3F direcctionWorld = pForward.ToWorldDirection(Vector3F.UnitZ).Normalized;

                    ray = new RayShape(pForward.Position, direcctionWorld, 1000f);
                    rayCollisionObject = new CollisionObject(new GeometricObject(ray, Pose.Identity));
                    rayCollisionObject.CollisionGroup = 6;
                    ray.StopsAtFirstHit = true;
                    contactSet = simulation.CollisionDomain.GetContacts(rayCollisionObject).FirstOrDefault();
                    if (contactSet != null)
                        if (contactSet.Count > 0)
                        {
                            //Punto de la respuesta
                            var contact = contactSet[0];
                            CollisionObject other = (contactSet.ObjectA == rayCollisionObject) ? contactSet.ObjectB : contactSet.ObjectA;
                            Vector3F vectorRecibeImpacto = contact.Position;


                            Vector3F normalContactoRayo = contact.Normal;


                            if (contactSet.ObjectA == rayCollisionObject)
                            {
                                normalContactoRayo = -normalContactoRayo;
                            }

                            RigidBody rigidContactoGet = other.GeometricObject as RigidBody;
                            #region Particulas Local en contacto pared

                            if (rigidContactoGet != null)
                            {
                                if (rigidContactoGet.Name == "ColisionMundoArmas")
                                {
                                    


                                    #region Particulas trail
                                    Vector3F direction = normalContactoRayo;
                                    

                                    polvoImpacto.Pose = new Pose(vectorRecibeImpacto+normalContactoRayo*0.05f);

                                    int _particle01_start = (polvoImpacto.Children[0].ParticleStartIndex + polvoImpacto.Children[0].NumberOfActiveParticles) % polvoImpacto.Children[0].MaxNumberOfParticles;
                                    int _particle01_num = polvoImpacto.Children[0].AddParticles(4,null);
                                    IParticleParameter<Vector3F> _particle01_directions = polvoImpacto.Children[0].Parameters.Get<Vector3F>("Direction");
                                    
                                    if (_particle01_num > 0)
                                    {
                                        if (_particle01_directions.Values.Length > 0)
                                        {
                                            _particle01_directions.Values[_particle01_start] = direction;
                                            if (_particle01_directions.Values.Length > _particle01_start + 1)
                                            {
                                                _particle01_directions.Values[_particle01_start + 1] = direction;
                                            }
                                            if (_particle01_directions.Values.Length > _particle01_start + 2)
                                            {
                                                _particle01_directions.Values[_particle01_start + 2] = direction;
                                            }
                                            if (_particle01_directions.Values.Length > _particle01_start + 3)
                                            {
                                                _particle01_directions.Values[_particle01_start + 3] = direction;
                                            }
                                            
                                        }
                                       
                                    }

                                    polvoImpacto.Children[1].Pose = new Pose(vectorRecibeImpacto+normalContactoRayo*0.05f);
                                    int _particle02_start = (polvoImpacto.Children[1].ParticleStartIndex +
                                        polvoImpacto.Children[1].NumberOfActiveParticles) % 
                                        polvoImpacto.Children[1].MaxNumberOfParticles;
                                    int _particle02_num = polvoImpacto.Children[1].AddParticles(2,null);
                                    IParticleParameter<Vector3F> _particle02_directions = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Direction");
                                    IParticleParameter<Vector3F> _particle02_positions = polvoImpacto.Children[1].Parameters.Get<Vector3F>("Position");
                                    if (_particle02_num > 0)
                                    {

                                       


                                        if (_particle02_directions.Values.Length > 0)
                                        {
                                            _particle02_directions.Values[_particle02_start] = direction;

                                            vectorRecibeImpacto.Y = vectorRecibeImpacto.Y - 0.05f;

                                            _particle02_positions.Values[_particle02_start] = vectorRecibeImpacto;

                                        }
                                        if (_particle02_directions.Values.Length > _particle02_start + 1)
                                        {
                                            _particle02_directions.Values[_particle02_start + 1] = direction;

                                            vectorRecibeImpacto.Y = vectorRecibeImpacto.Y + 0.05f;

                                            _particle02_positions.Values[_particle02_start + 1] = vectorRecibeImpacto;
                                        }

                                    }
                                    #endregion

                                }
                            }
                            #endregion
                        }
                    

                    #endregion
                }

                // The round is spent for local and remote shooters alike, after the ray test.
                GetWeaponUse.municionCargadorUso--;
            }
        }

        /// <summary>
        /// Activa el player
        /// </summary>
        public override void activaPlayer()
        {
            // Re-enables updating, the physics controller and rendering. The capsule's collision
            // group is not touched, so after desactivaPlayer it stays in group 8 until
            // colisionCapsulaActiva runs.
            playerActive = true;
            GetCharacter.CharacterController.Enabled = true;

            avatar.GetAvatar.Visibility = ObjectVisibility.All;
        }

        /// <summary>
        /// Desactiva el player
        /// </summary>
        public override void desactivaPlayer()
        {
            // While inactive, the player gets only zero-input character updates from Update, and
            // its capsule is moved to group 8.
            playerActive = false;

            colisionCapsulaDesactiva();
            GetCharacter.CharacterController.Enabled = false;

            avatar.GetAvatar.Visibility = ObjectVisibility.None;
            
        }

        /// <summary>
        /// Se encarga de crear el fogonazo en la boca del cañon.
        /// los disparos se controlan en el control de de sticks
        /// para pc y el control del mando al pulsar el gatillo
        /// </summary>
        public void RealizaFogonazoDisparo()
        {
            // Plays the shot sound and emits the flash only while the magazine holds a round, and
            // does not spend it. Local shots play an unpositioned cue and emit one particle;
            // remote shots place the cue in 3D between the local player and this character and
            // emit ten.
            if (GetWeaponUse.municionCargadorUso > 0)
            {

                #region Particulas y sonido de prueba jugador
                //caso de ser el juegador
                if (TypePlayerInGame == TypePlayer.Local)
                {
                    //Particulas jugador local
                    if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                    {
                        sonidoArma = GetSoundBack.GetCue("Pistola");
                        sonidoArma.Play();

                        _particleSystem.AddParticles(1);
                    }
                    else
                    {

                        // The cue for a non-pistol weapon is chosen from its type: Gun, RifleB,
                        // RifleC or Sniper.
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
                    //Particulas jugador remoto

                    //Apartado local para jugador remoto 
                    ///
                    if (TypeWeaponPlayerUse == TypeWeapon.Pistola)
                    {
                        sonidoArma = GetSoundBack.GetCue("Pistola");
                        // The listener is the local player's position stored by its own Update,
                        // and the emitter is this remote character's position. Apply3D then
                        // positions the cue before it is played.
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


                #endregion
            }

        }
        

        #endregion
    }
}
