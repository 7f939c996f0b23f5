/*
 * Holds the shared state of one player in a match: a physics Character, five preloaded weapon
 * instances from which a primary and a secondary are picked, two grenades, health, respawn timing
 * and values received over the network. The constructor stores the player type, network id, sound
 * bank and primary weapon type. LoadContent then builds every weapon hidden, picks the primary and
 * secondary by their TypeWeapon values, shows the primary and creates the grenades.
 * InicializeCharacter places the character in a Simulation. Subclasses override the Update,
 * network and activation hooks, which here only copy the current input into PlayerInputOld or do
 * nothing. Many properties pass straight through to the weapon in use, so they work only between
 * LoadContent and UnLoadContent.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
//physics
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Particles;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Mathematics.Statistics;
using DigitalRune.Physics;
using DigitalRune.Physics.ForceEffects;
using DigitalRune.Physics.Materials;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Effects.Techniques;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;
using DigitalRune;
#endregion


namespace AvatarForTress
{

    /// <summary>
    /// Abstract base for players; concrete subclasses supply movement, networking and capsule
    /// behaviour through the virtual members at the end.
    /// </summary>
    public abstract class GamePlayer
    {
        /// <summary>
        /// Full recovery period of 20 seconds; the constructor and every hit in Damage reset
        /// tiempoRecuperacion to this value.
        /// </summary>
        public TimeSpan tiempoMaximoRecuperacion = new TimeSpan(0, 0, 20);
        /// <summary>
        /// Recovery countdown; it starts at zero here, but the constructor immediately sets it to
        /// tiempoMaximoRecuperacion.
        /// </summary>
        public TimeSpan tiempoRecuperacion = new TimeSpan(0, 0, 0);

        /// <summary>
        /// Seconds written into timeReaparece when a hit brings energiaVidaJugador to zero or
        /// below.
        /// </summary>
        const float maximoTimeReaparece = 5;

        public bool playerActive;

        #region variables
        private SceneInterface _sceneInterface;
        private Simulation _simulation;
        public float _velocityFactor = 3.5f;
        //obj
        private Character _character;
        /// <summary>
        /// Input of the current frame; every base Update overload stores it in _playerInputOld
        /// first, giving the previous frame's input for comparison.
        /// </summary>
        private PlayerInput _playerInput;
        private PlayerInput _playerInputOld;
        private TypePlayer _typePlayer;
        //armas

        private WeaponPistola weaponPistola;
        private WeaponRifleB weaponRifleB;
        private WeaponGun weaponGun;
        private WeaponRifleC weaponRifleC;
        private WeaponSnipe weaponSnipe;

        /// <summary>
        /// weaponPrincipal and weaponSecundario form the loadout, and weaponPlayerUse points to
        /// whichever of the two is visible; all the ...Use properties read through it.
        /// </summary>
        private Weapon weaponPrincipal;
        private Weapon weaponSecundario;
        private Weapon weaponPlayerUse;

        //arma principal
        public bool FlagUseWeaponPrimaria = true;
        /// <summary>
        /// Defaults only; the constructor overwrites the primary and in-use types with its weapon
        /// argument, while the secondary keeps Pistola unless set before LoadContent.
        /// </summary>
        private TypeWeapon _typeWeaponPlayerPrimario = TypeWeapon.RifleC;
        private TypeWeapon _typeWeaponPlayerSecundario = TypeWeapon.Pistola;
        private TypeWeapon _typeWeaponPlayerUse = TypeWeapon.RifleC;
        private CollisionObject collisionShot;

        //granadas
        public bool isMovent;
        /// <summary>
        /// Backing field of IsFloor, starting true.
        /// </summary>
        private bool tocaSuelo = true;

        public bool lanzarGranadaLive;
        public bool lanzarGranadaExtraLive;
        public Vector3 direccionCamaraGranadaLive = Vector3.Zero;
        public Vector3 posicionCamaraGranadaLive = Vector3.Zero;
        public float fuerzaGranadaLive;
        public float fuerzaGranadaExtraLive;

        //net
        public float PacketSendTime;
        /// <summary>
        /// Network id passed to the constructor.
        /// </summary>
        public byte idLive;

        //estados
        public bool IsDie;
        /// <summary>
        /// Current health; Damage subtracts from it, and Touch rejects hits once it is zero or
        /// below.
        /// </summary>
        public int energiaVidaJugador;
        /// <summary>
        /// Damage summed since the player last dropped to zero or below, where Damage resets it to
        /// 0.
        /// </summary>
        public int danojugadorAcumulado;
        public bool isDamage;

        //estados del jugador
        public Vector3F PositionRed = Vector3F.Zero;
        public Vector2 YawPitchRed = Vector2.Zero;
        public TimeSpan latency = new TimeSpan();
        public ZonasImpulso _zonasImpulso;

        public bool BloqueaMovimiento;
        public bool IsReaparece;
        /// <summary>
        /// Respawn countdown in seconds, set by Damage to maximoTimeReaparece; nothing in this
        /// class counts it down.
        /// </summary>
        public float timeReaparece;

        public Vector3 exitPosition = Vector3.Zero;

        public Granada granadaLetal;

        /// <summary>
        /// Lethal grenades left; reapareceJugador resets it to 1, as it does numeroGranadaTactica.
        /// </summary>
        public int numeroGranadaLetal = 1;

        public Granada granadaExtra;
        public int numeroGranadaTactica = 1;

        public int maximaSaludJugador = 20;

        private SoundBank soundback;
        private float zoomCamera;
        private float zoomMira;

        public Matrix orientacionArma = Matrix.Identity;
        public Matrix matrixHeadAvatar = Matrix.Identity;

        public bool miraContac;

        public bool detectaLava = true;

        #endregion
        #region get set
        /// <summary>
        /// Exposes tocaSuelo for reading and writing by other code.
        /// </summary>
        public bool IsFloor
        {
            get
            {
                return tocaSuelo;
            }
            set
            {
                tocaSuelo = value;
            }
        }

        public SoundBank GetSoundBack { get { return soundback; } }

        public PlayerInput PlayerInput
        {
            get
            {
                return _playerInput;
            }
            set
            {
                _playerInput = value;
            }
        }

        public PlayerInput PlayerInputOld
        {
            get
            {
                return _playerInputOld;
            }
            set
            {
                _playerInputOld = value;
            }
        }

        public TypePlayer TypePlayerInGame
        {
            get
            {
                return _typePlayer;
            }
            set
            {
                _typePlayer = value;
            }
        }

        public Character GetCharacter
        {
            get
            {
                return _character;
            }
        }

        /// <summary>
        /// Orientation of pose 0 of the Character; the UpDownLock variants read pose 1 instead.
        /// </summary>
        public DigitalRune.Mathematics.Algebra.Matrix33F GetCharacterOrientation
        {
            get
            {
                return _character.GetPose(0).Orientation;
            }
        }

        public DigitalRune.Mathematics.Algebra.Matrix33F GetCharacterOrientationUpDownLock
        {
            get
            {
                return _character.GetPose(1).Orientation;
            }
        }

        public float GetCharacterAlglePitch
        {
            get 
            { 
                return _character.GetPitch; 
            }
        }

        public float GetCharacterAlglePitchSimulation
        {
            get
            {
                return _character.GetPitchSimulation;
            }

        }

        public float GetCharacterAlgleYaw
        {
            get 
            { 
                return _character.GetYaw; 
            }
        }

        public float GetCharacterAlgleYawSimulation
        {
            get
            {
                return _character.GetYawSimulation;
            }
        }

        public DigitalRune.Mathematics.Algebra.Vector3F GetCharacterPosition
        {
            get
            {
                return _character.GetPose(0).Position;
            }
        }

        public DigitalRune.Mathematics.Algebra.Vector3F GetCharacterPositionSimulation
        {
            get
            {
                return _character.GetPositionSimulation;
            }
        }

        /// <summary>
        /// Full pose 0 (position and orientation) of the Character; GetCharacterPoseUpDownLock
        /// returns pose 1.
        /// </summary>
        public Pose GetCharacterPose
        {
            get
            {
                return _character.GetPose(0);
            }
        }

        public Pose GetCharacterPoseUpDownLock
        {
            get
            {
                return _character.GetPose(1);
            }
        }

        public TypeWeapon TypeWeaponPlayerPrimario 
        { 
            get
           { 
               return _typeWeaponPlayerPrimario; 
           } 
           set 
           { 
               _typeWeaponPlayerPrimario = value; 
           } 
        }

        public TypeWeapon TypeWeaponPlayerSecundario
        {
            get
            {
                return _typeWeaponPlayerSecundario;
            }
            set 
            {
                _typeWeaponPlayerSecundario = value;
            }
        }

        public TypeWeapon TypeWeaponPlayerUse 
        { 
            get 
            { 
                return _typeWeaponPlayerUse; 
            } 
            set 
            {
                _typeWeaponPlayerUse = value; 
            } 
        }

        /// <summary>
        /// Reads the damage of the primary slot; these weapon getters dereference the slot
        /// directly, so they throw NullReferenceException before LoadContent or after
        /// UnLoadContent.
        /// </summary>
        public int GetWeaponPlayerPowerPrincipal 
        {
            get 
            {
                return weaponPrincipal._daño; 
            } 
        }

        public int GetWeaponPlayerPowerSecundario
        {
            get
            {
                return weaponSecundario._daño;
            }
        }

        /// <summary>
        /// Values of the weapon currently in use, so the result changes after
        /// IntercambiaArmaJugador.
        /// </summary>
        public int GetWeaponPlayerPowerUse
        {
            get
            {
                return weaponPlayerUse._daño;
            }
        }

        public float GetWeaponPlayerDistancePrincipal 
        {
            get 
            { 
                return weaponPrincipal._alcance;
            } 
        }

        public float GetWeaponPlayerDistanceSecundario
        {
            get
            {
                return weaponSecundario._alcance;
            }
        }

        public float GetWeaponPlayerDistanceUse
        {
            get
            {
                return weaponPlayerUse._alcance;
            }
        }

        public bool GetWeaponPlayerAtomaticPrincipal 
        {
            get
            {
                return weaponPrincipal.GetAutomatic; 
            } 
        }

        public bool GetWeaponPlayerAutomaticSecundario
        {
            get
            {
                return weaponSecundario.GetAutomatic;
            } 
        }

        public bool GetWeaponPlayerAutomaticUse
        {
            get
            {
                return weaponPlayerUse.GetAutomatic;
            }
        }

        /// <summary>
        /// Setters write into whichever weapon object is in use, so after a swap the same call
        /// affects the other weapon.
        /// </summary>
        public Matrix WeaponPlayerWordMatrixUse { get { return weaponPlayerUse.WorldMatrix; } set { weaponPlayerUse.WorldMatrix = value; } }

        public Matrix WeaponPlayerMatrixUse { get { return weaponPlayerUse._matrixArma; } set { weaponPlayerUse._matrixArma = value; } }

		/// <summary>
		/// Rounds in the current magazine of the weapon in use; recargaArma refills it to
		/// GetWeaponPlayerMaximaMunicioUse.
		/// </summary>
		public int WeaponPlayerMunicionCargadoUse { get { return weaponPlayerUse.municionCargadorUso; } set { weaponPlayerUse.municionCargadorUso = value; } }
		public int GetWeaponPlayerMaximaMunicioUse { get { return weaponPlayerUse.maximaMunicion; } }

		public int WeaponPlayerMaximosCargadoresUse { get { return weaponPlayerUse.maximosCargadores; } }
		/// <summary>
		/// Magazines left for the weapon in use; recargaArma lowers it by one per reload.
		/// </summary>
		public int GetWeaponPlayerCargadoresRestantesUse { get { return weaponPlayerUse.cargadoresRestantes; } set { weaponPlayerUse.cargadoresRestantes = value; } }

		public WeaponAdvantageType GetWeaponPlayerAdventageOne { get { return weaponPlayerUse.advantage1; } set { weaponPlayerUse.advantage1 = value; } }
		public WeaponAdvantageType GetWeaponPlayerAdventageTwo { get { return weaponPlayerUse.advantage2; } set { weaponPlayerUse.advantage2 = value; } }
		public WeaponAdvantageType GetWeaponPlayerAdventageThree { get { return weaponPlayerUse.advantage3; } set { weaponPlayerUse.advantage3 = value; } }

        /// <summary>
        /// Explosion flags of the two grenades, which exist only after LoadContent.
        /// </summary>
        public bool IsExplosionGranadeLetal { get { return granadaLetal.isExplosion; } set { granadaLetal.isExplosion = value; } }
        public bool IsExplosionGranadeExtra { get { return granadaExtra.isExplosion; } set { granadaExtra.isExplosion = value; } }

        public int GetTasaDisparoWeaponUse { get { return weaponPlayerUse.tasaDisparo; } }

        public Vector3 GetPosicionFogonado { get { return weaponPlayerUse.posicionFogonazo; } }

        public Weapon GetWeaponUse { get { return weaponPlayerUse; } }

        public SceneInterface GetSceneInterface { get { return _sceneInterface; } }

        /// <summary>
        /// Collision object stored by other code; this class only holds it.
        /// </summary>
        public CollisionObject Shot { get { return collisionShot; } set { collisionShot = value; } }

        // Propiedades de las armas 

        public bool MiraFullScreen { get; set; }
        public float ZoomCamera { get { return zoomCamera; } set { zoomCamera = value; } }
        public float ZoomMira { get { return zoomMira; } set { zoomMira = value; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Primary and in-use weapon types both take the weapon argument, and the recovery
        /// countdown starts full; no weapons or grenades exist until LoadContent.
        /// </summary>
        public GamePlayer(TypePlayer typePLayer, byte idLive, SoundBank sounds, TypeWeapon weapon)
        {
            soundback = sounds;
            this.TypePlayerInGame = typePLayer;
            this.PlayerInput = PlayerInput.NewInput;
            _character = new Character();
            this.idLive = idLive;
            _typeWeaponPlayerPrimario = weapon;
            _typeWeaponPlayerUse = weapon;
            this.tiempoRecuperacion = tiempoMaximoRecuperacion;
        }
        #endregion
        #region LOAD XNA AND BUILD

        /// <summary>
        /// Must run after the constructor and before any weapon property is read, since it creates
        /// every weapon object the slots refer to.
        /// </summary>
        public virtual void LoadContent(ContentManager content, SceneInterface sceneInterface, GameServiceContainer _service)
        {
            _sceneInterface = sceneInterface;
            // Each weapon is built and hidden right away, so only the one chosen below becomes
            // visible.
            weaponPistola = new WeaponPistola(content, sceneInterface);
            weaponPistola.Visible(false);

            weaponRifleB = new WeaponRifleB(content, sceneInterface);
            weaponRifleB.Visible(false);

            weaponGun = new WeaponGun(content, sceneInterface);
            weaponGun.Visible(false);

            weaponRifleC = new WeaponRifleC(content, sceneInterface);
            weaponRifleC.Visible(false);

            weaponSnipe = new WeaponSnipe(content, sceneInterface);
            weaponSnipe.Visible(false);

            // Maps the primary TypeWeapon to one of the five shared instances; the secondary
            // switch below does the same, so both slots reference existing objects rather than new
            // ones.
            switch (_typeWeaponPlayerPrimario)
            {
                case TypeWeapon.Gun:
                    weaponPrincipal = weaponGun;
                    break;
                case TypeWeapon.Pistola:
                    weaponPrincipal = weaponPistola;
                    break;
                case TypeWeapon.RifleB:
                    weaponPrincipal = weaponRifleB;
                    break;
                case TypeWeapon.RifleC:
                    weaponPrincipal = weaponRifleC;
                    break;
                case TypeWeapon.Sniper:
                    weaponPrincipal = weaponSnipe;
                    break;
                default:
                    break;
            }

            switch (_typeWeaponPlayerSecundario)
            {
                case TypeWeapon.Gun:
                    weaponSecundario = weaponGun;
                    break;
                case TypeWeapon.Pistola:
                    weaponSecundario= weaponPistola;
                    break;
                case TypeWeapon.RifleB:
                    weaponSecundario = weaponRifleB;
                    break;
                case TypeWeapon.RifleC:
                    weaponSecundario = weaponRifleC;
                    break;
                case TypeWeapon.Sniper:
                    weaponSecundario = weaponSnipe;
                    break;
                default:
                    break;
            }

            // The primary always starts as the weapon in use, whatever _typeWeaponPlayerUse held
            // before.
            _typeWeaponPlayerUse = _typeWeaponPlayerPrimario;
            weaponPlayerUse = weaponPrincipal;
            weaponPlayerUse.Visible(true);
            FlagUseWeaponPrimaria = true;

            // The grenades receive whatever _simulation holds now, which InicializeCharacter sets,
            // so they get the simulation only if that call came first.
            granadaLetal = new Granada(_simulation, _service);
            granadaLetal.LoadModel( "Models/Granada1", "ModelsCollision/granadaCollision", true, content, sceneInterface);

            granadaExtra = new Granada(_simulation, _service);
            granadaExtra.LoadModel("Models/Granada2", "ModelsCollision/granadaCollision2", false,content, sceneInterface);

        }

        /// <summary>
        /// Stores the simulation and lets the Character build itself at the given position with the
        /// player type, height and team.
        /// </summary>
        public virtual void InicializeCharacter(Simulation simulation, String namePlayer, Vector3F position, float height, Boolean team)
        {
            _simulation = simulation;
            _character.Inicialize(simulation, namePlayer, position, _typePlayer, height, team);
        }

        /// <summary>
        /// Does the same as the overload above; avatarDescripcion is not read here.
        /// </summary>
        public virtual void InicializeCharacter(Simulation simulation, String namePlayer, Microsoft.Xna.Framework.GamerServices.AvatarDescription avatarDescripcion,
                                                Vector3F position, float height, Boolean team)
        {
            _simulation = simulation;
            _character.Inicialize(simulation, namePlayer, position, _typePlayer, height, team);
        }

        /// <summary>
        /// Toggles between the two slots. Example: with FlagUseWeaponPrimaria true the else branch
        /// hides the primary, shows the secondary and makes it current, and the flag becomes false;
        /// the next call reverses this.
        /// </summary>
        public void IntercambiaArmaJugador()
        {
            if (!FlagUseWeaponPrimaria)
            {
                weaponPrincipal.Visible(true);
                weaponSecundario.Visible(false);
                weaponPlayerUse = weaponPrincipal;
                _typeWeaponPlayerUse = _typeWeaponPlayerPrimario;
            }
            else 
            {
                weaponPrincipal.Visible(false);
                weaponSecundario.Visible(true);
                weaponPlayerUse = weaponSecundario;
                _typeWeaponPlayerUse = _typeWeaponPlayerSecundario;
            }

            FlagUseWeaponPrimaria = !FlagUseWeaponPrimaria;
        }

        /// <summary>
        /// Reloads only when the loaded rounds are below maximaMunicion and at least one magazine
        /// remains. Example: 3 of 30 rounds with 2 magazines gives 30 rounds and 1 magazine; a full
        /// magazine or 0 magazines changes nothing.
        /// </summary>
        public void recargaArma()
        {
            if (GetWeaponUse.municionCargadorUso < GetWeaponUse.maximaMunicion && GetWeaponUse.cargadoresRestantes > 0)
            {
                if (GetWeaponPlayerCargadoresRestantesUse > 0)
                {
                    WeaponPlayerMunicionCargadoUse = GetWeaponPlayerMaximaMunicioUse;
                }

                // The post-decrement on the property lowers cargadoresRestantes of the weapon in
                // use by one through its setter.
                MathHelper.Clamp(GetWeaponPlayerCargadoresRestantesUse--, 0, WeaponPlayerMaximosCargadoresUse);     
            }
        }
        #endregion
        #region UPDATE
        /// <summary>
        /// Each base Update overload only stores the current input as the previous one;
        /// PlayerInputOld tracks the previous frame only if overrides call base or copy it
        /// themselves.
        /// </summary>
        public virtual void Update(float ElapsedGameTime)
        {
            PlayerInputOld = this.PlayerInput;
        }

        public virtual void Update(float ElapsedGameTime, Matrix matrix)
        {
            PlayerInputOld = this.PlayerInput;
        }

        /// <summary>
        /// Empty hook for subclasses that load animations.
        /// </summary>
        public virtual void LoadAnimaciones(ContentManager content)
        {
           
        }

        public virtual void Update(Simulation simulation, GameTime gametime, float ElapsedGameTime, Matrix matrix, Vector3F CameraPosition, Vector3F directionCamera)
        {
            PlayerInputOld = this.PlayerInput;
        }

        #endregion

        #region update red
        /// <summary>
        /// Empty hook for applying network position and yaw/pitch updates.
        /// </summary>
        public virtual void ActualizaPosicionesRed(int updateFrames, GameTime gameTime, float packetSendTime, Vector3F pos, Vector2 YawPitch)
        {

        }
        #endregion
        #region unLoad

        /// <summary>
        /// Removes all five weapon models from the scene, unloads them, clears every weapon
        /// reference and disables and removes the character capsule; afterwards Touch, the weapon
        /// properties and the character getters throw because these references are null.
        /// </summary>
        public virtual void UnLoadContent()
        {
            _sceneInterface.ObjectManager.Remove(weaponGun._modelObject);
            _sceneInterface.ObjectManager.Remove(weaponPistola._modelObject);
            _sceneInterface.ObjectManager.Remove(weaponRifleB._modelObject);
            _sceneInterface.ObjectManager.Remove(weaponRifleC._modelObject);
            _sceneInterface.ObjectManager.Remove(weaponSnipe._modelObject);

            weaponGun.unLoadContet();
            weaponPistola.unLoadContet();
            weaponRifleB.unLoadContet();
            weaponRifleC.unLoadContet();
            weaponSnipe.unLoadContet();

            weaponGun = null;
            weaponPistola = null;
            weaponRifleB = null;
            weaponRifleC = null;
            weaponSnipe = null;

            weaponPrincipal = null;
            weaponSecundario = null;
            weaponPlayerUse = null;

            // The controller is disabled before the capsule is removed and the reference dropped.
            _character.CharacterController.Enabled = false;
            _character.removeCapsule();
            _character = null;
        }

        #endregion
        #region recibe influencia

        /// <summary>
        /// Returns true only when target is this player's own character body, the player is not
        /// dead and energy is above zero; any other target also clears isDamage.
        /// </summary>
        public bool Touch(CollisionObject target)
        {
            if ((_character.CharacterController.Body.CollisionObject == target) && !IsDie && energiaVidaJugador > 0)
            {
                return true;
            }

            isDamage = false;

            return false;
        }


        /// <summary>
        /// Has no effect while IsDie is set. Example: 20 energy and a hit of 25 leaves -5, resets
        /// the recovery countdown to 20 seconds, clears the accumulated damage and sets
        /// timeReaparece to 5.
        /// </summary>
        public void Damage(int damageAmount)
        {
            if (!IsDie)
            {
                danojugadorAcumulado += damageAmount;

                energiaVidaJugador -= damageAmount;

                this.tiempoRecuperacion = this.tiempoMaximoRecuperacion;

                isDamage = true;

                // Only the respawn timer is armed here; IsDie and IsReaparece are not changed by
                // this method.
                if (energiaVidaJugador <= 0)
                {
                    danojugadorAcumulado = 0;
                    timeReaparece = maximoTimeReaparece;
                }
            }
        }

        /// <summary>
        /// Restores the loadout: the primary becomes the visible weapon in use, each grenade count
        /// goes back to 1, both weapons get full magazines and the shared DataGame.dañoCritico flag
        /// is cleared; pos is not used in this base version, and health is not restored here.
        /// </summary>
        public virtual void reapareceJugador(Vector3F pos)
        {
            IsReaparece = false;

            _typeWeaponPlayerUse = _typeWeaponPlayerPrimario;
            weaponSecundario.Visible(false);
            weaponPlayerUse = weaponPrincipal;
            weaponPlayerUse.Visible(true);
            FlagUseWeaponPrimaria = true;

            numeroGranadaLetal = 1;
            numeroGranadaTactica = 1;

            // Both slots are refilled, not only the one in use, so a swap right after respawning
            // also finds a full weapon.
            weaponPrincipal.cargadoresRestantes = weaponPrincipal.maximosCargadores;
            weaponPrincipal.municionCargadorUso = weaponPrincipal.maximaMunicion;

            weaponSecundario.cargadoresRestantes = weaponSecundario.maximosCargadores;
            weaponSecundario.municionCargadorUso = weaponSecundario.maximaMunicion;

            DataGame.dañoCritico = false;
        }

        /// <summary>
        /// Empty activation hooks for subclasses; the base class does nothing on activate or
        /// deactivate.
        /// </summary>
        public virtual void activaPlayer()
        {

        }
        public virtual void desactivaPlayer()
        {

        }

        /// <summary>
        /// Empty hooks for subclasses that switch the collision capsule on or off.
        /// </summary>
        public virtual void colisionCapsulaActiva(TypePlayer typo)
        {

        }

        public virtual void colisionCapsulaDesactiva()
        {

        }


        #endregion
    }
}
