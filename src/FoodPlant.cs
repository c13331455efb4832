/// <summary>
/// A food plant; the speed-up window tells it apart from other units.
/// </summary>
public class FoodPlant : Unit
{
}
