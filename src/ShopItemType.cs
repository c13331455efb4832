/// <summary>
/// Values are implicit, from 0 (Invisible) to 18 (Making). Inserting a member renumbers everything
/// after it.
/// </summary>
public enum ShopItemType
{
    /// <summary>
    /// Не виден в магазине
    /// </summary>
    Invisible,

    /// <summary>
    /// Строительные материалы
    /// </summary>
    Materials,

    /// <summary>
    /// Плодовые посадки
    /// </summary>
    FruitPlants,

    /// <summary>
    /// Декор
    /// </summary>
    Decor,

    /// <summary>
    /// Производство
    /// </summary>
    Production,

    /// <summary>
    /// Персонажи
    /// </summary>
    Characters,

    /// <summary>
    /// Инструменты
    /// </summary>
    Instruments,

    /// <summary>
    /// Важные
    /// </summary>
    Important,

    /// <summary>
    /// Одежда
    /// </summary>
    Clothes,

    /// <summary>
    /// Фэнтези
    /// </summary>
    Fantasy,

    /// <summary>
    /// В мечтах 
    /// </summary>
    Dreams,

    /// <summary>
    /// Zones takes the value 11 from its position in the list.
    /// </summary>
    Zones,

    /// <summary>
    /// Доход
    /// </summary>
    Profit,

    /// <summary>
    ///  Ресурсы
    /// </summary>
    Resources,

    /// <summary>
    /// СТРОЕНИЯ
    /// </summary>
    Building,
    /// <summary>
    /// Животные
    /// </summary>
    Animals,

    /// <summary>
    /// Это просто Магазин
    /// </summary>
    Shop,

    /// <summary>
    /// Мебель
    /// </summary>
    Furniture,

    /// <summary>
    /// Making
    /// </summary>
    Making
}
