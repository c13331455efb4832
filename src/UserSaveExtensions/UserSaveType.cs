/*
 * Save categories whose trailing comments record their numeric values; from FriendsWorkersHire
 * onward the values are set explicitly.
 */
namespace UserSaveExtensions {
    /// <summary>
    /// User save types
    /// </summary>    
    public enum UserSaveType{
        Stock,                //0
        Shop,                //1
        ShipHold,            //2
        HoldLevel,            //3
        OpenZones,            //4
        Levels,                //5    
        Quests,                //6
        Achivements,        //7
        Actions,            //8
        Sales,                //9
        Bigsale,            //10        
        Bulks,                //11
        Energy,                //12
        IsTutorial,            //13
        CalendarGifts,        //14
        CollectedReward,    //15
        OpenedChapter,        //16
        ShowRateWind,        //17
        ShowFbWind,            //18
        NewUpdateQuests,    //19
        /// <summary>
        /// The explicit 20 equals the value the member would get implicitly after NewUpdateQuests
        /// at 19, so the numbering has no gap.
        /// </summary>
        FriendsWorkersHire = 20,
        UID = 21,
        wl = 22,
        Floors = 23,
        BuyedCharacters = 24,
    }
}
