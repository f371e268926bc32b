public enum StatType
{
    health,
    hunger,
    water,
    damage,
    armor,
    regenHp
}
