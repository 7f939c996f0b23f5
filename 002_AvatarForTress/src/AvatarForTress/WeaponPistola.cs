#region File Description
//-----------------------------------------------------------------------------
// Maqueta pistola
//
//
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DigitalRune.Geometry;

using SynapseGaming.LightingSystem.Core;
#endregion

namespace AvatarForTress
{
    /// <summary>
    /// Fills in the Weapon base fields with this pistol's stats, then loads its model.
    /// </summary>
    class WeaponPistola : Weapon
    {
        //Modelo
        const string fileModel = "Models/pistola";

        //Constructor
        public WeaponPistola(ContentManager content, SceneInterface sceneInterface)
        {
            //Inicializar variables arma
            this._daño = 11;
            this._alcance = 1000;

			tasaDisparo = 35;

			//Munición e inicialización
			maximaMunicion = 25;
			maximosCargadores = 60;
			// The pistol starts with every magazine and a full one loaded.
			cargadoresRestantes = maximosCargadores;
			municionCargadorUso = maximaMunicion;

			posicionFogonazo = new Vector3(0.0f, 1.8f, 12.8f);

            //Matriz Maqueta, giro, escalado, translado
            _matrixArma = Matrix.CreateScale(0.01f) * Matrix.CreateRotationZ(MathHelper.ToRadians(-90.0f)) * Matrix.CreateRotationY(MathHelper.ToRadians(-90.0f)) * Matrix.CreateTranslation(new Vector3(-0.03f, 0.0526f, 0.038f));

            // Runs after every field and _matrixArma are set, so anything LoadModel reads from
            // them sees the pistol's values.
            LoadModel(fileModel,false, content, sceneInterface);
        }

        //Constructor de nivel clase base, sin implementar 
        public WeaponPistola()
        {
            //Inicializar variables arma
            this._daño = 11;
            this._alcance = 1000;

			tasaDisparo = 35;

			//Munición e inicialización
			maximaMunicion = 25;
			// Unlike the other constructor, this one leaves the remaining magazines, the loaded
			// rounds, the muzzle-flash position and _matrixArma as Weapon sets them, and loads no
			// model.
			maximosCargadores = 60;
        }
    }
}
