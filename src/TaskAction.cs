public enum TaskAction
{
    Eat,
    Kill,
    Save,
    KillThemAll,
    Take,
    Reach,
    Bring
}
