/*
 * Describes one animation request as either a built-in avatar preset or a named custom clip,
 * together with looping and rotation flags. The value is immutable: each field is set only by a
 * constructor and exposed through a read-only property. The custom constructors also store a fixed
 * placeholder preset. For full-category custom clips, they ask the shared full-animation set
 * whether rotation should be randomized.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement {
    public struct GenericAnimation {
        #region PRIVATES
        /// <summary>
        /// Both custom constructors store this cast value in PresetAnimation. That field therefore
        /// holds the same value for every custom animation and a real preset otherwise.
        /// </summary>
        private const AvatarAnimationPreset CustomAnimationPreset = (AvatarAnimationPreset)28;

        private AnimationCategory _Category;
        private bool _bIsPreset;
        private AvatarAnimationPreset _PresetAnimation;
        private string _szCustomAnimation;
        private bool _bLooping;
        private bool _bRandomizeRotation;

        #endregion

        #region GETTERS/SETTERS        
        public bool bRandomizeRotation {
            get {
                return this._bRandomizeRotation;
            }
        }

        public bool bIsPreset {
            get {
                return this._bIsPreset;
            }
        }

        public AvatarAnimationPreset PresetAnimation {
            get {
                return this._PresetAnimation;
            }
        }

        public string szCustomAnimation {
            get {
                return this._szCustomAnimation;
            }
        }

        public bool bLooping {
            get {
                return this._bLooping;
            }
        }

        public AnimationCategory Category {
            get {
                return this._Category;
            }
        }
        #endregion

        /// <summary>
        /// Preset animations always use the Full category, an empty custom name and no rotation
        /// randomization.
        /// </summary>
        public GenericAnimation(AvatarAnimationPreset preset, bool bLooping) {
            this._Category = AnimationCategory.Full;
            this._bIsPreset = true;
            this._PresetAnimation = preset;
            this._bLooping = bLooping;
            _szCustomAnimation = "";
            this._bRandomizeRotation = false;
        }

        /// <summary>
        /// Defaults to the Full category, so this path always performs the randomize-rotation
        /// lookup by name.
        /// </summary>
        public GenericAnimation(string szCustom, bool bLooping) : this(szCustom, bLooping, AnimationCategory.Full) { 
        }

        public GenericAnimation(string szCustom, bool bLooping, AnimationCategory Category) {
            this._Category = Category;
            this._bIsPreset = false;
            this._szCustomAnimation = szCustom;
            this._bLooping = bLooping;

            //set the preset too, since it is used to determine if we are doing custom or not
            this._PresetAnimation = CustomAnimationPreset;

            //determine rotation randomization here
            if (Category == AnimationCategory.Full) {
                // The flag is copied into this struct once, at construction. Later changes in the
                // shared set do not alter an existing value.
                this._bRandomizeRotation = GLOBALS.SharedFullAnimations.GetRandomizeRotation(szCustom);
            } else {
                this._bRandomizeRotation = false;
            }
        }//end Custom animation constructor

        /// <summary>
        /// Copies all six backing fields one by one, which gives the same result as plain struct
        /// assignment.
        /// </summary>
        public GenericAnimation(GenericAnimation g) {
            this._Category = g._Category;
            this._bIsPreset = g._bIsPreset;
            this._szCustomAnimation = g._szCustomAnimation;
            this._bLooping = g._bLooping;
            this._PresetAnimation = g._PresetAnimation;
            this._bRandomizeRotation = g._bRandomizeRotation;
        }//end copy constructor
    }//end struct GenericAnimation    
}//end namespace
