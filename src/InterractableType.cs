public enum InterractableType
{
    Food,
    Enemy,
    Ally,
    Eat
}
