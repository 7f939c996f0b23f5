/*
 * A scene component that moves its parent entity along a repeating path around the entity's
 * starting world transform. On the first update it caches the parent entity and its world matrix.
 * After that, each frame it works out an offset from a growing angle and sets World to the cached
 * base followed by that translation. Offsets never pile up, because the cached base does not
 * change.
 */
using SynapseGaming.LightingSystem.Components;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.MathHelpers;
using SynapseGaming.LightingSystem.Rendering;
using System;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Effects.Techniques;
using Microsoft.Xna.Framework.Content;

namespace AvatarFortress
{
    internal class ComponenteMueveLava : BaseComponentAutoSerialization<ISceneEntity>
    {

         ISceneEntity _entity;


           Matrix _WorldObject;
           Matrix _newWorldObject;

         Vector3 _position;

        float  grados;



        public ComponenteMueveLava()
            : base()
        {
            _position = new Vector3(); ;
           _newWorldObject = new Matrix();
           _WorldObject = Matrix.Identity;
        }

        public override void OnUpdate(GameTime gametime)
        {
            base.OnUpdate(gametime);

            if (_entity == null)
            {
                // An explicit cast, so a parent that is not an ISceneEntity throws
                // InvalidCastException.
                _entity = (ISceneEntity)this.ParentObject;
                
                //comprobamos que el componente no este inicializado
                if (_WorldObject == Matrix.Identity)
                {
                    // Captured once; any later change to the entity's World is overwritten by the
                    // next update.
                    _WorldObject = _entity.World;
                }
            }

            //calcula la funcion seno 
            _position.Z = (float)((0.25f)* Math.Cos(grados));
            // Sine and cosine cannot both be zero, so this vector is never zero and can always be
            // normalized.
            _position.X = (float)((0.15f)*Math.Sin(grados));
            _position.Y = (float)((0.08f) * Math.Sin(-grados));

            if (float.IsInfinity(_position.X) || float.IsInfinity(_position.Y) || float.IsInfinity(_position.Z))
            {
                grados = 0;
                //calcula la funcion seno 
                _position.Z = (float)((0.25f) * Math.Cos(grados));
                _position.X = (float)((0.15f) * Math.Sin(grados));
                _position.Y = (float)((0.08f) * Math.Sin(-grados));
            }
            // Normalizing makes the offset always one unit long, so the factors only shape its
            // direction. Example: at angle 0 the vector (0,0,0.25) becomes (0,0,1); at pi/2
            // (0.15,-0.08,0) has length 0.17 and becomes about (0.882,-0.471,0).
            _position.Normalize();

            // At 0.15 rad/s one full cycle takes 2*pi/0.15, about 41.9 seconds.
            grados +=( 0.15f) * (float)gametime.ElapsedGameTime.TotalSeconds;

            

            _newWorldObject = Matrix.CreateTranslation(_position);
            // With XNA row-vector matrices the base applies first, so the offset moves along world
            // axes and is not rotated with the entity.
            _entity.World = _WorldObject* _newWorldObject;

        }

    }
}
