/*
 * Holds the avatar's animation state: a set of animations indexed by AnimationType, the type
 * currently playing, and lists for bone transforms. PlayAnimacionInicial starts the parado
 * animation through PlayAnimation, which rewinds the chosen animation and records it as current.
 * FindInfluencedBones collects a bone together with every bone below it in the skeleton, so a
 * group such as the right arm can be animated on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;
using System.IO.Compression;

namespace AvatarFortress
{
    public class AnimationAva
    {
        #region Attributes

        //-------------------------------ANIMACION
        /// <summary>
        /// Animacion que realiza el avatar
        /// </summary>
        AvatarAnimation animacionAvatar;

        /// <summary>
        /// One entry per AnimationType value, found by casting the enum to int.
        /// </summary>
        IAvatarAnimation[] animations;

        IAvatarAnimation animationsActual ;

               //Avatar animation number, in case of the codified
        AnimationType currentType;

        AnimationType currentTypeOld;


       
        
    #region variables animation
        //-------------------------Final transforms of the avatar
        /// <summary>
        /// List of the transform matrix bones of the avatar
        /// </summary>
         List<Matrix> finalBoneTransforms = new List<Matrix>(AvatarRenderer.BoneCount);

        //********************Matrix of every bone in world space
        List<Matrix> bonesWorldSpace;


        /// <summary>
        /// Time that the animation last
        /// </summary>
         TimeSpan animacionVelocidad = new TimeSpan(0, 0, 0, 0, 64);
#region "Right arm bones
        //---------------------Right arm bones
        List<int> upperBodyBones;

        #endregion
        #endregion
        #endregion

        public AnimationAva()
        {
        }
        /// <summary>
        /// Update the Animation
        /// </summary>
        #region UPDATE

        public void Update()
        {
            
        }
        #endregion








        #region RightArmBones
        /// <summary>
        /// Method that looks for the bones that influences a determine bone selected
        /// </summary>
        /// <param name="avatarBone">Bone selected</param>
        /// <param name="parentBones">All the parents bones</param>
        /// <returns>A list of all the bones that influences the 
        /// selected bone to animate</returns>
        List<int> FindInfluencedBones(AvatarBone avatarBone, ReadOnlyCollection<int> parentBones)
        {

            // The list starts with the selected bone and grows with each descendant found. If no
            // later bone has a parent in the list, only the selected bone is returned.
            List<int> possibleBones = new List<int>();

            possibleBones.Add((int)avatarBone);

            // Assumes every parent index comes before its children. Example: with parents
            // [-1,0,1,1,3] and bone 1, bone 2 (parent 1), bone 3 (parent 1) and bone 4 (parent 3)
            // are added in turn, giving [1,2,3,4]. Contains is a linear search, so the cost grows
            // with the square of the list size.
            for (int i = possibleBones[0] + 1; i < parentBones.Count; i++)
            {
                if (possibleBones.Contains(parentBones[i]))
                    possibleBones.Add(i);
            }

            return possibleBones;
        }
        #endregion


        /// <summary>
        /// Inicial Animation
        /// </summary>



        private void PlayAnimacionInicial()
        {
            PlayAnimation(AnimationType.parado);
        }

        /// <summary>
        /// Plays an action
        /// </summary>
        /// <param name="animation"></param>
        private void PlayAnimation(AnimationType animation)
        {
            // animations must hold an entry for this enum value, or the index or the dereference
            // fails.
            animations[(int)animation].CurrentPosition = TimeSpan.Zero;
            currentType = animation;
        }
       
    }

   
}
