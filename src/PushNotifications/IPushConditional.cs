/*
 * Contract that takes a list of units and returns a list of units.
 */
using System.Collections.Generic;

namespace PushNotifications
{
    public interface IPushConditional
    {
        List<Unit> UpdateListWithConditions(List<Unit> unitList);
    }
}
