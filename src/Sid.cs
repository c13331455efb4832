///Класс-содержит-id-всех-объектов
public class Sid
{
    /// <summary>
    /// Fixed item ids. Stock aliases several of them, so a value here must match the id used in the
    /// saved stock and storage data.
    /// </summary>
    public const int Coin = 2; // Монеты
    public const int Gem = 3; // Кристаллы
    public const int Energy = 7; // Энергия
    public const int Exp = 1; // Опыт
    public const int Water = 34; // Вода
    public const int WorkerEnergy = 150; // Энергия для рабочих;
    public const int Worker = 177; // Рабочие
    public const int GuestAction = 349; // Экшн для гостей
    public const int Manure = 384; // Компост
    public const int GuestActionFree = 440; // Бесплатный экшн для гостей
    public const int Dynamite = 645; // Динамит
    public const int Backpack = 765; // Рюкзак
    public const int SeaShard = 1159; // Осколок моря
    public const int Stonehenge = 2716; // Стоунхендж
    public const int Professor = 2742; // Профессор
    public const int TradingPort = 2748; // Торговый порт
    public const int CoinOfTime = 2776; // Коллекционная монета Бартер-сундука
    public const int Barter = 203; // Бартер
}
