using System.Collections.Generic;

namespace Advertising
{
    /// <summary>
    /// The advertised events, one per type: a later AddEvent of the same type replaces the earlier
    /// one (a big sale started by a level-up replaces the one read at the start of the game).
    /// </summary>
    public class AdvertisingEvents
    {
        private static readonly AdvertisingEvents instance = new AdvertisingEvents();

        private readonly Dictionary<AdvertisingType, EventModel> events = new Dictionary<AdvertisingType, EventModel>();

        public static AdvertisingEvents Instance
        {
            get { return instance; }
        }

        public void AddEvent(EventModel model, AdvertisingType type)
        {
            events[type] = model;
        }
    }
}
