/*
 * Holds a rating for one viewing category along with a count. The parameterless constructor leaves
 * it unset, with a rating of -1 and a count of 0. IsValid reports false only while the category is
 * still Unset.
 */
namespace GameStateManagement {    
    class AvatarStats {
        public AvatarStats() {
            this.CurrentViewingCategory = eRatingCategory.Unset;
            this.fRating = -1f;
            this.uiCount = 0;            
        }

        public AvatarStats(eRatingCategory p_CurrentViewingCategory, float p_fRating) {
            this.CurrentViewingCategory = p_CurrentViewingCategory;
            this.fRating = p_fRating;
            this.uiCount = 0;            
        }

        public AvatarStats(eRatingCategory p_CurrentViewingCategory, float p_fRating, uint p_uiCount) {
            this.CurrentViewingCategory = p_CurrentViewingCategory;
            this.fRating = p_fRating;
            this.uiCount = p_uiCount;            
        }

        public eRatingCategory CurrentViewingCategory;
        public float fRating;
        public uint uiCount;

        /// <summary>
        /// Validity depends only on the category, so a rating of -1 or a count of 0 still passes
        /// once any category other than Unset is assigned.
        /// </summary>
        public bool IsValid() {
            if (this.CurrentViewingCategory == eRatingCategory.Unset) {
                return false;
            } else {
                return true;
            }
        }//end function IsValid
    }//end class AvatarStats
}//end namespace
