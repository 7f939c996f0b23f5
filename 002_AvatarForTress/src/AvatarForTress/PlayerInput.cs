/*
 * Holds one gamepad snapshot as plain fields and moves it between three forms: a live
 * GamePadState, read through the GamePadState constructor or Update; a network packet, written by
 * Serialize; and that packet read back by the PacketReader constructor. Serialize and the reader
 * constructor must agree on field order and on the button bit masks, because the packet carries no
 * field tags. Thumbsticks travel as half-precision pairs, so a remote copy differs slightly from
 * the local one, while triggers keep full float precision. NewInput supplies an all-zero starting
 * value.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics.PackedVector;
#endregion
namespace AvatarForTress
{
    /// <summary>
    /// El estado del controller
    /// </summary>

    public struct PlayerInput
    {
        #region Members

        // Valores recogidos del controller
        /// <summary>
        /// Botón izquierdo  de la cruceta
        /// </summary>
        public Vector2 ThumbSticksLeft;
        /// <summary>
        /// Scratch buffer for packing the left stick into a 32-bit value; it is used only by
        /// Serialize and the packet constructor.
        /// </summary>
        HalfVector2 packetThumbSticksLeft;
        /// <summary>
        /// Botón derecho  de la cruceta
        /// </summary>
        public Vector2 ThumbSticksRight;
        HalfVector2 packetThumbSticksRight;
        
        /// <summary>
        /// Gatillo izquierdo
        /// </summary>
        public Single TriggersLeft;
        /// <summary>
        /// Gatillo derecho
        /// </summary>
        public Single TriggersRight;
        
        /// <summary>
        /// Boton A
        /// </summary>
        public bool BotonsA;
        /// <summary>
        /// Boton B
        /// </summary>
        public bool BotonsB;
        /// <summary>
        /// Boton X
        /// </summary>
        public bool BotonsX;
        /// <summary>
        /// Boton Y
        /// </summary>
        public bool BotonsY;
        
        /// <summary>
        /// Boton para cambiar de arma izauierda
        /// </summary>
        public bool LeftShoulder;
        /// <summary>
        /// Boton para cambiar de arma derecha
        /// </summary>
        public bool RightShoulder;
        /// <summary>
        /// Boton que varia segun la situacion ej: agarrar el arma en el suelo
        /// </summary>
        public bool LeftStick;
        /// <summary>
        /// Boton del stick derecho
        /// </summary>
        public bool RightStick;
        #endregion

        #region Methods
        /// <summary>
        /// Constructor para los jugadores no locales. A este solo se le pasara por red el nuevo estado
        /// </summary>
        public PlayerInput(Vector2 leftStick, Vector2 rightStick,
            float leftTriggers, float rightTriggers,bool A, bool B, bool X, bool Y,
            bool shoulderLeft, bool shoulderRight, bool stickLeft, bool stickRight)
        {
            ThumbSticksLeft = leftStick;
            ThumbSticksRight = rightStick;
            TriggersLeft = leftTriggers;
            TriggersRight = rightTriggers;
            BotonsA = A;
            BotonsB = B;
            BotonsX = X;
            BotonsY = Y;
            LeftShoulder = shoulderLeft;
            RightShoulder = shoulderRight;
            LeftStick = stickLeft;
            RightStick = stickRight;
            // A struct constructor must assign every field before it returns, so the packing
            // buffers get empty values even though this constructor never uses them.
            packetThumbSticksLeft = new HalfVector2();
            packetThumbSticksRight = new HalfVector2();
        }
       
        /// <summary>
        /// Constructor para inicializar los valores recibidos por red
        /// </summary>
        /// <param name="packetReader"></param>
        public PlayerInput(PacketReader packetReader)
        {
            if (packetReader == null)
                throw (new ArgumentNullException("packetReader es nulo"));
            // inicialzo a null
            packetThumbSticksLeft = new HalfVector2();
            packetThumbSticksRight = new HalfVector2();


            // Reading starts at the left stick value, so the packet-type byte that Serialize
            // writes first must already have been read before this constructor runs. After that
            // the reads must follow Serialize's order exactly: two packed sticks, two triggers,
            // then one button byte.
            packetThumbSticksLeft.PackedValue = packetReader.ReadUInt32();
            packetThumbSticksRight.PackedValue = packetReader.ReadUInt32();
            // Unpacking half-precision values loses a little accuracy: a stick axis of 0.1 arrives
            // as about 0.09998, while 0.5 or 1 arrive exactly.
            ThumbSticksLeft = packetThumbSticksLeft.ToVector2();
            ThumbSticksRight = packetThumbSticksRight.ToVector2();
            TriggersLeft = packetReader.ReadSingle();
            TriggersRight = packetReader.ReadSingle();
            // Each bit of this byte is one button, using the same masks Serialize sets; for
            // example 0x21 means A and RightShoulder are held and every other button is released.
            Byte botones = packetReader.ReadByte();
            if ((botones & (0x01)) == 0x01)
                BotonsA = true;
            else
                BotonsA = false;

            if ((botones & (0x02)) == 0x02)
                BotonsX = true;
            else
                BotonsX = false;

            if ((botones & (0x04)) == 0x04)
                BotonsY = true;
            else
                BotonsY = false;

            if ((botones & (0x08)) == 0x08)
                BotonsB = true;
            else
                BotonsB = false;

            if ((botones & (0x10)) == 0x10)
                LeftShoulder = true;
            else
                LeftShoulder = false;
            if ((botones & (0x20)) == 0x20)
                RightShoulder = true;
            else
                RightShoulder = false;

            if ((botones & (0x40)) == 0x40)
                LeftStick = true;
            else
                LeftStick = false;
            if ((botones & (0x80)) == 0x80)
                RightStick = true;
            else
                RightStick = false;

        }
        /// <summary>
        /// Rearma el controller
        /// </summary>
        public void reset()
        {
            // Clears the input values but leaves the packing buffers as they are, because
            // Serialize rebuilds both of them on every call.
            ThumbSticksLeft = Vector2.Zero;
            ThumbSticksRight = Vector2.Zero;
            TriggersLeft = 0;
            TriggersRight = 0;
            BotonsA = false;
            BotonsX = false;
            BotonsY = false;
            BotonsB = false;
            LeftShoulder = false;
            RightShoulder = false;
            LeftStick = false;
            RightStick = false;
        }
        /// <summary>
        /// Inicializa los valores recibidos del XBOX
        /// </summary>

        public PlayerInput(GamePadState gamePadState)
        {
            packetThumbSticksLeft = new HalfVector2();
            packetThumbSticksRight = new HalfVector2();
            // Copies the pad values directly, adding no dead zone or smoothing of its own.
            this.ThumbSticksLeft = gamePadState.ThumbSticks.Left;
            this.ThumbSticksRight = gamePadState.ThumbSticks.Right;
            this.TriggersLeft = gamePadState.Triggers.Left;
            this.TriggersRight = gamePadState.Triggers.Right;

            this.BotonsA = gamePadState.IsButtonDown(Buttons.A);
            this.BotonsX = gamePadState.IsButtonDown(Buttons.X);
            this.BotonsY = gamePadState.IsButtonDown(Buttons.Y);
            this.BotonsB = gamePadState.IsButtonDown(Buttons.B);

            this.LeftShoulder = gamePadState.IsButtonDown(Buttons.LeftShoulder);
            this.RightShoulder = gamePadState.IsButtonDown(Buttons.RightShoulder);

            this.LeftStick = gamePadState.IsButtonDown(Buttons.LeftStick);
            this.RightStick = gamePadState.IsButtonDown(Buttons.RightStick);
           }

        public static PlayerInput NewInput
        {
            // PlayerInput is a struct, so this returns a copy, and callers cannot change the
            // shared zero value through it.
            get { return PlayerInput.newInput; }
        }

        /// <summary>
        /// Actualiza los valores recogidos
        /// </summary>
        /// <param name="gamePadState"></param>
        public void Update(GamePadState gamePadState)
        {

            // Updating a struct changes only the variable it is called on, so calling this on a
            // copy, such as one taken from NewInput, leaves the original untouched.
            this.ThumbSticksLeft = gamePadState.ThumbSticks.Left;
            this.ThumbSticksRight = gamePadState.ThumbSticks.Right;
            this.TriggersLeft = gamePadState.Triggers.Left;
            this.TriggersRight = gamePadState.Triggers.Right;

            this.BotonsA = gamePadState.IsButtonDown(Buttons.A);
            this.BotonsX = gamePadState.IsButtonDown(Buttons.X);
            this.BotonsY = gamePadState.IsButtonDown(Buttons.Y);
            this.BotonsB = gamePadState.IsButtonDown(Buttons.B);

            this.LeftShoulder = gamePadState.IsButtonDown(Buttons.LeftShoulder);
            this.RightShoulder = gamePadState.IsButtonDown(Buttons.RightShoulder);

            this.LeftStick = gamePadState.IsButtonDown(Buttons.LeftStick);
            this.RightStick = gamePadState.IsButtonDown(Buttons.RightStick);
        }
        /// <summary>
        /// Rellena el buffer con el estado actual del controller
        /// </summary>
        /// <param name="packetWriter"></param>
        public void Serialize(PacketWriter packetWriter)
        {
            if (packetWriter == null)
                throw (new ArgumentNullException("packetWriter es nulo"));
            Byte botones = 0;

            // The packet-type byte goes first so the receiver can tell what follows before it
            // reads the rest.
            packetWriter.Write((Byte)PacketTypes.PlayerInput);

            // Each stick is packed into one 32-bit value made of two 16-bit floats, which halves
            // its size on the wire.
            packetThumbSticksLeft = new HalfVector2(ThumbSticksLeft);
            packetThumbSticksRight = new HalfVector2(ThumbSticksRight);

            packetWriter.Write(packetThumbSticksLeft.PackedValue);
            packetWriter.Write(packetThumbSticksRight.PackedValue);

            // Triggers are written as full 4-byte floats, which brings the packet to 18 bytes
            // including the type byte and the button byte.
            packetWriter.Write(TriggersLeft);
            packetWriter.Write(TriggersRight);

            // Buttons are folded into one byte at one bit each. The bit order must match the
            // reader constructor, or remote players would see the wrong buttons.
            if (BotonsA)
                botones |= 0x01;

            if (BotonsX)
                botones |= 0x02;
            if (BotonsY)
                botones |= 0x04;
            if (BotonsB)
                botones |= 0x08;
            if (LeftShoulder)
                botones |= 0x10;
            if (RightShoulder)
                botones |= 0x20;
            if (LeftStick)
                botones |= 0x40;
            if (RightStick)
                botones |= 0x80;

            packetWriter.Write(botones);
        }

        /// <summary>
        /// Volcado del estado del controller
        /// </summary>
        private static PlayerInput newInput = new PlayerInput(Vector2.Zero, Vector2.Zero, 0, 0,
            false,false,false,false,false,false,false,false);


        #endregion
    }
}
