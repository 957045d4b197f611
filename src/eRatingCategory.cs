/*
 * Rating categories, score ranks and gender filters, each numbered from zero.
 */
namespace GameStateManagement
{
    public enum eRatingCategory
    {
        Hottest = 0,
        WhiteTrash,
        CoolestDuds,
        TackiestClothes,
        MostWholesome,
        MostEvil,
        MAX,
        /// <summary>
        /// Unset comes after MAX, giving it value seven, outside the range zero to MAX minus one.
        /// </summary>
        Unset,
    };

    public enum eScoreRank
    {
        Worst,
        Bad,
        Fair,
        Good,
        Great,
        MAX,
    }

    public enum eGender
    {
        Female,
        Male,
        All,
        Unset
    }
    
}
