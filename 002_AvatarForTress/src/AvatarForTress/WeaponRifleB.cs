/*
 * Defines a second rifle Weapon by filling in the base class's stat fields. The constructor that
 * takes content also sets the magazine counters, the muzzle-flash offset and the placement matrix,
 * then loads Models/RifleB into the scene. Its placement offset differs from RifleC's only
 * slightly in Y and Z, and its muzzle offset is (0, 5, 34.8) against RifleC's (0, 0.5, 41.8).
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DigitalRune;
using DigitalRune.Collections;
using DigitalRune.DataStructures;
using DigitalRune.Diagnostics;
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
using SynapseGaming.LightingSystem.Editor;
using SynapseGaming; // Include all XNA that is not included above.
using SynapseGaming.LightingSystem.Animation;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Input;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Shadows;
using XnaButton = Microsoft.Xna.Framework.Input.Buttons;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// Arma 2 del jugador. Es tipo escopeta y rapida pero menos precisa
    /// </summary>
    public class WeaponRifleB : Weapon
    {
        #region - - - - - - Constantes - - - - - -

        /// <summary>
        /// Ruta del modelo dentro de la carpeta contenidos
        /// </summary>
        const string fileModel = @"Models/RifleB";

        #endregion

        /// <summary>
        /// Constructo de la clase
        /// </summary>
        /// <param name="content"></param>
        /// <param name="sceneInteface"></param>
        public WeaponRifleB(ContentManager content, SceneInterface sceneInteface)
        {
			// valores iniciales arma2
            precision = 40;
            _daño = 6;
            _alcance = 300f;
            tasaDisparo = 48;
            maximaMunicion = 25;
            maximosCargadores = 60;
            // Starts with every magazine available, 60 of them.
            cargadoresRestantes = maximosCargadores;
            // The magazine in use starts full, matching maximaMunicion at 25.
            municionCargadorUso = maximaMunicion;
            posicionFogonazo = new Vector3(0, 5f, 34.8f);
            // XNA multiplies row vectors from left to right. So the model is first scaled by 0.01,
            // then turned -90 degrees about Z, then -90 degrees about Y, and finally moved by
            // (-0.125, 0.0523, 0.0653).
            _matrixArma = Matrix.CreateScale(0.01f) *
                Matrix.CreateRotationZ(MathHelper.ToRadians(-90)) *
                Matrix.CreateRotationY(MathHelper.ToRadians(-90)) *
                Matrix.CreateTranslation(new Vector3(-0.125f, 0.0523f, 0.0653f));
            // Loading comes last, after the stats and the placement matrix have been set.
            LoadModel(fileModel, true, content, sceneInteface); // cargamos el modelo

        }

        /// <summary>
        /// Segundo constructor por defecto de la clase
        /// </summary>
        public WeaponRifleB()
        {
			// valores iniciales arma2
            precision = 40;
            // This constructor sets the same stats but loads no model, and leaves the magazine
            // counters, the muzzle offset and the matrix at whatever Weapon gives them.
            _daño = 6;
            _alcance = 300f;
            tasaDisparo = 48;
            maximaMunicion = 25;
            maximosCargadores = 60;
        }

    }
}
