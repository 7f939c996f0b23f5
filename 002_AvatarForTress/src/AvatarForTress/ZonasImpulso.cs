/*
 * Sets up four small static trigger spheres in a physics simulation and tells the caller which
 * impulse a body touching one of them should get. The constructor builds them at the four given
 * positions from one shared sphere shape. recibeImpulso asks the simulation's collision domain for
 * contacts between a given object and each sphere in turn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Physics.Specialized.RagdollFactories;
using DigitalRune.Mathematics.Algebra;
using DigitalRune.Physics.Specialized;
using DigitalRune.Physics;
using DigitalRune.Physics.Materials;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Physics.Constraints;
using DigitalRune.Geometry.Collisions.Algorithms;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Physics.Specialized.ConstraintControl;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Physics.Specialized.Tunneling;
using DigitalRune.Collections;
using DigitalRune.Game.Input;
using DigitalRune.Game;
using DigitalRune.Animation;
using DigitalRune.Animation.Traits;
using DigitalRune.Physics.Specialized.RagdollPartTemplates;


namespace AvatarForTress
{
    public class ZonasImpulso
    {

        /// <summary>
        /// Kept so recibeImpulso can query the same collision domain the spheres were added to.
        /// </summary>
        Simulation _simulation;

        /// <summary>
        /// Static, so shared by all instances: each construction replaces them, and recibeImpulso
        /// checks the most recently built set.
        /// </summary>
        public static RigidBody sphereMeshCollision;
        public static RigidBody sphereMeshCollision1;
        public static RigidBody sphereMeshCollision2;
        public static RigidBody sphereMeshCollision3;

        /// <summary>
        ///Inialiaza las zonas de impulso 
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="pos1">hay que poner las posiciones relacionadas con cada submin</param>
        /// <param name="pos2"></param>
        /// <param name="pos3"></param>
        /// <param name="pos4"></param>
        public ZonasImpulso(Simulation simulation, Vector3F pos1, Vector3F pos2, Vector3F pos3, Vector3F pos4)
        {
            _simulation = simulation;

           

            // Radius 0.25; a single shape object is shared by all four bodies.
            SphereShape Shape = new SphereShape(0.25f);

             // The static motion type keeps the sphere fixed in place; UserData tags each body
             // with a name string.
             sphereMeshCollision = new RigidBody(Shape)
            {
                MotionType = MotionType.Static,
                Pose = new Pose(pos1),
                UserData = "ColisionSalto1"
            };


             sphereMeshCollision1 = new RigidBody(Shape)
             {
                 MotionType = MotionType.Static,
                 Pose = new Pose(pos2),
                 UserData = "ColisionSalto2"
             };

             sphereMeshCollision2 = new RigidBody(Shape)
             {
                 MotionType = MotionType.Static,
                 Pose = new Pose(pos3),
                 UserData = "ColisionSalto3"
             };

             sphereMeshCollision3 = new RigidBody(Shape)
             {
                 MotionType = MotionType.Static,
                 Pose = new Pose(pos4),
                 UserData = "ColisionSalto4"
             };

            

            // Trigger objects report contacts but get no collision response, so players pass
            // through the zones.
            sphereMeshCollision.CollisionObject.Type = CollisionObjectType.Trigger;
            sphereMeshCollision1.CollisionObject.Type = CollisionObjectType.Trigger;
            sphereMeshCollision2.CollisionObject.Type = CollisionObjectType.Trigger;
            sphereMeshCollision3.CollisionObject.Type = CollisionObjectType.Trigger;

            // The bodies must be in the simulation for its collision domain to report contacts
            // with them.
            simulation.RigidBodies.Add(sphereMeshCollision);
            simulation.RigidBodies.Add(sphereMeshCollision1);
            simulation.RigidBodies.Add(sphereMeshCollision2);
            simulation.RigidBodies.Add(sphereMeshCollision3);
        
        }

        /// <summary>
        ///Comprueba los rigidbodies que son colisionados por los player
        ///devuelve la cantidad de impulso que queremos que se enganche
        /// </summary>
        /// <param name="collisionPlayer">Cuerpo colisionador</param>
        /// <returns>altura que se le queire dar al player</returns>
        public float recibeImpulso(CollisionObject collisionPlayer)
        {
            // GetContacts returns null when the two objects aren't touching. The spheres are
            // checked in order, and the first one touched decides the result.
            ContactSet contactSet = _simulation.CollisionDomain.GetContacts(collisionPlayer, ZonasImpulso.sphereMeshCollision.CollisionObject);

            if (contactSet != null)
            {                
                // Each of the first three zones gives 13.
                return 13;
            }

            contactSet = _simulation.CollisionDomain.GetContacts(collisionPlayer, ZonasImpulso.sphereMeshCollision1.CollisionObject);

            if (contactSet != null)
            {
                return 13;
            }

            contactSet = _simulation.CollisionDomain.GetContacts(collisionPlayer, ZonasImpulso.sphereMeshCollision2.CollisionObject);

            if (contactSet != null)
            {
                return 13;
            }

            contactSet = _simulation.CollisionDomain.GetContacts(collisionPlayer, ZonasImpulso.sphereMeshCollision3.CollisionObject);

            if (contactSet != null)
            {
                // The fourth zone gives 19.
                return 19;
            }


            // 0 means no zone is being touched.
            return 0;
        }

    }
}
