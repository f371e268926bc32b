public enum FoodType
{
    FoodSingle,
    FoodEndless,
    WaterSingle,
    WaterEndless
}
