/*
 * Mission item contract: ids, counts, target and map sid lists, its data, and window closing.
 */
using System.Collections.Generic;

public interface IMissionItem
{
    int GetSid();
    int GetHave();
    int GetQuestId();
    int GetMissionId();

    List<int> GetTargetSid();
    List<int> GetOnMapSid();
    DaylicsData.missiondata GetJsonData();
    void CloseSimpleWindow(Window wnd, bool CascadeClose);
}
