/*
 * Drives a Unit's crafting through TimerCallback. StartTimer stamps the formula and finish time on
 * the unit and saves it. StartWork registers the remaining time, and the callback calls the unit's
 * IProduct.FinishProduct and sets crafted to the current time. A craftformula of 0 means nothing
 * is crafting, so no timer is added.
 */
using EventDrivenCore;

public class UnitTimer : ITimer {

    Unit SenderUnit;

    public UnitTimer(Unit Sender)
    {
        SenderUnit = Sender;
    }

    public void StartTimer(int _fid = -1) {
        int nowTime = UnixTime.instance.GetNowTime();
        SenderUnit.unitData.craftformula = _fid;
        // Finish equals now plus the unit's craft time, stored on both the unit and its saved
        // data.
        SenderUnit.crafted = SenderUnit.unitData.crafted = nowTime + SenderUnit.GetTimeToCraft();
        WorldManager.instance.UpdateUnit(SenderUnit.replace.unitIsland.name, SenderUnit);
        StartWork();
    }

    public void FinishWork()
    {
        // The pending timer is removed before the callback runs, so FinishProduct is called once,
        // with wasAccelerated true.
        TimerCallback.Instance.DeleteEvent(TimercallbackUnit);
        TimercallbackUnit(true);
    }

    private void StartWork() {
        int nowTime = UnixTime.instance.GetNowTime();
        int cyclesleft = SenderUnit.unitData.crafted - nowTime;
        if (CheckForStartTick()) return;
        ((IProduct)SenderUnit).StartProduct();
        // If the finish has already passed, AddTimer calls back at once.
        TimerCallback.Instance.AddTimer(cyclesleft, TimercallbackUnit);
    }

    void TimercallbackUnit(bool wasAccelerated)
    {
        ((IProduct)SenderUnit).FinishProduct(wasAccelerated);
        int nowTime = UnixTime.instance.GetNowTime();
        SenderUnit.crafted = nowTime;
    }


    public bool CheckForStartTick(){
        return SenderUnit.unitData.craftformula == 0;
    }

    public void OnLoad()
    {
        StartWork();
    }

    public void GetTimerStatus(out int startTime, out int finishtime)
    {
        // The start is derived by assuming the full craft time.
        startTime = SenderUnit.unitData.crafted - SenderUnit.GetTimeToCraft();
        finishtime = SenderUnit.unitData.crafted;
    }

    public void OnDestroy()
    {
        
    }
}
