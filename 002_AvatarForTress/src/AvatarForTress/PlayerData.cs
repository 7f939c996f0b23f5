/*
 * Holds one match participant's identity, avatar, weapon and score data, and writes and reads it
 * in XNA network packets. Serialize and Deserialize are a pair and must keep the same field order
 * and sizes. Several values Serialize writes come from the local DataGame state rather than from
 * this instance, so the packet describes the local player. Deserialize also merges the sender's
 * top scores into DataGame.mScores. The position and damage writers start with a PacketTypes byte
 * that identifies the packet kind.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using DigitalRune.Animation.Character;
using DigitalRune.Geometry;
using Microsoft.Xna.Framework.GamerServices;
using NetworkStateManagement;
using Microsoft.Xna.Framework.Net;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Physics.Specialized;
using DalriNo;

namespace AvatarForTress
{
    /// <summary>
    /// Datos de un jugador de la partida y su serializacion en red.
    /// </summary>
    public class PlayerData
    {
        #region Jugador

        // online session state management
        public byte idLive;                                         // reference id

        public bool actualizadoArma;

        /// <summary>
        /// Whether the primary weapon is in use; Serialize refreshes it from jugador and
        /// Deserialize overwrites it.
        /// </summary>
        public bool armaPrimaria;


        public AvatarDescription avatarDescription;
        public bool avatarExiste;                                   // if the player has the avatar
        public GamePlayer jugador;                                  // asigned with an instance in load game method

        public TypeWeapon _typeWeapon;                              // init weapon of the player
        public bool teamPlayer;                                     // player belongs to a team

        /// <summary>
        /// Sent as a single byte, so GameState values must fit in 0–255.
        /// </summary>
        public GameState playerStateLive;

        private string namePlayer = "";

        private int XpPartida;                                         // Xp  for the game
        private int abatidosPartida;                                   // killed players for the game
        private int muertesPartida;                                    // dead players for the game
        private int puntosPartida;                                     // points for the game
        private int puntosTotales;                                     // player score for the game
        private int rango;                                             // rango jugador
        private int prestigio;                                         // prestigio jugador
       #endregion

       #region properties
       // PROPERTIES

       public int GetSetXpPartida
       {
           get { return this.XpPartida; }
           set { this.XpPartida = value; }
       }

        public int GetSetAbatidosPartida
        {
            get { return this.abatidosPartida; }
            set {this.abatidosPartida = value; }
        }
        public int GetSetMuertesPartida
        {
            get { return this.muertesPartida; }
            set { this.muertesPartida = value; }
        }
        public int GetSetPuntosPartida
        {
            get { return this.puntosPartida; }
            set { this.puntosPartida = value; }
        }

        public int GetSetPuntosTotales
        {
            get { return this.puntosTotales; }
            set { this.puntosTotales = value; }
        }

        public string NamePlayer
        {
            get { return this.namePlayer; }
            set { this.namePlayer = value; }
        }

        public int GetSetRango
        {
            get { return this.rango; }
            set { this.rango = value; }
        }

        public int GetSePrestigio
        {
            get { return this.prestigio; }
            set { this.prestigio = value; }
        }
        #endregion

        #region recordatorio
        public Vector3 salidaDadaHost = Vector3.Zero;
        #endregion

        #region helpers
        // constructor
        public PlayerData(AvatarDescription avatar, byte id)
        {
            this.idLive = id;

            // A missing avatar is replaced with a random one, so a locally built instance always
            // has a description to send.
            if (avatar != null)
            {
                this.avatarDescription = avatar;
            }
            else //si no tiene avatar
            {
                this.avatarDescription = AvatarDescription.CreateRandom();
            }
             //debe de cargar el arma en la secundaria del personaje local
            _typeWeapon = DataGame.typeWeaponPlayerLocalSecundaria;
        }

        #endregion

        #region comunicacion

        public void Serialize(PacketWriter packetWriter)
        {
            #region Nuevo Jugador sin destruir("Recordatorio")
            if (packetWriter == null)

            {
                throw new ArgumentNullException("packetWriter");
            }

            // Wire layout, in order: int32 weapon; bool primary; byte id; avatar flag byte, plus
            // an int32 length and the bytes when the flag is 1; bool team; byte state; three
            // int32s for rank, prestige and total points; deaths and kills as bytes; int32 match
            // points; then a count byte and that many name/score pairs.
            int weaponPlayer = (int)DataGame.typeWeaponPlayerLocalSecundaria;
            
            packetWriter.Write(weaponPlayer);

            #region arma primaria
            // Without an assigned GamePlayer, the primary weapon is reported as in use.
            if (jugador != null)
                armaPrimaria = jugador.FlagUseWeaponPrimaria;
            else
                armaPrimaria = true;

            packetWriter.Write(armaPrimaria);
            #endregion

            packetWriter.Write(idLive);

            //genera los datos del avatar serializado
            if (avatarDescription == null)
            {
                // Flag 0 tells Deserialize that no length or bytes follow.
                packetWriter.Write((byte)0);
            }
            else
            {
                packetWriter.Write((byte)1);
                // The length goes first so the reader knows how many bytes to take.
                packetWriter.Write(avatarDescription.Description.Length);
                packetWriter.Write(avatarDescription.Description);
            }

            packetWriter.Write(teamPlayer);

            packetWriter.Write((byte)playerStateLive);

            #region Rango y prestigio
            // Deserialize reads these as Int32, so they must be written as four-byte integers.
            packetWriter.Write(DataGame.rangoPlayer);
            packetWriter.Write(DataGame.prestigioPlayer);
            packetWriter.Write(DataGame.puntoJugadorTotales);
            #endregion

            // The byte casts keep only the low 8 bits, so 300 deaths would arrive as 44.
            packetWriter.Write((byte)muertesPartida);
            packetWriter.Write((byte)abatidosPartida);
            packetWriter.Write(puntosPartida);


            if (DataGame.mScores.getFullListSize(0) > 0)
            {
                // Takes up to 16 entries from page 0 of list 0. The count is the number of entries
                // before the first null slot, so a full page sends 16.
                TopScoreEntry[] topScorePlayer = new TopScoreEntry[16];

                DataGame.mScores.fillPageFromFullList(0, 0, topScorePlayer);
                int entrada = 0;

                for (int i = 0; i < topScorePlayer.Length; i++)
                {
                    if (topScorePlayer[i] == null)
                    {
                        break;
                    }
                    entrada++;
                }

                // The count byte comes before the pairs, matching Deserialize's loop.
                packetWriter.Write((byte)entrada);

                if (entrada > 0)
                {
                    for (int i = 0; i < entrada; i++)
                    {
                        packetWriter.Write(topScorePlayer[i].Gamertag);
                        packetWriter.Write(topScorePlayer[i].Score);
                    }
                }

            }
            else
            {
                packetWriter.Write((byte)0);
            }

            #endregion
        }

        public void SerializePosicionJugador(GameTime gameTime, PacketWriter packetWriter)
        {
            if (packetWriter == null)
            {
                throw new ArgumentNullException("packetWriter");
            }

            // Layout: type byte, total game seconds as a float, position as a Vector3, and yaw and
            // pitch packed into one Vector2. jugador must be assigned.
            packetWriter.Write((byte)PacketTypes.PlayerPos);
            packetWriter.Write((float)gameTime.TotalGameTime.TotalSeconds);
            packetWriter.Write(this.jugador.GetCharacterPosition.ToXna());
            packetWriter.Write(new Vector2(jugador.GetCharacterAlgleYaw, jugador.GetCharacterAlglePitch));
        }

        /// <summary>
        /// Metodo para recibir los datos del jugador atacante
        /// esto se le pasa un dato el jugador atacado
        /// </summary>
        /// <param name="packetWriter"></param>
        public void SerializeDamagePlayer(PacketWriter packetWriter, Vector3 shotPosition, byte atacante)
        {
            if (packetWriter == null)
            {
                throw new ArgumentNullException("packetWriter");
            }

            packetWriter.Write((byte)PacketTypes.PlayerDamage);
            
            // Negative health is clamped to 0 before it is narrowed to a byte.
            if (this.jugador.energiaVidaJugador < 0)
            {
                this.jugador.energiaVidaJugador = 0;
            }

            #region comunicaciones compresion
            packetWriter.Write((byte)this.jugador.energiaVidaJugador);
            // Sends jugador.idLive, the id of the player taking damage, followed by the shot
            // position and the attacker's id.
            packetWriter.Write(this.jugador.idLive);
            packetWriter.Write(shotPosition);
            packetWriter.Write(atacante);
            #endregion

        }

        public void Deserialize(PacketReader packetReader)
        {
            #region Nuevo Jugador sin destruir("Recordatorio")
            if (packetReader == null)
            {
                throw new ArgumentNullException("packetReader");
            }

            // Unknown codes fall through to the default and leave _typeWeapon unchanged.
            int weapon = packetReader.ReadInt32();

            switch (weapon)
            {
                case (int)TypeWeapon.Pistola:
                    this._typeWeapon = TypeWeapon.Pistola;
                    break;
                case (int)TypeWeapon.RifleB:
                    this._typeWeapon = TypeWeapon.RifleB;
                    break;
                case (int)TypeWeapon.RifleC:
                    this._typeWeapon = TypeWeapon.RifleC;
                    break;
                case (int)TypeWeapon.Gun:
                    this._typeWeapon = TypeWeapon.Gun;
                    break;
                case (int)TypeWeapon.Sniper:
                    this._typeWeapon = TypeWeapon.Sniper;
                    break;
                default:
                    break;
            }

            #region arma primaria
            this.armaPrimaria = packetReader.ReadBoolean();
            #endregion

            // The id from the packet overwrites the one given to the constructor.
            this.idLive = packetReader.ReadByte();

            //construye el avatar en el otro jugador
            byte tieneAvatar = packetReader.ReadByte();
            if (tieneAvatar == 1)
            {
                int lenght = packetReader.ReadInt32();

                // Rejects a negative length, or one longer than the bytes left, before ReadBytes
                // reads it.
                if (lenght < 0 || lenght > packetReader.Length - packetReader.Position)
                {
                    throw new System.IO.EndOfStreamException("Invalid avatar description length: " + lenght);
                }

                AvatarDescription avatarRecibido = new AvatarDescription(packetReader.ReadBytes(lenght));

                this.avatarDescription = avatarRecibido;
                avatarExiste = true;
            }
            else
            {
                // Flag 0 clears the description and marks the avatar as missing.
                this.avatarDescription = null;
                this.avatarExiste = false;
            }

            this.teamPlayer = packetReader.ReadBoolean();

            // Cast without a range check, so any byte value becomes a GameState.
            this.playerStateLive = (GameState)packetReader.ReadByte();

            #region rango y prestigio
            this.rango = packetReader.ReadInt32();
            this.prestigio = packetReader.ReadInt32();
            this.puntosTotales = packetReader.ReadInt32();
            #endregion

            // Read back as bytes, so counts arrive in the range 0–255.
            this.muertesPartida = packetReader.ReadByte();
            
            this.abatidosPartida = packetReader.ReadByte();

            this.puntosPartida = packetReader.ReadInt32();



            // The count byte written by Serialize; zero means no pairs follow.
            int numero = packetReader.ReadByte();

            if (numero > 0) 
            {
                for (int i = 0; i < numero; i++) 
                {
                    string nombre = packetReader.ReadString();
                    int puntos = packetReader.ReadInt32();

                    // Only name and score travel on the wire; the other fields are zero. Each
                    // entry goes into list 0 of the shared score table.
                    TopScoreEntry puntosJugador = new TopScoreEntry(nombre, puntos, 0,0,0, 0);
                   //LO GUARDA SIN PREGUNTAR
                    DataGame.mScores.addEntry(0, puntosJugador, null);
                }
            }

            #endregion
        }

      

        #endregion
    }
}
