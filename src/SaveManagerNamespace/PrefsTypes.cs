/*
 * Keys for saved preference entries; members take implicit values from zero in declaration order,
 * so CurrentSceneChanges is 0 and FriendsData is 46.
 */
namespace SaveManagerNamespace
{
    public enum PrefsTypes
    {
        CurrentSceneChanges,
        TimeWhenBonusLevelTake,
        GetAchivementsCount,
        TimeCheckpoint,
        DayNumber,
        NeedShineCount,
        CurrentLanguage,
        DailyQuestStage,
        DailyQuests,
        MadeGuestActions,
        BigSaleRubbyStarted,
        WorkersHireData,
        TimeForCalendarShine,
        OpenCount,
        OnceAtDay,
        LastUpdateTime,
        NewUpdateQ,
        NeedConnectGameServices,
        LastSceneName,
        NeedConnectFb,
        User,
        TreasureFirstTime,
        Vip,
        ClickRateButton,
        NeedSyncSave,
        Port,
        Friends,
        OpenNumber,
        ViralGiftMidnight,
        Createtime,
        SceneName,
        PlaySoundEfx,
        PlaySoundMusic,
        TempedWorkers,
        BundleVersionData,
        SidToBundleNameDependency,
        StatisticsLog,
        CurStatLog,
        TimeTraveler,
        ServerTimeDifference,
        PushData,
        CameraPosition,
        CommunityFriendsCount,
        SessionStart,
        SessionEnd,
        NeedOpenConfirmWindow,
        /// <summary>
        /// Adding a member here leaves earlier values unchanged, while inserting one above shifts
        /// the number of every later member.
        /// </summary>
        FriendsData
    }
}
